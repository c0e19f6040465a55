/*
 * Popup that sells ad removal. A successful purchase stores the flag, pays 3500 coins, refreshes
 * the coin displays, destroys every remove-ads button, plays the buy sound and closes the popup.
 */
using UnityEngine;
using UnityEngine.UI;

public class RemoveAdsPopupController : MonoBehaviour {
    public Popup Popup;
    
    private int AddCoin = 3500;

    // Use this for initialization
    void Start () {
		
	}

    public void BuyButton() {
        GlobalFunction.PurchaseRemoveAd(success => {
            if (success) {
                RemoveAdsPref.RemoveAds();
                GamePref.addCoin(AddCoin);
                CoinViewController.UpdateUIAll(0, 0.6f);
                foreach(RemoveAdsButtonController button in UnityEngine.Object.FindObjectsOfType<RemoveAdsButtonController>()) {
                    Destroy(button.gameObject);
                }
                ShopCoinController.ItemBuySound();
                Popup.hide();
            }
        });
    }

    /// <summary>
    /// Destroying on disable means each ShowPopup call creates a new popup.
    /// </summary>
    void OnDisable() {
        Destroy(gameObject);
    }

    public static RemoveAdsPopupController ShowPopup() {
        return SybeViaFunc.InstantiatePopupAdsSize<RemoveAdsPopupController>("Remove Ads Popup");
    }
}
