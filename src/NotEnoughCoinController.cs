/*
 * Handles a not-enough-coins popup. GoToShop creates a ShopCoins panel on the upper canvas that
 * destroys itself on close, and both buttons hide the popup.
 */
using UnityEngine;

public class NotEnoughCoinController : MonoBehaviour
{
    public Popup popup;

    // Use this for initialization
    void Start()
    {
    }
    public void GoToShop()
    {
        var shopcoin = Instantiate(Resources.Load<ShopCoinController>("ShopCoins"), SybeViaFunc.uppderCanvas().transform, false);
        shopcoin.DestroyOnClose = true;
        popup.hide();
    }
    public void Later()
    {
        popup.hide();
    }
}
