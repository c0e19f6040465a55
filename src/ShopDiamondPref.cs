/*
 * Supplies the diamond pack list. It is read from PlayerPrefs JSON on first access and cached in
 * _diamonds for later reads. When nothing usable is stored, getPriceInformation returns five
 * default packs from 200 to 10000 diamonds with growing bonuses. setPriceInformation only writes
 * the stored JSON.
 */
using UnityEngine;

public static class ShopDiamondPref
{
    private static string DiamondPriceKey = "DiamondPrice";

    private static GlobalCoinFunction.ShopDiamondInformation _diamonds;

    public static GlobalCoinFunction.ShopDiamondInformation diamonds
    {
        get
        {
            // Loads once; later reads return the cached object even after setPriceInformation
            // writes new JSON.
            if(_diamonds == null)
            {
                _diamonds = getPriceInformation();
            }
            return _diamonds;
        }
    }

    public static GlobalCoinFunction.ShopDiamondInformation getPriceInformation()
    {
        GlobalCoinFunction.ShopDiamondInformation diamonds = JsonUtility.FromJson<GlobalCoinFunction.ShopDiamondInformation>(PlayerPrefs.GetString(DiamondPriceKey, string.Empty));
        // A null result, null items or an empty item array all fall back to the default packs.
        if(diamonds == null || diamonds.items == null || diamonds.items.Length == 0)
        {
            return new GlobalCoinFunction.ShopDiamondInformation
            {
                items = new GlobalCoinFunction.DiamondItem[]
                {
                    new GlobalCoinFunction.DiamondItem()
                    {
                        // Each pack pairs a base amount with a bonus amount;
                        // ShopDiamondItemController grants their sum and shows IAP as the price.
                        Diamond = 200,
                        FreeDiamond = 0,
                        IAP = "1.99"
                    },

                    new GlobalCoinFunction.DiamondItem()
                    {
                        Diamond = 500,
                        FreeDiamond = 25,
                        IAP = "4.99"
                    },

                    new GlobalCoinFunction.DiamondItem()
                    {
                        Diamond = 1000,
                        FreeDiamond = 100,
                        IAP = "9.99"
                    },

                    new GlobalCoinFunction.DiamondItem()
                    {
                        Diamond = 2500,
                        FreeDiamond = 375,
                        IAP = "25.99"
                    },

                    new GlobalCoinFunction.DiamondItem()
                    {
                        Diamond = 10000,
                        FreeDiamond = 2000,
                        IAP = "94.99"
                    },
                }
            };
        }
        else
        {
            return diamonds;
        }
    }

    public static void setPriceInformation(GlobalCoinFunction.ShopDiamondInformation diamonds)
    {
        // The cached diamonds value is not replaced here, so the displayed packs keep whatever was
        // loaded first.
        PlayerPrefs.SetString(DiamondPriceKey, JsonUtility.ToJson(diamonds));
        PlayerPrefs.Save();
    }
}
