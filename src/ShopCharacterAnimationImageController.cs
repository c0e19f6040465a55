/*
 * Plays a Spine character's skill animation at random intervals and returns to idle in between.
 * OnEnable starts a coroutine that waits a random time in the SkillDelayTime range, plays the
 * skill once, waits, switches to looping idle and reschedules itself. Update hides the main
 * graphic whenever the object's world x lies 500 or more from zero.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Spine;
using Spine.Unity;

public class ShopCharacterAnimationImageController : MonoBehaviour
{
    public Transform MainGrapic;
    public SkeletonGraphic SkeletonGraphic;

    public Vector2 SkillDelayTime = new Vector2(2, 7);
    public float SkillTime;

    public string IdleKey = "iddle";
    public string SkillKey = "skill";


    void Start()
    {

    }

    private void OnEnable()
    {
        StartCoroutine(PlaySkill(Random.Range(SkillDelayTime.x, SkillDelayTime.y)));
    }

    private void Update()
    {
        MainGrapic.gameObject.SetActive(Mathf.Abs(transform.position.x) < 500);
    }

    IEnumerator PlaySkill(float delay)
    {
        yield return new WaitForSecondsRealtime(delay);

        SkeletonGraphic.AnimationState.SetAnimation(0, SkillKey, false);
        // A SkillTime of zero or less falls back to the skill animation's own duration.
        yield return new WaitForSecondsRealtime(SkillTime <= 0 ? SkeletonGraphic.Skeleton.Data.FindAnimation(SkillKey).Duration : SkillTime);

        SkeletonGraphic.AnimationState.SetAnimation(0, IdleKey, true);

        StartCoroutine(PlaySkill(Random.Range(SkillDelayTime.x, SkillDelayTime.y)));
    }

}
