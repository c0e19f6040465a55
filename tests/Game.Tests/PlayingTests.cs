/*
 * Loads a playable "PlayingScene" and drives an endless game through it, from shooting to game
 * over. PlayingScene.Load names the layers and registers the prefabs: weapon rigs, character
 * skills, arrows, effects, items and the coin shop. It then registers Build, which creates the
 * camera, controllers and UI, and loads the scene. Tests act as the player through Shoot, which
 * drives the drag console. Hit places an arrow on a body part and has the physics engine report
 * the contact. Game time then advances through Engine.Run, and tests check score, health, the
 * save-me menu, the game-over menu and stored coins. Pause, revive by coins, video and diamond,
 * and the arrow particle stop are covered too.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEditor.Events;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Xunit;
using UnityScenes = UnityEngine.SceneManagement.SceneManager;

/// <summary>
/// The "PlayingScene" as the engine would load it (the objects its controllers look up, buttons wired
/// as the scene wires them) and the prefabs it loads through Resources: the stickman rig under each
/// weapon's name, the character prefabs "Stickman_" + armor ID, arrows, effects, items, the shop.
/// </summary>
public static class PlayingScene
{
    // Rigs are built on layer 5; StickmanUpdater moves them to 8 (the player's side, "StickmanA") or 16.
    // The arrow layers, known to the code by name only, get numbers of this project's choice.
    public const int ArrowA = 10, ArrowB = 11;
    /// <summary>
    /// Each ID gets a character prefab named "Stickman_" + ID, with that skill's controller.
    /// </summary>
    public static readonly string[] Skills = { "santa", "cowboy", "ironman", "spiderman" };

    public static GameObject Node(Transform parent, string name, params Type[] types)
    {
        // Every node starts with a RectTransform. SetParent with false keeps local values as set.
        // A node takes its parent's layer when made, and keeps the default layer when it has no
        // parent.
        var go = new GameObject(name, types.Prepend(typeof(RectTransform)).ToArray());
        go.transform.SetParent(parent, false);
        if (parent != null) go.layer = parent.gameObject.layer;
        return go;
    }

    static T Add<T>(Transform parent, string name) where T : Component => Node(parent, name, typeof(T)).GetComponent<T>();
    static RectTransform Size(GameObject go, float w, float h) { var r = (RectTransform)go.transform; r.sizeDelta = new Vector2(w, h); return r; }
    /// <summary>
    /// Every asset prefab gets a RectTransform before its own build runs.
    /// </summary>
    static GameObject Asset(string path, Action<GameObject> build) => Engine.Prefab(path, go => { go.AddComponent<RectTransform>(); build(go); });

    public static void Load(bool withGenerator = true)
    {
        // The guide flag is static and outlives a test, so it is cleared before each load.
        GamePlayGuideController.inGuide = false;
        // The names let the code find layers 8, 10 and 11 by name.
        LayerMask.SetLayerName(8, "StickmanA");
        LayerMask.SetLayerName(ArrowA, "ArrowA");
        LayerMask.SetLayerName(ArrowB, "ArrowB");
        Scenes.Register();
        // Arrows deal 100 damage and super arrows 300.
        var arrow = Arrow("Arrow", 100);
        var superArrow = Arrow("SuperArrow", 300);
        // Every weapon's resource name gets the same rig, differing only in the arrows passed in.
        foreach (var weapon in WeaponPref.weapons) Asset(weapon.resourceName, go => Rig(go, arrow, superArrow, withGenerator));
        foreach (string id in Skills) Asset("Stickman_" + id, go => Character(go, id));
        Engine.Prefab("JointedStickman", go =>
        {
            // The jointed stickman is a pelvis with a body, plus a 0.5-mass head hinged to it.
            var head = Node(Node(go.transform, "Pelvis_BBB", typeof(Rigidbody2D)).transform, "Head_HHH", typeof(HingeJoint2D));
            head.GetComponent<HingeJoint2D>().connectedBody = head.transform.parent.GetComponent<Rigidbody2D>();
            head.GetComponent<Rigidbody2D>().mass = 0.5f;
        });
        Asset("CoinTake", go => go.AddComponent<CoinTakeController>());
        Asset("freeze", go => go.AddComponent<FreezeElement>());
        Asset("shield", go => { go.AddComponent<BoxCollider2D>(); go.tag = "Shield"; go.AddComponent<ShieldController>(); });
        Asset("Blood", go => { go.AddComponent<BloodController>(); Node(go.transform, "BloodParticleSystem", typeof(ParticleSystem)); });
        Asset("HeadshotTip", go => { });
        Asset("HealthUpAnimation", go => { });
        Item<GameplayShieldItemController>("ShieldItem", (c, e) => c.ExplodeParticle = e);
        Item<GameplaySuperArrowItemController>("SuperArrowItem", (c, e) => c.ExplodeParticle = e);
        Asset("ShopCoins", go =>
        {
            var shop = go.AddComponent<ShopCoinController>();
            shop.collectedCoinSimulate = Add<CollectedCoinController>(go.transform, "Coins");
            shop.Panels = new[] { "Weapons", "Coins", "Items" }.Select(n => Node(go.transform, n).transform).ToArray();
            shop.Tabs = new Button[3];
        });
        Engine.RegisterScene("PlayingScene", Build);
        // In Unity, LoadScene completes on the next frame. The second step gives the loaded
        // controllers a frame of their own before the test starts.
        UnityScenes.LoadScene("PlayingScene");
        Engine.Step();
        Engine.Step();
    }

    static GameObject Arrow(string name, float damage) => Asset(name, go =>
    {
        // The 60 by 6 size matches the collider.
        Size(go, 60, 6);
        go.AddComponent<Rigidbody2D>().gravityScale = 30;
        // A fixed joint waits on the arrow, and a body hit ends with the arrow held in the
        // fixedjoint status.
        go.AddComponent<FixedJoint2D>();
        go.AddComponent<BoxCollider2D>().size = new Vector2(60, 6);
        var a = go.AddComponent<ArrowController>();
        a.damage = damage;
        // The arrow is removed 5 seconds after its end, and the character and archer are removed 3
        // seconds after theirs.
        a.destroyDelay = 5;
        Node(go.transform, "Trail", typeof(ParticleSystem));
    });

    static void Item<T>(string name, Action<T, Transform> explode) where T : Component => Asset(name, go =>
    {
        go.AddComponent<Rigidbody2D>();
        // Items are triggers, so they detect contact without pushing anything.
        go.AddComponent<BoxCollider2D>().isTrigger = true;
        var explosion = Node(go.transform, "Explode", typeof(ParticleSystem));
        explosion.SetActive(false);
        // The explosion child starts inactive and is handed to the item's controller through the
        // callback.
        explode(go.AddComponent<T>(), explosion.transform);
    });

    /// <summary>A stickman: health bar, body and head (parts carry "TTTTTTTT" collider children), bow and power bow, skill bar.</summary>
    static void Rig(GameObject go, GameObject arrow, GameObject superArrow, bool withGenerator)
    {
        go.layer = 5;
        Size(go, 100, 200);
        var character = go.AddComponent<StickmanArcherCharacter>();
        character.x2DamageName = new[] { "Head_HHH" };
        character.destroyDelay = 3;
        // Health 150: a body arrow of 100 leaves 50, and the health bar's Top scales to 50 / 150 =
        // 1/3.
        Add<HealthController>(go.transform, "Health").maximumHealth = 150;
        Node(go.transform.Find("Health"), "Top", typeof(Image));
        var stickman = Node(go.transform, "Stickman", typeof(Animation));
        if (withGenerator) stickman.AddComponent<StickmanStartGenerator>();
        var archer = stickman.AddComponent<StickmanArcherController>();
        // An arrow loads in 0.2 seconds. Tests wait 0.3 seconds between shots, which is longer.
        archer.arrowLoadingTime = 0.2f;
        archer.destroyDelay = 3;
        var anim = stickman.GetComponent<Animation>();
        foreach (var (state, length) in new[] { ("Idle", 1f), ("Bowing", 1f), ("Pulling", 1f), ("Shot", 0.3f), ("beHit", 0.2f) })
            anim.AddClip(new AnimationClip { length = length, wrapMode = state == "Idle" ? WrapMode.Loop : WrapMode.Default }, state);
        anim.clip = anim["Idle"].clip;
        // With the generator the parts carry their bodies and hinge and it gives them colliders; without,
        // they get colliders here and their bodies and hinge from "JointedStickman" when they die.
        var body = withGenerator ? new[] { typeof(Rigidbody2D) } : new Type[0];
        var pelvis = Node(stickman.transform, "Pelvis_BBB", body);
        // The body part is a 20 by 100 TTTTTTTT under the pelvis. Head_HHH sits under it at local
        // height 80, with its own 30 by 30 TTTTTTTT. These are the paths Part looks up.
        var head = Node(Size(Node(pelvis.transform, "TTTTTTTT"), 20, 100), "Head_HHH", body);
        head.transform.localPosition = new Vector3(0, 80);
        Size(Node(head.transform, "TTTTTTTT"), 30, 30);
        if (withGenerator) head.AddComponent<HingeJoint2D>().connectedBody = pelvis.GetComponent<Rigidbody2D>();
        else foreach (var part in stickman.GetComponentsInChildren<RectTransform>().Where(p => p.name == "TTTTTTTT")) part.gameObject.AddComponent<BoxCollider2D>().size = part.sizeDelta;
        // Bow, id 0, fires the arrow and PowerBow, id 1, the super arrow. Both sit at local (40,
        // 40).
        foreach (var (bow, id, prefab) in new[] { ("Bow", 0, arrow), ("PowerBow", 1, superArrow) })
        {
            var weapon = Node(stickman.transform, bow, typeof(WeaponIdentifier), typeof(WeaponGenerator));
            weapon.GetComponent<WeaponIdentifier>().identifier = id;
            weapon.GetComponent<WeaponGenerator>().arrowPrefab = (RectTransform)prefab.transform;
            weapon.transform.localPosition = new Vector3(40, 40);
        }
        var bar = Add<StickmanSkillViewController>(go.transform, "SkillBar");
        // The skill bar is tied to this stickman's character, and its Top image is the fill.
        bar.Archer = character;
        bar.TopImage = Add<Image>(bar.transform, "Top");
    }

    /// <summary>A character prefab: its health, its skill's timing and clip, and the skill's controller moved onto the stickman.</summary>
    static void Character(GameObject go, string id)
    {
        go.AddComponent<StickmanArcherCharacter>();
        // Character prefabs carry 200 health, more than the rigs' 150.
        Add<HealthController>(go.transform, "Health").maximumHealth = 200;
        var stickman = Node(go.transform, "Stickman").transform;
        Node(stickman, "Hat", typeof(ArmorUpdateRegister));
        var skill = Node(Node(stickman, "Pelvis_BBB").transform, "Skill", typeof(ArmorUpdateRegister));
        var info = go.AddComponent<StickmanSkillInformation>();
        // A skill clip lasts 0.5 seconds, loads in 2 and applies after 0.2.
        info.SkillClip = new AnimationClip { length = 0.5f };
        info.SkillLoadingTime = 2;
        info.SkillApplyTime = 0.2f;
        if (id == "santa") skill.AddComponent<SantaSkillController>();
        if (id == "cowboy")
        {
            // The skill's own prefab is registered from inside this build, then set up through the
            // object Engine.Prefab returns.
            var shot = Engine.Prefab("CowboyShot", s => s.AddComponent<AnimateShotController>()).GetComponent<AnimateShotController>();
            shot.duration = 0.3f;
            shot.MuzzleParticle = Node(shot.transform, "Muzzle", typeof(ParticleSystem)).transform;
            shot.ProjectileParticle = Node(shot.transform, "Projectile", typeof(ParticleSystem)).transform;
            shot.ImpactParticle = Node(shot.transform, "Impact", typeof(ParticleSystem)).transform;
            skill.AddComponent<CowboySkillController>().ShotPrefab = shot;
        }
        if (id == "ironman")
        {
            var lazer = Engine.Prefab("Lazer", l => l.AddComponent<LazerController>()).GetComponent<LazerController>();
            lazer.LazerStart = Node(lazer.transform, "Start").transform;
            lazer.LazerEnd = Node(lazer.transform, "End").transform;
            lazer.LazerLine = lazer.gameObject.AddComponent<LineRenderer>();
            lazer.LazerLine.sharedMaterial = Resources.Load<Material>("LazerLine");
            skill.AddComponent<IronmanSkillController>().LazerPrefab = lazer;
        }
        if (id == "spiderman")
        {
            var spider = skill.AddComponent<SpidermanSkillController>();
            spider.SpiderSilkPrefab = Engine.Prefab("Silk", s => s.AddComponent<SpiderSilkController>()).GetComponent<SpiderSilkController>();
            spider.SpiderSilkPrefab.duration = 0.3f;
            spider.SpiderSilkPrefab.Silk = Node(spider.SpiderSilkPrefab.transform, "Silk", typeof(ParticleSystem)).GetComponent<ParticleSystem>();
            spider.SpiderWebPrefab = Size(Engine.Prefab("Web", w => w.AddComponent<RectTransform>()), 50, 50);
        }
    }

    static void Build()
    {
        // The orthographic size of 360 makes the view 720 world units high, with the camera 10
        // units back on z.
        var camera = new GameObject("Main Camera", typeof(Camera)) { tag = "MainCamera" };
        camera.transform.position = new Vector3(0, 0, -10);
        camera.GetComponent<Camera>().orthographicSize = 360;
        Transform canvas = Scenes.Canvas();
        var game = new GameObject("PlayingSceneController").AddComponent<PlayingSceneController>();
        game.gameObject.AddComponent<PlayerPowerController>();
        Scenes.Label(Add<ScoreBarController>(canvas, "Score").transform, "Value", "0");

        var player = Node(canvas, "Player");
        player.SetActive(false);
        // The player template is inactive at (-400, -100), facing the spawner at (400, -100).
        player.transform.localPosition = new Vector3(-400, -100);
        game.playerPrefab = player.transform;
        var updater = Add<StickmanUpdater>(player.transform, "Stickman");
        updater.useArmor = true;
        Size(updater.gameObject, 100, 200);
        var drag = Add<DragConsoleController>(player.transform, "DragConsole");
        drag.stickman = updater;
        foreach (string part in new[] { "Pointer-Start", "Pointer-End", "Line" }) Node(drag.transform, part, typeof(Image));

        var spawner = Add<AutomaticSpawnController>(canvas, "Automatic");
        Size(spawner.gameObject, 100, 200).localPosition = new Vector3(400, -100);
        // A flat curve of 1 over 0 to 1 gives the same value at every point.
        spawner.TwoStickanPeriodCurve = AnimationCurve.Linear(0, 1, 1, 1);
        // A persistent listener behaves as wiring saved in the scene: each bot death calls
        // game.addScore.
        UnityEventTools.AddPersistentListener(spawner.dieEvent, game.addScore);
        var bot = Add<StickmanUpdater>(spawner.transform, "Bot");
        Size(bot.gameObject, 100, 200);
        bot.normalType = false;
        // The bot looks away from the right, so its arrows fly toward negative x, as the endless
        // test asserts.
        bot.watchRight = false;
        bot.gameObject.AddComponent<AutomaticStickmanController>().stickmanUpdater = bot;
        bot.gameObject.SetActive(false);
        game.mainAutomatic = spawner;
        var two = Node(canvas, "TwoAutomaticStickman").transform;
        Node(two, "Center");
        Node(two, "Side");

        var saveMe = Add<SaveMeMenuController>(canvas, "SaveMe");
        saveMe.gameObject.AddComponent<Animator>();
        Transform panel = Scenes.Child(saveMe.transform, "Panel");
        Scenes.Label(Scenes.Child(panel, "Time"), "Value", "");
        // The video, coin and diamond buttons sit under Panel, where the tests find them by path.
        Scenes.Button(panel, "VideoButton", saveMe.buyByAds);
        Scenes.Button(panel, "CoinButton", saveMe.buyByCoin);
        Scenes.Button(panel, "DiamondButton", saveMe.AlwaysReviveButton);
        saveMe.gameObject.SetActive(false);
        game.saveMeMenu = saveMe;

        var over = Add<GameOverMenuController>(canvas, "GameOver");
        // Param holds Score/Value, Best/Value and Coin/Text, the labels read after a game ends.
        Transform param = over.ParamTranform = (RectTransform)Scenes.Child(over.transform, "Param");
        foreach (string value in new[] { "Score", "Best" }) Scenes.Label(Scenes.Child(param, value), "Value", "");
        Scenes.Label(Scenes.Child(param, "Coin"), "Text", "");
        // Firework exists but starts inactive.
        Scenes.Child(over.transform, "Firework").gameObject.SetActive(false);
        over.X2Tranform = (RectTransform)Scenes.Button(over.transform, "X2", over.DuplicateCoin).transform;
        over.TitleTransform = (RectTransform)Scenes.Child(over.transform, "Title");
        over.ButtonsTransform = (RectTransform)Scenes.Child(over.transform, "Buttons");
        over.gameObject.SetActive(false);
        game.gameOverMenu = over;

        var pause = Add<PauseMenuController>(canvas, "Pause");
        Scenes.Button(pause.transform, "Continue", pause.Continue);
        Scenes.Button(canvas, "PauseButton", pause.Show);
        pause.gameObject.SetActive(false);
        game.PauseMenu = pause;

        var items = Add<ItemPanelController>(canvas, "Items");
        items.gameObject.AddComponent<Animator>();
        // The ItemNumberCountController type string can differ from the node's name, as with
        // superarrow and superdamage. Super Arrow gets no click listener.
        foreach (var (group, name, type, use) in new (string, string, string, UnityAction)[] {
            ("Health", "health", "health", items.touchedHealth), ("Shield", "shield", "shield", items.touchedShield),
            ("Freeze", "freeze", "freeze", items.touchedFreeze), ("Super Arrow", "superarrow", "superdamage", null) })
        {
            var item = Node(Scenes.Child(items.transform, group), name, typeof(Image), typeof(Button), typeof(ItemNumberCountController));
            item.GetComponent<ItemNumberCountController>().type = type;
            if (use != null) UnityEventTools.AddPersistentListener(item.GetComponent<Button>().onClick, use);
            Node(item.transform, "icon", typeof(Image));
            Scenes.Label(Node(item.transform, "Number", typeof(Image)).transform, "Text", "");
            Scenes.Label(Scenes.Child(item.transform, "PriceLayout"), "Price", "100");
        }
        // The power button has Normal and Power icons and calls ButtonTouched when clicked.
        var power = items.PowerButton = Add<ItemPanelPowerButtonController>(items.transform, "Power");
        power.gameObject.AddComponent<Image>();
        UnityEventTools.AddPersistentListener(power.gameObject.AddComponent<Button>().onClick, power.ButtonTouched);
        power.IconNormal = Scenes.Child(power.transform, "Normal");
        power.IconPower = Scenes.Child(power.transform, "Power");
        game.ItemPanel = items;

        var spawn = game.videoRewardSpawner = Add<ItemSpawnController>(canvas, "ItemSpawn");
        Size(spawn.gameObject, 300, 50).localPosition = new Vector3(0, 300);
        spawn.items = new[] { Resources.Load<Transform>("ShieldItem") };
        // The first shield item comes after 20 seconds, then one every 20 to 40 seconds.
        spawn.delayFirst = 20;
        spawn.delayRangeMin = 20;
        spawn.delayRangeMax = 40;
    }

    // ---- what the player and the physics engine do ----

    public static StickmanArcherCharacter Player => PlayingSceneController.i.player;
    /// <summary>
    /// GetComponentsInChildren skips inactive objects, so the template is never returned. The last
    /// living bot is returned, or null once all are dead.
    /// </summary>
    public static StickmanArcherCharacter Bot => PlayingSceneController.i.mainAutomatic.GetComponentsInChildren<StickmanArcherCharacter>().LastOrDefault(b => b.archer.alive);
    public static Collider2D Part(StickmanArcherCharacter stickman, string part) =>
        stickman.archer.transform.Find("Pelvis_BBB/TTTTTTTT" + (part == "head" ? "/Head_HHH/TTTTTTTT" : "")).GetComponent<Collider2D>();
    /// <summary>
    /// Layer ArrowA holds the player's arrows and ArrowB the bots'.
    /// </summary>
    public static ArrowController[] Arrows(int layer) => UnityEngine.Object.FindObjectsOfType<ArrowController>().Where(a => a.gameObject.layer == layer).ToArray();

    /// <summary>The player's finger pulls from one screen point to another: the drag console gets pointer
    /// down, drag and up (as the scene's event trigger calls it) and the arrow leaves the bow.</summary>
    public static ArrowController Shoot(Vector2 from, Vector2 to)
    {
        var drag = UnityEngine.Object.FindObjectOfType<DragConsoleController>();
        // Existing player arrows are noted first, so only the arrow made by this pull is returned.
        var before = Arrows(ArrowA);
        Input.mousePosition = from;
        drag.startDrag();
        Input.mousePosition = to;
        drag.Dragging();
        drag.stopDrag();
        // 0.6 seconds covers the 0.2-second arrow load before the arrow leaves.
        Engine.Run(0.6f);
        // Single throws unless exactly one new arrow appeared.
        return Arrows(ArrowA).Except(before).Single();
    }

    /// <summary>The arrow flies into the part: the physics engine reports the contact to both.</summary>
    public static void Hit(ArrowController arrow, Collider2D part)
    {
        Vector2 velocity = arrow.rigidBody.velocity, point = part.transform.position;
        // The arrow is first placed 30 units back along its flight and a frame is stepped. It is
        // then moved onto the part so the contact comes from the direction of travel.
        arrow.transform.position = point - velocity.normalized * 30;
        Engine.Step();
        arrow.transform.position = point;
        // The contact normal points against the velocity, and the assert requires that
        // Physics2D.Collide reports the contact.
        Assert.True(Physics2D.Collide(arrow.GetComponent<Collider2D>(), part, point, -velocity.normalized, -velocity));
    }
}

public class PlayingTests : GameTest
{
    public PlayingTests() => PlayingScene.Load();

    [Fact]
    public void EndlessModeShotKillScoreBotsSaveMeAndGameOver()
    {
        var game = PlayingSceneController.i;
        Assert.Equal("Bowman(Clone)", PlayingScene.Player.name);
        var bot = PlayingScene.Bot;

        // A pull of 22.5 px (20 to 25 is the power range) at 30 degrees: half power (200 + 0.5 * 400), 30 degrees upward.
        var arrow = PlayingScene.Shoot(new Vector2(640, 360), new Vector2(640 - 19.486f, 360 - 11.25f));
        // The pull goes down and left: 22.5 × cos 30° ≈ 19.486 across and 22.5 × sin 30° = 11.25
        // down, so the arrow leaves 30° upward to the right.
        Assert.Equal(30, arrow.transform.eulerAngles.z, 1);
        Assert.Equal(400, arrow.rigidBody.velocity.magnitude, 1);
        PlayingScene.Hit(arrow, PlayingScene.Part(bot, "head"));
        Assert.False(bot.archer.alive);
        // The headshot kills and scores 2.
        Assert.Equal(2, game.score);
        Assert.Equal("2", GameObject.Find("Canvas/Score/Value").GetComponent<Text>().text);
        // The difficulty is 1 after the first kill.
        Assert.Equal(1, game.mainAutomatic.Difficulity);

        // After 2.2 seconds a new bot has replaced the dead one.
        Engine.Run(2.2f);
        var next = PlayingScene.Bot;
        Assert.NotEqual(bot, next);
        Engine.Run(2.6f);
        // Another 2.6 seconds puts the new bot halfway through its 1-second Bowing clip.
        Assert.Equal(0.5f, next.archer.anim["Bowing"].normalizedTime, 2);
        Engine.Run(1f);
        // One second more and exactly one bot arrow is in flight.
        var botArrow = PlayingScene.Arrows(PlayingScene.ArrowB).Single();
        Assert.Equal(-1, botArrow.rigidBody.velocity.normalized.x, 2);

        // The stored best is set to 1 first, so this game's 2 becomes the new best.
        GamePref.updateScore(1);
        PlayingScene.Hit(botArrow, PlayingScene.Part(PlayingScene.Player, "head"));
        // 1.6 seconds after the fatal hit the save-me menu is open. 10.2 seconds later its
        // countdown has run out and the game-over menu shows.
        Engine.Run(1.6f);
        Assert.True(game.saveMeMenu.gameObject.activeSelf);
        Engine.Run(10.2f);
        Assert.False(game.saveMeMenu.gameObject.activeSelf);
        var over = game.gameOverMenu;
        Assert.True(over.gameObject.activeSelf);
        Assert.Equal(new[] { "2", "2", "4" }, new[] { "Score/Value", "Best/Value", "Coin/Text" }.Select(p => over.transform.Find("Param/" + p).GetComponent<Text>().text));
        // The day's first-play bonus (200) and the 4 coins shown are credited; the x2 video adds the 4 again.
        Assert.Equal(204, GamePref.getCoin());
        Assert.Equal(2, GamePref.getScore());

        Click(over.transform.Find("X2"));
        Engine.Step();
        Assert.Equal(208, GamePref.getCoin());
        // The x2 button doubles the shown coins from 4 to 8 and adds the 4 again, bringing the
        // stored coins from 204 to 208.
        Assert.Equal("8", over.transform.Find("Param/Coin/Text").GetComponent<Text>().text);
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void BodyHitsWoundUntilDeathAndScoreOneHeadshotsTwo()
    {
        var bot = PlayingScene.Bot;
        var arrow = PlayingScene.Shoot(new Vector2(640, 360), new Vector2(620, 350));
        PlayingScene.Hit(arrow, PlayingScene.Part(bot, "body"));
        // The arrow sticks by its joint and is parented to the rigidbody the body collider belongs
        // to, the pelvis.
        Assert.Equal(ArrowController.ArrowStatus.fixedjoint, arrow.status);
        Assert.Same(PlayingScene.Part(bot, "body").attachedRigidbody.transform, arrow.transform.parent);
        Assert.Equal(50, bot.health.currentHealth);
        Assert.Equal(1 / 3f, bot.health.transform.Find("Top").localScale.x, 3);
        // A wound that does not kill scores nothing.
        Assert.Equal(0, PlayingSceneController.i.score);
        // 0.3 seconds is longer than the 0.2-second arrow load, so the next shot can leave.
        Engine.Run(0.3f);
        PlayingScene.Hit(PlayingScene.Shoot(new Vector2(640, 360), new Vector2(620, 350)), PlayingScene.Part(bot, "body"));
        // A second 100 on the remaining 50 brings health to 0, hides the bar and scores 1.
        Assert.Equal(0, bot.health.currentHealth);
        Assert.False(bot.health.gameObject.activeSelf);
        Assert.Equal(1, PlayingSceneController.i.score);

        Engine.Run(2.2f);
        PlayingScene.Hit(PlayingScene.Shoot(new Vector2(640, 360), new Vector2(620, 350)), PlayingScene.Part(PlayingScene.Bot, "head"));
        // After 2.2 seconds a new bot stands, and a headshot on it adds 2 for a score of 3.
        Assert.Equal(3, PlayingSceneController.i.score);
        Assert.Equal(2, PlayingSceneController.i.atomscore);
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void SaveMeRevivesForFiveHundredCoinsOrOpensTheShopThenTheSecondDeathEndsTheGame()
    {
        var game = PlayingSceneController.i;
        var first = PlayingScene.Player;
        // 499 coins is one short of the 500 a coin revive costs, so the button opens the shop on
        // its saveMe panel and takes nothing.
        GamePref.addCoin(499);
        first.health.addHealth(-1000);
        Engine.Run(1.6f);
        Click(game.saveMeMenu.transform.Find("Panel/CoinButton"));
        var shop = UnityEngine.Object.FindObjectOfType<ShopCoinController>();
        Assert.True(shop.Panels[(int)ShopCoinController.type.saveMe].gameObject.activeSelf);
        Assert.Equal(499, GamePref.getCoin());

        // At 500 coins the same button spends all 500. After 1.1 seconds a new player stands with
        // a shield.
        GamePref.addCoin(1);
        Click(game.saveMeMenu.transform.Find("Panel/CoinButton"));
        Engine.Run(1.1f);
        Assert.Equal(0, GamePref.getCoin());
        Assert.False(game.saveMeMenu.gameObject.activeSelf);
        Assert.NotEqual(first, game.player);
        Assert.True(game.player.archer.alive && PlayingSceneController.playing);
        Assert.NotNull(game.player.GetComponentInChildren<ShieldController>());

        // The second death of the same game skips the save-me menu and ends the game.
        game.player.health.addHealth(-1000);
        Engine.Run(1.6f);
        Assert.False(game.saveMeMenu.gameObject.activeSelf);
        Assert.True(game.gameOverMenu.gameObject.activeSelf);
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void SaveMeVideoButtonTurnsOnWhenTheConnectionCheckIsAnsweredAndTheVideoRevives()
    {
        // The check asks http://google.com; a listener on this machine answers it as the proxy. It answers
        // every request, as a check still pending from an earlier test may reach it first.
        var server = new TcpListener(IPAddress.Loopback, 0);
        // Port 0 lets the system pick a free port.
        server.Start();
        _ = Task.Run(async () =>
        {
            while (true)
            {
                using var client = await server.AcceptTcpClientAsync();
                var request = new StreamReader(client.GetStream());
                // Request lines are read up to the blank line that ends the headers, and the
                // request is then answered 200 with an empty body.
                while (await request.ReadLineAsync() is { Length: > 0 }) { }
                await client.GetStream().WriteAsync(Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: 0\r\nConnection: close\r\n\r\n"));
            }
        });
        var proxy = HttpClient.DefaultProxy;
        // The default proxy points at the listener, so the connection check's request reaches it.
        HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:" + ((IPEndPoint)server.LocalEndpoint).Port);
        try
        {
            var game = PlayingSceneController.i;
            var first = PlayingScene.Player;
            first.health.addHealth(-1000);
            Engine.Run(1.6f);
            var video = game.saveMeMenu.transform.Find("Panel/VideoButton").GetComponent<Button>();
            // The answer comes in real time, however busy the machine: frames of no game time wait for it up to 5 minutes.
            var clock = System.Diagnostics.Stopwatch.StartNew();
            while (!video.interactable && clock.Elapsed.TotalMinutes < 5) { Engine.Step(0); Thread.Sleep(5); }
            Click(video.transform);
            Engine.Step();
            // Clicking the enabled button shows one rewarded ad, which brings back a living new
            // player.
            Assert.Equal(1, GoogleMobileAds.Api.RewardedAd.shownCount);
            Assert.NotEqual(first, game.player);
            Assert.True(game.player.archer.alive);
        }
        finally
        {
            // The proxy is restored and the listener stopped even if an assertion fails.
            HttpClient.DefaultProxy = proxy;
            server.Stop();
        }
    }

    [Fact]
    public void DiamondReviveIsBoughtThroughTheStoreAndThenRevivesWithoutTheMenu()
    {
        var game = PlayingSceneController.i;
        var diamond = game.saveMeMenu.transform.Find("Panel/DiamondButton");
        PlayingScene.Player.health.addHealth(-1000);
        Engine.Run(1.6f);
        Click(diamond);
        // Before the store answers paid, the click logs a failed diamond revive and the menu stays
        // open.
        Assert.Contains("Fail Diamond Revive", Firebase.Analytics.FirebaseAnalytics.loggedEvents);
        Assert.True(game.saveMeMenu.gameObject.activeSelf);

        // Once purchases are answered paid, the click stores the diamond revive, and after 1.1
        // seconds the player is alive again.
        UnityEngine.Purchasing.StoreController.answersPaid = true;
        Click(diamond);
        Engine.Run(1.1f);
        Assert.True(GamePref.isDiamondRevive.value);
        var revived = game.player;
        Assert.True(revived.archer.alive);

        revived.health.addHealth(-1000);
        Engine.Run(1.6f);
        Assert.True(game.gameOverMenu.gameObject.activeSelf);

        // The next game's first death revives at once.
        game.resetGame();
        Engine.Step();
        Engine.Step();
        game = PlayingSceneController.i;
        var player = game.player;
        player.health.addHealth(-1000);
        // This time the death revives within 2.1 seconds without showing the menu.
        Engine.Run(2.1f);
        Assert.False(game.saveMeMenu.gameObject.activeSelf);
        Assert.NotEqual(player, game.player);
        Assert.True(game.player.archer.alive);
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void AfterAFailedVideoTheSaveMeCountdownStartsAgainAndRunsOut()
    {
        var game = PlayingSceneController.i;
        PlayingScene.Player.health.addHealth(-1000);
        // The video fails 6.6 seconds into the countdown. 9 more seconds still finds the menu
        // open, so the countdown started over, and 1.2 seconds after that it ends in game over.
        Engine.Run(6.6f);
        FailVideo(game.saveMeMenu.buyByAds, game.saveMeMenu.buyByAdsFailed);
        Engine.Run(9);
        Assert.True(game.saveMeMenu.gameObject.activeSelf);
        Engine.Run(1.2f);
        Assert.True(game.gameOverMenu.gameObject.activeSelf);

        SaveMeMenuController2 menu = null;
        Engine.Build(() =>
        {
            // The second menu is built on its own, with no parent, and its close event is watched
            // instead of a game-over menu.
            menu = PlayingScene.Node(null, "SaveMe2", typeof(Animator), typeof(SaveMeMenuController2)).GetComponent<SaveMeMenuController2>();
            menu.DiamondNumber = Scenes.Label(Scenes.Child(Scenes.Child(menu.transform, "Panel"), "Time"), "Value", "");
        });
        bool closed = false;
        menu.onClose.AddListener(() => closed = true);
        // The same timing holds: fail after 5 seconds, still open 9 seconds later, closed 1.2
        // seconds after that.
        menu.startUI();
        Engine.Run(5);
        FailVideo(menu.buyByAds, menu.buyByAdsFailed);
        Engine.Run(9);
        Assert.False(closed);
        Engine.Run(1.2f);
        Assert.True(closed);
        Assert.Empty(Engine.exceptions);
    }

    /// <summary>The ad stand-in always reports watched: its answer is dropped and the failure callback comes instead.</summary>
    static void FailVideo(Action request, Action failed)
    {
        request();
        // Order matters: the queue is cleared after request has queued its answer and before
        // failed runs.
        GlobalFunction.ExecuteOnMainThread.Clear();
        failed();
    }

    [Fact]
    public void PauseStopsTheGameUntilContinue()
    {
        Click(GameObject.Find("Canvas/PauseButton").transform);
        Engine.Step();
        // The pause stops game time, so 6 seconds of frames bring no bot arrow.
        Assert.Equal(0, Time.timeScale);
        Engine.Run(6);
        Assert.Empty(PlayingScene.Arrows(PlayingScene.ArrowB));
        Click(GameObject.Find("Canvas/Pause/Continue").transform);
        // Continue restores game time at once, and 4 seconds later exactly one bot arrow is in
        // flight.
        Assert.Equal(1, Time.timeScale);
        Engine.Run(4);
        Assert.Single(PlayingScene.Arrows(PlayingScene.ArrowB));
    }

    [Fact]
    public void ArrowParticleStopDelaysWaitTheirTime()
    {
        var arrow = PlayingScene.Shoot(new Vector2(640, 360), new Vector2(620, 350));
        var trail = arrow.transform.Find("Trail").GetComponent<ParticleSystem>();
        arrow.stopParticleDelay0p1("Trail");
        // 0.15 seconds in steps of 1/60 second is nine frames, after which the trail must have
        // stopped.
        Engine.Run(0.15f, 1 / 60f);
        Assert.False(trail.isPlaying);
    }

    /// <summary>
    /// Requires the event system to report the click as handled.
    /// </summary>
    static void Click(Transform t) => Assert.True(UnityEngine.EventSystems.EventSystem.Click(t.gameObject));
}
