/*
 * A pickup that restores an archer's health to full. A trigger added in Awake reports enters by
 * objects with the accepted tags. The first archer to claim ownership gets the health, and the
 * item destroys itself.
 */
using UnityEngine;
using UnityEngine.Events;

public class HealthItemController : ItemInterface
{

    public string[] affectTags;

    void Awake()
    {
        // acceptTags is taken from affectTags at Awake, so the tags must be set on the serialized
        // component beforehand.
        var trigger = gameObject.AddComponent<TriggerEnterExitCallback2D>();
        trigger.affectToParent = true;
        trigger.acceptTags = affectTags;
            
        trigger.onTriggerEnter.AddListener(onHealthItemCollide);
    }
    
    public void onHealthItemCollide(GameObject health, Collider2D coll){
        // Looks up the StickmanArcherCharacter above the collider that entered. Health is added
        // only when this call wins ownership.
        var archer = SybeViaFunc.getParent(coll.transform, typeof(StickmanArcherCharacter)).GetComponent<StickmanArcherCharacter>();
        if (archer != null){
            if (setOwner(archer.gameObject))
                archer.addHealth(archer.health.maximumHealth);
        }
    }
    
    public void onHealthItemCollide(GameObject health, StickmanArcherCharacter archer){
        if (archer != null){
            if (setOwner(archer.gameObject))
                archer.addHealth(archer.health.maximumHealth);
        }
    }

    /// <summary>
    /// Hides the base method rather than overriding it, so a call through an ItemInterface
    /// reference uses the base version and does not destroy the item.
    /// </summary>
    public new bool setOwner(GameObject newOwner)
    {
        var result = base.setOwner(newOwner);
        if (result)
        {
            Destroy(gameObject);
        }

        return result;
    }
}
