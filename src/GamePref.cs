/*
 * Keeps the player's best score, coin and diamond totals, power-up counts and hand setting in
 * PlayerPrefs, saving after every write. Coin and diamond totals are stored as strings through
 * EncryptString, and the other counts are plain ints. Each add method reads the current value,
 * adds the delta and clamps at zero, so a negative delta spends.
 */
using UnityEngine;

public static class GamePref
{
    public static string scoreKey = "score";
    public static string coinKey = "coin";
    public static string diamondKey = "diamond";

    public static string shieldKey = "shield";
    public static string healthKey = "health";
    public static string freezeKey = "freeze";
    public static string saKey = "superArrow";


    public static string handControlKey = "Hand";

    public static bool isTest=false;
    public static bool isBloodCount = false;
    public static GameBooleanPreference isDiamondRevive = new GameBooleanPreference("DiamondRevive", false);

    public static void updateScore(int score)
    {
        // Only a higher score replaces the stored one; an equal or lower score is ignored.
        if (score > getScore())
        {
            PlayerPrefs.SetInt(scoreKey, score);
            PlayerPrefs.Save();
        }
    }

    public static int getScore()
    {
        return PlayerPrefs.GetInt(scoreKey, 0);
    }

    public static void addCoin(long number)
    {
        // Example: with 50 stored coins, addCoin(-80) stores Max(0, -30) = 0 rather than a
        // negative balance.
        PlayerPrefs.SetString(coinKey, EncryptString.SimpleEncrypt(UniversalFunc.Max(0,getCoin() + number ).ToString()));
        PlayerPrefs.Save();
    }

    public static long getCoin()
    {

        // With no coin value stored yet, reads give 1000000 when isTest is set and 0 otherwise,
        // and the first addCoin builds on that base.
        if (!PlayerPrefs.HasKey(coinKey)) return isTest ? 1000000 : 0;

        return EncryptString.parseLong(EncryptString.SimpleDecrypt(PlayerPrefs.GetString(coinKey)));
    }

    public static void addDiamond(int number)
    {
        PlayerPrefs.SetString(diamondKey, EncryptString.SimpleEncrypt(Mathf.Max(0, getDiamond() + number).ToString()));
        PlayerPrefs.Save();
    }

    public static int getDiamond()
    {
        if (!PlayerPrefs.HasKey(diamondKey)) return 0;
        return EncryptString.parseInteger(EncryptString.SimpleDecrypt(PlayerPrefs.GetString(diamondKey)));
    }

    public static int getShield()
    {
        return PlayerPrefs.GetInt(shieldKey, 0);
    }

    public static void addShield(int number)
    {
        // Shield, health, freeze and super arrow counts all follow this read, add and clamp
        // pattern under their own keys.
        PlayerPrefs.SetInt(shieldKey, Mathf.Max(0, getShield() + number));
        PlayerPrefs.Save();
    }

    public static int getHealth()
    {
        return PlayerPrefs.GetInt(healthKey, 0);
    }

    public static void addHealth(int number)
    {
        PlayerPrefs.SetInt(healthKey, Mathf.Max(0, getHealth() + number));
        PlayerPrefs.Save();
    }

    public static int getFreeze()
    {
        return PlayerPrefs.GetInt(freezeKey, 0);
    }

    public static void addFreeze(int number)
    {
        PlayerPrefs.SetInt(freezeKey, Mathf.Max(0, getFreeze() + number));
        PlayerPrefs.Save();
    }

    public static int getSA()
    {
        return PlayerPrefs.GetInt(saKey, 0);
    }

    public static void addSA(int number)
    {
        PlayerPrefs.SetInt(saKey, Mathf.Max(0, getSA() + number));
        PlayerPrefs.Save();
    }

    public static bool isLeftHand()
    {
        // An unset key defaults to 2, so a new player counts as left-handed; setLeftHand writes 2
        // for left and 1 for right.
        return PlayerPrefs.GetInt(handControlKey, 2) == 2;
    }

    public static void setLeftHand(bool leftHand)
    {
        PlayerPrefs.SetInt(handControlKey, leftHand ? 2 : 1);
        PlayerPrefs.Save();
    }
}
