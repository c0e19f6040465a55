/*
 * Tests the shop's character tab and the buy-armor offer popup. Each test starts from the start
 * menu that ShopTest loads, seeds coins, diamonds or PlayerPrefs, and drives the shop through
 * clicks on paths under it. It then checks ownership and the current armor through ShopArmorList
 * and checks which item buttons are active.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;
using UnityScenes = UnityEngine.SceneManagement.SceneManager;

public class ShopArmorTests : ShopTest
{
    /// <summary>
    /// Santa is the prefix of the item at armor index 1; Items is the character panel's scroll
    /// content, where ShopAssets builds one "Armor"+i child per armor.
    /// </summary>
    const string Items = "Panels/CharacterPanel/Content/", Santa = Items + "Armor1/";

    static ShopArmorList.Armor Armor(int index) => ShopArmorList.armors[index];

    [Fact]
    public void CharacterBoughtWithCoinsIsWornAndAnotherCanBeEquipped()
    {
        GamePref.addCoin(8000);
        OpenShop(3);
        Assert.Equal("7500", TextAt(Santa + "Buy/Price"));
        Assert.Equal("110", TextAt(Santa + "Info/Health"));

        Click(Santa + "Buy");
        // 8000 coins less the 7500 price shown above leaves 500.
        Assert.Equal(500, GamePref.getCoin());
        Assert.True(Armor(1).isHasBought());
        Assert.Same(Armor(1), ShopArmorList.getCurrentArmor());
        Assert.True(Shown(Santa + "Using") && !Shown(Santa + "Buy") && !Shown(Santa + "Trial"));
        // A character purchase also sets the shop's changedWeapon flag.
        Assert.True(Shop.changedWeapon);

        Click(Items + "Armor0/Equip");
        Assert.Same(Armor(0), ShopArmorList.getCurrentArmor());
        // Equipping Armor0 swaps the buttons: Santa goes back to Equip and Armor0 shows Using.
        Assert.True(Shown(Santa + "Equip") && Shown(Items + "Armor0/Using"));
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void CharactersAreAlsoSoldForDiamondsThePurchaseShortcutOrEnoughVideos()
    {
        GamePref.addDiamond(500);
        OpenShop(3);
        Click(Items + "Armor3/BuyDiamond");
        Assert.True(Armor(3).isHasBought());
        // Starting from 500 diamonds, the diamond purchase of Armor3 leaves the balance at 0.
        Assert.Equal(0, GamePref.getDiamond());

        // GlobalFunction.purchaseCharacter answers paid by itself: the store is not asked.
        Click(Items + "Armor4/BuyPurchase");
        Assert.True(Armor(4).isHasBought());
        Assert.Empty(StoreController.purchaseRequests);

        // Armor2 has no purchase button; videos are its only paid route in this test.
        Assert.False(Shown(Items + "Armor2/BuyPurchase"));
        WatchVideo(Items + "Armor2/BuyAds");
        Assert.Equal("(<color=#FFDD18>1</color>/20)", TextAt(Items + "Armor2/BuyAds/Count"));
        Assert.False(Armor(2).isHasBought());
        // One video counts 1 of 20. Writing 19 to the stored count makes the next watch the
        // twentieth, which buys Armor2 and also equips it.
        PlayerPrefs.SetInt("xcappref_ads", 19);
        WatchVideo(Items + "Armor2/BuyAds");
        Assert.True(Armor(2).isHasBought());
        Assert.Same(Armor(2), ShopArmorList.getCurrentArmor());
    }

    [Fact]
    public void ACharacterExpiresAfterAYearOrWhenTheClockWasSetBack()
    {
        // Ticks divided by TicksPerMillisecond give milliseconds, so day is 86,400,000. A purchase
        // stamped 364 days ago still holds, while one stamped 366 days ago has expired and the
        // current armor falls back to Armor0.
        long now = DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond, day = 86400000;
        ShopArmorList.setCurrentArmor(1);
        PlayerPrefs.SetString("santapref", (now - 364 * day).ToString());
        Assert.Same(Armor(1), ShopArmorList.getCurrentArmor());

        PlayerPrefs.SetString("santapref", (now - 366 * day).ToString());
        Assert.False(Armor(1).isHasBought());
        Assert.Same(Armor(0), ShopArmorList.getCurrentArmor());

        // A stamp one day in the future, as after the clock was set back, also counts as not
        // owned.
        PlayerPrefs.SetString("santapref", (now + day).ToString());
        Assert.False(Armor(1).isHasBought());
        OpenShop(3);
        Assert.True(Shown(Santa + "Buy") && Shown(Santa + "Trial") && !Shown(Santa + "Equip"));
    }

    [Fact]
    public void TrialButtonLoadsTheCharacterTrialAfterAVideo()
    {
        OpenShop(3);
        WatchVideo(Items + "Armor5/Trial");
        // A second step lets the scene load requested by the video reward take effect.
        Engine.Step();
        Assert.Equal("WeaponTrial", UnityScenes.GetActiveScene().name);
        Assert.Equal((0, 5), (TrialSceneController.weaponID, TrialSceneController.armorID));
    }

    [Fact]
    public void BuyArmorOfferSellsACharacterNotYetOwnedOnce()
    {
        // Marking every armor from index 2 on as bought leaves Santa as the character the offer
        // names.
        foreach (var armor in ShopArmorList.armors.Skip(2)) armor.pref.buy();
        GamePref.addCoin(20000);
        BuyArmorNotificationController.ShowNotification();
        Engine.Step();

        var offer = UnityEngine.Object.FindObjectOfType<BuyArmorNotificationController>();
        Assert.Equal("You can get Santa now!", offer.TitleDescription.text);
        Assert.Equal("7500", offer.CoinText.text);
        Assert.True(offer.CoinButton.gameObject.activeSelf && offer.IAPButton.gameObject.activeSelf);
        Assert.False(offer.DiamondButton.gameObject.activeSelf || offer.VideoAdsButton.gameObject.activeSelf);

        EventSystem.Click(offer.CoinButton.gameObject);
        // The second click buys nothing more: 20000 − 7500 = 12500 after both clicks.
        EventSystem.Click(offer.CoinButton.gameObject);
        Assert.Equal(12500, GamePref.getCoin());
        Assert.Same(Armor(1), ShopArmorList.getCurrentArmor());
        Assert.Empty(Engine.exceptions);
    }
}
