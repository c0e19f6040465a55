/*
 * Stores a sharpness value on a GameObject, with a setter that returns the component for chained
 * calls.
 */
using UnityEngine;

public class ColliderShapness : MonoBehaviour {

	public float sharpness = 1;

	public ColliderShapness setSharpness(float sharpness)
	{
		this.sharpness = sharpness;
		return this;
	}
}
