/*
 * Fills each shop row with the coin amount and price of the pack at the same position in
 * ShopCoinPref's catalogue, and redraws the row when onCoinValueChanged fires. items must have no
 * more entries than the catalogue. Each row needs "Preview/NumberOfCoin" and "Preview/Cost"
 * children.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopCoinPriceUpdate : MonoBehaviour {
    public Transform[] items;

    // Use this for initialization
    void Start () {
        UpdatePrice();
    }
	
	public void UpdatePrice () {
        for (int i = 0; i < items.Length; ++i)
        {
            Transform itemInfo = items[i];
            int itemIndex = i;
            GlobalCoinFunction.ShopCoinItem ShopCoinItem = ShopCoinPref.coinsInformation.items[itemIndex];

            Text coin = itemInfo.Find("Preview/NumberOfCoin").GetComponentInChildren<Text>();
            Text price = itemInfo.Find("Preview/Cost").GetComponent<Text>();

            int numberOfCoin = ShopCoinItem.coin;
            int numberFreeCoin = ShopCoinItem.freecoin;
            // Bonus coins are appended in green as "+N". The smaller size 20 is used when the
            // bonus is at least the base amount, for example a 3000 base with a 5000 bonus.
            if (numberFreeCoin > 0)
            {
                if (numberFreeCoin < numberOfCoin)
                {
                    coin.text = CoinViewController.CoinToString(numberOfCoin) + "<color=#02FE2BFF><size=25>+" + numberFreeCoin + "</size></color>";
                }
                else
                {
                    coin.text = CoinViewController.CoinToString(numberOfCoin) + "<color=#02FE2BFF><size=20>+" + numberFreeCoin + "</size></color>";
                }
            }
            else
            {
                coin.text = CoinViewController.CoinToString(numberOfCoin);
            }
            price.text = ShopCoinItem.price + " $";

            // Each UpdatePrice call adds one handler per row. The handler rereads the bonus and
            // the price but keeps the base amount captured here.
            ShopCoinPref.onCoinValueChanged += delegate
            {
                // Unity's overloaded null check lets the handler skip rows whose objects have been
                // destroyed, since the static event outlives them.
                if (this != null && coin != null && price != null)
                {
                    numberFreeCoin = ShopCoinItem.freecoin;
                    if (numberFreeCoin > 0)
                    {
                        if (numberFreeCoin < numberOfCoin)
                        {
                            coin.text = CoinViewController.CoinToString(numberOfCoin) + "<color=#02FE2BFF><size=25>+" + numberFreeCoin + "</size></color>";
                        }
                        else
                        {
                            coin.text = CoinViewController.CoinToString(numberOfCoin) + "<color=#02FE2BFF><size=20>+" + numberFreeCoin + "</size></color>";
                        }
                    }
                    else
                    {
                        coin.text = CoinViewController.CoinToString(numberOfCoin);
                    }
                    price.text = ShopCoinItem.price + " $";
                }
            };
        }
    }
}
