/*
 * Turns a pointer drag on this UI rect into a bow shot for the linked stickman archer. The public
 * startDrag, Dragging and stopDrag methods take either the mouse position or the touch that began
 * inside the rect, and convert it into this transform's local space. The shot vector is the drag
 * start minus the current point. While dragging, setLine draws the pointers and the line, can snap
 * the vector to a guide vector and turn the stickman, and reports power and angle through
 * onDragging. On release, stopDrag turns the same values into a force and angle for onShootable.
 * Start must run before any drag call, because it links archerCharacter and the listeners.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class DragConsoleController : MonoBehaviour
{

    /// <summary>
    /// Chosen by updateGuideVector from initGuideVectors; a drag close enough to it in length and
    /// angle is snapped to it exactly.
    /// </summary>
    [NonSerialized]
    public Vector2 guideVector;
    public GuideVector[] initGuideVectors;
    /// <summary>
    /// Tolerances for snapping. The length difference and the angle in degrees must both be
    /// strictly below these.
    /// </summary>
    public float guideMagnitudeRange;
    public float guideAngleRange;

    [Serializable]
    public class GuideVector
    {
        public float screenRatio;
        public Vector2 guideVector;
    }
    
    
    /// <summary>
    /// Drag lengths in local units. Below the minimum the power is 0 and a release fires with force
    /// -1. At the maximum the power reaches 1.
    /// </summary>
    private float minimumDragDistance = 20f;
    private float maximumDragDistance = 25f;
    public float minimumAngle = -50.1f;
    public float maximumAngle = 49.9f;
    /// <summary>
    /// The force is minForce + power * maxForce, so with the defaults it runs from 200 to 600, not
    /// from 200 to 400.
    /// </summary>
    public float minForce = 200f;
    public float maxForce = 400f;
    public bool flipStickman = false;

    public ShotEvent onShootable = new ShotEvent();
    public PerfectShot onPerfectGuideShot = new PerfectShot();
    [NonSerialized]
    public DSingleEvent onDragging = new DSingleEvent();
    public StickmanDieEvent dieEvent  = new StickmanDieEvent();
    public UnityEvent onDie = new UnityEvent();

    /// <summary>
    /// -1 means no touch is tracked and the mouse is used. It is reset to -1 after every release.
    /// </summary>
    private int fingerID = -1;


    private Image StartImage;
    private Image EndImage;
    private Image LineImage;

    public StickmanUpdater stickman;
    [NonSerialized]
    public StickmanArcherCharacter archerCharacter;
    private RectTransform rectTransform;
    private RectTransform pointer_start;
    private RectTransform pointer_end;
    private RectTransform line;
    private AudioClip aiming;
    private AudioSource audioSource;
    private BowGuideController guideView;


    public bool showGuide = false;

    private StickmanArcherCharacter rival;

    private bool inDrag = false;

    [Serializable]
    public class ShotEvent : UnityEvent<float, float, Vector3>
    {
    }

    public class PerfectShot : UnityEvent<bool>
    {
    }

    [Serializable]
    public class DSingleEvent : UnityEvent<float, float>
    {
    }

    [Serializable]
    public class StickmanDieEvent : UnityEvent<StickmanArcherCharacter>
    {
    }

    private Vector2 startPosition;

    /// <summary>
    /// Picks the entry whose screenRatio is closest to the current width/height ratio. For example,
    /// with entries 0.5 and 0.75 and a current ratio of 0.6, the differences are 0.1 and 0.15, so
    /// the 0.5 entry wins. On a tie, OrderBy keeps array order, so the earlier entry wins.
    /// </summary>
    public void updateGuideVector()
    {
        var screenRatio = getScreenRatio();

        guideVector = initGuideVectors.OrderBy(gv => Mathf.Abs(gv.screenRatio-screenRatio))
                                      .FirstOrDefault().guideVector;
    }

    void Awake()
    {
        audioSource= gameObject.AddComponent<AudioSource>();
        audioSource.volume = 1;
        aiming = Resources.Load("aiming", typeof(AudioClip)) as AudioClip;
        audioSource.clip = aiming;
    }

    void Start()
    {
        rectTransform = GetComponent<RectTransform>();
        pointer_start = transform.Find("Pointer-Start").GetComponent<RectTransform>();
        pointer_end = transform.Find("Pointer-End").GetComponent<RectTransform>();
        line = transform.Find("Line").GetComponent<RectTransform>();

        StartImage = pointer_start.GetComponent<Image>();
        EndImage = pointer_end.GetComponent<Image>();
        LineImage = line.GetComponent<Image>();

        showContent(false);

        // Links the archer's shot and bowling handlers to the events here, and its death to
        // onStickmanArcherDie. stickman must be assigned before Start.
        archerCharacter = stickman.stickman;
        onShootable.AddListener(archerCharacter.archer.shot);
        onDragging.AddListener(archerCharacter.archer.bowling);
        archerCharacter.health.onDie.AddListener(onStickmanArcherDie);
    }

    private void UpdateGuideView()
    {
        // Makes one hidden copy of the archer's guide, parented here, and reuses it afterwards.
        // Every call then moves it onto the archer's guide.
        if (guideView == null)
        {
            guideView = Instantiate(archerCharacter.archer.guide, transform, false);
            guideView.gameObject.SetActive(false);
        }

        guideView.transform.position = archerCharacter.archer.guide.transform.position;
    }

    private void onStickmanArcherDie()
    {
        // Fires the argument-less event before the one that carries the character, then destroys
        // this whole GameObject.
        onDie.Invoke();
        dieEvent.Invoke(archerCharacter);
        Destroy(gameObject);
    }

    private GameObject[] getAllChildByName(GameObject[] list, string name, bool allCorrect = true)
    {
        List<GameObject> objs = new List<GameObject>();
        foreach (var go in list)
        {
            if (allCorrect ? go.name.Equals(name) : go.name.ToLower().Contains(name.ToLower()))
            {
                objs.Add(go);
            }
        }

        return objs.ToArray();
    }

    public void startDrag()
    {
        _startDrag();
    }

    /// <summary>
    /// A Dragging call that arrives with no drag in progress starts one instead of moving the line.
    /// </summary>
    public void Dragging()
    {
        if (!inDrag)
        {
            startDrag();
        }
        else
            _Dragging();
    }

    public void stopDrag()
    {
        _stopDrag();
    }

    public void _startDrag()
    {
        if (showGuide)
            updateGuideVector();
        Vector2 position = mousePosition();
        // The aiming sound plays only for characters whose name contains "archer", in any case.
        if(archerCharacter.name.ToLower().Contains("archer")){
            audioSource.time = 0f;
            audioSource.Play();
        }
        
        // Scans the touches from last to first and tracks the first one found whose point falls
        // inside this rect in local space. If none does, fingerID keeps its value and the mouse
        // position stays in use.
        for (int i = Input.touches.Length - 1; i >= 0; i --) {
            Touch touch = Input.touches [i];
            if (rectTransform.rect.Contains (rectTransform.InverseTransformPoint (Camera.main.ScreenToWorldPoint (touch.position)))) {
                fingerID = touch.fingerId;
                break;
            }
        }

        Touch t = getTouch (fingerID);

        // A NaN x is the marker from getTouch for "finger not present", so the mouse position is
        // kept.
        if (!float.IsNaN (t.position.x)) {
            position = Camera.main.ScreenToWorldPoint (t.position);
        }

        startDrag(transform.InverseTransformPoint(position));
    }



    public void _Dragging()
    {
        Vector2 position = mousePosition();
        
        Touch t = getTouch (fingerID);

        if(!float.IsNaN(t.position.x)){
            position = Camera.main.ScreenToWorldPoint(t.position);
        }

        Dragging(transform.InverseTransformPoint(position));
    }

    public void _stopDrag()
    {
        Vector2 position = mousePosition();
        
        Touch t = getTouch (fingerID);

        if(!float.IsNaN(t.position.x)){
            position = Camera.main.ScreenToWorldPoint(t.position);
        }

        stopDrag(transform.InverseTransformPoint(position));

        // Clears the tracked finger only after the release is handled, so stopDrag still reads
        // that touch.
        fingerID = -1;
    }


    private Touch getTouch (int fingerID)
    {
        Touch[] touches = Input.touches;
        foreach (Touch t in touches) {
            if (t.fingerId == fingerID) {
                return t;
            }
        }

        // Returns a Touch whose position is NaN when no touch has this id. Callers test x for NaN
        // instead of checking for null.
        return new Touch { position = new Vector2(float.NaN, float.NaN) };
    }

    private void startDrag(Vector2 position)
    {
        inDrag = true;

        showContent(true);

        startPosition = position;
    }
    
    private Vector2 mousePosition()
    {
        return Camera.main.ScreenToWorldPoint(Input.mousePosition);
    }

    private void Dragging(Vector2 position)
    {
        if (!inDrag) return;

        setLine(startPosition, position);
    }

    private void stopDrag(Vector2 position)
    {
        if (!inDrag) return;

        inDrag = false;
        
        showContent(false);
        
        // Start minus release, so the vector points opposite to the pull. With showGuide, it is
        // clamped to maximumDragDistance and may be snapped before the values are taken.
        Vector3 shotVector = startPosition - position;
        if(showGuide){
            shotVector = Vector3.ClampMagnitude(shotVector, maximumDragDistance);
            shotVector = dragVectorToGuideVector(shotVector);
        }
        Vector2 value = getValue(shotVector);
        float force = (minForce + value.x * maxForce);
        
        // Mirrored limits for an archer facing left (negative lossyScale.x). With the defaults, a
        // mid value of 0.5 gives Lerp(230.1, 130.1, 0.5) = 180.1, while facing right gives -0.1.
        float offsetMinimumAngle = 180 - minimumAngle;
        float offsetMaximumAngle = 180 - maximumAngle;
        
        float angle = archerCharacter.archer.transform.lossyScale.x < 0 ? Mathf.Lerp(offsetMinimumAngle, offsetMaximumAngle, value.y) :  Mathf.Lerp(minimumAngle, maximumAngle, value.y);

        // A frozen archer never shoots. A drag shorter than minimumDragDistance still fires, but
        // with force -1.
        if (!archerCharacter.freeze)
        {
            if (onShootable != null)
            {
                onShootable.Invoke(shotVector.magnitude < minimumDragDistance ? -1 : force, angle, new Vector3(Single.NaN, Single.NaN));
            }
        }

        // Exact equality holds when dragVectorToGuideVector returned guideVector itself, so the
        // perfect-shot event tells whether the drag was snapped.
        var fitToGuideVector = shotVector.x == guideVector.x && shotVector.y == guideVector.y;
        
        onPerfectGuideShot.Invoke(showGuide && fitToGuideVector);

        archerCharacter.archer.hideGuide();

        if (guideView != null)
        {
            guideView.hide();
        }
    }

    /// <summary>
    /// Convert to Vector in guide
    /// </summary>
    private Vector2 dragVectorToGuideVector(Vector2 dragVector)
    {
        // For example, with a guide of (20,10), length about 22.36, a range of 2 and a drag of
        // length 21 at a small angle, the difference is about 1.36, so the guide is returned.
        if (Mathf.Abs(dragVector.magnitude - guideVector.magnitude) < guideMagnitudeRange
            && Vector2.Angle(dragVector, guideVector) < guideAngleRange)
        {
            return guideVector;
        }

        return dragVector;
    }

    private void showContent(bool show){
        pointer_start.gameObject.SetActive(show);
        pointer_end.gameObject.SetActive(show);
        line.gameObject.SetActive(show);
    }

    private void setLine(Vector2 start, Vector2 stop){
        Vector3 shotVector = start - stop;

        if (showGuide){
            shotVector = Vector3.ClampMagnitude(shotVector, maximumDragDistance);
            shotVector = dragVectorToGuideVector(shotVector);
        }
        
        // Turns the stickman toward the sign of the shot's x, calling setWatchRight only when the
        // current facing disagrees. An x of exactly 0 changes nothing.
        if (flipStickman)
        {
            if (shotVector.x > 0)
            {
                if (archerCharacter.archer.transform.lossyScale.x < 0)
                {
                    stickman.setWatchRight(true);
                }
            }
            else if (shotVector.x < 0)
            {
                if (archerCharacter.archer.transform.lossyScale.x >= 0)
                {
                    stickman.setWatchRight(false);
                }
            }
        }

        // The line uses the raw drag, so it follows the finger even when the values come from the
        // clamped or snapped shotVector.
        Vector2 dir = start - stop;
        var fitToGuideVector = shotVector.x == guideVector.x && shotVector.y == guideVector.y;
        
        pointer_start.localPosition = start;
        pointer_end.localPosition = stop;
        
        line.anchoredPosition = start;
        line.transform.localRotation = UniversalFunc.vector2toQuaternion(dir, 0f);

        line.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, dir.magnitude);
        
        UpdateVisible(shotVector.magnitude >= minimumDragDistance);
        
        Vector2 value = getValue(shotVector);
        
        if (!archerCharacter.freeze)
        {
            if (onDragging != null)
            {
                if (shotVector.magnitude >= 0.1f)
                {
                    // The first time a long-enough drag happens while the archer's guide parent is
                    // active, this previews the trajectory of the guide vector itself with the
                    // copy from UpdateGuideView. The later onDragging call then overrides the
                    // guide values with the real ones.
                    if (showGuide && archerCharacter.archer.guide != null && archerCharacter.archer.guide.transform.parent.gameObject.activeInHierarchy)
                    {
                        if (guideView == null || !guideView.gameObject.activeInHierarchy)
                        {
                            Vector2 guideValue = getValue(guideVector);
                            onDragging.Invoke(guideValue.x, guideValue.y);

                            UpdateGuideView();

                            var generator = archerCharacter.GetComponentInChildren<WeaponGenerator>();

                            float force = (minForce + guideValue.x * maxForce);

                            var forceVector = guideVector.normalized * force;

                            guideView.gameObject.SetActive(true);
                            guideView.preview(forceVector,
                                              Physics2D.gravity * generator.arrowPrefab
                                                                           .GetComponent<ArrowController>()
                                                                           .realGravityScale,
                                              UniversalFunc.parseColor("FFFFFF8F"));
                        }
                    }

                    // Listeners get the power and angle values in 0..1 from getValue on every
                    // frame of a drag at least 0.1 long.
                    onDragging.Invoke(value.x, value.y);
                    
                    if (showGuide)
                    {
                        if (shotVector.magnitude >= minimumDragDistance)
                        {
                            var generator = archerCharacter.GetComponentInChildren<WeaponGenerator>();

                            float force = (minForce + value.x * maxForce);
                        
                            Vector2 forceVector = shotVector.normalized * force;
                        
                            // Deferred to the end of the frame through endFrameAction. The
                            // trajectory for the actual shot vector is shown only once the drag
                            // reaches minimumDragDistance; below that it is hidden.
                            StartCoroutine(endFrameAction(() => 
                                archerCharacter.archer.showGuide(forceVector,
                                                                      Physics2D.gravity * generator.arrowPrefab
                                                                                                            .GetComponent<ArrowController>()
                                                                                                            .realGravityScale,
                                                                      (fitToGuideVector ? UniversalFunc.parseColor("00FF37FF") : UniversalFunc.parseColor("fffff"))) ));
                        }
                        else
                        {
                            archerCharacter.archer.hideGuide();
                        }
                    }
                }
            }
        }
    }

    private void UpdateVisible(bool shootable)
    {
        // The pointer colors tell whether the current drag reaches minimumDragDistance.
        if (shootable)
        {
            StartImage.color = FuncStr.parseColor("1DB600");
            EndImage.color = FuncStr.parseColor("1DB600");
        }
        else
        {
            StartImage.color = FuncStr.parseColor("F80000");
            EndImage.color = FuncStr.parseColor("F80000");
        }
    }

    IEnumerator endFrameAction(Action action)
    {
        yield return new WaitForEndOfFrame();
        action();
    }

    private Vector2 getValue(Vector2 vector)
    {
        // Chooses the mirrored mapping when the archer faces left, so that the same angle value
        // means the same aim on both sides.
        return archerCharacter.archer.transform.lossyScale.x < 0 ?  getInverseValue(vector) : getValueNormal(vector);
    }

    private Vector2 getValueNormal(Vector2 vector)
    {
        // Power scales linearly between the two drag distances and is clamped to 0..1. For
        // example, a length of 22.5 gives (22.5 - 20) / 5 = 0.5.
        float power = Mathf.Max(0f, Mathf.Min(1f, (vector.magnitude - minimumDragDistance) / (maximumDragDistance - minimumDragDistance)));

        float angle = UniversalFunc.vector2ToAngle(vector);

        float midAngle = (maximumAngle + minimumAngle)/2;

        var offsetOfAngleValue = UniversalFunc.offsetOfAngle(angle, midAngle);
        
        // With the defaults, the midAngle is -0.1 and the span is 100. An offset of 0 from the
        // midpoint gives 0.5, and an offset of +50 gives 1. The final Clamp keeps the result in
        // 0..1.
        var angleOffset = offsetOfAngleValue + (maximumAngle - minimumAngle) / 2;
        
        var angleValue = angleOffset / (maximumAngle - minimumAngle);

        var sign = UniversalFunc.offsetOfAngle(angle, midAngle);

        if (sign >= 0 && Mathf.Abs(angleValue) > 1f)
        {
            angleValue = 1f;
        }
        else if(sign < 0 && Mathf.Abs(angleValue) < 0f)
        {
            angleValue = 0f;
        }
        
        return new Vector2(power, Mathf.Clamp(angleValue, 0f, 1f));
    }
    
    private Vector2 getInverseValue(Vector2 vector)
    {
        float offsetMinimumAngle = 180 - minimumAngle;
        float offsetMaximumAngle = 180 - maximumAngle;

        float power = Mathf.Max(0f, Mathf.Min(1f, (vector.magnitude - minimumDragDistance) / (maximumDragDistance - minimumDragDistance)));

        float angle = UniversalFunc.vector2ToAngle(vector);

        // Same as getValueNormal, but on the 230.1..130.1 range. The span is negative, so the
        // mapping runs in reverse.
        float midAngle = (offsetMaximumAngle + offsetMinimumAngle)/2;

        var offsetOfAngleValue = UniversalFunc.offsetOfAngle(angle, midAngle);
        
        var angleOffset = offsetOfAngleValue + (offsetMaximumAngle - offsetMinimumAngle) / 2;
        
        var angleValue = angleOffset / (offsetMaximumAngle - offsetMinimumAngle);

        var sign = UniversalFunc.offsetOfAngle(angle, midAngle);

        if (sign < 0 && Mathf.Abs(angleValue) > 1f)
        {
            angleValue = 1f;
        }
        else if(sign >= 0 && Mathf.Abs(angleValue) < 0f)
        {
            angleValue = 0f;
        }
        
        return new Vector2(power, Mathf.Clamp(angleValue, 0f, 1f));
    }

    private float getScreenRatio()
    {
        var resizer = GetComponentInParent<RectTransformResizeByAds>();
        RectTransform canvasRt = resizer != null ? resizer.GetComponent<RectTransform>() : null;

        // Falls back to a ratio of 1 when no RectTransformResizeByAds parent exists.
        if (canvasRt == null)
        {
            return 1;
        }
        
        return canvasRt.rect.width/canvasRt.rect.height;
    }
}
