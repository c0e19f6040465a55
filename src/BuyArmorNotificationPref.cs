/*
 * Stores the counter that ShowEnoughCoinNotification uses to space out armor offers; a missing
 * value reads as 0 and every write is saved at once.
 */
using UnityEngine;

public static class BuyArmorNotificationPref
{
    static string ArmorNotificationCountKey = "ArmorNotificationCount";

    public static int GetArmorNotificationCount()
    {
        return PlayerPrefs.GetInt(ArmorNotificationCountKey, 0);
    }

    public static void SetArmorNotificationCount(int Number)
    {
        PlayerPrefs.SetInt(ArmorNotificationCountKey, Number);
        PlayerPrefs.Save();
    }
}
