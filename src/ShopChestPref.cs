/*
 * Keeps each chest's owned count in PlayerPrefs under "chest" plus the ID, e.g. "chest1".
 */
using UnityEngine;

public static class ShopChestPref {
    private static string chestKey = "chest";

    public static int getChest(int ID)
    {
        return PlayerPrefs.GetInt(chestKey + ID, 0);
    }

    public static void addChest(int ID, int add)
    {
        // Clamps at zero; e.g. a count of 0 with add -1 stays 0.
        PlayerPrefs.SetInt(chestKey + ID, Mathf.Max(getChest(ID)+add, 0));
        PlayerPrefs.Save();
    }
}
