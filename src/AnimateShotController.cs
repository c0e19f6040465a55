/*
 * Plays a one-shot projectile effect. The muzzle and projectile particles start together, and a
 * tween moves the projectile from muzzle to impact point over duration seconds, raising onUpdate
 * on each step. When the tween ends, the projectile stops, the impact plays and the object is
 * removed half a second later.
 */
using UnityEngine;
using UnityEngine.Events;

public class AnimateShotController : MonoBehaviour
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
        // Points the muzzle's x axis at the impact, then turns it a further 90 degrees about Y.
        MuzzleParticle.rotation = Quaternion.FromToRotation(new Vector3(1, 0, 0), dir) * Quaternion.Euler(0, 90, 0);

        Play(MuzzleParticle);
        Play(ProjectileParticle);

        TweenAction tweenAction = TweenAction.addTweenAction(gameObject, (float value) =>
        {
            // If the target or impact effect is destroyed mid-flight, the whole effect is removed
            // rather than tracking a missing transform.
            if (Destination == null || ImpactParticle == null)
            {
                Destroy(gameObject);
                return;
            }
            onUpdate.Invoke();
            // The impact point is recomputed from the target's local offset on every step, so the
            // projectile follows a moving target.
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
