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
        var ps = Instantiate(this, GetComponentInParent<Canvas>().transform, false);
        ps.particleSystem = ps.GetComponentInChildren<ParticleSystem>(true);

        ps.gameObject.SetActive(true);
        ps.transform.position = transform.position;
    }

    void Update()
    {
        if (!particleSystem.IsAlive())
        {
            Destroy(gameObject);
        }
    }
}
