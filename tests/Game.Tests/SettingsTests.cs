/*
 * Tests the settings panel, hand-side flipping, analytics and the test-only tools. PlayScreen and
 * ToolsScreen build scenes in code, which are registered, loaded and stepped, and then clicked by
 * hierarchy path. The constructor and Dispose put the listener volume back to 1 and the test flag
 * back to false, so neither carries into another test.
 */
using System;
using System.Linq;
using UnityEditor.Events;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;
using UnityScenes = UnityEngine.SceneManagement.SceneManager;

/// <summary>Settings, analytics and the test tools. Also resets the listener volume and the test flag.</summary>
public class SettingsTests : GameTest, IDisposable
{
    /// <summary>
    /// The checks below compare the volume against exact 0 and 1, so it starts at 1.
    /// </summary>
    public SettingsTests() => AudioListener.volume = 1;

    void IDisposable.Dispose()
    {
        AudioListener.volume = 1;
        GamePref.isTest = false;
        // An explicit interface method cannot be called by its simple name, so this calls the
        // Dispose inherited from GameTest.
        Dispose();
    }

    /// <summary>
    /// Asserts that the click was handled; path is a hierarchy path such as Settings/Music/ON.
    /// </summary>
    static void Click(string path) => Assert.True(EventSystem.Click(GameObject.Find(path)));

    // A play screen with its settings panel, the item panel and a button that moves to the other side.
    static void PlayScreen()
    {
        Transform canvas = Scenes.Canvas();
        Transform settings = Scenes.Child(canvas, "Settings");
        Scenes.Button(settings, "Sound", null).gameObject.AddComponent<SoundButtonController>();
        Transform music = Scenes.Child(settings, "Music");
        music.gameObject.AddComponent<SettingMusicButton>();
        Scenes.Button(music, "ON", null);
        Scenes.Button(music, "OFF", null);
        var vibrate = Scenes.Child(settings, "Vibrate").gameObject.AddComponent<VibrateButtonController>();
        // The ON button calls SetVibrate(false) and the OFF button calls SetVibrate(true); the
        // vibrate test relies on this pairing.
        UnityEventTools.AddBoolPersistentListener(Scenes.Button(vibrate.transform, "ON", null).onClick, vibrate.SetVibrate, false);
        UnityEventTools.AddBoolPersistentListener(Scenes.Button(vibrate.transform, "OFF", null).onClick, vibrate.SetVibrate, true);
        var hand = Scenes.Child(settings, "Hand").gameObject.AddComponent<SettingControlButton>();
        // With resetScene set, Settings is active again after the frame that follows a hand
        // choice, even though the test switched it off.
        hand.resetScene = true;
        Scenes.Button(hand.transform, "HandLeft", null);
        Scenes.Button(hand.transform, "HandRight", null);
        var handView = Scenes.Child(canvas, "HandView").gameObject.AddComponent<HandControlButton>();
        Scenes.Child(handView.transform, "LeftHand");
        Scenes.Child(handView.transform, "RightHand");

        var panel = Scenes.Child(canvas, "ItemPanel").gameObject.AddComponent<ItemPanelFlip>();
        panel.items = new[] { Scenes.Child(panel.transform, "Health") };
        var pause = (RectTransform)Scenes.Child(canvas, "Pause");
        // The pause button is anchored top-left at (60, -60). On the right hand it is mirrored to
        // anchor (1, 1) at (-60, -60).
        pause.anchorMin = pause.anchorMax = pause.pivot = new Vector2(0, 1);
        pause.anchoredPosition = new Vector2(60, -60);
        var positions = canvas.gameObject.AddComponent<RectTransformPositionFlip>();
        positions.rectTransforms = new[] { pause };
        var detect = new GameObject("RightHandDetect").AddComponent<RightHandDetectCallback>();
        // One right-hand callback both flips the item panel and moves every listed rect.
        UnityEventTools.AddBoolPersistentListener(detect.onRightHand, panel.rightHand, true);
        UnityEventTools.AddVoidPersistentListener(detect.onRightHand, positions.flipAllRectTransforms);
    }

    static void LoadPlayScreen()
    {
        Engine.RegisterScene("Play", PlayScreen);
        UnityScenes.LoadScene("Play");
        Engine.Step();
    }

    [Fact]
    public void SettingsSwitchSoundVibrationAndTheHandWhichFlipsThePlayScreen()
    {
        LoadPlayScreen();
        // Music ON mutes to volume 0 and shows OFF; OFF sets it back to 1.
        Click("Settings/Music/ON");
        Assert.Equal(0, AudioListener.volume);
        Assert.True(GameObject.Find("Settings/Music/OFF").activeSelf);
        Click("Settings/Music/OFF");
        Assert.Equal(1, AudioListener.volume);
        // The sound button mutes as well and reports sound as disabled.
        Click("Settings/Sound");
        Assert.Equal(0, AudioListener.volume);
        Assert.False(SoundButtonController.isSoundEnable());

        Click("Settings/Vibrate/ON");
        Assert.False(VibratePref.IsVibrate());
        Assert.True(GameObject.Find("Settings/Vibrate/OFF").activeSelf);

        // Clicking HandLeft leaves isLeftHand false, and the screen is then laid out for the right
        // hand.
        Click("Settings/Hand/HandLeft");
        Assert.False(GamePref.isLeftHand());
        GameObject.Find("Settings").SetActive(false);
        Engine.Step();

        Assert.True(GameObject.Find("Settings").activeSelf);
        Assert.True(GameObject.Find("HandView/RightHand").activeSelf);
        // The panel and its Health item are both mirrored to x scale -1.
        Assert.Equal(-1, GameObject.Find("ItemPanel").transform.localScale.x);
        Assert.Equal(-1, GameObject.Find("ItemPanel/Health").transform.localScale.x);
        var pause = (RectTransform)GameObject.Find("Pause").transform;
        Assert.Equal(new Vector2(1, 1), pause.anchorMin);
        Assert.Equal(new Vector2(-60, -60), pause.anchoredPosition);
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void TheLeftHandIsTheDefaultAndFlipsNothing()
    {
        LoadPlayScreen();
        Assert.True(GameObject.Find("HandView/LeftHand").activeSelf);
        Assert.True(GameObject.Find("Settings/Hand/HandLeft").activeSelf);
        Assert.Equal(1, GameObject.Find("ItemPanel").transform.localScale.x);
        Assert.Equal(new Vector2(60, -60), ((RectTransform)GameObject.Find("Pause").transform).anchoredPosition);
    }

    [Fact]
    public void EventsReachAnalytics()
    {
        // The event name reaches analytics unchanged as the only logged event.
        GlobalFunction.PushEvent("Start TwoPlayer");
        Assert.Equal("Start TwoPlayer", Firebase.Analytics.FirebaseAnalytics.loggedEvents.Single());
    }

    static void ToolsScreen()
    {
        // TestVersion, a Hud with UIHideController, a blood switch with a child particle, and a
        // Clear button wired to clearPlayerPref.
        new GameObject("TestVersion").AddComponent<TestVersionManager>();
        Transform canvas = Scenes.Canvas();
        Scenes.Child(canvas, "Hud").gameObject.AddComponent<UIHideController>();
        var blood = new GameObject("Blood").AddComponent<BloodTestSwitchController>();
        blood.particle = new GameObject("Particle").AddComponent<ParticleSystem>();
        blood.particle.transform.SetParent(blood.transform);
        Scenes.Button(canvas, "Clear", canvas.gameObject.AddComponent<ClearPlayerPref>().clearPlayerPref);
    }

    [Fact]
    public void TestToolsHideTheUiSwitchTheBloodAndClearProgress()
    {
        // In test mode, loading grants 1,000,000 coins and hides the Hud at alpha 0.
        GamePref.isTest = true;
        Engine.RegisterScene("Tools", ToolsScreen);
        UnityScenes.LoadScene("Tools");
        Engine.Step();
        Assert.Equal(1000000, GamePref.getCoin());
        Assert.Equal(0, GameObject.Find("Hud").GetComponent<CanvasGroup>().alpha);

        // Pressing A and S in one frame brings the Hud back. After a reload the blood particle
        // stays off.
        Input.PressKey(KeyCode.A);
        Input.PressKey(KeyCode.S);
        Engine.Step();
        Assert.Equal(1, GameObject.Find("Hud").GetComponent<CanvasGroup>().alpha);
        UnityScenes.LoadScene("Tools");
        Engine.Step();
        Assert.False(GameObject.Find("Blood").transform.Find("Particle").gameObject.activeSelf);

        bool quit = false;
        Action onQuit = () => quit = true;
        // The handler is removed before stepping, so only the Clear click can set quit.
        Application.quitting += onQuit;
        Click("Canvas/Clear");
        Application.quitting -= onQuit;
        Engine.Step();
        Assert.True(quit);
        // Clearing removes the BloodType key, turns the particle back on and hides the Hud again.
        Assert.False(PlayerPrefs.HasKey("BloodType"));
        Assert.True(GameObject.Find("Blood/Particle").activeSelf);
        Assert.Equal(0, GameObject.Find("Hud").GetComponent<CanvasGroup>().alpha);
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void TestToolsRemoveThemselvesInTheGame()
    {
        Engine.RegisterScene("Tools", ToolsScreen);
        UnityScenes.LoadScene("Tools");
        Engine.Step();
        Input.PressKey(KeyCode.A);
        Engine.Step();

        Assert.Null(GameObject.Find("TestVersion").GetComponent<TestVersionManager>());
        Assert.Null(GameObject.Find("Hud").GetComponent<CanvasGroup>());
        Assert.Null(GameObject.Find("Blood").GetComponent<BloodTestSwitchController>());
        Assert.False(UIHideController.isShowUI.value);
        Assert.Equal(0, GamePref.getCoin());
    }
}
