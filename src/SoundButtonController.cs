/*
 * Toggles game sound by storing 1 or 0 in PlayerPrefs and setting the global AudioListener volume,
 * then swaps the button sprite to match. Awake needs Image and Button components on the same
 * object.
 */
using UnityEngine;
using UnityEngine.UI;

public class SoundButtonController : MonoBehaviour
{
    public Sprite soundOn;
    public Sprite soundOff;
    private Image buttonImage;
    static string soundKey = "sound";
    private void Awake()
    {
        buttonImage = GetComponent<Image>();
        GetComponent<Button>().onClick.AddListener(clicked);
        updateUI();
    }

    private void clicked()
    {
        enableSound(!isSoundEnable());
        updateUI();
    }

    private void updateUI()
    {
        buttonImage.sprite = isSoundEnable()? soundOn:soundOff;
    }
    public static void enableSound(bool enable)
    {
        PlayerPrefs.SetInt(soundKey, enable ? 1 : 0);
        PlayerPrefs.Save();
        _enableAudio(enable);
    }
    public static bool isSoundEnable()
    {
        // Reading the setting also applies it to the listener, which is how the start screen
        // restores the stored volume. An unset key means sound is on.
        var soundEnabled = PlayerPrefs.GetInt(soundKey, 1) == 1;
            _enableAudio(soundEnabled);
        return soundEnabled;
    }

    private static void _enableAudio(bool enable)
    {
        AudioListener.volume = enable ? 1 : 0;
    }
}
