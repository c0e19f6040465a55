/*
 * Shows one rewarded video and reports through the main-thread queue whether the reward was
 * earned.
 */
using System;
using GoogleMobileAds.Api;

public static class VideoRewardAds
{
    static RewardedAd rewardedAd;

    // onFinish gets whether the reward was earned, on the main thread through GlobalFunction.ExecuteOnMainThread.
    public static void showVideo(Action<bool> onFinish)
    {
        ExecuteOnMainThreadController.Init();
        if (rewardedAd == null)
        {
            rewardedAd = new RewardedAd("ca-app-pub-3940256099942544/5224354917");
        }
        // A load is tried once here; if the ad is still not loaded, the caller gets false and
        // nothing is shown.
        if (!rewardedAd.IsLoaded())
        {
            rewardedAd.LoadAd(new AdRequest.Builder().Build());
        }
        if (!rewardedAd.IsLoaded())
        {
            GlobalFunction.ExecuteOnMainThread.Enqueue(() => onFinish(false));
            return;
        }

        // Only the reward event sets earned, so an ad that closes without paying reports false.
        bool earned = false;
        EventHandler<Reward> onEarned = (sender, args) => earned = true;
        EventHandler<EventArgs> onClosed = null;
        // onClosed is declared as null first so the lambda can unsubscribe itself. Both handlers
        // are removed so that a later showing does not call this caller's onFinish again.
        onClosed = (sender, args) =>
        {
            rewardedAd.OnUserEarnedReward -= onEarned;
            rewardedAd.OnAdClosed -= onClosed;
            GlobalFunction.ExecuteOnMainThread.Enqueue(() => onFinish(earned));
        };
        rewardedAd.OnUserEarnedReward += onEarned;
        rewardedAd.OnAdClosed += onClosed;
        rewardedAd.Show();
    }
}
