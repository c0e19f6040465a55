/*
 * Works like TriggerCallback2D but forwards only the trigger enter and exit messages, each
 * filtered through isInvokable.
 */
using UnityEngine;

public class TriggerEnterExitCallback2D : ColliderCallbackInterface
{
    public class TriggerEvent2D : UnityEngine.Events.UnityEvent<GameObject, Collider2D> { }

    public TriggerEvent2D onTriggerEnter = new TriggerEvent2D();
    public TriggerEvent2D onTriggerExit = new TriggerEvent2D();

    void OnTriggerEnter2D(Collider2D coll)
    {
        // Rejected colliders raise no event.
        if (ComponentCallbackFunction.isInvokable(this, coll))
            onTriggerEnter.Invoke(this.gameObject, coll);
    }

    void OnTriggerExit2D(Collider2D coll)
    {
        if (ComponentCallbackFunction.isInvokable(this, coll))
            onTriggerExit.Invoke(this.gameObject, coll);
    }
}
