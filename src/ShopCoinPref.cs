/*
 * Holds the catalogue of coin packs sold in the shop and the callbacks run when a pack purchase
 * succeeds. getCoinsInformation builds the catalogue in code, and the coinsInformation getter
 * caches it on first read. ShopCoinPriceUpdate fills its rows from the catalogue by position.
 * onCoinValueChanged is the event those rows subscribe to so they can redraw. setCoinInformation
 * writes a catalogue to PlayerPrefs as JSON.
 */
using UnityEngine;
using UnityEngine.UI;

public static class ShopCoinPref
{
    static string coinInformationKey = "CoinInformation";
    
    /// <summary>
    /// The coinsInformation getter fills this lazily and it is kept for the rest of the session.
    /// </summary>
    static GlobalCoinFunction.ShopCoinInformation _coinsInformation = null;
    public static GlobalCoinFunction.ShopCoinInformation coinsInformation
    {
        get
        {
            if (_coinsInformation == null)
            {
                _coinsInformation = getCoinsInformation();
            }
            return _coinsInformation;
        }
    }

    /// <summary>
    /// Starting with an empty delegate means the event can be invoked without a null check even
    /// when nothing has subscribed.
    /// </summary>
    public static System.Action onCoinValueChanged = delegate { };

    public static GlobalCoinFunction.ShopCoinInformation getCoinsInformation()
    {
        
        GlobalCoinFunction.ShopCoinInformation info = null;

        if (info == null || info.items == null)
        {
            // There are eight packs. BestPriceIndex 7 marks the last entry and MostPopularIndex 1
            // marks the second, both as zero-based positions in items.
            info = new GlobalCoinFunction.ShopCoinInformation
            {
                BestPriceIndex = 7, //best value
                MostPopularIndex = 1, //most popular
                items = new GlobalCoinFunction.ShopCoinItem[] {
                   new GlobalCoinFunction.ShopCoinItem
                     {
                         ProductID = "arrowmaster.coin1",
                         coin = 3000,
                         freecoin = 0,
                         price = "0.99"
                     },
                     new GlobalCoinFunction.ShopCoinItem
                     {
                         ProductID = "arrowmaster.coin2",
                         coin = 7000,
                         freecoin = 0,
                         price = "1.99"
                     },
                     new GlobalCoinFunction.ShopCoinItem
                     {
                         ProductID = "arrowmaster.coin3",
                         coin = 11000,
                         freecoin = 0,
                         price = "2.99"
                     },
                     new GlobalCoinFunction.ShopCoinItem
                     {
                         ProductID = "arrowmaster.coin4",
                         coin = 20000,
                         freecoin = 0,
                         price = "4.99"
                     },
                     new GlobalCoinFunction.ShopCoinItem
                     {
                         ProductID = "arrowmaster.coin6",
                         coin = 42000,
                         freecoin = 0,
                         price = "9.99"
                     },
                     new GlobalCoinFunction.ShopCoinItem
                     {
                         ProductID = "arrowmaster.coin7",
                         coin = 90000,
                         freecoin = 0,
                         price = "19.99"
                     },
                     new GlobalCoinFunction.ShopCoinItem
                     {
                         ProductID = "arrowmaster.coin8",
                         coin = 150000,
                         freecoin = 0,
                         price = "29.99"
                     },
                     new GlobalCoinFunction.ShopCoinItem
                     {
                         ProductID = "arrowmaster.coin9",
                         coin = 600000,
                         freecoin = 0,
                         price = "99.99"
                     },

                }
            };

            // The loop copies i into itemIndex so each callback keeps its own position instead of
            // sharing the loop variable's final value.
            for (int i = 0; i < info.items.Length; ++i)
            {
                int itemIndex = i;
                info.items[itemIndex].OnBuySuccess = delegate
                {
                    // The amount is read from the cached catalogue at the same position, so the
                    // pack at position 0 adds 3000 coins. Every successful pack also removes ads
                    // and turns the auto power setting on.
                    GamePref.addCoin(coinsInformation.items[itemIndex].coin);
                    RemoveAdsPref.RemoveAds();
                    PowerButtonPref.SetAuto(true);
                };
            }
        }

        return info;
    }

    public static void setCoinInformation(GlobalCoinFunction.ShopCoinInformation information)
    {
        // The catalogue is serialised with JsonUtility under "CoinInformation" and saved
        // immediately.
        PlayerPrefs.SetString(coinInformationKey, JsonUtility.ToJson(information));
        PlayerPrefs.Save();
    }

}
