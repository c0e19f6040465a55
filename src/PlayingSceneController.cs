/*
 * Runs one endless round: it spawns the player archer, counts kills into a score that raises enemy
 * difficulty, and schedules barriers and reward items. When the player dies it chooses between a
 * revive and game over. Awake publishes the shared static instance and resets the static enemy
 * shooting settings. Start builds the center and side enemy spawners and wires their die events.
 * addScore is where every kill arrives. The static playing flag gates scoring and game over:
 * onPlayerDie clears it while a revive is pending, and the revive or close callbacks set it again
 * before calling generatePlayer or gameOver.
 */
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class PlayingSceneController : MonoBehaviour {
    /// <summary>
    /// score adds 2 for a headshot and 1 otherwise. atomscore counts each kill once and drives
    /// difficulty, barriers and reward points.
    /// </summary>
    [System.NonSerialized]
    public int score, atomscore, bestscore;

    private ScoreBarInterface scoreBar;
    public BarrierVerticalController BarrierVertical;
    public BarrierRotateController BarrierRotate;
    public Transform playerPrefab;
    public SaveMeMenuController saveMeMenu;
    [System.NonSerialized]
    public StickmanArcherCharacter player;
	public PlayerPowerController PlayerPower;
    /// <summary>
    /// Counts revive offers already used. The first normal death offers a revive and every later
    /// one ends the game.
    /// </summary>
    private int SaveMeCount = 0;
    /// <summary>
    /// Static, so other scripts can read it. While false, addScore ignores kills and gameOver does
    /// nothing.
    /// </summary>
    public static bool playing = false;
    [System.NonSerialized]
    public int collectedCoin = 0;
    /// <summary>
    /// Set in Awake, so it points to the most recently awakened controller.
    /// </summary>
    public static PlayingSceneController i;
    [System.NonSerialized]
    public Transform playingStickman;
    public ItemSpawnController videoRewardSpawner;
    public ItemPanelController ItemPanel;
    public PauseMenuController PauseMenu;
    public System.Action onScoreChange = () => {};
	/// <summary>
	/// Seconds left before a death may switch to the paired center/side spawners. Update lowers it
	/// every frame and it can go below zero.
	/// </summary>
	private float TwoStickanGeneratePeriod;
	/// <summary>
	/// BarrierShowCount is the number of kills left while a barrier is up. ScoreShowCount is the
	/// number of kills until the next barrier.
	/// </summary>
	private int BarrierShowCount = 0, ScoreShowCount = 0;
	private BarrierRotateController BarrierRotateActioning;
	private BarrierVerticalController BarrierVerticalActioning;
	/// <summary>
	/// Filled once, lazily, by rewardScorePoints.
	/// </summary>
	private int[] _rewardScorePoints = null;
	[System.NonSerialized]
	public bool playerAlive = false;
    /// <summary>
    /// The first spawned archer gets no shield; every replacement after a death does.
    /// </summary>
    private bool firstPlayer = true;
    /// <summary>
    /// True from opening the revive menu until a buy, so onClose only ends the game if no buy
    /// happened.
    /// </summary>
    private bool startSaveMeMenu = false;
    public GameOverMenuController gameOverMenu;
    public AutomaticSpawnController mainAutomatic;
    [System.NonSerialized]
    public AutomaticSpawnController AutomaticStickmanCenter;
	[System.NonSerialized]
	public AutomaticSpawnController AutomaticStickmanSide;

	/// <summary>
	/// -1 means no trial weapon; otherwise it is an index into WeaponPref.weapons.
	/// </summary>
	[System.NonSerialized]
	public int TrialWeapon = -1;

	public System.Action onPrePlayerChange = () => { };
	public System.Action onPlayerChange = () => { };

    void Awake() {
        i = this;
		// The trial choice is consumed here, so the next scene load plays normally unless a new
		// trial is set.
		if(WeaponPref.TrialWeapon >= 0){
			TrialWeapon = WeaponPref.TrialWeapon;
			WeaponPref.TrialWeapon = -1;
		}

		bestscore = GamePref.getScore();
		// These values are static and survive scene loads, so they are reset here to undo
		// addScore's raises from a previous round.
		AutomaticStickmanController.perfectShotCountMin = 3;
		AutomaticStickmanController.perfectShotCountMax = 6;
		AutomaticStickmanController.shootDelay = 4.5f;

		BackgroundAudioController.i.EnableSound(false);

		ShopArmorList.UpdateWeaponTrial();
    }
    /// <summary>
    /// Sets playerAlive and playing even when it returns early because a living archer already
    /// exists.
    /// </summary>
    void generatePlayer() {
        playerAlive = true;
        playing = true;
        if (player != null && player.archer != null && player.archer.alive) return;
        onPrePlayerChange();
        // The clone takes the template's sibling index so it draws in the same UI order as the
        // template.
        Transform newPlayer = Instantiate(playerPrefab, playerPrefab.parent, false);
        newPlayer.SetSiblingIndex(playerPrefab.GetSiblingIndex());
        StickmanUpdater newStickmanUpdater = newPlayer.GetComponentInChildren<StickmanUpdater>(true);
		newStickmanUpdater.stickmanName = (TrialWeapon >= 0) ? WeaponPref.weapons[TrialWeapon].resourceName : WeaponPref.getCurrentActiveWeapon().resourceName;
        newPlayer.GetComponentInChildren<DragConsoleController>(true).onDie.AddListener(onPlayerDie);
        // The old archer is destroyed only after the new one has initialized. Dead stickmen on the
        // StickmanA layer are cleared at the same time.
        newStickmanUpdater.onInitialized.AddListener((StickmanUpdater stickmanUpdater) => {
            if (player != null) {
                Destroy(player.transform.parent.parent.gameObject);
                foreach (StickmanArcherController stickman in FindObjectsOfType<StickmanArcherController>()) {
                    if (!stickman.alive && stickman.gameObject.layer == LayerMask.NameToLayer("StickmanA"))Destroy(stickman.gameObject);
                }
            }
            player = newStickmanUpdater.stickman;
            // Only replacements after a death are shielded, via the coroutine below.
            if (!firstPlayer) StartCoroutine(addShield(newStickmanUpdater.stickman));
            firstPlayer = false;
            onPlayerChange();
        });
        newPlayer.gameObject.SetActive(true);
        playingStickman = newPlayer;
    }

    /// <summary>
    /// Applies the same 5-unit shield four times, each about 0.1 s plus an end-of-frame wait apart.
    /// </summary>
    private IEnumerator addShield(StickmanArcherCharacter archer) {
        archer.addShield(true, true, 5);
        yield return new WaitForSeconds(0.1f);
        yield return new WaitForEndOfFrame();
        archer.addShield(true, true, 5);
        yield return new WaitForSeconds(0.1f);
        yield return new WaitForEndOfFrame();
        archer.addShield(true, true, 5);
        yield return new WaitForSeconds(0.1f);
        yield return new WaitForEndOfFrame();
        archer.addShield(true, true, 5);
    }

    // Use this for initialization
    void Start () {
		// The analytics event name tells trial runs apart from normal runs.
		if (TrialWeapon < 0){
			GlobalFunction.PushEvent("Start Endless " + WeaponPref.getCurrentActiveWeapon().resourceName);
		}else{
			GlobalFunction.PushEvent("Start Try Endless " + WeaponPref.weapons[TrialWeapon].resourceName);
		}
		
		scoreBar = FindObjectOfType<ScoreBarController>();
        scoreBar.initValue(score);
        playing = true;
        // Player creation is deferred to the end of the frame.
        StartCoroutine(SybeViaFunc.endFrameCoroutine(() => {
            generatePlayer();
        }));
        
        // Must run before the die listener is added, because the listener uses
        // AutomaticStickmanCenter and AutomaticStickmanSide.
        InitializeStickman();
        // Picks a random curve point inside the period range. For example, with range (20, 40) and
        // a curve result of 0.5, the period is 30 s.
        TwoStickanGeneratePeriod = Mathf.Lerp(mainAutomatic.TwoStickmanPeriodRange.x, mainAutomatic.TwoStickmanPeriodRange.y, mainAutomatic.TwoStickanPeriodCurve.Evaluate(Random.Range(0f, 1f)));
		mainAutomatic.onAStickmanDie.AddListener((StickmanUpdater archer) => {
			// Until the period runs out, a main-spawner death does nothing here.
			if(TwoStickanGeneratePeriod <= 0)
			{
				TwoStickanGeneratePeriod = Mathf.Lerp(mainAutomatic.TwoStickmanPeriodRange.x, mainAutomatic.TwoStickmanPeriodRange.y, mainAutomatic.TwoStickanPeriodCurve.Evaluate(Random.Range(0f, 1f)));
				mainAutomatic.Spawn(false);
				// Randomly decides which of the two spawners starts after a delay of 0 to 10 s.
				// The other one spawns at once.
				bool centerIsMain = Random.Range(0, 2) == 1;
				AutomaticSpawnController MainStickman = centerIsMain ? AutomaticStickmanCenter : AutomaticStickmanSide;
				AutomaticSpawnController SubStickman = !centerIsMain ? AutomaticStickmanCenter : AutomaticStickmanSide;
				SubStickman.Spawn(true);
				StartCoroutine(SybeViaFunc.delayCoroutine(() => {
					MainStickman.Spawn(true);
				}, Random.Range(0f, 10f)));
				// Shared by the closures below. It becomes true once the delayed spawner produces
				// a stickman, and only then do deaths call Spawn(false).
				bool Destroyable = false;
				// Fresh events replace the old ones, so listeners from earlier pair rounds do not
				// pile up.
				MainStickman.onNewStickman = new AutomaticSpawnController.StickmanEvent();
				MainStickman.onNewStickman.AddListener((StickmanUpdater _archer) => {
					Destroyable = true;
				});
				SubStickman.onAStickmanDie = new AutomaticSpawnController.StickmanEvent();
				SubStickman.onAStickmanDie.AddListener((StickmanUpdater _archer) => {
					if (Destroyable)SubStickman.Spawn(false);
					// Once neither pair spawner reports Spawning, the main spawner resumes after 2
					// s.
					if (!SubStickman.Spawning && !MainStickman.Spawning)StartCoroutine(SybeViaFunc.delayCoroutine(() =>
					{
						mainAutomatic.Spawn(true);
					}, 2));

				});

				MainStickman.onAStickmanDie = new AutomaticSpawnController.StickmanEvent();
				MainStickman.onAStickmanDie.AddListener((StickmanUpdater _archer) => {
					if (Destroyable) MainStickman.Spawn(false);
					if (!SubStickman.Spawning && !MainStickman.Spawning) StartCoroutine(SybeViaFunc.delayCoroutine(() =>
					{
						mainAutomatic.Spawn(true);
					}, 2));
				});

			}
		});
        mainAutomatic.Spawn(true);
        // The integer Random.Range excludes its maximum, so the first barrier comes after 3 to 29
        // kills.
        ScoreShowCount = Random.Range(3, 30);

		StartCoroutine(FuncGO.delayCoroutine(() => {
			BackgroundAudioController.i.PlayTing();
		}, BackgroundAudioController.i.TingSoundDelay));
	}
    /// <summary>
    /// Ignored while playing is false, for example during the revive menu or after game over.
    /// </summary>
    public void addScore(StickmanArcherCharacter archer) {
		if (!playing)
			return;
		atomscore++;
		
		score += archer.lastHitHeadshot ? 2 : 1;
		scoreBar.addScore(archer.lastHitHeadshot ? 2 : 1, new Vector2());
        onScoreChange();

        mainAutomatic.Difficulity = atomscore;
        AutomaticStickmanCenter.Difficulity = atomscore;
        AutomaticStickmanSide.Difficulity = atomscore;
        // Each threshold is compared for equality with a score that rises by 1, so each change
        // applies once. At 10 both the shot count and the delay change.
        if (atomscore == 7)
        {
            AutomaticStickmanController.perfectShotCountMin = 2;
            AutomaticStickmanController.perfectShotCountMax = 4;
        }
        if (atomscore == 10)
        {
            AutomaticStickmanController.perfectShotCountMin = 1;
            AutomaticStickmanController.perfectShotCountMax = 4;
        }
        if(atomscore == 20)
        {
            AutomaticStickmanController.perfectShotCountMin = 1;
            AutomaticStickmanController.perfectShotCountMax = 3;
        }
        if (atomscore == 10)
        {
            AutomaticStickmanController.shootDelay = 3.5f;
        }
        if (atomscore == 30)
        {
            AutomaticStickmanController.shootDelay = 3.0f;
        }
        if(atomscore == 50)
        {
            // Called at 50 kills and again at 60.
            stickmanSuperHealth();
        }
        if (atomscore == 60)
        {
            stickmanSuperHealth();
        }
        // A reward item appears only at a reward point, and only if at least two of the four item
        // counts are below 5. For example, counts 3, 7, 1, 9 pass.
        if (hasReward(atomscore) && (new int[4] { ItemPref.getHealthItem(), ItemPref.getShieldItem(), ItemPref.getSuperDamageItem(), ItemPref.getFreezeItem() }.Where(number => number < 5).Count() >= 2))
        {
            videoRewardSpawner.genNewItem();
        }
		UpdateBarrier();
    }

	/// <summary>
	/// Barriers start after 3 kills. For example, with ScoreShowCount 5, the fifth kill shows a
	/// barrier with BarrierShowCount 6 or 7, and it hides when that count reaches 0.
	/// </summary>
	public void UpdateBarrier()
	{
		if (atomscore < 3)return;
		if(BarrierShowCount > 0)
		{
			BarrierShowCount--;
			if (BarrierShowCount == 0)HideBarrier();
			return;
		}
		// No new barrier is scheduled while either barrier reference is non-null.
		if (BarrierRotateActioning != null || BarrierVerticalActioning != null)return;
		ScoreShowCount--;
		if(ScoreShowCount <= 0)
		{
			ScoreShowCount = Random.Range(3, 30);
			BarrierShowCount = Random.Range(6, 8);
			ShowBarrier();
		}
	}

	public void ShowBarrier()
	{
		// Even odds between a rotating barrier and a vertical barrier.
		if(Random.Range(0, 2) == 0)
		{
			BarrierRotateActioning = Instantiate(BarrierRotate, BarrierRotate.transform.parent, false);
			BarrierRotateActioning.transform.SetSiblingIndex(BarrierRotate.transform.GetSiblingIndex());
			BarrierRotateActioning.gameObject.SetActive(true);
		}else{
			BarrierVerticalActioning = Instantiate(BarrierVertical, BarrierVertical.transform.parent, false);
			BarrierVerticalActioning.transform.SetSiblingIndex(BarrierVertical.transform.GetSiblingIndex());
			BarrierVerticalActioning.gameObject.SetActive(true);
		}
	}

	public void HideBarrier()
	{
		if (BarrierRotateActioning != null)BarrierRotateActioning.End();
		if (BarrierVerticalActioning != null) BarrierVerticalActioning.End();
	}

	/// <summary>
	/// Entry 0 is -1, so it never matches a kill count. Entry 1 is 11–29. Entry i falls in
	/// [max(p1+15, (i-1)*30), i*30). For example, with p1 = 20: entry 2 is in 35–59 and entry 3 is
	/// in 60–89. That gives 50 usable points up to 1500.
	/// </summary>
	private int[] rewardScorePoints
	{
		get
		{
			if(_rewardScorePoints == null)
			{
				_rewardScorePoints = new int[51];
				_rewardScorePoints[0] = -1;
				_rewardScorePoints[1] = Random.Range(11, 30);
				for (int i = 2; i < _rewardScorePoints.Length; i++)
				{
					_rewardScorePoints[i] = Random.Range(Mathf.Max(_rewardScorePoints[1] + 15, (i - 1) * 30), i * 30);
				}
			}
			return _rewardScorePoints;
		}
	}

	public bool hasReward(int score)
	{
		return rewardScorePoints.Contains(score);
	}

    public int getCurrentPlayingScore() {
        return score;
    }

    /// <summary>
    /// Makes the archer ping-pong at speed 120 along StickmanMovePoint, after moving that point to
    /// the archer's x while keeping its y and z.
    /// </summary>
    private void moveStickarcher(StickmanUpdater player) {
        MovableObject movableObject = player.gameObject.AddComponent<MovableObject>();
        movableObject.speed = 120;
        movableObject.loopType = iTween.LoopType.pingPong;
        Transform newPoints = player.transform.parent.Find("StickmanMovePoint");
        newPoints.position = new Vector3(player.transform.position.x, newPoints.position.y, newPoints.position.z);
        movableObject.points = newPoints;
    }

    /// <summary>
    /// playerAlive is cleared even when the round has already ended.
    /// </summary>
    public void onPlayerDie() {
        playerAlive = false;
        if (!playing)return;
        // In the guide, the archer simply respawns after 2.5 s and no revive is counted.
        if (GamePlayGuideController.inGuide) {
            StartCoroutine(delayCoroutine(() => {
                generatePlayer();
            }, 2.5f));
        } else if (SaveMeCount == 0) {
            playing = false;
            // With the permanent revive, the archer respawns automatically after 2 real-time
            // seconds. Otherwise the revive menu opens after 1.5 s.
            if (GamePref.isDiamondRevive.value)
            {
                StartCoroutine(FuncGO.delayCoroutineRealtime(() =>
                {
                    playing = true;
                    generatePlayer();
                }, 2));
            }
            else
            {
                StartCoroutine(showSaveMeMenu(1.5f));
            }
            SaveMeCount++;
        } else {
            // A second death ends the round after 1.5 s.
            gameOver(1.5f);
        }
    }

	void Update()
	{
		TwoStickanGeneratePeriod -= Time.deltaTime;
	}
	private IEnumerator delayCoroutine(System.Action action, float delay)
	{
		yield return new WaitForSeconds(delay);
		action();
	}
	/// <summary>
	/// Replaces both menu events on every showing, so only this round's listeners run.
	/// </summary>
	private IEnumerator showSaveMeMenu(float time) {
        yield return new WaitForSeconds(time);
        startSaveMeMenu = true;
        saveMeMenu.gameObject.SetActive(true);
		saveMeMenu.startUI();
        saveMeMenu.onBuyComplete = new UnityEvent();
        saveMeMenu.onClose = new UnityEvent();
        saveMeMenu.onBuyComplete.AddListener(() => {
            startSaveMeMenu = false;
            playing = true;
            generatePlayer();
        });
        saveMeMenu.onClose.AddListener(() => {
            if (startSaveMeMenu) {
                // playing is set back to true first, because gameOver returns at once when it is
                // false, and onPlayerDie had cleared it.
                playing = true;
                gameOver();
            }
        });
    }

    public void toStartMenu() {
        GlobalFunction.TimelyShowInterstitialAdsForce();
        GameSceneManager.startMenu();
    }
    
    public void resetGame() {
        GlobalFunction.TimelyShowInterstitialAdsForce();
        GameSceneManager.resetCurrentScene();
    }

    /// <summary>
    /// The playing guard makes this run once per round. The best score is updated before any menu
    /// shows.
    /// </summary>
    private void gameOver(float delay = 0) {
        if (!playing)return;
        playing = false;
        GamePref.updateScore(score);
        if (delay == 0) {
            showGameOverMenu();
        } else {
            StartCoroutine(showGameOverMenu(delay));
        }
    }
    private IEnumerator showGameOverMenu(float delay) {
        yield return new WaitForSeconds(delay);
        showGameOverMenu();
    }
    private void showGameOverMenu() {
		System.Action GameOverShow = () => {
			GlobalFunction.TimelyShowInterstitialAdsForce();
			gameOverMenu.setValue(score, bestscore);
			gameOverMenu.gameObject.SetActive(true);
		};

        // In a trial, the popup shows the game-over menu whichever button is pressed. BUY also
        // opens the weapon shop with the trial weapon preferred, and the preference is cleared one
        // frame later.
        if (TrialWeapon >= 0)
        {
			YesNoPopup.ShowPopup("LOVE THIS WEAPON?", "BUY TO PLAY MORE!", new string[] { "BUY", "LATER" }, (int ID) =>
			{
				GameOverShow();
				if(ID == 0)
				{
					ShopCoinController.PreferWeaponID = TrialWeapon;
					PauseMenu.ShopWeapon();
					StartCoroutine(FuncGO.JumpFrame(() =>
					{
						ShopCoinController.PreferWeaponID = -1;
					}, 1));
				}
			});
			GlobalFunction.PushEvent("Finish Try Endless " + score);
		}
		else
		{
			GameOverShow();
			GlobalFunction.PushEvent("Finish Endless " + score);
		}
        
    }

    /// <summary>
    /// Returns the first canvas child matching the path, or null if no canvas has one.
    /// </summary>
    public Transform find(string name) {
        Canvas[]canvases = FindObjectsOfType<Canvas>();
        foreach (Canvas canvas in canvases) {
            Transform t = canvas.transform.Find(name);
            if (t != null) {
                return t;
            }
        }
        return null;
    }

    /// <summary>
    /// Stops at the first spawner whose superHealth returns true, so each call boosts at most one
    /// spawner.
    /// </summary>
    private void stickmanSuperHealth()
    {
        foreach (AutomaticSpawnController spawner in FindObjectsOfType<AutomaticSpawnController>()) {
            if (spawner.superHealth())
            {
                return;
            }
        }
    }

    /// <summary>
    /// Clones mainAutomatic as the center spawner and then clones that as the side spawner. It
    /// sizes them from the container's placeholder children (child 0 is the side area, child 1 the
    /// center area), then destroys the placeholders.
    /// </summary>
    private void InitializeStickman() {
        Transform stickanTransform = GameObject.Find("TwoAutomaticStickman").transform;
        if (stickanTransform == null)return;
        AutomaticSpawnController spawnerCenter = Instantiate(mainAutomatic, stickanTransform, false);
        spawnerCenter.transform.SetParent(stickanTransform);
        AutomaticSpawnController spawnerSide = Instantiate(spawnerCenter.transform, spawnerCenter.transform.parent, false).GetComponent<AutomaticSpawnController>();
        RectTransform sideArea = stickanTransform.GetChild(0).GetComponent<RectTransform>();
        RectTransform centerArea = stickanTransform.GetChild(1).GetComponent<RectTransform>();
        updateSameSize(centerArea, spawnerCenter.transform);
        updateSameSize(sideArea, spawnerSide.transform);
        stickanTransform.name += "[Updated]";

        Destroy(sideArea.gameObject);
        Destroy(centerArea.gameObject);
        AutomaticStickmanCenter = spawnerCenter;
        AutomaticStickmanSide = spawnerSide;
    }

	/// <summary>
	/// Builds an inactive object holding copies of the spawner's first two children, keeping their
	/// names, and copies the spawner component onto it.
	/// </summary>
	private AutomaticSpawnController cloneSpawner(AutomaticSpawnController spawner)
	{
		GameObject GO = new GameObject();
		GO.SetActive(false);
		GO.name = spawner.name;
		GO.AddComponent<RectTransform>();
		Transform center = Instantiate(spawner.transform.GetChild(0), GO.transform, false);
		Transform side = Instantiate(spawner.transform.GetChild(1), GO.transform, false);
		center.name = spawner.transform.GetChild(0).name;
		side.name = spawner.transform.GetChild(1).name;
		return SybeViaFunc.CopyComponent(spawner, GO);
	}

    /// <summary>
    /// Anchors and offsets are copied only when the source has a RectTransform. Position is copied
    /// in world space; rotation and scale are copied as local values.
    /// </summary>
    private static void updateSameSize(Transform original, Transform newTransform) {
        RectTransform originalRectTransform = original.GetComponent<RectTransform>();
        RectTransform newRectTransform = newTransform.GetComponent<RectTransform>();
        if (originalRectTransform != null) {
            newRectTransform.offsetMax = originalRectTransform.offsetMax;
            newRectTransform.offsetMin = originalRectTransform.offsetMin;
            newRectTransform.anchorMin = originalRectTransform.anchorMin;
            newRectTransform.anchorMax = originalRectTransform.anchorMax;
        }
        newTransform.position = original.position;
        newTransform.localRotation = original.localRotation;
        newTransform.localScale = original.localScale;
    }
    public void shareButton() {
        GlobalFunction.onePlayerShareScore();
    }
}
