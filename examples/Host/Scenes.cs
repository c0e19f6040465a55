// The engine's part for the first scenes: what the hello screen and "StartScene" hold (the objects
// their controllers look up, buttons wired to the controllers' methods as the scene wires them) and
// the prefabs they load (the start menu opens the daily reward and rate-me popups). Scenes and
// prefabs are engine assets; this builds them in code.
using System;
using System.Linq;
using System.Reflection;
using UnityEditor.Events;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Program.Main calls Register before it loads HelloScreen, so every scene builder and prefab below
/// is registered by the time the first scene loads.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// The same name registers the hello scene and is what Program loads first.
    /// </summary>
    public const string HelloScreen = "HelloScreen";

    public static void Register()
    {
        Engine.Prefab("Background Music", BackgroundMusic);
        // Both popups get their public fields filled from children named after them; only Daily
        // Reward needs extra setup after that.
        Popup<DailyRewardController>("Daily Reward", DailyReward);
        Popup<RateMeController>("Rate Me");
        Engine.RegisterScene(HelloScreen, () =>
        {
            // The controller sits on its own object; the Start button under the root Canvas, at
            // path Canvas/Start, calls its StartGame.
            var hello = new GameObject("HelloScreen").AddComponent<HelloScreenController>();
            Button(Canvas(), "Start", hello.StartGame);
        });
        Engine.RegisterScene("StartScene", () =>
        {
            var start = new GameObject("StartSceneController").AddComponent<StartSceneController>();
            Transform canvas = Canvas();
            // The Score label sits one level deeper, under SinglePlayer, so its path is
            // Canvas/SinglePlayer/Score.
            Label(Child(canvas, "SinglePlayer"), "Score", "");
            // The controller's methods are passed as click handlers, so clicking Canvas/Play calls
            // start.playButton.
            Button(canvas, "Play", start.playButton);
            Button(canvas, "TwoPlayers", start.twoPlayerButton);
            Button(canvas, "Shop", start.shopCoinButton);
            Button(canvas, "Rate", start.rateButton);
            Button(canvas, "MoreGames", start.moreGameButton);
            Button(canvas, "Spin", start.spinButton);
            // No listener is added here; the click behaviour comes from the SoundButtonController
            // added to the button.
            Button(canvas, "Sound", null).gameObject.AddComponent<SoundButtonController>();
            Label(canvas, "Coins", "").gameObject.AddComponent<CoinViewController>();
        });
    }

    /// <summary>
    /// One object gets three audio sources, loud and silent clips from Resources, and one-second
    /// linear volume ramps up and down.
    /// </summary>
    static void BackgroundMusic(GameObject go)
    {
        var music = go.AddComponent<BackgroundAudioController>();
        music.DefaultAudioSource = go.AddComponent<AudioSource>();
        music.AudioSource = go.AddComponent<AudioSource>();
        music.SilentAudioSource = go.AddComponent<AudioSource>();
        music.LoudAudioClip = new[] { Resources.Load<AudioClip>("music") };
        music.SilentAudioClip = new[] { Resources.Load<AudioClip>("music silent") };
        music.VolumeUpDuration = music.VolumeDownDuration = 1;
        music.VolumeUpCurve = music.VolumeDownCurve = AnimationCurve.Linear(0, 0, 1, 1);
    }

    /// <summary>
    /// This runs after Popup has filled the fields, so collectButton and freeCollectButton are
    /// already child transforms that Wire turns into buttons.
    /// </summary>
    static void DailyReward(DailyRewardController d)
    {
        Wire(d.collectButton, d.CollectButton);
        Wire(d.freeCollectButton, d.FreeCollectButton);
        Label(d.collectButton, "Text", "Collect");
        Label(d.freeCollectButton, "Text", "Collect the next day's reward (video)");
        // Seven items: for i = 0 the child is "Day0" and its labels read "Day 1" and "Day 1 ✓".
        d.items = Enumerable.Range(0, 7).Select(i =>
        {
            var item = Child(d.transform, "Day" + i).gameObject.AddComponent<DailyRewardItemController>();
            item.dayText = Label(item.transform, "Day", "Day " + (i + 1)).transform;
            item.tick = Label(item.transform, "Tick", "Day " + (i + 1) + " ✓").transform;
            return item;
        }).ToArray();
    }

    /// <summary>A popup prefab: T beside a Popup and an Animator; T's Popup, Transform, Text, Text[],
    /// Image and InputField fields get children named after them.</summary>
    public static void Popup<T>(string path, Action<T> more = null) where T : Component => Engine.Prefab(path, go =>
    {
        go.AddComponent<RectTransform>();
        go.AddComponent<Animator>();
        Popup popup = go.AddComponent<Popup>();
        T view = go.AddComponent<T>();
        foreach (FieldInfo f in typeof(T).GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            object value = f.FieldType == typeof(Popup) ? popup
                : f.FieldType == typeof(Transform) ? Child(go.transform, f.Name)
                : f.FieldType == typeof(Text) ? Label(go.transform, f.Name, "")
                : f.FieldType == typeof(Text[]) ? new[] { Label(go.transform, f.Name, "") }
                : f.FieldType == typeof(Image) ? Child(go.transform, f.Name).gameObject.AddComponent<Image>()
                : f.FieldType == typeof(InputField) ? Child(go.transform, f.Name).gameObject.AddComponent<InputField>()
                : null;
            if (value != null) f.SetValue(view, value);
        }
        // This runs last, so the extra setup can use the children and fields set above.
        more?.Invoke(view);
    });

    /// <summary>Makes t a button calling action, wired as the scene wires it.</summary>
    public static void Wire(Transform t, UnityAction action)
    {
        t.gameObject.AddComponent<Image>();
        // The listener is stored in the event's persistent list, as a scene saved in the editor
        // stores it.
        UnityEventTools.AddPersistentListener(t.gameObject.AddComponent<Button>().onClick, action);
    }

    public static Transform Canvas()
    {
        // The canvas has no parent, so "Canvas" starts every path that Program's click command
        // looks up.
        var canvas = new GameObject("Canvas", typeof(RectTransform)).AddComponent<Canvas>();
        return canvas.transform;
    }

    public static Transform Child(Transform parent, string name)
    {
        var go = new GameObject(name, typeof(RectTransform));
        // Passing false keeps the child's local position, so it is not moved to hold its old world
        // place.
        go.transform.SetParent(parent, false);
        return go.transform;
    }

    public static Text Label(Transform parent, string name, string text)
    {
        var label = Child(parent, name).gameObject.AddComponent<Text>();
        label.text = text;
        return label;
    }

    public static Button Button(Transform parent, string name, UnityAction onClick)
    {
        Transform t = Child(parent, name);
        t.gameObject.AddComponent<Image>();
        var button = t.gameObject.AddComponent<Button>();
        // Each button shows its own name through a "Text" child; for example, Canvas/Play/Text
        // reads "Play".
        Label(t, "Text", name);
        // With a null onClick the button is left with no listener.
        if (onClick != null) UnityEventTools.AddPersistentListener(button.onClick, onClick);
        return button;
    }
}
