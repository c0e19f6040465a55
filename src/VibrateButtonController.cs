/*
 * Shows and stores the vibration setting. VibratePref keeps it in PlayerPrefs, on by default, and
 * the button shows either its ON or its OFF child to match whenever it is enabled or set.
 */
using UnityEngine;

public class VibrateButtonController : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    private void OnEnable()
    {
        UpdateUI();
    }

    public void SetVibrate(bool Vibrate)
    {
        // The setting is saved first so UpdateUI reads the new value.
        VibratePref.SetVibrate(Vibrate);
        UpdateUI();
    }

    public void UpdateUI()
    {
        // Needs children named ON and OFF directly under this object, since Find looks only at
        // direct children by name.
        var ON = transform.Find("ON");
        var OFF = transform.Find("OFF");
        var Vibrate = VibratePref.IsVibrate();
        ON.gameObject.SetActive(Vibrate);
        OFF.gameObject.SetActive(!Vibrate);
    }

    public static void Vibrate()
    {
    }
}

public static class VibratePref
{
    static string VibrateKey = "Vibrate";
    public static bool IsVibrate()
    {
        return PlayerPrefs.GetInt(VibrateKey, 1) == 1;
    }

    public static void SetVibrate(bool Vibrate)
    {
        PlayerPrefs.SetInt(VibrateKey, Vibrate ? 1 : 0);
        PlayerPrefs.Save();
    }
}
