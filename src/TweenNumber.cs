/*
 * Eases param toward valueTo each frame while the remaining duration is positive, reporting each
 * new value through onParamChanged. The tween is created with param and valueTo equal, so it sits
 * idle until a target and duration are set.
 */
using System;
using UnityEngine;

public class TweenNumber:MonoBehaviour
{
    public float param;
    public float valueTo;
    public float duration;

    public Action<float> onParamChanged;

    public static TweenNumber tweenNumber(GameObject gameObject,float param)
    {
        TweenNumber tweenNumber = gameObject.AddComponent<TweenNumber>();
        tweenNumber.param = param;
        tweenNumber.valueTo = param;
        return tweenNumber;
    }

    void Update()
    {
        float deltaTime = Time.deltaTime;
        if (duration > 0f)
        {
            // Each frame closes a fraction of the remaining gap. For example, from 0 toward 10
            // with duration 1 and a 0.1 s frame, param goes to 1. With 0.9 s left it goes to 2.
            param = Mathf.Lerp(param, valueTo, Mathf.Min(deltaTime / duration, 1f));
            // This is called on every frame the tween runs.
            onParamChanged(param);
            duration -= deltaTime;
        }
    }

    /// <summary>
    /// A zero or negative duration jumps straight to the target without calling onParamChanged.
    /// </summary>
    void setValueTo(float to, float duration=0f)
    {
        if (duration <= 0f)
        {
            param = to;
            this.valueTo = to;
            this.duration = 0f;
        }
        else
        {
            valueTo = to;
            this.duration = duration;
        }
    }
}
