/*
 * Keeps two UI lines, the first two children, stretched from point1 and point2 to center.
 * DestroyLine collapses both lines to the midpoint between the two points and removes the
 * component, so the lines stay there.
 */
using UnityEngine;

public class LineDrawer : MonoBehaviour {
    public Transform point1;
    public Transform point2;
    public Transform center;
    RectTransform line1;
    RectTransform line2;
    bool released;

    private void Start() {
        line1 = transform.GetChild(0).GetComponent<RectTransform>();
        line2 = transform.GetChild(1).GetComponent<RectTransform>();
    }

    // Update is called once per frame
    void LateUpdate() {
        setLine(line1, point1.position, center.position);
        setLine(line2, point2.position, center.position);
    }

    void setLine(RectTransform line, Vector2 _from, Vector2 _to) {
        Vector2 from = transform.InverseTransformPoint(_from);
        Vector2 to = transform.InverseTransformPoint(_to);
        Vector2 diff = to - from;

        line.anchoredPosition = from;
        line.localRotation = UniversalFunc.vector2toQuaternion(diff, 0f);
        // Width is the local distance between the ends; from (0,0) to (3,4) it is 5.
        line.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, diff.magnitude);
    }

    public void reset() {
        released = true;
    }

    public void DestroyLine() {
        setLine(line1, point1.position, Vector3.Lerp(point1.position, point2.position, 0.5f));
        setLine(line2, point2.position, Vector3.Lerp(point1.position, point2.position, 0.5f));
        Destroy(this);
    }
}
