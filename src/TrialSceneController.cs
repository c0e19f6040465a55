/*
 * Runs a single-player trial round. It spawns the player's archer from a template with the chosen
 * weapon and armor, counts hits into a score, and makes the automatic opponents harder at fixed
 * hit counts. Static fields on AutomaticStickmanController carry the difficulty: Awake resets them
 * and addScore tightens them. The player's death goes through onPlayerDie into gameOver, which
 * saves the score and, after a delay, opens the weapon or character result menu. The static
 * playing flag gates scoring and is cleared at game over. At twenty hits a second automatic
 * spawner is built by cloning the first.
 */
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;

public class TrialSceneController : MonoBehaviour {
    /// <summary>
    /// score is the value shown and saved (2 per headshot, 1 otherwise); atomscore counts hits
    /// whatever their kind and drives the difficulty thresholds in addScore.
    /// </summary>
    private int score, atomscore;
    private int bestscore;
    private ScoreBarInterface scoreBar;
    public Transform barrierPanel, playerPrefab;
    [System.NonSerialized] public StickmanArcherCharacter player;
    [System.NonSerialized] public int collectedCoin;
    public static TrialSceneController instance;
    [System.NonSerialized] public Transform playingStickman;
    /// <summary>
    /// Read when the player spawns and at game over: weaponID picks the stickman resource and, when
    /// above 0, the weapon result menu; both decide which shop backButton reopens.
    /// </summary>
    public static int weaponID, armorID;
    /// <summary>
    /// Lazy cache behind rewardScorePoints; it stays null until first read, so the random points
    /// are drawn once per controller.
    /// </summary>
    private int[] _rewardScorePoints;

    [System.NonSerialized] public bool playerAlive = false;
    public TrialGameCompleteController gameOverMenu;
    public TrialCharacterGameCompleteController characterGameOverMenu;

    public static bool playing = false;

    /// <summary>
    /// Publishes the singleton and resets the starting difficulty to perfect-shot counts of 3 to 6
    /// and a 4.5 s shoot delay; these are static and outlive the scene, so every new round must
    /// reset them here.
    /// </summary>
    void Awake() {
        instance = this;
        bestscore = GamePref.getScore();

        //first
        AutomaticStickmanController.perfectShotCountMin = 3;
        AutomaticStickmanController.perfectShotCountMax = 6;
        AutomaticStickmanController.shootDelay = 4.5f;
    }

    /// <summary>
    /// Sets playerAlive and playing, then returns without spawning if a live archer already exists.
    /// Otherwise it clones the inactive playerPrefab in place, with the same parent and sibling
    /// index so draw order matches. It sets StickmanUpdater.stickmanName, the stickman resource to
    /// load, to the chosen weapon's resourceName, wires its death to onPlayerDie and activates it.
    /// </summary>
    void generatePlayer() {
        playerAlive = true;
        playing = true;
        if(player != null && player.archer != null && player.archer.alive) {
            return;
        }
        Transform newStickman = GameObject.Instantiate(playerPrefab, playerPrefab.parent, false);
        newStickman.SetSiblingIndex(playerPrefab.GetSiblingIndex());
        StickmanUpdater newStickmanUpdater = newStickman.GetComponentInChildren<StickmanUpdater>(true);
        var weaponProperty = WeaponPref.weapons[weaponID];
        newStickmanUpdater.stickmanName = weaponProperty.resourceName;
        newStickman.GetComponentInChildren<DragConsoleController>(true).onDie.AddListener(onPlayerDie);
        // Runs once the new stickman's character exists. Only then are the previous player's top
        // object and any dead archer on layer StickmanA removed, so the old body stays until its
        // replacement is ready. Spawns after the first get the start shield, and armor is applied
        // when its prefab isn't null.
        newStickmanUpdater.onInitialized.AddListener((_) => {
            if(player != null) {
                Destroy(player.transform.parent.parent.gameObject);
                foreach(var archer in GameObject.FindObjectsOfType<StickmanArcherController>()) {
                    if(!archer.alive && archer.gameObject.layer == LayerMask.NameToLayer("StickmanA")) {
                        Destroy(archer.gameObject);
                    }
                }
            }
            player = newStickmanUpdater.stickman;
            if(!firstPlayer) {
                StartCoroutine(addShield(newStickmanUpdater.stickman));
            }
            firstPlayer = false;
            var armorProperty = ShopArmorList.armors[armorID];
            var armorArcher = armorProperty.prefab();
            if(armorArcher != null) {
                StickmanArmorUpdate.UpdateStickmanArmor(armorArcher, newStickman.GetComponentInChildren<StickmanArcherCharacter>(), 1);
            }
        });

        newStickman.gameObject.SetActive(true);
        playingStickman = newStickman;
    }

    /// <summary>
    /// Calls addShield four times with a 5 s duration, each call about 0.1 s plus one frame after
    /// the last.
    /// </summary>
    IEnumerator addShield(StickmanArcherCharacter archer) {
        var shieldDuration = 5f;
        archer.addShield(true, true, shieldDuration);
        yield return new WaitForSeconds(.1f);
        yield return new WaitForEndOfFrame();
        archer.addShield(true, true, shieldDuration);
        yield return new WaitForSeconds(.1f);
        yield return new WaitForEndOfFrame();
        archer.addShield(true, true, shieldDuration);
        yield return new WaitForSeconds(.1f);
        yield return new WaitForEndOfFrame();
        archer.addShield(true, true, shieldDuration);
    }

    void Start() {
        scoreBar = FindObjectOfType<ScoreBarController>();
        scoreBar.initValue(score);
        playing = true;
        // The barrier rotates at 60 s and unrotates at 120 s, both repeating every 120 s, so it is
        // rotated during 60–120 s, 180–240 s and so on.
        InvokeRepeating("rotateBarrier", 60, 120);
        InvokeRepeating("unRotateBarrier", 120, 120);
        
        StartCoroutine(SybeViaFunc.endFrameCoroutine(() => {
            generatePlayer();
        }));
        FindObjectOfType<AutomaticSpawnController>().Spawn(true);
    }

    /// <summary>
    /// Ignored once playing is false. Each hit raises atomscore by one and score by 2 for a
    /// headshot or 1 otherwise, so hits of body, head, body give atomscore 3 and score 4. Each step
    /// below fires only when atomscore equals its exact threshold, so it happens once per round.
    /// </summary>
    public void addScore(StickmanArcherCharacter archer) {
        if(!playing) return;

        atomscore++;

        score += archer.lastHitHeadshot ? 2: 1;
        scoreBar.addScore(archer.lastHitHeadshot ? 2: 1);
        // The barrier shows at 7 hits. At 12 hits both the live player and the template start
        // moving, so later clones of the template carry the movement too.
        if(atomscore == 7) {
            barrierPanel.gameObject.SetActive(true);
        }

        if(atomscore == 12) {
            moveStickarcher(player.GetComponentInParent<StickmanUpdater>());
            moveStickarcher(playerPrefab.GetComponentInChildren<StickmanUpdater>(true));
        }

        // The perfect-shot range narrows as hits rise: 2–4 at 4 hits, 1–3 at 10, 1–2 at 15 and
        // exactly 1 at 20.
        if(atomscore == 4) {
            AutomaticStickmanController.perfectShotCountMin = 2;
            AutomaticStickmanController.perfectShotCountMax = 4;
        }
        
        if(atomscore == 10) {
            AutomaticStickmanController.perfectShotCountMin = 1;
            AutomaticStickmanController.perfectShotCountMax = 3;
        }

        if(atomscore == 15) {
            AutomaticStickmanController.perfectShotCountMin = 1;
            AutomaticStickmanController.perfectShotCountMax = 2;
        }

        if(atomscore == 20) {
            AutomaticStickmanController.perfectShotCountMin = 1;
            AutomaticStickmanController.perfectShotCountMax = 1;
        }

        // The shoot delay drops from 4.5 s to 3.5 s at 10 hits and to 3 s at 30.
        if(atomscore == 10) {
            AutomaticStickmanController.shootDelay = 3.5f;
        } 
        if(atomscore == 30) {
            AutomaticStickmanController.shootDelay = 3f;
        }

        // At 50 and again at 60 hits, one spawner gets super health each time.
        if(atomscore == 50) {
            stickmanSuperHealth();
        }
        if(atomscore == 60) {
            stickmanSuperHealth();
        }

        // At 20 hits a second automatic opponent appears; twoStickman itself refuses to run twice.
        if(atomscore == 20) {
            twoStickman();
        }
    }

    /// <summary>
    /// Built on first read. Index 0 is -1 and index 1 is a random 11–29. Each index i of 2 or more
    /// is a random value from max(first + 15, (i-1)*30) up to i*30 - 1. With first = 20, index 2
    /// falls in 35–59 and index 3 in 60–89, so later points land one per 30-point band, up to 1499.
    /// </summary>
    int[] rewardScorePoints { get {
            if(_rewardScorePoints == null) {
                _rewardScorePoints = new int[51];
                _rewardScorePoints[0] = -1;
                _rewardScorePoints[1] = Random.Range(11, 30);
                for(int i = 2; i < _rewardScorePoints.Length; i++) {
                    _rewardScorePoints[i] = Random.Range(Mathf.Max(_rewardScorePoints[1] + 15, (i - 1) * 30), i * 30);
                }
            }
            return _rewardScorePoints;
        } }
    /// <summary>
    /// True when the given score is one of the reward points; -1 cannot be reached, because
    /// addScore only adds to a score that starts at 0.
    /// </summary>
    public bool hasReward(int score) {
        return rewardScorePoints.Contains(score);
    }

    public int getCurrentPlayingScore() {
        return score;
    }

    /// <summary>
    /// Makes the archer ping-pong at speed 120 toward its sibling StickmanMovePoint. That point's x
    /// is first set to the archer's own x, so the path differs only in the point's y and z.
    /// </summary>
    void moveStickarcher(StickmanUpdater player) {
        var movable = player.gameObject.AddComponent<MovableObject>();
        movable.speed = 120;
        movable.loopType = iTween.LoopType.pingPong;
        var moveBetweenPanel = player.transform.parent.Find("StickmanMovePoint");
        moveBetweenPanel.position = new Vector3(player.transform.position.x, moveBetweenPanel.position.y, moveBetweenPanel.position.z);
        movable.points = moveBetweenPanel;
    }

    /// <summary>
    /// True until the first spawned stickman initializes; only later spawns get the start shield.
    /// </summary>
    bool firstPlayer = true;
    /// <summary>
    /// playerAlive is cleared on every death. Only the first death while playing schedules the
    /// result menu 1.5 s later; later deaths find playing false and return.
    /// </summary>
    public void onPlayerDie() {
        playerAlive = false;

        if(!playing) return;
        gameOver(1.5f);
        playing = false;
    }

    private IEnumerator delayCoroutine(System.Action action, float delay) {
        yield return new WaitForSeconds(delay);
        action();
    }

    public void rotateBarrier() {
        barrierPanel.GetComponent<Animator>().SetBool("Rotate", true);
    }

    public void unRotateBarrier() {
        barrierPanel.GetComponent<Animator>().SetBool("Rotate", false);
    }

    public void toStartMenu() {
        GameSceneManager.startMenu();
    }
    public void resetGame() {
        GameSceneManager.resetCurrentScene();
    }

    /// <summary>
    /// Saves the score through GamePref.updateScore before any menu shows. A delay of 0 opens the
    /// menu at once; otherwise a coroutine waits first.
    /// </summary>
    void gameOver(float delay = 0) {
        playing = false;
        GamePref.updateScore(score);
        if(delay == 0) {
            showGameOverMenu();
        }
        else {
            StartCoroutine(showGameOverMenu(delay));
        }
    }

    IEnumerator showGameOverMenu(float delay) {
        yield return new WaitForSeconds(delay);
        showGameOverMenu();
    }

    /// <summary>
    /// A weaponID above 0 opens the weapon result menu; otherwise the character result menu opens.
    /// </summary>
    void showGameOverMenu() {
        if(weaponID > 0) gameOverMenu.show();
        else characterGameOverMenu.show();
    }

    //Search by FindObjectsOfType with type Canvas for search name
    public Transform find(string name) {
        // Find takes a path below each Canvas. The first canvas holding the path wins, and the
        // method returns null when none does.
        foreach(var c in FindObjectsOfType<Canvas>()) {
            var t = c.transform.Find(name);
            if(t != null) {
                return t;
            }
        }
        return null;
    }

    /// <summary>
    /// Stops at the first spawner whose superHealth returns true, so at most one is boosted per
    /// call.
    /// </summary>
    void stickmanSuperHealth() {
        foreach(var auto in FindObjectsOfType<AutomaticSpawnController>()) {
            if(auto.superHealth()) {
                break;
            }
        }
    }

    //App create new stickman to hehehehe =))))
    bool usedTwoStickman = false;
    /// <summary>
    /// Marked used before the lookup, so a scene without TwoAutomaticStickman never tries again.
    /// The live spawner is rebuilt under that object and copied once more. The new children are
    /// appended, so children 0 and 1 are still the two area placeholders, and the copies take their
    /// rects and transforms crosswise. The placeholders are then destroyed, the old spawner
    /// component at once and its object after 10 s.
    /// </summary>
    void twoStickman() {
        if(usedTwoStickman) return;
        usedTwoStickman = true;
        var twoAutoObject = GameObject.Find("TwoAutomaticStickman");
        if(twoAutoObject == null) return; //No new
        var twoAuto = twoAutoObject.transform;
        var oldAuto = FindObjectOfType<AutomaticSpawnController>();
        var newAuto = cloneSpawner(oldAuto);
        newAuto.transform.SetParent(twoAuto);
        var clone = Instantiate(newAuto.transform, newAuto.transform.parent, false).GetComponent<AutomaticSpawnController>();
        var cloneArea = twoAuto.GetChild(0).GetComponent<RectTransform>();
        var newAutoArea = twoAuto.GetChild(1).GetComponent<RectTransform>();
        updateSameSize(newAutoArea, newAuto.transform);
        updateSameSize(cloneArea, clone.transform);
        twoAuto.name += "[Updated]";
        Destroy(oldAuto.gameObject, 10);
        Destroy(oldAuto);
        Destroy(cloneArea.gameObject);
        Destroy(newAutoArea.gameObject);
    }

    /// <summary>
    /// Builds a bare RectTransform object holding copies of the spawner's first two children with
    /// their names kept. It then copies the spawner component onto that object and returns the
    /// copy.
    /// </summary>
    private AutomaticSpawnController cloneSpawner(AutomaticSpawnController spawner) {
        GameObject go = new GameObject();
        go.name = spawner.name;
        go.AddComponent<RectTransform>();
        var t1 = GameObject.Instantiate(spawner.transform.GetChild(0), go.transform, false);
        var t2 = GameObject.Instantiate(spawner.transform.GetChild(1), go.transform, false);
        t1.name = spawner.transform.GetChild(0).name;
        t2.name = spawner.transform.GetChild(1).name;
        return SybeViaFunc.CopyComponent<AutomaticSpawnController>(spawner, go);
    }

    /// <summary>
    /// Rect offsets and anchors are copied only when the source has a RectTransform; world
    /// position, local rotation and scale are always copied.
    /// </summary>
    private static void updateSameSize(Transform original, Transform newTransform) {
        var originalRectTransform = original.GetComponent<RectTransform>();
        var newRectTransform = newTransform.GetComponent<RectTransform>();
        if(originalRectTransform != null) {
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

    /// <summary>
    /// The flags tell the start menu to reopen the weapon shop or armor shop for whichever item was
    /// on trial; both can be set.
    /// </summary>
    public void backButton() {
        if(weaponID > 0) StartSceneController.showShopWeapon = true;
        if(armorID > 0) StartSceneController.showShopArmor = true;
        GameSceneManager.startMenu();
    }
}
