/*
 * An achievement whose description is the localized AchievementOnlineWinMultiplayer text with
 * maximumValue filled in; resetting it does nothing.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "WinMultiplayerModeAchievement", menuName = "StickmanArcher/Achievement_WinMultiplayerModeAchievement", order = 1)]
public class WinMultiplayerModeAchievement : ArchievementInterface {

	public override string description(){
		return string.Format (GameLanguage.getText ("AchievementOnlineWinMultiplayer"), maximumValue);
	}

	public override void resetArchievement(){
	}
}
