/*
 * Gives a UI element a press animation, an optional click sound and two events: onTouched on press
 * and onClicked on a full click. Awake loads the sound and the Lurch clip from Resources and adds
 * the clip to an Animation on LurchTransform or on this object. Input comes either through
 * EventTrigger entries registered in Awake or, when animateonEventTrigger is off, through mouse
 * hit tests in Update. A press starts PlayAnimation, which steps the clip by real time, so the
 * lurch still plays when the time scale is zero.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class ButtonLurchController : MonoBehaviour
{
    public UnityEvent onClicked = new UnityEvent();
    Animation anim;
    AnimationClip clip;
    public bool HasSound = true;
    AudioClip clickSound;
    /// <summary>
    /// True while a press that began inside the rect is held. A release only counts as a click when
    /// this is set.
    /// </summary>
    bool handon = false;
    public Transform LurchTransform;
    public UnityEvent onTouched = new UnityEvent();
    public bool animateonEventTrigger = true;
    public bool Lurch = true;
    void Awake()
    {
#pragma warning disable 618
        clickSound = Resources.Load("touch3_01", typeof(AudioClip)) as AudioClip;
        clip = Resources.Load("Lurch", typeof(AnimationClip)) as AnimationClip;
#pragma warning restore 618
        if (LurchTransform != null)
        {
            anim = LurchTransform.GetComponent<Animation>();
            if (anim == null)
            {
                anim = LurchTransform.gameObject.AddComponent<Animation>();
            }
        }
        else
        {
            anim = GetComponent<Animation>();
            if (anim == null)
            {
                anim = gameObject.AddComponent<Animation>();
            }
        }

        anim.AddClip(clip, clip.name);
        // Clamp holds the last frame, and layer 100 lets the lurch override clips on lower layers
        // of the same Animation.
        anim[clip.name].wrapMode = WrapMode.Clamp;
        anim[clip.name].layer = 100;

        if (animateonEventTrigger)
        {
            // EventTrigger only gets pointer events over a raycast target, so a fully transparent
            // Image is added when the object has none.
            if (GetComponent<Image>() == null)
            {
                var img = gameObject.AddComponent<Image>();
                img.color = new Color(1, 1, 1, 0);
            }

            var trigger = GetComponent<EventTrigger>();
            if (trigger == null)
            {
                trigger = gameObject.AddComponent<EventTrigger>();
            }

            // PointerDown drives the press animation and sound. PointerClick, which needs press
            // and release on the object, drives onClicked.
            var pointerDownEntry = new EventTrigger.Entry();
            pointerDownEntry.eventID = EventTriggerType.PointerDown;
            pointerDownEntry.callback.AddListener(onPointerDown);
            trigger.triggers.Add(pointerDownEntry);

            var clickEntry = new EventTrigger.Entry();
            clickEntry.eventID = EventTriggerType.PointerClick;
            clickEntry.callback.AddListener(onPointerClicked);
            trigger.triggers.Add(clickEntry);
        }
    }
    void OnEnable()
    {
        // Sampling at time zero and then stopping puts the target back on the clip's first frame,
        // so a button disabled mid-lurch reappears at rest.
        anim[clip.name].normalizedTime = 0;
        anim.Play(clip.name);
        anim.Sample();
        anim.Stop();
    }
    void OnDisable()
    {
    }
    // Update is called once per frame
    void Update()
    {
        if (!animateonEventTrigger)
        {
            if (Input.GetMouseButtonDown(0))
            {
                RectTransform t = GetComponent<RectTransform>();
                var point = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                // The rect's local corners are turned into world space and compared with the mouse
                // point from Camera.main. The comparisons are strict, so a point exactly on an
                // edge misses.
                Vector2 mi = t.TransformPoint(t.rect.min);
                Vector2 ma = t.TransformPoint(t.rect.max);

                if (point.x > mi.x && point.x < ma.x && point.y > mi.y && point.y < ma.y)
                {
                    onPointerDown();

                    handon = true;
                }
                else
                {
                    handon = false;
                }
            }

            if (Input.GetMouseButtonUp(0))
            {
                RectTransform t = GetComponent<RectTransform>();
                var point = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                Vector2 mi = t.TransformPoint(t.rect.min);
                Vector2 ma = t.TransformPoint(t.rect.max);

                // A click needs both press and release inside the rect. Pressing inside and
                // releasing outside only resets handon.
                if (point.x > mi.x && point.x < ma.x && point.y > mi.y && point.y < ma.y && handon)
                {
                    onPointerClicked();
                }

                handon = false;
            }
        }
    }

    void onPointerClicked(BaseEventData data = null)
    {

        onClicked.Invoke();
    }
    void onPointerDown(BaseEventData data = null)
    {
        // A disabled component ignores presses even though its EventTrigger entries stay
        // registered.
        if (!this.enabled)
            return;
        // Stopping coroutines restarts the lurch from the beginning when the button is pressed
        // again mid-animation.
        StopAllCoroutines();
        if (Lurch)
        {
            StartCoroutine(PlayAnimation(anim, clip.name, false));
        }
        onTouched.Invoke();
        if (HasSound)
        {
            SoundController.i.AudioSource.PlayOneShot(clickSound);
        }
    }

    public IEnumerator PlayAnimation(Animation animation, string clipName, bool useTimeScale, System.Action onComplete = null)
    {
        // Without time scale, normalizedTime is set by hand from real elapsed time and sampled
        // each frame. With a 0.2 s clip, 0.05 s after the start it is 0.25.
        if (!useTimeScale)
        {

            // キャッシュ
            AnimationState _currState = animation[clipName];

            // アニメーション再生
            bool isPlaying = true;
            float _startTime = 0.0f;            // 開始時刻
            float _progressTime = 0.0f;         // 経過時間
            float _timeAtLastFrame = 0.0f;      // 前のフレームの時刻
            float _timeAtCurrentFrame = 0.0f;   // 現在のフレームの時刻
            float deltaTime = 0.0f;

            animation.Play(clipName);
            _timeAtLastFrame = Time.realtimeSinceStartup;

            while (isPlaying)
            {
                _timeAtCurrentFrame = Time.realtimeSinceStartup;
                deltaTime = _timeAtCurrentFrame - _timeAtLastFrame;
                _timeAtLastFrame = _timeAtCurrentFrame;

                _progressTime += deltaTime;
                _currState.normalizedTime = _progressTime / _currState.length;
                animation.Sample();               // 現在再生しているアニメーションのフレームを更新
                                                  // ループ、またはワンショットを判定
                if (_progressTime >= _currState.length)
                {
                    // ワンショット
                    if (_currState.wrapMode != WrapMode.Loop)
                    {
                        isPlaying = false;
                    }
                    // ループ
                    else
                    {
                        // A looping clip restarts its progress, so the coroutine runs until
                        // StopAllCoroutines and never reaches onComplete.
                        _progressTime = 0.0f;
                    }
                }
                yield return new WaitForEndOfFrame();
            }

            // onComplete runs one frame after the last sampled frame.
            yield return null;
            if (onComplete != null)
                onComplete();
        }
        else
        {
            // With time scale the clip plays normally, the coroutine ends at once and onComplete
            // is not called.
            animation.Play(clipName);
        }
    }
}
