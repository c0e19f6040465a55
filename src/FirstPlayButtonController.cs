/*
 * Shows a once-per-day coin reward button, removing itself if today's reward was already given.
 * Reward adds the coins, refreshes all coin views, then records today.
 */
using UnityEngine;
using UnityEngine.UI;

public class FirstPlayButtonController : MonoBehaviour
{
    public static int rewardCoin = 200;
    public Text CoinText;

    void Start()
    {
        if (FirstPlayPref.isTodayRewarded())
        {
            Destroy(gameObject);
            return;
        }

        CoinText.text = "+" + rewardCoin;
    }

    public static void Reward()
    {
        GamePref.addCoin(rewardCoin);

        CoinViewController.UpdateUIAll(0f, 0.6f);
        FirstPlayPref.setTodayRewarded();
    }
}
