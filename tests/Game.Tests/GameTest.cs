using System;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts and ends with an empty engine, no PlayerPrefs and the stand-ins' switches off.</summary>
public abstract class GameTest : IDisposable
{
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
    }
}
