/*
 * Restore-purchase button that destroys itself once RestorePurchasePref reports a restore. It
 * checks on every enable, and for all instances through UpdateUIAll; clicking calls
 * GlobalFunction.RestorePurchase.
 */
using UnityEngine;

public class RestorePurchaseButtonController : MonoBehaviour {
    // Use this for initialization
    void Start () {
		
	}

    void OnEnable() {
        UpdateUI();
    }

    private void UpdateUI() {
        if (RestorePurchasePref.isRestoredPurchase()) {
            Destroy(gameObject);
        }
    }

    public void ButtonClicked() {
        GlobalFunction.RestorePurchase();
    }

    public static void UpdateUIAll() {
        foreach(RestorePurchaseButtonController controller in FindObjectsOfType<RestorePurchaseButtonController>()) {
            controller.UpdateUI();
        }
    }
}
