/*
 * Invokes onTimeFinished once, time seconds of unscaled real time after Start, then removes only
 * this component, leaving its GameObject in place.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class DelayCallback : MonoBehaviour
{
    public float time = 1;
    public UnityEvent onTimeFinished = new UnityEvent();
    void Start()
    {
        StartCoroutine(callback(time));
    }

    private IEnumerator callback(float delay)
    {
        yield return new WaitForSecondsRealtime(delay);
        onTimeFinished.Invoke();

        Destroy(this);
    }
}
