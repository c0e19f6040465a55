/*
 * Runs the seven-day daily reward popup. The day index and the claimed-today mark live in
 * DailyRewardPref. Collect grants the current day's items, marks today claimed and, before day 6,
 * swaps in the bonus button, which grants the next day's items after a reward ad. Rewards are
 * items through ItemPref and coins through GamePref. While the popup is enabled it calls showAds(false), and
 * showAds(true) once disabled, unless ads were removed.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class DailyRewardController : MonoBehaviour
{
    public Popup popup;

    public Transform collectButton;
    public Transform freeCollectButton;

    public DailyRewardItemController[] items;

    private bool freeButton = false;
    private bool isFreeBought = false;

    void Start()
    {
        collectButton.gameObject.SetActive(true);
        freeCollectButton.gameObject.SetActive(false);

        UpdateUI(DailyRewardPref.getDayID());
    }

    public static void checkDailyReward()
    {
        if (isAvailable())
        {
            ShowDailyReward();
        }
    }

    /// <summary>
    /// Available while today is unclaimed and the stored day is below 7, so the popup stops once
    /// days 0 to 6 are used up.
    /// </summary>
    public static bool isAvailable()
    {
        int dayID = DailyRewardPref.getDayID();
        if (!DailyRewardPref.isTodayRewarded() && dayID < 7)
        {
            return true;
        }
        return false;
    }

    public static DailyRewardController ShowDailyReward()
    {
        return InstantiatePopup<DailyRewardController>("Daily Reward");
    }

    /// <summary>
    /// Parents the loaded prefab under the canvas with the highest sortingOrder, so at least one
    /// Canvas must exist.
    /// </summary>
    public static T InstantiatePopup<T>(string resourceName) where T : UnityEngine.Object
    {
        Canvas canvas = FindObjectsOfType<Canvas>()
            .OrderBy(canvas => canvas.sortingOrder)
            .LastOrDefault();

        return Instantiate(Resources.Load<T>(resourceName), canvas.transform, false);
    }

    /// <summary>
    /// Only the item at dayID shows its tick and every other item shows its day label; after
    /// collecting, dayID + 1 moves the tick to the next day.
    /// </summary>
    private void UpdateUI(int dayID)
    {
        for (int i = 0; i < items.Length; i++)
        {
            if (i < dayID)
            {
                items[i].setTick(false);
            }
            else if (i == dayID)
            {
                items[i].setTick(true);
            }
            else
            {
                items[i].setTick(false);
            }
        }
    }

    public void CollectButton()
    {
        int dayID = DailyRewardPref.getDayID();
        bool TodayRewarded = DailyRewardPref.isTodayRewarded();

        // getDayID already accounts for today's claim, so a repeat tap grants nothing and only
        // advances the view.
        if (!TodayRewarded)
        {
            applyReward(dayID);
            DailyRewardPref.setTodayRewarded();
        }


        UpdateUI(dayID + 1);
        collectButton.gameObject.SetActive(false);
        freeCollectButton.gameObject.SetActive(dayID + 1 < 7);
    }

    public void FreeCollectButton()
    {
        GlobalFunction.itemVideoRewardAds(() => { }, delegate (bool success)
        {
            if (success)
            {
                // isFreeBought keeps a second ad callback from granting again.
                if (!isFreeBought)
                {
                    isFreeBought = true;
                    // After a collect, getDayID returns the day just claimed, so this grants the
                    // following day: claiming day 2 and then watching an ad grants day 3 and
                    // stores 4, so tomorrow's popup starts at day 4.
                    int dayID = DailyRewardPref.getDayID() + 1;
                    applyReward(dayID);

                    //don't call setTodayRewarded(); to prevent user to receive daily reward once more
                    DailyRewardPref.setDayID(dayID + 1);
                }
                popup.hide();
            }
        });
    }

    /// <summary>
    /// Indexes above 6 match no case and grant nothing, so the bonus button is offered only while a
    /// next day exists.
    /// </summary>
    private static void applyReward(int index)
    {
        switch (index)
        {
            case 0: //Red 100
                applyReward(0, 0, 0, 0, 100);
                break;
            case 1: //SuperDamage 2
                applyReward(0, 2, 0, 0, 0);
                break;
            case 2: //Shield 1 Freeze 1
                applyReward(0, 0, 1, 1, 0);
                break;
            case 3:
                applyReward(0, 1, 1, 0, 200);
                break;
            case 4:
                applyReward(0, 0, 2, 0, 300);
                break;
            case 5:
                applyReward(1, 0, 2, 0, 300);
                break;
            case 6:
                applyReward(2, 0, 2, 0, 500);
                break;
        }
    }

    private static void applyReward(int health, int superdamage, int shield, int freeze, int coin)
    {
        if (health > 0)
            ItemPref.addHealthItem(health);

        if (superdamage > 0)
            ItemPref.addSuperDamageItem(superdamage);

        if (shield > 0)
            ItemPref.addShieldItem(shield);

        if (freeze > 0)
            ItemPref.addFreezeItem(freeze);

        if (coin > 0)
            GamePref.addCoin(coin);

        // Refreshes every coin view in the scene after the change.
        foreach (CoinViewController uiCoin in FindObjectsOfType<CoinViewController>())
        {
            uiCoin.updateUI(0f, 0.6f);
        }
    }

    void OnEnable()
    {
        if (!RemoveAdsPref.IsAdRemoved())
        {
            GlobalFunction.showAds(false);
        }
    }

    void OnDisable()
    {
        if (!RemoveAdsPref.IsAdRemoved())
        {
            GlobalFunction.showAds(true);
        }
    }
}
