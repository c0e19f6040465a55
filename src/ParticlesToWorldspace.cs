/*
 * ReleaseParticles detaches each active child particle system to the scene root, so it no longer
 * moves or dies with this object, and destroys it after LifeTime seconds.
 */
using UnityEngine;

public class ParticlesToWorldspace : MonoBehaviour
{
    public float LifeTime;

    void Start()
    {

    }

    public void ReleaseParticles()
    {
        foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>())
        {
            ps.transform.SetParent(null);
            Destroy(ps.gameObject, LifeTime);
        }
    }
}
