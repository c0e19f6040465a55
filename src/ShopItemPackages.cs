/*
 * Defines the contract for shop package assets and the static catalog they belong to. Each
 * ItemPackageInfo loads its sprite and its ShopPackageInterface asset from Resources by prefixing
 * resourceName with "img_" or "script_", loads its IAPProduct by ProductID, and caches each one on
 * first access. An entry's position in packages is the ID that controllers and package assets use
 * to find it. On first access the catalog builds its seven entries and gives each an OnBuySuccess
 * that grants the contents through the script, removes ads and sets the power button to auto.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Subclasses supply the price text, the availability check, the granting of contents and their own
/// catalog entry; hasSale starts as true for every asset.
/// </summary>
public abstract class ShopPackageInterface : ScriptableObject
{
    public abstract string Price();
    public abstract bool isAvailableToBuy();
    public abstract void buyPackage();
    public abstract ShopItemPackagesPref.ItemPackageInfo globalInfo();

    public bool hasSale = true;
}

public static class ShopItemPackagesPref
{
    public class ItemPackageInfo
    {
        public string ProductID;
        public string Price;
        public string resourceName;
        public string title;
        public string description;
        private Sprite _image;
        private ShopPackageInterface _script;
        private IAPProduct _IAPProduct;

        /// <summary>
        /// This stays an empty action until packages replaces it, so invoking it before then does
        /// nothing.
        /// </summary>
        public Action OnBuySuccess = delegate ()
        {
            // on compelete functions
        };

        public Sprite image
        {
            get {
                // A failed load leaves the field null, so the load is tried again on the next
                // access.
                if (_image == null)
                {
                    _image = Resources.Load<Sprite>("img_" + resourceName);
                }
                return _image;
            }
        }

        public ShopPackageInterface script
        {
            get {
                if (_script == null)
                {
                    _script = Resources.Load<ShopPackageInterface>("script_" + resourceName);
                }
                return _script;
            }
        }

        public IAPProduct IAPProduct
        {
            get
            {
                if (_IAPProduct == null)
                {
                    _IAPProduct = IAPProductList.GetProductByName(ProductID);
                }
                return _IAPProduct;
            }
        }
    };

    private static ItemPackageInfo[] _packages;

    public static ItemPackageInfo[] packages
    {
        get {
            if (_packages == null)
            {
                _packages = new ItemPackageInfo[] {
                    new ItemPackageInfo { ProductID = "arrowmaster.package1",   Price = "0.99 $",    resourceName = "Pakage_5Power5Health1kCoin", title = GameLanguage.getText("PackageItemAndCoin") + " 1",   description = "5xPower + 5xHealth + 1000 Coin"},
                    new ItemPackageInfo { ProductID = "arrowmaster.package2",   Price = "2.99 $",    resourceName = "Pakage_25Power25Health3kCoin", title = GameLanguage.getText("PackageItemAndCoin") + " 2",  description = "25xPower + 25xHealth + 3000 Coin"},
                    new ItemPackageInfo { ProductID = "arrowmaster.package3",   Price = "0.99 $",    resourceName = "Pakage_5Power5Shield1kCoin", title = GameLanguage.getText("PackageItemAndCoin") + " 3",   description = "5xPower + 5xShield + 1000 Coin"},
                    new ItemPackageInfo { ProductID = "arrowmaster.package4",   Price = "2.99 $",    resourceName = "Pakage_25Power25Shield3kCoin", title = GameLanguage.getText("PackageItemAndCoin") + " 4",  description = "25xPower + 25xShield + 3000 Coin"},
                    new ItemPackageInfo { ProductID = "arrowmaster.package5",   Price = "0.99 $",    resourceName = "Pakage_5Health5Shield1kCoin", title = GameLanguage.getText("PackageItemAndCoin") + " 5",   description = "5xHealth + 5xShield + 1000 Coin"},
                    new ItemPackageInfo { ProductID = "arrowmaster.package6",   Price = "2.99 $",    resourceName = "Pakage_25Health25Shield3kCoin", title = GameLanguage.getText("PackageItemAndCoin") + " 6",  description = "25xHealth + 25xShield + 3000 Coin"},
                    new ItemPackageInfo { ProductID = "arrowmaster.package7",   Price = "2.99 $",    resourceName = "Pakage_25Power25Health25Shield", title = GameLanguage.getText("PackageItemAndCoin") + " 7",  description = "25xPower + 25xHealth + 25xShield" }
                };
                for (int i = 0; i < _packages.Length; i++)
                {
                    // Copying i gives each delegate its own index; capturing i itself would leave
                    // every delegate reading the final value, 7, which is past the end of the
                    // array.
                    int index = i;
                    _packages[index].OnBuySuccess = delegate
                    {
                        _packages[index].script.buyPackage();
                        RemoveAdsPref.RemoveAds();
                        PowerButtonPref.SetAuto(true);
                    };
                }
            }
            return _packages;
        }
    }
}
