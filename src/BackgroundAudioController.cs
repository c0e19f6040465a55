/*
 * Plays background music from a lazily created singleton that survives scene loads. Two sources
 * play at the same time: a randomly picked "loud" track and a randomly picked "silent" track.
 * Turning sound on or off does not stop playback; it cross-fades the two volumes through a pair of
 * tween actions. Short one-shot cues go through a third source, DefaultAudioSource.
 */
using UnityEngine;

public class BackgroundAudioController : MonoBehaviour
{
    public AudioSource DefaultAudioSource;
    public AudioSource AudioSource;
    public AudioClip[] LoudAudioClip;

    public AudioSource SilentAudioSource;
    public AudioClip[] SilentAudioClip;
    public float TingSoundDelay;
    public AudioClip TingAudioClip;
    public AudioClip ReadyAudioClip;

    void Start ()
    {
        AudioSource.volume = 1.0f;
        AudioSource.Stop();
        // Random.Range with int bounds excludes the upper bound, so any index from 0 to Length-1
        // can be picked; an empty array throws here.
        AudioSource.clip = LoudAudioClip[Random.Range(0, LoudAudioClip.Length)];
		AudioSource.Play();

        // The silent track starts at volume zero; the UpdateSound call below then fades both
        // sources to the levels for the current Enable state, which starts out true.
        SilentAudioSource.volume = 0.0f;
        SilentAudioSource.Stop();
        SilentAudioSource.clip = SilentAudioClip[Random.Range(0, SilentAudioClip.Length)];
        SilentAudioSource.Play();
        UpdateSound();
    }

    private static BackgroundAudioController _i;
    public static BackgroundAudioController i
    {
        get
        {
            if (_i == null) { 
                Init();
            }
            return _i;
        }
    }

    public static void Init()
    {
        if(_i == null)
        {
            // Loads the "Background Music" prefab from Resources and instantiates it with no
            // parent; DontDestroyOnLoad only works on a root object, which the null parent gives.
            _i = GameObject.Instantiate(Resources.Load<BackgroundAudioController>("Background Music"), null);
            DontDestroyOnLoad(_i.gameObject);
        }
    }

	/// <summary>
	/// Kept as a field because UpdateSound reads the state from here rather than taking it as a
	/// parameter.
	/// </summary>
	bool Enable = true;
	public void EnableSound(bool Enable)
	{
		this.Enable = Enable;
        UpdateSound(Enable ? VolumeUpDuration : VolumeDownDuration, Enable ? VolumeUpCurve : VolumeDownCurve);
	}

    public float VolumeUpDuration;
    public AnimationCurve VolumeUpCurve;
    public float VolumeDownDuration;
    public AnimationCurve VolumeDownCurve;
    TweenAction loudTweenAction;
    TweenAction silentTweenAction;
    /// <summary>
    /// Any running fades are destroyed first, so two tweens never write the same volume. When
    /// enabled, the targets are loud 0.7 and silent 0; when disabled, loud 0 and silent 0.2. Start
    /// volumes are captured at call time, so a fade cut off with loud at 0.35 continues from 0.35
    /// instead of jumping. Start relies on the 0.3 default duration.
    /// </summary>
    void UpdateSound(float duration = 0.3f, AnimationCurve curve = null)
    {
        if (loudTweenAction != null)
        {
            Destroy(loudTweenAction);
        }
        if (silentTweenAction != null)
        {
            Destroy(silentTweenAction);
        }
        float volumeTo = 0.0f;
        float SilentVolumeTo = 0.2f;
        if (Enable)
        {
            volumeTo = 0.7f;
            SilentVolumeTo = 0.0f;
        }
        else
        {
            volumeTo = 0.0f;
            SilentVolumeTo = 0.2f;
        }
        float currentVolume = AudioSource.volume;
        float currentVolumeSilent = SilentAudioSource.volume;
        loudTweenAction = TweenAction.addTweenAction(gameObject, (value) =>
        {
            // The tween value is used as the Lerp factor, so the (0, 1) range passed below runs
            // the volume from the captured start to the target.
            AudioSource.volume = Mathf.Lerp(currentVolume, volumeTo, value);
        }, new Vector2(0, 1), duration, curve).ignoreTimeScale(true);
        loudTweenAction.clampDeltaTime = 0.03f;
        silentTweenAction = TweenAction.addTweenAction(gameObject, (value) =>
        {
            SilentAudioSource.volume = Mathf.Lerp(currentVolumeSilent, SilentVolumeTo, value);
        }, new Vector2(0, 1), duration, curve).ignoreTimeScale(true);
        silentTweenAction.clampDeltaTime = 0.03f;
    }

    public void PlayTing()
    {
        DefaultAudioSource.PlayOneShot(TingAudioClip);
    }
    public void PlayReady()
    {
        DefaultAudioSource.PlayOneShot(ReadyAudioClip);
    }
}
