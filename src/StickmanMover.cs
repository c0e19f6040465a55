/*
 * Moves a stickman through a physics body: walk and stopWalk set the body's horizontal velocity
 * and the matching walk animation. Update copies the body's position onto the stickman while it is
 * alive and active. Awake snaps the body to the stickman first, so the stickman field must already
 * be set at that point.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StickmanMover : MonoBehaviour
{
    private Rigidbody2D rigidBody;
    public Transform stickman;
    private StickmanUpdater stickmanUpdater;
    private bool moving;
    void Awake()
    {
        rigidBody = GetComponentInChildren<Rigidbody2D>();
        setMovable(stickman);
    }

    void setMovable(Transform stickman)
    {
        this.stickman = stickman;
        stickmanUpdater = stickman.GetComponentInChildren<StickmanUpdater>();
        resetPosition();
    }

    public void resetPosition()
    {
        if (stickmanUpdater == null) return;
        rigidBody.transform.position = stickmanUpdater.transform.position;
    }

    /// <summary>
    /// A speed of zero counts as walking forward.
    /// </summary>
    public void walk(float speed)
    {
        moving = true;
        rigidBody.velocity = new Vector2(speed, 0);
        if (speed >= 0)
        {
            stickmanUpdater.stickman.archer.walkToWard();
        }
        else
        {
            stickmanUpdater.stickman.archer.walkBackWard();
        }
    }

    public void stopWalk()
    {
        moving = false;
        rigidBody.velocity = new Vector2(0, 0);
        stickmanUpdater.stickman.archer.walkStop();
    }


    // Update is called once per frame
    void Update()
    {
        // Copying stops once the archer dies or the stickman is inactive, which leaves it where it
        // was.
        if (stickmanUpdater != null && stickmanUpdater.stickman != null && stickmanUpdater.stickman.archer.alive && stickmanUpdater.gameObject.activeInHierarchy)
        {
            stickmanUpdater.transform.position = rigidBody.transform.position;
        }
    }

    /// <summary>
    /// Moves this object by speed times the time elapsed since the previous frame, looping until
    /// the coroutine is stopped.
    /// </summary>
    IEnumerator moveBy(float speed)
    {
        var lastTime = Time.time;
        while (true)
        {
            yield return null;
            var deltaTime = Time.time - lastTime;
            var moveDistance = speed * deltaTime;
            transform.Translate(new Vector3(moveDistance, 0));
            lastTime = Time.time;
        }
    }
}
