/*
 * Builds a weapon trial scene from code and checks that a trial ends when the player dies, and
 * that the trial menus buy what was tried. The constructor registers the shared scenes and
 * stickman rigs, an animation prefab for every armor in the shop list, and the "WeaponTrial"
 * scene. The weapon test enters the trial through GameSceneManager.trialScene. The character test
 * builds only the character menu and changes TrialSceneController.armorID between purchases to
 * pick which armor each purchase buys.
 */
using UnityEditor.Events;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;
using UnityScenes = UnityEngine.SceneManagement.SceneManager;

public class TrialTests : GameTest
{
    public TrialTests()
    {
        Scenes.Register();
        Rig.Stickmen();
        // Each armor's animationImage names a prefab, which gets a RectTransform and a controller
        // whose MainGrapic is its "Graphic" child.
        foreach (ShopArmorList.Armor armor in ShopArmorList.armors)
            Engine.Prefab(armor.animationImage, go =>
            {
                go.AddComponent<RectTransform>();
                go.AddComponent<ShopCharacterAnimationImageController>().MainGrapic = Scenes.Child(go.transform, "Graphic");
            });
        Engine.RegisterScene("WeaponTrial", () =>
        {
            Transform canvas = Scenes.Canvas();
            var trial = new GameObject("Trial").AddComponent<TrialSceneController>();
            trial.barrierPanel = Scenes.Child(canvas, "Barrier");
            trial.barrierPanel.gameObject.AddComponent<Animator>();
            trial.playerPrefab = Rig.Player(canvas);
            Scenes.Label(Scenes.Child(canvas, "ScoreBar"), "Value", "").transform.parent.gameObject.AddComponent<ScoreBarController>();
            // The spawner's dieEvent gets a persistent listener calling trial.addScore, so killing
            // the spawned enemy below turns the score bar to "1".
            UnityEventTools.AddPersistentListener(Rig.Spawner(canvas).dieEvent, trial.addScore);
            trial.gameOverMenu = Rig.Panel<TrialGameCompleteController>(canvas, "WeaponMenu");
            Scenes.Button(trial.gameOverMenu.transform, "Buy", trial.gameOverMenu.buy);
            // The trial's own character menu starts inactive; the character test builds a separate
            // active one through CharacterMenu.
            trial.characterGameOverMenu = CharacterMenu(canvas, false);
        });
    }

    /// <summary>
    /// Creates the "CharacterMenu" panel under the canvas with the given active flag.
    /// </summary>
    static TrialCharacterGameCompleteController CharacterMenu(Transform canvas, bool active) =>
        Rig.Panel<TrialCharacterGameCompleteController>(canvas, "CharacterMenu", active);

    [Fact]
    public void WeaponTrialEndsOnDeathAndBuysTheWeaponOnce()
    {
        // The 3000 coins added here match the price shown later, and buying leaves 0, so the
        // purchase takes exactly these coins.
        GamePref.addCoin(3000);
        // The first argument matches weapon index 1, which the assertions below check as the tried
        // weapon with the "Spearman" stickman.
        GameSceneManager.trialScene(1, 0);
        Engine.Run(0.5f);
        Assert.Equal("Spearman", TrialSceneController.instance.player.archer.StickmanPrefab);
        Rig.Hit(Rig.Find<AutomaticSpawnController>("Canvas/Spawner").GetComponentInChildren<StickmanArcherCharacter>());
        Assert.Equal("1", Rig.Text("Canvas/ScoreBar/Value"));

        // Killing the player ends the trial. After two seconds the score of 1 is stored and the
        // weapon menu is showing.
        Rig.Hit(TrialSceneController.instance.player);
        Engine.Run(2);
        Assert.Equal(1, GamePref.getScore());
        Assert.Equal("3000", Rig.Text("Canvas/WeaponMenu/price"));
        Assert.True(EventSystem.Click(GameObject.Find("Canvas/WeaponMenu/Buy")));
        Engine.Step();

        // One click spends all 3000 coins, marks weapon 1 both owned and active, and returns to
        // PlayingScene.
        Assert.Equal(0, GamePref.getCoin());
        Assert.True(WeaponPref.weapons[1].isTakeOwn());
        Assert.True(WeaponPref.weapons[1].isActive());
        Assert.Equal("PlayingScene", UnityScenes.GetActiveScene().name);
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void CharacterIsBoughtByEnoughVideosCoinsDiamondsOrPurchase()
    {
        // armorID is static and takes effect at each purchase, so it is set before every buy to
        // choose the armor.
        TrialSceneController.armorID = 2;
        TrialCharacterGameCompleteController menu = null;
        Engine.Build(() => menu = CharacterMenu(Scenes.Canvas(), true));
        // The loop runs 19 times, which leaves the counter at 19 of 20, the IAP button hidden and
        // armor 2 unbought. The twentieth call below completes the purchase.
        for (int video = 1; video < 20; video++) { menu.BuyVideoAds(); Engine.Step(); }
        Assert.Equal("(<color=#FFDD18>19</color>/20)", menu.VideoAds.text);
        Assert.False(menu.IAPButton.gameObject.activeSelf);
        Assert.False(ShopArmorList.armors[2].isHasBought());
        menu.BuyVideoAds();
        Engine.Step();
        Assert.True(ShopArmorList.armors[2].isHasBought());
        // A completed purchase also selects the bought armor as the next one to use.
        Assert.Equal(2, ShopArmorList.GetNextUseArmor());

        TrialSceneController.armorID = 1;
        // With no coins the coin purchase changes nothing. After 7500 are added it succeeds and
        // spends all of them.
        menu.buyCoin();
        Assert.False(ShopArmorList.armors[1].isHasBought());
        GamePref.addCoin(7500);
        menu.buyCoin();
        Assert.Equal(0, GamePref.getCoin());
        Assert.True(ShopArmorList.armors[1].isHasBought());

        TrialSceneController.armorID = 3;
        // Like the coin purchase, buying with diamonds spends the 500 added here down to 0.
        GamePref.addDiamond(500);
        menu.buyDiamond();
        Assert.Equal(0, GamePref.getDiamond());
        Assert.True(ShopArmorList.armors[3].isHasBought());

        TrialSceneController.armorID = 4;
        // BuyIAP marks armor 4 bought at once. Only after the following step is PlayingScene
        // active with armor 4 selected.
        menu.BuyIAP();
        Assert.True(ShopArmorList.armors[4].isHasBought());
        Engine.Step();
        Assert.Equal("PlayingScene", UnityScenes.GetActiveScene().name);
        Assert.Equal(4, ShopArmorList.GetNextUseArmor());
        Assert.Empty(Engine.exceptions);
    }
}
