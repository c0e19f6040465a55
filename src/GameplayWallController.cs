/*
 * Keeps this RectTransform's top offset in step with the nearest parent RectTransformResizeByAds:
 * offsetMax.y is 30 while its isAdsShowing is true and 0 otherwise, applied once in Start and
 * again on every OnDimensionChange.
 */
using UnityEngine;

public class GameplayWallController : MonoBehaviour
{
	RectTransform _rectTransform;
	RectTransform rectTransform
	{
		get {
			if (_rectTransform == null)
			{
				_rectTransform = GetComponent<RectTransform>();
			}
			return _rectTransform;
		}
	}
    // Start is called before the first frame update
    void Start()
    {
		RectTransformResizeByAds ParentAdsResize = GetComponentInParent<RectTransformResizeByAds>();
		if (ParentAdsResize != null)
		{
			rectTransform.offsetMax = new Vector2(rectTransform.offsetMax.x, ParentAdsResize.isAdsShowing ? 30 : 0);
			ParentAdsResize.OnDimensionChange.AddListener(() => rectTransform.offsetMax = new Vector2(rectTransform.offsetMax.x, ParentAdsResize.isAdsShowing ? 30 : 0));
		}
    }
}
