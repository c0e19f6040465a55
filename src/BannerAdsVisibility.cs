/*
 * Records the banner visibility reported through GlobalFunction and asks to hide the banner
 * whenever it turns visible while ads are removed; Init registers the listener only on its first
 * call.
 */
using UnityEngine;

public static class BannerAdsVisibility{
	public static bool AdsVisible = false;
	public static System.Action<bool> OnBannerAdsVisibilityChange = (bool visible) => {
		AdsVisible = visible;
		if(visible && RemoveAdsPref.IsAdRemoved()){
			GlobalFunction.showAds(false);
		}
	};
	public static System.Action<bool> OnBannerAdsVisibilityChangeListener = (bool visible) => {
		OnBannerAdsVisibilityChange(visible);
	};

	public static void Init(){
		if (Initialized)
			return;
		GlobalFunction.RequestBannerAdsVisibility (OnBannerAdsVisibilityChangeListener);
		Initialized = true;
	}

	static bool Initialized;
}
