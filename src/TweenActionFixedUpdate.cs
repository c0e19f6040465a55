/*
 * Works like TweenAction but advances on the physics step with fixed time and no curve, destroying
 * itself after sending range.y.
 */
using System;
using UnityEngine;

public class TweenActionFixedUpdate : MonoBehaviour
{
    [NonSerialized]
    public float duration;
    [NonSerialized]
    public Vector2 range;

    private float currentTime;
    public Action<float> action;

    private void Start()
    {
        // The start value is sent before the first physics step.
        action(range.x);
    }

    public static TweenActionFixedUpdate addTweenAction(GameObject gameObject, Action<float> action, Vector2 range, float duration)
    {
        TweenActionFixedUpdate tween = gameObject.AddComponent<TweenActionFixedUpdate>();
        tween.action = action;
        tween.range = range;
        tween.duration = duration;
        return tween;
    }

    private void FixedUpdate()
    {
        // Each step adds Time.fixedDeltaTime, so progress follows the physics timestep.
        currentTime += Time.fixedDeltaTime;
        if (currentTime >= duration)
        {
            action(range.y);
            GameObject.Destroy(this);
        }
        else
        {
            // For example, range (0,1), duration 1 and currentTime 0.25 give 0.25.
            action(Mathf.Lerp(range.x, range.y, currentTime / duration));
        }
    }
}
