/*
 * Grants 200 coins for a rewarded video, at most once per VideoAdsWait seconds. The last
 * successful watch time is stored in milliseconds as a long preference. UpdateUI compares that
 * time with now and shows either the buy button or a countdown. When the countdown finishes it
 * calls UpdateUI again to re-check.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopCoinVideoAdsItemController : MonoBehaviour
{
    public static float VideoAdsWait = 600;
    public Transform BuyTranform;
    public Transform CountTransform;
    public Text TimeCountText;

    static GameLongPreference LastVideoAdsTime = new GameLongPreference("VideoAdsTime", 0);
    TweenAction countDownAction;

    // Use this for initialization
    void Start()
    {

    }

    void OnEnable()
    {
        UpdateUI();
    }

    public void ButtonTouched()
    {
        GlobalFunction.itemVideoRewardAds(delegate
             {

             }, delegate (bool success)
             {
                 if (success)
                 {

                     // Converts DateTime ticks to milliseconds, the same unit UpdateUI compares
                     // against.
                     long time = System.DateTime.Now.Ticks / System.TimeSpan.TicksPerMillisecond;
                     LastVideoAdsTime.setValue(time);
                     GamePref.addCoin(200);
                     CoinViewController.UpdateUIAll();

                     UpdateUI();
                     GlobalFunction.PushEvent("Success Ads Coin");
                 }
             });
    }

    void UpdateUI()
    {

        // Removes any countdown still running before a new one may be started.
        Destroy(countDownAction);
        long lastTime = LastVideoAdsTime.value;
        long currentTime = System.DateTime.Now.Ticks / System.TimeSpan.TicksPerMillisecond;
        long deltaTime = currentTime - lastTime;

        if (deltaTime > VideoAdsWait * 1000)
        {
            BuyTranform.gameObject.SetActive(true);
            CountTransform.gameObject.SetActive(false);
        }
        else
        {

            BuyTranform.gameObject.SetActive(false);
            CountTransform.gameObject.SetActive(true);

            // For example, a watch 100 seconds ago gives deltaTime 100000 ms, leaving 600 - 100 =
            // 500 seconds.
            float time = VideoAdsWait - deltaTime / 1000.0f;

            // The tween runs over the remaining seconds in unscaled time, mapping progress 0 to 1
            // onto the seconds shown, counting from time down to 0.
            countDownAction = TweenAction.addTweenAction(gameObject, delegate (float value)
            {
                TimeCountText.text = FuncStr.secondToString(Mathf.Lerp(time, 0, value));

            }, new Vector2(0, 1), time).ignoreTimeScale(true);

            countDownAction.onFinish += delegate
            {
                UpdateUI();
            };


        }
    }
}
