/*
 * Keeps the first instance of this object alive across scene loads; any further copy found on
 * Awake destroys itself.
 */
using UnityEngine;

public class DontDestroyOnLoadView : MonoBehaviour
{
    void Awake()
    {

        DontDestroyOnLoadView[] objs = FindObjectsOfType<DontDestroyOnLoadView>();
        if (objs.Length > 1)
        {
            Destroy(gameObject);
        }
        else
        {
            DontDestroyOnLoad(gameObject);
        }
    }
}
