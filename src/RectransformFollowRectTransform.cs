/*
 * Every frame, copies the destination's world position and its rect width and height onto this
 * RectTransform, so it tracks another element.
 */
using UnityEngine;

public class RectransformFollowRectTransform : MonoBehaviour
{
    public RectTransform destination;
    private RectTransform rectTransform;
    // Use this for initialization
    void Start()
    {
        rectTransform = GetComponent<RectTransform>();
    }

    // Update is called once per frame
    void Update()
    {
        if (destination != null && rectTransform != null)
        {
            rectTransform.position = destination.position;
            // Sizes are in each rect's local units, so the two match on screen only at equal
            // scale.
            rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, destination.rect.width);
            rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, destination.rect.height);
        }
    }
}
