/*
 * Game-over panel that, on Start, adds a sale popup helper with zero delay and forces an
 * interstitial ad. setValue pays out twice the score in coins, fills the score, best and coin
 * texts, and plays win feedback. DuplicateCoin lets a successful rewarded video add that payout
 * again, then hides the x2 control and shifts the layout.
 */
using UnityEngine;
using UnityEngine.UI;
using Firebase.Analytics;

public class GameOverMenuController : MonoBehaviour
{

    AudioSource audioSource;

    public RectTransform TitleTransform;
    public RectTransform ParamTranform;
    public RectTransform X2Tranform;
    public RectTransform ButtonsTransform;

    int rewardedCoin;
    float FirstPlayCoin;


    public static Vector2 hehe = new Vector2(0, 0);

    void Awake()
    {
        // The audio source is created in Awake so it exists before setValue plays the win clip.
        audioSource = gameObject.AddComponent<AudioSource>();
        audioSource.volume = 1;
    }

    // Start is called before the first frame update
    void Start()
    {
        SalePopupShowDelay salePopupDelay = gameObject.AddComponent<SalePopupShowDelay>();
        salePopupDelay.delay = 0;

        GlobalFunction.TimelyShowInterstitialAdsForce();
    }

    /// <summary>
    /// Activates the panel itself, so it may be called while hidden; for score 15 and best 10 it
    /// adds 30 coins, shows Best 15, plays the win clip and shows the firework.
    /// </summary>
    public void setValue(int score, int best)
    {
        // FirstPlayCoin stays 0, so the shown total is only rewardedCoin; the daily first-play
        // reward is granted separately and not counted in it.
        FirstPlayCoin = 0;
        if (!FirstPlayPref.isTodayRewarded())
        {
            FirstPlayButtonController.Reward();
        }

        rewardedCoin = score * 2;
        GamePref.addCoin(rewardedCoin);
        CoinViewController.UpdateUIAll();
        gameObject.SetActive(true);

        var scoreText = transform.Find("Param/Score/Value").GetComponent<Text>();
        var bestText = transform.Find("Param/Best/Value").GetComponent<Text>();
        var coinText = transform.Find("Param/Coin").GetComponentInChildren<Text>();

        scoreText.text = score.ToString();
        bestText.text = Mathf.Max(score, best).ToString();
        coinText.text = (rewardedCoin + FirstPlayCoin).ToString();

        var firework = transform.Find("Firework");

        // A tie with the best plays the clip, but the firework needs a strictly higher score.
        if (score >= best)
        {
            audioSource.PlayOneShot(Resources.Load<AudioClip>("win"));
        }

        if (score > best)
        {
            firework.gameObject.SetActive(true);
        }

    }

    public void DuplicateCoin()
    {
        GlobalFunction.itemVideoRewardAds( 
        () =>
        {
        },
        (success) =>
        {
            if (success)
            {
                // rewardedCoin is zeroed after adding it again, so another successful video adds
                // nothing; the text shows twice the original payout.
                if (rewardedCoin > 0)
                {
                    GamePref.addCoin(rewardedCoin);
                    CoinViewController.UpdateUIAll();
                    var coinText = transform.Find("Param/Coin").GetComponentInChildren<Text>();
                    coinText.text = (rewardedCoin * 2 + FirstPlayCoin).ToString();
                    rewardedCoin = 0;
                }
                UpdateDuplicateCoinUI();
            }
        });
    }

    /// <summary>
    /// Acts only once the payout has been doubled or was zero; it hides the x2 control and moves
    /// title, params and buttons to fixed anchored positions.
    /// </summary>
    void UpdateDuplicateCoinUI()
    {
        if (rewardedCoin > 0)
        {
            return;
        }

        X2Tranform.gameObject.SetActive(false);
        TitleTransform.anchoredPosition = new Vector2(0, 89.32813f);
        ParamTranform.anchoredPosition = new Vector2(0, 9.1f);
        ButtonsTransform.anchoredPosition = new Vector2(0, -222.2f);

    }

    public void ShareButton()
    {
        ShareFunction.ShareImage();
    }
}
