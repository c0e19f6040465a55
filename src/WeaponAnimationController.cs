/*
 * Starts or stops every particle system under this object, including inactive ones, and wipes the
 * points of every trail under it.
 */
using UnityEngine;
using UnityEngine.UI;

public class WeaponAnimationController : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}

    public void StartParticle()
    {
        foreach(ParticleSystem particle in GetComponentsInChildren<ParticleSystem>(true))
        {
            particle.Play();
        }
    }

    public void StopParticle()
    {
        foreach (ParticleSystem particle in GetComponentsInChildren<ParticleSystem>(true))
        {
            particle.Stop();
        }
    }

    public void StopTrail()
    {
        foreach (TrailRenderer trail in GetComponentsInChildren<TrailRenderer>(true))
        {
            // Clear erases the points already drawn, so a reused trail does not stretch from its
            // old position.
            trail.Clear();
        }
    }
}
