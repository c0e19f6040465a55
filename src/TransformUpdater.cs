/*
 * Replaces a placeholder with a copy of a prefab on Awake. As a child, the copy sits at the
 * placeholder's local origin and only this component is removed; otherwise the copy takes the
 * placeholder's parent, local position, sibling index and optionally scale, and the placeholder
 * object is destroyed.
 */
using UnityEngine;

public class TransformUpdater : MonoBehaviour {

	public bool UpdateAsChild = false;
	public bool UpdateScale = false;
	public Transform prefab;

	void Awake(){

		Transform copy;
		// A RectTransform prefab is instantiated through that component so the returned Transform
		// is the copy's RectTransform.
		if (prefab.GetComponent<RectTransform> ()) {
			copy = Instantiate (prefab.GetComponent<RectTransform>(), 
				UpdateAsChild? transform : transform.parent,false);
		} else {
			copy = Instantiate (prefab, UpdateAsChild? transform : transform.parent,false);
		}

		if (UpdateAsChild) {
			copy.transform.localPosition = new Vector3(0,0,0);
		} else {
			copy.transform.localPosition = transform.localPosition;
		}

		if (UpdateScale && !UpdateAsChild) {
			copy.transform.localScale = transform.localScale;
		}
		// The copy takes the placeholder's name, so name lookups keep finding it.
		copy.gameObject.name = transform.gameObject.name;

		if (UpdateAsChild) {
			Destroy (this);
		} else {
			copy.SetSiblingIndex(transform.GetSiblingIndex());
			Destroy (gameObject);
		}
	}
}
