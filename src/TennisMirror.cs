/*
 * Turns a struck object into a falling, bouncing piece. beMirror starts a coroutine that waits a
 * frame, schedules the object's destruction after the controller's destroyDelay, and removes the
 * controller, animator and this component. It then moves the object under the canvas on layer 5
 * and launches it with a reflected velocity.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TennisMirror : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    public void beMirror(float damage,ArrowController controller,Collision2D coll)
    {
        StartCoroutine(beMirror(0, damage,controller,coll));
    }
    IEnumerator beMirror(float delay, float damage, ArrowController controller, Collision2D coll)
    {
        yield return null;
        yield return new WaitForSeconds(delay);
        // destroyDelay is read here, before the controller itself is destroyed on the next line.
        Destroy(gameObject, controller.destroyDelay);
        Destroy(controller);
        Destroy(GetComponent<Animator>());
        transform.SetParent(GetComponentInParent<Canvas>().transform);
        transform.gameObject.layer = 5;
        Rigidbody2D rigidbody = GetComponent<Rigidbody2D>();
        // The impact velocity is scaled by 0.07 and gravityScale, then reflected about the first
        // contact normal with x and y swapped; a normal of (0,1) becomes axis (1,0), so the x
        // component flips.
        rigidbody.velocity = Vector2.Reflect(coll.relativeVelocity * 0.07f * (rigidbody.gravityScale), new Vector2(coll.contacts[0].normal.y, coll.contacts[0].normal.x));
        rigidbody.simulated = true;
        Destroy(this);
     }
}
