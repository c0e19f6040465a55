/*
 * Plays a blood particle burst configured by whoever spawns it. Start finds the child
 * BloodParticleSystem, scales its constant emission rate, sets duration and particle lifetime,
 * tilts it by angle about X and plays it. The object is destroyed after duration plus lifetime, so
 * the last particles finish first. The non-serialized fields take effect only if set before Start
 * runs.
 */
using UnityEngine;
using System.Collections;

public class BloodController : MonoBehaviour
{
	[System.NonSerialized]
	public float angle =0;
	private ParticleSystem particle;
	[System.NonSerialized]
	public float duration = 1.0f;
	[System.NonSerialized]
	public float lifeTime = 5;
	[System.NonSerialized]
	public float rateOverTimeScale = 1;

	// Use this for initialization
	void Start ()
	{
		particle = transform.Find("BloodParticleSystem").GetComponent<ParticleSystem>();
		particle.Stop();
		var emission = particle.emission;// 获取当前粒子系统的发射模块
		emission.rateOverTime = emission.rateOverTime.constant * rateOverTimeScale;
		var main = particle.main;
		main.duration = duration;
		main.startLifetime = lifeTime;
		particle.transform.rotation = Quaternion.Euler(-angle, particle.transform.eulerAngles.y, particle.transform.eulerAngles.z);
		particle.Play();
		StartCoroutine(autoDestroy(duration + lifeTime));
	}
	private IEnumerator autoDestroy(float time)
	{
		yield return new WaitForSeconds(time);
		Destroy(gameObject);
	}
	private void enableCollision(bool enable)
	{

		ParticleSystem.CollisionModule cm = particle.collision;
		cm.enabled = false;
	}
}
