/*
 * Shows the level-complete screen and pays out its rewards. Init reads the finished run's stats
 * and the level's stored best score from LevelPlayingSceneController and fills in the medal, score
 * and stat texts. It then grants XP only for a better medal than before, and coins on every
 * positive score. It also unlocks the next level and logs an event. Init must run after the run's
 * score is final. The button handlers then leave for the menu, a replay or the next level.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class LevelPlayingGameWinController : MonoBehaviour {

    public Image MedalImage;
    public Text MedalName;
	public Text ScoreText;
	public Text BestScoreText;
	public Text HeadshotText;
	public Text KillText;
    public Text KillStreakText;
	public Text HitRateText;
	public Text CoinText;
    public Text EXPText;

	public RectTransform ParamTransform;
	public RectTransform BottomButtonTransform;
	public RectTransform CoinTransform;
	public RectTransform EXPTransform;

	public GameWinLevelUpController LevelUp;

	AudioSource audioSource;

	/// <summary>
	/// Adds its own AudioSource at runtime and plays the "win" clip loaded from Resources once.
	/// </summary>
	void Start () {
		audioSource = gameObject.AddComponent<AudioSource> ();
		audioSource.volume = 1f;
		audioSource.PlayOneShot(Resources.Load<AudioClip>("win"));
	}

	public void Init(Param param){
		StageList.Level level = LevelPlayingSceneController.Level;
		int BestScore = level.Score.value;
		int Score = LevelPlayingSceneController.i.Score.Score;
		GameMedal.LevelMedal Medal = level.getMedal (Score);

		int killed = LevelPlayingSceneController.i.Score.KilledStickman;
        int killStreak = LevelPlayingSceneController.i.Score.MaxKillStreak;
		int headShot = LevelPlayingSceneController.i.Score.HeadShot;
		// Percentage of shot arrows that hit, rounded, e.g. 7 hits of 10 shots gives 70.
		int hitrate = Mathf.RoundToInt ((float)LevelPlayingSceneController.i.Score.HitArrow / LevelPlayingSceneController.i.Score.ShotArrow * 100);
		// Coins are twice the score, e.g. 150 points gives 300 coins before any medal bonus.
		int reward = Score * 2;
		int medalBonus = 0;

		string color = GameMedal.GetMedalColor (Medal);
		MedalName.text = "<color=#" + color + ">" + GameMedal.GetMedalName (Medal) + "</color>";
		MedalImage.sprite = GameMedal.GetMedalImage (Medal);

        KillText.text = killed.ToString();
        KillStreakText.text = killStreak.ToString();
        // Headshot share of kills, e.g. 3 headshots in 4 kills shows "3 (75%)".
        HeadshotText.text = headShot.ToString() + " (" + Mathf.RoundToInt((float)headShot / killed * 100) + "%)";
		HitRateText.text = hitrate + "%";

		// The stored best is overwritten only on a strictly higher score. BestScore keeps the old
		// value for the medal comparison below.
		if (Score > BestScore) {
			level.Score.value = Score;
		}

		ScoreText.text = Score.ToString ();
		BestScoreText.text = level.Score.value.ToString ();

		// Medal from the previous best, not the new one, so the bonus and XP below reward only
		// improvement.
		GameMedal.LevelMedal bestLevelMedal = level.getMedal (BestScore);

		if (bestLevelMedal == GameMedal.LevelMedal.None) {
			medalBonus = 200;
		}

		// XP is the gap in medal reward between this run and the previous best, never negative.
		// For example, a 50 EXP medal against a former 30 EXP medal gives 20.
		int rewardXP = Mathf.Max (GameMedal.GetRewardEXP (Medal) - GameMedal.GetRewardEXP (bestLevelMedal), 0);

		if (rewardXP > 0) {
			EXPText.text = "+" + rewardXP + " EXP";

			// Progress within the level is sampled before and after adding XP so the level-up view
			// can animate between them, possibly across a level change.
			UserLevelList.Level OldLevel = UserLevelList.GetLevel ();
			int OldLevelEXP = OldLevel.GetLevelEXP ();
			float OldProgress = (float)OldLevelEXP / OldLevel.ToNextEXP;

			UserLevelList.EXP.value += rewardXP;

			UserLevelList.Level NewLevel = UserLevelList.GetLevel ();
			int NewLevelEXP = NewLevel.GetLevelEXP ();
			float NewProgress = (float)NewLevelEXP / NewLevel.ToNextEXP;

			LevelUp.Animate (OldProgress, NewProgress, OldLevel.Index + 1, NewLevel.Index + 1);
		}
		else{
			// With no XP the EXP row and level-up view are hidden, and the other blocks are moved
			// to fixed positions.
			EXPTransform.gameObject.SetActive(false);
			LevelUp.gameObject.SetActive(false);
			ParamTransform.anchoredPosition = new Vector2 (0, -9.5f);
			CoinTransform.anchoredPosition = new Vector2 (0, -130.43f);
			BottomButtonTransform.anchoredPosition = new Vector2 (0, -262.27f);
		}

		// The 200 medal bonus is added only inside this branch, so it is paid together with a
		// positive score reward.
		if (reward > 0) {
			CoinText.text = (reward + medalBonus).ToString();
			GamePref.addCoin (reward + medalBonus);
			CoinViewController.UpdateUIAll (0.0f, 0.6f);
		} 
		else {
			CoinTransform.gameObject.SetActive(false);
		}

		// A next level whose stored score is -2 is changed to -1 and becomes the last played
		// level.
		StageList.Level nextLevel = LevelPlayingSceneController.Level.GetLevel (1);
		if (nextLevel != null && nextLevel.Score.value == -2) {
			nextLevel.Score.value = -1;
			StageList.LastPlayLevel.value = nextLevel.Index;
		}

		GlobalFunction.PushEvent ("Win Level " + (level.Index + 1) + "_" + Score + "_" + Medal);
	}

	public void HomeButton(){
		GlobalFunction.TimelyShowInterstitialAds();
		GameSceneManager.startMenu ();
	}

	public void RetryButton(){
		GlobalFunction.TimelyShowInterstitialAds();
		GameSceneManager.LevelPlaying ();
	}

	public void NextLevelButton(){
		// Plays the level returned by GetLevel(1) by setting it as the static current level before
		// reloading the playing scene. Without such a level it returns to the menu.
		StageList.Level nextLevel = LevelPlayingSceneController.Level.GetLevel (1);
		if (nextLevel != null) {
			LevelPlayingSceneController.Level = nextLevel;
			GameSceneManager.LevelPlaying ();
		} 
		else {
			GameSceneManager.startMenu ();
		}
	}

	public void ShareButton(){
		ShareFunction.ShareImage ();
	}

	public class Param{
		public Param(){
		}

	}
}
