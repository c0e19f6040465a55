/*
 * Defines the shop's weapon table and stores in PlayerPrefs which weapon is active and which are
 * owned. Only one active index is stored, under "WP.a", so activating one weapon deactivates all
 * the others. Ownership is a separate flag per weapon, stored under "WP.t" followed by its
 * resourceName. getCurrentActiveWeapon and GetNextUseWeapon find the active entry by asking each
 * weapon in turn.
 */
using UnityEngine;
using System.Linq;

public static class WeaponPref
{
    static string weaponActiveKey = "WP.a";
    static string weaponTakeOwnKey = "WP.t";

    /// <summary>
    /// Each entry's index equals its array position. The shop looks weapons up by position but
    /// compares against index. Names and power texts are read from GameLanguage once, when the
    /// static table is first built.
    /// </summary>
    public static WeaponProperty[] weapons = new WeaponProperty[]{
        new WeaponProperty (0, "Bowman", GameLanguage.getText("ShopWeaponArcherName") , 0,  0.5f, string.Empty, "x2 <color=#73d0de>" + GameLanguage.getText("ShopWeaponPropertyPowerTypeNumber") + "</color>" ),
        new WeaponProperty (1, "Spearman", GameLanguage.getText("ShopWeaponSpearName"), 3000, 0.8f, string.Empty,  "x2 <color=#73d0de>" + GameLanguage.getText("ShopWeaponPropertyPowerTypeDamage") + "</color>"),
        new WeaponProperty (2, "Snowboy" , GameLanguage.getText("ShopWeaponSnowBallName"), 7000,  0.7f, string.Empty, "x2 <color=#73d0de>" +GameLanguage.getText("ShopWeaponPropertyPowerTypeNumber") + "</color>" ),
        new WeaponProperty (3, "StickmanKnife", GameLanguage.getText("ShopWeaponKnifeName"), 9000,  0.6f, string.Empty, "x2 <color=#73d0de>" +GameLanguage.getText("ShopWeaponPropertyPowerTypeDamage") + "</color>" ),
        new WeaponProperty (4, "StickmanBigArrow", GameLanguage.getText("ShopWeaponBigArrowName"), 12000,  0.8f, string.Empty, "x2 <color=#73d0de>" +GameLanguage.getText("ShopWeaponPropertyPowerTypeDamage") + "</color>"),
        new WeaponProperty (5, "StickmanMagicCard" , GameLanguage.getText("ShopWeaponMagicCardName"), 40000,  0.6f, string.Empty,  "x3 <color=#73d0de>" +GameLanguage.getText("ShopWeaponPropertyPowerTypeNumber") + "</color>" ),
        new WeaponProperty (6, "StickmanAxe", GameLanguage.getText("ShopWeaponAxeName"), 15000,  0.8f, string.Empty,  "x3 <color=#73d0de>" +GameLanguage.getText("ShopWeaponPropertyPowerTypeNumber") + "</color>" ),
        new WeaponProperty (7, "StickmanGrenade", GameLanguage.getText("ShopWeaponGrenadeName"), 70000,  1, string.Empty, "x2 <color=#73d0de>" +GameLanguage.getText("ShopWeaponPropertyPowerTypeDamage") + "</color>" ),
    };

    /// <summary>
    /// Starts at -1, outside the table's indices. The shop sets it to a weapon's index before a
    /// trial run.
    /// </summary>
    public static int TrialWeapon = -1;

    public class WeaponProperty
    {
        public string resourceName;
        public string name;
        public int index;
        public int price;
        public float damage;
        public string delayDescribe;
        public string superDamageDescribe;
        public WeaponProperty(int index, string resourceName, string name, int price, float damage, string delayDescribe, string superDamageDescribe)
        {
            this.index = index;
            this.resourceName = resourceName;
            this.price = price;
            this.name = name;
            this.damage = damage;
            this.delayDescribe = delayDescribe;
            this.superDamageDescribe = superDamageDescribe;
        }

        public bool isActive()
        {

            // The default of 0 makes the first weapon active when nothing has been stored.
            return PlayerPrefs.GetInt(weaponActiveKey, 0) == index;
        }

        public void setActive()
        {

            PlayerPrefs.SetInt(weaponActiveKey, index);
            PlayerPrefs.Save();
        }

        public bool isTakeOwn()
        {
            if (index == 0)
            {
                return true;
            }
            // The flag is 1 once the weapon is bought. Any other value counts as not owned.
            return PlayerPrefs.GetInt(weaponTakeOwnKey + resourceName, 0) == 1;
        }

        public bool buy(bool free = false)
        {
            // With free set, ownership is granted without checking or spending coins.
            if (free)
            {
                PlayerPrefs.SetInt(weaponTakeOwnKey + resourceName, 1);
                PlayerPrefs.Save();
                return true;
            }
            else if (GamePref.getCoin() >= price)
            {
                PlayerPrefs.SetInt(weaponTakeOwnKey + resourceName, 1);
                GamePref.addCoin(-price);
                return true;
            }
            return false;
        }
    }

    public static int GetNextUseWeapon()
    {
        // Returns the active weapon's array position, or -1 when none is active, because IndexOf
        // finds no null entry.
        return weapons.ToList().IndexOf(getCurrentActiveWeapon());
    }

    public static WeaponProperty getCurrentActiveWeapon()
    {
        foreach (WeaponProperty item in weapons)
        {
            if (item.isActive())
            {
                return item;
            }
        }
        // Returns null when the stored index matches no weapon.
        return null;
    }

}
