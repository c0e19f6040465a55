/*
 * Turns a timed shield to the side its owning archer faces, plays the hide animation one second
 * before the end and destroys the shield after duration seconds. With duration 5, it hides at 4 s
 * and is gone at 5 s.
 */
using System.Collections;
using UnityEngine;

public class ShieldController : MonoBehaviour
{

    public float duration = 5;
    private Collider2D objCollider;
    private StickmanArcherCharacter archer;
    void Awake()
    {
        objCollider = GetComponent<Collider2D>();

    }

    void Start()
    {
        // The parent must carry a StickmanArcherCharacter; a negative x scale on its archer flips
        // both the shield's scale and its local x.
        archer = transform.parent.GetComponent<StickmanArcherCharacter>();
        if (archer.archer.transform.localScale.x < 0)
        {
            transform.localScale = new Vector2(-transform.localScale.x,transform.localScale.y);
            transform.localPosition = new Vector3(-transform.localPosition.x, transform.localPosition.y, transform.localPosition.z);
        }  
        StartCoroutine(animHide(duration - 1));
        Destroy(gameObject, duration);
    }

    IEnumerator animHide(float delay)
    {
        yield return new WaitForSeconds(delay);
        Animator anim = GetComponent<Animator>();
        if (anim != null)
        {
            anim.SetBool("show", false);
        }
    }
}
