/*
 * Mirrors the listed UI elements horizontally within their parents.
 */
using UnityEngine;

public class RectTransformPositionFlip : MonoBehaviour
{
	public RectTransform[] rectTransforms;

	void Awake ()
	{
	}

	public void flipAllRectTransforms()
	{
		foreach(RectTransform rect in rectTransforms){
			flipPosition (rect);
		}
	}

	/// <summary>
	/// The rect size is captured first and reapplied afterward, because moving the anchors changes
	/// the size. Anchors and pivot become 1 - x; for example, an anchor at (0.1, 0.5) moves to
	/// (0.9, 0.5). Negating the anchored x then places an element 40 units in from one side 40
	/// units in from the other.
	/// </summary>
	public void flipPosition(RectTransform rectTransform)
	{
		Vector2 anchorMin = rectTransform.anchorMin;
		Vector2 anchorMax = rectTransform.anchorMax;
		Vector2 pivot = rectTransform.pivot;
		Vector2 anchoredPosition = rectTransform.anchoredPosition;
		Vector2 size = rectTransform.rect.size;

		rectTransform.anchorMin = new Vector2(1 - anchorMin.x, anchorMin.y);
		rectTransform.anchorMax = new Vector2(1 - anchorMax.x, anchorMax.y);
		rectTransform.pivot = new Vector2 (1 - pivot.x, pivot.y);

		rectTransform.SetSizeWithCurrentAnchors (RectTransform.Axis.Horizontal, size.x);
		rectTransform.SetSizeWithCurrentAnchors (RectTransform.Axis.Vertical, size.y);

		RectTransform parent = rectTransform.parent.GetComponent<RectTransform>();
		if (parent != null) {
			rectTransform.anchoredPosition = new Vector2 (-anchoredPosition.x, anchoredPosition.y);
		} else {
			rectTransform.localPosition = new Vector3 (-rectTransform.localPosition.x, rectTransform.localPosition.y, rectTransform.localPosition.z);
		}
	}
}
