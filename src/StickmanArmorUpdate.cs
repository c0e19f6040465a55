/*
 * Copies a prefab's armor look, health, sounds and skill setup onto a live stickman. Matching
 * children are found by their path relative to each root. ArmorUpdateRegister marks the objects
 * that are cloned across. ClearStickmanArmor later destroys them by the same marker.
 */
using UnityEngine;

/// <summary>
/// Marker component: every object carrying it is cloned onto the stickman and later removed by
/// ClearStickmanArmor.
/// </summary>
public class ArmorUpdateRegister : MonoBehaviour {

	void Start () {
		
	}
}

public class StickmanArmorUpdate : MonoBehaviour {

	public StickmanArcherCharacter armors;

	void Start () {
		
	}

	public static void UpdateStickmanArmor(StickmanArcherCharacter prefab, StickmanArcherCharacter stickman, float healthScale){
		StickmanColorChange[] colorChanges = prefab.GetComponentsInChildren<StickmanColorChange>(true);
		foreach(StickmanColorChange colorChange in colorChanges){
			// Each color component is applied to the stickman child at the same relative path as
			// in the prefab.
			colorChange.ApplyColor(stickman.transform.Find(GetGameObjectPath(colorChange.transform, prefab.transform)));
		}
		ArmorUpdateRegister[] updateRegisters = prefab.GetComponentsInChildren<ArmorUpdateRegister>(true);
		foreach(ArmorUpdateRegister updateRegister in updateRegisters){
			// The clone goes under the stickman's equivalent of the marker's parent. Its name is
			// reset to drop the suffix Instantiate adds.
			Transform clone = Transform.Instantiate(updateRegister.transform, stickman.transform.Find(GetGameObjectPath(updateRegister.transform.parent, prefab.transform)), false);
			clone.transform.name = updateRegister.transform.name;
		}
		// Scales the prefab's maximum health, e.g. 100 at scale 1.5 gives 150.
		stickman.GetComponentInChildren<HealthController>(true).setMaximumHealth(prefab.GetComponentInChildren<HealthController>(true).maximumHealth * healthScale);
		stickman.beHitSound = prefab.beHitSound;
		stickman.dieSound = prefab.dieSound;
		// skill
		StickmanSkillInformation skillInformation = prefab.GetComponentInChildren<StickmanSkillInformation>(true);
        if (skillInformation != null)
        {
            if (skillInformation.SkillClip == null)
            {
                // no animation
                // use stickman prefab instead
                stickman.archer.SkillStickmanPrefab = prefab.transform.name.Replace("(Clone)", string.Empty).Trim(' ');
            }
            else
            {
                // animation
                // add animation to stickman
                stickman.archer.anim.AddClip(skillInformation.SkillClip, stickman.archer.skillState);
            }
            // loading time
            stickman.archer.SkillLoadingTime = skillInformation.SkillLoadingTime;
            stickman.archer.SkillApplyTime = skillInformation.SkillApplyTime;
        }
	}

    public static void ClearStickmanArmor(StickmanArcherCharacter stickman)
    {
        var registers = stickman.GetComponentsInChildren<ArmorUpdateRegister>(true);
        foreach (var register in registers)
        {
            // Unity's Destroy runs at the end of the frame, so the objects still exist for the
            // rest of this frame.
            Destroy(register.gameObject);
        }
    }

	/// <summary>
	/// Builds the slash-separated path from parent down to _transform, e.g. Root/Body/Arm with
	/// parent Root gives "Body/Arm". Returns an empty string when both are the same. If parent is
	/// not an ancestor, the path runs up to the scene root.
	/// </summary>
	public static string GetGameObjectPath(Transform _transform, Transform parent)
	{
		Transform t = _transform;
		if (t == parent) 
		{ 
			return string.Empty; 
		}
		string path = t.name;
		while(t.parent != null && t.parent != parent) 
		{
			t = t.parent;
			path = t.name + "/" + path;
		}
		return path;
	}
}
