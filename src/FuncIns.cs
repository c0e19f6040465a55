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
        newT.SetParent(parent);
        updateSameSize(original, newT);
        return newT;
    }
    public static RectTransform Instantiate(RectTransform original, Transform parent)
    {
        return Instantiate(original.transform, parent).GetComponent<RectTransform>();
    }

    private static void updateSameSize(Transform original,Transform newTransform)
    {
        var o1 = original.GetComponent<RectTransform>();
        var o2 = newTransform.GetComponent<RectTransform>();
        if (o1 != null)
        {
            o2.offsetMax = o1.offsetMax;
            o2.offsetMin = o1.offsetMin;
            o2.anchorMin = o1.anchorMin;
            o2.anchorMax = o1.anchorMax;
        }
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
