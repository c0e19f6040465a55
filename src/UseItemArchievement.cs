/*
 * The text fills the achievement's target into a localized template, and its progress is counted
 * by ArchievementList.addUseItemArchievement.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "UseItemArchievement", menuName = "StickmanArcher/Achievement_UseItemArchievement", order = 1)]
public class UseItemArchievement : ArchievementInterface {

	public override string description(){
		return string.Format (GameLanguage.getText ("AchievementUseItem"), maximumValue);
	}

	/// <summary>
	/// Nothing else to reset; setPicked has already set progress back to 0.
	/// </summary>
	public override void resetArchievement(){
	}
}
