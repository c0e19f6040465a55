/*
 * Sets up the start menu: audio, ads, best score, daily reward and rate-me checks. It can also
 * reopen the coin shop on a tab that a trial screen asked for through the static showShopWeapon
 * and showShopArmor flags, which are cleared after use. Button handlers route to other scenes, and
 * Escape quits.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class StartSceneController : MonoBehaviour
{
    public static float lastNotificationTime = -60;

    public static bool showShopWeapon;
    public static bool showShopArmor;

    ShopCoinController shopCoin;

    void Awake()
    {
        BannerAdsVisibility.Init();
        SoundController.InitSound();

        BackgroundAudioController.i.EnableSound(true);

        // The discarded reads make these static lists initialise during Awake.
        _ = ShopArmorList.armors;
        _ = ShopItemPackagesPref.packages;
        _ = ShopCoinPref.coinsInformation;
    }

    void Start()
    {
        Application.targetFrameRate = 60;

        if (!RemoveAdsPref.IsAdRemoved())
        {
            GlobalFunction.showAds(true);
        }
        else
        {
            GlobalFunction.showAds(false);
        }

        // Needs a GameObject at path "SinglePlayer/Score" that has a Text component.
        GameObject.Find("SinglePlayer/Score").GetComponent<Text>().text = GameLanguage.getText("SSBestScore") + ": " + GamePref.getScore();

        SoundButtonController.isSoundEnable();

        // Weapon takes precedence over armor; the shop opens on tab 0 for weapons and tab 3 for
        // armor.
        if(showShopWeapon)
        {
            if(shopCoin == null)
            {
                shopCoin = Instantiate(Resources.Load<ShopCoinController>("ShopCoins"), SybeViaFunc.uppderCanvas().transform, false);
            }
            shopCoin.show(0);
        }
        else if (showShopArmor)
        {
            if (shopCoin == null)
            {
                shopCoin = Instantiate(Resources.Load<ShopCoinController>("ShopCoins"), SybeViaFunc.uppderCanvas().transform, false);
            }
            shopCoin.show(3);
        }

        // Cleared so that a later return to the menu does not reopen the shop.
        showShopWeapon = false;
        showShopArmor = false;

        DailyRewardController.checkDailyReward();
        RateMeController.showRateMe();

        ExecuteOnMainThreadController.Init();
    }

    // Update is called once per frame
    void Update()
    {
        // On Android the back button reports as Escape.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Application.Quit();
        }

    }

    public void playButton()
    {
        GameSceneManager.playingScene();
    }

    public void twoPlayerButton()
    {
        GameSceneManager.twoPlayer();
    }

    public void rateButton()
    {
        GlobalFunction.rateButton();
    }

    public void moreGameButton()
    {
        GlobalFunction.moreGameButton();
    }

    public void shopCoinButton()
    {
        FindObjectOfType<CoinViewController>().showWeapons();
    }

    public void spinButton()
    {
        GameSceneManager.spin();
    }

    private void OnDestroy()
    {

    }
}
