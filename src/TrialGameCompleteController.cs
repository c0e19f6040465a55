/*
 * After a trial game with a weapon, offers to buy it with coins. An owned weapon just starts a
 * game; otherwise the weapon is bought and equipped through WeaponPref if coins suffice. Close
 * returns to the menu with the weapon shop reopened.
 */
using UnityEngine;
using UnityEngine.UI;

public class TrialGameCompleteController : MonoBehaviour
{
    public RectTransform WeaponAnimation;
    public Text price;

    void Start()
    {
        WeaponPref.WeaponProperty weapon = WeaponPref.weapons[TrialSceneController.weaponID];

        price.text = weapon.price.ToString();
    }

    public void show()
    {
        gameObject.SetActive(true);
    }

    public void buy()
    {
        WeaponPref.WeaponProperty weapon = WeaponPref.weapons[TrialSceneController.weaponID];

        // Already owned: a game starts with no purchase.
        if (weapon.isTakeOwn())
        {
            GameSceneManager.playingScene();
        }
        else if (GamePref.getCoin() >= weapon.price)
        {
            weapon.buy(false);
            weapon.setActive();

            CoinViewController.UpdateUIAll(0, 0.6f);
            GameSceneManager.playingScene();
        }
        else
        {
            // Not enough coins: the coin views show the shortage and nothing is bought.
            CoinViewController.NotEnoughCoinAll();
        }
    }

    public void close()
    {
        StartSceneController.showShopWeapon = true;
        StartSceneController.showShopArmor = false;

        GameSceneManager.startMenu();
    }
}
