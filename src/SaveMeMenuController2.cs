/*
 * Runs a timed continue offer. startUI shows the panel and attaches a fresh 10-second countdown
 * that calls closeMenu when it runs out. The player can pay diamondCost diamonds or watch an ad,
 * and both paths end in buyComplete, which stops the countdown, hides the panel and raises
 * onBuyComplete. A timeout raises onClose instead. buyCompleted stops a late countdown or close
 * from acting after a purchase, and each exit swaps counter.onCountFinish for an empty event so an
 * old countdown cannot call back in.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
public class SaveMeMenuController2 : MonoBehaviour
{
    public UnityEvent onBuyComplete;

    public UnityEvent onClose;

    Animator anim;

    CountdownController counter;

    public Text DiamondNumber;

    bool requestingAdvert = false;

    bool buyCompleted = false;

    private int diamondCost = 10;

    void Awake()
    {
        // The label shows the price, 10 diamonds, set once on wake.
        DiamondNumber.text = diamondCost.ToString();
    }

    public void startUI()
    {
        gameObject.SetActive(true);

        // Cancels a pending deactiveGameObject from an earlier purchase, which would otherwise
        // hide this freshly shown panel 0.3 s later.
        StopAllCoroutines();
        var text = transform.Find("Panel/Time/Value").GetComponent<Text>();

        // Every CountdownController already on the label is removed and a new one added, so each
        // showing starts a clean countdown with only closeMenu hooked.
        foreach (var oldCountdown in text.GetComponents<CountdownController>())
        {
            Destroy(oldCountdown);
        }
        counter = text.gameObject.AddComponent<CountdownController>();
        counter.duration = 10;
        counter.onCountFinish = new UnityEvent();
        counter.onCountFinish.AddListener(closeMenu);
        counter.resetTime(0);

        if (anim == null)
        {
            anim = this.GetComponent<Animator>();
        }
        anim.SetBool("show", true);

        buyCompleted = false;

        raycastTarget(true);
    }

    public void buyByDiamond()
    {
        // With 10 diamonds or more the cost is deducted before buyComplete, so 25 leaves 15. With
        // 9, only the diamond displays shake.
        if (GamePref.getDiamond() >= diamondCost)
        {
            GamePref.addDiamond(-diamondCost);
            buyComplete();
            DiamondController.UpdateUIAll(0, 0.6f);
        }
        else
        {
            DiamondController.NotEnoughDiamondAll();
        }
    }

    public void buyByAds()
    {
        requestingAdvert = true;
        UnityEvent onComplete = new UnityEvent();
        onComplete.AddListener(buyByAdsComplete);
        UnityEvent onFail = new UnityEvent();
        onFail.AddListener(buyByAdsFailed);

        // The countdown is halted and its callback cleared so it cannot close the menu while the
        // ad is playing.
        counter.stop = true;
        counter.onCountFinish = new UnityEvent();

        GlobalFunction.saveMeRequest(onComplete, onFail);
    }

    public void buyByAdsComplete()
    {
        requestingAdvert = false;
        buyComplete();
    }

    public void buyByAdsFailed()
    {
        requestingAdvert = false;

        // Re-hooks closeMenu with a fresh 10-second duration so the offer can still time out after
        // a failed ad.
        counter.duration = 10;
        counter.onCountFinish = new UnityEvent();
        counter.onCountFinish.AddListener(closeMenu);
        counter.resetTime();
        counter.stop = false;
    }

    public void buyComplete()
    {
        buyCompleted = true;


        anim.SetBool("show", false);
        counter.stop = true;
        counter.onCountFinish = new UnityEvent();

        // A coroutine cannot start on an inactive object, so an already hidden panel is switched
        // off at once. Otherwise 0.3 s is left for the hide animation.
        if (gameObject.activeInHierarchy == false || gameObject.activeSelf == false)
        {
            gameObject.SetActive(false);
        }
        else
        {
            StartCoroutine(deactiveGameObject(0.3f));
        }

        onBuyComplete.Invoke();
        raycastTarget(false);
    }

    IEnumerator deactiveGameObject(float delay)
    {
        yield return new WaitForSeconds(delay);
        this.gameObject.SetActive(false);
    }

    public void closeMenu()
    {
        // After a purchase, the countdown or a late close must not raise onClose as well.
        if (buyCompleted)
        {
            return;
        }
        gameObject.SetActive(false);
        counter.onCountFinish = new UnityEvent();
        counter.stop = true;

        onClose.Invoke();
        raycastTarget(false);
    }

    void updateCoinUI()
    {
        var coins = FindObjectsOfType<CoinViewController>();
        foreach (var coin in coins)
        {
            coin.updateUI(0, 0.6f);
        }
    }

    void raycastTarget(bool isEnable)
    {
        // Includes inactive children. Graphics carrying ChangeExclude keep their setting, and the
        // rest stop or resume catching pointer events, so a hiding panel cannot be tapped.
        Text[] texts = GetComponentsInChildren<Text>(true);
        foreach (Text text in texts)
        {
            if (text.GetComponent<ChangeExclude>() == null)
            {
                text.raycastTarget = isEnable;
            }
        }

        Image[] images = GetComponentsInChildren<Image>(true);

        foreach (Image img in images)
        {
            if (img.GetComponent<ChangeExclude>() == null)
            {
                img.raycastTarget = isEnable;
            }
        }
    }
}
