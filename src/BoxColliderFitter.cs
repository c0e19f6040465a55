/*
 * Keeps a BoxCollider2D on the same object matched to its RectTransform rectangle. The collider is
 * added if it is missing, and it is refit in Awake and whenever the rect's dimensions change.
 */
using UnityEngine;

public class BoxColliderFitter : MonoBehaviour
{
    BoxCollider2D boxCollider;
    RectTransform rectTransform;
    void Awake()
    {
        boxCollider = GetComponent<BoxCollider2D>();
        if (boxCollider == null)
            boxCollider = gameObject.AddComponent<BoxCollider2D>();
        rectTransform = GetComponent<RectTransform>();

        updateSize();
    }

    void OnRectTransformDimensionsChange()
    {
        updateSize();
    }

    void updateSize()
    {
        // If there is no RectTransform, the collider is left unchanged.
        if (boxCollider == null || rectTransform == null)
            return;
        // The rect is measured from the pivot, so a pivot that is not centered moves the offset
        // away from zero.
        boxCollider.offset = rectTransform.rect.center;
        boxCollider.size = rectTransform.rect.size;
    }
}
