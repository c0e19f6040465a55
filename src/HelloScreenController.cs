/*
 * On wake, starts background audio and applies the stored sound setting; StartGame then loads the
 * start menu.
 */
using UnityEngine;

public class HelloScreenController : MonoBehaviour
{
    private void Awake()
    {
        BackgroundAudioController.Init();
        SoundButtonController.isSoundEnable();
    }

    public void StartGame()
    {
        GameSceneManager.startMenu();
    }
}
