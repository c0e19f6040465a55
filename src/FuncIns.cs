/*
 * Thin wrappers over GameObject.Instantiate. The overload that takes only a parent also copies the
 * original's local position, rotation, scale and, for UI objects, anchors and offsets onto the
 * clone after reparenting, so it keeps the same layout under its new parent.
 */
using UnityEngine;

public static class FuncIns
{
    public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
    {
        return GameObject.Instantiate(original, position, rotation);

    }

    public static Transform Instantiate(Transform original, Vector3 position, Quaternion rotation)
    {
        return GameObject.Instantiate(original, position, rotation);

    }

    public static Transform Instantiate(Transform original, Transform parent)
    {
        var newT = GameObject.Instantiate(original);
        // SetParent keeps world placement by default, which alters local values; updateSameSize
        // below restores them from the original.
        newT.SetParent(parent);
        updateSameSize(original, newT);
        return newT;
    }
    public static RectTransform Instantiate(RectTransform original, Transform parent)
    {
        // Goes through the Transform overload to get the same layout copying, then returns the
        // clone's RectTransform.
        return Instantiate(original.transform, parent).GetComponent<RectTransform>();
    }

    private static void updateSameSize(Transform original,Transform newTransform)
    {
        var originalRect = original.GetComponent<RectTransform>();
        var newRect = newTransform.GetComponent<RectTransform>();
        if (originalRect != null)
        {
            // Offsets are copied before anchors, matching the order the layout values are read
            // from the original.
            newRect.offsetMax = originalRect.offsetMax;
            newRect.offsetMin = originalRect.offsetMin;
            newRect.anchorMin = originalRect.anchorMin;
            newRect.anchorMax = originalRect.anchorMax;
        }
        // Runs after the RectTransform block so local position, rotation and scale always match
        // the original.
        newTransform.localPosition = original.localPosition;
        newTransform.localRotation = original.localRotation;
        newTransform.localScale = original.localScale;
    }

    public static Transform Instantiate(Transform original)
    {
        return GameObject.Instantiate(original);
    }
    public static Transform Instantiate(Transform original, Vector3 position, Quaternion rotation, Transform parent)
    {
        return GameObject.Instantiate(original, position, rotation, parent);

    }
    public static RectTransform Instantiate(RectTransform original, Vector3 position, Quaternion rotation, Transform parent)
    {
        return GameObject.Instantiate(original, position, rotation, parent);

    }
}
