// Stand-in for the Unity engine (UnityEngine): AudioSource and AudioListener keep the state the game
// sets (clip, volume, playing); no sound is made.
namespace UnityEngine
{
    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        [SerializeField] float m_Volume = 1;
        public bool loop;
        public bool playOnAwake = true;
        public float time;
        bool playing;

        public float volume { get => m_Volume; set => m_Volume = Mathf.Clamp01(value); }
        public bool isPlaying => playing && isActiveAndEnabled;

        public void Play()
        {
            if (isActiveAndEnabled) playing = true;
        }
        public void Stop()
        {
            playing = false;
            time = 0;
        }
        public void PlayOneShot(AudioClip clip, float volumeScale = 1) { }
    }

    public sealed class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1;
    }
}
