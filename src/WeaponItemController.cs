/*
 * Drives one weapon's card in the shop list. Awake fills in the name, price and stats from
 * WeaponPref.weapons[WeaponID]. The card then switches between a locked view with a buy button and
 * an owned view showing whether the weapon is active. On enable, the card scrolls its ScrollRect
 * to itself if it is the weapon ShopCoinController asks for, or, when none is asked for, if it is
 * the active weapon. Buying or activating a weapon saves preferences, flags the parent
 * ShopCoinController and refreshes every card, since only one weapon can be active.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class WeaponItemController : MonoBehaviour {
    public int WeaponID;

    RectTransform _rectTransform;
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

    WeaponPref.WeaponProperty property;

    Transform lockedView;
    Transform enabledView;


 
    // Use this for initialization
    void Awake () {
        // WeaponID must be a valid position in the weapons table. OnEnable relies on property,
        // which Awake sets first.
        property = WeaponPref.weapons[WeaponID];

        transform.Find("Name").GetComponentInChildren<Text>().text = property.name;
        Sprite avatar = Resources.Load("img_" + property.resourceName, typeof(Sprite)) as Sprite;

        lockedView = transform.Find("Locked");
        enabledView = transform.Find("Enabled");

        lockedView.Find("Buy/Cost").GetComponentInChildren<Text>(true).text = property.price.ToString();

        Transform infoView = transform.Find("Info");
        // The table's damage values lie between 0.5 and 1 and are used directly as the bar's fill
        // fraction.
        infoView.Find("Damage/Value/Image").GetComponent<Image>().fillAmount = property.damage;
        infoView.Find("Delay/Value").GetComponentInChildren<Text>().text = property.delayDescribe;
        infoView.Find("Power/Value").GetComponentInChildren<Text>().text = property.superDamageDescribe;
    }

    void Start()
    {
        updateUI();
    }

    void OnEnable()
    {
        // A negative PreferWeaponID means no particular weapon was asked for.
        if (ShopCoinController.PreferWeaponID >= 0)
        {
            if (ShopCoinController.PreferWeaponID == property.index)
            {
                StartCoroutine(setAtView());
            }
        }
        else if (property.isActive())
        {
            StartCoroutine(setAtView());
        }

        updateUI();
    }

    IEnumerator setAtView()
    {
        // Waiting one frame means the rect positions are read on the frame after the card is
        // enabled.
        yield return null;

        ScrollRect scrollRect = GetComponentInParent<ScrollRect>();
        RectTransform scrollRectTransform = scrollRect.GetComponent<RectTransform>();

        Vector2 itemMidPosition = transform.TransformPoint(rectTransform.rect.center);
        Vector2 ScrollRectMidPosition = scrollRect.transform.TransformPoint(scrollRectTransform.rect.center);
        Vector2 ScrollRectMin = scrollRect.transform.TransformPoint(scrollRectTransform.rect.min);
        Vector2 ScrollRectMax = scrollRect.transform.TransformPoint(scrollRectTransform.rect.max);
        RectTransform rectContent = scrollRect.content.GetComponent<RectTransform>();
        Vector2 RectContentMin = rectContent.TransformPoint(rectContent.rect.min);
        Vector2 RectContentMax = rectContent.TransformPoint(rectContent.rect.max); 

        // A positive x means the content must move right to centre the item in the viewport.
        Vector2 moveDistance = ScrollRectMidPosition - itemMidPosition;
        if (moveDistance.x >= 0)
        {
            // The move is limited to how far the content's left edge sticks out past the
            // viewport's left edge, so no gap opens. For example, a needed move of 300 with only
            // 120 of overhang moves the content by 120.
            moveDistance.x = Mathf.Min(moveDistance.x, ScrollRectMin.x - RectContentMin.x);
        }
        else
        {
            // The same limit applies on the right: the move never exceeds how far the content
            // extends past the viewport's right edge.
            moveDistance.x = -Mathf.Min(Mathf.Abs(moveDistance.x), RectContentMax.x - ScrollRectMax.x);
        }
        scrollRect.content.position = new Vector3(scrollRect.content.position.x + moveDistance.x, scrollRect.content.position.y, scrollRect.content.position.z);

    }

    void updateUI()
    {
        // Weapon 0 is always owned. An owned card shows either the active mark with the using
        // button, or the button that makes the weapon active.
        if (property.isTakeOwn())
        {
            lockedView.gameObject.SetActive(false);
            enabledView.gameObject.SetActive(true);
            Transform activeMark = enabledView.Find("ActiveMark");
            Transform activeButton = enabledView.Find("ActiveButton");
            Transform usingButton = enabledView.Find("Using Button");
            activeMark.gameObject.SetActive(property.isActive());
            activeButton.gameObject.SetActive(!property.isActive());
            usingButton.gameObject.SetActive(property.isActive());
        }
        else
        {
            lockedView.gameObject.SetActive(true);
            enabledView.gameObject.SetActive(false);

        }
    }

    public void buyButtonClicked()
    {
        if (property.buy())
        {
            // A weapon that has just been bought becomes the active weapon immediately.
            property.setActive();
            CoinViewController.UpdateUIAll();

            ShopCoinController coin = GetComponentInParent<ShopCoinController>();
            coin.changedWeapon = true;

            updateUIAll();
            ShopCoinController.ItemBuySound();
            GlobalFunction.PushEvent("Success Weapon " + property.resourceName);
        }
        else
        {
            GlobalFunction.PushEvent("Fail Weapon " + property.resourceName);

            // Button index 1 is "TRY". After a successful rewarded video, the weapon is stored as
            // the trial weapon and the playing scene is loaded.
            YesNoPopup.ShowPopup("NOT ENOUGH COIN", "WATCH A VIDEO\nTO TRY THIS WEAPON?", new string[] { "NO", "TRY" }, ID =>
            {
                if (ID == 1)
                {
                    GlobalFunction.itemVideoRewardAds(delegate
                    {

                    }, delegate (bool success)
                    {
                        if (success)
                        {
                            WeaponPref.TrialWeapon = property.index;
                            GameSceneManager.playingScene();
                        }
                    });
                }
                return;
            });


        }
    }

    /// <summary>
    /// Removes every iTween component on the given object after a real-time delay.
    /// </summary>
    IEnumerator destroyiTween(GameObject gameObject, float time)
    {
        yield return new WaitForSecondsRealtime(time);
        foreach(iTween _itween in gameObject.GetComponents<iTween>())
        {
            Destroy(_itween);
        }
    }

    public void activeButtonClicked()
    {
        property.setActive();
        updateUIAll();

        ShopCoinController coin = GetComponentInParent<ShopCoinController>();
        coin.changedWeapon = true;
    }

    public void trialButtonClicked()
    {
        GlobalFunction.itemVideoRewardAds(delegate
        {

        }, delegate (bool success)
        {
            if (success)
            {
                GameSceneManager.trialScene(WeaponID, 0);
            }
        });
    }

    void updateUIAll()
    {
        // FindObjectsOfType returns only active objects by default, so inactive cards refresh on
        // their next OnEnable instead.
        foreach (WeaponItemController item in FindObjectsOfType<WeaponItemController>())
        {
            item.updateUI();
        }
    }
}
