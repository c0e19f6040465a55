/*
 * Frame-based tween. addTweenAction attaches the component, and from Start onward the action
 * receives values running from range.x to range.y over duration seconds, optionally shaped by a
 * curve. After the final value, the component destroys itself, calling onFinish first and then
 * onDestroy. Fields can be changed after addTweenAction, because Start runs later.
 */
using System;
using UnityEngine;

public class TweenAction : MonoBehaviour
{
    [NonSerialized]
    public float duration;
    [NonSerialized]
    public Vector2 range;
    [NonSerialized]
    public AnimationCurve curve;
    private bool _ignoreTimeScale;

    private float currentTime;
    public Action<float> action;
    public Action onStart, onFinish, onDestroy;
    /// <summary>
    /// A value of zero or less turns clamping off. A positive value caps a single frame's step, for
    /// example after a long pause.
    /// </summary>
    public float clampDeltaTime = -1f;

    private void Start()
    {
        if (onStart != null)
            onStart();
        // The start value is sent before the first Update.
        action(range.x);
    }

    public static TweenAction addTweenAction(GameObject gameObject, Action<float> action, Vector2 range, float duration, AnimationCurve curve = null)
    {
        TweenAction tween = gameObject.AddComponent<TweenAction>();
        tween.action = action;
        tween.range = range;
        tween.duration = duration;
        tween.curve = curve;
        return tween;
    }

    public TweenAction ignoreTimeScale (bool _ignoreTimeScale)
    {
        this._ignoreTimeScale = _ignoreTimeScale;
        return this;
    }

    private void Update()
    {
        float deltaTime = _ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
        if (clampDeltaTime > 0)
            deltaTime = Mathf.Clamp(deltaTime, 0f, clampDeltaTime);

        // With scaled time and timeScale 0, the tween makes no progress.
        if (deltaTime == 0f)
            return;
        currentTime += deltaTime;
        // The last call always gets exactly range.y, whatever the frame timing.
        if (currentTime >= duration)
        {
            action(range.y);
            if (onFinish != null)
                onFinish();
            GameObject.Destroy(this);
        }
        else
        {
            // LerpUnclamped lets curve values outside 0..1 overshoot the range. Without a curve,
            // range (0,10), duration 2 and currentTime 0.5 give 2.5.
            if (curve != null)
                action(Mathf.LerpUnclamped(range.x, range.y, curve.Evaluate(currentTime / duration)));
            else
                action(Mathf.Lerp(range.x, range.y, currentTime / duration));
        }
    }

    private void OnDestroy()
    {
        if (onDestroy != null)
            onDestroy();
    }
}
