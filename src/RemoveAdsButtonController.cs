/*
 * Button that opens the remove-ads popup and destroys itself on wake if ads are already removed.
 * The popup destroys itself when disabled, and the destroyed popup then compares equal to null, so
 * the next click creates a new one.
 */
using UnityEngine;

public class RemoveAdsButtonController : MonoBehaviour {
    private RemoveAdsPopupController Popup;

    private void Awake() {
        if (RemoveAdsPref.IsAdRemoved()) {
            Destroy(gameObject);
        }
    }

    public void ButtonClicked() {
        if (Popup == null) {
            Popup = RemoveAdsPopupController.ShowPopup();
        }
        Popup.Popup.show();
    }
}
