/*
 * Holds a price-change action that starts empty and a lazily built list of seven package prices.
 * The prices follow the same order and text as the prices in ShopItemPackagesPref.packages.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static class ShopPackageFunction
{
    /// <summary>
    /// Starting with an empty delegate lets callers invoke it without checking for subscribers.
    /// </summary>
    public static Action onPriceChanged = delegate ()
    {
        // update view price of button buy item package
    };

    public class SaleInformationIOS
    {
        public int sale;
        public float saled_price;
    }

    public class ShopPackageInfo
    {
        public string Price;
    }

    private static ShopPackageInfo[] _packagesInfo;

    public static ShopPackageInfo[] packagesInfo
    {
        get {
            if (_packagesInfo == null)
            {
                // Built on first access and then kept for the rest of the session.
                _packagesInfo = new ShopPackageInfo[] {
                    new ShopPackageInfo{   Price = "0.99 $"},
                    new ShopPackageInfo{   Price = "2.99 $"},
                    new ShopPackageInfo{   Price = "0.99 $"},
                    new ShopPackageInfo{   Price = "2.99 $"},
                    new ShopPackageInfo{   Price = "0.99 $"},
                    new ShopPackageInfo{   Price = "2.99 $"},
                    new ShopPackageInfo{    Price = "2.99 $"}
                };
            }
            return _packagesInfo;
        }
    }
}
