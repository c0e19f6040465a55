/*
 * Pausing and resuming only toggle this object's active state, with a StopTimeRegister attached at
 * startup; Home and ResetGame make the ad call before loading a scene, and the three shop buttons
 * share one lazily created shop that differs only in the index passed to show.
 */
using UnityEngine;
using UnityEngine.UI;

public class PauseMenuController : MonoBehaviour
{

    public Popup popup = null;
    /// <summary>
    /// Stays null until the first shop button press, then is reused so the shop prefab is
    /// instantiated at most once.
    /// </summary>
    private ShopCoinController shopCoin = null;

    // Start is called before the first frame update
    void Start()
    {
        gameObject.AddComponent<StopTimeRegister>();
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Home()
    {
        // The ad call runs before the scene change, while this scene is still loaded.
        GlobalFunction.TimelyShowInterstitialAdsForce();
        GameSceneManager.startMenu();
    }

    public void ResetGame()
    {
        GlobalFunction.TimelyShowInterstitialAdsForce();
        GameSceneManager.resetCurrentScene();
    }

    public void Continue()
    {
        gameObject.SetActive(false);
    }

    public void ShopCoin()
    {
        if(shopCoin == null)
        {
            shopCoin = Instantiate(Resources.Load<ShopCoinController>("ShopCoins"),
                SybeViaFunc.uppderCanvas().transform, false);
        }
        // Tab index 1 here; ShopWeapon passes 0 and ShopItem passes 2.
        shopCoin.show(1);
    }

    public void ShopWeapon()
    {
        if (shopCoin == null)
        {
            shopCoin = Instantiate(Resources.Load<ShopCoinController>("ShopCoins"),
                SybeViaFunc.uppderCanvas().transform, false);
        }
        shopCoin.show(0);
    }

    public void ShopItem()
    {
        if (shopCoin == null)
        {
            shopCoin = Instantiate(Resources.Load<ShopCoinController>("ShopCoins"),
                SybeViaFunc.uppderCanvas().transform, false);
        }
        shopCoin.show(2);
    }
}
