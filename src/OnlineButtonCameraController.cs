/*
 * Keeps the shared camera active only while the counter is zero. ShowHideOnlineButtonCamera lowers
 * it on enable and raises it on disable. The static count outlives scene loads, and Awake applies
 * it to the newly found camera.
 */
using UnityEngine;

public class OnlineButtonCameraController : MonoBehaviour
{
    static int count = 0;

    public static Camera camera;

    void Awake()
    {
        camera = GetComponentInChildren<Camera>();
        camera.gameObject.SetActive(count == 0);
    }

    public static void Show(bool show)
    {
        count += show ? 1 : -1;

        if (camera != null)
        {
            camera.gameObject.SetActive(count == 0);
        }
    }
}
