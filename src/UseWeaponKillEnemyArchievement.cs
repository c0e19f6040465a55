/*
 * An achievement to kill enemies with one weapon, whose index is kept in a single PlayerPrefs key.
 * description fills that weapon's name and maximumValue into a localized text, and
 * resetArchievement picks a new weapon and stores its index.
 */
using UnityEngine;
using System.Linq;

[CreateAssetMenu(fileName = "UseWeaponKillEnemyArchievement", menuName = "StickmanArcher/Achievement_UseWeaponKillEnemyArchievement", order = 1)]
public class UseWeaponKillEnemyArchievement : ArchievementInterface {
	[System.NonSerialized]
	public GameIntegerPreference weaponID = new GameIntegerPreference ("Achievement_WeaponID", 0);

	public override string description(){
		WeaponPref.WeaponProperty wp = WeaponPref.weapons [weaponID.getValue ()];
		return string.Format (GameLanguage.getText ("AchievementUseWeaponKillEnemy"), wp.name, maximumValue);
	}

	public override void resetArchievement(){
		WeaponPref.WeaponProperty[] ownWeapons = WeaponPref.weapons.Where (wp => {
			return wp.isTakeOwn ();
		}).ToArray ();

		WeaponPref.WeaponProperty[] unOwnWeapons = WeaponPref.weapons.Where (wp => {
			return !wp.isTakeOwn();
		}).ToArray ();

		// Starts from a random owned weapon, then with even odds switches to the cheapest unowned
		// weapon, since Random.Range(0, 2) returns 0 or 1; ownWeapons must hold at least one
		// weapon for the index to exist.
		WeaponPref.WeaponProperty weapon = ownWeapons [UnityEngine.Random.Range (0, ownWeapons.Length)];
		if (unOwnWeapons.Length > 0 && UnityEngine.Random.Range (0, 2) == 0) {
			weapon = unOwnWeapons.OrderBy (wp => {
				return wp.price;
			}).FirstOrDefault ();
		}

		// get index of weapon
		int index = WeaponPref.weapons.ToList().IndexOf(weapon);

		weaponID.setValue(index);
	}
}
