/*
 * A Spine-animated object used as a template. Play clones it under the same parent and position,
 * sets the clone's facing, activates it, and returns duration so a caller can schedule the next
 * clone. Each instance mirrors itself in Start according to Left and clears its trail points.
 * StopAnimation and ResumeAnimation freeze or restore playback through the time scale.
 */
using System.Security.Principal;
using UnityEngine;

public class OnlineButtonAnimationController : MonoBehaviour
{
    /// <summary>
    /// Not serialized; Play sets it on the clone before the clone's Start reads it.
    /// </summary>
    [System.NonSerialized] public bool Left = true;

    public Transform FlipTransform;

    public float duration = 1.0f;

    private Spine.Unity.SkeletonAnimation _SkeletonAnimation;
    Spine.Unity.SkeletonAnimation SkeletonAnimation
    {
        get
        {
            if(_SkeletonAnimation == null)
            {
                // Includes inactive children; the result is found on first use and cached.
                _SkeletonAnimation = GetComponentInChildren<Spine.Unity.SkeletonAnimation>(true);
            }
            return _SkeletonAnimation;
        }
    }

    void Start()
    {
        // Left keeps the x scale positive and right makes it negative; Abs gives the same result
        // even if the template's scale is already negative.
        transform.localScale = new Vector3((Left ? 1 : -1) * Mathf.Abs(transform.localScale.x), transform.localScale.y, transform.localScale.z);

        ClearTrail();
    }

    public float Play(bool Left)
    {
        OnlineButtonAnimationController anim = Instantiate(this, transform.parent, false);
        anim.transform.position = transform.position;
        anim.Left = Left;
        anim.gameObject.SetActive(true);

        return duration;
    }

    public void ClearTrail()
    {
        foreach(var trail in GetComponentsInChildren<TrailRenderer>(true))
        {
            trail.Clear();
        }
    }

    public void StopAnimation()
    {
        SkeletonAnimation.timeScale = 0.0f;
    }

    public void ResumeAnimation()
    {
        SkeletonAnimation.timeScale = 1.0f;
    }

    public void Destroy()
    {
        Destroy(gameObject);
    }
}
