/*
 * Spawns its explosion effect and removes the item. ExplodeParticle is detached first so that it
 * outlives this object, plays every child particle system, including inactive ones, and is
 * destroyed after five seconds.
 */
using UnityEngine;

public class GameplayFreezeItemController : MonoBehaviour
{
    public Transform ExplodeParticle;

    // Start is called before the first frame update
    void Start()
    {
    }

    public void DestroyItem()
    {
        ExplodeParticle.transform.SetParent(null);
        ExplodeParticle.gameObject.SetActive(true);

        ParticleSystem[] particles = ExplodeParticle.GetComponentsInChildren<ParticleSystem>(true);
        foreach (ParticleSystem particle in particles)
        {
            particle.Play();
        }
        Destroy(ExplodeParticle.gameObject, 5f);

        Destroy(this.gameObject);
    }
}
