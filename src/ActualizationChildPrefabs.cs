/*
 * In the editor, every time this component is validated, it goes through its direct children. For
 * each child that has an UpdatePrefab component, it either places a copy of the prefab returned by
 * getPrefab inside that child or schedules the child's own children for removal, depending on
 * isActualizable. Each copy is positioned, named and sized to fit its slot, including anchor and
 * pivot corrections when the slot is a RectTransform. Removal goes through a coroutine that waits
 * before destroying.
 */
using UnityEngine;

public class ActualizationChildPrefabs : MonoBehaviour
{
    public bool isActualizable;

    void Start()
    {          
    }

    void OnValidate()
    {
        if (!Application.isEditor)
            return;
        for(int i = 0; i < this.transform.childCount; i++)
        {
            Transform child = this.transform.GetChild(i);
            UpdatePrefab up = child.GetComponent<UpdatePrefab>();
            if (up != null)
            {
                // When the flag is set, slots are filled; when it is cleared, slots are emptied.
                if (isActualizable)
                {
                    Transform prefab = up.getPrefab();
                    if (prefab != null)
                    {
                        // A copy is made only for an empty slot, so validating again does not
                        // stack a second copy on top of the first.
                        if (child.childCount == 0)
                            genPrefab(child, prefab);
                    }
                }
                else
                {
                    clearChild(child);
                }
            }
        }
    }

    /// <summary>
    /// The parent is the slot child, and the copy becomes its child.
    /// </summary>
    void genPrefab(Transform parent,Transform prefab)
    {
        Transform original = parent;
        var instance = Instantiate(prefab,parent,false);
        instance.position = original.position;
        instance.rotation = original.rotation;
        // The copy must not carry UpdatePrefab itself. Destroy only removes these components at
        // the end of the frame.
        foreach (var c in instance.GetComponents<UpdatePrefab>())
        {
            Destroy(c);
        }
        // For example, prefab "Button" under an object named "Menu" gives "[U] Button_Menu".
        instance.name = "[U] " + prefab.name + "_" + this.name;
        instance.localScale = new Vector3(1f, 1f, 1f);
        instance.SetSiblingIndex(original.GetSiblingIndex());
        

        RectTransform re = original.GetComponent<RectTransform>();


        RectTransform r = instance.GetComponent<RectTransform>();
       
        if (re != null)
        {
            Rect rect = r.rect;
            r.anchorMin = re.anchorMin;
            r.anchorMax = re.anchorMax;

            // The size is read before the anchors change and is reapplied afterwards, so the copy
            // keeps the width and height it had.
            r.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, rect.width);
            r.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical,  rect.height);

            r.position = original.position;

            Vector2 originalPivot = re.pivot;
            Vector2 instancePivot = r.pivot;

            // For example, an instance pivot of (0.5,0.5), an original pivot of (0,0), width 100,
            // height 40 and scale 1 shift the copy by (50,20) locally.
            Vector2 pivotOffset = instancePivot - originalPivot;
            Vector2 newP = new Vector2(pivotOffset.x * r.rect.width * r.localScale.x, pivotOffset.y * r.rect.height * r.localScale.y);
            r.localPosition = new Vector2(r.localPosition.x + newP.x, r.localPosition.y + newP.y);
        }
    }

    void clearChild(Transform trans)
    {
        for (int i = 0; i < trans.childCount; i++)
        {
            // Each grandchild is destroyed 0.2 seconds later by its own coroutine.
            StartCoroutine(destroyAfterDelay(.2f, trans.GetChild(i).gameObject));
        }
    }

    System.Collections.IEnumerator destroyAfterDelay(float delay,GameObject gameobject)
    {
        yield return new WaitForSeconds(delay);
        DestroyImmediate(gameobject);
    }
}
