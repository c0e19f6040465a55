/*
 * Shows the coin balance from GamePref in a Text. updateUI and the static UpdateUIAll replace any
 * running TweenAction with one that counts to the stored balance. The show methods lazily create
 * one ShopCoins panel per view and open it on a given tab.
 */
using UnityEngine;
using System;
using System.Text.RegularExpressions;
using UnityEngine.UI;
public class CoinViewController : MonoBehaviour
{
    public Text text;
    private long CurrentCoin = -1;
    TweenAction action;

    void Awake()
    {
        applyView(GamePref.getCoin());
    }
    void OnEnable()
    {
        // A tween cut off while the view was disabled is dropped, and the label jumps straight to
        // the stored balance.
        if (action != null)
        {
            Destroy(action);
        }
        applyView(GamePref.getCoin());
    }

    public void updateUI(float delay = 0, float duration = 0.6f)
    {
        if (action != null)
        {
            Destroy(action);
        }

        // The tween starts from the balance shown last (the stored one while CurrentCoin is still
        // its initial -1). A drop or no change, say 500 to 300, is given duration 0.
        var from = (CurrentCoin < 0 ? GamePref.getCoin() : CurrentCoin);
        var to = GamePref.getCoin();

        action = TweenAction.addTweenAction(gameObject, (float value) =>
        {
            applyView(Mathf.RoundToInt(value));
        }, new Vector2(from, to), from >= to ? 0 : duration, null);

    }

    void applyView(long coin)
    {
        if (text == null)
        {
            text = GetComponentInChildren<Text>(true);
        }

        text.text = CoinToString(coin);
        CurrentCoin = coin;
    }

    ShopCoinController shopCoin;
    public void showShopCoin()
    {
        if (shopCoin == null)
        {
            shopCoin = Instantiate(Resources.Load<ShopCoinController>("ShopCoins"), SybeViaFunc.uppderCanvas().transform, false);
        }
        shopCoin.show(1);
    }

    public void showWeapons()
    {
        if (shopCoin == null)
        {
            shopCoin = Instantiate(Resources.Load<ShopCoinController>("ShopCoins"), SybeViaFunc.uppderCanvas().transform, false);
        }
        shopCoin.show(0);
    }

    public void showArmor()
    {
        if (shopCoin == null)
        {
            shopCoin = Instantiate(Resources.Load<ShopCoinController>("ShopCoins"), SybeViaFunc.uppderCanvas().transform, false);
        }
        shopCoin.show(3);
    }

    public static void UpdateUIAll(float delay = 0, float duration = 0.6f)
    {
        var coins = FindObjectsOfType<CoinViewController>();
        foreach (var coin in coins)
        {
            coin.updateUI(delay, duration);
        }
    }

    public static void NotEnoughCoinAll()
    {
        var coins = FindObjectsOfType<CoinViewController>();
        foreach (var coin in coins)
        {
            iTween.ShakePosition(coin.gameObject, new Vector2(8, 8), 0.5f);
        }
    }

    public static string CoinToString(long value)
    {
        // Values of 10000 and up get the current culture's group separators, so 12345 shows as
        // 12,345 in English, while 9999 stays 9999.
        return value >= 10000 ? String.Format("{0:N0}", value) : value.ToString();
    }

    public static long StringToCoin(String str)
    {
        // Strips everything but letters, digits, spaces and hyphens, so 12,345 becomes 12345
        // before parsing.
        var rgx = new Regex("[^a-zA-Z0-9 -]");
        return Parse.parseLong(rgx.Replace(str, string.Empty));
    }
}
