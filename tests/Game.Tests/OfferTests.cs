/*
 * Tests the pop-up offers on the start screen: the order in which they appear, the rewards they
 * grant, and how unavailable offers are skipped. Each offer popup and each armor's animation image
 * are registered as prefabs before any test builds a scene. Offers appear either on a StartScene
 * visit or through StartScreenNotificationController.ShowNotification. Their results are read from
 * stored preferences: coins, diamonds, removed ads, the next armor and purchase requests. The last
 * test checks the today's-sale button and the countdown to the end of the day.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;
using UnityScenes = UnityEngine.SceneManagement.SceneManager;

public class OfferTests : GameTest
{
    public OfferTests()
    {
        // Each popup is registered under the resource name it is loaded by.
        Scenes.Popup<RemoveAdsPopupController>("Remove Ads Popup");
        Scenes.Popup<BuyArmorNotificationController>("Buy Armor Notification");
        Scenes.Popup<FreeVideoBenefitController>("Free Video Benefit");
        Scenes.Popup<CharacterFreeTrialController>("Character Free Trial");
        Scenes.Popup<DuplicateCoinNotificationController>("Duplicate Coin Notification");
        // Every armor's animation image becomes a prefab with a Main child. Popups that show an
        // armor can therefore instantiate any of them.
        foreach (ShopArmorList.Armor armor in ShopArmorList.armors)
            Engine.Prefab(armor.animationImage, go =>
            {
                go.AddComponent<RectTransform>();
                go.AddComponent<ShopCharacterAnimationImageController>().MainGrapic = Scenes.Child(go.transform, "Main");
            });
        // Package 1 is the one whose bonus text and store product are checked below.
        DuplicateCoinNotificationPref.setDuplicatePackage(1);
    }

    [Fact]
    public void StartScreenOffersComeInTurnAndReachTheirRewards()
    {
        Engine.RegisterScene("StartScene", () =>
        {
            Scenes.Canvas();
            new GameObject("Offers").AddComponent<StartScreenNotificationChecker>();
        });
        UnityScenes.LoadScene("StartScene");
        Engine.Step();
        // The first visit shows the remove-ads offer. Buying it removes ads and brings coins to
        // 3500.
        Object.FindObjectOfType<RemoveAdsPopupController>().BuyButton();
        Assert.True(RemoveAdsPref.IsAdRemoved());
        Assert.Equal(3500, GamePref.getCoin());

        UnityScenes.LoadScene("StartScene");
        Engine.Step();
        // A second visit right away shows no armor offer. After 30 seconds of game time, the next
        // visit does show one.
        Assert.Null(Object.FindObjectOfType<BuyArmorNotificationController>());
        Engine.Run(30);
        UnityScenes.LoadScene("StartScene");
        Engine.Step();
        var armorOffer = Object.FindObjectOfType<BuyArmorNotificationController>();
        Assert.Equal(string.Format("Get {0} and become stronger!", armorOffer.Armor.name), armorOffer.TitleDescription.text);

        StartScreenNotificationController.ShowNotification();
        Engine.Step();
        var benefit = Object.FindObjectOfType<FreeVideoBenefitController>();
        Assert.True(benefit.Content1.gameObject.activeSelf);
        benefit.Button1Clicked();
        Engine.Step();
        Assert.True(benefit.Content2.gameObject.activeSelf);
        benefit.Button2Clicked();
        Engine.Step();
        benefit.Button3Clicked();
        Engine.Step();
        // The three video buttons raise coins from 3500 to 4200 and grant 20 diamonds, after which
        // the benefit is used up.
        Assert.Equal(4200, GamePref.getCoin());
        Assert.Equal(20, GamePref.getDiamond());
        Assert.False(FreeVideoBenefitController.isAvailable());
        // The benefit's day is stored under "FVBenefit" as dd/MM/yyyy. Writing yesterday's date
        // makes it available again.
        PlayerPrefs.SetString("FVBenefit", DateTime.Now.AddDays(-1).ToString("dd/MM/yyyy"));
        Assert.True(FreeVideoBenefitController.isAvailable());

        StartScreenNotificationController.ShowNotification();
        Engine.Step();
        var trial = Object.FindObjectOfType<CharacterFreeTrialController>();
        trial.ButtonClicked();
        Engine.Step();
        // Accepting the trial makes that armor the next one used.
        Assert.Equal(trial.Armor.index, ShopArmorList.GetNextUseArmor());

        StartScreenNotificationController.ShowNotification();
        Engine.Step();
        var x2 = Object.FindObjectOfType<DuplicateCoinNotificationController>();
        Assert.Equal("Buy now and get 7000 bonus coins!", x2.BonusText.text);
        // Without a paid answer, Buy only sends the purchase request and adds no coins.
        x2.Buy();
        Assert.Equal("arrowmaster.coin2", StoreController.purchaseRequests.Single());
        Assert.Equal(4200, GamePref.getCoin());
        StoreController.answersPaid = true;
        x2.Buy();
        // Once the store answers paid, coins rise by 2 × 7000, from 4200 to 18200, and the offer
        // is spent.
        Assert.Equal(4200 + 2 * 7000, GamePref.getCoin());
        Assert.False(DuplicateCoinNotificationController.isNotificationAvailable());
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void RotationSkipsWhatIsUnavailableAndNeverRepeatsTheLastOffer()
    {
        Transform canvas = null;
        Engine.Build(() => canvas = Scenes.Canvas());
        // With every armor bought, no armor offer appears in the sequence below.
        foreach (ShopArmorList.Armor armor in ShopArmorList.armors) armor.pref.buy();
        string Next()
        {
            StartScreenNotificationController.ShowNotification();
            // The names of the canvas children, minus "(Clone)", are joined with commas. The
            // result is an empty string when nothing was shown.
            string shown = string.Join(",", canvas.Cast<Transform>().Select(t => t.name.Replace("(Clone)", "")));
            // Object.Destroy takes effect at the end of the frame, so a Step follows before the
            // next offer is shown.
            foreach (Transform t in canvas) Object.Destroy(t.gameObject);
            Engine.Step();
            return shown;
        }

        // The offers rotate: remove ads, free video, duplicate coin, then remove ads again.
        Assert.Equal(new[] { "Remove Ads Popup", "Free Video Benefit", "Duplicate Coin Notification", "Remove Ads Popup" }, new[] { Next(), Next(), Next(), Next() });
        RemoveAdsPref.RemoveAds();
        FreeVideoBenefitController.SetVideoBenefitCount(3);
        // With ads removed and the benefit count at 3, only duplicate coin is left. Since it was
        // the last offer shown, the following call shows nothing.
        Assert.Equal(new[] { "Duplicate Coin Notification", "" }, new[] { Next(), Next() });
    }

    [Fact]
    public void TodaysSaleButtonNeedsASaleAndTheDayEndCountsDown()
    {
        TodaySaleButtonController noSale = null;
        TimeToDayEndController dayEnd = null;
        Engine.Build(() =>
        {
            Transform canvas = Scenes.Canvas();
            noSale = Scenes.Button(canvas, "TodaySale", null).gameObject.AddComponent<TodaySaleButtonController>();
            dayEnd = Scenes.Label(canvas, "DayEnd", "").gameObject.AddComponent<TimeToDayEndController>();
        });
        Engine.Step();
        // The == here is Unity's, which treats a destroyed component as null: with no armor on
        // sale, the button is gone after one frame.
        Assert.True(noSale == null);
        TimeSpan shown = TimeSpan.Parse(dayEnd.GetComponent<Text>().text);
        // The label is parsed as a TimeSpan and may read from 1 second more to 2 seconds less than
        // the time left until midnight.
        Assert.InRange((DateTime.Today.AddDays(1) - DateTime.Now - shown).TotalSeconds, -1, 2);

        ShopArmorList.Armor chevalier = ShopArmorList.armors[4];
        // The armor list is static, so the 50 sale is undone in finally even if an assertion
        // fails.
        chevalier.IAPSale = 50;
        try
        {
            var sale = Scenes.Button(Object.FindObjectOfType<Canvas>().transform, "TodaySale", null).gameObject.AddComponent<TodaySaleButtonController>();
            sale.buttonClicked();
            Engine.Step();
            var offer = Object.FindObjectOfType<BuyArmorNotificationController>();
            Assert.Same(chevalier, offer.Armor);
            // The old price 3.99 and the sale price 1.99 show the 50 sale.
            Assert.Equal(new[] { "3.99 $", "1.99 $" }, new[] { offer.OldIAPText.text, offer.IAPText.text });
        }
        finally { chevalier.IAPSale = 0; }
    }
}
