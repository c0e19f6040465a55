/*
 * A package asset that grants a list of weapons named by resource name, matched without regard to
 * case against WeaponPref.weapons. Its price and catalog entry come from
 * ShopItemPackagesPref.packages[itemID].
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

[CreateAssetMenu(fileName = "WeaponsPackage", menuName = "StickmanArcher/WeaponsPackage", order = 1)]
public class WeaponsPackage : ShopPackageInterface
{
    public int itemID;
    public string[] weapons;

    public override string Price()
    {
        return ShopItemPackagesPref.packages[itemID].Price;
    }

    public override void buyPackage()
    {
        // A name with no match logs an error, and the rest of the list is still granted.
        foreach (var weapon in weapons)
        {
            var wp = WeaponPref.weapons.FirstOrDefault(w => w.resourceName.Equals(weapon, StringComparison.OrdinalIgnoreCase));
            if (wp != null)
            {
                wp.buy(true);
                wp.setActive();
            }
            else
            {
                Debug.LogError("Not found weapon " + weapon);
            }
        }
    }

    public override bool isAvailableToBuy()
    {
        // Returns true at the first matched weapon not yet owned. An unknown name reached before
        // that returns false, and an empty or fully owned list also returns false. Example: with
        // the first weapon owned and the second not, the result is true.
        foreach (var weapon in weapons)
        {
            var wp = WeaponPref.weapons.FirstOrDefault(w => w.resourceName.Equals(weapon, StringComparison.OrdinalIgnoreCase));
            if (wp != null)
            {
                if (!wp.isTakeOwn())
                {
                    return true;
                }
            }
            else
            {
                return false;
            }
        }
        return false;
    }

    public override ShopItemPackagesPref.ItemPackageInfo globalInfo()
    {
        return ShopItemPackagesPref.packages[itemID];
    }
}
