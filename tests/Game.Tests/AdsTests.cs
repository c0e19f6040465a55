using System;
using System.Linq;
using Facebook.Unity.Example;
using Firebase.Analytics;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;
using Object = UnityEngine.Object;
using UnityScenes = UnityEngine.SceneManagement.SceneManager;

public class AdsTests : GameTest
{
    [Fact]
    public void InterstitialsKeepTheirSpacingAndStopOnceAdsAreRemoved()
    {
        int ShowAfter(float seconds, Action show)
        {
            // Time adds up across calls, so the shows below happen at 0, 19, 20, 139, 140 and 340
            // seconds.
            Engine.Run(seconds, 1);
            show();
            return InterstitialAd.shownCount;
        }

        // The expected counts encode the spacing: after the show at 0 a forced show is held back
        // at 19 s and goes at 20 s, and after that one an ordinary show is held back at 139 s and
        // goes at 140 s, 120 s after the last show.
        Assert.Equal(1, ShowAfter(0, GlobalFunction.TimelyShowInterstitialAds));
        Assert.Equal(1, ShowAfter(19, GlobalFunction.TimelyShowInterstitialAdsForce));
        Assert.Equal(2, ShowAfter(1, GlobalFunction.TimelyShowInterstitialAdsForce));
        Assert.Equal(2, ShowAfter(119, GlobalFunction.TimelyShowInterstitialAds));
        Assert.Equal(3, ShowAfter(1, GlobalFunction.TimelyShowInterstitialAds));
        RemoveAdsPref.RemoveAds();
        // Once ads are removed not even a forced show goes out, 200 s after the last one.
        Assert.Equal(3, ShowAfter(200, GlobalFunction.TimelyShowInterstitialAdsForce));
    }

    [Fact]
    public void RewardedVideosGrantOnTheMainThread()
    {
        // The popup is filled with the fields its controller reads: four item kinds with sprites,
        // a coin label and two item slots with count labels.
        Scenes.Popup<VideoRewardController>("VideoReward", v =>
        {
            v.itemsInfo = new[] { "health", "super damage", "shield", "freeze" }
                .Select(n => new VideoRewardController.ItemInfo { name = n, sprite = Resources.Load<Sprite>(n) }).ToArray();
            v.coinItem = Scenes.Child(v.transform, "Coin").gameObject.AddComponent<VideoRewardCoinContentController>();
            v.coinItem.coin = Scenes.Label(v.coinItem.transform, "Value", "");
            v.item1 = Item(v.transform, "Item1");
            v.item2 = Item(v.transform, "Item2");
        });
        Engine.Build(() => Scenes.Canvas());
        int Items() => ItemPref.getHealthItem() + ItemPref.getSuperDamageItem() + ItemPref.getShieldItem() + ItemPref.getFreezeItem();

        VideoRewardController.potentialVideoReward();
        Assert.Equal(1, RewardedAd.shownCount);
        // The rewarded ad has been shown but the reward popup is not there yet; it only appears
        // after the next engine step, which is the main-thread hand-off the test name refers to.
        Assert.Null(Object.FindObjectOfType<VideoRewardController>());
        Engine.Step();
        var reward = Object.FindObjectOfType<VideoRewardController>();
        Assert.True(reward.GetComponent<Animator>().GetBool("show"));
        // The granted amounts are read back from the popup's labels so the assertions do not
        // depend on which items were drawn.
        int coins = int.Parse(reward.coinItem.coin.text), items = int.Parse(reward.item1.number.text) + int.Parse(reward.item2.number.text);
        reward.collectButton();
        // A second collect must not grant again: the coins equal the shown value once, not twice.
        reward.collectButton();
        Assert.Equal(coins, GamePref.getCoin());
        // Each of the four items starts at 5 (ItemTests sees 4 after one use), so the baseline is
        // 20 plus what the two slots showed.
        Assert.Equal(20 + items, Items());

        var pack = new GameObject("Video Pack").AddComponent<VideoAdsShopPackageItemController>();
        pack.RewardPower = 2;
        pack.RewardShield = 3;
        pack.ButtonClicked();
        Engine.Step();
        // The video pack adds RewardPower 2 and RewardShield 3, so 5 more than after the popup.
        Assert.Equal(25 + items, Items());
        Assert.Equal(new[] { "Success Ads Power", "Success Ads Shield" }, FirebaseAnalytics.loggedEvents);
        Assert.Empty(Engine.exceptions);
    }

    static VideoRewardItemContentController Item(Transform parent, string name)
    {
        // Builds one reward slot with the count label and icon the controller writes to.
        var item = Scenes.Child(parent, name).gameObject.AddComponent<VideoRewardItemContentController>();
        item.number = Scenes.Label(item.transform, "Number", "");
        item.icon = item.gameObject.AddComponent<UnityEngine.UI.Image>();
        return item;
    }

    [Fact]
    public void BannerVisibilityReservesTheTopOfAPanelUnlessAdsAreRemoved()
    {
        RectTransform panel = null;
        Engine.Build(() =>
        {
            panel = (RectTransform)Scenes.Child(Scenes.Canvas(), "Panel");
            panel.gameObject.AddComponent<RectTransformResizeByAds>();
        });
        Engine.Step();
        // The third argument is the number of decimal places the comparison rounds to.
        Assert.Equal(0, panel.offsetMax.y, 2);

        BannerAdsVisibility.OnBannerAdsVisibilityChangeListener(true);
        // With a banner shown, the panel's top edge is pulled down by a fixed fraction of the
        // screen height.
        Assert.Equal(-Screen.height * 0.1388889f, panel.offsetMax.y, 2);
        RemoveAdsPref.RemoveAds();
        // After ads are removed the same banner event leaves the panel's top in place.
        BannerAdsVisibility.OnBannerAdsVisibilityChangeListener(true);
        Assert.Equal(0, panel.offsetMax.y, 2);
    }

    [Fact]
    public void RemoveAdsAndRestorePurchaseButtonsDoTheirWorkAndGo()
    {
        Scenes.Popup<RemoveAdsPopupController>("Remove Ads Popup");
        RemoveAdsButtonController removeAds = null;
        RestorePurchaseButtonController restore = null;
        void Buttons(Transform canvas)
        {
            removeAds = Prefabs.Button<RemoveAdsButtonController>(canvas, "RemoveAds", b => b.ButtonClicked);
            restore = Prefabs.Button<RestorePurchaseButtonController>(canvas, "Restore", b => b.ButtonClicked);
        }
        Engine.Build(() => Buttons(Scenes.Canvas()));

        Assert.True(EventSystem.Click(removeAds.gameObject));
        var popup = Object.FindObjectOfType<RemoveAdsPopupController>();
        Assert.True(popup.Popup.anim.GetBool("show"));
        popup.BuyButton();
        Engine.Step();
        // Unity's overloaded equality makes a destroyed component compare equal to null, which
        // Assert.Null would not see because it checks the plain reference.
        Assert.True(removeAds == null);
        Assert.Equal(3500, GamePref.getCoin());
        Assert.False(popup.Popup.anim.GetBool("show"));
        GlobalFunction.TimelyShowInterstitialAds();
        // The bought removal also stops interstitials, even with the interstitial timer cleared by
        // GameTest.
        Assert.Equal(0, InterstitialAd.shownCount);

        Assert.True(EventSystem.Click(restore.gameObject));
        Engine.Step();
        Assert.True(restore == null);
        // Rebuilding both buttons after the purchase and the restore shows they remove themselves
        // again on the next step, so the state is remembered rather than tied to the old objects.
        Engine.Build(() => Buttons(Object.FindObjectOfType<Canvas>().transform));
        Engine.Step();
        Assert.True(removeAds == null && restore == null);
    }

    [Fact]
    public void GiftCodeIsSentAndThePopupCloses()
    {
        Scenes.Popup<GiftCodePopupController>("Gift Code");
        Engine.Build(() => Prefabs.Button<GiftCodeButtonController>(Scenes.Canvas(), "GiftCode", b => b.ButtonClicked));
        EventSystem.Click(GameObject.Find("Canvas/GiftCode"));
        var gift = Object.FindObjectOfType<GiftCodePopupController>();
        bool hidden = false;
        // The listener is added before redeeming, so the hide that RedeemButton triggers is
        // caught.
        gift.popup.popupEvent.onHide.AddListener(() => hidden = true);
        gift.Text.text = "ARROW2024";
        gift.RedeemButton();
        Assert.True(hidden);
    }

    [Fact]
    public void RateMoreGamesAndShareReachTheStoreAndTheShareSheet()
    {
        Scenes.Register();
        UnityScenes.LoadScene(Scenes.HelloScreen);
        Engine.Step();
        EventSystem.Click(GameObject.Find("Canvas/Start"));
        Engine.Step();
        Assert.True(EventSystem.Click(GameObject.Find("Canvas/Rate")));
        Assert.True(EventSystem.Click(GameObject.Find("Canvas/MoreGames")));
        // Rate and More Games each open a different store address.
        Assert.Equal(2, Application.openedURLs.Distinct().Count(url => url.StartsWith("https://play.google.com/store/apps/")));

        new GameObject("Game Over").AddComponent<GameOverMenuController>().ShareButton();
        NativeShare share = NativeShare.shares.Single();
        // The shared link is the same store address the Rate button opened first.
        Assert.Equal(Application.openedURLs[0], share.url);
        Assert.Equal("text/plain", share.mimeType);
    }

    [Fact]
    public void FacebookPayMenuSendsTheProductAndShowsTheUnpaidAnswer()
    {
        // The Pay menu type is looked up by name in the game's assembly, the one that holds
        // GlobalFunction.
        var pay = (MenuBase)new GameObject("Pay").AddComponent(typeof(GlobalFunction).Assembly.GetType("Facebook.Unity.Example.Pay"));
        pay.TypeText("Product: ", "https://example.com/coins.html");
        pay.Click("Call Pay");
        Assert.Equal("Cancelled", pay.Status);
        Assert.Contains("\"product\":\"https://example.com/coins.html\"", pay.LastResponse);
    }
}
