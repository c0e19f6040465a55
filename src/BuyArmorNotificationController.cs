/*
 * Shows a buy offer for one armor character and sells it for coins, diamonds, a real-money
 * purchase or a number of watched reward ads. A static method instantiates the popup prefab and
 * assigns Armor, and Start then fills the texts and picks which buttons show, so Armor must be set
 * before Start runs. Every buy path ends in BuyComplete, which records the purchase, selects the
 * armor and hides the popup. The static helpers choose which armor to offer and share a persisted
 * counter kept in BuyArmorNotificationPref.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class BuyArmorNotificationController : MonoBehaviour
{
    /// <summary>
    /// Set by the static show methods right after instantiation; Unity calls Start later, so the
    /// value is in place when the UI is built.
    /// </summary>
    [NonSerialized]
    public ShopArmorList.Armor Armor;

    public Popup popup;
    public Transform AnimationImage;
    public Text TitleDescription;
    public Text HealthText;
    public Text SkillText;

    public Text CoinText;
    public Text DiamondText;
    public Text OldIAPText;
    public Text IAPText;
    public Text VideoAdsText;

    public Transform CoinButton;
    public Transform DiamondButton;
    public Transform IAPButton;
    public Transform VideoAdsButton;

    /// <summary>
    /// Set once by BuyComplete; every buy method returns early afterwards, so repeated taps or a
    /// late ad or purchase callback cannot grant or charge twice.
    /// </summary>
    private bool BuyCompleted = false;

    private void Start()
    {
        ShopCharacterAnimationImageController imagePrefab = Armor.getAnimationImage();
        ShopCharacterAnimationImageController image = Instantiate(imagePrefab, AnimationImage, false);
        image.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, 0, 0);

        // The "enough" title is used only when the armor has a coin price and the player can pay
        // it; free or unaffordable armor gets the plain title.
        if (Armor.price > 0 && GamePref.getCoin() >= Armor.price)
        {
            TitleDescription.text = string.Format(GameLanguage.getText("CharacterNotificationTitleEnough"), Armor.name);
        }
        else
        {
            TitleDescription.text = string.Format(GameLanguage.getText("CharacterNotificationTitle"), Armor.name);
        }

        // Health is a base of 100 plus the armor bonus, rounded: a boostHealth of 25.4 shows 125.
        float health = 100 + Armor.boostHealth;
        HealthText.text = Mathf.RoundToInt(health).ToString();
        SkillText.text = Armor.SkillDescription;



        CoinText.text = Armor.price.ToString();
        DiamondText.text = Armor.DiamondPrice.ToString();

        // A sale price appears only when both the armor's IAPSale and the sale info's percentage
        // are neither 0 nor 100; otherwise the old price is hidden and the single price moves to
        // the anchor origin.
        if (Armor.IAPSale != 0 && Armor.IAPSale != 100)
        {
            ShopArmorList.IAPSaleInfo IAPInfo = Armor.getIAPInfo();
            if (IAPInfo.SalePercentage != 0 && IAPInfo.SalePercentage != 100)
            {
                OldIAPText.text = Armor.IAP + " $";
                IAPText.text = (IAPInfo.SalePrice) + " $";
                OldIAPText.gameObject.SetActive(true);
            }
            else
            {
                OldIAPText.gameObject.SetActive(false);
                IAPText.text = (Armor.IAP) + " $";
                IAPText.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, 0, 0);
            }
        }
        else
        {
            OldIAPText.gameObject.SetActive(false);
            IAPText.text = (Armor.IAP) + " $";
            IAPText.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, 0, 0);
        }


        // Progress text such as "(2/3)", with the watched count highlighted.
        VideoAdsText.text = "(<color=#FFDD18>" + Armor.pref.getAds() + "</color>/" + Armor.video + ")";

        // Exactly one of the coin and diamond buttons shows: coins when the armor has a positive
        // coin price, diamonds otherwise.
        CoinButton.gameObject.SetActive(Armor.price > 0);
        DiamondButton.gameObject.SetActive(Armor.price <= 0);


        // An armor with no ad requirement is sold for money, and one that needs ads shows only the
        // ad button.
        if (Armor.video == 0)
        {
            IAPButton.gameObject.SetActive(true);
            VideoAdsButton.gameObject.SetActive(false);
        }
        else
        {
            IAPButton.gameObject.SetActive(false);
            VideoAdsButton.gameObject.SetActive(true);
        }
    }

    public void BuyCoin()
    {
        if (BuyCompleted)
        {
            return;
        }

        // With too few coins the shared not-enough-coin response runs and the popup stays open;
        // otherwise the price is deducted before the purchase is recorded.
        if (GamePref.getCoin() < Armor.price)
        {
            CoinViewController.NotEnoughCoinAll();
        }
        else
        {
            GamePref.addCoin(-Armor.price);
            BuyComplete();
            CoinViewController.UpdateUIAll(0f, 0.6f);
        }
    }

    public void BuyDiamond()
    {
        if (BuyCompleted)
        {
            return;
        }

        if (GamePref.getDiamond() < Armor.DiamondPrice)
        {
            DiamondController.NotEnoughDiamondAll();
        }
        else
        {
            GamePref.addDiamond(-Armor.DiamondPrice);
            BuyComplete();
            DiamondController.UpdateUIAll(0f, 0.6f);
        }
    }

    public void BuyPurchase()
    {
        if (BuyCompleted)
        {
            return;
        }

        GlobalFunction.purchaseCharacter(Armor, delegate (bool success)
        {
            if (success)
                BuyComplete();
        });
    }

    public void BuyVideoAds()
    {
        if (BuyCompleted)
        {
            return;
        }

        // Each successful ad adds one to the armor's persisted ad count; with video 3 and two ads
        // already watched, the third reaches 3 and completes the purchase, while fewer only
        // refresh the progress text.
        GlobalFunction.itemVideoRewardAds(() => { }, delegate (bool success)
        {
            if (success)
            {
                Armor.pref.addAds(1);

                if (Armor.pref.getAds() >= Armor.video)
                {
                    BuyComplete();
                }
                else
                {
                    VideoAdsText.text = "(<color=#FFDD18>" + Armor.pref.getAds() + "</color>/" + Armor.video + ")";
                }
            }
        });
    }

    public void BuyComplete()
    {
        BuyCompleted = true;
        Armor.pref.buy();

        // Selects the bought armor by its position in the armors array, found by reference.
        ShopArmorList.setCurrentArmor(ShopArmorList.armors.ToList().IndexOf(Armor));

        CoinViewController.UpdateUIAll(0f, 0.6f);
        ShopArmorItemController.UpdateUIAll();

        ShopCoinController.ItemBuySound();
        popup.hide();
    }

    /// <summary>
    /// Hiding the popup disables the object and this destroys it, so each offer needs a fresh
    /// instance from the static methods.
    /// </summary>
    void OnDisable()
    {
        Destroy(gameObject);
    }

    /// <summary>
    /// Number of ShowEnoughCoinNotification calls needed between shown offers.
    /// </summary>
    static int ShowNotificationCount = 5;

    public static void ShowEnoughCoinNotification()
    {
        long TotalCoin = GamePref.getCoin();

        // The counter is bumped on every call and persisted, so calls with no affordable armor
        // still count toward the next offer.
        BuyArmorNotificationPref.SetArmorNotificationCount(BuyArmorNotificationPref.GetArmorNotificationCount() + 1);

        // Eligible armors have reached their expiry time, cost coins and are affordable; ordering
        // by price and taking the last picks the dearest one, so with 1200 coins and prices 500,
        // 1000 and 1500 it takes 1000.
        ShopArmorList.Armor UnLockedWeapon = ShopArmorList.armors
            .Where(armor => armor.pref.getUsedTime() >= armor.expiryTime && armor.price <= TotalCoin && armor.price > 0)
            .OrderBy(armor => armor.price)
            .LastOrDefault();

        if (UnLockedWeapon != null && BuyArmorNotificationPref.GetArmorNotificationCount() >= ShowNotificationCount)
        {
            BuyArmorNotificationController controller = SybeViaFunc
                .InstantiatePopupAdsSize<BuyArmorNotificationController>("Buy Armor Notification");

            controller.Armor = UnLockedWeapon;
            // Reset only when a popup is shown, which starts the next count of five.
            BuyArmorNotificationPref.SetArmorNotificationCount(0);
        }
    }

    /// <summary>
    /// Same filter as ShowEnoughCoinNotification, but it ignores the counter and shows nothing.
    /// </summary>
    public static bool IsEnoughCoinNotificationAvailable()
    {
        long TotalCoin = GamePref.getCoin();

        ShopArmorList.Armor UnLockedWeapon = ShopArmorList.armors
            .Where(armor => armor.pref.getUsedTime() >= armor.expiryTime && armor.price <= TotalCoin && armor.price > 0)
            .OrderBy(armor => armor.price)
            .LastOrDefault();

        if (UnLockedWeapon != null) return true;

        return false;
    }

    public static void ShowNotification()
    {
        // Ordering by a random key makes LastOrDefault pick a random armor among those whose used
        // time reached their expiry time, whatever the price.
        ShopArmorList.Armor UnLockedWeapon = ShopArmorList.armors
            .Where(armor => armor.pref.getUsedTime() >= armor.expiryTime)
            .OrderBy(armor => UnityEngine.Random.Range(0, 1000))
            .LastOrDefault();

        if (UnLockedWeapon != null)
        {
            BuyArmorNotificationController controller = SybeViaFunc
                .InstantiatePopupAdsSize<BuyArmorNotificationController>("Buy Armor Notification");

            controller.Armor = UnLockedWeapon;
            // Showing any offer resets the enough-coin counter as well.
            BuyArmorNotificationPref.SetArmorNotificationCount(0);
        }
    }

    public static bool IsNotificationAvailable()
    {
        ShopArmorList.Armor UnLockedWeapon = ShopArmorList.armors
            .Where(armor => armor.pref.getUsedTime() >= armor.expiryTime)
            .OrderBy(armor => UnityEngine.Random.Range(0, 1000))
            .LastOrDefault();

        if (UnLockedWeapon != null) return true;

        return false;
    }

    /// <summary>
    /// Counts the armors that ShowNotification could pick from.
    /// </summary>
    public static int GetNotificationLength()
    {
        return ShopArmorList.armors
            .Where(armor => armor.pref.getUsedTime() >= armor.expiryTime)
            .Count();
    }

    public static void ShowSaleNotification()
    {
        // An armor counts as on sale by the same two checks Start uses to show the old price, and
        // it must also have reached its expiry time.
        ShopArmorList.Armor UnLockedWeapon = ShopArmorList.armors
            .Where(armor => {
                bool isSale = false;
                if (armor.IAPSale != 0 && armor.IAPSale != 100)
                {
                    float SalePercentage = armor.getIAPInfo().SalePercentage;
                    if (SalePercentage != 0 && SalePercentage != 100)
                    {
                        isSale = true;
                    }
                }
                return isSale && armor.pref.getUsedTime() >= armor.expiryTime;
            })
            .OrderBy(armor => UnityEngine.Random.Range(0, 1000))
            .LastOrDefault();

        if (UnLockedWeapon != null)
        {
            BuyArmorNotificationController controller = SybeViaFunc
                .InstantiatePopupAdsSize<BuyArmorNotificationController>("Buy Armor Notification");

            controller.Armor = UnLockedWeapon;
            BuyArmorNotificationPref.SetArmorNotificationCount(0);
        }
    }

    /// <summary>
    /// Reports whether ShowSaleNotification would find an armor, without showing anything.
    /// </summary>
    public static bool isSaleNotification()
    {
        ShopArmorList.Armor UnLockedWeapon = ShopArmorList.armors
            .Where(armor => {
                bool isSale = false;
                if (armor.IAPSale != 0 && armor.IAPSale != 100)
                {
                    float SalePercentage = armor.getIAPInfo().SalePercentage;
                    if (SalePercentage != 0 && SalePercentage != 100)
                    {
                        isSale = true;
                    }
                }
                return isSale && armor.pref.getUsedTime() >= armor.expiryTime;
            })
            .OrderBy(armor => UnityEngine.Random.Range(0, 1000))
            .LastOrDefault();

        if (UnLockedWeapon != null) return true;

        return false;
    }
}
