/*
 * Runs a local two-player match. Hits credited to side A or B raise that side's score (2 for a
 * headshot, 1 otherwise) and its score bar, and one-shot timers turn on the barrier, set the
 * archers moving and rotate the barrier. gameOver fills in and shows the result menu, and storing
 * that menu also stops any further scoring.
 */
using UnityEngine;

public class TwoPlayerController : MonoBehaviour {
    private int scoreA, atomScoreA;
    private int scoreB, atomScoreB;
    private int bestscore;

    private ScoreBarInterface scoreBarA, scoreBarB;
    public Transform barrierPanel;

    void Awake() {
        bestscore = GamePref.getScore();
        // Sets the shared playing flag on PlayingSceneController, which gameOver clears again.
        PlayingSceneController.playing = true;
        BackgroundAudioController.i.EnableSound(false);
        ShopArmorList.UpdateWeaponTrial();
    }

    // Use this for initialization
    void Start() {
        GlobalFunction.PushEvent("Start TwoPlayer");
        scoreBarA = GameObject.Find("ScoreA").GetComponent<ScoreBarInterface>();
        scoreBarB = GameObject.Find("ScoreB").GetComponent<ScoreBarInterface>();
        scoreBarA.initValue(0);
        scoreBarB.initValue(0);
        // One-shot timers, not repeating ones: the barrier appears at 60 s, the archers start
        // moving at 90 s and the barrier rotates at 120 s.
        Invoke("activeBarrier", 60);
        Invoke("rotateBarrier", 120);
        Invoke("playerMove", 90);
        StartCoroutine(FuncGO.delayCoroutine(() => {
            BackgroundAudioController.i.PlayReady();
        }, BackgroundAudioController.i.TingSoundDelay));
    }

    public void addScoreA(StickmanArcherCharacter archer) {
        // gameOverMenu is assigned only in gameOver, so hits after the match ends are dropped.
        if(gameOverMenu != null) return;
        atomScoreA++;

        scoreA += archer.lastHitHeadshot ? 2 : 1;
        scoreBarA.addScore(archer.lastHitHeadshot ? 2 : 1);
        updateMaxScore(scoreA);
    }

    public void addScoreB(StickmanArcherCharacter archer) {
        if(gameOverMenu != null) return;
        atomScoreB++;

        scoreB += archer.lastHitHeadshot ? 2 : 1;
        scoreBarB.addScore(archer.lastHitHeadshot ? 2 : 1);
        updateMaxScore(scoreB);
    }

    /// <summary>
    /// maxScore keeps the highest score either side has reached.
    /// </summary>
    void updateMaxScore(int score) {
        if(maxScore >= score) {
            return;
        }
        maxScore = score;
    }

    public void playerMove() {
        FindObjectOfType<TwoPlayerAutomaticRespawn>().setStickmanMove();
    }

    public void activeBarrier() {
        barrierPanel.gameObject.SetActive(true);
    }

    public void rotateBarrier() {
        barrierPanel.GetComponent<Animator>().SetBool("Rotate", true);
    }

    /// <summary>
    /// Both exits call GlobalFunction.TimelyShowInterstitialAdsForce before changing scene.
    /// </summary>
    public void toStartMenu() {
        GlobalFunction.TimelyShowInterstitialAdsForce();
        GameSceneManager.startMenu();
    }

    public void resetGame() {
        GlobalFunction.TimelyShowInterstitialAdsForce();
        GameSceneManager.twoPlayer();
    }

    private int maxScore = 0;
    private Transform gameOverMenu;

    public void gameOver() {
        GlobalFunction.PushEvent("Finish Twoplayer " + scoreA + "_" + scoreB);
        PlayingSceneController.playing = false;
        gameOverMenu = GameObject.Find("Canvas2/Content/GameOverMenu").transform;
        var titleText = gameOverMenu.Find("Title").GetComponent<UnityEngine.UI.Text>();
        var rightPlayer = gameOverMenu.Find("Param/RightPlayer");
        var leftPlayer = gameOverMenu.Find("Param/LeftPlayer");
        rightPlayer.Find("value").GetComponent<UnityEngine.UI.Text>().text = scoreB.ToString();
        leftPlayer.Find("value").GetComponent<UnityEngine.UI.Text>().text = scoreA.ToString();
        // When the left player leads, the right panel moves to the last sibling position in its
        // layout.
        if(scoreA > scoreB) {
            rightPlayer.SetAsLastSibling();
        }
        // Equal scores give the draw title; otherwise the higher side's title is shown.
        if(scoreA == scoreB) {
            titleText.text = GameLanguage.getText("TPGameOverDrawMatchTitle");
        }
        else if(scoreA > scoreB) {
            titleText.text = GameLanguage.getText("TPGameOverLeftWinTitle");
        }
        else titleText.text = GameLanguage.getText("TPGameOverRightWinTitle");

        gameOverMenu.gameObject.SetActive(true);
    }

    public void shareButton() {
        ShareFunction.ShareImage();
    }
}
