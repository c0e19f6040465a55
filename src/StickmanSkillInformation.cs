/*
 * Holds a skill's loading time, apply time and animation clip as inspector data.
 */
using UnityEngine;

public class StickmanSkillInformation : MonoBehaviour
{
	public float SkillLoadingTime;
	public float SkillApplyTime;
	public AnimationClip SkillClip;

	void Start()
	{
	}
}
