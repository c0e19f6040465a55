/*
 * Whenever this RectTransform's size changes, sets its parent's width and/or height to 0 under the
 * parent's current anchors, on the axes chosen by horizontal and vertical.
 */
using UnityEngine;
using UnityEngine.UI;

public class ParentSizeUpdate : MonoBehaviour
{
    RectTransform parentRectTransform;

    public bool horizontal = true, vertical = true;
    // Use this for initialization
    void Start()
    {
        parentRectTransform = transform.parent.GetComponent<RectTransform>();
    }

    void OnRectTransformDimensionsChange()
    {
        // Size changes before Start has cached the parent are ignored.
        if (parentRectTransform == null)
        {
            return;
        }
        if (horizontal)
        {
            parentRectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 0);
        }
        if (vertical)
        {
            parentRectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 0);
        }
    }
}
