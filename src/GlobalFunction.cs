/*
 * Static entry points that the game UI calls for ads, purchases, sharing and analytics, passed on
 * to ad, IAP, share and preference helpers. Interstitials are skipped once ads are removed, and
 * otherwise go through a limit duration. Purchases find an IAP product in shop data or by name and
 * pass the caller's callback to its buy call. Several entry points invoke their callback at once
 * with a fixed value.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Linq;
using UnityEngine.Events;
using GoogleMobileAds;
using GoogleMobileAds.Api;

public static class GlobalFunction
{
    public static void PushEvent(string value)
    {
        AnFunction.PushEvent(value);
    }

    public static void TimelyShowInterstitialAds()
    {
        // Passes 120 as the duration, while the Force variant below passes the smaller value 20.
        TimelyShowInterstitialAds(120);
    }

    public static void TimelyShowInterstitialAdsForce()
    {
        TimelyShowInterstitialAds(20);
    }

    public static void TimelyShowInterstitialAds(float duration)
    {
        // Once the remove-ads preference is set, no interstitial is requested at all.
        if (!RemoveAdsPref.IsAdRemoved())
        {
			InterstitialAds.LimitedShow(duration);
        }
    }


    public static void showAds(bool show)
    {
    }

    public static float GetBannerAdsPixelHeight()
    {
        // Converts the screen height to dp on a 160 dpi baseline. For example, 1920 px at 480 dpi
        // gives 640 dp.
        float screenHeight = Screen.height / Screen.dpi * 160f;
        float bannerDpHeight;
        // Picks the banner height by dp band: up to 400 gives 32, up to 720 gives 50, and anything
        // taller gives 90.
        if (screenHeight <= 400)
        {
            bannerDpHeight = 32f;
        }
        else if (screenHeight <= 720)
        {
            bannerDpHeight = 50f;
        }
        else
        {
            bannerDpHeight = 90f;
        }

        // Converts the chosen dp height back to pixels. For example, 50 dp at 480 dpi becomes 150
        // px.
        return bannerDpHeight * (Screen.dpi / 160f);
    }


    public static void purchase(int buttonID, System.Action<bool> OnComplete)
    {
        // buttonID indexes the coin items array directly, so an ID outside the array throws
        // instead of buying anything.
        ShopCoinPref.coinsInformation.items[buttonID].IAPProduct.buy(OnComplete);
    }

    public static void saveMeRequest(UnityEvent onSuccessEvent, UnityEvent onFailedEvent)
    {
        // The ad's success flag chooses which of the two UnityEvents fires.
        VideoRewardAds.showVideo((success) =>
        {
            if (success) onSuccessEvent.Invoke();
            else onFailedEvent.Invoke();
        });
    }

    public static void rateButton()
    {
        ShareFunction.Rate();
    }

    public static void moreGameButton()
    {
        ShareFunction.MoreGame();
    }

    public static void onePlayerShareScore()
    {
        ShareFunction.ShareImage();
    }

    public static void twoPlayerShareScore()
    {

    }

    public static void itemVideoRewardAds(System.Action onStart,System.Action<bool> onFinish)
    {
        // onStart runs before the video is requested, so the caller can react before any result
        // arrives.
        onStart.Invoke();
        VideoRewardAds.showVideo((success) =>
        {
            onFinish.Invoke(success);
        });
    }

    public static void purchaseItemsPackage(int Index,System.Action<bool> onComplete)
    {
        ShopItemPackagesPref.packages[Index].IAPProduct.buy(onComplete);
    }

	public static void purchaseCharacter(ShopArmorList.Armor character,System.Action<bool> onComplete)
	{
		string price = character.getIAPInfo().SalePrice;
		string name = character.ID;
		int index = ShopArmorList.armors.ToList().IndexOf(character);

		Debug.Log("Request Purchase Character name=" + name + ", price=" + price + " $");
		// Logs the request and reports success immediately.
		onComplete(true);
	}

	public static void purchaseDiamond(GlobalCoinFunction.DiamondItem diamond, System.Action<bool> onDone)
	{
		onDone (true);
        
    }

    public static void requestX2Coin(Action<int> OnSuccess)
    {
        OnSuccess.Invoke(1);
    }

    public class IntEvent : UnityEvent<int>
    {

    }

    public static Queue<System.Action> ExecuteOnMainThread = new Queue<System.Action>();
    public static void PurchaseRemoveAd(Action<bool> OnCompleted)
    {
        OnCompleted(true);
    }

    public static void PurchaseDiamondRevive(Action<bool> OnCompleted)
    {
        // Buys the product registered under this fixed name and passes the callback through
        // unchanged.
        IAPProductList.GetProductByName("arrowmaster.diamondrevive").buy(OnCompleted);
    }

    public static bool checkreadyvideoads()
    {
        return true;
    }

    
    public static void RestorePurchase()
    {
        // The restored flag is set only once, and later calls leave it as it is.
        if (!RestorePurchasePref.isRestoredPurchase())
        {
            RestorePurchasePref.setPurchaseRestored();
        }
    }
    public static void RequestBannerAdsVisibility(Action<bool> returnVisibility)
    {
        
    }
    public static void RequestGiftCode(string giftcode, Action<bool> onFinish)
    {
        onFinish.Invoke(true);
    }
}
