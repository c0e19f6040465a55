/*
 * Periodically clones a random child particle system, places it at a random point on the diagonal
 * of this rect, plays the firework sound and destroys the clone after two seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RandomParticle : MonoBehaviour
{
    public float periodMin = 1;
    public float periodMax = 1;

    private RectTransform rectTransform;
    private ParticleSystem[] particles;
    AudioClip fireSound;
    private AudioSource audioSource;

    private void Start()
    {
        fireSound = Resources.Load("FireWork", typeof(AudioClip)) as AudioClip;
        audioSource= gameObject.AddComponent<AudioSource>();
        audioSource.volume = 1;

        rectTransform = GetComponent<RectTransform>();
        // The templates, including inactive ones, are captured once at Start, so later clones are
        // never picked as templates.
        particles = transform.GetComponentsInChildren<ParticleSystem>(true);
        StartCoroutine(generateParticle(Random.Range(0, periodMax)));
    }

    IEnumerator generateParticle(float delay)
    {
        // Real-time waiting keeps the effect running when Time.timeScale is 0. The first delay is
        // drawn from 0 to periodMax, and later ones from periodMin to periodMax.
        yield return new WaitForSecondsRealtime(delay);
        generateParticle();
        StartCoroutine(generateParticle(Random.Range(periodMin, periodMax)));
    }

    private void generateParticle()
    {
        var particle = Instantiate(particles[Random.Range(0, particles.Length)].transform, transform, false).GetComponent<ParticleSystem>();

        // A single random t moves both coordinates together, so the points lie on the line from
        // the rect's min corner to its max corner.
        var position = Vector2.Lerp(rectTransform.rect.min, rectTransform.rect.max, Random.Range(0f, 1));
        
        particle.transform.position = rectTransform.TransformPoint(position);

        particle.gameObject.SetActive(true);
        
        audioSource.PlayOneShot(fireSound);
        Destroy(particle.gameObject, 2f);
    }
}
