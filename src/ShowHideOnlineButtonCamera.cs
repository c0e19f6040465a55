/*
 * Hides the online-button camera while this object is enabled; the paired enable and disable calls
 * keep the shared counter balanced.
 */
using UnityEngine;

public class ShowHideOnlineButtonCamera : MonoBehaviour
{

    void Start()
    {

    }

    void OnEnable()
    {
        OnlineButtonCameraController.Show(false);
    }  
    
    void OnDisable()
    {
        OnlineButtonCameraController.Show(true);
    }
}
