/*
 * Provides a single lazily created sound object that survives scene loads and carries an
 * AudioSource that does not play on awake.
 */
using UnityEngine;

public class SoundController : MonoBehaviour
{
    public AudioSource AudioSource;
    static SoundController _i;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    public static SoundController i
    {
        get
        {
            if (_i == null)
            {
                InitSound();
            }
            return _i;
        }
    }


    public static void InitSound()
    {
        if (_i == null)
        {
            // Created on first access through i or InitSound; later calls reuse it while _i is
            // set, and DontDestroyOnLoad keeps it across scene changes.
            _i = new GameObject("Sound Controller").AddComponent<SoundController>();
            DontDestroyOnLoad(_i.gameObject);
            _i.AudioSource = _i.gameObject.AddComponent<AudioSource>();
            _i.AudioSource.playOnAwake = false;
        }
    }
}
