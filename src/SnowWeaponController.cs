/*
 * Snow projectile that bursts on any collision, on touching a trigger whose name contains "boom"
 * in any case, or when beMirror is called. The burst strips the listed components, stops the trail
 * particles, plays the snow explosion, removes the sprite, controller and animator, and moves the
 * object under the canvas. The GameObject is removed five seconds later, while this component goes
 * at once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SnowWeaponController : MonoBehaviour
{
    public SpriteRenderer Image;
    public ParticleSystem SnowExploder;
    public Component[] destroyComponents;
    public ParticleSystem[] Tails;

    /// <summary>
    /// Several triggers can start the coroutine in one frame; this flag lets only the first one run
    /// the burst.
    /// </summary>
    bool exploded;
    // Start is called before the first frame update
    void Start()
    {
    }
    void OnCollisionEnter2D(Collision2D collision)
    { 
        StartCoroutine(explode(0, GetComponent<ArrowController>()));
    }
    void OnTriggerEnter2D(Collider2D collision)
    {
        if(collision.transform.name.ToLower().Contains("boom"))
        {
            StartCoroutine(explode(0, GetComponent<ArrowController>()));
        }
    }
    public void beMirror(float damage, ArrowController controller, Collision2D coll)
    {
        StartCoroutine(explode(0, controller));
    }
    IEnumerator explode(float delay, ArrowController controller)
    {
        // The flag is checked after the waits, so only the first coroutine to resume performs the
        // burst.
        yield return new WaitForEndOfFrame();
        yield return new WaitForSeconds(delay);
        if (!exploded)
        {
            exploded = true;
            foreach (Component c in destroyComponents)
            {
                Destroy(c);
            }
            foreach (var ps in Tails)
            {
                ps.Stop();
            }
            SnowExploder.gameObject.SetActive(true);
            SnowExploder.Play();
            Destroy(Image.gameObject);
            // The GameObject lingers five seconds so the snow particles can play out.
            Destroy(gameObject, 5f);
            Destroy(controller);
            Destroy(GetComponent<Animator>());
            transform.SetParent(GetComponentInParent<Canvas>().transform);
            // Layer 5 is Unity's built-in UI layer.
            transform.gameObject.layer = 5; 
            Destroy(this);
        }
    }
}
