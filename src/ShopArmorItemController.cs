/*
 * Drives one armor/character card in the shop. The card's sibling index in its parent is the index
 * into ShopArmorList.armors, so the children order must match that list. UpdateUI fills the texts
 * and picks which buy, equip or using buttons appear. It also lays out the visible buy buttons as
 * a mirrored left/right pair based on whether the armor uses video ads, a nonzero IAP price, or
 * neither. Every purchase path (coins, diamonds, IAP, ads) ends in BuyWeapon, which marks the
 * armor bought, equips it and refreshes every card through UpdateUIAll.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Linq;
using System.Text.RegularExpressions;

public class ShopArmorItemController : MonoBehaviour {

    public Text title;
    public Image image;
    public RectTransform AnimationImage;
    public Text price;
    public Text DiamondPrice;
    public Text OldPricePurchase;
    public Text PricePurchase;
    public Text Skill;
    public Text expiryTime;
    public Text healthPercentage;
    public Transform infoGroup;
    public CountdownController countdownPrefab;

    public Text videoAdsCount;

    #region BUTTON
    public RectTransform buyButton;
    public RectTransform buyPurchaseButton;
    public RectTransform buyAdsButton;
    public RectTransform buyDiamondButton;

    public Transform trialButton;
    public Transform equipButton;
    public Transform usingButton;
    #endregion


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

    private CountdownController countdown;

    private ShopCharacterAnimationImageController AnimationImageController;

    private void Awake()
    {
        // The countdown object is used only as a template, so it is hidden at startup.
        countdownPrefab.gameObject.SetActive(false);
    }

    // Use this for initialization
    void Start () {
        
    }

    private void OnEnable()
    {
        
        // Only the card of the currently equipped armor scrolls itself into view.
        if (ShopArmorList.armors.ToList().IndexOf(ShopArmorList.getCurrentArmor()) == transform.GetSiblingIndex())
        {
            StartCoroutine(setAtView());
        }

        UpdateUI();
    }
    #region Mark đang sử dụng full view
    IEnumerator setAtView()
    {
        // Waits one frame so the layout has positioned the card before world positions are read.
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

        // World-space shift that would center the card in the viewport; only x is applied below.
        Vector2 moveDistance = ScrollRectMidPosition - itemMidPosition;

        // Clamps the shift so the content never scrolls past its edge. For example, a needed shift
        // of +300 with only 120 units of content beyond the viewport's left edge becomes +120.
        if (moveDistance.x >= 0)
        {
            moveDistance.x = Mathf.Min(moveDistance.x, ScrollRectMin.x - RectContentMin.x);
        }
        else
        {
            moveDistance.x = -Mathf.Min(Mathf.Abs(moveDistance.x), RectContentMax.x - ScrollRectMax.x);
        }

        scrollRect.content.position = new Vector3(
            scrollRect.content.position.x + moveDistance.x,
            scrollRect.content.position.y,
            scrollRect.content.position.z
            );
    }
    #endregion
    

    public void UpdateUI()
    {
        if (countdown != null)
        {
            Destroy(countdown.gameObject);
        }

        // The sibling index selects the armor entry; a card beyond the list's length would throw.
        int index = transform.GetSiblingIndex();

        ShopArmorList.Armor armorInfo = ShopArmorList.armors[index];
        image.sprite = armorInfo.getImage();
        image.gameObject.SetActive(true);

        title.text = armorInfo.name;
        price.text = armorInfo.price.ToString();

        DiamondPrice.text = armorInfo.DiamondPrice.ToString();

        
        // A sale shows only when both the armor's IAPSale and the sale info's percentage lie
        // strictly between 0 and 100; otherwise the old price is hidden and the price is
        // re-centered.
        if (armorInfo.IAPSale != 0 && armorInfo.IAPSale != 100)
        {
            ShopArmorList.IAPSaleInfo info = armorInfo.getIAPInfo();
            if (info.SalePercentage != 0 && info.SalePercentage != 100)
            {
                OldPricePurchase.text = armorInfo.IAP + " $";
                PricePurchase.text = info.SalePrice + " $";
                OldPricePurchase.gameObject.SetActive(true);
            }
            else
            {
                OldPricePurchase.gameObject.SetActive(false);
                PricePurchase.text = armorInfo.IAP + " $";
                PricePurchase.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, 0);
            }
        }
        else
        {
            OldPricePurchase.gameObject.SetActive(false);
            PricePurchase.text = armorInfo.IAP + " $";
            PricePurchase.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, 0);
        }
        
        // Shows watched ads against required ads, e.g. (2/5), with the watched count coloured.
        videoAdsCount.text = "(<color=#FFDD18>" + armorInfo.pref.getAds() + "</color>/" + armorInfo.video + ")";

        Skill.text = armorInfo.SkillDescription;

        infoGroup.gameObject.SetActive(true);
        // Health is shown as a percentage of base, e.g. boostHealth 25 displays 125.
        healthPercentage.text = Mathf.RoundToInt((100 + armorInfo.boostHealth)).ToString();

        float usedTime = armorInfo.pref.getUsedTime();
        // Used time below expiry time means the armor is owned: every buy and trial button is
        // hidden, and the Using or Equip button shows depending on whether it is equipped.
        if (usedTime < armorInfo.expiryTime)
        {
            buyButton.gameObject.SetActive(false);
            buyDiamondButton.gameObject.SetActive(false);
            buyPurchaseButton.gameObject.SetActive(false);
            buyAdsButton.gameObject.SetActive(false);

            trialButton.gameObject.SetActive(false);

            if (ShopArmorList.armors.ToList().IndexOf(ShopArmorList.getCurrentArmor()) == index)
            {
                equipButton.gameObject.SetActive(false);
                usingButton.gameObject.SetActive(true);
            }
            else
            {
                equipButton.gameObject.SetActive(true);
                usingButton.gameObject.SetActive(false);
            }
        }
        else
        {
            // A coin price above zero shows the coin button; otherwise the diamond button takes
            // its place.
            buyButton.gameObject.SetActive(armorInfo.price > 0);
            buyDiamondButton.gameObject.SetActive(armorInfo.price <= 0);

            buyPurchaseButton.gameObject.SetActive(true);
            buyAdsButton.gameObject.SetActive(true);

            // Layout rules: with ads required, ads go left and coin/diamond right, and IAP is
            // hidden. With a nonzero IAP price, IAP goes left and coin/diamond right, and ads are
            // hidden. Otherwise ads go left and IAP right, and coin/diamond are hidden. Positions
            // mirror the coin button's x magnitude.
            if (armorInfo.video > 0) {
                buyAdsButton.anchoredPosition = new Vector2(-Mathf.Abs(buyButton.anchoredPosition.x), buyButton.anchoredPosition.y);
                buyButton.anchoredPosition = new Vector2(Mathf.Abs(buyButton.anchoredPosition.x), buyButton.anchoredPosition.y);
                buyDiamondButton.anchoredPosition = new Vector2(Mathf.Abs(buyButton.anchoredPosition.x), buyButton.anchoredPosition.y);

                buyPurchaseButton.gameObject.SetActive(false);
            }
            else if (int.Parse(Regex.Replace(armorInfo.IAP, "[^a-zA-Z0-9]", string.Empty)) != 0)
            {
                buyButton.anchoredPosition = new Vector2(Mathf.Abs(buyButton.anchoredPosition.x), buyButton.anchoredPosition.y);
                buyDiamondButton.anchoredPosition = new Vector2(Mathf.Abs(buyButton.anchoredPosition.x), buyButton.anchoredPosition.y);
                buyPurchaseButton.anchoredPosition = new Vector2(-Mathf.Abs(buyButton.anchoredPosition.x), buyButton.anchoredPosition.y);

                buyAdsButton.gameObject.SetActive(false);
            }
            else
            {
                buyAdsButton.anchoredPosition = new Vector2(-Mathf.Abs(buyButton.anchoredPosition.x), buyButton.anchoredPosition.y);
                buyPurchaseButton.anchoredPosition = new Vector2(Mathf.Abs(buyButton.anchoredPosition.x), buyButton.anchoredPosition.y);

                buyButton.gameObject.SetActive(false);
                buyDiamondButton.gameObject.SetActive(false);
            }


            trialButton.gameObject.SetActive(true);

            equipButton.gameObject.SetActive(false);
            usingButton.gameObject.SetActive(false);
        }
    }

    public void buy()
    {
        ShopArmorList.Armor armorInfo = ShopArmorList.armors[transform.GetSiblingIndex()];
        // If coins are short, a not-enough-coins notice shows and nothing is deducted.
        if (GamePref.getCoin() < armorInfo.price)
        {
            CoinViewController.NotEnoughCoinAll();
        }
        else
        {
            GamePref.addCoin(-armorInfo.price);

            BuyWeapon(armorInfo);

            CoinViewController.UpdateUIAll(0, 0.6f);
        }
    }

    public void BuyPurchase()
    {
        ShopArmorList.Armor armorInfo = ShopArmorList.armors[transform.GetSiblingIndex()];

        // The armor is granted only when the purchase callback reports success.
        GlobalFunction.purchaseCharacter(armorInfo, (success) => {
            if (success == true)
            {
                BuyWeapon(armorInfo);
            }
        });
    }

    public void BuyVideoAds()
    {
        GlobalFunction.itemVideoRewardAds(() => {
            
        }, (success) => {
            if (success == true)
            {
                ShopArmorList.Armor armorInfo = ShopArmorList.armors[transform.GetSiblingIndex()];
                // Each successful ad adds one to the stored count; e.g. with video 3 and 2 already
                // watched, this ad reaches 3 and grants the armor.
                armorInfo.pref.addAds(1);

                if (armorInfo.pref.getAds() >= armorInfo.video)
                {
                    BuyWeapon(armorInfo);
                }
                else
                {
                    UpdateUI();
                }
            }
        });
    }

    public void BuyDiamond()
    {
        ShopArmorList.Armor armorInfo = ShopArmorList.armors[transform.GetSiblingIndex()];
        if (GamePref.getDiamond() < armorInfo.DiamondPrice)
        {
            DiamondController.NotEnoughDiamondAll();
        }
        else
        {
            GamePref.addDiamond(-armorInfo.DiamondPrice);

            BuyWeapon(armorInfo);

            DiamondController.UpdateUIAll(0, 0.6f);
        }
    }

    void BuyWeapon(ShopArmorList.Armor armorInfo)
    {
        armorInfo.pref.buy();

        ShopArmorList.setCurrentArmor(ShopArmorList.armors.ToList().IndexOf(armorInfo));
        UpdateUIAll();

        // Requires a ShopCoinController above this card in the hierarchy.
        GetComponentInParent<ShopCoinController>().changedWeapon = true;

        ShopCoinController.ItemBuySound();
    }

    public void equip()
    {
        ShopArmorList.Armor armorInfo = ShopArmorList.armors[transform.GetSiblingIndex()];

        ShopArmorList.setCurrentArmor(ShopArmorList.armors.ToList().IndexOf(armorInfo));
        UpdateUIAll();

        GetComponentInParent<ShopCoinController>().changedWeapon = true;
    }

    /// <summary>
    /// After the given real-time delay, removes every iTween component from the given object.
    /// </summary>
    IEnumerator destroyiTween(GameObject gameObject, float time)
    {
        yield return new WaitForSecondsRealtime(time);
        foreach (iTween comp in gameObject.GetComponents<iTween>())
        {
            Destroy(comp);
        }
    }

    public void trailButtonClicked()
    {
        // The armor index is captured before the ad, and the trial scene opens only after a
        // successful ad.
        int armorID = transform.GetSiblingIndex();
        GlobalFunction.itemVideoRewardAds(() => {

        }, (success) => {
            if (success == true)
            {
                GameSceneManager.trialScene(0, armorID);
            }
        });
    }

    public static void UpdateUIAll()
    {
        foreach (ShopArmorItemController controller in GameObject.FindObjectsOfType<ShopArmorItemController>())
        {
            controller.UpdateUI();
        }
    }
}
