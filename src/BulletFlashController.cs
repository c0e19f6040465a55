/*
 * Runs a bullet flash. Muzzle and projectile particles play at once, and a tween carries the
 * projectile to the impact point over duration seconds, raising onUpdate on every step. Then the
 * projectile stops, the impact plays and the object is destroyed after half a second.
 */
using UnityEngine;
using UnityEngine.Events;

public class BulletFlashController : MonoBehaviour
{
    public float duration;
    public Transform MuzzleParticle;
    public Transform ProjectileParticle;
    public Transform ImpactParticle;
    public Vector3 DestinationLocalPosition;
    public Transform Destination;
    public UnityEvent onUpdate = new UnityEvent();
    
    void Start()
    {
        // Calculate direction to ImpactParticle
        var dir = ImpactParticle.position - MuzzleParticle.position;
        MuzzleParticle.rotation = Quaternion.FromToRotation(new Vector3(1, 0, 0), dir) * Quaternion.Euler(0, 90, 0);

        Play(MuzzleParticle);
        Play(ProjectileParticle);

        TweenAction tweenAction = TweenAction.addTweenAction(gameObject, (float value) =>
        {
            onUpdate.Invoke();
            // Destination and DestinationLocalPosition must be set before Start. The impact point
            // is re-read on every step so it follows the target.
            ImpactParticle.position = Destination.transform.TransformPoint(DestinationLocalPosition);
            ProjectileParticle.position = Vector3.Lerp(MuzzleParticle.position, ImpactParticle.position, value);
        }, new Vector2(0, 1), duration);

        tweenAction.onFinish = () =>
        {
            Stop(ProjectileParticle);
            Play(ImpactParticle);
            // The half-second delay gives the impact particles time to play.
            Destroy(gameObject, 0.5F);
        };
    }

    void Play(Transform root)
	{
		foreach (var particle in root.GetComponentsInChildren<ParticleSystem>(true))
		{
			particle.Play();
		}
	}

    void Stop(Transform root)
    {
        foreach (var particle in root.GetComponentsInChildren<ParticleSystem>(true))
        {
            particle.Stop();
        }
    }
}
