/*
 * Fits a CircleCollider2D to this object's RectTransform, adding the collider if it is missing and
 * refitting in Awake and on every dimension change.
 */
using UnityEngine;

public class CircleColliderFitter : MonoBehaviour
{
    CircleCollider2D circleCollider;
    RectTransform rectTransform;
    void Awake()
    {
        circleCollider = GetComponent<CircleCollider2D>();
        if (circleCollider == null)
            circleCollider = gameObject.AddComponent<CircleCollider2D>();
        rectTransform = GetComponent<RectTransform>();

        updateSize();
    }

    void OnRectTransformDimensionsChange()
    {
        updateSize();
    }

    void updateSize()
    {
        if (circleCollider == null || rectTransform == null)
            return;
        circleCollider.offset = rectTransform.rect.center;
        // The circle fits the shorter side. For example, a 100x60 rect gives a radius of 30.
        circleCollider.radius = Mathf.Min(rectTransform.rect.width, rectTransform.rect.height)/2f;
      
    }
}
