using UnityEngine;
using System.Collections;

/// <summary>
/// Copies a source stickman's weapon setup onto an existing archer. SetWeapon copies local rotation
/// and anchored position for a fixed list of bone paths, swaps the WeaponRegister objects, replaces
/// each named animation clip while keeping its playback state, copies shot timing, and then
/// restarts the animation in bowing or idle state. Every path and state name must exist on both
/// characters.
/// </summary>
public static class StickmanWeaponUpdateFunction
{
	public static void SetWeapon(StickmanArcherCharacter Archer, StickmanArcherCharacter Source)
	{
		GameSceneManager.freeMemory ();

		// Each path step named like StickmanStartGenerator.colliderName must exist under both
		// characters. Only local values are copied, so the order of these calls does not change
		// the result.
		SetTransformValue (Archer, Source, "Stickman/Pelvis_BBB");
		SetTransformValue (Archer, Source, "Stickman/Pelvis_BBB/TTTTTTTT");
		SetTransformValue (Archer, Source, "Stickman/Pelvis_BBB/TTTTTTTT/R_Femoral_LLL/TTTTTTTT");
		SetTransformValue (Archer, Source, "Stickman/Pelvis_BBB/TTTTTTTT/BackBone_BBB/TTTTTTTT");
		SetTransformValue (Archer, Source, "Stickman/Pelvis_BBB/TTTTTTTT/R_Femoral_LLL");
		SetTransformValue (Archer, Source, "Stickman/Pelvis_BBB/TTTTTTTT/BackBone_BBB/TTTTTTTT/Shoulder_BBB/TTTTTTTT/Neck_HHH");
		SetTransformValue (Archer, Source, "Stickman/Pelvis_BBB/TTTTTTTT/BackBone_BBB/TTTTTTTT/Shoulder_BBB/TTTTTTTT/Hand_HHHAND/TTTTTTTT");
		SetTransformValue (Archer, Source, "Stickman/Pelvis_BBB/TTTTTTTT/R_Femoral_LLL/TTTTTTTT/R_Leg_LLL");
		SetTransformValue (Archer, Source, "Stickman/Pelvis_BBB/TTTTTTTT/BackBone_BBB/TTTTTTTT/Shoulder_BBB/TTTTTTTT/Hand_HHHAND/TTTTTTTT/L_Arm_HHHAND/TTTTTTTT/L_Wrist_HHHAND/TTTTTTTT");
		SetTransformValue (Archer, Source, "Stickman/Pelvis_BBB/TTTTTTTT/L_Femoral_LLL/TTTTTTTT/L_Leg_LLL/TTTTTTTT");
		SetTransformValue (Archer, Source, "Stickman/Pelvis_BBB/TTTTTTTT/BackBone_BBB/TTTTTTTT/Shoulder_BBB/TTTTTTTT/Neck_HHH/TTTTTTTT/Head_HHH");
		SetTransformValue (Archer, Source, "Stickman/Pelvis_BBB/TTTTTTTT/BackBone_BBB/TTTTTTTT/Shoulder_BBB/TTTTTTTT/Neck_HHH/TTTTTTTT/Head_HHH/TTTTTTTT");
		SetTransformValue (Archer, Source, "Stickman/Pelvis_BBB/TTTTTTTT/BackBone_BBB/TTTTTTTT/Shoulder_BBB/TTTTTTTT/Neck_HHH/TTTTTTTT");
		SetTransformValue (Archer, Source, "Stickman/Pelvis_BBB/TTTTTTTT/L_Femoral_LLL");
		SetTransformValue (Archer, Source, "Stickman/Pelvis_BBB/TTTTTTTT/BackBone_BBB/TTTTTTTT/Shoulder_BBB/TTTTTTTT");
		SetTransformValue (Archer, Source, "Stickman/Pelvis_BBB/TTTTTTTT/BackBone_BBB/TTTTTTTT/Shoulder_BBB/TTTTTTTT/Hand_HHHAND/TTTTTTTT/R_Arm_HHHAND/TTTTTTTT/R_Wrist_HHHAND");
		SetTransformValue (Archer, Source, "Stickman/Pelvis_BBB/TTTTTTTT/BackBone_BBB/TTTTTTTT/Shoulder_BBB/TTTTTTTT/Hand_HHHAND/TTTTTTTT/L_Arm_HHHAND/TTTTTTTT");
		SetTransformValue (Archer, Source, "Stickman/Pelvis_BBB/TTTTTTTT/BackBone_BBB/TTTTTTTT/Shoulder_BBB/TTTTTTTT/Hand_HHHAND/TTTTTTTT/L_Arm_HHHAND/TTTTTTTT/L_Wrist_HHHAND");
		SetTransformValue (Archer, Source, "Stickman/Pelvis_BBB/TTTTTTTT/L_Femoral_LLL/TTTTTTTT/L_Leg_LLL");
		SetTransformValue (Archer, Source, "Stickman/Pelvis_BBB/TTTTTTTT/R_Femoral_LLL/TTTTTTTT/R_Leg_LLL/TTTTTTTT");
		SetTransformValue (Archer, Source, "Stickman/Pelvis_BBB/TTTTTTTT/BackBone_BBB/TTTTTTTT/Shoulder_BBB/TTTTTTTT/Hand_HHHAND");
		SetTransformValue (Archer, Source, "Stickman/Pelvis_BBB/TTTTTTTT/BackBone_BBB/TTTTTTTT/Shoulder_BBB");
		SetTransformValue (Archer, Source, "Stickman/Pelvis_BBB/TTTTTTTT/L_Femoral_LLL/TTTTTTTT");
		SetTransformValue (Archer, Source, "Stickman/Pelvis_BBB/TTTTTTTT/BackBone_BBB/TTTTTTTT/Shoulder_BBB/TTTTTTTT/Hand_HHHAND/TTTTTTTT/R_Arm_HHHAND");
		SetTransformValue (Archer, Source, "Stickman/Pelvis_BBB/TTTTTTTT/BackBone_BBB/TTTTTTTT/Shoulder_BBB/TTTTTTTT/Hand_HHHAND/TTTTTTTT/L_Arm_HHHAND");
		SetTransformValue (Archer, Source, "Stickman/Pelvis_BBB/TTTTTTTT/BackBone_BBB/TTTTTTTT/Shoulder_BBB/TTTTTTTT/Hand_HHHAND/TTTTTTTT/R_Arm_HHHAND/TTTTTTTT/R_Wrist_HHHAND/TTTTTTTT");
		SetTransformValue (Archer, Source, "Stickman/Pelvis_BBB/TTTTTTTT/BackBone_BBB");
		SetTransformValue (Archer, Source, "Stickman/Pelvis_BBB/TTTTTTTT/BackBone_BBB/TTTTTTTT/Shoulder_BBB/TTTTTTTT/Hand_HHHAND/TTTTTTTT/R_Arm_HHHAND/TTTTTTTT");

		// Existing registers are destroyed before the source's ones are cloned in, so the loop
		// cannot catch the new copies.
		foreach (WeaponGenerator wg in Archer.GetComponentsInChildren<WeaponGenerator>(true))
			wg.Destroyed = true;
		foreach (WeaponRegister wr in Archer.GetComponentsInChildren<WeaponRegister>(true))
			GameObject.Destroy (wr.gameObject);
		foreach (WeaponRegister wr in Source.GetComponentsInChildren<WeaponRegister>(true)) {
			string _path = StickmanArmorUpdate.GetGameObjectPath (wr.transform.parent, Source.transform);
			// Each clone goes under the Archer transform at the same relative path its original's
			// parent has under Source.
			WeaponRegister newRegister = GameObject.Instantiate (wr, Archer.transform.Find (_path), false);
			// The name is restored because Instantiate appends "(Clone)", which would break later
			// lookups by name.
			newRegister.transform.name = wr.transform.name;
			foreach (Rigidbody2D r in newRegister.GetComponentsInChildren<Rigidbody2D>(true))
				r.bodyType = RigidbodyType2D.Kinematic;
		}

		ChangeClip (Archer, Source, Archer.archer.idleState);
		ChangeClip (Archer, Source, Archer.archer.bowingState);
		ChangeClip (Archer, Source, Archer.archer.pullingState);
		ChangeClip (Archer, Source, Archer.archer.shotState);
		ChangeClip (Archer, Source, Archer.archer.beHitState);
		ChangeClip (Archer, Source, Archer.archer.walkToWardState);
		ChangeClip (Archer, Source, Archer.archer.walkBackWardState);
		ChangeClip (Archer, Source, Archer.archer.walkStopState);

		// Points the default clip at the idle state's clip that ChangeClip has just added.
		Archer.archer.anim.clip = Archer.archer.anim [Archer.archer.idleState].clip;

		Archer.archer.arrowLoadingTime = Source.archer.arrowLoadingTime;
		Archer.archer.delayShot = Source.archer.delayShot;
		// Rewind sets every state back to its start; the bowing check then chooses which state the
		// archer re-enters.
		Archer.archer.anim.Rewind ();
		if (Archer.archer.anim.IsPlaying(Archer.archer.bowingState))
			Archer.archer.bowling ();
		else
			Archer.archer.idle ();
	}

	/// <summary>
	/// Waits until the end of the current frame, then runs action once.
	/// </summary>
	private static IEnumerator CoroutineOnFrame(System.Action action)
	{
		yield return new WaitForEndOfFrame();
		action();
	}

	private static void ChangeClip(StickmanArcherCharacter Archer, StickmanArcherCharacter Source, string clipName)
	{
		// Layer, weight, normalized time, speed and playing state are read before RemoveClip
		// discards the old state.
		bool isPlaying = Archer.archer.anim.IsPlaying(clipName);
		int layer = Archer.archer.anim[clipName].layer;
		float weight = Archer.archer.anim[clipName].weight;
		float time = Archer.archer.anim[clipName].normalizedTime;
		float speed = Archer.archer.anim[clipName].speed;
		
		Archer.archer.anim.RemoveClip(clipName);
		Archer.archer.anim.AddClip(Source.archer.anim[clipName].clip, clipName);

		Archer.archer.anim[clipName].layer = layer;
		Archer.archer.anim[clipName].weight = weight;
		// A NaN normalized time from the old state is stored as 0 so the new clip starts from its
		// beginning.
		Archer.archer.anim[clipName].normalizedTime = float.IsNaN(time) ? 0 : time;
		Archer.archer.anim[clipName].speed = speed;

		if (isPlaying)
			Archer.archer.anim.Play(clipName);
	}

	private static void SetTransformValue(StickmanArcherCharacter Archer, StickmanArcherCharacter Source, string Path)
	{
		// Transform.Find returns null for a missing path, and the GetComponent calls below then
		// throw.
		Transform A = Archer.transform.Find (Path);
		Transform B = Source.transform.Find (Path);
		RectTransform rA = A.GetComponent<RectTransform> ();
		RectTransform rB = B.GetComponent<RectTransform> ();

		A.transform.localRotation = B.transform.localRotation;
		// anchoredPosition is relative to the parent's anchors, so bones keep their place within
		// the hierarchy rather than in world space.
		rA.anchoredPosition = rB.anchoredPosition;
	}
}
