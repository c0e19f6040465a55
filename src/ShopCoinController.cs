/*
 * Runs the coin shop panel. show and switchTab activate one of the parallel Panels and Tabs, and
 * close hides or destroys the panel. TouchButton turns a tapped item into a purchase index and
 * calls GlobalFunction.purchase. On success it records the first buy, refreshes prices and calls
 * addCoin, which refreshes the coin displays and flies a copy of collectedCoinSimulate from the
 * item to coinIcon. Ads are switched off while the panel is enabled unless RemoveAdsPref reports
 * them removed.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System;

public class ShopCoinController : MonoBehaviour
{
    public Transform coinIcon;

    public CollectedCoinController collectedCoinSimulate;

    /// <summary>
    /// Shared by every shop instance. A value of 0 or more is set back to -1 by a delegate queued
    /// in show.
    /// </summary>
    public static int PreferWeaponID = -1;

    TextValueCountTo valueCount;

    [NonSerialized]
    public bool changedWeapon;

    public ShopCoinPriceUpdate priceUpdate;

    public UnityEvent onCoinAdd = new UnityEvent();
    public AudioSource audioSource;

    public Transform[] Panels;
    public Button[] Tabs;
    public AudioClip MuaVang;
    public ShopCoinPriceUpdate PriceUpdater;
    private static AudioClip MuaVatPhamAudio;

    void Start()
    {
        transform.localScale = new Vector3(1.1f, 1.1f, 1.1f);
        priceUpdate = GetComponentInChildren<ShopCoinPriceUpdate>(true);
        // The inspector-set animation is only a template for clones, so it is kept hidden.
        collectedCoinSimulate.gameObject.SetActive(false);
    }

    public static void ItemBuySound()
    {
        // Loaded from Resources on first use and kept static for all later calls.
        if (MuaVatPhamAudio == null)
        {
            MuaVatPhamAudio = Resources.Load<AudioClip>("mua vat pham");
        }
        SoundController.i.AudioSource.PlayOneShot(MuaVatPhamAudio);
    }
    public void BuyCoinSound()
    {
        SoundController.i.AudioSource.PlayOneShot(MuaVang);
    }
    Transform lastTouchButton = null;
    public void TouchButton(Transform data)
    {
        // The item's position in PriceUpdater.items is its purchase ID, so that list,
        // priceUpdate's list and ShopCoinPref.coinsInformation.items must share one order.
        var ButtonID = PriceUpdater.items.ToList().IndexOf(data);
        lastTouchButton = data.transform;
        UnityEvent onComplete = new UnityEvent();
        onComplete.AddListener(() => { });
        GlobalFunction.purchase(ButtonID, (bool success) =>
        {
            if (success)
            {
                // hadBought is true while this ID is not yet recorded, so only the first
                // successful purchase of each ID is written to PlayerPrefs.
                var hadBought = !ShopCoinFirstBuyController.isIDHadBought(ButtonID);
                var price = ShopCoinPref.coinsInformation.items[ButtonID];
                var coin = price.coin;

                var firstBuyBonus = 0;


                if (hadBought)
                {
                    ShopCoinFirstBuyController.setIDHadBought(ButtonID);
                }
                priceUpdate.UpdatePrice();

                audioSource.Play();
                addCoin(coin + firstBuyBonus);
                // The event name joins result, ID and price, so ID 2 priced 0.99 gives Success
                // 2_0.99.
                GlobalFunction.PushEvent("Success " + ButtonID + "_" + price.price);
            }
            else
            {
                var hadBought = !ShopCoinFirstBuyController.isIDHadBought(ButtonID);
                var price = ShopCoinPref.coinsInformation.items[ButtonID];
                GlobalFunction.PushEvent("Fail " + ButtonID + "_" + price.price);
            }
        });
    }

    public void addCoin(int numberOfCOin)
    {
        // The first view found is tweened at once, then every view gets an update with a 1.5 s
        // delay. Both count toward GamePref's stored balance.
        var coinView = FindObjectOfType(typeof(CoinViewController)) as CoinViewController;
        if (coinView != null)
        {
            coinView.updateUI(0, 0.6f);
        }

        CoinViewController.UpdateUIAll(1.5f, 0.6f);

        onCoinAdd.Invoke();

        var instantiateObj = Instantiate(collectedCoinSimulate.transform, this.transform, false);
        var iCollectedCoinSimulate = instantiateObj.GetComponent<CollectedCoinController>();

        // lastTouchButton is set by TouchButton, so the flight starts from that item's Preview
        // child.
        var moveFrom = lastTouchButton.Find("Preview");

        // Coins gather over 0.4 s while the group flies for 0.7 s, and the clone is destroyed when
        // done.
        iCollectedCoinSimulate.collectedCoinAnimation(instantiateObj, moveFrom, coinIcon, 1.2f, 0.4f, 0.7f, true);
    }

    [NonSerialized]
    public bool DestroyOnClose = false;
    float lastShowTime;
    public void close()
    {
        if (DestroyOnClose)
        {
            Destroy(gameObject);
        }
        else
        {
            // A close within 0.5 s of real time after show is dropped. If the panel was shown at
            // 10.0 s, a close at 10.3 s does nothing.
            var time = Time.realtimeSinceStartup - lastShowTime;
            if (time < 0.5f)
            {
                return;
            }
            gameObject.SetActive(false);

            // After a weapon change, GameSceneManager.resetCurrentScene runs once and the flag is
            // cleared.
            if (changedWeapon)
            {
                GameSceneManager.resetCurrentScene();
                changedWeapon = false;
            }
        }
    }

    public enum type { saveMe = 1 }
    public void show(int id = 1)
    {
        if(PreferWeaponID >= 0)
        {
            StartCoroutine(FuncGO.JumpFrame(delegate {
                PreferWeaponID = -1;
            }, 2));
        }
        CoinViewController.UpdateUIAll(0, 0.6f);
        this.transform.SetAsLastSibling();
        // Tabs is indexed alongside Panels, so it must be at least as long. The selected tab is
        // made non-interactable and the rest are enabled.
        for (int i = 0; i < Panels.Length; i++)
        {
            if (i == id)
            {
                if (Panels[i] != null)
                {
                    Panels[i].gameObject.SetActive(true);
                }
                if (Tabs[i] != null)
                {
                    Tabs[i].interactable = false;
                }
            }
            else
            {
                if (Panels[i] != null)
                {
                    Panels[i].gameObject.SetActive(false);
                }
                if (Tabs[i] != null)
                {
                    Tabs[i].interactable = true;
                }
            }
        }
        lastShowTime = Time.realtimeSinceStartup;
        gameObject.SetActive(true);
    }

    void OnEnable() {
        if(!RemoveAdsPref.IsAdRemoved()) {
            GlobalFunction.showAds(false);
        }
    }

    void OnDisable() {
        if(!RemoveAdsPref.IsAdRemoved()) {
            GlobalFunction.showAds(true);
        }
    }
    public void switchTab(int id = 1)
    {
        for (int i = 0; i < Panels.Length; i++)
        {
            if (i == id)
            {
                if (Panels[i] != null)
                {
                    Panels[i].gameObject.SetActive(true);
                }
                if (Tabs[i] != null)
                {
                    Tabs[i].interactable = false;
                }
            }
            else
            {
                if (Panels[i] != null)
                {
                    Panels[i].gameObject.SetActive(false);
                }
                if (Tabs[i] != null)
                {
                    Tabs[i].interactable = true;
                }
            }
        }
    }
}
