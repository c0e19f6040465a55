/*
 * Runs the start menu's single tutorial step, the play-button guide, unless GuidePref records it
 * as done, then disables itself. The step is started by activating its controller alone among its
 * siblings. Its completion is hooked to set isStartGuided and a local flag that the coroutine
 * polls every 0.1 seconds.
 */
using System.Collections;
using UnityEngine;

public class StartMenuGuideController : MonoBehaviour {
    public PlayButtonGuideController playButtonGuide;
    
    // Use this for initialization
	void Start () {
        StartCoroutine(startGuide());
    }

    private IEnumerator startGuide() {
        // Waits until the end of the frame before checking the flag.
        yield return new WaitForEndOfFrame();
        yield return new WaitForSeconds(0);

        if (!GuidePref.isStartGuided.getValue()) {
            
            bool guideCompleted = false;
            startPlayButtonGuide(() => {
                guideCompleted = true;
            });
            while (!guideCompleted) {
                yield return new WaitForSeconds(0.1f);
            }
            yield return new WaitForSeconds(0);
        }

        gameObject.SetActive(false);
    }


    private void startPlayButtonGuide(System.Action onComplete) {

        // Clearing first removes handlers from any earlier start, so completion runs only the
        // onComplete passed now.
        playButtonGuide.onGuideCompleted.RemoveAllListeners();
        playButtonGuide.onGuideCompleted.AddListener(() => {
            GuidePref.isStartGuided.setValue(true);
            onComplete();
            Debug.Log("Completed start guide");
        });
        SingleActive(playButtonGuide.transform);
    }


    /// <summary>
    /// Deactivates every other child of the same parent, then activates the given one. The
    /// transform must have a parent.
    /// </summary>
    private void SingleActive(Transform transform) {
        foreach (Transform obj in transform.parent) {
            if (obj != transform) {
                obj.gameObject.SetActive(false);
            }
        }
        transform.gameObject.SetActive(true);
    }
}
