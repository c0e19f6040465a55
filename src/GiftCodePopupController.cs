/*
 * Popup that sends the typed code to GlobalFunction.RequestGiftCode. On success it closes; on
 * failure it clears the input field so the player can try again.
 */
using UnityEngine;
using UnityEngine.UI;

public class GiftCodePopupController : MonoBehaviour {
    public InputField Text;
    public Popup popup;

    private bool requesting;

    // Use this for initialization
    void Start () {
		
	}

    public void RedeemButton() {
        requesting = true;
        GlobalFunction.RequestGiftCode(Text.text, success =>
        {
            requesting = false;
            if (success) {
                popup.hide();
            } else {
                Text.text = string.Empty;
            }
        });
    }

    /// <summary>
    /// Creates a new popup through SybeViaFunc from the "Gift Code" name on each call.
    /// </summary>
    public static GiftCodePopupController ShowPopup() {
        return SybeViaFunc.InstantiatePopupAdsSize<GiftCodePopupController>("Gift Code");
    }
}
