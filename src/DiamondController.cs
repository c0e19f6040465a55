/*
 * Shows the diamond balance from GamePref and animates its changes. Start adds a TextValueCountTo
 * to the label, and updateUI or the static UpdateUIAll ask it to count to the stored balance.
 * NotEnoughDiamondAll shakes every diamond display. The show methods lazily create one ShopCoins
 * panel per display and open it on a given tab.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;
public class DiamondController : MonoBehaviour
{
    private Text _textNumber;
    private Text textNumber
    {
        get
        {
            if (_textNumber == null)
            {
                // The lookup happens on first use, so OnEnable can set the text even when it runs
                // before Start.
                _textNumber = transform.GetComponentInChildren<Text>();
            }
            return _textNumber;
        }
    }
    TextValueCountTo valueCount;

    void Start()
    {
        textNumber.text = GamePref.getDiamond().ToString();
        valueCount = textNumber.gameObject.AddComponent<TextValueCountTo>();
    }
    void OnEnable()
    {
        textNumber.text = GamePref.getDiamond().ToString();
    }
    public void updateUI(float delay = 0, float duration = 0.6f)
    {
        // Until Start has added the counter, updates are skipped. Start then shows the stored
        // value instead.
        if (valueCount != null)
        {
            valueCount.newValueTo(GamePref.getDiamond(), duration, delay);
        }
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

    public void showShopDiamond()
    {
        if (shopCoin == null)
        {
            shopCoin = Instantiate(Resources.Load<ShopCoinController>("ShopCoins"), SybeViaFunc.uppderCanvas().transform, false);
        }
        shopCoin.show(4);
    }

    public void NotEnoughDiamond()
    {
        // Any running shake is removed and a pending one cancelled, so repeated calls restart a
        // single shake.
        var tweens = GetComponents<TweenAction>();
        foreach (var tween in tweens)
        {
            Destroy(tween);
        }
        StopAllCoroutines();
        // Destroy takes effect at the end of the frame, so the resting position is read one frame
        // later, after the removed tweens are gone.
        StartCoroutine(NextFrameCoroutine(delegate
        {
            var standardLocalPosition = transform.localPosition;
            var tween = TweenAction.addTweenAction(gameObject, (float value) =>
            {
                // Each tween update offsets the display by a random amount of up to 8 units on
                // both axes for 0.5 s.
                transform.localPosition = standardLocalPosition + new Vector3(UnityEngine.Random.Range(-8f, 8f), UnityEngine.Random.Range(-8f, 8f));
            }, new Vector2(0, 1), 0.5f).ignoreTimeScale(true);
            // Puts the display back at its resting position when the shake ends.
            tween.onDestroy += delegate
            {
                transform.localPosition = standardLocalPosition;
            };
        }));
    }

    IEnumerator NextFrameCoroutine(System.Action action)
    {
        yield return null;
        action();
    }

    public static void UpdateUIAll(float delay = 0, float duration = 0.6f)
    {
        var diamonds = FindObjectsOfType<DiamondController>();
        foreach (var diamond in diamonds)
        {
            diamond.updateUI(delay, duration);
        }
    }

    public static void NotEnoughDiamondAll()
    {
        var diamonds = FindObjectsOfType<DiamondController>();
        foreach (var diamond in diamonds)
        {
            diamond.NotEnoughDiamond();
        }
    }
}
