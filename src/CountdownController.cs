/*
 * Counts duration down and shows the remaining time in a Text. Update subtracts frame time, while
 * a coroutine that restarts itself every 0.2 real seconds refreshes the label. At zero,
 * onCountFinish fires and the component removes itself; stop pauses both the count and the label.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class CountdownController : MonoBehaviour {
    public float duration;
    public Text text;
    [System.NonSerialized] public bool stop;
    public bool useTimeScale = true;

    /// <summary>
    /// NaN marks an unset time, so Start only fills in duration when nothing was assigned earlier.
    /// </summary>
    float currentTime = float.NaN;
    int jumpFrame = 2;//always jump 2 frames.

    public UnityEvent onCountFinish = new UnityEvent();

    private void Awake() {

    }

    private void Start() {
        if (text == null) {
            text = GetComponent<Text>();
        }
        StartCoroutine(updateTime(0));
        if (float.IsNaN(currentTime)) {
            currentTime = duration;
        }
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
        // The first two Update calls are skipped, so their frame time is not subtracted.
        if (jumpFrame > 0) {
            jumpFrame--;
            return;
        }
        if (stop) {
            return;
        }
        currentTime -= useTimeScale ? Time.deltaTime : Time.unscaledDeltaTime;
        if (currentTime <= 0) {
            onCountFinish.Invoke();
            Destroy(this);
        }
    }

    public static string secondsToString(float time) {
        System.TimeSpan span = System.TimeSpan.FromSeconds(time);

        string returnString = string.Empty;

        // 3725 seconds gives 01:02:05, and 75 seconds gives 01:15.
        if (span.TotalHours >= 1) {
            returnString = string.Format("{0:D2}:{1:D2}:{2:D2}", span.Days * 24 + span.Hours, span.Minutes, span.Seconds);
        } else {
            returnString = string.Format("{0:D2}:{1:D2}", span.Minutes, span.Seconds);
        }

        return returnString;
    }

    public void resetTime(float latency = 0) {
        // With duration 60 and latency 1.5, the count resumes at 58.5.
        currentTime = duration - latency;
    }

    public void Destroy(Object obj) {
        Object.Destroy(obj);
    }
}
