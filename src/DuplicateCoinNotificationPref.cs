/*
 * Caches the double-coin package index in PlayerPrefs, with -1 when none is stored.
 */
using UnityEngine;

public static class DuplicateCoinNotificationPref
{
    private static bool requested = false;

    private static string DuplicateCoinKey = "X2Coin";

    public static int getDuplicatePackage()
    {
        // The first call in a run starts one request and still returns the cached value; only
        // later calls see the callback's result.
        if (!requested)
        {
            requested = true;

            GlobalFunction.requestX2Coin(delegate (int packageID)
            {
                setDuplicatePackage(packageID);
            });
        }

        return PlayerPrefs.GetInt(DuplicateCoinKey, -1);
    }


    public static void setDuplicatePackage(int packageID)
    {
        PlayerPrefs.SetInt(DuplicateCoinKey, packageID);
        PlayerPrefs.Save();
    }
}
