using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class FirstPlayPref
{
    static string FirstPlayKey = "Firstplay";

    public static bool isTodayRewarded()
    {
        string todayten = DateTime.Now.ToString("dd/MM/yyyy");

        string data = PlayerPrefs.GetString(FirstPlayKey, string.Empty);

        if(!todayten.Equals(data))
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
