/*
 * An achievement whose description is the localized AchievementOnlineWinSurvival text with
 * maximumValue filled in; resetting it does nothing.
 */
using UnityEngine;

[CreateAssetMenuAttribute(fileName = "WinSurvivalAchievement", menuName = "StickmanArcher/Achievement_WinSurvivalAchievement", order = 1)]
public class WinSurvivalAchievement : ArchievementInterface {

	public override string description(){
		return string.Format (GameLanguage.getText ("AchievementOnlineWinSurvival"), maximumValue);
	}

	public override void resetArchievement(){
	}
}
