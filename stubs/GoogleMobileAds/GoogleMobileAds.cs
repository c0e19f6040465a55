// Stand-in for Google Mobile Ads (GoogleMobileAds.Api): ad requests, and interstitial and rewarded
// ads that load at once and show nothing. Show counts the showing (shownCount, read by tests) and logs
// it; a rewarded ad then raises its events at once: it always reports the reward as earned, then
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

    /// <summary>What both kinds of ad share: an ad loads at once when asked and is used up by a show.</summary>
    public abstract class Ad
    {
        protected readonly string adUnitId;
        bool loaded;

        protected Ad(string adUnitId) { this.adUnitId = adUnitId; }

        public void LoadAd(AdRequest request) => loaded = true;

        public bool IsLoaded() => loaded;

        protected bool UseLoaded()
        {
            bool was = loaded;
            loaded = false;
            return was;
        }
    }

    public class InterstitialAd : Ad
    {
        public static int shownCount;

        public InterstitialAd(string adUnitId) : base(adUnitId) { }

        public void Show()
        {
            if (!UseLoaded()) return;
            shownCount++;
            Debug.Log("Interstitial ad " + adUnitId + " shown");
        }
    }

    /// <summary>The reward a rewarded ad credits; the game reads nothing of it.</summary>
    public class Reward : EventArgs { }

    public class RewardedAd : Ad
    {
        public static int shownCount;

        public event EventHandler<Reward> OnUserEarnedReward;
        public event EventHandler<EventArgs> OnAdClosed;

        public RewardedAd(string adUnitId) : base(adUnitId) { }

        public void Show()
        {
            if (!UseLoaded()) return;
            shownCount++;
            Debug.Log("Rewarded ad " + adUnitId + " watched");
            OnUserEarnedReward?.Invoke(this, new Reward());
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }
    }
}
