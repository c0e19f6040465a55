/*
 * Offers up to three rewarded-video bonuses per calendar day: 200 coins, then 20 diamonds, then
 * 500 coins. PlayerPrefs holds the number claimed today and the date that number belongs to.
 * isAvailable resets the number when the stored date is not today, and ShowNotification opens the
 * popup on the page matching it. Each button plays a video ad; on success it pays out, refreshes
 * the on-screen totals, moves to the next page and stores the new count. The third button closes
 * the popup instead.
 */
using UnityEngine;
using UnityEngine.UI;

public class FreeVideoBenefitController : MonoBehaviour {

    /// <summary>
    /// Under this key the date is stored as dd/MM/yyyy. The same key plus "Count" stores how many
    /// bonuses were claimed on that date.
    /// </summary>
    private static string FreeVideoBenefitKey = "FVBenefit";

    public Text[] Coin1Text;
    public Text[] Diamond2Text;
    public Text[] Coin3Text;
    public Transform Content1;
    public Transform Content2;
    public Transform Content3;
    public Popup Popup;

    private int bonusCoin1 = 200;
    private int bonusDiamond2 = 20;
    private int bonusCoin3 = 500;

    /// <summary>
    /// Each label reads, for example, "+200", taken from the bonus fields, so changing a bonus also
    /// changes its label.
    /// </summary>
    void Start() {
        foreach (Text text in Coin1Text) {
            text.text = "+" + bonusCoin1;
        }
        foreach (Text text in Diamond2Text) {
            text.text = "+" + bonusDiamond2;
        }
        foreach (Text text in Coin3Text) {
            text.text = "+" + bonusCoin3;
        }
    }

    /// <summary>
    /// 0 shows the first page, 1 shows the second, and any other value, including 3 or a negative,
    /// shows the third.
    /// </summary>
    public void SetView(int index) {
        if (index == 0) {
            Content1.gameObject.SetActive(true);
            Content2.gameObject.SetActive(false);
            Content3.gameObject.SetActive(false);
        } else if (index == 1) {
            Content1.gameObject.SetActive(false);
            Content2.gameObject.SetActive(true);
            Content3.gameObject.SetActive(false);
        } else {
            Content1.gameObject.SetActive(false);
            Content2.gameObject.SetActive(false);
            Content3.gameObject.SetActive(true);
        }
    }

    public void Button1Clicked() {
        GlobalFunction.itemVideoRewardAds(()=> { }, success =>{
            if (success) {
                GamePref.addCoin(bonusCoin1);
                CoinViewController.UpdateUIAll(0.0f, 0.6f);
                SetView(1);
                // After the first claim the count is 1. isAvailable still returns true, and the
                // next ShowNotification opens on the diamond page.
                SetVideoBenefitCount(1);
            }
        });
    }

    public void Button2Clicked() {
        GlobalFunction.itemVideoRewardAds(() => { }, success => {
            if (success) {
                GamePref.addDiamond(bonusDiamond2);
                DiamondController.UpdateUIAll(0.0f, 0.6f);
                SetView(2);
                SetVideoBenefitCount(2);
            }
        });
    }

    public void Button3Clicked() {
        GlobalFunction.itemVideoRewardAds(() => { }, success => {
            if (success) {
                GamePref.addCoin(bonusCoin3);
                CoinViewController.UpdateUIAll(0.0f, 0.6f);
                Popup.hide();
                SetVideoBenefitCount(3);
            }
        });
    }

    /// <summary>
    /// Being disabled destroys this object, so each ShowNotification call works on a new instance.
    /// </summary>
    void OnDisable() {
        Destroy(gameObject);
    }


    public static bool isAvailable() {
        // Uses local time. A stored date that differs from today, or no stored date, resets the
        // count to 0 and stores today's date.
        string timeStr = System.DateTime.Now.ToString("dd/MM/yyyy");
        string dateInStr = PlayerPrefs.GetString(FreeVideoBenefitKey, string.Empty);
        if (!dateInStr.Equals(timeStr)) {
            SetVideoBenefitCount(0);
            PlayerPrefs.SetString(FreeVideoBenefitKey, timeStr);
            PlayerPrefs.Save();
        }
        // Available while the count is 0, 1 or 2. Once the third claim stores 3, this returns
        // false until the date changes.
        if (GetFreeVideoBenefitCount() > 2) {
            return false;
        }
        return true;
    }

    public static int GetFreeVideoBenefitCount() {
        return PlayerPrefs.GetInt(FreeVideoBenefitKey + "Count", 0);
    }

    public static void SetVideoBenefitCount(int Count) {
        PlayerPrefs.SetInt(FreeVideoBenefitKey + "Count", Count);
        PlayerPrefs.Save();
    }

    public static FreeVideoBenefitController ShowNotification() {
        int index = GetFreeVideoBenefitCount();
        FreeVideoBenefitController notificationController = SybeViaFunc.InstantiatePopupAdsSize<FreeVideoBenefitController>("Free Video Benefit");
        notificationController.SetView(index);
        return notificationController;
    }
}
