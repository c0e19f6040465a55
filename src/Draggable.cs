/*
 * While the mouse drags this object's collider, the object follows the cursor in the main camera's
 * world space.
 */
using UnityEngine;

public class Draggable : MonoBehaviour
{
    void Start()
    {

    }

    void Update()
    {

    }

    void OnMouseDown()
    {
        if (!enabled)
            return;
    }

    void OnMouseDrag()
    {
        if (!enabled)
            return;

        // Assigning a Vector2 to position sets z to 0.
        Vector2 mousePosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        transform.position = mousePosition;
    }

    void OnMouseUp()
    {
        if (!enabled)
            return;
    }
}
