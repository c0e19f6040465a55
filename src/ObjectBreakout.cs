/*
 * Breaks a UI object loose as soon as it starts. Either a copy of updatePrefab is spawned on the
 * parent Canvas in place of this object, or this object itself moves to the Canvas. In both cases
 * a Rigidbody2D, if present, becomes dynamic and gets a random impulse. The flying piece is
 * destroyed after destroytime, and onBreakOut fires.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ObjectBreakout : MonoBehaviour {
    public float destroytime;
    public Vector2 breakForceMin;
    public Vector2 breakForceMax;
    public RectTransform updatePrefab;

    public UnityEvent onBreakOut = new UnityEvent();

    // Start is called before the first frame update
    void Start() {
        if (updatePrefab != null) {
            RectTransform rect = GetComponent<RectTransform>();
            RectTransform moved = Instantiate(updatePrefab.transform, GetComponentInParent<Canvas>().transform, false).GetComponent<RectTransform>();
            moved.rotation = transform.rotation;
            // Aligns the copy's rect center with this rect's center in world space, so differing
            // pivots do not shift it.
            moved.position = rect.TransformPoint(rect.rect.center) - moved.TransformVector(moved.rect.center);
            TrailRenderer[] trails = moved.GetComponentsInChildren<TrailRenderer>(true);
            foreach(TrailRenderer trail in trails) {
                trail.Clear();
            }
            Rigidbody2D rigid2 = moved.GetComponent<Rigidbody2D>();
            if (rigid2 != null) {
                rigid2.constraints = RigidbodyConstraints2D.None;
                rigid2.simulated = true;
                rigid2.bodyType = RigidbodyType2D.Dynamic;
                rigid2.AddForce(getForce(), ForceMode2D.Impulse);
                Destroy(moved.gameObject, destroytime);
            } else {
                Destroy(moved.gameObject, destroytime);
            }
            // Unity destroys at the end of the frame, so the event below still runs.
            Destroy(gameObject);
            onBreakOut.Invoke();
        } else {
            Rigidbody2D rigid2 = GetComponent<Rigidbody2D>();
            if (rigid2 != null) {
                transform.SetParent(GetComponentInParent<Canvas>().transform);
                rigid2.constraints = RigidbodyConstraints2D.None;
                rigid2.simulated = true;
                rigid2.bodyType = RigidbodyType2D.Dynamic;
                // Here the force is applied in the body's local axes, while the copy above
                // receives it in world axes.
                rigid2.AddRelativeForce(getForce(), ForceMode2D.Impulse);
            }
            Destroy(gameObject, destroytime);
            onBreakOut.Invoke();
        }
    }

    Vector2 getForce() {

        // A mirrored object flips the x force. Min (2,5), max (4,8) and a roll of 0.5 give
        // (3,6.5), or (-3,6.5) when mirrored.
        if (transform.lossyScale.x < 0) {
            return Vector2.Lerp(new Vector2(-breakForceMin.x, breakForceMin.y), new Vector2(-breakForceMax.x, breakForceMax.y), Random.Range(0f, 1f));
        } else {
            return Vector2.Lerp(breakForceMin, breakForceMax, Random.Range(0f, 1f));
        }
    }

    public void Destroy(GameObject obj) {
        Object.Destroy(obj);
    }
}
