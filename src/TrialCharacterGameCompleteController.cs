/*
 * After a trial game with an armor, offers to buy it with coins, diamonds, an in-app purchase or
 * by watching video ads. The armor is fetched each time from ShopArmorList using
 * TrialSceneController.armorID. UpdateUI shows the coin price if price is above zero, otherwise
 * the diamond price, and shows the IAP button if video is zero or less, otherwise video progress.
 * Every successful path ends in BuyComplete, which marks the armor bought, equips it and starts a
 * game. Close returns to the menu with the armor shop reopened.
 */
using UnityEngine;
using UnityEngine.UI;

public class TrialCharacterGameCompleteController : MonoBehaviour
{
    public RectTransform CharacterAnimationImage;

    public Transform CoinPriceButton;
    public Transform DiamondPriceButton;
    public Transform IAPButton;
    public Transform VideoAdsButton;

    public Text price;
    public Text DiamondPrice;
    public Text OldIAP;
    public Text IAP;
    public Text VideoAds;

    static System.Action wd;

    void Start()
    {
        ShopArmorList.Armor armor = ShopArmorList.armors[TrialSceneController.armorID];
        var animationImage = Instantiate(armor.getAnimationImage(), CharacterAnimationImage, false);
        // A zero anchored position places the clone at its anchor inside CharacterAnimationImage.
        animationImage.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, 0, 0);

        UpdateUI();
    }

    public void UpdateUI()
    {
        ShopArmorList.Armor armor = ShopArmorList.armors[TrialSceneController.armorID];

        price.text = armor.price.ToString();
        DiamondPrice.text = armor.DiamondPrice.ToString();

        // The old price is shown struck out only when both IAPSale and SalePercentage are neither
        // 0 nor 100; otherwise the IAP label moves to its anchor and shows the full price.
        if(armor.IAPSale != 0 && armor.IAPSale != 100)
        {
            var IAPSaleinfo = armor.getIAPInfo();
            if (IAPSaleinfo.SalePercentage != 0 && IAPSaleinfo.SalePercentage != 100)
            {
                OldIAP.text = armor.IAP + " $";
                IAP.text = IAPSaleinfo.SalePrice + " $";
                OldIAP.gameObject.SetActive(true);
            }
            else
            {
                OldIAP.gameObject.SetActive(false);
                IAP.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, 0, 0);
                IAP.text = armor.IAP + " $";
            }
        }
        else
        {
            OldIAP.gameObject.SetActive(false);
            IAP.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, 0, 0);
            IAP.text = armor.IAP + " $";
        }

        // For example, 2 ads watched of 5 required renders "(2/5)" with the 2 coloured.
        VideoAds.text = "(<color=#FFDD18>" + armor.pref.getAds() + "</color>/" + armor.video + ")";

        // Exactly one of the coin and diamond buttons is visible; a price of zero or less means
        // the diamond button.
        CoinPriceButton.gameObject.SetActive(armor.price > 0);
        DiamondPriceButton.gameObject.SetActive(armor.price <= 0);

        IAPButton.gameObject.SetActive(armor.video <= 0);
        VideoAdsButton.gameObject.SetActive(armor.video > 0);
    }

    public void show()
    {
        gameObject.SetActive(true);
    }

    public void buyCoin()
    {
        var property = ShopArmorList.armors[TrialSceneController.armorID];

        // While getUsedTime is below expiryTime, a game starts and nothing is charged.
        if (property.pref.getUsedTime() < property.expiryTime)
        {
            GameSceneManager.playingScene();
        }
        else if (GamePref.getCoin() >= property.price)
        {
            // Deducts the price by adding a negative amount.
            GamePref.addCoin(-property.price);

            CoinViewController.UpdateUIAll(0, 0.6f);

            BuyComplete(property);
        }
        else
        {
            // Nothing is deducted and no purchase happens.
            CoinViewController.NotEnoughCoinAll();
        }
    }

    public void buyDiamond()
    {
        var property = ShopArmorList.armors[TrialSceneController.armorID];

        if (property.pref.getUsedTime() < property.expiryTime)
        {
            GameSceneManager.playingScene();
        }
        else if (GamePref.getDiamond() >= property.DiamondPrice)
        {
            GamePref.addDiamond(-property.DiamondPrice);

            DiamondController.UpdateUIAll(0, 0.6f);

            BuyComplete(property);
        }
        else
        {
            DiamondController.NotEnoughDiamondAll();
        }
    }

    public void BuyIAP()
    {
        ShopArmorList.Armor property = ShopArmorList.armors[TrialSceneController.armorID];
        // A failed purchase does nothing.
        GlobalFunction.purchaseCharacter(property, (success) =>
        {
            if (success)
            {
                BuyComplete(property);
            }
        });
    }

    public void BuyVideoAds()
    {
        ShopArmorList.Armor property = ShopArmorList.armors[TrialSceneController.armorID];
        GlobalFunction.itemVideoRewardAds(() =>
        {
        }, (success) =>
        {
            if (success)
            {
                // Each successful video adds one; for example, with video 3 the third success
                // completes the purchase, while earlier ones only refresh the counter.
                property.pref.addAds(1);

                if (property.pref.getAds() >= property.video)
                {
                    BuyComplete(property);
                }
                else
                {
                    UpdateUI();
                }
            }
        });
    }

    void BuyComplete(ShopArmorList.Armor property)
    {
        property.pref.buy();
        // The index is found by reference in the armors array.
        ShopArmorList.setCurrentArmor(System.Array.IndexOf(ShopArmorList.armors, property));
        GameSceneManager.playingScene();
    }

    public void close()
    {
        // StartSceneController.Start reads these flags to reopen the shop on the armor tab.
        StartSceneController.showShopWeapon = false;
        StartSceneController.showShopArmor = true;

        GameSceneManager.startMenu();
    }
}
