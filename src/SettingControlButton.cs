/*
 * A handedness toggle that shows only one of two buttons; clicking the visible button saves the
 * other handedness and swaps which button is shown. If resetScene is set and the choice changed,
 * disabling this component reloads the current scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingControlButton : MonoBehaviour
{
    public bool resetScene;

    private Button leftHand;
    private Button rightHand;

    bool hasChanged;

    void Start()
    {
        leftHand = transform.Find("HandLeft").GetComponentInChildren<Button>();
        rightHand = transform.Find("HandRight").GetComponentInChildren<Button>();

        leftHand.onClick.AddListener(() => {
            // The HandLeft button is shown when left-handed, so clicking it switches to
            // right-handed.
            setLeftHand(false);
        });
        rightHand.onClick.AddListener(() => {
            setLeftHand(true);
        });

        setLeftHand(GamePref.isLeftHand());
        // Applying the stored value in Start also sets hasChanged, so the flag is cleared here so
        // that syncing does not count as a change.
        hasChanged = false;
    }

    public void setLeftHand(bool isLeftHand)
    {
        GamePref.setLeftHand(isLeftHand);

        leftHand.gameObject.SetActive(isLeftHand);
        rightHand.gameObject.SetActive(!isLeftHand);

        hasChanged = true;
    }

    void OnDisable()
    {
        if(resetScene && hasChanged)
        {
            GameSceneManager.resetCurrentScene();
        }
    }
}
