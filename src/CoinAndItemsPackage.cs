/*
 * A ScriptableObject shop package that grants coins and consumable items. Price and globalInfo
 * both read the catalog entry at ShopItemPackagesPref.packages[itemID]. buyPackage adds each
 * positive amount to its own store, so a zero or negative amount grants nothing.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

[CreateAssetMenu(fileName = "ShopPackage", menuName = "StickmanArcher/ShopPackage", order = 1)]
public class CoinAndItemsPackage : ShopPackageInterface
{
    public int itemID;
    public int coins;
    public int healthItems;
    public int superdamageItems;
    public int shieldItem;
    public int freezeItem;

    public override string Price()
    {
        return ShopItemPackagesPref.packages[itemID].Price;
    }

    public override bool isAvailableToBuy()
    {
        return true;
    }

    public override void buyPackage()
    {
        if (coins > 0)
        {
            GamePref.addCoin(coins);
            // Coin displays are refreshed only when coins were actually added.
            CoinViewController.UpdateUIAll(0, 0.6f);
        }
        if (healthItems > 0)
        {
            ItemPref.addHealthItem(healthItems);
        }
        if (superdamageItems > 0)
        {
            ItemPref.addSuperDamageItem(superdamageItems);
        }
        if (shieldItem > 0)
        {
            ItemPref.addShieldItem(shieldItem);
        }
        if (freezeItem > 0)
        {
            ItemPref.addFreezeItem(freezeItem);
        }

        // These two steps run on every purchase of this package, even when every amount is zero.
        PowerButtonPref.SetAuto(true);
        RemoveAdsPref.RemoveAds();
    }

    public override ShopItemPackagesPref.ItemPackageInfo globalInfo()
    {
        return ShopItemPackagesPref.packages[itemID];
    }
}
