/*
 * Shows the revive offer with a 10-second countdown and lets the player pay coins, watch an advert
 * or buy a permanent revive. A success fires onBuyComplete; a timeout or close fires onClose.
 * startUI must run on every showing, because it rebuilds the countdown and resets buyCompleted.
 * The advert request pauses the countdown, and a failed advert restarts it from 10 s.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Events;

public class SaveMeMenuController : MonoBehaviour{
    
    public UnityEvent onBuyComplete, onClose;
    private Animator anim;
    private CountdownController counter;
    private bool requestingAdvert = false;
    private bool buyCompleted = false;
    private ShopCoinController shopCoin;

    /// <summary>
    /// Coins taken per revive. For example, a balance of 620 leaves 120 after buying.
    /// </summary>
    private int coinCost = 500;

    void Awake() {
    }

    public void startUI() {
        gameObject.SetActive(true);
        // Stops a pending delayed deactivation or connection check from an earlier showing.
        StopAllCoroutines();
        UnityEngine.UI.Text counterText = transform.Find("Panel/Time/Value").GetComponent<UnityEngine.UI.Text>();
        // Old countdowns are removed so that only the new one can call closeMenu.
        foreach (CountdownController countDownController in counterText.GetComponents<CountdownController>())
        {
            Destroy(countDownController);
        }
        counter = counterText.gameObject.AddComponent<CountdownController>();
        counter.duration = 10;
        counter.onCountFinish = new UnityEvent();
        counter.onCountFinish.AddListener(closeMenu);
        counter.resetTime();
        if (anim == null) anim = GetComponent<Animator>();
        anim.SetBool("show", true);
        buyCompleted = false;
        raycastTarget(true);

        UnityEngine.UI.Button videoAdsButton = transform.Find("Panel/VideoButton").GetComponent<UnityEngine.UI.Button>();
        // The advert button stays disabled unless the connectivity request finishes without an
        // error.
        videoAdsButton.interactable = false;
        StartCoroutine(checkInternetConnection((bool isConnected) =>
        {
            if (isConnected)videoAdsButton.interactable = true;
        }));
    }

    private IEnumerator checkInternetConnection(System.Action<bool> action){
         using WWW www = new WWW("http://google.com");
		 yield return www;
		 if (www.error != null) {
		    action(false);
        } else {
             action(true);
        }
    }

    public void buyByCoin() {
        if (GamePref.getCoin() >= coinCost) {
            GamePref.addCoin(-coinCost);
            buyComplete();
            updateCoinUI();
        } else {
            notEnoughCoin();
        }
    }

    public void buyByAds() {
        requestingAdvert = true;
        UnityEvent requestSuccess = new UnityEvent();
        requestSuccess.AddListener(buyByAdsComplete);
        UnityEvent requestFailed = new UnityEvent();
        requestFailed.AddListener(buyByAdsFailed);
        // The countdown is paused and its finish handler removed, so the menu cannot close while
        // the advert runs.
        counter.stop = true;
        counter.onCountFinish = new UnityEvent();
        GlobalFunction.saveMeRequest(requestSuccess, requestFailed);
    }

    public void buyByAdsComplete()
    {
        requestingAdvert = false;
        buyComplete();
    }

    /// <summary>
    /// Gives the player a fresh full 10 s after a failed advert.
    /// </summary>
    public void buyByAdsFailed() {
        requestingAdvert = false;
        counter.duration = 10;
        counter.onCountFinish = new UnityEvent();
        counter.onCountFinish.AddListener(closeMenu);
        counter.resetTime();
        counter.stop = false;
    }

    public void buyComplete() {
        // buyCompleted makes any later closeMenu call do nothing.
        buyCompleted = true;
        anim.SetBool("show", false);
        counter.stop = true;
        counter.onCountFinish = new UnityEvent();
        // An inactive object cannot run coroutines, so it is deactivated directly. Otherwise it
        // stays visible for 1 s while the animator receives show = false.
        if (!gameObject.activeInHierarchy || !gameObject.activeSelf) {
            gameObject.SetActive(false);
        } else {
            StartCoroutine(deactiveGameObject(1));
        }
        onBuyComplete.Invoke();
        raycastTarget(false);
    }
    private IEnumerator deactiveGameObject(float delay) {
        yield return new WaitForSeconds(delay);
        gameObject.SetActive(false);
    }

    public void closeMenu() {
        if (buyCompleted)return;
        gameObject.SetActive(false);
        counter.onCountFinish = new UnityEvent();
        counter.stop = true;
        onClose.Invoke();
        raycastTarget(false);
    }

    private void updateCoinUI()
    {
        foreach (CoinViewController coinViewController in FindObjectsOfType<CoinViewController>())
        {
            coinViewController.updateUI(0, duration:0.6f);
        }
    }

    public void notEnoughCoin() {
        if (shopCoin == null) {
            shopCoin = Instantiate(Resources.Load<ShopCoinController>("ShopCoins"), SybeViaFunc.uppderCanvas().transform, false);
        }
        shopCoin.show((int)ShopCoinController.type.saveMe);
        
    }

    /// <summary>
    /// Elements that carry a ChangeExclude component keep their raycast setting.
    /// </summary>
    private void raycastTarget(bool isEnable) {
        foreach (UnityEngine.UI.Text text in GetComponentsInChildren<UnityEngine.UI.Text>(true))
        {
            if (text.GetComponent<ChangeExclude>() == null)text.raycastTarget = isEnable;
            
        }
        foreach (UnityEngine.UI.Image image in GetComponentsInChildren<UnityEngine.UI.Image>(true))
        {
            if (image.GetComponent<ChangeExclude>() == null) image.raycastTarget = isEnable;
        }
    }

	public void AlwaysReviveButton()
	{
		GlobalFunction.PurchaseDiamondRevive((bool success) =>
		{
			
			// A successful permanent-revive purchase counts as a normal buy and also revives now.
			if (success)
			{
                buyComplete();
                GlobalFunction.PushEvent("Success Diamond Revive");
			}
			else
			{
				GlobalFunction.PushEvent("Fail Diamond Revive");
            }
		});
	}
}
