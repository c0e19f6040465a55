/*
 * Drives the hello screen and start menu with simulated clicks and key presses, and checks which
 * scene is active after each. The constructor registers the scenes and loads the hello screen
 * before every test, so each test starts there and clicks Start to reach the start menu.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using UnityScenes = UnityEngine.SceneManagement.SceneManager;

public class StartTests : GameTest
{
    public StartTests()
    {
        Scenes.Register();
        UnityScenes.LoadScene(Scenes.HelloScreen);
        Engine.Step();
    }

    [Fact]
    public void HelloScreenLeadsToTheStartMenuShowingTheBestScore()
    {
        // The score of 42 is stored before the click, so the start menu shown afterwards displays
        // it as "Best Score: 42".
        GamePref.updateScore(42);
        Assert.True(EventSystem.Click(GameObject.Find("Canvas/Start")));
        Engine.Step();

        Assert.Equal("StartScene", UnityScenes.GetActiveScene().name);
        Assert.Equal("Best Score: 42", GameObject.Find("SinglePlayer/Score").GetComponent<Text>().text);
        Assert.True(BackgroundAudioController.i.AudioSource.isPlaying);
    }

    [Fact]
    public void PlayButtonLoadsTheEndlessModeAndEscapeQuits()
    {
        bool quit = false;
        System.Action onQuit = () => quit = true;
        // The handler is attached only around the Escape press, so the flag records only a quit
        // raised during that step. The test then stays in the start menu and clicks Play.
        Application.quitting += onQuit;
        EventSystem.Click(GameObject.Find("Canvas/Start"));
        Engine.Step();
        Input.PressKey(KeyCode.Escape);
        Engine.Step();
        Application.quitting -= onQuit;
        Assert.True(quit);

        EventSystem.Click(GameObject.Find("Canvas/Play"));
        Engine.Step();
        Assert.Equal("PlayingScene", UnityScenes.GetActiveScene().name);
    }
}
