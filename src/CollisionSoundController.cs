/*
 * Plays a collision clip whose volume grows with impact speed, at most once per MinimumSoundPeriod
 * seconds of real time.
 */
using UnityEngine;

public class CollisionSoundController : MonoBehaviour
{
    public AudioSource AudioSource;
    public AudioClip Clip;
    public Vector2 ImpactVelocityRange;
    public float MinimumSoundPeriod;
    private float LastSoundTime;
    // Start is called before the first frame update
    void Start()
    {

    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        // Real time is used, so the throttle is not affected by timeScale.
        if (Time.realtimeSinceStartup - LastSoundTime > MinimumSoundPeriod)
        {
            LastSoundTime = Time.realtimeSinceStartup;
            float speed = collision.relativeVelocity.magnitude;

            // Maps speed linearly from ImpactVelocityRange.x to .y onto 0 to 1 and clamps; with
            // range (2, 10), speed 6 gives 0.5 and speed 1 gives 0.
            float volume = Mathf.Clamp((speed - ImpactVelocityRange.x) / (ImpactVelocityRange.y - ImpactVelocityRange.x), 0, 1);
            AudioSource.PlayOneShot(Clip, volume);
        }
    }
}
