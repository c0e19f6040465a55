/*
 * Keeps the player archer's powered weapon in line with the stored power toggle and with whether a
 * shot can be paid for, and it charges for each powered shot. UpdateState runs each time the
 * player generator swaps in a new archer, and again after every powered shot. It either hooks a
 * paying callback onto the archer's shot and selects weapon 1, or it clears the callback and
 * selects weapon 0. Payment comes from free charges first, then a super damage item, then coins at
 * PowerCoinPrice.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class LevelPlayingPowerButton : MonoBehaviour
{
    public LevelPlayingScenePlayerGenerator PlayerGenerator;
    /// <summary>
    /// Coin cost of one powered shot, used only when no free charge or item is left. It is static,
    /// so every button shares it.
    /// </summary>
    public static int PowerCoinPrice = 200;
    public ItemPanelController ItemPanel;
    /// <summary>
    /// Shots granted at no cost. Each powered shot takes one away, and while the count is above
    /// zero, power stays on even when the stored toggle is off.
    /// </summary>
    [NonSerialized]
    public int FreePower = 0;
    // Start is called before the first frame update
    void Start()
    {
        PlayerGenerator.onPrePlayerChange += () => {
        };
        // Re-applies the power state to every newly generated archer, including one spawned by a
        // revive.
        PlayerGenerator.onPlayerChange += (stickman) => {
            UpdateState();
        };
    }

    public void UpdateState()
    {
        var power = PowerButtonPref.IsPower();
        ItemPanel.PowerButton.ActiveButton(power);
        // Example: toggle off with FreePower 2 still powers the shot. Toggle on with no items and
        // 150 coins clears the toggle and deactivates the button, because 150 is less than 200.
        if (power || FreePower > 0)
        {
            if (FreePower > 0 || ItemPref.getSuperDamageItem() > 0 || GamePref.getCoin() >= PowerCoinPrice)
            {
                SetPlayerPower(PlayerGenerator.player);
                ItemPanel.PowerButton.isPowering(true);
            }
            else
            {
                PowerButtonPref.SetPower(false);
                ItemPanel.PowerButton.ActiveButton(false);
                RemovePlayerPower(PlayerGenerator.player);
                ItemPanel.PowerButton.isPowering(false);
            }
        }
        else
        {
            RemovePlayerPower(PlayerGenerator.player);
            ItemPanel.PowerButton.isPowering(false);
        }
    }

    void SetPlayerPower (StickmanArcherCharacter player)
    {
        if (player == null || player.archer == null)
            return;
        // The callback is assigned rather than added, so calling UpdateState again never charges
        // twice for one shot.
        player.archer.onShotArrow = () => {
            if (player == null || player.archer == null)
                return;
            // Ignores shots from an archer that is no longer the current player, such as one
            // replaced after a revive.
            if (PlayerGenerator.player == player)
            {
                if (FreePower > 0)
                {
                    FreePower--;
                }
                else
                {
                    if (ItemPref.getSuperDamageItem() > 0)
                    {
                        ItemPref.addSuperDamageItem(-1);
                        ItemPanel.updateUI();
                    }
                    else
                    {
                        if (GamePref.getCoin() >= PowerCoinPrice)
                        {
                            GamePref.addCoin(-PowerCoinPrice);
                            CoinViewController.UpdateUIAll();
                        }
                    }
                }
                // Without auto mode the toggle switches off after a single paid shot.
                if (!PowerButtonPref.IsAuto())
                    PowerButtonPref.SetPower(false);
                
                // Re-evaluates after paying, so the next shot stays powered or falls back to
                // weapon 0 once nothing can pay for it.
                UpdateState();
            }
        };
                

        player.archer.weaponID = 1;
        player.archer.UpdateWeapon();

    }
    void RemovePlayerPower (StickmanArcherCharacter player)
    {
        if (player == null || player.archer == null)
            return;

        player.archer.onShotArrow = () => {
        };
        player.archer.weaponID = 0;
        player.archer.UpdateWeapon();
    }

    public void PowerOn(bool On)
    {

        if (On)
        {
            
        }
        else
        {
        }
    }

    /// <summary>
    /// Refreshes every power button in the scene, for code that changes items, coins or prefs from
    /// outside.
    /// </summary>
    public static void UpdateStateAll()
    {
        foreach (var e in FindObjectsOfType<LevelPlayingPowerButton>())
            e.UpdateState();
    }
}
