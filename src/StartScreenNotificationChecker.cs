/*
 * Shows one start-screen notification when more than 30 seconds of unscaled time have passed since
 * the last one, then records the new time.
 */
using UnityEngine;

public class StartScreenNotificationChecker : MonoBehaviour
{
    private void Start()
    {
        float t = (Time.unscaledTime - StartSceneController.lastNotificationTime);
        if (t > 30)
        {
            StartScreenNotificationController.ShowNotification();
            StartSceneController.lastNotificationTime = Time.unscaledTime;
        }

    }
}
