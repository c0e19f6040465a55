/*
 * Stores the ads-removed flag in PlayerPrefs as 1 under RemoveAds; a missing key reads as not
 * removed.
 */
using UnityEngine;
using UnityEngine.UI;

public static class RemoveAdsPref {
    private static string RemoveAdsKey = "RemoveAds";

    public static System.Action OnRemoveAd = () => { };

    public static bool IsAdRemoved() {
        return PlayerPrefs.GetInt(RemoveAdsKey, 0) == 1;
    }
    public static void RemoveAds() {
        // The early return stops showAds(false) and OnRemoveAd from running again once the flag is
        // set.
        if (IsAdRemoved()) {
            return;
        }
        PlayerPrefs.SetInt(RemoveAdsKey, 1);
        PlayerPrefs.Save();
        GlobalFunction.showAds(false);
        OnRemoveAd();
    }
}
