/*
 * Explosion effect that moves itself under the enclosing canvas on Start and destroys itself 0.3
 * scaled seconds later; PlayParticle spawns an active copy at its position.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ExplodeBehavior : MonoBehaviour
{
    void Start()
    {
        transform.SetParent(GetComponentInParent<Canvas>().transform);
        StartCoroutine(destroy(0.3f));
    }

    public void PlayParticle()
    {
        var newPS = Instantiate(this, GetComponentInParent<Canvas>().transform, false);
        newPS.transform.position = transform.position;
        newPS.gameObject.SetActive(true);
    }

    IEnumerator destroy(float delay)
    {
        yield return new WaitForSeconds(delay);
        Destroy(this.gameObject);
    }
}
