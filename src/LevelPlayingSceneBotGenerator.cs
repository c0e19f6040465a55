/*
 * Controls enemy archer spawning for the level, along with the difficulty steps and moving
 * barriers that follow. Start clones the main spawner into a center spawner and a side spawner,
 * routes the spawn and death events of all three into OnNewStickman and OnAStickmanDie, and starts
 * the main spawner. When a main-spawner archer dies after the random two-archer period has run
 * out, the main spawner pauses and the two clones spawn instead. Once both clones have stopped,
 * the main spawner resumes after two seconds. Every new archer counts toward MaximumStickman, and
 * reaching that number stops all spawning.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class LevelPlayingSceneBotGenerator : MonoBehaviour
{
    public BarrierVerticalController BarrierVertical;
    public BarrierRotateController BarrierRotate;

    public AutomaticSpawnController mainAutomatic;
    [NonSerialized]
    public AutomaticSpawnController AutomaticStickmanCenter;
    [NonSerialized]
    public AutomaticSpawnController AutomaticStickmanSide;

    /// <summary>
    /// Combined events for archers from all three spawners, so listeners subscribe once.
    /// </summary>
    public AutomaticSpawnController.StickmanEvent OnNewStickman = new AutomaticSpawnController.StickmanEvent();
    public AutomaticSpawnController.StickmanEvent OnAStickmanDie = new AutomaticSpawnController.StickmanEvent();

    [NonSerialized]
    public int MaximumStickman = int.MaxValue;
    [NonSerialized]
    public int NewStickmanCount = 0;
    
    /// <summary>
    /// Invoked once in Start, after the center and side spawners exist, so subscribers can
    /// configure all three spawners.
    /// </summary>
    public Action OnInitializedStickman = () => { };

    [NonSerialized]
    public bool isTwoStickman = true;
    /// <summary>
    /// Cleared by StopGenerate. Delayed respawn callbacks check this flag, so none of them restarts
    /// spawning after the limit is reached.
    /// </summary>
    private bool Generating = true;
    /// <summary>
    /// Seconds left before a two-archer round may begin. Update lowers it every frame, and it is
    /// redrawn from the curve when a round starts.
    /// </summary>
    private float TwoStickanGeneratePeriod;

    /// <summary>
    /// Number of AddDifficulity calls so far. Enemy settings and barriers change at fixed values of
    /// this count.
    /// </summary>
    private int Difficulity;
    /// <summary>
    /// UpdateBarrier calls left before the barrier now on screen is hidden.
    /// </summary>
    private int BarrierShowCount;
    /// <summary>
    /// UpdateBarrier calls left before the next barrier appears.
    /// </summary>
    private int ScoreShowCount;

    /// <summary>
    /// While either of these is non-null, UpdateBarrier shows no new barrier.
    /// </summary>
    private BarrierRotateController BarrierRotateActioning;
    private BarrierVerticalController BarrierVerticalActioning;
    void Awake()
    {
        // These are static, so they keep their values across scene loads. Resetting them here
        // undoes the tightening that AddDifficulity applied in a previous run.
        AutomaticStickmanController.perfectShotCountMin = 3;
        AutomaticStickmanController.perfectShotCountMax = 6;

        AutomaticStickmanController.shootDelay = 4.5f;
    }
    // Start is called before the first frame update
    void Start()
    {    
        // Must run before the events below are replaced, because it is what creates
        // AutomaticStickmanCenter and AutomaticStickmanSide.
        InitializeStickman();
        OnInitializedStickman();

        // New event objects drop any listeners already attached, so only the wiring set up here
        // applies.
        mainAutomatic.onNewStickman = new AutomaticSpawnController.StickmanEvent();
        mainAutomatic.onAStickmanDie = new AutomaticSpawnController.StickmanEvent();
        AutomaticStickmanCenter.onNewStickman = new AutomaticSpawnController.StickmanEvent();
        AutomaticStickmanCenter.onAStickmanDie = new AutomaticSpawnController.StickmanEvent();
        AutomaticStickmanSide.onNewStickman = new AutomaticSpawnController.StickmanEvent();
        AutomaticStickmanSide.onAStickmanDie = new AutomaticSpawnController.StickmanEvent();

        // All spawners start switched off. Only the Spawn(true) call at the end of Start starts
        // the main one.
        mainAutomatic.Spawning = false;
        AutomaticStickmanCenter.Spawning = false;
        AutomaticStickmanSide.Spawning = false;

        OnNewStickman.AddListener((archer) => {
            NewStickmanCount++;
            // Stops on the spawn that reaches the limit. For example, with MaximumStickman 10, the
            // tenth archer triggers StopGenerate.
            if (NewStickmanCount >= MaximumStickman)
            {
                StopGenerate();
            }
        });




        // A uniform random value is shaped by the curve and then interpolated across the range.
        // For example, a range of (20, 40) with a curve result of 0.5 gives 30 seconds.
        TwoStickanGeneratePeriod = Mathf.Lerp(mainAutomatic.TwoStickmanPeriodRange.x, mainAutomatic.TwoStickmanPeriodRange.y, mainAutomatic.TwoStickanPeriodCurve.Evaluate(UnityEngine.Random.Range(0f, 1f)));
        mainAutomatic.onAStickmanDie.AddListener((archer) => {
           
            // A two-archer round starts only on a main-spawner death, only once the period has run
            // out, and only while generating. Otherwise the death is simply forwarded.
            if (isTwoStickman && TwoStickanGeneratePeriod <= 0 && Generating)
            {
                TwoStickanGeneratePeriod = Mathf.Lerp(mainAutomatic.TwoStickmanPeriodRange.x, mainAutomatic.TwoStickmanPeriodRange.y, mainAutomatic.TwoStickanPeriodCurve.Evaluate(UnityEngine.Random.Range(0f, 1f)));

                mainAutomatic.Spawn(false);
                // A coin flip picks which clone acts as Main. Sub spawns at once, while Main
                // spawns after a random delay of up to 10 seconds.
                var isCenter = UnityEngine.Random.Range(0, 2) == 1;
                var MainStickman = isCenter ? AutomaticStickmanCenter : AutomaticStickmanSide;
                var SubStickman = !isCenter ? AutomaticStickmanCenter : AutomaticStickmanSide;

          
                // Becomes true once Main produces an archer. Until then, Sub keeps spawning after
                // each of its deaths, and afterwards each clone stops on its next death.
                var Destroyable = false;

                // Each round installs fresh events, so listeners from earlier rounds never fire
                // again.
                MainStickman.onNewStickman = new AutomaticSpawnController.StickmanEvent();
                MainStickman.onNewStickman.AddListener((_archer) =>
                {
                    OnNewStickman.Invoke(_archer);
                    Destroyable = true;
                });
                SubStickman.onNewStickman = new AutomaticSpawnController.StickmanEvent();
                SubStickman.onNewStickman.AddListener((_archer) =>
                {
                    OnNewStickman.Invoke(_archer);
                });

                SubStickman.onAStickmanDie = new AutomaticSpawnController.StickmanEvent();
                SubStickman.onAStickmanDie.AddListener((_archer) =>
                {
                    if (Destroyable == true)
                    {
                        SubStickman.Spawn(false);
                        // Replacing the event detaches this clone from OnNewStickman until the
                        // next round rewires it.
                        SubStickman.onNewStickman = new AutomaticSpawnController.StickmanEvent();
                    }

                    

                    // The main spawner resumes two seconds after both clones have stopped, unless
                    // generation has ended in the meantime.
                    if (!SubStickman.Spawning && !MainStickman.Spawning)
                        StartCoroutine(SybeViaFunc.delayCoroutine(() => {
                            if (Generating)
                                mainAutomatic.Spawn(true);
                        }, 2));


                    OnAStickmanDie.Invoke(_archer);
                });

                MainStickman.onAStickmanDie = new AutomaticSpawnController.StickmanEvent();
                MainStickman.onAStickmanDie.AddListener((_archer) =>
                {

                    if (Destroyable == true)
                    {
                        MainStickman.Spawn(false);
                        MainStickman.onNewStickman = new AutomaticSpawnController.StickmanEvent();
                    }

                    if (!SubStickman.Spawning && ! MainStickman.Spawning)
                        StartCoroutine(SybeViaFunc.delayCoroutine(() => {
                            if (Generating)
                                mainAutomatic.Spawn(true);
                        }, 2));


                    OnAStickmanDie.Invoke(_archer);
                });



                SubStickman.Spawn(true);
                
                StartCoroutine(SybeViaFunc.delayCoroutine(() => {
                    if (Generating)
                        MainStickman.Spawn(true);
                }, UnityEngine.Random.Range(0f, 10f)));


            }


            // Every main-spawner death is forwarded, whether or not it started a round.
            OnAStickmanDie.Invoke(archer);
        });

        mainAutomatic.onNewStickman.AddListener((archer) =>
        {
            OnNewStickman.Invoke(archer);
        });


        mainAutomatic.Spawn(true);

        // Int Random.Range excludes the upper bound, so the first barrier gap is 3 to 29
        // UpdateBarrier calls.
        ScoreShowCount = UnityEngine.Random.Range(3, 30);
    }

    public void AddDifficulity(StickmanArcherCharacter archer)
    {
        Difficulity ++;

        // Enemy accuracy settings tighten at 7, 10 and 20. At 10, for example, the range becomes 1
        // to 4 and the shoot delay becomes 3.5 seconds.
        if (Difficulity == 7)
        {
            AutomaticStickmanController.perfectShotCountMin = 2;
            AutomaticStickmanController.perfectShotCountMax = 4;
        }
        if (Difficulity == 10)
        {
            AutomaticStickmanController.perfectShotCountMin = 1;
            AutomaticStickmanController.perfectShotCountMax = 4;
        }
        if (Difficulity == 20)
        {
            AutomaticStickmanController.perfectShotCountMin = 1;
            AutomaticStickmanController.perfectShotCountMax = 3;
        }

        if (Difficulity == 10)
        {
            AutomaticStickmanController.shootDelay = 3.5f;
        }
        if (Difficulity == 30)
        {
            AutomaticStickmanController.shootDelay = 3f;
        }
        if (Difficulity == 50)
        {
            // Upgrades a spawner's health at the 50th step and again at the 60th.
            stickmanSuperHealth();
        }
        if (Difficulity == 60)
        {
            stickmanSuperHealth();
        }

        UpdateBarrier();
    }

    public void StopGenerate()
    {
        Generating = false;
        mainAutomatic.Spawn(false);
        AutomaticStickmanCenter.Spawn(false);
        AutomaticStickmanSide.Spawn(false);

        // Also cancels pending delayed spawns, such as Main's delayed start and the main spawner's
        // two-second resume.
        this.StopAllCoroutines();
    }



    /// <summary>
    /// No barriers appear before difficulty 3. While a barrier is up, each call counts down its
    /// remaining calls and hides it at zero. Otherwise each call counts ScoreShowCount down, and at
    /// zero it shows a barrier for 6 or 7 calls and draws a new gap.
    /// </summary>
    public void UpdateBarrier ()
    {
        if (Difficulity < 3)
            return;
        if (BarrierShowCount > 0)
        {
            BarrierShowCount--;
            if (BarrierShowCount == 0)
                HideBarrier();
            return;
        }

        if (BarrierRotateActioning != null || BarrierVerticalActioning != null)
            return;

        ScoreShowCount--;
        if (ScoreShowCount <= 0)
        {
            ScoreShowCount = UnityEngine.Random.Range(3, 30);
            BarrierShowCount = UnityEngine.Random.Range(6, 8);
            ShowBarrier();
        }
    }
    public void ShowBarrier ()
    {
        // A coin flip picks the barrier type. The clone takes the template's parent and sibling
        // index, so it draws in the same layer.
        if(UnityEngine.Random.Range(0, 2) == 0)
        {
            BarrierRotateActioning = Instantiate(BarrierRotate, BarrierRotate.transform.parent, false);
            BarrierRotateActioning.transform.SetSiblingIndex(BarrierRotate.transform.GetSiblingIndex());
            BarrierRotateActioning.gameObject.SetActive(true);
        }
        else
        {
            BarrierVerticalActioning = Instantiate(BarrierVertical, BarrierVertical.transform.parent, false);
            BarrierVerticalActioning.transform.SetSiblingIndex(BarrierVertical.transform.GetSiblingIndex());
            BarrierVerticalActioning.gameObject.SetActive(true);
        }
    }
    public void HideBarrier ()
    {
        if (BarrierRotateActioning != null)
            BarrierRotateActioning.End();
        if (BarrierVerticalActioning != null)
            BarrierVerticalActioning.End();
    }

    /// <summary>
    /// Random reward score thresholds, built once on first access.
    /// </summary>
    int[] _rewardScorePoints;
    int[] rewardScorePoints
    {
        get {
            if (_rewardScorePoints == null)
            {
                _rewardScorePoints = new int[51];
                // Index 0 is -1, so it never matches a score of zero or more.
                _rewardScorePoints[0] = -1;
                _rewardScorePoints[1] = UnityEngine.Random.Range(11, 30);
                for (var i = 2; i < _rewardScorePoints.Length; i++)
                {
                    // Example: if index 1 is 20, index 2 is drawn from max(35, 30) to 59, which is
                    // 35 to 59, and index 3 from 60 to 89. That gives roughly one threshold every
                    // 30 points.
                    _rewardScorePoints[i] = UnityEngine.Random.Range(Mathf.Max(_rewardScorePoints[1] + 15, (i - 1) * 30), i * 30);
                }
            }

            return _rewardScorePoints;
        }
    }

    public bool hasReward(int score)
    {
        return rewardScorePoints.Contains(score);
    }
    /// <summary>
    /// Adds a MovableObject that ping-pongs the archer at speed 120 toward StickmanMovePoint. The
    /// point takes the archer's x, so the path runs only along the point's y and z.
    /// </summary>
    private void moveStickarcher(StickmanUpdater player)
    {
        var movingObj = player.gameObject.AddComponent<MovableObject>();
        movingObj.speed = 120F;
        movingObj.loopType = iTween.LoopType.pingPong;

        var movePoint = player.transform.parent.Find("StickmanMovePoint");
        movePoint.position = new Vector3(player.transform.position.x, movePoint.position.y, movePoint.position.z);

        movingObj.points = movePoint;
    }

    // Update is called once per frame
    void Update()
    {
        // The countdown may go negative. Only the check for zero or below matters.
        TwoStickanGeneratePeriod -= Time.deltaTime;
    }

    IEnumerator delayCoroutine(Action action, float delay)
    {
        yield return new WaitForSeconds(delay);
        action();
    }

    /// <summary>
    /// Checks each canvas for a child at the given path and returns the first match, or null.
    /// </summary>
    public Transform find(string name)
    {
        foreach (Canvas canvas in FindObjectsOfType<Canvas>())
        {
            var target = canvas.transform.Find(name);
            if (target != null)
                return target;
        }
        return null;
    }
    void stickmanSuperHealth()
    {

        // Stops at the first spawner whose superHealth returns true, so each call upgrades at most
        // one spawner.
        foreach (var e in FindObjectsOfType<AutomaticSpawnController>())
            if (e.superHealth())
                break;
    }
    /// <summary>
    /// Clones mainAutomatic into TwoAutomaticStickman, then clones that copy. New children are
    /// appended at the end, so child 0 and child 1 are still the placeholders. The center clone
    /// takes the layout of child 1 and the side clone takes the layout of child 0. The placeholders
    /// are then destroyed.
    /// </summary>
    void InitializeStickman()
    {
        Transform parent = GameObject.Find("TwoAutomaticStickman").transform;
        if (parent == null)
            return;

        AutomaticSpawnController center = Instantiate(mainAutomatic, parent, false);
        center.transform.SetParent(parent);
        AutomaticSpawnController side = Instantiate(center.transform, center.transform.parent, false).GetComponent<AutomaticSpawnController>();

        RectTransform centerSpawner = parent.GetChild(0).GetComponent<RectTransform>();
        RectTransform sideSpawner = parent.GetChild(1).GetComponent<RectTransform>();
        updateSameSize(sideSpawner, center.transform);
        updateSameSize(centerSpawner, side.transform);

        parent.name += "[Updated]";
        Destroy(centerSpawner.gameObject);
        Destroy(sideSpawner.gameObject);
        AutomaticStickmanCenter = center;
        AutomaticStickmanSide = side;
    }

    /// <summary>
    /// Builds an inactive object with a RectTransform and copies of the spawner's first two
    /// children. The spawner component itself is copied through SybeViaFunc.CopyComponent.
    /// </summary>
    AutomaticSpawnController cloneSpawner(AutomaticSpawnController spawner)
    {
        GameObject newSpawn = new GameObject();
        newSpawn.gameObject.SetActive(false);
        newSpawn.name = spawner.name;
        newSpawn.AddComponent<RectTransform>();
        var spawn1 = Instantiate(spawner.transform.GetChild(0), newSpawn.transform, false);
        var spawn2 = Instantiate(spawner.transform.GetChild(1), newSpawn.transform, false);
        spawn1.name = spawner.transform.GetChild(0).name;
        spawn2.name = spawner.transform.GetChild(1).name;
        return SybeViaFunc.CopyComponent(spawner, newSpawn.gameObject);
    }
    /// <summary>
    /// Anchors and offsets are copied only if the original has a RectTransform. Position is copied
    /// in world space, while rotation and scale are copied in local space.
    /// </summary>
    static void updateSameSize(Transform original, Transform newTransform)
    {
        var original_Rect = original.GetComponent<RectTransform>();
        var new_Rect = newTransform.GetComponent<RectTransform>();
        if (original_Rect != null)
        {
            new_Rect.offsetMax = original_Rect.offsetMax;
            new_Rect.offsetMin = original_Rect.offsetMin;
            new_Rect.anchorMin = original_Rect.anchorMin;
            new_Rect.anchorMax = original_Rect.anchorMax;
        }

        newTransform.position = original.position;
        newTransform.localRotation = original.localRotation;
        newTransform.localScale = original.localScale;
    }
    public void shareButton()
    {
        GlobalFunction.onePlayerShareScore();
    }
}
