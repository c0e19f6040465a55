/*
 * The game-over panel shows the level number and the kills out of the level's bots. Both buttons
 * call the timed interstitial helper before going to the menu or replaying the level.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelPlayingGameOverController : MonoBehaviour
{
    public Text LevelName;
    public Text KillText;

    public void Init(Param param)
    {
        StageList.Level level = LevelPlayingSceneController.Level;
        // Index counts from zero, so index 0 shows "Level 1".
        LevelName.text = "Level " + (level.Index + 1);
        KillText.text = LevelPlayingSceneController.i.Score.KilledStickman + "/" + level.NumberOfBot;
    }

    public void HomeButton()
    {
        GlobalFunction.TimelyShowInterstitialAds();
        GameSceneManager.startMenu();
    }

    public void RetryButton()
    {
        GlobalFunction.TimelyShowInterstitialAds();
        GameSceneManager.LevelPlaying();
    }

    /// <summary>
    /// Param carries nothing, and Init does not read it.
    /// </summary>
    public class Param
    {
        public Param()
        {
        }
    }
}
