/*
 * Swaps a placeholder for a prefab at runtime. getPrefab looks for a Resources asset named
 * prefabName and falls back to the assigned prefab field. Start clones the prefab under the same
 * parent and sibling index, with the same position, rotation and scale. It then matches anchors
 * and corrects for pivot differences before destroying the placeholder. In the editor, OnValidate
 * gives the placeholder the prefab's pivot and size.
 */
using UnityEngine;

public class UpdatePrefab : MonoBehaviour {
    public string prefabName;
    public Transform prefab;
    public bool resizeByPrefab = true;

    private void Start() {
        Transform prefab = getPrefab();

        if (prefab != null) {
            // worldPositionStays is false, so the prefab's local transform values are kept
            // relative to the new parent.
            Transform prefabTrm = Instantiate(prefab, transform.parent, false);
            prefabTrm.position = transform.position;
            prefabTrm.rotation = transform.rotation;

            // A cloned UpdatePrefab would run Start and clone again, so copies on the clone's root
            // are removed.
            foreach (UpdatePrefab obj in prefabTrm.GetComponents<UpdatePrefab>()) {
                Destroy(obj);
            }

            prefabTrm.name = "[U] " + prefab.name + "_[" + name + "]";

            prefabTrm.localScale = transform.localScale;
            prefabTrm.SetSiblingIndex(transform.GetSiblingIndex());
            RectTransform thisRectTransform = GetComponent<RectTransform>();
            RectTransform thisParentRectTransform = transform.parent.GetComponent<RectTransform>();

            RectTransform prefabRectTransform = prefabTrm.GetComponent<RectTransform>();
            if (thisRectTransform != null) {
                // The prefab's own size is read before the anchors change, then set back, so
                // adopting the placeholder's anchors does not stretch the clone.
                var rect = prefabRectTransform.rect;
                prefabRectTransform.anchorMin = thisRectTransform.anchorMin;
                prefabRectTransform.anchorMax = thisRectTransform.anchorMax;
                prefabRectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, rect.width);
                prefabRectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, rect.height);
                prefabRectTransform.position = transform.position;
                prefabRectTransform.localRotation = transform.localRotation;

                Vector2 thisPivot = thisRectTransform.pivot;
                Vector2 prefabPivot = prefabRectTransform.pivot;
                // The two objects share a world position, but that is measured at each one's own
                // pivot. Example: placeholder pivot (0.5, 0.5), prefab pivot (0, 0), width 100,
                // scale 1 gives an x shift of −50, which puts the prefab's centre on the
                // placeholder's centre.
                Vector2 pivotDelta = prefabPivot - thisPivot;
                Vector2 deltaPos = new Vector2(pivotDelta.x * prefabRectTransform.rect.width * prefabRectTransform.localScale.x, pivotDelta.y * prefabRectTransform.rect.height * prefabRectTransform.localScale.y);
                prefabRectTransform.localPosition = new Vector2(prefabRectTransform.localPosition.x + deltaPos.x, prefabRectTransform.localPosition.y + deltaPos.y);
            }
            // The placeholder object is destroyed only when a prefab was found; otherwise only
            // this component is removed, at the end of Start.
            Destroy(gameObject);

        }
        else {
            Debug.Log("Not found Prefab name " + prefabName);
        }
        Destroy(this);
    }
    
    private void OnValidate() {
        if(resizeByPrefab) {
            Transform prefab = getPrefab();

            if (prefab != null) {

                RectTransform thisRectTransform = GetComponent<RectTransform>();

                RectTransform prefabRectTransform = prefab.GetComponent<RectTransform>();

                // A prefab without a RectTransform leaves the placeholder's rect untouched.
                if(prefabRectTransform == null) {
                    return;
                }
                thisRectTransform.pivot = prefabRectTransform.pivot;
                thisRectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, prefabRectTransform.rect.width);
                thisRectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, prefabRectTransform.rect.height);
            }
        }

    }
    public Transform getPrefab() {
        Transform prefab = null;
        if (prefabName != null) {
            GameObject prefabGameObject = Resources.Load(prefabName, typeof(GameObject)) as GameObject;

            Transform prefabFind = prefabGameObject != null ? prefabGameObject.transform : null;

            if (prefabFind != null) {
                prefab = prefabFind;
            }
        }
        // The field is used when prefabName is null or nothing loads as a GameObject under that
        // Resources path.
        if (prefab == null) {
            prefab = this.prefab;
        }
        return prefab;
    }
}
