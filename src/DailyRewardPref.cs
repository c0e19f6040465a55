/*
 * Tracks the daily reward day in PlayerPrefs: one key per calendar date, written as dd/MM/yyyy
 * from local time, marks that day claimed, and a counter holds the next day to grant.
 */
using System;
using UnityEngine;

public static class DailyRewardPref
{
    private static string todayRewardKey = "todayReward";
    private static string todayRewardDayIDKey = "todayRewardDayID";

    public static bool isTodayRewarded()
    {
        string today = DateTime.Now.ToString("dd/MM/yyyy");
        if (PlayerPrefs.HasKey(today))
        {
            return true;
        }

        return false;
    }

    public static void setTodayRewarded()
    {
        string today = DateTime.Now.ToString("dd/MM/yyyy");

        if (!PlayerPrefs.HasKey(today))
        {
            // Advances the counter only on the first claim of the date.
            setDayID(getDayID() + 1);

            PlayerPrefs.SetInt(today, 1);
            PlayerPrefs.Save();
        }
    }

    public static int getDayID()
    {
        string today = DateTime.Now.ToString("dd/MM/yyyy");

        if (PlayerPrefs.HasKey(today))
        {
            // Once today is claimed the counter has moved on, so this returns the day just
            // claimed: a stored 3 after claiming day 2 gives 2.
            return PlayerPrefs.GetInt(todayRewardDayIDKey, 0) - 1;
        }
        else
        {
            return PlayerPrefs.GetInt(todayRewardDayIDKey, 0);
        }
    }

    public static void setDayID(int ID)
    {
        PlayerPrefs.SetInt(todayRewardDayIDKey, ID);
        PlayerPrefs.Save();
    }
}
