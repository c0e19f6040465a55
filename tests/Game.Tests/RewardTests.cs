/*
 * Tests for the daily reward, achievement and rate-me flows, run on a simulated engine. Each test
 * registers or builds scenes and advances frames with Engine.Step or Engine.Run. It then drives
 * the UI through EventSystem.Click or direct calls and checks the saved coins, items and flags
 * that result.
 */
using System;
using System.Linq;
using UnityEditor.Events;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;
using UnityScenes = UnityEngine.SceneManagement.SceneManager;

/// <summary>Scene buttons as the project holds them, built in code.</summary>
static class Prefabs
{
    /// <summary>A scene button carrying T, its click wired to the method onClick picks.</summary>
    public static T Button<T>(Transform parent, string name, Func<T, UnityAction> onClick) where T : Component
    {
        // The button is made with no listener, so the component can be added first and then become
        // the click target.
        Button button = Scenes.Button(parent, name, null);
        T view = button.gameObject.AddComponent<T>();
        // onClick(view) picks a method on the new component, so the persistent listener's target
        // is that component, as a listener set in a scene would be.
        UnityEventTools.AddPersistentListener(button.onClick, onClick(view));
        return view;
    }
}

public class RewardTests : GameTest
{
    [Fact]
    public void StartMenuOpensTheDailyRewardWhichCollectsTodayAndAVideoGrantsTheNextDay()
    {
        // Lookups run only after two frames, by which time the loaded start scene has brought up
        // the daily reward.
        Scenes.Register();
        UnityScenes.LoadScene("StartScene");
        Engine.Step();
        Engine.Step();
        var daily = Object.FindObjectOfType<DailyRewardController>();
        // Before collecting, the first day's tick shows; after collecting, the second day's tick
        // shows instead.
        Assert.True(daily.items[0].tick.gameObject.activeSelf);

        // Collecting day one pays 100 coins, hides the collect button and makes the reward
        // unavailable for the rest of the date.
        Assert.True(EventSystem.Click(daily.collectButton.gameObject));
        Assert.Equal(100, GamePref.getCoin());
        Assert.True(daily.items[1].tick.gameObject.activeSelf);
        Assert.False(daily.collectButton.gameObject.activeSelf);
        Assert.False(DailyRewardController.isAvailable());

        // The free collect shows one rewarded ad. Super damage is still 5 right after the click
        // and reaches 7 only after a frame, so the video grant arrives on a later step.
        Assert.True(EventSystem.Click(daily.freeCollectButton.gameObject));
        Assert.Equal(1, GoogleMobileAds.Api.RewardedAd.shownCount);
        Assert.Equal(5, ItemPref.getSuperDamageItem());
        Engine.Step();
        Assert.Equal(7, ItemPref.getSuperDamageItem());
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void DailyRewardGivesOneClaimPerDateThroughTheSevenDays()
    {
        Scenes.Register();
        Engine.Build(() => Scenes.Canvas());
        // Totals after each day, not per-day grants: day four adds 300 - 100 = 200, and day seven
        // adds 1400 - 900 = 500.
        int[] coins = { 100, 100, 100, 300, 600, 900, 1400 };
        for (int day = 0; day < 7; day++)
        {
            // Each check on a new date opens a fresh controller, so Last() takes the newest one.
            DailyRewardController.checkDailyReward();
            Engine.Step();
            var daily = Object.FindObjectsOfType<DailyRewardController>().Last();
            // The second collect on the same day must change nothing, or the coin total below
            // would not match.
            daily.CollectButton();
            daily.CollectButton();
            // The free collect button stays offered for the first six days and is gone on the
            // seventh.
            Assert.Equal(day < 6, daily.freeCollectButton.gameObject.activeSelf);
            // A second check on the same date opens no new popup, so exactly day + 1 controllers
            // exist.
            DailyRewardController.checkDailyReward();
            Engine.Step();
            Assert.Equal(day + 1, Object.FindObjectsOfType<DailyRewardController>().Length);
            Assert.Equal(coins[day], GamePref.getCoin());
            // The claim is recorded under today's date string, so deleting that key lets the next
            // pass count as a new day.
            PlayerPrefs.DeleteKey(DateTime.Now.ToString("dd/MM/yyyy"));
        }
        // Item totals after all seven claims, in order: health, super damage, shield, freeze.
        Assert.Equal(new[] { 8, 8, 13, 6 }, new[] { ItemPref.getHealthItem(), ItemPref.getSuperDamageItem(), ItemPref.getShieldItem(), ItemPref.getFreezeItem() });
        Assert.False(DailyRewardController.isAvailable());
    }

    /// <summary>
    /// Builds the Achievement prefab in code. It has an Animator whose show flag the test reads, a
    /// ScrollRect whose content is List, and one Item holding the labels, progress bar, Claim
    /// button and a chest that starts hidden.
    /// </summary>
    static void AchievementPrefab() => Engine.Prefab("Achievement", go =>
    {
        go.AddComponent<RectTransform>();
        go.AddComponent<Animator>();
        var popup = go.AddComponent<ArchievementController>();
        Transform content = Scenes.Child(go.transform, "Content");
        popup.ScrollRect = content.gameObject.AddComponent<ScrollRect>();
        popup.ScrollRect.content = (RectTransform)Scenes.Child(content, "List");
        var item = Scenes.Child(popup.ScrollRect.content, "Item").gameObject.AddComponent<AchievementItemController>();
        Transform count = Scenes.Child(item.transform, "Count");
        Scenes.Label(count, "Value", "");
        Scenes.Child(Scenes.Child(count, "Process"), "Top").gameObject.AddComponent<Image>();
        foreach (string name in new[] { "Description", "Coin", "Order" }) Scenes.Label(item.transform, name, "");
        Scenes.Child(item.transform, "Nonclaim");
        // Claim clicks go to item.claim, which the test triggers through EventSystem.Click.
        Scenes.Wire(Scenes.Child(item.transform, "Claim"), item.claim);
        item.ChestTranform = Scenes.Child(item.transform, "Chest");
        item.ChestTranform.gameObject.SetActive(false);
        item.ChestImage = item.ChestTranform.gameObject.AddComponent<Image>();
    });

    /// <summary>
    /// Returns the first Text under the child at path; for Count this is the label on Count/Value.
    /// </summary>
    static string Text(Component item, string path) => item.transform.Find(path).GetComponentInChildren<Text>().text;

    [Fact]
    public void AchievementsListTheirProgressAndADoneOneIsClaimedOnce()
    {
        AchievementPrefab();
        // Five uses are recorded before the scene is built, so the button already finds an
        // achievement to claim.
        ArchievementList.instance.addUseItemArchievement(5);
        AchievementButtonController button = null;
        Engine.Build(() =>
        {
            button = Prefabs.Button<AchievementButtonController>(Scenes.Canvas(), "Achievements", b => b.showAchievement);
            // HighLight is created inside the build, so it exists when the button's own setup
            // runs.
            Scenes.Child(button.transform, "HighLight");
        });
        GameObject highlight = button.transform.Find("HighLight").gameObject;
        Assert.True(highlight.activeSelf);

        EventSystem.Click(button.gameObject);
        // A fifth of a second lets the popup open, with its Animator show flag set.
        Engine.Run(0.2f);
        Assert.True(Object.FindObjectOfType<ArchievementController>().GetComponent<Animator>().GetBool("show"));
        // Ordering by achievementID fixes which item is which for the index checks below.
        var items = Object.FindObjectsOfType<AchievementItemController>().OrderBy(i => i.achievementID).ToArray();
        Assert.Equal(2, items.Length);
        Assert.Equal("Use 5 items in play", Text(items[0], "Description"));
        // Progress text is the current count in cyan, then a slash and the target: 5 of 5 here, 0
        // of 1 on the other item.
        Assert.Equal("<color=\"#00ffff\">5</color>/5", Text(items[0], "Count"));
        Assert.Equal("<color=\"#00ffff\">0</color>/1", Text(items[1], "Count"));
        Assert.Equal("500", Text(items[1], "Coin"));
        // The item that is not done still shows its chest and hides its Claim button.
        Assert.True(items[1].ChestTranform.gameObject.activeSelf);
        Assert.False(items[1].transform.Find("Claim").gameObject.activeSelf);

        // Claiming pays 100 and hides the item. Once nothing else is claimable, the button's
        // highlight turns off.
        Assert.True(EventSystem.Click(items[0].transform.Find("Claim").gameObject));
        Assert.Equal(100, GamePref.getCoin());
        Assert.False(items[0].gameObject.activeSelf);
        Assert.False(highlight.activeSelf);
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void DailyAchievementIsClaimedOnceADayAndTheOtherWhenFullAgain()
    {
        ArchievementList list = ArchievementList.instance;
        // Index 0 is the daily achievement, paying 100; index 1 is the use-count one, paying 500
        // coins and one chest of kind 0.
        ArchievementInterface daily = list.archievements[0].script, uses = list.archievements[1].script;
        list.addUseItemArchievement(30);
        uses.setPicked();
        Assert.Equal(500, GamePref.getCoin());
        Assert.Equal(1, ShopChestPref.getChest(0));
        daily.setPicked();
        Assert.Equal(600, GamePref.getCoin());

        // Five more uses claim nothing: the daily one was picked today, and the other needs a full
        // 30 again.
        list.addUseItemArchievement(5);
        Assert.False(list.hasUnClaimedAchievement());
        // 5 + 25 makes a fresh 30 since the last claim, so the use-count achievement can be
        // claimed a second time.
        list.addUseItemArchievement(25);
        Assert.True(list.hasUnClaimedAchievement());
        uses.setPicked();
        Assert.Equal(2, uses.rewardedCount.getValue());

        list.addUseItemArchievement(5);
        Assert.False(list.hasUnClaimedAchievement());
        // Moving the daily pick date to yesterday, in the same dd/MM/yyyy format, makes it
        // claimable again.
        PlayerPrefs.SetString("Achievement_" + daily.name + "_PickedDay", DateTime.Now.AddDays(-1).ToString("dd/MM/yyyy"));
        Assert.True(list.hasUnClaimedAchievement());
    }

    [Fact]
    public void StartMenuAsksToRateEveryFifthVisitAndRewardsTheRatingOnce()
    {
        Scenes.Register();
        // No rate prompt appears on the first four loads; only the fifth load brings one up.
        for (int visit = 1; visit <= 5; visit++)
        {
            Assert.Null(Object.FindObjectOfType<RateMeController>());
            UnityScenes.LoadScene("StartScene");
            Engine.Step();
            Engine.Step();
        }
        var rate = Object.FindObjectOfType<RateMeController>();
        Assert.Equal("Enjoying the game? Rate it and get 500 coins!", rate.Description.text);

        // Rating pays 500 coins and opens one URL once. The next five checks all refuse to show
        // the prompt again.
        rate.rate();
        Assert.Equal(500, GamePref.getCoin());
        Assert.Single(Application.openedURLs);
        for (int i = 0; i < 5; i++) Assert.False(RateMeController.showRateMe());
    }
}
