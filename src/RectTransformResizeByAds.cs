/*
 * Reserves space at the top of a panel for a banner ad. Start applies the current state once and
 * then reapplies the same check on every BannerAdsVisibility change until it is destroyed. ShowAds
 * pulls the top edge down by a fixed fraction of the parent canvas height, and NonAds sets it back
 * to zero. Both raise OnDimensionChange so listeners can lay out again.
 */
using UnityEngine;
using UnityEngine.Events;

public class RectTransformResizeByAds : MonoBehaviour {
    private RectTransform _rectTransform;
    private RectTransform rectTransform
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
    public bool isAdsShowing;
    public UnityEvent OnDimensionChange = new UnityEvent();
    System.Action<bool> onVisibilityChange;
    private void Start()
    {
        if (!isShowAds())
        {
            NonAds();
        }
        else
        {
            ShowAds();
        }
        // this != null uses Unity's overloaded equality, which is false once the component is
        // destroyed, so later visibility events leave a destroyed panel alone.
        BannerAdsVisibility.OnBannerAdsVisibilityChange += onVisibilityChange = delegate (bool visible)
        {
            if (this != null)
            {
                if (!isShowAds())
                {
                    NonAds();
                }
                else
                {
                    ShowAds();
                }
            }
        };
    }

    private void OnDestroy()
    {
        BannerAdsVisibility.OnBannerAdsVisibilityChange -= onVisibilityChange;
    }

    bool isShowAds()
    {
        return !RemoveAdsPref.IsAdRemoved() && BannerAdsVisibility.AdsVisible;
    }
    void NonAds()
    {
        isAdsShowing = false;
        // offsetMax.y is the top edge's offset from its anchor; zero puts the edge flush with the
        // anchor.
        rectTransform.offsetMax = new Vector2(rectTransform.offsetMax.x, 0);
        OnDimensionChange.Invoke();
    }
    void ShowAds()
    {
        isAdsShowing = true;
        RectTransform canvasRect = SybeViaFunc.getParent(transform, typeof(Canvas)).GetComponent<RectTransform>();
        // Example: a canvas 1920 units high reserves 1920 × 0.1388889 ≈ 266.7 units, so the top
        // edge is moved down by that much.
        float AdsSize = canvasRect.rect.height * 0.1388889f;
        rectTransform.offsetMax = new Vector2(rectTransform.offsetMax.x, -AdsSize);
        OnDimensionChange.Invoke();
    }
    public static float GetBannerAdsPixelHeight()
    {
        // Converts the screen height to density-independent units at a 160 dpi baseline. Example:
        // 1920 px at 480 dpi gives 640, so the 50 branch applies and the result is 50 × 3 = 150
        // px. If Screen.dpi is 0, screenDP is infinite and the result is 90 × 0 = 0.
        float screenDP = Screen.height / Screen.dpi * 160;
        float adsDP;
        // smart banner
        if (screenDP <= 400)
        {
            adsDP = 32;
        }
        else if (screenDP <= 720)
        {
            adsDP = 50;
        }
        else
        {
            adsDP = 90;
        }

        return adsDP * (Screen.dpi / 160f);
    }
    public static void RequestBannerAdsVisibility(System.Action<bool> returnVisibility)
    {

    }
}
