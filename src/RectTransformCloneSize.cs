/*
 * Makes one UI element follow another element's size and, optionally, its position. In Awake it
 * attaches a RectTransformDimensionsCallback to the followed element. Unity calls that component's
 * OnRectTransformDimensionsChange, which passes the followed RectTransform to a delegate. The
 * delegate either copies the size outright or only lets this element grow, then moves it onto the
 * followed element's x and/or y. Update can also snap this element to the followed position every
 * frame. follow must be assigned before Awake runs.
 */
using UnityEngine;

public class RectTransformCloneSize : MonoBehaviour {
    /// <summary>
    /// When true, the followed size is copied exactly, even if that shrinks this element; when
    /// false, this element only ever grows to match.
    /// </summary>
    public bool smaller;
    public RectTransform follow;
    private RectTransform _rectTransform;
    public RectTransform rectTransform
    {
        get
        {
            if (_rectTransform == null)
            {
                _rectTransform = GetComponent<RectTransform>();
            }
            return _rectTransform;
        }
    }
    public bool alwaysFocusPosition;
    public bool applyPositon = true;
    public bool FitWidth = true;
    public bool FitHeight = true;
    void Awake() {
        follow.gameObject.AddComponent<RectTransformDimensionsCallback>().onDimensionChanged = delegate (RectTransform followed) {
            bool updateWidth = false;
            bool updateHeight = false;
            if (smaller)
            {
                if (FitWidth)
                {
                    rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, followed.rect.width);
                }
                if (FitHeight)
                {
                    rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, followed.rect.height);
                }
                // Both flags are set even if a Fit option is off; the position step rechecks
                // FitWidth and FitHeight, so a disabled axis still is not moved.
                updateWidth = updateHeight = true;
            }
            else
            {
                if (FitWidth)
                {
                    // Example: this element is 200 wide and the followed one 300, so the width
                    // becomes 300 and x will move; if the followed one is 150, nothing changes and
                    // x stays put.
                    if (rectTransform.rect.width < followed.rect.width)
                    {
                        rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, Mathf.Max(rectTransform.rect.width, followed.rect.width));
                        updateWidth = true;
                    }
                }
                if (FitHeight)
                {
                    if (rectTransform.rect.height < followed.rect.height)
                    {
                        rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, Mathf.Max(rectTransform.rect.height, followed.rect.height));
                        updateHeight = true;
                    }
                }
            }
            if (applyPositon)
            {
                // Starts from the current position so that only the axes that were actually
                // resized are replaced.
                Vector3 pos = rectTransform.position;
                if (FitWidth && updateWidth)
                {
                    pos.x = followed.position.x;
                }
                if (FitHeight && updateHeight)
                {
                    pos.y = followed.position.y;
                }
                rectTransform.position = pos;
            }
        };
    }
    private void Update()
    {
        if (applyPositon)
        {
            if (alwaysFocusPosition)
            {
                // Copies all three axes every frame, whatever the fit flags, and overrides the
                // axis-selective placement done in the resize callback.
                rectTransform.position = follow.position;
            }
        }
    }
}
public class RectTransformDimensionsCallback : MonoBehaviour
{
    /// <summary>
    /// A single assigned delegate, not an accumulated event, so assigning it again replaces the
    /// earlier handler.
    /// </summary>
    public System.Action<RectTransform> onDimensionChanged;
    private RectTransform _rectTransform;
    public RectTransform rectTransform
    {
        get
        {
            if (_rectTransform == null)
            {
                _rectTransform = GetComponent<RectTransform>();
            }
            return _rectTransform;
        }
    }
    /// <summary>
    /// Unity calls this when this rect's dimensions change; the handler receives this object's own
    /// RectTransform.
    /// </summary>
    void OnRectTransformDimensionsChange()
    {
        if (onDimensionChanged != null)
        {
            onDimensionChanged(rectTransform);
        }
    }
}
