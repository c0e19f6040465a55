using UnityEngine;

public class CircleColliderFitter : MonoBehaviour
{
    CircleCollider2D boxCollider;
    RectTransform rectTransform;
    void Awake()
    {
        boxCollider = GetComponent<CircleCollider2D>();
        if (boxCollider == null)
            boxCollider = gameObject.AddComponent<CircleCollider2D>();
        rectTransform = GetComponent<RectTransform>();

        updateSize();
    }

    void OnRectTransformDimensionsChange()
    {
        updateSize();
    }

    void updateSize()
    {
        if (boxCollider == null || rectTransform == null)
            return;
        boxCollider.offset = rectTransform.rect.center;
        boxCollider.radius = Mathf.Min(rectTransform.rect.width, rectTransform.rect.height)/2f;
      
    }
}
