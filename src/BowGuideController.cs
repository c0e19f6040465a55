/*
 * Draws a dotted trajectory preview. preview places each dot at origin + v·t + a·t²/2 at evenly
 * spaced times up to previewTime, and scales and fades the dots along two curves by their position
 * in the row. hide switches the whole guide off, and preview turns it back on.
 */
using UnityEngine;

public class BowGuideController : MonoBehaviour {

    public Transform dotPrefab;
    public int numberOfDot;
    public float previewTime;
    public AnimationCurve scaleCurve;
    public AnimationCurve colorCurve;

    public Transform[] _dots;

    /// <summary>
    /// Creates numberOfDot copies of dotPrefab under this object the first time, or whenever the
    /// count no longer matches the array length.
    /// </summary>
    Transform[] dots {
        get {
            if (_dots == null || _dots.Length != numberOfDot) {
                _dots = new Transform[numberOfDot];
                for (int i = 0; i < numberOfDot; i++) {
                    _dots[i] = Instantiate(dotPrefab, transform, false);
                    _dots[i].gameObject.SetActive(true);
                }
            }
            return _dots;
        }
    }

    // Start is called before the first frame update
    void Start() {

    }

    public void preview(Vector2 v, Vector2 a, Color _color) {
        Transform[] dots = this.dots;
        if(!gameObject.activeInHierarchy) {
            gameObject.SetActive(true);
        }
        // Requires at least two dots. With previewTime 1 and five dots the span is 0.25, so dot 2
        // sits at t 0.5, offset by v·0.5 + a·0.125.
        float span = previewTime / (numberOfDot - 1);

        Vector3 origin = transform.position;

        for (int i = 0; i < dots.Length; i++) {
            float t = span * i;
            dots[i].transform.position = origin + new Vector3(v.x * t + a.x * t * t / 2, v.y * t + a.y * t * t / 2, 0);

            float progress = i / (dots.Length - 1f);
            float scale = scaleCurve.Evaluate(progress);
            dots[i].transform.localScale = new Vector3(scale, scale, scale);

            SpriteRenderer sp = dots[i].transform.GetComponentInChildren<SpriteRenderer>();
            Color c = new Color(_color.r, _color.g, _color.b, _color.a * colorCurve.Evaluate(progress));
            sp.color = c;
        }
    }

    public void hide() {
        gameObject.SetActive(false);
    }
}
