/*
 * Offers a real-money coin package that pays double coins, at most once per calendar day. The
 * package index comes from DuplicateCoinNotificationPref and is clamped into the coin shop's item
 * range when the popup is shown, and Start fills in the count, bonus and price texts. On a
 * successful purchase, the package's own grant and Buy's bonus of the same size give twice the
 * package coins; Buy refreshes the coin views, hides the popup and records today's date, so
 * isNotificationAvailable returns false until the date changes.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class DuplicateCoinNotificationController : MonoBehaviour
{

    [NonSerialized]
    public int PackageID;
    public Text CoinText;
    public Text BonusText;
    public Text IAPPrice;
    public Popup popup;

    private static string DuplicateCoinKey = "DuplicateCoin";

    void Start()
    {
        GlobalCoinFunction.ShopCoinItem Item = ShopCoinPref.coinsInformation.items[PackageID];
        CoinText.text = Item.coin.ToString();
        BonusText.text = string.Format(GameLanguage.getText("ShopCoinX2Bonus"), Item.coin);
        IAPPrice.text = Item.price + " $";
    }

    public void Buy()
    {
        GlobalCoinFunction.ShopCoinItem Item = ShopCoinPref.coinsInformation.items[PackageID];
        var OnSuccess = new UnityEngine.Events.UnityEvent();
        OnSuccess.AddListener(delegate ()
        {
            GamePref.addCoin(Item.coin);
            CoinViewController.UpdateUIAll(0f, 0.6f);

            popup.hide();
            setTodayBought();
        });

        GlobalFunction.purchase(PackageID, delegate (bool success)
        {
            if (success)
                OnSuccess.Invoke();
        });
    }

    void OnDisable()
    {
        Destroy(gameObject);
    }

    public static DuplicateCoinNotificationController ShowNotification()
    {
        DuplicateCoinNotificationController controller = SybeViaFunc.InstantiatePopupAdsSize<DuplicateCoinNotificationController>("Duplicate Coin Notification");
        // Clamping turns an unset -1 into package 0 and a too-large index into the last item.
        controller.PackageID = Mathf.Clamp(DuplicateCoinNotificationPref.getDuplicatePackage(), 0, ShopCoinPref.coinsInformation.items.Length - 1);
        return controller;
    }

    public static bool isNotificationAvailable()
    {
        string today = DateTime.Now.ToString("dd/MM/yyyy");
        
        string key = PlayerPrefs.GetString(DuplicateCoinKey, String.Empty);
        if (!key.Equals(today))
        {
            int package = DuplicateCoinNotificationPref.getDuplicatePackage();
            // Needs a known package; -1 means none has been stored yet.
            return package >= 0;
        }

        return false;
    }

    private static void setTodayBought()
    {
        string today = DateTime.Now.ToString("dd/MM/yyyy");

        PlayerPrefs.SetString(DuplicateCoinKey, today);
        PlayerPrefs.Save();
    }
}
