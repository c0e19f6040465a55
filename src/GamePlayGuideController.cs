/*
 * Drives the in-game tutorial as one coroutine that runs the aiming, bomb and item steps in that
 * order, skipping any step GuidePref records as done. Each step is started by activating its
 * controller alone among its siblings. Its onGuideCompleted is hooked to set the matching
 * GuidePref flag and a local done flag, which the coroutine polls every 0.1 seconds. If any step
 * ran, a congratulation view appears; then the object disables itself. The static inGuide is true
 * while this object is enabled.
 */
using System.Collections;
using UnityEngine;

public class GamePlayGuideController : MonoBehaviour {
    /// <summary>
    /// Static, so other code can read it without a reference. OnEnable and OnDisable keep it in
    /// step with this object's active state.
    /// </summary>
    public static bool inGuide = false;
    public AimingGuideController aimGuide;
    public BoomGuideController boomGuide;
    public SuperDamageGuideController superDamageGuide;
    public ItemPanelButton itemPanelButton;
    public Transform congratulationView;
	
    // Use this for initialization
	void Start () {
        StartCoroutine(startGuide());
	}

    private IEnumerator startGuide() {
        // Cleared here and set again after these waits, so the guide begins a couple of frames
        // after Start.
        inGuide = false;
        yield return new WaitForSeconds(0.01f);
        yield return new WaitForEndOfFrame();
        yield return new WaitForSeconds(0.01f);
        yield return new WaitForEndOfFrame();
        bool hasGuided = false;
        inGuide = true;
        // aiming guide
        if (!GuidePref.isAimingGuided.getValue())
        {

            // The aiming step needs weapon 0 in PlayingScene. If either is missing, it selects
            // weapon 0, sets the left hand to true, loads the playing scene and waits a frame.
            if (WeaponPref.getCurrentActiveWeapon().index != 0 
                || !gameObject.scene.name.Equals("PlayingScene", System.StringComparison.OrdinalIgnoreCase))
            {
                WeaponPref.weapons[0].setActive();
                GamePref.setLeftHand(true);
                GameSceneManager.playingScene();
                yield return new WaitForEndOfFrame();
                yield return null;
            }
            hasGuided = true;
            // A closure variable that the step's completion handler flips; the loop below polls it
            // every 0.1 seconds.
            bool stopAim = false;
            startAimingGuide(()=>{
                stopAim = true;
            });
            while (!stopAim)
            {
                yield return new WaitForSeconds(0.1f);
            }
            yield return new WaitForSeconds(0.5f);
        }

        // boom guide
        if (!GuidePref.isBoomGuided.getValue())
        {
            hasGuided = true;
            bool guideDone = false;
            startBoomGuide(() =>
            {
                guideDone = true;
            });
            while (!guideDone)
            {
                yield return new WaitForSeconds(0.1f);
            }
            // Waits 1 second if the player is still alive after the bomb, or 3 seconds if not.
            yield return new WaitForSeconds(PlayingSceneController.i.playerAlive? 1.0f : 3.0f);
        }

        // super damage item guide
        if (!GuidePref.isItemGuided.getValue()) {
            hasGuided = true;
            bool guideDone = false;
            // The item panel is opened before the item step starts.
            itemPanelButton.showPanel();
            startSuperDamageGuide(() => {
                guideDone = true;
            });
            while (!guideDone) {
                yield return new WaitForSeconds(0.1f);
            }
            yield return new WaitForSeconds(0);
        }

        if (hasGuided) {
            yield return new WaitForSeconds(0.8f);
            congratulationView.gameObject.SetActive(true);
            Debug.Log("Done guide");
        }
        // Disabling runs OnDisable, which clears inGuide.
        gameObject.SetActive(false);
        
    }


    void OnEnable() {
        inGuide = true;
    }

    void OnDisable() {
        inGuide = false;
    }

    private void startAimingGuide(System.Action onComplete) {

        // Clearing first removes handlers from any earlier start, so completion runs only the
        // onComplete passed now.
        aimGuide.onGuideCompleted.RemoveAllListeners();
        aimGuide.onGuideCompleted.AddListener(() => {
            GuidePref.isAimingGuided.setValue(true);
            onComplete();
        });
        SingleActive(aimGuide.transform);
    }

    private void startBoomGuide(System.Action onComplete) {

        boomGuide.onGuideCompleted.RemoveAllListeners();
        boomGuide.onGuideCompleted.AddListener(() => {
            GuidePref.isBoomGuided.setValue(true);
            onComplete();
        });
        SingleActive(boomGuide.transform);
    }

    private void startSuperDamageGuide(System.Action onComplete) {

        superDamageGuide.onGuideCompleted.RemoveAllListeners();
        superDamageGuide.onGuideCompleted.AddListener(() => {
            GuidePref.isItemGuided.setValue(true);
            onComplete();
        });
        SingleActive(superDamageGuide.transform);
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
