/*
 * Two saved booleans, stored as ints 0 and 1: whether power mode is on, and whether it stays on
 * after a shot. Both read as false when unset, and both setters save at once.
 */
using UnityEngine;

public static class PowerButtonPref
{
	private static string PowerButtonKey = "PowerButton";

	private static string AutoActiveKey = "PowerButtonAuto";

	public static bool IsPower()
	{
		return PlayerPrefs.GetInt(PowerButtonKey, 0) == 1;
	}

	public static void SetPower(bool Power)
	{
		PlayerPrefs.SetInt(PowerButtonKey, Power ? 1 : 0);
		PlayerPrefs.Save();
	}

	public static bool IsAuto()
	{
		return PlayerPrefs.GetInt(AutoActiveKey, 0) == 1;
	}

	public static void SetAuto(bool Auto)
	{
		PlayerPrefs.SetInt(AutoActiveKey, Auto ? 1 : 0);
		PlayerPrefs.Save();
	}
}
