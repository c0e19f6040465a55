/*
 * Copies this object's RectTransform scale, size and x/y position onto each listed canvas, and
 * activates any canvas that is inactive. Start caches the canvases' RectTransforms in the same
 * order as the canvas array. Update does the copying only when this transform reports a change,
 * then clears the flag so the work runs once per change.
 */
using UnityEngine;

public class CanvasWorldSpaceScaler : MonoBehaviour
{

    public Canvas[] canvas;
    RectTransform rectTransform;
    RectTransform[] canvasRectTransform;
    void Start()
    {
        if (canvas == null)
            return;
        rectTransform = transform.GetComponent<RectTransform>();
        canvasRectTransform = new RectTransform[canvas.Length];
        for (int i = 0; i < canvasRectTransform.Length; i++)
        {
            canvasRectTransform[i] = canvas[i].GetComponent<RectTransform>();
        }
    }

    void Update()
    {
        if (canvas == null)
            return;
        // Unity sets hasChanged when the transform is modified. Clearing it below makes the next
        // copy wait for the next change.
        if (transform.hasChanged)
        {
            foreach (var c in canvasRectTransform)
                updateDimension(c);

            transform.hasChanged = false;
        }
    }

    void updateDimension(RectTransform canvasRectTransform)
    {
        // Only x and y are compared, so a change to the z scale alone is not copied.
        if (!isEqual(canvasRectTransform.localScale, rectTransform.localScale))
            canvasRectTransform.localScale = rectTransform.localScale;

        if (rectTransform.rect.width != canvasRectTransform.rect.width)
            canvasRectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, rectTransform.rect.width);
        if (canvasRectTransform.rect.height != rectTransform.rect.height)
            canvasRectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, rectTransform.rect.height);

        // The canvas keeps its own z, and only x and y follow this object.
        if(!isEqual(canvasRectTransform.position,transform.position))
            canvasRectTransform.position = new Vector3(transform.position.x, transform.position.y, canvasRectTransform.position.z);
        if (!canvasRectTransform.gameObject.activeSelf)
            canvasRectTransform.gameObject.SetActive(true);
    }

    bool isEqual(Vector3 vec1, Vector3 vec2)
    {
        // Floats are compared exactly, so any difference at all counts as a change.
        return vec1.x == vec2.x && vec1.y == vec2.y;
    }
}
