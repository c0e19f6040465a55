/*
 * Loads the achievement list from Resources on first access and caches it. It answers whether any
 * entry can be claimed now and adds item uses to every UseItemArchievement entry.
 */
using System;
using UnityEngine;

[CreateAssetMenu(fileName = "ArchievementList", menuName = "StickmanArcher/ArchievementList", order = 1)]
public class ArchievementList : ScriptableObject
{
    [Serializable]
    public class ArchievementInfo
    {
        // Entries of one type are shown one at a time, in list order.
        public int type;
        public ArchievementInterface script;
    }

    public ArchievementInfo[] archievements;

    static ArchievementList _instance;
    public static ArchievementList instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = Resources.Load<ArchievementList>("ArchievementList");
            }
            return _instance;
        }
    }

    public bool hasUnClaimedAchievement()
    {
        foreach (ArchievementInfo info in archievements)
        {
            // An entry is claimable when its progress has reached its maximum, unless it pays once
            // a day and was already claimed today; for example, progress 5 with maximum 5 and
            // rewardOnceADay false returns true.
            if (info.script.pref.getValue() >= info.script.maximumValue && !(info.script.rewardOnceADay && info.script.isPickedRewardToday()))
            {
                return true;
            }
        }
        return false;
    }

    public void addUseItemArchievement(int count)
    {
        foreach (ArchievementInfo info in archievements)
        {
            if (info.script is UseItemArchievement)
            {
                // The count is added without a cap, so progress can go past maximumValue.
                info.script.pref.setValue(info.script.pref.getValue() + count);
            }
        }
    }
}
