// Stand-in for Google Mobile Ads (GoogleMobileAds.Api): ad requests, and interstitial and rewarded
// ads that load at once and show nothing. Show counts the showing (shownCount, read by tests), logs
// it and raises the ad's events at once: a rewarded ad always reports the reward as earned, then
// closes.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        AdRequest() { }

        public class Builder
        {
            public AdRequest Build() => new AdRequest();
        }
    }

    /// <summary>Named by CustomNativeEventArgs only; no native ad is ever loaded.</summary>
    public class CustomNativeTemplateAd { }

    public class InterstitialAd
    {
        public static int shownCount;
        readonly string adUnitId;
        bool loaded;

        public event EventHandler<EventArgs> OnAdLoaded, OnAdClosed;

        public InterstitialAd(string adUnitId) { this.adUnitId = adUnitId; }

        public void LoadAd(AdRequest request)
        {
            loaded = true;
            OnAdLoaded?.Invoke(this, EventArgs.Empty);
        }

        public bool IsLoaded() => loaded;

        public void Show()
        {
            if (!loaded) return;
            loaded = false;
            shownCount++;
            Debug.Log("Interstitial ad " + adUnitId + " shown");
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }
    }

    public class RewardedAd
    {
        public static int shownCount;
        readonly string adUnitId;
        bool loaded;

        public event EventHandler<EventArgs> OnAdLoaded, OnUserEarnedReward, OnAdClosed;

        public RewardedAd(string adUnitId) { this.adUnitId = adUnitId; }

        public void LoadAd(AdRequest request)
        {
            loaded = true;
            OnAdLoaded?.Invoke(this, EventArgs.Empty);
        }

        public bool IsLoaded() => loaded;

        public void Show()
        {
            if (!loaded) return;
            loaded = false;
            shownCount++;
            Debug.Log("Rewarded ad " + adUnitId + " watched");
            OnUserEarnedReward?.Invoke(this, EventArgs.Empty);
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }
    }
}
