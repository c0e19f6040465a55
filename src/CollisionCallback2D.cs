/*
 * Forwards Unity's 2D collision enter, stay and exit messages to UnityEvents, passing this
 * GameObject and the collision. A message is forwarded only when isInvokable accepts the other
 * collider under the filter fields inherited from ColliderCallbackInterface.
 */
using UnityEngine;

public class CollisionCallback2D : ColliderCallbackInterface
{
    /// <summary>
    /// This is a concrete subclass of the two-argument UnityEvent, used as the type of the event
    /// fields below.
    /// </summary>
    public class CollisionEvent2D : UnityEngine.Events.UnityEvent<GameObject, Collision2D> { }

    public CollisionEvent2D onCollisionEnter = new CollisionEvent2D();
    public CollisionEvent2D onCollisionStay = new CollisionEvent2D();
    public CollisionEvent2D onCollisionExit = new CollisionEvent2D();

    void OnCollisionEnter2D(Collision2D coll)
    {
        // The filter tests the other object's collider, not this object's.
        if (ComponentCallbackFunction.isInvokable(this, coll.collider))
            onCollisionEnter.Invoke(this.gameObject, coll);
    }

    void OnCollisionStay2D(Collision2D coll)
    {
        if (ComponentCallbackFunction.isInvokable(this, coll.collider))
            onCollisionStay.Invoke(this.gameObject, coll);
    }

    void OnCollisionExit2D(Collision2D coll)
    {
        if (ComponentCallbackFunction.isInvokable(this, coll.collider))
            onCollisionExit.Invoke(this.gameObject, coll);
    }
}
