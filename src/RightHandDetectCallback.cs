/*
 * On Awake, fires onRightHand once unless left-handed mode is saved, then removes this component.
 */
using UnityEngine;
using UnityEngine.Events;

public class RightHandDetectCallback : MonoBehaviour
{
	public UnityEvent onRightHand;

	void Awake ()
	{
		if (!GamePref.isLeftHand ()) {
			onRightHand.Invoke ();
		}
		Destroy (this);
	}

	public void Destroy(Object obj){ 

		Object.Destroy (obj);

	}
}
