/*
 * Fits a camera's viewport and orthographic view to the screen area covered by a UI RectTransform,
 * so the camera draws only inside that rect. It recomputes once in Start, then again whenever this
 * object has moved more than one world unit since the last recompute.
 */
using UnityEngine;

public class CameraFitRectTransform : MonoBehaviour
{
    public RectTransform RectTransform;

    public Camera Camera;

    public bool Validate;

    Vector3 LastPosition = Vector3.zero;

    // Use this for initialization
    void Start()
    {
        UpdateRect();
    }

    void OnValidate()
    {
    }

    void Update()
    {
        if ((transform.position - LastPosition).magnitude > 1.0f)
        {
            UpdateRect();
            LastPosition = transform.position;
        }
    }

    void UpdateRect()
    {
        var rect = Camera.rect;
        // TransformVector turns the rect's local size into world units, which are then divided by
        // the screen's world extent that Camera.main sees at the rect's depth to get viewport
        // fractions.
        var uiw = RectTransform.TransformVector(RectTransform.rect.size);
        var sw1 = Camera.main.ScreenToWorldPoint(new Vector3(0, 0, RectTransform.position.z));
        var sw2 = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, RectTransform.position.z));
        var scw = sw2 - sw1;

        var rp = (Vector2)RectTransform.TransformPoint(RectTransform.rect.min);

        rect.size = new Vector2(uiw.x / scw.x, uiw.y / scw.y);
        // The formula treats world x=0 as the screen centre: for example, a rect min x of -2 on a
        // screen 8 units wide gives (-2+4)/8 = 0.25.
        rect.position = new Vector2((rp.x + scw.x / 2) / scw.x, (rp.y + scw.y / 2) / scw.y);

        // Half the rect's world height, so the orthographic view covers exactly the rect
        // vertically.
        Camera.orthographicSize = uiw.y / 2;
        Camera.rect = rect;

        var pos = RectTransform.TransformPoint(RectTransform.rect.center);
        pos.z = Camera.transform.position.z;
        Camera.transform.position = pos;
    }
}
