/*
 * Shows a frames-per-second figure in a Text every frame and, once per real-time second, moves its
 * object to the end of its siblings.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FPSController : MonoBehaviour
{
    public static FPSController i;
    public Text text;
    private void Awake()
    {
        StartCoroutine(TopOrder());
    }
    private void Update()
    {
        // Uses unscaled time so pausing through timeScale does not change the reading; a 0.02 s
        // frame shows "FPS:50".
        text.text = "FPS:" +Mathf.RoundToInt(1f / Time.unscaledDeltaTime);
    }
    IEnumerator TopOrder()
    {
        yield return new WaitForSecondsRealtime(1f);
        transform.SetAsLastSibling();
        // Restarts itself after each tick, so the reordering repeats for as long as the object is
        // active.
        StartCoroutine(TopOrder());
    }
}
