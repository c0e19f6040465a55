/*
 * Builds a small level-play scene and plays levels through it: load, spawn, kill bots, win or
 * lose, and pay rewards. Rig registers the stickman prefabs and builds the player template, the
 * bot spawner and the UI panels. Build wires these into a LevelPlayingSceneController, and the
 * constructor registers Build as the "LevelPlaying" scene and selects the first level. Tests load
 * that scene through GameSceneManager and advance game time with Engine.Run. They kill bots
 * through Rig.Hit and then read labels by their hierarchy paths. The level list, current level,
 * coins and EXP are static stores shared across calls, so each test sets the values it depends on.
 */
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using UnityScenes = UnityEngine.SceneManagement.SceneManager;

/// <summary>The few objects the play scenes hold, built as their scenes and prefabs hold them.</summary>
static class Rig
{
    /// <summary>Registers the stickmen that players and bots of the first difficulty use, and the effects every stickman loads.</summary>
    public static void Stickmen()
    {
        // Coin, freeze and shield effects are registered by name so they can be loaded when a
        // stickman needs them.
        Engine.Prefab("CoinTake", go => go.AddComponent<CoinTakeController>());
        Engine.Prefab("freeze", go => go.AddComponent<FreezeElement>());
        Engine.Prefab("shield", go => { go.AddComponent<RectTransform>(); go.AddComponent<ShieldController>(); });
        Engine.Prefab("JointedStickman");
        // All three weapon names get the same rig from Stickman, so any of the three can be built.
        foreach (string name in new[] { "Bowman", "Spearman", "StickmanKnife" }) Engine.Prefab(name, Stickman);
    }

    static void Stickman(GameObject go)
    {
        go.AddComponent<RectTransform>();
        // Maximum health is 100, so Rig.Hit's default damage of 1000 kills in a single hit.
        var health = Scenes.Child(go.transform, "Health").gameObject.AddComponent<HealthController>();
        health.maximumHealth = 100;
        Scenes.Child(health.transform, "Top").gameObject.AddComponent<Image>();
        GameObject archer = Scenes.Child(go.transform, "Archer").gameObject;
        var anim = archer.AddComponent<Animation>();
        // Each clip comes from Resources under its state name and is added under that same name,
        // so it can be played by state.
        foreach (string state in new[] { "Idle", "Bowing", "Pulling", "Shot", "beHit" }) anim.AddClip(Resources.Load<AnimationClip>(state), state);
        archer.AddComponent<Rigidbody2D>();
        archer.AddComponent<BoxCollider2D>();
        archer.AddComponent<StickmanArcherController>();
        // The character's health field is pointed at the Health child built above.
        go.AddComponent<StickmanArcherCharacter>().health = health;
    }

    /// <summary>An inactive player template: the stickman's place and the drag console shooting with it.</summary>
    public static Transform Player(Transform parent, string name = "Player")
    {
        Transform player = Scenes.Child(parent, name);
        var drag = Scenes.Child(player, "Drag").gameObject.AddComponent<DragConsoleController>();
        drag.stickman = Scenes.Child(player, "Stickman").gameObject.AddComponent<StickmanUpdater>();
        foreach (string part in new[] { "Pointer-Start", "Pointer-End", "Line" }) Scenes.Child(drag.transform, part).gameObject.AddComponent<Image>();
        // The template is deactivated only after it is fully wired, so its components do not run
        // while it lies in the scene.
        player.gameObject.SetActive(false);
        return player;
    }

    /// <summary>A bot spawner (its first child the inactive bot template) and the places of its two clones.</summary>
    public static AutomaticSpawnController Spawner(Transform parent, bool aiming = false)
    {
        Transform spawner = Scenes.Child(parent, "Spawner");
        ((RectTransform)spawner).sizeDelta = new Vector2(400, 300);
        Transform bot = Scenes.Child(spawner, "Bot");
        ((RectTransform)bot).sizeDelta = new Vector2(40, 100);
        var updater = bot.gameObject.AddComponent<StickmanUpdater>();
        // Only an aiming spawner's bot gets the controller that drives it. The level tests build
        // with the default, false.
        if (aiming) bot.gameObject.AddComponent<AutomaticStickmanController>().stickmanUpdater = updater;
        // The bot is left inactive as the template that the spawner clones.
        bot.gameObject.SetActive(false);
        Scenes.Child(spawner, "StickmanMovePoint");
        // TwoAutomaticStickman sits beside the spawner under the same parent, with its Center and
        // Side places as children.
        Transform two = Scenes.Child(parent, "TwoAutomaticStickman");
        Scenes.Child(two, "Center");
        Scenes.Child(two, "Side");
        // The controller is added last, after the children it looks for exist.
        return spawner.gameObject.AddComponent<AutomaticSpawnController>();
    }

    /// <summary>A panel whose Text, Image and Transform fields are children named after them, as its prefab holds them.</summary>
    public static T Panel<T>(Transform parent, string name, bool active = false) where T : Component
    {
        Transform panel = Scenes.Child(parent, name);
        T c = panel.gameObject.AddComponent<T>();
        // GetFields with no binding flags returns only public fields. Fields of types other than
        // Text, Image or Transform are left unset.
        foreach (FieldInfo f in typeof(T).GetFields())
        {
            // A Text field gets an empty label named after the field. An Image field gets a child
            // carrying an Image. Any Transform-derived field, including RectTransform, gets a bare
            // child.
            if (f.FieldType == typeof(Text)) f.SetValue(c, Scenes.Label(panel, f.Name, ""));
            else if (f.FieldType == typeof(Image)) f.SetValue(c, Scenes.Child(panel, f.Name).gameObject.AddComponent<Image>());
            else if (typeof(Transform).IsAssignableFrom(f.FieldType)) f.SetValue(c, Scenes.Child(panel, f.Name));
        }
        // Panels start inactive unless asked otherwise, so they show only when the code under test
        // activates them.
        panel.gameObject.SetActive(active);
        return c;
    }

    /// <summary>An arrow lands on the stickman with this damage, as the archer's arrowHit hands it to the receiver.</summary>
    public static void Hit(StickmanArcherCharacter stickman, float damage = 1000) =>
        stickman.archer.GetComponent<CharacterDamageReceiver>().beHit(damage, null);

    /// <summary>
    /// GameObject.Find returns only active objects, so the path must lead to an active one.
    /// Otherwise GetComponent is called on null and throws.
    /// </summary>
    public static T Find<T>(string name) where T : Component => GameObject.Find(name).GetComponent<T>();

    public static string Text(string path) => GameObject.Find(path).GetComponent<Text>().text;
}

/// <summary>An arrow's body: what the physics engine tells it when it touches a collider.</summary>
class Arrow : MonoBehaviour
{
    /// <summary>
    /// Holds the last collision reported to this object. It is null until one arrives.
    /// </summary>
    public Collision2D collision;
    void OnCollisionEnter2D(Collision2D c) => collision = c;

    public static Collider2D Make()
    {
        var arrow = new GameObject("Arrow").AddComponent<Arrow>();
        arrow.gameObject.AddComponent<Rigidbody2D>();
        return arrow.gameObject.AddComponent<BoxCollider2D>();
    }

    /// <summary>
    /// A new arrow body is made and Physics2D.Collide is asked to bring it against the target at
    /// the target's position. The result is whatever the arrow's OnCollisionEnter2D stored, or null
    /// if nothing came.
    /// </summary>
    public static Collision2D Touching(Collider2D target)
    {
        Collider2D arrow = Make();
        Physics2D.Collide(arrow, target, target.transform.position, Vector2.left, Vector2.right);
        return arrow.GetComponent<Arrow>().collision;
    }
}

public class LevelTests : GameTest
{
    public LevelTests()
    {
        // Shared scenes and stickman prefabs are registered before the LevelPlaying builder, which
        // uses them.
        Scenes.Register();
        Rig.Stickmen();
        Engine.RegisterScene("LevelPlaying", Build);
        // The controller reads the level from this static, so each test begins on the first level.
        LevelPlayingSceneController.Level = StageList.levels[0];
    }

    static void Build()
    {
        Transform canvas = Scenes.Canvas();
        var level = new GameObject("Level").AddComponent<LevelPlayingSceneController>();
        level.Score = level.gameObject.AddComponent<LevelPlayingScoreManager>();
        level.LevelName = Scenes.Label(canvas, "LevelName", "");
        level.LifeTimeUI = Scenes.Child(canvas, "Lifetime").gameObject.AddComponent<LevelPlayingLifetimeViewController>();
        level.LifeTimeUI.text = level.LifeTimeUI.gameObject.AddComponent<Text>();
        // The ScoreBarController goes on ScoreBar, the parent of the Value label made here.
        Scenes.Label(Scenes.Child(canvas, "ScoreBar"), "Value", "").transform.parent.gameObject.AddComponent<ScoreBarController>();
        level.PlayerGenerator = Scenes.Child(canvas, "Players").gameObject.AddComponent<LevelPlayingScenePlayerGenerator>();
        level.PlayerGenerator.playerPrefab = Rig.Player(level.PlayerGenerator.transform);
        level.BotGenerator = Scenes.Child(canvas, "Bots").gameObject.AddComponent<LevelPlayingSceneBotGenerator>();
        // The spawner becomes the bot generator's main automatic, so bots are cloned under
        // Canvas/Bots/Spawner.
        level.BotGenerator.mainAutomatic = Rig.Spawner(level.BotGenerator.transform);

        level.saveMeMenu = Scenes.Child(canvas, "SaveMe").gameObject.AddComponent<SaveMeMenuController>();
        level.saveMeMenu.gameObject.AddComponent<Animator>();
        // The countdown label lives at SaveMe/Panel/Time/Value.
        Scenes.Label(Scenes.Child(Scenes.Child(level.saveMeMenu.transform, "Panel"), "Time"), "Value", "");
        Scenes.Button(level.saveMeMenu.transform.Find("Panel"), "VideoButton", level.saveMeMenu.buyByAds);
        Scenes.Button(level.saveMeMenu.transform.Find("Panel"), "Close", level.saveMeMenu.closeMenu);
        // The menu stays hidden until a death opens it.
        level.saveMeMenu.gameObject.SetActive(false);

        level.GameOverUI = Rig.Panel<LevelPlayingGameOverController>(canvas, "GameOver");
        Scenes.Button(level.GameOverUI.transform, "Retry", level.GameOverUI.RetryButton);
        Scenes.Button(level.GameOverUI.transform, "Home", level.GameOverUI.HomeButton);
        level.GameWinUI = Rig.Panel<LevelPlayingGameWinController>(canvas, "GameWin");
        // LevelUp is built active inside the inactive GameWin panel, so it shows whenever GameWin
        // is shown.
        level.GameWinUI.LevelUp = Rig.Panel<GameWinLevelUpController>(level.GameWinUI.transform, "LevelUp", true);
        Scenes.Button(level.GameWinUI.transform, "Next", level.GameWinUI.NextLevelButton);
        Scenes.Button(level.GameWinUI.transform, "Home", level.GameWinUI.HomeButton);
    }

    /// <summary>
    /// GetComponentInChildren skips inactive objects by default. The inactive template is passed
    /// over and the first active clone under the spawner is returned.
    /// </summary>
    static StickmanArcherCharacter Bot() => Rig.Find<AutomaticSpawnController>("Canvas/Bots/Spawner").GetComponentInChildren<StickmanArcherCharacter>();

    static StickmanArcherCharacter Player() => LevelPlayingSceneController.i.PlayerGenerator.player;

    /// <summary>Loads the level and kills its bots one by one as they come, the last kill winning it.</summary>
    static void Play(int kills)
    {
        GameSceneManager.LevelPlaying();
        // Half a second lets the level spawn the player and its first bot.
        Engine.Run(0.5f);
        for (int i = 0; i < kills; i++)
        {
            Rig.Hit(Bot());
            // After each kill, 2.5 seconds pass so the next bot is spawned before the next hit.
            Engine.Run(2.5f);
        }
    }

    [Fact]
    public void KillingTheLevelsBotsWinsMedalCoinsExpAndTheNextLevel()
    {
        GameSceneManager.LevelPlaying();
        Engine.Run(0.5f);
        Assert.Equal("Level 1", Rig.Text("Canvas/LevelName"));
        StickmanArcherController archer = Player().archer;
        // Four shots are fired and three hits are reported below, which gives the 75% hit rate
        // asserted later.
        for (int shot = 0; shot < 4; shot++) archer.OnArrowShoot.Invoke();
        for (int kill = 1; kill <= 3; kill++)
        {
            // The 100 reported on the hit comes with a real collision against the bot's collider.
            // This counts a hit before Rig.Hit kills the bot.
            archer.onArrowHit.Invoke(100, null, Arrow.Touching(Bot().archer.GetComponent<Collider2D>()));
            Rig.Hit(Bot());
            // The lifetime label counts kills over the level's three bots.
            Assert.Equal(kill + "/3", Rig.Text("Canvas/Lifetime"));
            Engine.Run(2.5f);
        }
        // One more second lets the win panel and its reward counters finish.
        Engine.Run(1);

        // The win stops game time.
        Assert.Equal(0, Time.timeScale);
        Assert.Equal("<color=#000000>Silver</color>", Rig.Text("Canvas/GameWin/MedalName"));
        Assert.Equal("3", Rig.Text("Canvas/GameWin/ScoreText"));
        Assert.Equal("3", Rig.Text("Canvas/GameWin/BestScoreText"));
        Assert.Equal("3", Rig.Text("Canvas/GameWin/KillStreakText"));
        Assert.Equal("75%", Rig.Text("Canvas/GameWin/HitRateText"));
        Assert.Equal("206", Rig.Text("Canvas/GameWin/CoinText"));
        // The 206 coins shown on the panel are also the coins stored.
        Assert.Equal(206, GamePref.getCoin());
        Assert.Equal("+150 EXP", Rig.Text("Canvas/GameWin/EXPText"));
        Assert.Equal("LEVEL 1", Rig.Text("Canvas/GameWin/LevelUp/LevelName"));
        // The asserted pairs fit 1000 EXP per level: 150 EXP gives a 0.15 fill at level 1, and in
        // the replay test 1200 gives LEVEL 2 with a 0.2 fill.
        Assert.Equal(0.15f, Rig.Find<Image>("Canvas/GameWin/LevelUp/ImageTop").fillAmount, 3);
        // The next level still holds -1 while LastPlayLevel moves to index 1. The replay test
        // checks that a next level which already has a score keeps it.
        Assert.Equal(-1, StageList.levels[1].Score.value);
        Assert.Equal(1, StageList.LastPlayLevel.value);

        // Clicking Next and stepping one frame loads Level 2 and restores game time to 1.
        Assert.True(EventSystem.Click(GameObject.Find("Canvas/GameWin/Next")));
        Engine.Step();
        Assert.Equal("Level 2", Rig.Text("Canvas/LevelName"));
        Assert.Equal(1, Time.timeScale);
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void DeathAfterTheSaveMeMenuClosesShowsTheLostGameAndRetries()
    {
        // After one of three kills the player is killed, and 2 seconds lets the save-me menu open
        // before it is closed.
        Play(1);
        Rig.Hit(Player());
        Engine.Run(2);
        Assert.True(EventSystem.Click(GameObject.Find("Canvas/SaveMe/Panel/Close")));
        Engine.Step();

        Assert.Equal(0, Time.timeScale);
        Assert.Equal("Level 1", Rig.Text("Canvas/GameOver/LevelName"));
        Assert.Equal("1/3", Rig.Text("Canvas/GameOver/KillText"));
        // GameObject.Find returns null because the GameWin panel is inactive.
        Assert.Null(GameObject.Find("Canvas/GameWin"));
        EventSystem.Click(GameObject.Find("Canvas/GameOver/Retry"));
        Engine.Step();
        // Retry restarts the level, so the lifetime label counts from 0/3 again.
        Assert.Equal("0/3", Rig.Text("Canvas/Lifetime"));
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void DiamondReviveReturnsThePlayerAndRestartsTheKillStreak()
    {
        // With the diamond revive already owned, the player's death revives without any menu.
        GamePref.isDiamondRevive.value = true;
        Play(1);
        Rig.Hit(Player());
        Engine.Run(2.5f);
        // After the revive two more bots are killed: the kill count reaches 3, but the streak
        // counts only the 2 kills after the revive.
        Assert.True(Player().archer.alive);
        Rig.Hit(Bot());
        Engine.Run(2.5f);
        Rig.Hit(Bot());
        Engine.Run(2);

        Assert.Equal("3", Rig.Text("Canvas/GameWin/KillText"));
        Assert.Equal("2", Rig.Text("Canvas/GameWin/KillStreakText"));
        EventSystem.Click(GameObject.Find("Canvas/GameWin/Home"));
        Engine.Step();
        // Home loads the start scene.
        Assert.Equal("StartScene", UnityScenes.GetActiveScene().name);
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void MedalFollowsTheLevelsScoreRange()
    {
        StageList.Level level = StageList.levels[2];
        // Level 3 has 6 bots. Scores of 5, 6, 9, 10 and 12 fall to None, Silver, Golden, Diamond
        // and Master. This matches level 1 with 3 bots, where a score of 3 gave Silver.
        Assert.Equal(6, level.NumberOfBot);
        Assert.Equal(GameMedal.LevelMedal.None, level.getMedal(5));
        Assert.Equal(GameMedal.LevelMedal.Silver, level.getMedal(6));
        Assert.Equal(GameMedal.LevelMedal.Golden, level.getMedal(9));
        Assert.Equal(GameMedal.LevelMedal.Diamond, level.getMedal(10));
        Assert.Equal(GameMedal.LevelMedal.Master, level.getMedal(12));
    }

    [Fact]
    public void ReplayEarnsOnlyTheExpOfABetterMedalAndLeavesAPlayedLevelAsItIs()
    {
        // The player starts at 900 EXP. Level 1 has a past score of 3 and level 2 a past score of
        // 4.
        UserLevelList.EXP.value = 900;
        StageList.levels[0].Score.value = 3;
        StageList.levels[1].Score.value = 4;
        GameSceneManager.LevelPlaying();
        Engine.Step();
        var win = LevelPlayingSceneController.i.GameWinUI;

        // A replay score of 5 beats the stored 3. The win panel is started directly, and 1.1
        // seconds lets its counters run.
        LevelPlayingSceneController.i.Score.Score = 5;
        win.Init(new LevelPlayingGameWinController.Param());
        win.gameObject.SetActive(true);
        Engine.Run(1.1f);
        Assert.Equal("+300 EXP", win.EXPText.text);
        // 900 + 300 = 1200 crosses into level 2.
        Assert.Equal(1200, UserLevelList.EXP.value);
        Assert.Equal("LEVEL 2", win.LevelUp.LevelName.text);
        Assert.Equal(0.2f, win.LevelUp.ImageTop.fillAmount, 3);
        Assert.Equal(10, GamePref.getCoin());
        // The next level keeps its score of 4, and LastPlayLevel stays 0.
        Assert.Equal(4, StageList.levels[1].Score.value);
        Assert.Equal(0, StageList.LastPlayLevel.value);

        // A second Init with the same score earns no EXP and hides the EXP line and the level-up
        // panel. Coins still rise by another 10.
        win.Init(new LevelPlayingGameWinController.Param());
        Assert.Equal(1200, UserLevelList.EXP.value);
        Assert.False(win.EXPTransform.gameObject.activeSelf);
        Assert.False(win.LevelUp.gameObject.activeSelf);
        Assert.Equal(20, GamePref.getCoin());
    }
}
