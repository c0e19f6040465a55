/*
 * An achievement whose description is the localized AchievementOnlineWinCountdown text with
 * maximumValue filled in; resetting it does nothing.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "WinCountdownAchievement", menuName = "StickmanArcher/Achievement_WinCountdownAchievement", order = 1)]
public class WinCountdownAchievement : ArchievementInterface {

	public override string description(){
		return string.Format (GameLanguage.getText ("AchievementOnlineWinCountdown"), maximumValue);
	}

	public override void resetArchievement(){
	}
}
