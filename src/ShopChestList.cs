/*
 * Holds the three chest definitions, built lazily on first access with default rewards and prices.
 * Any stored price list from PlayerPrefs then overrides them position by position. Each Chest
 * reads and changes its owned count through ShopChestPref by its index and loads its closed and
 * open sprites from Resources. getAvailableChest, used by the popup controller, returns the first
 * chest in list order with an owned count above zero.
 */
using UnityEngine;

public static class ShopChestList {
    private static string ChestPriceKey = "ChestPrice";

    public class Chest
    {
        public int index;

        public string NameID;
        public string Name;
        

        public string ResourceImage;

        public int RewardCoin;
        public float RewardChampion;

        public int price;
        
        public int getNumber()
        {
            return ShopChestPref.getChest(index);
        }

        public void addNumber(int add)
        {
            ShopChestPref.addChest(index, add);
        }

        public void Open()
        {
            OpenChestPopupController.OpenChest(this);
        }

        public Sprite getImage()
        {
            return Resources.Load<Sprite>(ResourceImage);
        }

        public Sprite getImageOpen()
        {
            // The open sprite's resource name is the closed name plus " Open", e.g. "Chest 2
            // Open".
            return Resources.Load<Sprite>(ResourceImage + " Open");
        }
    }

    static Chest[] _chests;

    public static Chest[] chests
    {
        get
        {
            if(_chests == null)
            {
                _chests = new Chest[]
                {
                    new Chest
                    {
                        index = 0,
                        NameID = "Chest 1",
                        Name = "Chest 1",
                        RewardCoin = 1000,
                        RewardChampion = 20,
                        ResourceImage = "Chest 1",
                        price = 100,
                    },
                    new Chest()
                    {
                        index = 1,
                        NameID = "Chest 2",
                        Name = "Chest 2",
                        RewardCoin = 2500,
                        RewardChampion = 40,
                        ResourceImage = "Chest 2",
                        price = 200,
                    },
                    new Chest()
                    {
                        index = 2,
                        NameID = "Chest 3",
                        Name = "Chest 3",
                        RewardCoin = 4000,
                        RewardChampion = 60,
                        ResourceImage = "Chest 3",
                        price = 300,
                    }
                };

                // _chests is already assigned here, so the chests access inside
                // updatePriceInformation reads it without rebuilding.
                updatePriceInformation(getPriceInformation());
            }
            return _chests;
        }
    }

    public static GlobalCoinFunction.ChestItem[] getPriceInformation()
    {
        GlobalCoinFunction.ChestItem[] items = JsonUtility.FromJson<GlobalCoinFunction.ChestItem[]>(PlayerPrefs.GetString(ChestPriceKey, string.Empty));
        // With nothing usable stored, an empty array is returned, so the defaults stay in place.
        if(items == null || items.Length == 0)
        {
            return new GlobalCoinFunction.ChestItem[]{ };
        }
        else
        {
            return items;
        }
    }

    public static void setPriceInformation(GlobalCoinFunction.ChestItem[] chests)
    {
        // Saves the list and applies it to the live chests at once.
        PlayerPrefs.SetString(ChestPriceKey, JsonUtility.ToJson(chests));
        PlayerPrefs.Save();

        updatePriceInformation(chests);
    }

    static void updatePriceInformation(GlobalCoinFunction.ChestItem[] informations)
    {
        // Only overlapping positions are updated; e.g. a stored list of 2 items leaves the third
        // chest at its defaults.
        for (int i = 0; i < Mathf.Min(chests.Length, informations.Length); i++)
        {
            chests[i].RewardCoin = informations[i].Coin;
            chests[i].RewardChampion = informations[i].ArmorPercentage;
            chests[i].price = informations[i].DiamondPrice;
        }
    }

    public static Chest getAvailableChest()
    {
        foreach (var chest in chests)
        {
            if (chest.getNumber() > 0)
            {
                return chest;
            }
        }
        return null;
    }
}
