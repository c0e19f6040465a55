/*
 * Exposes a Spine animation's start, complete and end events as inspector UnityEvents.
 */
using UnityEngine;
using UnityEngine.Events;

public class SpineAnimationEvent : MonoBehaviour
{
    public Spine.Unity.SkeletonAnimation Anim;

    [Space]
    public UnityEvent OnAnimationStart = new UnityEvent();
    public UnityEvent OnAnimationComplete = new UnityEvent();
    public UnityEvent OnAnimationFinish = new UnityEvent();
    public bool UseTimeScale = true;

    private void Awake()
    {
        // Copied in Awake, before the animation runs.
        Anim.UseTimeScale = UseTimeScale;
    }

    void Start()
    {
        // Subscribed in Start, so events before that are not forwarded; the track entry is
        // dropped, so listeners can't tell which animation fired.
        Anim.AnimationState.Start += (trackEntry) => OnAnimationStart.Invoke();

        Anim.AnimationState.Complete += (trackEntry) => OnAnimationComplete.Invoke();

        Anim.AnimationState.End += (trackEntry) => OnAnimationFinish.Invoke();
    }
}
