/*
 * Applies the super-arrow weapon to the current player. UpdateState runs whenever the playing
 * scene switches players and whenever the power button toggles. It picks weapon 1 with a per-shot
 * charge hook, or weapon 0 with an empty hook. Each power shot spends a free power first, then a
 * stored super-arrow item, then PowerCoinPrice coins. It then re-evaluates, so power switches off
 * once nothing is left to pay with.
 */
using UnityEngine;

public class PlayerPowerController : MonoBehaviour
{
	public static int PowerCoinPrice = 200;
	[System.NonSerialized]
	public int FreePower = 0;

	private void Start()
	{
		PlayingSceneController.i.onPrePlayerChange += () =>
		{
		};
		PlayingSceneController.i.onPlayerChange += () =>
		{
			UpdateState();
		};
	}

	public void UpdateState()
	{
		bool IsPower = PowerButtonPref.IsPower();
		PlayingSceneController.i.ItemPanel.PowerButton.ActiveButton(IsPower);
		// A positive FreePower turns power on even while the saved flag is off.
		if (IsPower || FreePower > 0)
		{
			if (FreePower > 0 || ItemPref.getSuperDamageItem() > 0 || GamePref.getCoin() >= PowerCoinPrice)
			{
				SetPlayerPower(PlayingSceneController.i.player);
				PlayingSceneController.i.ItemPanel.PowerButton.isPowering(true);
			}
			else
			{
				// With nothing to pay with, the flag is cleared, so later checks and the button
				// icon show normal mode.
				PowerButtonPref.SetPower(false);
				PlayingSceneController.i.ItemPanel.PowerButton.ActiveButton(false);
				RemovePlayerPower(PlayingSceneController.i.player);
				PlayingSceneController.i.ItemPanel.PowerButton.isPowering(false);

				//Out of super arrow, coin NOTICE
			}
		}
		else
		{
			RemovePlayerPower(PlayingSceneController.i.player);
			PlayingSceneController.i.ItemPanel.PowerButton.isPowering(false);
		}
	}

	private void SetPlayerPower(StickmanArcherCharacter player)
	{
		if (player == null || player.archer == null)
		{
			return;
		}
		// Assigning the hook replaces any previous one, so repeated calls do not stack charges.
		// Shots from a character that is no longer the scene's current player are not charged.
		player.archer.onShotArrow = () =>
		{
			if (player == null || player.archer == null)
			{
				return;
			}
			if (PlayingSceneController.i.player == player)
			{
				if (FreePower > 0)
				{
					FreePower--;
				}
				else if (ItemPref.getSuperDamageItem() > 0)
				{
					ItemPref.addSuperDamageItem(-1);
					PlayingSceneController.i.ItemPanel.updateUI();

				}
				else if (GamePref.getCoin() >= PowerCoinPrice)
				{
					GamePref.addCoin(-PowerCoinPrice);
					CoinViewController.UpdateUIAll();
				}
				else
				{
					//Out of super arrow, coin NOTICE
				}
				// Unless auto mode is saved, one shot clears the power flag, so each power shot
				// needs a new press; a remaining FreePower still keeps power on until it reaches
				// 0.
				if (!PowerButtonPref.IsAuto())
				{
					PowerButtonPref.SetPower(false);
				}
				UpdateState();
			}
		};
		player.archer.weaponID = 1;
		player.archer.UpdateWeapon();
	}

	private void RemovePlayerPower(StickmanArcherCharacter player)
	{
		if (player == null || player.archer == null)
		{
			return;
		}
		player.archer.onShotArrow = () =>
		{
			
		};
		player.archer.weaponID = 0;
		player.archer.UpdateWeapon();

	}

	public void PowerOn(bool On)
	{
		if (On)
		{
		}
	}

	public static void UpdateStateAll()
	{
		foreach (var item in GameObject.FindObjectsOfType<PlayerPowerController>())
		{
			item.UpdateState();
		}
	}
}
