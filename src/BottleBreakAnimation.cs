/*
 * Spawns a copy of this object under the enclosing canvas at the same spot, and each instance
 * destroys its GameObject once its child particle system has finished.
 */
using UnityEngine;

public class BottleBreakAnimation : MonoBehaviour
{
    new ParticleSystem particleSystem;
    void Start()
    {
        if (particleSystem == null)
        {
            particleSystem = GetComponentInChildren<ParticleSystem>(true);
        }
    }

    public void PlayParticle()
    {
        var copy = Instantiate(this, GetComponentInParent<Canvas>().transform, false);
        copy.particleSystem = copy.GetComponentInChildren<ParticleSystem>(true);

        copy.gameObject.SetActive(true);
        copy.transform.position = transform.position;
    }

    void Update()
    {
        // IsAlive stays true while particles remain, so the object outlives emission until its
        // last particle dies.
        if (!particleSystem.IsAlive())
        {
            Destroy(gameObject);
        }
    }
}
