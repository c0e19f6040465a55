/*
 * Runs one level. It applies the static Level's settings to the bot generator, turns each enemy
 * death into score, and chooses between revive, win and lose. Awake subscribes to the generators'
 * events before any Start runs, so BotGenerator's OnInitializedStickman call already reaches the
 * level settings. The playing flag gates scoring and both end screens, so only the first result
 * shows, and it is cleared while a revive is pending. Outside the guide, one revive is allowed per
 * level, either automatic or through the save-me menu.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LevelPlayingSceneController : MonoBehaviour
{
    /// <summary>
    /// Set before the scene loads. If unset, it falls back to the first level.
    /// </summary>
    public static StageList.Level Level;

    public LevelPlayingScoreManager Score;
    private ScoreBarInterface scoreBar;

    public Text LevelName;
    public LevelPlayingLifetimeViewController LifeTimeUI;

    public LevelPlayingScenePlayerGenerator PlayerGenerator;
    public LevelPlayingSceneBotGenerator BotGenerator;

    

    public SaveMeMenuController saveMeMenu;

    public LevelPlayingGameOverController GameOverUI;
    public LevelPlayingGameWinController GameWinUI;

    /// <summary>
    /// Number of revives already used. Only the first death takes the revive path.
    /// </summary>
    int SaveMeCount = 0;

    [NonSerialized]
    public bool playing = false;

    [NonSerialized]
    public int collectedCoin = 0;
    public Action onScoreChange = () => { };

    public static LevelPlayingSceneController i;
    public ItemPanelController ItemPanel;

    void Awake()
    {
        i = this;

        if (Level == null)
            Level = StageList.levels[0];

        // Time.timeScale is global and stays as it was after a scene load. The end screens set it
        // to 0, so it is reset here.
        Time.timeScale = 1f;
        BackgroundAudioController.i.EnableSound(false);

        LevelName.text = "Level " + (Level.Index + 1);
        PlayerGenerator.onPlayerDie += (stickman) => {
            onPlayerDie();
        };
        // Each new archer's shots and arrow hits are counted for the win screen's hit rate.
        PlayerGenerator.onPlayerChange += (stickman) => {
            stickman.archer.OnArrowShoot.AddListener(() => Score.ShotArrow++);
            stickman.archer.onArrowHit.AddListener((damage, arrow, coll) => Score.HitArrow++);
        };
    

        //Generate stickman
        BotGenerator.MaximumStickman = Level.NumberOfBot;
        // Every enemy death, including deaths from the clone spawners, goes through addScore.
        BotGenerator.OnAStickmanDie.AddListener((archer) => {
            addScore(archer.stickman);
        });
        
        if (Level.StickmanScoreRange != null)
        {
            // All Awake calls finish before any Start, so this subscription is in place before
            // BotGenerator.Start invokes it.
            BotGenerator.OnInitializedStickman += () => {
                BotGenerator.isTwoStickman = Level.isTwoStickman;
                BotGenerator.mainAutomatic.isMove = Level.isMove;
                BotGenerator.AutomaticStickmanSide.isMove = Level.isMove;
                BotGenerator.AutomaticStickmanCenter.isMove = Level.isMove;

                BotGenerator.mainAutomatic.StickmanScoreRange = Level.StickmanScoreRange;
                BotGenerator.AutomaticStickmanSide.StickmanScoreRange = Level.StickmanScoreRange;
                BotGenerator.AutomaticStickmanCenter.StickmanScoreRange = Level.StickmanScoreRange;
            };
        }
    }
    // Start is called before the first frame update
    void Start()
    {
        GlobalFunction.PushEvent("Start Level " + (Level.Index + 1));
        GlobalFunction.PushEvent("Start Level " + WeaponPref.getCurrentActiveWeapon().resourceName);

        scoreBar = FindObjectOfType<ScoreBarController>();
        scoreBar.initValue(Score.Score);

        playing = true;

        StartCoroutine(FuncGO.delayCoroutine(() => {
            BackgroundAudioController.i.PlayTing();
        }, BackgroundAudioController.i.TingSoundDelay));
    }

    /// <summary>
    /// Example: a headshot kill adds 2 to Score and to the bar, and 1 to both KilledStickman and
    /// HeadShot. The kill count becomes each spawner's Difficulity. The level is won 1.5 seconds
    /// after kills reach NumberOfBot.
    /// </summary>
    public void addScore (StickmanArcherCharacter archer)
    {
        if (playing == false)
            return;
        
        
        Score.KilledStickman ++;
        Score.Score += archer.lastHitHeadshot ? 2 : 1;
        scoreBar.addScore(archer.lastHitHeadshot ? 2 : 1);
        if (archer.lastHitHeadshot )
            Score.HeadShot ++;
        Score.MaxKillStreak = Mathf.Max(Score.MaxKillStreak, ++Score.CurrentKillStreak);
        onScoreChange();
        BotGenerator.mainAutomatic.Difficulity = Score.KilledStickman;
        BotGenerator.AutomaticStickmanCenter.Difficulity = Score.KilledStickman;
        BotGenerator.AutomaticStickmanSide.Difficulity = Score.KilledStickman;
        LifeTimeUI.UpdateView();
    

        if (Score.KilledStickman >= Level.NumberOfBot)
        {
            gameWin(1.5f);
        }
    }
    public void onPlayerDie ()
    {
        Score.CurrentKillStreak = 0;
        // During the guide the player is respawned after 2.5 seconds, and no revive is used up.
        if (GamePlayGuideController.inGuide)
        {
            
            StartCoroutine(delayCoroutine(() => {
                PlayerGenerator.generatePlayer();
            }, 2.5f));
        }
        else if (SaveMeCount == 0)
        {
            playing = false;

            // With diamond revive on, the player returns automatically after two seconds and the
            // menu never shows.
            if (GamePref.isDiamondRevive.value)
            {
                StartCoroutine(FuncGO.delayCoroutineRealtime(() =>
                {
                    playing = true;
                    PlayerGenerator.generatePlayer();
                }, 2));
            }
            else
            {
                StartCoroutine(showSaveMeMenu(1.5f));
            }

            SaveMeCount++;
        }
        else
        {
            gameOver(1.5f);
        }
    }

    IEnumerator delayCoroutine(Action action, float delay)
    {
        yield return new WaitForSeconds(delay);
        action();
    }

    /// <summary>
    /// Set while the save-me menu is open. A purchase clears it, so a later close does not end the
    /// game.
    /// </summary>
    bool startSaveMeMenu;
    IEnumerator showSaveMeMenu(float time)
    {
        
        yield return new WaitForSeconds(time);
        startSaveMeMenu = true;
        saveMeMenu.gameObject.SetActive(true);
        saveMeMenu.startUI();
        saveMeMenu.onBuyComplete = new UnityEngine.Events.UnityEvent();
        saveMeMenu.onClose = new UnityEngine.Events.UnityEvent();
        saveMeMenu.onBuyComplete.AddListener(() => {

            startSaveMeMenu = false;
            playing = true;

            PlayerGenerator.generatePlayer();
        });
        saveMeMenu.onClose.AddListener(() => {
            if (startSaveMeMenu)
            {
                // playing is set back to true first, because gameOver returns immediately when not
                // playing.
                playing = true;
                gameOver();
            }
        });
    }


    #region UI function
    public void toStartMenu()
    {
        GlobalFunction.TimelyShowInterstitialAdsForce();
        GameSceneManager.startMenu();
    }
    public void resetGame ()
    {
        GlobalFunction.TimelyShowInterstitialAdsForce();
        GameSceneManager.resetCurrentScene();
    }
    void gameWin(float Delay = 0)
    {
        // The first call wins. Later calls to gameWin or gameOver return here.
        if (!playing)
            return;
        playing = false;

        StartCoroutine(FuncGO.delayCoroutineRealtime(() =>
        {
            // Freezes gameplay behind the end screen. Awake resets this on the next load.
            Time.timeScale = 0;
            GameWinUI.Init(new LevelPlayingGameWinController.Param
            {
               
            });
            GameWinUI.gameObject.SetActive(true);
        }, Delay));
    }
    void gameOver(float delay = 0)
    {
        if (!playing)
            return;
        playing = false;

        StartCoroutine(FuncGO.delayCoroutineRealtime(() =>
        {
            GlobalFunction.TimelyShowInterstitialAdsForce();
            Time.timeScale = 0;
            GameOverUI.Init(new LevelPlayingGameOverController.Param
            {

            });
            GameOverUI.gameObject.SetActive(true);
        }, delay));

    }
    #endregion


    public void shareButton()
    {
        GlobalFunction.onePlayerShareScore();
    }
}
