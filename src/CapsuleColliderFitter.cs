/*
 * Fits a CapsuleCollider2D to this object's RectTransform, adding the collider if it is missing
 * and refitting in Awake and on every dimension change. The capsule runs along the chosen axis, or
 * along the longer side when the axis is Auto.
 */
using UnityEngine;

public class CapsuleColliderFitter : MonoBehaviour
{
    public enum Axis
    {
        Auto, Horizontal, Vertical
    }

    CapsuleCollider2D capsuleCollider;
    RectTransform rectTransform;
    public Axis axis;
    void Awake()
    {
        capsuleCollider = GetComponent<CapsuleCollider2D>();
        if (capsuleCollider == null)
            capsuleCollider = gameObject.AddComponent<CapsuleCollider2D>();
        rectTransform = GetComponent<RectTransform>();

        updateSize();
    }

    void OnRectTransformDimensionsChange()
    {
        updateSize();
    }

    void updateSize()
    {
        if (capsuleCollider == null || rectTransform == null)
            return;
        capsuleCollider.offset = rectTransform.rect.center;
        // If width and height are equal, Auto chooses vertical.
        bool autoaxis = rectTransform.rect.size.x > rectTransform.rect.size.y;

        bool isHorizontal = (axis == Axis.Auto && autoaxis) || (axis == Axis.Horizontal);
        if (isHorizontal)
        {
            // The long side is lengthened by the short side. For example, a 200x50 rect gives a
            // size of (250,50).
            capsuleCollider.size = new Vector2(rectTransform.rect.size.x + rectTransform.rect.size.y, rectTransform.rect.size.y);
            capsuleCollider.direction = CapsuleDirection2D.Horizontal;
        }
        else
        {
            // For example, a 40x120 rect gives a size of (40,160).
            capsuleCollider.size = new Vector2(rectTransform.rect.size.x, rectTransform.rect.size.y + rectTransform.rect.size.x);
            capsuleCollider.direction = CapsuleDirection2D.Vertical;
        }
    }
}
