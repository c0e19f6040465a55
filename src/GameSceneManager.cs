using UnityEngine;
using UnityEngine.SceneManagement;

public static class GameSceneManager
{
    public static void playingScene()
    {
        freeMemory();
        SceneManager.LoadScene("PlayingScene");
    }

    public static void trialScene(int weaponID, int armorID)
    {
        TrialSceneController.weaponID = weaponID;
        TrialSceneController.armorID = armorID;
        
        freeMemory();
        SceneManager.LoadScene("WeaponTrial");
    }

    public static void startMenu()
    {
        freeMemory();
        SceneManager.LoadScene("StartScene");
    }

    public static void twoPlayer()
    {
        freeMemory();
        SceneManager.LoadScene("TwoPlayer");
    }

    public static void LevelPlaying()
    {
        freeMemory();
        SceneManager.LoadScene("LevelPlaying");
    }

    public static void onlinePlay()
    {
        freeMemory();
        SceneManager.LoadScene("OnlinePlay");
    }

    public static void resetCurrentScene()
    {
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex, LoadSceneMode.Single);
    }

    public static void spin()
    {
        freeMemory();
        SceneManager.LoadScene("Spin Reward");
    }

    public static void freeMemory()
    {
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
        Time.timeScale = 1;
    }
}
