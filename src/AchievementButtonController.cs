/*
 * Shows the achievement popup on click and keeps a HighLight child visible only while some
 * achievement is unclaimed, refreshing on enable or whenever UpdateButton is called.
 */
using UnityEngine;

public class AchievementButtonController : MonoBehaviour {
	
	void Start () 
	{
	}

	public void showAchievement(){
		ArchievementController.showAchievementPopup ();
	}

	void OnEnable(){
		UpdateContent ();
	}

	public void UpdateContent(){
		if (ArchievementList.instance.hasUnClaimedAchievement ()) {
			transform.Find ("HighLight").gameObject.SetActive (true);
		}else{
			transform.Find ("HighLight").gameObject.SetActive (false);
		}
	}

	public static void UpdateButton(){
		// Finds the active buttons in the scene so a claim elsewhere updates each of their
		// highlights.
		AchievementButtonController[] achievementButtons = FindObjectsOfType<AchievementButtonController>();
		foreach (var button in achievementButtons) {
			button.UpdateContent ();
		}
	}
}
