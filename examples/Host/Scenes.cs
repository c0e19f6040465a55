// The engine's part for the first scenes: what the hello screen and "StartScene" hold (the objects
// their controllers look up, buttons wired to the controllers' methods as the scene wires them) and
// the prefabs they load. Scenes and prefabs are engine assets; this builds them in code.
using UnityEditor.Events;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static class Scenes
{
    public const string HelloScreen = "HelloScreen";

    public static void Register()
    {
        Engine.Prefab("Background Music", BackgroundMusic);
        Engine.RegisterScene(HelloScreen, () =>
        {
            var hello = new GameObject("HelloScreen").AddComponent<HelloScreenController>();
            Button(Canvas(), "Start", hello.StartGame);
        });
        Engine.RegisterScene("StartScene", () =>
        {
            var start = new GameObject("StartSceneController").AddComponent<StartSceneController>();
            Transform canvas = Canvas();
            Label(Child(canvas, "SinglePlayer"), "Score", "");
            Button(canvas, "Play", start.playButton);
            Button(canvas, "TwoPlayers", start.twoPlayerButton);
            Button(canvas, "Shop", start.shopCoinButton);
            Button(canvas, "Rate", start.rateButton);
            Button(canvas, "MoreGames", start.moreGameButton);
            Button(canvas, "Spin", start.spinButton);
            Button(canvas, "Sound", null).gameObject.AddComponent<SoundButtonController>();
            Label(canvas, "Coins", "").gameObject.AddComponent<CoinViewController>();
        });
    }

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

    public static Transform Canvas()
    {
        var canvas = new GameObject("Canvas", typeof(RectTransform)).AddComponent<Canvas>();
        return canvas.transform;
    }

    public static Transform Child(Transform parent, string name)
    {
        var go = new GameObject(name, typeof(RectTransform));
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
        Label(t, "Text", name);
        if (onClick != null) UnityEventTools.AddPersistentListener(button.onClick, onClick);
        return button;
    }
}
