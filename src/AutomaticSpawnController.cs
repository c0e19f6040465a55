/*
 * Spawns computer-controlled stickmen one at a time inside this object's rect. Spawn(true) clones
 * the first child as a template and picks a type by weighted chance from the band that matches
 * Difficulity. It places the clone where it does not overlap any active stickman under any
 * spawner, and can add back-and-forth movement to it. When a clone dies, the die events fire and a
 * delay coroutine queues the next spawn, but only while Spawning is still true. Spawn(false)
 * cancels spawns still waiting. setOriginPosition and the shared move point act on the latest
 * clone.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

public class AutomaticSpawnController : MonoBehaviour
{
    
    /// <summary>
    /// Die event carrying the archer character; raised first from each clone's death listener,
    /// before the respawn is queued.
    /// </summary>
    [Serializable]
    public class StickmanDieEvent:UnityEvent<StickmanArcherCharacter>
    {}
    
    [Serializable]
    public class StickmanEvent:UnityEvent<StickmanUpdater>
    {}

    [Serializable]
    public class ArrowShotEvent : UnityEvent<StickmanArcherCharacter, ArrowController>
    { };

    /// <summary>
    /// Template stickman, taken from child 0 in Awake; every spawn clones it, and superHealth edits
    /// it.
    /// </summary>
    [NonSerialized]
    public Transform automaticStickarcher;
    public AnimationCurve TwoStickanPeriodCurve;
    public Vector2 TwoStickmanPeriodRange = new Vector2(0, 60);
    public StickmanDieEvent dieEvent = new StickmanDieEvent();
    public StickmanEvent onNewStickman = new StickmanEvent();
    public StickmanEvent onAStickmanDie = new StickmanEvent();
    [NonSerialized]
    public bool isMove = true;
    /// <summary>
    /// Both start as empty lambdas so they can be invoked without a null check even when nothing
    /// subscribes.
    /// </summary>
    public Action<StickmanArcherCharacter> OnNewArrowShot = (archer) => { };
    public Action<StickmanArcherCharacter, float, ArrowController, Collision2D> OnNewArrowHit = (archer, damage, arrow, coll) => { };
    /// <summary>
    /// World position of a fresh clone before it is moved to its random spot; setOriginPosition
    /// puts the latest clone back there.
    /// </summary>
    private Vector3 originPosition = Vector3.zero;
    private Transform moveableStickmanPoint;
    public bool forGuide;
    /// <summary>
    /// Passed to GetStickman as the score that selects a band; from 3 upward it also enables the
    /// chance of a moving stickman.
    /// </summary>
    [NonSerialized] public int Difficulity;
    /// <summary>
    /// True while automatic spawning is on; Spawn guards it, and it is checked again before each
    /// spawn and each queued respawn.
    /// </summary>
    [NonSerialized] public bool Spawning;

    /// <summary>
    /// Bands are tried in order and the first one containing the value wins, so the value 20, on
    /// the edge of both the second and third bands, goes to whichever one isBeetween accepts first.
    /// Each weight sits at the same index as its name in automaticStickmanList, so both arrays must
    /// keep the same order and length.
    /// </summary>
    [NonSerialized]
    public RandomStickmanParameter[] StickmanScoreRange = new []
     {
        new RandomStickmanParameter()
        {
            ScoreRange = new Vector2Int(0, 2),
            StickmanRatio = new RandomArray(
                new float[]
                {
                    20, // "Bowman"
                    3, // "Spearman",
                    0, // "Snowboy",
                    3, // "StickmanKnife",
                    0, // "StickmanBigArrow",
                    0, // "StickmanMagicCard",
                         0, // "StickmanAxe",
                          0, // "StickmanGrenade"
                })
        },
        new RandomStickmanParameter()
        {
            ScoreRange = new Vector2Int(3, 20),
            StickmanRatio = new RandomArray(new float[]
            {
                20, // "Bowman"
                5, // "Spearman",
                0.5f, // "Snowboy",
                5, // "StickmanKnife",
                1, // "StickmanBigArrow",
                1, // "StickmanMagicCard",
                    0, // "StickmanAxe",
                    1, // "StickmanGrenade"
            })
        },
        new RandomStickmanParameter()
        {
            ScoreRange = new Vector2Int(20, 1000000),
                StickmanRatio = new RandomArray(new float[]
            {
                20, // "Bowman"
                20, // "Spearman",
                4, // "Snowboy",
                20, // "StickmanKnife",
                8, // "StickmanBigArrow",
                8, // "StickmanMagicCard"
                    0, // "StickmanAxe",
                    4, // "StickmanGrenade"
            })
        }};
    
    

    /// <summary>
    /// Type names indexed by GetStickman; the order must match the weight arrays above.
    /// </summary>
    private string[] automaticStickmanList =
    {
        "Bowman",
        "Spearman",
        "Snowboy",
        "StickmanKnife",
        "StickmanBigArrow",
        "StickmanMagicCard",
        "StickmanAxe",
        "StickmanGrenade"
    };
        


    /// <summary>
    /// The template must be child 0, and a child named StickmanMovePoint must exist; both are
    /// looked up once here.
    /// </summary>
    void Awake()
    {
        
        
        automaticStickarcher = transform.GetChild(0);
        var TwoStickmanPeriod = Mathf.Lerp(TwoStickmanPeriodRange.x, TwoStickmanPeriodRange.y, TwoStickanPeriodCurve.Evaluate(UnityEngine.Random.Range(0, 1)));
        moveableStickmanPoint = transform.Find("StickmanMovePoint");
    }

    void Start()
    {
    }

    /// <summary>
    /// Calling with the current state does nothing, so repeated calls never double the spawns. Any
    /// other call first stops all coroutines, which cancels respawns still waiting from earlier
    /// deaths.
    /// </summary>
    public void Spawn(bool isSpawn)
    {
        if (Spawning == isSpawn)
            return;
        StopAllCoroutines();
        Spawning = isSpawn;
        if (isSpawn)
        {
            spawnStickarcher();
        }
    }

    /// <summary>
    /// Spawns and places one clone, wires its death into the respawn loop and tells listeners.
    /// Returns at once when spawning is off.
    /// </summary>
    public void spawnStickarcher()
    {
        if(!Spawning)
            return;
        RectTransform rectTransform = GetComponent<RectTransform>();
        RectTransform stickarcherRectTransform = automaticStickarcher.GetComponent<RectTransform>();
        Vector3 spawnPosition = getRandomPosition(rectTransform, stickarcherRectTransform);
        // Collects active stickmen under every spawner in the scene, this one included, so
        // separate spawners avoid each other.
        var otherStickmen = allStickman(FindObjectsOfType<AutomaticSpawnController>().Select(stkm => stkm.transform).ToArray());
        var count = 0;
        // Tries up to 10 new positions; if all of them overlap, the last one is used anyway rather
        // than skipping the spawn.
        while (isOverlap(spawnPosition, stickarcherRectTransform, otherStickmen) && count < 10)
        {
            count++;

            spawnPosition = getRandomPosition(rectTransform, stickarcherRectTransform);
        }
        var newStickmanTransform = Instantiate(automaticStickarcher, transform, false);
        var newStickmanUpdater = newStickmanTransform.GetComponentInChildren<StickmanUpdater>(true);
        // The type is chosen before activation, so the name is already set when the clone becomes
        // active.
        newStickmanUpdater.stickmanName = GetStickman(Difficulity);
        newStickmanTransform.gameObject.SetActive(true);
        originPosition = newStickmanTransform.position;
        // Subtracting the rect center, turned into world space, puts the middle of the clone's
        // rect on the chosen point rather than its pivot. Guide clones keep the template position
        // and lose their AI controller, so they do not shoot.
        if (forGuide == false)
            newStickmanTransform.position = spawnPosition - transform.TransformVector(stickarcherRectTransform.rect.center);
        else
            Destroy(newStickmanTransform.GetComponentInChildren<AutomaticStickmanController>(true));
        // Order matters: listeners get the archer first, then the dead clone is stripped of
        // movement and the respawn is queued, then onAStickmanDie gets the updater.
        newStickmanUpdater.onDie.AddListener((() =>
        {
            dieEvent.Invoke(newStickmanUpdater.stickman);
            oldStickarcherDie(newStickmanTransform);
            onAStickmanDie.Invoke(newStickmanUpdater);
        }));

        if (isMove)
        {
            // Random.Range with ints excludes the upper bound, so 0 comes up with a chance of 1 in
            // 7 once Difficulity reaches 3.
            if (Difficulity >= 3 && UnityEngine.Random.Range(0, 7) == 0)
            {
                MovableObject MOController = newStickmanUpdater.gameObject.AddComponent<MovableObject>();
                MOController.speed = 120;
                MOController.loopType = iTween.LoopType.pingPong;
                // The move point is one shared transform; it is moved to this clone's x and keeps
                // its own height and depth.
                var movePoint = moveableStickmanPoint;
                movePoint.position = new Vector3(newStickmanUpdater.transform.position.x, movePoint.position.y,
                    movePoint.position.z);
                MOController.points = movePoint;
            }
        }

        // Remembered for setOriginPosition.
        currentStickman = newStickmanTransform;
        onNewStickman.Invoke(newStickmanUpdater);
    }

    /// <summary>
    /// Picks a type name from the first band whose range contains Score, using that band's weighted
    /// random index. With Score 5 the second band applies, where Bowman weighs 20 of a 33.5 total.
    /// If no band matches, Bowman is returned.
    /// </summary>
    public string GetStickman(int Score)
    {
        for (int i = 0; i < StickmanScoreRange.Length; i++)
        {
            if (UniversalFunc.isBeetween(Score, StickmanScoreRange[i].ScoreRange.x, StickmanScoreRange[i].ScoreRange.y))
            {
                return automaticStickmanList[StickmanScoreRange[i].StickmanRatio.GetRandomIndex()];
            }
        }

        return automaticStickmanList[0];
    }

    private Transform currentStickman;
    /// <summary>
    /// Does nothing before the first spawn.
    /// </summary>
    public void setOriginPosition()
    {
        if (currentStickman == null)
        {
            return;
        }
            currentStickman.position = originPosition;
    }
    
    

    /// <summary>
    /// Only direct children that carry a StickmanUpdater and are active count; each child is read
    /// as a RectTransform.
    /// </summary>
    private RectTransform[] allStickman(Transform[] spawner)
    {
        var list = new List<RectTransform>();
        for(int i = 0; i < spawner.Length; i++)
        {
            for(int j = 0; j < spawner[i].childCount; j++)
            {
                var child = spawner[i].GetChild(j).GetComponent<RectTransform>();
                if (child.GetComponent<StickmanUpdater>() && child.gameObject.activeInHierarchy)
                {
                    list.Add(child);
                }
            }
        }
        return list.ToArray();
    }

    /// <summary>
    /// Returns every direct child's RectTransform in child order, with null where a child has none.
    /// </summary>
    public static RectTransform[] getChildrens(Transform parent) 
    {
        RectTransform[] rectTransforms = new RectTransform[parent.childCount];
        for(int i = 0; i < parent.childCount; i++)
        {
            rectTransforms[i] = parent.GetChild(i).GetComponent<RectTransform>();
        }
        return rectTransforms;
    }

    /// <summary>
    /// True as soon as the candidate box touches any of the given rects; an empty array gives
    /// false.
    /// </summary>
    private bool isOverlap(Vector3 position, RectTransform archerRectTransform, RectTransform[] otherRectTransform)
    {
        foreach(RectTransform rect in otherRectTransform)
        {
            if (isOverlap(position, archerRectTransform, rect))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Axis-aligned box test in world space. The candidate box is position plus the archer's
    /// transformed rect corners, and the other box is its own transformed corners. Boxes that only
    /// share an edge still count as overlapping.
    /// </summary>
    private bool isOverlap(Vector3 position, RectTransform archerRectTransform, RectTransform anotherRectTransform)
    {
        var min = position + archerRectTransform.TransformVector(archerRectTransform.rect.min);
        var max = position + archerRectTransform.TransformVector(archerRectTransform.rect.max);
        var anotherMin = anotherRectTransform.TransformPoint(anotherRectTransform.rect.min);
        var anotherMax = anotherRectTransform.TransformPoint(anotherRectTransform.rect.max);
        return max.x >= anotherMin.x && min.x <= anotherMax.x && max.y >= anotherMin.y && min.y <= anotherMax.y;
    }

    /// <summary>
    /// Shrinks the area by half the archer's size on each side so the whole archer fits, then draws
    /// x and y uniformly. For an area spanning 0 to 1000 and an archer 200 wide, at unit scale, x
    /// is drawn between 100 and 900.
    /// </summary>
    private Vector2 getRandomPosition(RectTransform rectTransform, RectTransform archerRectTransform) 
    {
        var offset = rectTransform.TransformVector(archerRectTransform.rect.size / 2f);
        var min = (Vector2)(rectTransform.TransformPoint(rectTransform.rect.min) + offset);
        var max = (Vector2)(rectTransform.TransformPoint(rectTransform.rect.max) - offset);
        return new Vector2(UnityEngine.Random.Range(min.x, max.x), UnityEngine.Random.Range(min.y, max.y));
    }

    /// <summary>
    /// Removes the movement component and its tweens so the dead clone stops gliding, then queues a
    /// spawn through the delay coroutine given 2. The check inside skips that spawn if spawning was
    /// turned off in the meantime.
    /// </summary>
    private void oldStickarcherDie(Transform archer)
    {
        if (archer.GetComponentInChildren<MovableObject>(true)!= null)
        {
            Destroy(archer.GetComponentInChildren<MovableObject>(true));
            foreach (var tween in archer.GetComponentsInChildren<iTween>(true))
            {
                Destroy(tween);
            }
        }
        StartCoroutine(SybeViaFunc.delayCoroutine(() =>
        {
            if (Spawning)
            {
                spawnStickarcher();
            }
        }, 2));
    }
    
    /// <summary>
    /// Raises the template's health scale from 1 to 1.5 and returns true; a later call, or any
    /// other starting scale, returns false. Clones already spawned are not touched.
    /// </summary>
    public bool superHealth()
    {
        StickmanUpdater stickman = automaticStickarcher.GetComponentInChildren<StickmanUpdater>(true);
        if (stickman.healthScale == 1)
        {
            stickman.healthScale = 1.5f;
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Pairs a band of score values with spawn weights for each stickman type.
    /// </summary>
    public class RandomStickmanParameter
    {
        public Vector2Int ScoreRange;
        public RandomArray StickmanRatio;
    }
}
