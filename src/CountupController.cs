/*
 * Measures elapsed time upward from zero while stop is false. A self-restarting coroutine
 * refreshes a Text label about every 0.2 real seconds. resetTime restarts the count, and stopCount
 * freezes both the time and the label.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CountupController : MonoBehaviour {
    public Text text;
    [System.NonSerialized]
    public bool stop;
    public bool useTimeScale = true;
    [System.NonSerialized]
    public float currentTime = float.NaN;

    private void Awake() {
        // A value assigned before Awake is kept; otherwise counting starts at zero.
        if (float.IsNaN(currentTime)) {
            currentTime = 0;
        }
    }

    private void Start() {
        StartCoroutine(updateTime(0));
        text.text = secondsToString(currentTime);
    }

    IEnumerator updateTime(float delay) {
        yield return new WaitForSecondsRealtime(delay);
        if (!stop) {
            text.text = secondsToString(currentTime);
        }
        StartCoroutine(updateTime(0.2f));
    }

    void Update() {
        if (stop) {
            return;
        }
        currentTime += useTimeScale ? Time.deltaTime : Time.unscaledDeltaTime;
    }

    public static string secondsToString(float time) {
        System.TimeSpan span = System.TimeSpan.FromSeconds(time);

        // Hours are not shown, so 3725 seconds reads 02:05.
        return string.Format("{0:D2}:{1:D2}", span.Minutes, span.Seconds);
    }

    public void resetTime(float latency = 0) {
        currentTime = latency;
        stop = false;
    }

    public void stopCount() {
        stop = true;
    }
}
