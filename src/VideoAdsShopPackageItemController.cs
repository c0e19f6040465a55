/*
 * Plays a rewarded video when clicked. On success it adds each positive reward amount to its item
 * store, logs one event per item type granted and refreshes the item panels; RewardPower feeds the
 * super damage items.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class VideoAdsShopPackageItemController : MonoBehaviour {
    public int RewardPower;
    public int RewardHealth;
    public int RewardShield;

    void Start () {
    }

    public void ButtonClicked()
    {
        GlobalFunction.itemVideoRewardAds(delegate
        {
            // Start view ads
        }, delegate (bool success)
        {
            // A false result grants nothing and refreshes nothing.
            if (success) {
                if (RewardHealth > 0) {
                    ItemPref.addHealthItem(RewardHealth);
                    GlobalFunction.PushEvent("Success Ads Health");
                }
                if (RewardPower > 0) {
                    ItemPref.addSuperDamageItem(RewardPower);
                    GlobalFunction.PushEvent("Success Ads Power");
                }
                if (RewardShield > 0) {
                    ItemPref.addShieldItem(RewardShield);
                    GlobalFunction.PushEvent("Success Ads Shield");
                }

                ItemPanelController.UpdateUIAll();
            }
        });
    }
}
