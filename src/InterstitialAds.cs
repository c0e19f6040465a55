using GoogleMobileAds.Api;
using UnityEngine;

public static class InterstitialAds
{
    static InterstitialAd interstitial;
    static float lastShowTime = float.NegativeInfinity;

    // Shows an interstitial only when the given seconds of real time have passed since the last one.
    public static void LimitedShow(float seconds)
    {
        if (Time.realtimeSinceStartup - lastShowTime < seconds) return;
        if (interstitial == null)
        {
            interstitial = new InterstitialAd("ca-app-pub-3940256099942544/1033173712");
            interstitial.LoadAd(new AdRequest.Builder().Build());
        }
        if (!interstitial.IsLoaded()) return;
        interstitial.Show();
        lastShowTime = Time.realtimeSinceStartup;
        interstitial.LoadAd(new AdRequest.Builder().Build());
    }
}
