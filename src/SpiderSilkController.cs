/*
 * Moves a silk particle system from StartPosition to a point local to Destination over duration
 * seconds, then raises OnFinish.
 */
using UnityEngine;
using UnityEngine.Events;

public class SpiderSilkController : MonoBehaviour
{
	public float duration;
	[System.NonSerialized]
	public Vector3 StartPosition;
	[System.NonSerialized]
	public Vector3 DestinationLocalPosition;
	[System.NonSerialized]
	public Transform Destination;
	public ParticleSystem Silk;
	public UnityEvent OnFinish = new UnityEvent();

	void Start()
	{
		Silk.transform.position = StartPosition;
		Silk.Play();
		TweenAction tweenAction = TweenAction.addTweenAction(gameObject, (float value) =>
		{
			// The end point is re-read from Destination on every step, so the silk follows a
			// moving target.
			Silk.transform.position = Vector3.Lerp(StartPosition, Destination.transform.TransformPoint(DestinationLocalPosition), value);
		}, new Vector2(0, 1), duration);
		tweenAction.onFinish = () =>
		{
			OnFinish.Invoke();
		};
	}
}
