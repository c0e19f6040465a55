/*
 * Loads each of the game's named scenes. Most of these calls first unload unused assets, force a
 * garbage collection and reset Time.timeScale to 1. The weapon trial path stores its weapon and
 * armor IDs in static fields before loading.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public static class GameSceneManager
{
    public static void playingScene()
    {
        freeMemory();
        UnityEngine.SceneManagement.SceneManager.LoadScene("PlayingScene");
    }

    public static void trialScene(int weaponID, int armorID)
    {
        // These are set before the load so the trial scene can read them once it starts.
        TrialSceneController.weaponID = weaponID;
        TrialSceneController.armorID = armorID;
        
        freeMemory();
        UnityEngine.SceneManagement.SceneManager.LoadScene("WeaponTrial");
    }

    public static void startMenu()
    {
        freeMemory();
        UnityEngine.SceneManagement.SceneManager.LoadScene("StartScene");
    }

    public static void twoPlayer()
    {
        freeMemory();
        UnityEngine.SceneManagement.SceneManager.LoadScene("TwoPlayer");
    }

    public static void LevelPlaying()
    {
        freeMemory();
        UnityEngine.SceneManagement.SceneManager.LoadScene("LevelPlaying");
    }

    public static void onlinePlay()
    {
        freeMemory();
        UnityEngine.SceneManagement.SceneManager.LoadScene("OnlinePlay");
    }

    public static void resetCurrentScene()
    {
        // Reloads the active scene by build index without freeMemory, so Time.timeScale keeps its
        // current value across the reload.
        UnityEngine.SceneManagement.SceneManager.LoadScene(UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex, LoadSceneMode.Single);
    }

    public static void spin()
    {
        freeMemory();
        UnityEngine.SceneManagement.SceneManager.LoadScene("Spin Reward");
    }

    public static void freeMemory()
    {
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
        // Resetting the scale means a scene left while paused or slowed does not start the next
        // one at that scale.
        Time.timeScale = 1;
    }
}
