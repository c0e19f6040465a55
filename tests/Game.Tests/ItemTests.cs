/*
 * Exercises the in-game item panel in a loaded playing scene: using health, shield, freeze and
 * power items, picking items up with an arrow, and the order in which a use is paid for. Each test
 * reads the counts from the panel's labels and from ItemPref and GamePref, and expects the shop to
 * open when nothing can pay. Buttons are pressed through EventSystem.Click on paths below the
 * panel.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ItemTests : GameTest
{
    readonly ItemPanelController items;

    public ItemTests()
    {
        // Runs per test, since xUnit makes a new instance for each one and GameTest has cleared
        // the engine first.
        PlayingScene.Load();
        items = PlayingSceneController.i.ItemPanel;
    }

    void Click(string path) => Assert.True(UnityEngine.EventSystems.EventSystem.Click(items.transform.Find(path).gameObject));
    string Count(string item) => items.transform.Find(item + "/Number/Text").GetComponent<Text>().text;
    static ShopCoinController Shop => Object.FindObjectOfType<ShopCoinController>();

    static void PickUp(Component item)
    {
        // Fires an arrow between two screen points and makes it touch the item's collider; the
        // item must be gone after the next step.
        var arrow = PlayingScene.Shoot(new Vector2(640, 360), new Vector2(620, 350));
        Assert.True(Physics2D.Trigger(arrow.GetComponent<Collider2D>(), item.GetComponent<Collider2D>()));
        Engine.Step();
        Assert.True(item == null);
    }

    [Fact]
    public void ItemsAreUsedFromThePanelPickedUpAndThePowerButtonShootsASuperArrow()
    {
        var player = PlayingScene.Player;
        var bot = PlayingScene.Bot;
        player.health.addHealth(-100);
        Click("Health/health");
        Assert.Equal(150, player.health.currentHealth);
        Click("Shield/shield");
        Assert.NotNull(player.GetComponentInChildren<ShieldController>());
        Click("Freeze/freeze");
        Engine.Step();
        Assert.True(bot.freeze);
        // Each item started at 5 and one was used from each.
        Assert.Equal(new[] { "4", "4", "4" }, new[] { "Health/health", "Shield/shield", "Freeze/freeze" }.Select(Count));
        Assert.Equal(4, ItemPref.getHealthItem());

        Click("Power");
        Assert.True(items.PowerButton.IconPower.gameObject.activeSelf);
        Assert.Equal("SuperArrow(Clone)", PlayingScene.Shoot(new Vector2(640, 360), new Vector2(620, 350)).name);
        Assert.Equal(4, ItemPref.getSuperDamageItem());
        Assert.False(items.PowerButton.IconPower.gameObject.activeSelf);

        // The spawner drops its first item after 20 s; an arrow that touches it takes it.
        Engine.Run(20);
        Assert.Null(player.GetComponentInChildren<ShieldController>());
        PickUp(Object.FindObjectOfType<GameplayShieldItemController>());
        Assert.NotNull(player.GetComponentInChildren<ShieldController>());

        // Hiding the panel deactivates its item entries and showing it brings them back.
        items._hidePanel();
        Assert.False(items.transform.Find("Health").gameObject.activeSelf);
        items._showPanel();
        Assert.True(items.transform.Find("Health").gameObject.activeSelf);

        // The panel saved as shown starts shown, its items too.
        items._hidePanel();
        // The button is told which panel to drive; on its first step it must show the panel again,
        // as the saved state was shown.
        new GameObject("ItemPanelButton").AddComponent<ItemPanelButton>().panel = items;
        Engine.Step();
        Assert.True(items.transform.Find("Health").gameObject.activeSelf);
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void AnItemIsPaidByItsCountBeforeCoinsAndWithoutEitherTheShopOpens()
    {
        var player = PlayingScene.Player;
        // Leaves one health item out of 5. Trace: the first use spends the item (count 0), the
        // second pays 100 coins (150 to 50), the third cannot be paid, so the health stays 50 and
        // the shop opens at its third panel.
        ItemPref.addHealthItem(-4);
        GamePref.addCoin(150);
        for (int i = 0; i < 3; i++)
        {
            player.health.addHealth(-100);
            Click("Health/health");
        }
        Assert.Equal(0, ItemPref.getHealthItem());
        Assert.Equal(50, GamePref.getCoin());
        Assert.Equal(50, player.health.currentHealth);
        Assert.True(Shop.Panels[2].gameObject.activeSelf);
        Assert.True(items.transform.Find("Health/health/PriceLayout").gameObject.activeSelf);

        // The counts are shown again when the panel shows, also once the hidden count has to come back.
        items._hidePanel();
        items._showPanel();
        ItemPref.addHealthItem(2);
        items._hidePanel();
        items._showPanel();
        Assert.True(items.transform.Find("Health/health/Number").gameObject.activeSelf);
        Assert.Equal("2", Count("Health/health"));
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void PowerIsPaidByFreePowerThenAnItemThenTwoHundredCoins()
    {
        // Leaves one power item and 250 coins.
        ItemPref.addSuperDamageItem(-4);
        GamePref.addCoin(250);
        // Picking up the super arrow item gives one free power, so the first super shot costs
        // neither an item nor coins.
        PickUp(Object.Instantiate(Resources.Load<Transform>("SuperArrowItem"), PlayingSceneController.i.videoRewardSpawner.transform));
        string Shot() => PlayingScene.Shoot(new Vector2(640, 360), new Vector2(620, 350)).name;

        Assert.Equal("SuperArrow(Clone)", Shot());
        Assert.Equal((1, 250), (ItemPref.getSuperDamageItem(), GamePref.getCoin()));
        // The next power spends the item, the one after it 200 coins (250 to 50).
        Click("Power");
        Assert.Equal("SuperArrow(Clone)", Shot());
        Assert.Equal((0, 250), (ItemPref.getSuperDamageItem(), GamePref.getCoin()));
        Click("Power");
        Assert.Equal("SuperArrow(Clone)", Shot());
        Assert.Equal(50, GamePref.getCoin());

        // With 50 coins nothing can pay: the power icon stays off, the shop opens and a plain
        // arrow is fired.
        Click("Power");
        Assert.False(items.PowerButton.IconPower.gameObject.activeSelf);
        Assert.True(Shop.Panels[2].gameObject.activeSelf);
        Assert.Equal("Arrow(Clone)", Shot());
        Assert.Empty(Engine.exceptions);
    }
}
