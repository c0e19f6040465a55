/*
 * Shop buttons that each buy one item for a fixed 50 coins. The item count is added before the
 * coins are deducted, and then every item panel and coin view refreshes. A player short of coins
 * sees the not-enough notice on all coin views.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemShopController : MonoBehaviour
{
    /// <summary>
    /// Prices are fixed here rather than parsed from the panel labels as ItemPanelController does,
    /// so shop and in-game prices can differ.
    /// </summary>
    int shieldCost = 50;
    int healthCost = 50;
    int freezeCost = 50;
    int superArrowCost = 50;
    void Start()
    {

    }

    public void buyShield()
    {
        // The comparison is greater-or-equal, so an exact balance is enough: 50 coins buys one
        // item and leaves 0.
        if (GamePref.getCoin() >= shieldCost)
        {
            ItemPref.addShieldItem(1);
            GamePref.addCoin(-shieldCost);
            updateCoinUI();
        }
        else
        {
            notEnoughCoin();
        }
    }

    public void buyHealth()
    {
        if (GamePref.getCoin() >= healthCost)
        {
            ItemPref.addHealthItem(1);
            GamePref.addCoin(-healthCost);
            updateCoinUI();
        }
        else
        {
            notEnoughCoin();
        }
    }

	public void buyFreeze()
	{
		if (GamePref.getCoin() >= freezeCost)
		{
			ItemPref.addFreezeItem(1);
			GamePref.addCoin(-freezeCost);
			updateCoinUI();
		}
		else
		{
			notEnoughCoin();
		}
	}

    public void buySA()
    {
        if (GamePref.getCoin() >= superArrowCost)
        {
            ItemPref.addSuperDamageItem(1);
            GamePref.addCoin(-superArrowCost);
            updateCoinUI();
        }
        else
        {
            notEnoughCoin();
        }
    }

    void notEnoughCoin()
    {
        CoinViewController.NotEnoughCoinAll();
    }

    void updateCoinUI()
    {
        // Item panels refresh first so the new stored count shows; the coin views then show the
        // lowered balance.
        ItemPanelController[] panels = FindObjectsOfType<ItemPanelController>();
        foreach (ItemPanelController controller in panels)
        {
            controller.updateUI();
        }
        CoinViewController[] list = FindObjectsOfType<CoinViewController>();
        foreach (CoinViewController coin in list)
        {
            coin.updateUI(0, 0.6f);
        }
    }
}
