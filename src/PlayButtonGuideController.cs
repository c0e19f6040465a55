using UnityEngine;
using UnityEngine.Events;

public class PlayButtonGuideController : MonoBehaviour {

    public RectTransformTouch playTouchGuideButton;
    public Transform playTouchGuideView;

    private UnityAction itemTouched = () => { };

    private ItemSpawnController[] itemSpawns;

    public UnityEvent onGuideCompleted;

    void Start () {
		
	}
	
	void OnEnable() {
        itemTouched = () => {
            onGuideCompleted.Invoke();
            playTouchGuideButton.onTouchDown.RemoveListener(itemTouched);
        };
        playTouchGuideButton.onTouchDown.AddListener(itemTouched);
        playTouchGuideView.gameObject.SetActive(true);
    }


    void OnDisable() {
        playTouchGuideButton.onTouchDown.RemoveListener(itemTouched);
    }
}
