/*
 * In test builds, shows or hides a UI object by setting its CanvasGroup alpha from the stored
 * ShowUI preference; outside test builds the component removes itself in Awake.
 */
using UnityEngine;

public class UIHideController : MonoBehaviour {
    public static GameBooleanPreference isShowUI = new GameBooleanPreference("ShowUI", false);

    void Awake() {
        if(!GamePref.isTest) {
            Destroy(this); return;
        }
        UpdateUI();
    }

    void UpdateUI() {
        // A CanvasGroup is added when missing; alpha 0 hides the graphics but leaves the object
        // active.
        if(isShowUI.value) {
            var canvasGroup = GetComponent<CanvasGroup>();
            if(canvasGroup == null) canvasGroup = gameObject.AddComponent<CanvasGroup>();
            canvasGroup.alpha = 1;
        }
        else {
            var canvasGroup = GetComponent<CanvasGroup>();
            if(canvasGroup == null) canvasGroup = gameObject.AddComponent<CanvasGroup>();
            canvasGroup.alpha = 0;
        }
    }

    //StaticCall
    public static void UpdateUIAll() {
        // Reapplies the stored preference to every live instance, for use after isShowUI changes.
        foreach(var ui in UnityEngine.GameObject.FindObjectsOfType< UIHideController>()) {
            ui.UpdateUI();
        }
    }
}
