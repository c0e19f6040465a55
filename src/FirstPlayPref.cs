/*
 * Stores in PlayerPrefs the local day the first-play reward was last given, as a day/month/year
 * string.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class FirstPlayPref
{
    static string FirstPlayKey = "Firstplay";

    public static bool isTodayRewarded()
    {
        string today = DateTime.Now.ToString("dd/MM/yyyy");

        string rewardedDate = PlayerPrefs.GetString(FirstPlayKey, string.Empty);

        // Only exact equality with today counts, so a missing key or any other day means not yet
        // rewarded.
        if(!today.Equals(rewardedDate))
        {
            return false;
        }

        return true;
    }

    public static void setTodayRewarded()
    {
        PlayerPrefs.SetString(FirstPlayKey, DateTime.Now.ToString("dd/MM/yyyy"));
        PlayerPrefs.Save();
    }
}
