/*
 * Builds the shop prefab and its popups in code, registers them with the test engine, and tests
 * the coin, weapon, item and diamond tabs through them. ShopTest's constructor registers the
 * scenes and these assets before it loads StartScene, so the start menu's shop button finds the
 * "ShopCoins" prefab. The Path helper reuses or creates each named child. The builders therefore
 * attach components at the same paths that the shop scripts, and the tests' Click, TextAt and
 * Shown, look up. Tests click those paths, step the engine for deferred results, and check prefs,
 * store purchase requests and analytics events.
 */
using System.Linq;
using System.Text.RegularExpressions;
using UnityEditor.Events;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;
using UnityScenes = UnityEngine.SceneManagement.SceneManager;

/// <summary>The shop's assets as the game holds them: the "ShopCoins" prefab (tabs, panels and the
/// children its scripts look up, buttons wired as the prefab wires them) and the popups it opens.</summary>
static class ShopAssets
{
    /// <summary>
    /// Each call hands the engine a named builder that configures a bare GameObject. The shop's own
    /// builder is ShopCoins, and the other builders fill the popups and the animation prefabs in
    /// place.
    /// </summary>
    public static void Register()
    {
        Engine.Prefab("ShopCoins", ShopCoins);
        Engine.Prefab("YesNoPopup", go =>
        {
            // Popup adds the RectTransform and Animator before the Popup component, so each
            // popup's root has all three.
            var p = go.AddComponent<YesNoPopup>();
            p.popup = Popup(go);
            p.Title = Text(go.transform, "Title");
            p.Content = Text(go.transform, "Content");
            // ShowPopup reads each clone's Text while the clone is still inactive: it sits on the button itself.
            p.ButtonPrefab = Path(go.transform, "Buttons/Button");
            p.ButtonPrefab.gameObject.AddComponent<Text>();
            p.ButtonPrefab.gameObject.AddComponent<Button>();
        });
        Engine.Prefab("Open Chest Popup", go =>
        {
            var c = go.AddComponent<OpenChestPopupController>();
            c.popup = Popup(go);
            Transform t = go.transform;
            c.chestImage = Path(t, "Chest").gameObject.AddComponent<Image>();
            // The first coin text belongs to the plain coin reward and the second to the character
            // reward.
            c.rewardedCoinTexts = new[] { Text(t, "Coins/Value"), Text(t, "Character/Coins") };
            c.rewardWarriorImages = new[] { Path(t, "Character/Image").gameObject.AddComponent<Image>() };
            // Index 0 is the coin reward group and index 1 the character group; the diamond test
            // checks index 1 to see that a character was won.
            c.rewardedTransforms = new[] { t.Find("Coins"), t.Find("Character") };
            // The Open and Receive buttons call the controller's OpenButton and CloseButton
            // directly.
            c.OpenButtonTransform = Scenes.Button(t, "Open", c.OpenButton).transform;
            c.ReceiveGiftButton = Scenes.Button(t, "Receive", c.CloseButton).transform;
            c.AudioSource = go.AddComponent<AudioSource>();
            c.AudioSource.clip = Resources.Load<AudioClip>("chest reward");
        });
        Engine.Prefab("Buy Armor Notification", go =>
        {
            var n = go.AddComponent<BuyArmorNotificationController>();
            n.popup = Popup(go);
            Transform t = go.transform;
            n.AnimationImage = Path(t, "AnimationImage");
            n.TitleDescription = Text(t, "Title");
            n.HealthText = Text(t, "Health");
            n.SkillText = Text(t, "Skill");
            // Each purchase route of the offer gets a button wired to its own handler and a price
            // or count text under it; the armor test reads CoinText and the four buttons' active
            // flags.
            n.CoinButton = Scenes.Button(t, "Coin", n.BuyCoin).transform;
            n.CoinText = Text(t, "Coin/Price");
            n.DiamondButton = Scenes.Button(t, "Diamond", n.BuyDiamond).transform;
            n.DiamondText = Text(t, "Diamond/Price");
            n.IAPButton = Scenes.Button(t, "IAP", n.BuyPurchase).transform;
            n.IAPText = Text(t, "IAP/Price");
            n.OldIAPText = Text(t, "IAP/OldPrice");
            n.VideoAdsButton = Scenes.Button(t, "Video", n.BuyVideoAds).transform;
            n.VideoAdsText = Text(t, "Video/Count");
        });
        // One prefab is registered per armor, under that armor's animationImage name, each with a
        // RectTransform and a "Graphic" child as MainGrapic.
        foreach (var armor in ShopArmorList.armors)
            Engine.Prefab(armor.animationImage, go =>
            {
                go.AddComponent<RectTransform>();
                go.AddComponent<ShopCharacterAnimationImageController>().MainGrapic = Scenes.Child(go.transform, "Graphic");
            });
    }

    /// <summary>
    /// Builds the whole shop: close button, five tabs with matching panels, then each panel's items
    /// from the game's own tables. Item counts come from WeaponPref, ShopCoinPref,
    /// ShopItemPackagesPref, ShopArmorList, ShopDiamondPref and ShopChestList, so every index those
    /// tables hold has a child to click.
    /// </summary>
    static void ShopCoins(GameObject go)
    {
        go.AddComponent<RectTransform>();
        var shop = go.AddComponent<ShopCoinController>();
        go.AddComponent<ShopCoinFirstBuyController>();
        shop.audioSource = go.AddComponent<AudioSource>();
        shop.MuaVang = Resources.Load<AudioClip>("mua vang");
        shop.coinIcon = Scenes.Child(go.transform, "CoinIcon");
        // The collected-coin controller gets a "Coin" child under it.
        shop.collectedCoinSimulate = Path(go.transform, "CollectedCoin").gameObject.AddComponent<CollectedCoinController>();
        Scenes.Child(shop.collectedCoinSimulate.transform, "Coin");
        Scenes.Button(go.transform, "Close", shop.close);
        // The order fixes tab indices: 0 weapons, 1 coin packs, 2 items, 3 characters, 4 diamonds,
        // which is what OpenShop(tab) passes.
        string[] names = { "WeaponPanel", "ShopCoinPanel", "ItemPanel", "CharacterPanel", "DiamondPanel" };
        shop.Panels = names.Select(n => Path(go.transform, "Panels/" + n)).ToArray();
        // Tab buttons get no direct callback here; the loop below adds a persistent listener for
        // each.
        shop.Tabs = names.Select(n => Scenes.Button(Path(go.transform, "Tabs"), n, null)).ToArray();
        for (int i = 0; i < names.Length; i++)
        {
            // The persistent int listener calls switchTab with the tab's own index, so Tabs[i]
            // opens Panels[i].
            UnityEventTools.AddIntPersistentListener(shop.Tabs[i].onClick, shop.switchTab, i);
            // Every panel starts inactive.
            shop.Panels[i].gameObject.SetActive(false);
        }

        // Scroll creates the panel's "Content" child and makes it the content of a ScrollRect
        // added to the panel.
        Transform content = Scroll(shop.Panels[0]);
        for (int i = 0; i < WeaponPref.weapons.Length; i++)
        {
            // One "Weapon"+i item per weapon entry. The children created below have no fields set;
            // WeaponItemController looks them up itself, by these names.
            var w = Path(content, "Weapon" + i).gameObject.AddComponent<WeaponItemController>();
            Transform t = w.transform;
            w.WeaponID = i;
            Text(t, "Name");
            Scenes.Button(Path(t, "Locked"), "Buy", w.buyButtonClicked);
            Text(t, "Locked/Buy/Cost");
            Scenes.Button(t.Find("Locked"), "Trial", w.trialButtonClicked);
            Path(t, "Enabled/ActiveMark");
            Scenes.Button(t.Find("Enabled"), "ActiveButton", w.activeButtonClicked);
            Path(t, "Enabled/Using Button");
            Path(t, "Info/Damage/Value/Image").gameObject.AddComponent<Image>();
            Text(t, "Info/Delay/Value");
            Text(t, "Info/Power/Value");
        }

        // The coin-pack panel carries ShopCoinPriceUpdate, whose items are the pack transforms
        // built here, one per coinsInformation entry in order.
        var prices = shop.PriceUpdater = shop.Panels[1].gameObject.AddComponent<ShopCoinPriceUpdate>();
        prices.items = ShopCoinPref.coinsInformation.items.Select((item, i) =>
        {
            var pack = Scenes.Button(Path(shop.Panels[1], "Content"), "Coin" + i, null);
            // A persistent object listener passes the pack's own transform to TouchButton, which
            // identifies the pack from it.
            UnityEventTools.AddObjectPersistentListener(pack.onClick, shop.TouchButton, pack.transform);
            Text(pack.transform, "Preview/NumberOfCoin");
            Text(pack.transform, "Preview/Cost");
            Path(pack.transform, "Preview/Buyfirsttime");
            return pack.transform;
        }).ToArray();
        // The video-coin item has its Buy button, a countdown text at "Count/Time", and the
        // "Count" group that holds it.
        var video = Path(shop.Panels[1], "VideoCoins").gameObject.AddComponent<ShopCoinVideoAdsItemController>();
        video.BuyTranform = Scenes.Button(video.transform, "Buy", video.ButtonTouched).transform;
        video.TimeCountText = Text(video.transform, "Count/Time");
        video.CountTransform = video.transform.Find("Count");

        var items = shop.Panels[2].gameObject.AddComponent<ItemShopController>();
        // The four single-item buttons sit directly on the item panel and call the
        // ItemShopController buy methods.
        Scenes.Button(shop.Panels[2], "Shield", items.buyShield);
        Scenes.Button(shop.Panels[2], "Health", items.buyHealth);
        Scenes.Button(shop.Panels[2], "Freeze", items.buyFreeze);
        Scenes.Button(shop.Panels[2], "Power", items.buySA);
        for (int i = 0; i < ShopItemPackagesPref.packages.Length; i++)
        {
            // Each package gets its index as packageID, a title, a price text under "Content/Buy",
            // and a ButtonLurchController on the Buy child.
            Transform t = Path(shop.Panels[2], "Packages/Package" + i);
            t.gameObject.AddComponent<ShopItemPackageController>().packageID = i;
            Text(t, "Title");
            Text(t, "Content/Buy/Price");
            t.Find("Content/Buy").gameObject.AddComponent<ButtonLurchController>();
        }

        content = Scroll(shop.Panels[3]);
        for (int i = 0; i < ShopArmorList.armors.Length; i++)
        {
            // Unlike weapons, armor items get every child assigned to a field. The buy buttons are
            // cast to RectTransform, so Scenes.Button must create one.
            var a = Path(content, "Armor" + i).gameObject.AddComponent<ShopArmorItemController>();
            Transform t = a.transform;
            a.title = Text(t, "Title");
            a.image = Path(t, "Image").gameObject.AddComponent<Image>();
            a.infoGroup = Path(t, "Info");
            a.Skill = Text(t, "Info/Skill");
            a.healthPercentage = Text(t, "Info/Health");
            a.countdownPrefab = Path(t, "Countdown").gameObject.AddComponent<CountdownController>();
            a.buyButton = (RectTransform)Scenes.Button(t, "Buy", a.buy).transform;
            a.price = Text(t, "Buy/Price");
            a.buyDiamondButton = (RectTransform)Scenes.Button(t, "BuyDiamond", a.BuyDiamond).transform;
            a.DiamondPrice = Text(t, "BuyDiamond/Price");
            a.buyPurchaseButton = (RectTransform)Scenes.Button(t, "BuyPurchase", a.BuyPurchase).transform;
            a.PricePurchase = Text(t, "BuyPurchase/Price");
            a.OldPricePurchase = Text(t, "BuyPurchase/OldPrice");
            a.buyAdsButton = (RectTransform)Scenes.Button(t, "BuyAds", a.BuyVideoAds).transform;
            a.videoAdsCount = Text(t, "BuyAds/Count");
            a.trialButton = Scenes.Button(t, "Trial", a.trailButtonClicked).transform;
            a.equipButton = Scenes.Button(t, "Equip", a.equip).transform;
            a.usingButton = Path(t, "Using");
        }

        // ShopDiamondController sits on the "Diamonds" group, and one item per diamond entry gets
        // its ItemID and texts.
        Path(shop.Panels[4], "Diamonds").gameObject.AddComponent<ShopDiamondController>();
        for (int i = 0; i < ShopDiamondPref.diamonds.items.Length; i++)
        {
            var d = Path(shop.Panels[4], "Diamonds/Diamond" + i).gameObject.AddComponent<ShopDiamondItemController>();
            d.ItemID = i;
            d.DiamondNumber = Text(d.transform, "Number");
            d.FreeDiamondNumber = Text(d.transform, "Free");
            d.Price = Text(d.transform, "Price");
            Scenes.Button(d.transform, "Buy", d.ButtonClick);
        }
        // ShopChestController sits on the "Chests" group, and each chest item gets its ChestID,
        // image, price and reward texts.
        Path(shop.Panels[4], "Chests").gameObject.AddComponent<ShopChestController>();
        for (int i = 0; i < ShopChestList.chests.Length; i++)
        {
            var c = Path(shop.Panels[4], "Chests/Chest" + i).gameObject.AddComponent<ShopChestItemController>();
            c.ChestID = i;
            c.Image = Path(c.transform, "Image").gameObject.AddComponent<Image>();
            c.Price = Text(c.transform, "Price");
            c.RewardCoin = Text(c.transform, "Coin");
            c.RewardChampion = Text(c.transform, "Champion");
            Scenes.Button(c.transform, "Buy", c.ButtonClick);
        }
    }

    /// <summary>The child at a path under t, made where missing.</summary>
    static Transform Path(Transform t, string path)
    {
        foreach (string name in path.Split('/')) t = t.Find(name) ?? Scenes.Child(t, name);
        return t;
    }

    /// <summary>
    /// Adds a new Text to the child at the path, creating the path first if needed.
    /// </summary>
    static Text Text(Transform t, string path) => Path(t, path).gameObject.AddComponent<Text>();

    static Transform Scroll(Transform panel)
    {
        Transform content = Path(panel, "Content");
        // The cast requires the content child to be a RectTransform.
        panel.gameObject.AddComponent<ScrollRect>().content = (RectTransform)content;
        return content;
    }

    static Popup Popup(GameObject go)
    {
        go.AddComponent<RectTransform>();
        go.AddComponent<Animator>();
        return go.AddComponent<Popup>();
    }
}

/// <summary>The start menu loaded, the shop's assets registered, a diamond display beside the coins.</summary>
public abstract class ShopTest : GameTest
{
    protected ShopTest()
    {
        // Setting the trial IDs to -1 lets the trial tests see that a click actually wrote 2, 0 or
        // 5 into them.
        WeaponPref.TrialWeapon = TrialSceneController.weaponID = TrialSceneController.armorID = -1;
        Scenes.Register();
        ShopAssets.Register();
        UnityScenes.LoadScene("StartScene");
        // The step lets StartScene become active before the canvas is searched.
        Engine.Step();
        // The diamond display is added as a "Diamonds" label next to the coin display, with a
        // DiamondController on it; the diamond tests read and shake it.
        Engine.Build(() => Scenes.Label(GameObject.Find("Canvas").transform, "Diamonds", "").gameObject.AddComponent<DiamondController>());
        Engine.Step();
    }

    /// <summary>
    /// Searched on every access, so it finds the shop's current instance. A test that must observe
    /// the shop's destruction keeps a reference taken beforehand.
    /// </summary>
    protected static ShopCoinController Shop => Object.FindObjectOfType<ShopCoinController>();

    /// <summary>The start menu's shop button opens the weapons tab; a tab button switches.</summary>
    protected static void OpenShop(int tab)
    {
        Assert.True(EventSystem.Click(GameObject.Find("Canvas/Shop")));
        // Tab 0 needs no click because the shop opens on weapons.
        if (tab != 0) Assert.True(EventSystem.Click(Shop.Tabs[tab].gameObject));
        Engine.Step();
    }

    /// <summary>
    /// Fails with the path as the message when nothing under the shop handled the click.
    /// </summary>
    protected static void Click(string path) => Assert.True(EventSystem.Click(Shop.transform.Find(path).gameObject), path);

    protected static string TextAt(string path) => Shop.transform.Find(path).GetComponent<Text>().text;

    /// <summary>
    /// A snapshot of the analytics events logged so far.
    /// </summary>
    protected static string[] Events => Firebase.Analytics.FirebaseAnalytics.loggedEvents.ToArray();

    /// <summary>
    /// Uses activeInHierarchy, so an object whose parent is inactive counts as hidden.
    /// </summary>
    protected static bool Shown(string path) => Shop.transform.Find(path).gameObject.activeInHierarchy;

    /// <summary>A rewarded video's result reaches the game on the next frame.</summary>
    protected static void WatchVideo(string path)
    {
        Click(path);
        Engine.Step();
    }
}

public class ShopTests : ShopTest
{
    [Fact]
    public void CoinPackIsPaidThroughTheStoreAndGrantsItsCoins()
    {
        OpenShop(1);
        // Pack 1 gives 7000 coins for 1.99 $ and has not been bought before, so its first-purchase
        // badge is hidden.
        Assert.Equal("7000", TextAt("Panels/ShopCoinPanel/Content/Coin1/Preview/NumberOfCoin"));
        Assert.Equal("1.99 $", TextAt("Panels/ShopCoinPanel/Content/Coin1/Preview/Cost"));
        Assert.False(Shown("Panels/ShopCoinPanel/Content/Coin1/Preview/Buyfirsttime"));

        // answersPaid makes the store stub report purchases as paid. The test below leaves it
        // unset, and those purchases fail.
        StoreController.answersPaid = true;
        Click("Panels/ShopCoinPanel/Content/Coin1");
        // A second of run time lets the store answer reach the shop.
        Engine.Run(1);

        // The shop asked the store for exactly one product, and the answer granted the coins. It
        // also recorded pack 1 as bought and removed ads.
        Assert.Equal(new[] { "arrowmaster.coin2" }, StoreController.purchaseRequests);
        Assert.Equal(7000, GamePref.getCoin());
        Assert.True(ShopCoinFirstBuyController.isIDHadBought(1));
        Assert.True(RemoveAdsPref.IsAdRemoved());
        // The success event carries the pack index and its price, "1_1.99".
        Assert.Contains("Success 1_1.99", Events);
        Assert.Equal("7000", GameObject.Find("Canvas/Coins").GetComponent<Text>().text);
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void UnpaidPurchasesGrantNothing()
    {
        OpenShop(1);
        Click("Panels/ShopCoinPanel/Content/Coin0");
        Click("Tabs/ItemPanel");
        Click("Panels/ItemPanel/Packages/Package0/Content/Buy");

        // Both the coin pack and package 0 were requested in click order, yet no coins or items
        // changed and ads were not removed; health stays at its starting 5.
        Assert.Equal(new[] { "arrowmaster.coin1", "arrowmaster.package1" }, StoreController.purchaseRequests);
        Assert.Equal(0, GamePref.getCoin());
        Assert.Equal(5, ItemPref.getHealthItem());
        Assert.False(ShopCoinFirstBuyController.isIDHadBought(0));
        Assert.False(RemoveAdsPref.IsAdRemoved());
        // The failure events name the coin pack by index and price and the package by its index.
        Assert.Contains("Fail 0_0.99", Events);
        Assert.Contains("Fail Item 0", Events);
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void VideoCoinsComeBackAfterTenMinutes()
    {
        OpenShop(1);
        // The extra step after the video's frame lets the reward be granted and the countdown
        // start.
        WatchVideo("Panels/ShopCoinPanel/VideoCoins/Buy");
        Engine.Step();

        // The reward is 200 coins, and the button hides behind a countdown just under ten minutes,
        // "09:5x".
        Assert.Equal(200, GamePref.getCoin());
        Assert.False(Shown("Panels/ShopCoinPanel/VideoCoins/Buy"));
        Assert.StartsWith("09:5", TextAt("Panels/ShopCoinPanel/VideoCoins/Count/Time"));

        // Rewrites the watch time as milliseconds, since Ticks / 10000 converts 100-ns ticks.
        // Leaving the coin tab and returning then makes the item redraw from that time.
        void WatchedSecondsAgo(int seconds)
        {
            PlayerPrefs.SetString("VideoAdsTime", (System.DateTime.Now.AddSeconds(-seconds).Ticks / 10000).ToString());
            Click("Tabs/WeaponPanel");
            Click("Tabs/ShopCoinPanel");
            Engine.Step();
        }
        // Watched 300 s ago leaves 300 of 600 s, shown as "04:5x". At 601 s the wait is over and
        // Buy is back.
        WatchedSecondsAgo(300);
        Assert.False(Shown("Panels/ShopCoinPanel/VideoCoins/Buy"));
        Assert.StartsWith("04:5", TextAt("Panels/ShopCoinPanel/VideoCoins/Count/Time"));
        WatchedSecondsAgo(601);
        Assert.True(Shown("Panels/ShopCoinPanel/VideoCoins/Buy"));
        Assert.Empty(Engine.exceptions);
    }
}

public class ShopWeaponTests : ShopTest
{
    const string Spear = "Panels/WeaponPanel/Content/Weapon1/", Snowball = "Panels/WeaponPanel/Content/Weapon2/";

    [Fact]
    public void WeaponBoughtWithCoinsIsEquippedAndTheMenuReloadsOnClose()
    {
        GamePref.addCoin(5000);
        OpenShop(0);
        Assert.Equal("3000", TextAt(Spear + "Locked/Buy/Cost"));

        Click(Spear + "Locked/Buy");
        // 5000 coins less the 3000 cost leaves 2000. The bought spear becomes the active weapon,
        // and weapon 0 gets an ActiveButton to switch back.
        Assert.Equal(2000, GamePref.getCoin());
        Assert.True(WeaponPref.weapons[1].isTakeOwn());
        Assert.Same(WeaponPref.weapons[1], WeaponPref.getCurrentActiveWeapon());
        Assert.True(Shown(Spear + "Enabled/Using Button"));
        Assert.True(Shown("Panels/WeaponPanel/Content/Weapon0/Enabled/ActiveButton"));

        Click("Panels/WeaponPanel/Content/Weapon0/Enabled/ActiveButton");
        Assert.Same(WeaponPref.weapons[0], WeaponPref.getCurrentActiveWeapon());
        Assert.True(Shown(Spear + "Enabled/ActiveButton"));

        Engine.Run(0.5f);
        // The reference is taken before closing; Unity's overloaded == then reports the destroyed
        // shop as null.
        var shop = Shop;
        Click("Close");
        Engine.Step();
        Assert.True(shop == null);
        Assert.Equal("StartScene", UnityScenes.GetActiveScene().name);
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void WithoutEnoughCoinsAWeaponCanBeTriedAfterAVideo()
    {
        // 6999 coins are not enough for the snowball, so the click opens the NOT ENOUGH COIN popup
        // and charges nothing.
        GamePref.addCoin(6999);
        OpenShop(0);
        Click(Snowball + "Locked/Buy");
        Assert.Equal(6999, GamePref.getCoin());
        Assert.False(WeaponPref.weapons[2].isTakeOwn());

        var popup = Object.FindObjectOfType<YesNoPopup>();
        Assert.Equal("NOT ENOUGH COIN", popup.Title.text);
        // The popup's buttons are told apart by their text; exactly one reads "TRY".
        var tryButton = popup.GetComponentsInChildren<Button>().Single(b => b.GetComponentInChildren<Text>().text == "TRY");
        EventSystem.Click(tryButton.gameObject);
        // Two steps are needed: one for the video result and one for the scene load it starts.
        Engine.Step();
        Engine.Step();
        Assert.Equal("PlayingScene", UnityScenes.GetActiveScene().name);
        Assert.Equal(2, WeaponPref.TrialWeapon);
    }

    [Fact]
    public void TrialButtonLoadsTheTrialSceneAfterAVideo()
    {
        OpenShop(0);
        WatchVideo(Snowball + "Locked/Trial");
        Engine.Step();
        Assert.Equal("WeaponTrial", UnityScenes.GetActiveScene().name);
        Assert.Equal((2, 0), (TrialSceneController.weaponID, TrialSceneController.armorID));
        // The trial plays one rewarded ad before loading the trial scene with weapon 2 and armor
        // 0.
        Assert.Equal(1, GoogleMobileAds.Api.RewardedAd.shownCount);
    }

    [Fact]
    public void WeaponsPackageGivesItsWeaponsUntilAllAreOwned()
    {
        var package = ScriptableObject.CreateInstance<WeaponsPackage>();
        package.weapons = new[] { "spearman", "StickmanAxe" };
        // Weapons are named by resource name; "spearman" and "StickmanAxe" are weapons 1 and 6,
        // and the last one given becomes active.
        Assert.True(package.isAvailableToBuy());

        package.buyPackage();
        Assert.True(WeaponPref.weapons[1].isTakeOwn() && WeaponPref.weapons[6].isTakeOwn());
        Assert.Same(WeaponPref.weapons[6], WeaponPref.getCurrentActiveWeapon());
        // The package grants weapons without charging coins, and once all of its weapons are owned
        // it is no longer offered.
        Assert.Equal(0, GamePref.getCoin());
        Assert.False(package.isAvailableToBuy());
    }
}

public class ShopItemTests : ShopTest
{
    [Fact]
    public void ItemsAreBoughtForCoinsAndEachPackageGrantsWhatItsDescriptionSays()
    {
        GamePref.addCoin(60);
        OpenShop(2);
        Click("Panels/ItemPanel/Shield");
        // 60 − 10 = 50 coins for one shield, raising the count from 5 to 6.
        Assert.Equal((6, 10L), (ItemPref.getShieldItem(), GamePref.getCoin()));

        StoreController.answersPaid = true;
        // The kinds are in the same order as the values Counts returns, so the two can be compared
        // position by position.
        string[] kinds = { "Coin", "Power", "Health", "Shield", "Freeze" };
        int[] Counts() => new[] { (int)GamePref.getCoin(), ItemPref.getSuperDamageItem(), ItemPref.getHealthItem(), ItemPref.getShieldItem(), ItemPref.getFreezeItem() };
        for (int i = 0; i < ShopItemPackagesPref.packages.Length; i++)
        {
            var package = ShopItemPackagesPref.packages[i];
            string path = "Panels/ItemPanel/Packages/Package" + i + "/Content/Buy";
            Assert.Equal(package.Price, TextAt(path + "/Price"));
            int[] before = Counts();
            Click(path);
            // For each kind, the first number written before the kind's name, with an optional
            // space and 'x' between, is the expected gain; a kind the description does not mention
            // expects 0. For example, "2000 Coin" expects +2000 coins.
            var expected = kinds.Select(k => Regex.Match(package.description, @"(\d+) ?x?" + k) is var m && m.Success ? int.Parse(m.Groups[1].Value) : 0);
            // Compares each counter's change over the purchase, after minus before, with what the
            // description promised.
            Assert.Equal(expected, Counts().Zip(before, (after, was) => after - was));
            Assert.Contains("Success Item " + i, Events);
        }
        // The store saw one request per package, in package order.
        Assert.Equal(ShopItemPackagesPref.packages.Select(p => p.ProductID), StoreController.purchaseRequests);
        Assert.True(RemoveAdsPref.IsAdRemoved());
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void NotEnoughCoinsForAnItemOrACharacterChangesNothingAndShakesTheCoinDisplay()
    {
        GamePref.addCoin(49);
        OpenShop(2);
        Click("Panels/ItemPanel/Health");
        Click("Tabs/CharacterPanel");
        Click("Panels/CharacterPanel/Content/Armor1/Buy");

        // 49 coins buy neither the health item nor Santa, so nothing changes.
        Assert.Equal((49L, 5), (GamePref.getCoin(), ItemPref.getHealthItem()));
        Assert.False(ShopArmorList.armors[1].isHasBought());
        // Each refused purchase leaves an iTween on the coin display, two in all.
        Assert.Equal(2, GameObject.Find("Canvas/Coins").GetComponents<iTween>().Length);
    }
}

public class ShopDiamondTests : ShopTest
{
    const string Chests = "Panels/DiamondPanel/Chests/";

    [Fact]
    public void DiamondsBuyAChestThatOpensIntoCoinsAndACharacterNotYetOwned()
    {
        // Every armor from index 2 on is owned, so a character won from the chest can only be
        // Armor1.
        foreach (var armor in ShopArmorList.armors.Skip(2)) armor.pref.buy();
        // The diamond display's showShopDiamond opens the shop itself, without OpenShop.
        Object.FindObjectOfType<DiamondController>().showShopDiamond();
        Engine.Step();
        // The first three texts of diamond item 1 and chest 2 are their amount, bonus and price,
        // or their price and two reward lines.
        Assert.Equal(new[] { "500 Diamonds", "+25 free", "4.99 $" },
            Shop.transform.Find("Panels/DiamondPanel/Diamonds/Diamond1").GetComponentsInChildren<Text>().Take(3).Select(t => t.text));
        Assert.Equal(new[] { "300", "+4000 Coins", "+60% chance of a character" },
            Shop.transform.Find(Chests + "Chest2").GetComponentsInChildren<Text>().Take(3).Select(t => t.text));

        Click("Panels/DiamondPanel/Diamonds/Diamond1/Buy");
        // 500 diamonds plus the 25 free make 525. Chest 2 then costs 300, leaving 225 and one
        // unopened chest.
        Assert.Equal(525, GamePref.getDiamond());
        Click(Chests + "Chest2/Buy");
        Assert.Equal((225, 1), (GamePref.getDiamond(), ShopChestList.chests[2].getNumber()));

        // The step lets the chest popup appear after the purchase.
        Engine.Step();
        var popup = Object.FindObjectOfType<OpenChestPopupController>();
        // Seeding Random fixes the chest's 60% character roll, so the reward is the same on every
        // run.
        Random.InitState(1);
        Assert.True(EventSystem.Click(popup.transform.Find("Open").gameObject));
        // 1.8 s lets the opening finish. It grants 4000 coins, uses up the chest, and gives and
        // equips Armor1.
        Engine.Run(1.8f);
        Assert.Equal((4000L, 0), (GamePref.getCoin(), ShopChestList.chests[2].getNumber()));
        Assert.True(ShopArmorList.armors[1].isHasBought());
        Assert.Same(ShopArmorList.armors[1], ShopArmorList.getCurrentArmor());
        Assert.True(popup.rewardedTransforms[1].gameObject.activeSelf);
        Assert.Equal("225", GameObject.Find("Canvas/Diamonds").GetComponent<Text>().text);
        Assert.Equal("4000", GameObject.Find("Canvas/Coins").GetComponent<Text>().text);
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void NotEnoughDiamondsChangesNothingAndShakesTheDisplay()
    {
        // 99 diamonds are below both chest 0's price and Armor3's 500.
        GamePref.addDiamond(99);
        OpenShop(4);
        Click(Chests + "Chest0/Buy");
        Click("Tabs/CharacterPanel");
        Click("Panels/CharacterPanel/Content/Armor3/BuyDiamond");

        Assert.Equal((99, 0), (GamePref.getDiamond(), ShopChestList.chests[0].getNumber()));
        Assert.False(ShopArmorList.armors[3].isHasBought());
        Assert.Null(Object.FindObjectOfType<OpenChestPopupController>());
        var display = GameObject.Find("Canvas/Diamonds");
        // The shake's TweenAction appears one frame later, and after a second the display is back
        // at its rest position.
        Engine.Step();
        Assert.NotNull(display.GetComponent<TweenAction>());
        Engine.Run(1);
        Assert.Equal(Vector3.zero, display.transform.localPosition);
    }
}
