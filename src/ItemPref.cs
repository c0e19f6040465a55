/*
 * Persists stored item counts in PlayerPrefs, one int per item. An unset key reads as 5, so a new
 * player starts with five of each. The add methods read the count, add a signed amount, clamp at
 * zero and save at once; for example, 2 plus -3 stores 0, and -1 on a fresh key stores 4.
 */
using UnityEngine;

public static class ItemPref
{
    public static string healthKey = "healthItem";

    public static string superdamageKey = "superdamageItem";

    public static string shieldKey = "shieldItem";

    public static string freezeKey = "freezeItem";

    public static int getHealthItem()
    {
        return PlayerPrefs.GetInt(healthKey, 5);
    }

    public static void addHealthItem(int add)
    {
        PlayerPrefs.SetInt(healthKey, Mathf.Max(0, getHealthItem() + add));
        PlayerPrefs.Save();
    }
    public static int getSuperDamageItem()
    {
        return PlayerPrefs.GetInt(superdamageKey, 5);
    }

    public static void addSuperDamageItem(int add)
    {
        PlayerPrefs.SetInt(superdamageKey, Mathf.Max(0, getSuperDamageItem() + add));
        PlayerPrefs.Save();
    }

    public static int getShieldItem()
    {
        return PlayerPrefs.GetInt(shieldKey, 5);
    }

    public static void addShieldItem(int add)
    {
        PlayerPrefs.SetInt(shieldKey, Mathf.Max(0, getShieldItem() + add));
        PlayerPrefs.Save();
    }

    public static int getFreezeItem()
    {
        return PlayerPrefs.GetInt(freezeKey, 5);
    }

    public static void addFreezeItem(int add)
    {
        PlayerPrefs.SetInt(freezeKey, Mathf.Max(0, getFreezeItem() + add));
        PlayerPrefs.Save();
    }
}
