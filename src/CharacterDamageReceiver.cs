/*
 * Relays hits to listeners: beHit passes the damage amount and the causing collision to onBeHit
 * unchanged.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

public class CharacterDamageReceiver : MonoBehaviour
{
    
    [Serializable]
    public class DamageEvent :UnityEvent<float, Collision2D>
    {
    }

    public DamageEvent onBeHit = new DamageEvent();
    public void beHit(float healthDamage, Collision2D coll)
    {
        onBeHit.Invoke(healthDamage, coll);
    }
}
