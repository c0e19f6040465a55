using System;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts and ends with an empty engine, no PlayerPrefs, the stand-ins' switches off,
/// the game's own static state that outlives a scene back at its start, and a seeded Random.</summary>
public abstract class GameTest : IDisposable
{
    /// <summary>
    /// xUnit builds a new instance for each test and disposes it afterwards, so clearing in both
    /// places also protects tests in other classes.
    /// </summary>
    protected GameTest() => Clear();

    public void Dispose() => Clear();

    static void Clear()
    {
        Engine.Reset();
        PlayerPrefs.DeleteAll();
        UnityEngine.Purchasing.StoreController.answersPaid = false;
        UnityEngine.Purchasing.StoreController.purchaseRequests.Clear();
        Firebase.Analytics.FirebaseAnalytics.loggedEvents.Clear();
        NativeShare.shares.Clear();
        Application.openedURLs.Clear();
        GoogleMobileAds.Api.RewardedAd.shownCount = 0;
        GoogleMobileAds.Api.InterstitialAd.shownCount = 0;
        GlobalFunction.ExecuteOnMainThread.Clear();
        GamePlayGuideController.inGuide = PlayingSceneController.playing = TrialSceneController.playing = false;
        StartSceneController.showShopWeapon = StartSceneController.showShopArmor = false;
        StartSceneController.lastNotificationTime = -60;
        CharacterFreeTrialController.TrialCount = 0;
        ShopArmorList.setWeaponTrial(-1);
        WeaponPref.TrialWeapon = ShopCoinController.PreferWeaponID = -1;
        BannerAdsVisibility.AdsVisible = false;
        // These two counters are private statics, so they are reset through reflection; negative
        // infinity lets the first interstitial show at once.
        typeof(InterstitialAds).GetField("lastShowTime", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, float.NegativeInfinity);
        typeof(StartScreenNotificationController).GetField("count", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, -1);
        UnityEngine.Random.InitState(0);
    }
}
