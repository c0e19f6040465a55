/*
 * Stores a one-time restored-purchases flag in PlayerPrefs as 1 (default 0) and offers helpers
 * that grant coins, diamonds, item packages, characters or ad removal. Each helper then refreshes
 * the matching UI.
 */
using UnityEngine;

public static class RestorePurchasePref
{
    private static string RestorePurchaseKey = "RestorePurchase";

    public static bool isRestoredPurchase() {
        return PlayerPrefs.GetInt(RestorePurchaseKey, 0) == 1;
    }

    public static void setPurchaseRestored() {
        // Save is called right away so the flag persists even if the app stops before a normal
        // save.
        PlayerPrefs.SetInt(RestorePurchaseKey, 1);
        PlayerPrefs.Save();

        RestorePurchaseButtonController.UpdateUIAll();
    }

    public static void AddCoin(int number)
    {
        GamePref.addCoin(number);

        CoinViewController.UpdateUIAll(0, 0.6f);
    }

    public static void AddDiamond(int number)
    {
        GamePref.addDiamond(number);

        DiamondController.UpdateUIAll(0, 0.6f);
    }

    public static void ActiveItemPackage(ShopItemPackagesPref.ItemPackageInfo package)
    {
        package.script.buyPackage();

        foreach(ShopItemPackageController controller in GameObject.FindObjectsOfType<ShopItemPackageController>())
        {
            controller.UpdateView();
        }
    }

    public static void ActiveCharacter(ShopArmorList.Armor Character)
    {
        Character.pref.buy();

        ShopArmorItemController.UpdateUIAll();
    }

    public static void RemoveAds()
    {
        RemoveAdsPref.RemoveAds();

        // Every remove-ads button in the scene is destroyed rather than hidden.
        foreach (RemoveAdsButtonController controller in GameObject.FindObjectsOfType<RemoveAdsButtonController>())
        {
            GameObject.Destroy(controller.gameObject);
        }
    }
}
