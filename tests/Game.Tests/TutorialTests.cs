/*
 * Builds the playing scene and the start menu guide from code, and walks the in-game tutorial
 * through aiming, bomb and super damage steps and then the congratulation view. Progress lives in
 * GuidePref flags. Each flag turns true only when its step's action succeeds, and the next step's
 * view appears after a delay. The constructor registers a "Boom" prefab and a "PlayingScene"
 * layout with a wall collider, a spawner, three guide steps that start inactive, and an item
 * panel. Helpers create hidden steps, touch areas and taps at a fixed point, and Shown tests
 * presence by path.
 */
using UnityEditor.Events;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

public class TutorialTests : GameTest
{
    public TutorialTests()
    {
        Scenes.Register();
        Rig.Stickmen();
        // The bomb test fires a trigger on affectArea, so it must be a trigger collider. The
        // Exploder and ExplodeAnimation children start inactive.
        Engine.Prefab("Boom", go =>
        {
            go.AddComponent<RectTransform>();
            go.AddComponent<Rigidbody2D>();
            var boom = go.AddComponent<BoomController>();
            boom.affectArea = go.AddComponent<CircleCollider2D>();
            boom.affectArea.isTrigger = true;
            boom.Image = Scenes.Child(go.transform, "Image");
            foreach (string part in new[] { "Exploder", "ExplodeAnimation" }) Scenes.Child(go.transform, part).gameObject.SetActive(false);
            boom.ExplodeAnimation = go.transform.Find("ExplodeAnimation");
        });
        Engine.RegisterScene("PlayingScene", () =>
        {
            Camera();
            Transform canvas = Scenes.Canvas();
            ((RectTransform)canvas).sizeDelta = new Vector2(1280, 720);
            var play = new GameObject("Playing").AddComponent<PlayingSceneController>();
            play.playerPrefab = Rig.Player(canvas);
            play.mainAutomatic = Rig.Spawner(canvas, true);
            Scenes.Label(Scenes.Child(canvas, "ScoreBar"), "Value", "").transform.parent.gameObject.AddComponent<ScoreBarController>();
            // The wall is a collider that is not an enemy, so the aiming test can show that
            // hitting it does not complete the aiming step.
            Scenes.Child(canvas, "Wall").gameObject.AddComponent<BoxCollider2D>();

            var guide = Scenes.Child(canvas, "Guide").gameObject.AddComponent<GamePlayGuideController>();
            Transform steps = Scenes.Child(guide.transform, "Steps");
            guide.aimGuide = Step<AimingGuideController>(steps, "Aim");
            guide.aimGuide.aimingGuideView = Scenes.Child(guide.aimGuide.transform, "View").gameObject.AddComponent<Popup>();
            guide.aimGuide.aimingGuideView.gameObject.AddComponent<Animator>();
            guide.boomGuide = Step<BoomGuideController>(steps, "Boom");
            guide.boomGuide.boomPrefab = Resources.Load<BoomController>("Boom");
            guide.boomGuide.boomGuideView = Scenes.Child(guide.boomGuide.transform, "View");
            guide.superDamageGuide = Step<SuperDamageGuideController>(steps, "SuperDamage");
            guide.superDamageGuide.superDamageGuideView = Scenes.Child(guide.superDamageGuide.transform, "View");
            guide.superDamageGuide.closeTouch = Touch(guide.superDamageGuide.superDamageGuideView);
            // The close touch's onClicked calls SetActive(false) on the super damage view, so a
            // tap on it hides the view.
            UnityEventTools.AddBoolPersistentListener(guide.superDamageGuide.closeTouch.onClicked, guide.superDamageGuide.superDamageGuideView.gameObject.SetActive, false);
            var panel = Scenes.Child(canvas, "ItemPanel").gameObject.AddComponent<ItemPanelController>();
            panel.gameObject.AddComponent<Animator>();
            guide.itemPanelButton = Scenes.Child(canvas, "ItemPanelButton").gameObject.AddComponent<ItemPanelButton>();
            guide.itemPanelButton.panel = panel;
            guide.congratulationView = Scenes.Child(canvas, "Congratulation");
            // The congratulation starts inactive, so Shown finds it only after the guide has
            // finished.
            guide.congratulationView.gameObject.SetActive(false);
        });
    }

    static void Camera() => new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();

    /// <summary>
    /// Creates the named child and deactivates it before adding T, so every guide step built this
    /// way starts hidden until the guide shows it.
    /// </summary>
    static T Step<T>(Transform steps, string name) where T : Component
    {
        Transform step = Scenes.Child(steps, name);
        step.gameObject.SetActive(false);
        return step.gameObject.AddComponent<T>();
    }

    /// <summary>A touch area over the whole screen.</summary>
    static RectTransformTouch Touch(Transform parent)
    {
        Transform touch = Scenes.Child(parent, "Touch");
        ((RectTransform)touch).sizeDelta = new Vector2(100, 100);
        return touch.gameObject.AddComponent<RectTransformTouch>();
    }

    static void TapScreen()
    {
        // The press and the release come in separate steps at the same point, which makes one full
        // tap.
        Input.PressMouse(new Vector3(640, 360));
        Engine.Step();
        Input.ReleaseMouse(new Vector3(640, 360));
        Engine.Step();
    }

    /// <summary>
    /// GameObject.Find returns only active objects, so this is true only while the object and all
    /// its parents are active.
    /// </summary>
    static bool Shown(string path) => GameObject.Find(path) != null;

    [Fact]
    public void GuideButtonReplaysTheAimingBombAndSuperDamageGuidesInTurn()
    {
        // All three flags start true, yet clicking the guide button replays the guides from the
        // first step.
        GuidePref.isAimingGuided.value = GuidePref.isBoomGuided.value = GuidePref.isItemGuided.value = true;
        Engine.Build(() => Scenes.Button(Scenes.Canvas(), "Guide", new GameObject("Guide").AddComponent<GuideButton>().startGuide));
        Assert.True(EventSystem.Click(GameObject.Find("Canvas/Guide")));
        Engine.Run(0.5f);
        Assert.True(GamePlayGuideController.inGuide);
        Assert.True(Shown("Canvas/Guide/Steps/Aim/View"));

        DragConsoleController drag = Object.FindObjectOfType<DragConsoleController>();
        var bot = Rig.Find<AutomaticSpawnController>("Canvas/Spawner").GetComponentInChildren<StickmanArcherController>();
        // An arrow that hits the wall leaves isAimingGuided false. Only a hit on the spawned bot's
        // collider completes the aiming step.
        drag.archerCharacter.archer.onArrowHit.Invoke(100, null, Arrow.Touching(Rig.Find<Collider2D>("Canvas/Wall")));
        Assert.False(GuidePref.isAimingGuided.value);
        drag.archerCharacter.archer.onArrowHit.Invoke(100, null, Arrow.Touching(bot.GetComponent<Collider2D>()));
        Assert.True(GuidePref.isAimingGuided.value);

        // One second after aiming completes, the aim step is gone and the bomb view is showing.
        Engine.Run(1);
        Assert.False(Shown("Canvas/Guide/Steps/Aim"));
        Assert.True(Shown("Canvas/Guide/Steps/Boom/View"));
        // An arrow triggering the bomb's affectArea completes the bomb step at once and hides its
        // view.
        Physics2D.Trigger(Object.FindObjectOfType<BoomController>().affectArea, Arrow.Make());
        Assert.True(GuidePref.isBoomGuided.value);
        Assert.False(Shown("Canvas/Guide/Steps/Boom/View"));

        Engine.Run(1.5f);
        Assert.True(Shown("Canvas/Guide/Steps/SuperDamage/View"));
        // A drag made while the super damage view is open does not complete the step. The tap
        // closes the view through its close touch, and only the drag after that sets isItemGuided.
        drag.startDrag();
        drag.stopDrag();
        Assert.False(GuidePref.isItemGuided.value);
        TapScreen();
        Assert.False(Shown("Canvas/Guide/Steps/SuperDamage/View"));
        drag.startDrag();
        drag.stopDrag();
        Assert.True(GuidePref.isItemGuided.value);

        // One second after the last step, the congratulation shows, inGuide is cleared and weapon
        // 0 is the active weapon.
        Engine.Run(1);
        Assert.True(Shown("Canvas/Congratulation"));
        Assert.False(GamePlayGuideController.inGuide);
        Assert.True(WeaponPref.weapons[0].isActive());
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void FirstPlayWithAnotherWeaponGuidesWithTheBowAndRecordedGuidesAreSkipped()
    {
        // Weapon 1 is owned and active before the first play, but the guided play switches back to
        // weapon 0 with the "Bowman" stickman.
        WeaponPref.weapons[1].buy(true);
        WeaponPref.weapons[1].setActive();
        GameSceneManager.playingScene();
        Engine.Run(0.5f);
        Assert.True(WeaponPref.weapons[0].isActive());
        Assert.Equal("Bowman", Object.FindObjectOfType<DragConsoleController>().archerCharacter.archer.StickmanPrefab);
        Assert.True(Shown("Canvas/Guide/Steps/Aim/View"));

        // With every flag already set, a second play shows no guide, no congratulation and never
        // enters guide mode.
        GuidePref.isAimingGuided.value = GuidePref.isBoomGuided.value = GuidePref.isItemGuided.value = true;
        GameSceneManager.playingScene();
        Engine.Run(0.5f);
        Assert.False(Shown("Canvas/Guide"));
        Assert.False(Shown("Canvas/Congratulation"));
        Assert.False(GamePlayGuideController.inGuide);
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void StartMenuGuideShowsThePlayButtonOnceUntilTouched()
    {
        // Used twice. Each call builds a camera and a start menu guide whose play view starts
        // hidden, then runs 0.2 s so the guide can show or hide itself.
        StartMenuGuideController Build()
        {
            StartMenuGuideController guide = null;
            Engine.Build(() =>
            {
                Camera();
                guide = Scenes.Child(Scenes.Canvas(), "StartGuide").gameObject.AddComponent<StartMenuGuideController>();
                guide.playButtonGuide = Step<PlayButtonGuideController>(guide.transform, "Play");
                guide.playButtonGuide.playTouchGuideButton = Touch(guide.playButtonGuide.transform);
                guide.playButtonGuide.playTouchGuideView = Scenes.Child(guide.playButtonGuide.transform, "View");
                guide.playButtonGuide.playTouchGuideView.gameObject.SetActive(false);
            });
            Engine.Run(0.2f);
            return guide;
        }

        StartMenuGuideController first = Build();
        // On the first build the play view is shown. Tapping it sets isStartGuided and deactivates
        // the whole guide.
        Assert.True(first.playButtonGuide.playTouchGuideView.gameObject.activeInHierarchy);
        TapScreen();
        Engine.Run(0.2f);
        Assert.True(GuidePref.isStartGuided.value);
        Assert.False(first.gameObject.activeSelf);

        // With isStartGuided now true, a second guide hides itself and never activates its play
        // view.
        StartMenuGuideController again = Build();
        Assert.False(again.gameObject.activeSelf);
        Assert.False(again.playButtonGuide.playTouchGuideView.gameObject.activeSelf);
        Assert.Empty(Engine.exceptions);
    }
}
