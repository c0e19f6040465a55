/*
 * Completes the start menu's play-button step on the first touch-down on playTouchGuideButton. It
 * fires onGuideCompleted and unhooks its own handler; OnDisable also unhooks it.
 */
using UnityEngine;
using UnityEngine.Events;

public class PlayButtonGuideController : MonoBehaviour {

    public RectTransformTouch playTouchGuideButton;
    public Transform playTouchGuideView;

    private UnityAction playButtonTouched = () => { };

    private ItemSpawnController[] itemSpawns;

    public UnityEvent onGuideCompleted;

    void Start () {
		
	}
	
	void OnEnable() {
        // Assigned before AddListener so the handler can remove the exact delegate it was
        // registered as.
        playButtonTouched = () => {
            onGuideCompleted.Invoke();
            playTouchGuideButton.onTouchDown.RemoveListener(playButtonTouched);
        };
        playTouchGuideButton.onTouchDown.AddListener(playButtonTouched);
        playTouchGuideView.gameObject.SetActive(true);
    }


    void OnDisable() {
        playTouchGuideButton.onTouchDown.RemoveListener(playButtonTouched);
    }
}
