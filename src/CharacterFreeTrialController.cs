/*
 * Offers a free trial of one armor character in exchange for watching a reward ad.
 * ShowNotification instantiates the popup and assigns a random eligible armor before Start fills
 * in the name, health and skill texts. A successful ad starts the trial through ShopArmorList and
 * hides the popup, which then destroys itself. The static TrialCount lives only in memory, so
 * after one trial in a run the availability checks report nothing until the game restarts.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class CharacterFreeTrialController : MonoBehaviour
{
    [NonSerialized]
    public ShopArmorList.Armor Armor;
    public Transform AnimationImage;
    public Text Title;
    public Text HealthText;
    public Text SkillText;

    /// <summary>
    /// Counts successful trials in this run; any nonzero value turns off isNotificationAvailable
    /// and getNotificationCount.
    /// </summary>
    public static int TrialCount = 0;

    public Popup popup;

    void Start()
    {
        ShopCharacterAnimationImageController imagePrefab = Armor.getAnimationImage();
        ShopCharacterAnimationImageController image = Instantiate(imagePrefab, AnimationImage, false);
        image.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, 0, 0);

        Title.text = string.Format(GameLanguage.getText("CharacterFreeTrialTitle"), Armor.name);

        float health = 100 + Armor.boostHealth;
        HealthText.text = Mathf.RoundToInt(health).ToString();
        SkillText.text = Armor.SkillDescription;
    }

    public void ButtonClicked()
    {
        GlobalFunction.itemVideoRewardAds(() => { }, delegate (bool success)
        {
            if (success)
            {
                TrialCount++;
                ShopArmorList.setWeaponTrial(Armor.index);
                popup.hide();
            }
        });
    }

    void OnDisable()
    {
        Destroy(gameObject);
    }

    public static CharacterFreeTrialController ShowNotification()
    {
        CharacterFreeTrialController controller = SybeViaFunc
            .InstantiatePopupAdsSize<CharacterFreeTrialController>("Character Free Trial");

        // Random pick among armors whose used time reached their expiry time; when none is
        // eligible, the last armor in the array is offered instead.
        controller.Armor = ShopArmorList.armors
            .Where(armor => armor.pref.getUsedTime() >= armor.expiryTime)
            .OrderBy(armor => UnityEngine.Random.Range(0, 1000))
            .LastOrDefault();

        if (controller.Armor == null)
        {
            controller.Armor = ShopArmorList.armors[ShopArmorList.armors.Length - 1];
        }

        return controller;
    }

    /// <summary>
    /// Unlike ShowNotification, this returns false when no armor is eligible instead of falling
    /// back to the last one.
    /// </summary>
    public static bool isNotificationAvailable()
    {
        if (TrialCount > 0)
        {
            return false;
        }

        ShopArmorList.Armor UnLockedArmor = ShopArmorList.armors
            .Where(armor => armor.pref.getUsedTime() >= armor.expiryTime)
            .LastOrDefault();

        if (UnLockedArmor == null) return false;

        return true;
    }


    public static int getNotificationCount()
    {
        if (TrialCount > 0)
        {
            return 0;
        }

        return ShopArmorList.armors
            .Where(armor => armor.pref.getUsedTime() >= armor.expiryTime)
            .Count();
    }
}
