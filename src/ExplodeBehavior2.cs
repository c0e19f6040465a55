/*
 * Explosion that, on Start, moves itself under the enclosing canvas, schedules its own destruction
 * one scaled second later and hits every character inside its blast circle once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class ExplodeBehavior2 : MonoBehaviour
{
    void Start()
    {
        transform.SetParent(GetComponentInParent<Canvas>().transform);
        StartCoroutine(destroy(1f));

        calculateExplosion();
    }

    /// <summary>
    /// The blast area comes from the child named Physic: its collider offset is converted to world
    /// space and its radius scaled by lossyScale.x only, so a non-uniform scale uses just x.
    /// </summary>
    bool calculateExplosion()
    {
        bool hit = false;
        var physic = transform.Find("Physic").GetComponent<CircleCollider2D>();
        var pos = physic.transform.TransformPoint(physic.offset);
        var radius = physic.radius * (physic.transform.lossyScale.x);
        var col = Physics2D.OverlapCircleAll(pos, radius);
        // One character can own several colliders, so charHit ensures each receiver gets onBeHit
        // with 67 damage and a null second argument only once.
        var charHit = new List<CharacterDamageReceiver>();

        foreach (var c in col)
        {
            var charaCon = c.GetComponentInParent<CharacterDamageReceiver>();
            if (charaCon != null && !charHit.Contains(charaCon))
            {
                charaCon.onBeHit.Invoke(67f, null);
                hit = true;
                charHit.Add(charaCon);
            }
        }

        return hit;
    }

    IEnumerator destroy(float delay)
    {
        yield return new WaitForSeconds(delay);
        Destroy(this.gameObject);
    }
}
