/*
 * An ON/OFF sound toggle that shows only the button for the current state. Clicking that button
 * switches sound to the other state through SoundButtonController and swaps the buttons. Start
 * applies the stored state.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingMusicButton : MonoBehaviour
{
    private Button musicOnButton;
    private Button musicOffButton;

    void Start()
    {
        musicOnButton = transform.Find("ON").GetComponentInChildren<Button>();
        musicOffButton = transform.Find("OFF").GetComponentInChildren<Button>();

        musicOnButton.onClick.AddListener(() => {
            enableSound(false);
        });
        musicOffButton.onClick.AddListener(() => {
            enableSound(true);
        });

        enableSound(SoundButtonController.isSoundEnable());
    }

    private void enableSound(bool enable)
    {
        musicOnButton.gameObject.SetActive(enable);
        musicOffButton.gameObject.SetActive(!enable);

        SoundButtonController.enableSound(enable);
    }
}
