/*
 * Drives one stickman as a computer opponent: once started, it takes the first archer on another
 * layer as its rival and shoots at it on a repeating timer. Each shot picks a force, an aim angle
 * and whether to land on the rival or beside it. Three staggered coroutines then tween the bow
 * angle, tween the pull and release the arrow at a point chosen by getRandomPosition. Freezing
 * cancels the timer and the coroutines, and unfreezing restarts them. The archer's death raises
 * onDie and removes this component.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

public class AutomaticStickmanController : MonoBehaviour
{
    
    public StickmanUpdater stickmanUpdater;
    [NonSerialized]
    public StickmanArcherCharacter archer;
    public string[] rivalsTag;
    private StickmanArcherCharacter rival;
    private int shotCount;
    /// <summary>
    /// Force is minForce plus a random fraction of maxForce, so with these values shots range from
    /// 200 to 600.
    /// </summary>
    public float minForce = 200;
    public float maxForce = 400;
    /// <summary>
    /// Normalized aim range, mapped onto minimumAngle to maximumAngle by normalizedToAngle.
    /// </summary>
    public float minNAngle = 0.3f;
    public float maxNAngle = 1;
    public float minimumAngle = -50.1f;
    public float maximumAngle = 49.9f;
    /// <summary>
    /// Bounds for the random threshold of shots that must pass before one aims at the rival; the
    /// int range excludes the upper value, so the threshold is 3, 4 or 5.
    /// </summary>
    public static int perfectShotCountMin = 3;
    public static int perfectShotCountMax = 6;
    /// <summary>
    /// Base shot interval in seconds, scaled by the bow's loading time in orderShootable.
    /// </summary>
    public static float shootDelay = 4.5f;
    private int rivalPerfectShotCount = 3;
    /// <summary>
    /// Counts shots since the last aimed one; starts at 1, and after each aimed shot it is reset to
    /// 0 and then raised back to 1.
    /// </summary>
    private int currentRivalPerfaceShotCount = 1;
    
    [NonSerialized] public UnityEvent onDie = new UnityEvent();
    
    // Start is called before the first frame update
    void Start()
    {
        // stickmanUpdater and its stickman must be set before Start; this subscribes to death and
        // freeze state, then starts the shot timer.
        archer = stickmanUpdater.stickman;
        archer.onDie.AddListener(onStickmanArcherDie);
        updateRival();
        rivalPerfectShotCount = UnityEngine.Random.Range(3, 6);
        orderShootable();
        archer.onFreeze.AddListener(orderFreeze);
        archer.onUnfreeze.AddListener(orderShootable);
    }

    /// <summary>
    /// Cancels first, so repeated unfreezes never stack timers. The period scales with
    /// arrowLoadingTime relative to 0.2: a loading time of 0.4 turns 4.5 into 9 seconds. The first
    /// shot comes after half a second.
    /// </summary>
    void orderShootable()
    {
        orderFreeze();
        InvokeRepeating("orderShot", .5f, shootDelay * (stickmanUpdater.stickman.archer.arrowLoadingTime / 0.2f));
    }

    /// <summary>
    /// Stops pending shot coroutines and the repeating timer; tweens that iTween has already
    /// started are not stopped here.
    /// </summary>
    void orderFreeze()
    {
        StopAllCoroutines();
        CancelInvoke();
    }

    /// <summary>
    /// Only this component is destroyed, not the stickman object.
    /// </summary>
    void onStickmanArcherDie()
    {
        onDie.Invoke();
        Destroy(this);
    }

    void updateRival()
    {
        // Takes the first archer on any other layer, or null if there is none; this runs again
        // before every shot, so a replaced rival is picked up.
        rival = FindObjectsOfType<StickmanArcherCharacter>().Where((rivalArcher) => rivalArcher.gameObject.layer != archer.gameObject.layer).FirstOrDefault();
    }
    /// <summary>
    /// Skips the shot while a scene whose name contains PlayingScene is not in play.
    /// </summary>
    void orderShot()
    {
        string sceneName = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
        if (sceneName.Contains("PlayingScene") && !PlayingSceneController.playing)
            return;
        updateRival();
        if (rival == null) return;
        var forceValue = UnityEngine.Random.Range(0f, 1f);
        var force = minForce + forceValue * maxForce;
        var angleValue = UnityEngine.Random.Range(minNAngle, maxNAngle);
        // The angle is random by default, but it becomes the middle value 0.5 when the rival
        // stands no more than 100 units lower than this archer or is moving. A stationary archer
        // placed above 100 in local y draws a random angle again.
        if(rival.archer.transform.position.y >= archer.transform.position.y-100 || rival.GetComponentInParent<MovableObject>() != null)
        {
            angleValue = 1f / 2f;
        }
        if (archer.GetComponentInParent<MovableObject>() == null)
        {
            if(archer.transform.localPosition.y > 100)
            angleValue = UnityEngine.Random.Range(minNAngle, maxNAngle);
        }
        shotCount++;
        
        var randomHit = 0f;
        // Fires an aimed shot once the counter reaches a threshold drawn anew each time, from 3 to
        // 5. Starting at 1, the counter reads 1, 2, 3 on the first three shots, so the earliest
        // aimed shot is the third. Aimed shots get randomHit 1 and the rest get -1, which
        // getRandomPosition turns into a miss.
        if (currentRivalPerfaceShotCount >= UnityEngine.Random.Range(perfectShotCountMin, perfectShotCountMax))
        {
            currentRivalPerfaceShotCount = 0;
            rivalPerfectShotCount = UnityEngine.Random.Range(3, 6);
            randomHit = 1;
        }
        else
        {
            randomHit = -1;
        }
        currentRivalPerfaceShotCount++;
        // MagicCard archers use a low angle between 0.12 and 0.35, overriding the choices above.
        if (archer.name.Contains("MagicCard"))
        {
            angleValue = UnityEngine.Random.Range(0.12f, 0.35f);
        }

        // One second is used both as the start delay and as the extra wait before release.
        StartCoroutine(orderShot(angleValue, force, 1, 1, rival.archer.transform, randomHit));
    }

    /// <summary>
    /// Picks a world target for a shot. For a still target, randomHit 1 gives a lerp factor from 0
    /// to 1 along the rect's diagonal. randomHit -1 draws v from -1 to 1 and uses v if it is
    /// negative or 1 + v otherwise, placing the point below or above the rect. X is then pinned to
    /// the target's pivot x. For a moving target it lerps between the two move points, sorted by
    /// height and raised by half the target's height, and randomHit is ignored.
    /// </summary>
    public static Vector2 getRandomPosition(RectTransform rectTransform, float randomHit)
    {   
        var movableObject = rectTransform.GetComponentInParent<MovableObject>();
        if (movableObject == null) {
            Vector2 position;
            if (randomHit >= 0)
            {
                position = (Vector2)rectTransform.TransformPoint(Vector2.LerpUnclamped(rectTransform.rect.min, rectTransform.rect.max, UnityEngine.Random.Range(0.5f - randomHit * 0.5f, 0.5f + randomHit * 0.5f)));
            }
            else
            {
                var randomValue = UnityEngine.Random.Range(randomHit, -randomHit);
                position = (Vector2)rectTransform.TransformPoint(Vector2.LerpUnclamped(rectTransform.rect.min, rectTransform.rect.max, randomValue < 0 ? randomValue : 1 + randomValue));
            }
            position.x = rectTransform.position.x;
            return position;
        
        }else {
            // Expects a StickmanMovePoint object with at least two children under the parent of
            // the movable object.
            var pointsTransform = movableObject.transform.parent.Find("StickmanMovePoint");
            Vector2 offset = rectTransform.TransformVector(rectTransform.rect.size / 2f);
            var p1 = (Vector2)pointsTransform.GetChild(0).position;
            var p2 = (Vector2)pointsTransform.GetChild(1).position;
            if (p2.y < p1.y)
            {
                var temp = p1;
                p1 = p2;
                p2 = temp;
            }

            p1 += new Vector2(0, offset.y);
            p2 += new Vector2(0, offset.y);
            return Vector2.Lerp(p1, p2, UnityEngine.Random.Range(0f, 1));
        }
    }

    /// <summary>
    /// Staggers the steps: the bow turns for half the normalized angle in seconds, the pull starts
    /// when that ends and lasts 0.3 s, and release waits for both plus shotDelay. With angle 0.5
    /// and shotDelay 1, release comes 0.25 + 0.3 + 1 = 1.55 s after the initial delay.
    /// </summary>
    IEnumerator orderShot(float normalizedAngle, float force, float shotDelay, float delay, Transform destination, float randomHit)
    {
        yield return new WaitForSeconds(delay);
        var bowDuration = normalizedAngle * 0.5f;
        var pullDuration = 0.3f;
        StartCoroutine(bow(normalizedAngle, bowDuration, 0));
        
        StartCoroutine(pull(1, pullDuration, bowDuration));
        StartCoroutine(shot(force, normalizedToAngle(normalizedAngle), destination, randomHit, bowDuration + pullDuration + shotDelay));
    }
    
    /// <summary>
    /// Maps 0 to 1 onto the angle range; when the archer is mirrored, each angle becomes 180 minus
    /// itself. With the defaults, 0.5 gives -0.1 degrees facing right and 180.1 degrees mirrored.
    /// </summary>
    private float normalizedToAngle(float normalizedAngle)
    {
        if (archer.archer.transform.lossyScale.x < 0)
        {
            var minimumAngle = 180 - this.minimumAngle;
            var maximumAngle = 180 - this.maximumAngle;
            return Mathf.Lerp(minimumAngle, maximumAngle, normalizedAngle);
        }
        else
        {
            return Mathf.Lerp(this.minimumAngle, this.maximumAngle, normalizedAngle);
        }
    }

    /// <summary>
    /// iTween calls bowingUpdate on this object by name with each tweened value, going from the
    /// archer's starting bow value to the target.
    /// </summary>
    IEnumerator bow(float normalizedAngle, float duration, float delay)
    {
        yield return new WaitForSeconds(delay);

        var ht = new Hashtable();
        ht.Add("from", archer.automaticStickmanStartBowing);
        ht.Add("to", normalizedAngle);
        ht.Add("time", duration);
        ht.Add("easeType", "linear");
        ht.Add("onupdate", "bowingUpdate");
        iTween.ValueTo(gameObject, ht);
    }

    /// <summary>
    /// Passes -1 for the pull argument; pullingUpdate does the reverse for the bow argument, so
    /// each tween feeds only its own value.
    /// </summary>
    void bowingUpdate(float value)
    {
        archer.archer.bowling(-1, value);
    }

    IEnumerator pull(float normalizedForce, float duration, float delay)
    {
        yield return new WaitForSeconds(delay);

        var ht = new Hashtable();
        ht.Add("from", 0);
        ht.Add("to", normalizedForce);
        ht.Add("time", duration);
        ht.Add("easeType", "linear");
        ht.Add("onupdate", "pullingUpdate");
        iTween.ValueTo(gameObject, ht);
    }

    void pullingUpdate(float value)
    {
        archer.archer.bowling(value, -1);
    }



    /// <summary>
    /// With no destination, the target stays NaN in both coordinates and is passed to the archer's
    /// shot as it is.
    /// </summary>
    IEnumerator shot(float force, float angle, Transform destination, float randomHit, float delay)
    {
        yield return new WaitForSeconds(delay);

        var destPos = new Vector2(float.NaN, float.NaN);
        if (destination != null)
        {
            destPos =  getRandomPosition(destination.GetComponent<RectTransform>(), randomHit);
        }

        archer.archer.shot(force, angle, destPos);
    }

    /// <summary>
    /// Solves for the launch velocity that keeps the x:y ratio of forceVector and reaches dest,
    /// measured from the launch point, under constant acceleration. From x = vx t + a1 t²/2 and y =
    /// vy t + a2 t²/2 with vx = k vy, the squared flight time is 2(kh - L)/(k a2 - a1). When that
    /// value is negative, Sqrt yields NaN, and so does the result.
    /// </summary>
    Vector2 getForceByVector(Vector2 forceVector, Vector2 dest, Vector2 accleration)
    {
        var L = dest.x;
        var h = dest.y;
        var k = forceVector.x / forceVector.y;

        var a1 = accleration.x;
        var a2 = accleration.y;

        var t = Mathf.Sqrt(-2 * (L - h * k) / (a2 * k - a1));

        var vx = ((h / t) - (a2 * t / 2)) * k;
        var vy = vx / k;

        return new Vector2(vx, vy);
    }

    /// <summary>
    /// Keeps objects whose name equals name exactly, or, with allCorrect false, contains it
    /// ignoring case; the input order is kept.
    /// </summary>
    private GameObject[] getAllChildByName(GameObject[] list, string name, bool allCorrect = true)
    {
        var newList = new System.Collections.Generic.List<GameObject>();
        foreach (GameObject gameObject in list)
        {
            if (allCorrect ? gameObject.name.Equals(name) : gameObject.name.ToLower().Contains(name.ToLower()))
            {
                newList.Add(gameObject);
            }
        }
        return newList.ToArray();
    }
}
