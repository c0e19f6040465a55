/*
 * Builds a two-player match scene from code and checks scoring, respawning and the final title.
 * Each side's death is wired to score a point for the other side. TwoPlayerAutomaticRespawn brings
 * a killed side back, and a 10-second countdown calls gameOver, which fills the game over menu on
 * the separate "Canvas2" root. The constructor loads StartScene, so the first test enters through
 * its TwoPlayers button, while the theory calls GameSceneManager.twoPlayer directly.
 */
using UnityEditor.Events;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using Xunit;
using UnityScenes = UnityEngine.SceneManagement.SceneManager;

public class TwoPlayerTests : GameTest
{
    public TwoPlayerTests()
    {
        Scenes.Register();
        Rig.Stickmen();
        Engine.RegisterScene("TwoPlayer", () =>
        {
            Transform canvas = Scenes.Canvas();
            var match = new GameObject("TwoPlayer").AddComponent<TwoPlayerController>();
            match.barrierPanel = Scenes.Child(canvas, "Barrier");
            match.barrierPanel.gameObject.AddComponent<Animator>();
            match.barrierPanel.gameObject.SetActive(false);
            foreach (string bar in new[] { "ScoreA", "ScoreB" })
                Scenes.Label(Scenes.Child(canvas, bar), "Value", "").transform.parent.gameObject.AddComponent<ScoreBarController>();
            Transform players = Scenes.Child(canvas, "Players");
            // The wiring is crossed: Left's death calls addScoreB and Right's death calls
            // addScoreA, so killing Right raises ScoreA.
            Side(players, "Left", match.addScoreB);
            Side(players, "Right", match.addScoreA);
            players.gameObject.AddComponent<TwoPlayerAutomaticRespawn>();
            var clock = Scenes.Label(canvas, "Clock", "").gameObject.AddComponent<CountdownController>();
            // The first test runs 0.5 + 3.5 + 7 = 11 s and the theory 0.5 + 10 = 10.5 s, so both
            // pass the end of this 10-second countdown.
            clock.duration = 10;
            UnityEventTools.AddPersistentListener(clock.onCountFinish, match.gameOver);
            // The menu sits under its own root "Canvas2", so its paths start there rather than at
            // Canvas.
            Transform menu = Scenes.Child(Scenes.Child(new GameObject("Canvas2", typeof(RectTransform)).transform, "Content"), "GameOverMenu");
            Scenes.Label(menu, "Title", "");
            Transform param = Scenes.Child(menu, "Param");
            foreach (string side in new[] { "LeftPlayer", "RightPlayer" }) Scenes.Label(Scenes.Child(param, side), "value", "");
        });
        UnityScenes.LoadScene("StartScene");
        Engine.Step();
    }

    /// <summary>One side's template: its stickman, drag console and spawn area; its death scores for the other side.</summary>
    static void Side(Transform players, string name, UnityAction<StickmanArcherCharacter> scoreRival)
    {
        // Sets up the side template, not a live player: the spawned copy appears as
        // "<name>(Clone)".
        Transform side = Rig.Player(players, name);
        ((RectTransform)Scenes.Child(side, "GenerateArea")).sizeDelta = new Vector2(300, 400);
        Scenes.Child(side, "StickmanMovePoint");
        UnityEventTools.AddPersistentListener(side.GetComponentInChildren<DragConsoleController>(true).dieEvent, scoreRival);
    }

    static StickmanArcherCharacter Stickman(string side) =>
        GameObject.Find("Canvas/Players/" + side + "(Clone)").GetComponentInChildren<StickmanArcherCharacter>();

    [Fact]
    public void KillsScoreForTheRivalSideWhichRespawnsUntilTheClockEndsTheMatch()
    {
        Assert.True(EventSystem.Click(GameObject.Find("Canvas/TwoPlayers")));
        Engine.Run(0.5f);
        Assert.Equal(2, Object.FindObjectsOfType<StickmanArcherCharacter>().Length);

        // Killing Right scores for Left, so ScoreA shows "1".
        Rig.Hit(Stickman("Right"));
        Assert.Equal("1", Rig.Text("ScoreA/Value"));
        // Within 3.5 s Right has respawned alive and carries a ShieldController.
        Engine.Run(3.5f);
        Assert.True(Stickman("Right").archer.alive);
        Assert.NotNull(Stickman("Right").GetComponentInChildren<ShieldController>());

        // Seven more seconds end the match at 1 to 0, so the title names the left player as the
        // winner.
        Engine.Run(7);
        Assert.Equal("Left player wins!", Rig.Text("Canvas2/Content/GameOverMenu/Title"));
        Assert.Equal("1", Rig.Text("Canvas2/Content/GameOverMenu/Param/LeftPlayer/value"));
        Assert.Equal("0", Rig.Text("Canvas2/Content/GameOverMenu/Param/RightPlayer/value"));
        // After game over a kill no longer scores, so ScoreB stays "0".
        Rig.Hit(Stickman("Left"));
        Assert.Equal("0", Rig.Text("ScoreB/Value"));
        Assert.Empty(Engine.exceptions);
    }

    [Theory]
    [InlineData(0, "Draw!")]
    [InlineData(1, "Right player wins!")]
    public void TitleNamesTheDrawOrTheRightSide(int leftDeaths, string title)
    {
        GameSceneManager.twoPlayer();
        Engine.Run(0.5f);
        for (int i = 0; i < leftDeaths; i++) Rig.Hit(Stickman("Left"));
        Engine.Run(10);
        Assert.Equal(title, Rig.Text("Canvas2/Content/GameOverMenu/Title"));
    }
}
