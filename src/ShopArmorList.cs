/*
 * Holds the armor catalog and the player's armor state. Each Armor owns an ArmorPref whose
 * PlayerPrefs key stores its purchase time in milliseconds, and an armor counts as owned while the
 * seconds since then stay below its expiryTime. The catalog is read once from JSON in PlayerPrefs,
 * with a built-in list of 11 armors as the fallback, and is cached in armors. The current armor is
 * a stored index that getCurrentArmor checks for expiry, while a static trial ID can override it
 * in GetNextUseArmor.
 */
using System.Linq;
using UnityEngine;

public static class ShopArmorList
{
    [System.Serializable]
    public class Armor
    {
        public int index = 0;
        public string ID;
        public string name;
        public string resourcesImage;
        public string animationImage;
        public string SkillDescription;
        public float boostHealth = 0;
        public float expiryTime;
        public int price = 0;
        public int DiamondPrice = 0;
        public int video = 0;
        public string IAP;
        public string Saled_IAP;
        public float IAPSale;

        /// <summary>
        /// Created on first use with the key ID plus "pref", so each armor's stored data is keyed
        /// by its ID.
        /// </summary>
        private ArmorPref _pref;

        public ArmorPref pref
        {
            get
            {
                if (_pref == null)
                {
                    _pref = new ArmorPref(ID + "pref");
                }
                return _pref;
            }
        }

        public bool isHasBought()
        {
            // An armor never bought reads its stored time as -1, which gives a huge elapsed time,
            // so it is not owned unless its expiryTime is larger still, as with the entry whose
            // expiryTime is float.MaxValue.
            return pref.getUsedTime() < expiryTime;
        }

        public Sprite getImage()
        {
            return Resources.Load<Sprite>(resourcesImage);
        }

        public ShopCharacterAnimationImageController getAnimationImage()
        {
            return Resources.Load<ShopCharacterAnimationImageController>(animationImage);
        }

        public string getPrefabResourcesName()
        {
            return "Stickman_" + ID;
        }

        public StickmanArcherCharacter prefab()
        {
            return Resources.Load<StickmanArcherCharacter>(getPrefabResourcesName());
        }

        public ShopArmorList.IAPSaleInfo getIAPInfo()
        {
            // A sale price is computed only when Saled_IAP is null, blank or made only of zeros
            // and dots; for example "0.00" becomes "0 00", and trimming zeros and spaces leaves
            // nothing. Otherwise IAPSale and Saled_IAP are returned as given.
            if (Saled_IAP == null || 
                Saled_IAP.Trim().Length == 0 ||
                Saled_IAP.Replace('.',' ').Trim('0').Trim().Length == 0)
            {
                // Tự tính giá sale
                ShopArmorList.IAPSaleInfo info = new ShopArmorList.IAPSaleInfo();

                // salePercent is the share of the list price that is kept, so IAPSale 30 keeps 70.
                // IAPSale 0 gives 100, which returns the list price with percentage 100; IAPSale
                // of 100 or more gives 0, which returns the list price with percentage 0.
                float salePercent = Mathf.Clamp(100 - IAPSale, 0, 100) ;
                float price = 0;
                float.TryParse(IAP, out price);
                float outputPercentage = 0;
                string outputPrice = IAP;

                if (salePercent == 0)
                {
                    outputPercentage = 0;
                    outputPrice = IAP;
                }
                else if (salePercent == 100)
                {
                    outputPercentage = 100;
                    outputPrice = IAP;
                }
                else
                {
                    // Example with IAP "2.99" and IAPSale 30: 2.093 rounds to 2 and passes the
                    // checks below; 2 / 2.99 is 66.9%, which rounds to 67 and then to the nearest
                    // multiple of 5, 65. The whole number 2 becomes 1.99, and the reported
                    // percentage is 100 - 65 = 35.
                    float sPrice = price * (salePercent / 100);
                    float sPrice1 = Mathf.Round(sPrice);
                    // Catches rounding that lands back on the list price, compared at half-unit
                    // resolution, and drops one unit. Example with IAP "0.99" and IAPSale 10:
                    // 0.891 rounds to 1, and 2 equals round(1.98), so the price becomes 0 and then
                    // 1 below. That gives 101%, which rounds to 100, so the shown price is 0.99
                    // and the percentage is 0.
                    if (Mathf.RoundToInt(sPrice1 * 2) == Mathf.RoundToInt(price * 2))
                    {
                        sPrice1 = Mathf.RoundToInt(price) - 1;
                    }
                    if (sPrice1 == 0)
                    {
                        sPrice1 = 1;
                    }
                    // Prices above 50 snap to a multiple of 5, so 63 becomes 65.
                    if (sPrice1 > 50)
                    {
                        sPrice1 = (Mathf.RoundToInt(sPrice1 / 5) * 5);
                    }

                    int sPercentage1 = Mathf.RoundToInt(sPrice1 / price * 100);
                    int sPercentage2 = Mathf.RoundToInt(sPercentage1 / 5f) * 5;
                    // Whole prices are shown as x.99, so 2 becomes 1.99; the percentage was taken
                    // before this step.
                    if (sPrice1 % 1 == 0)
                    {
                        sPrice1 -= 0.01f;
                    }
                    outputPercentage = Mathf.Clamp(100 - sPercentage2, 0, 100);
                    outputPrice = sPrice1.ToString();
                }

                info.SalePercentage = outputPercentage;
                info.OldPrice = this.IAP;
                info.SalePrice = outputPrice;

                return info;
            }
            else
            {
                return new ShopArmorList.IAPSaleInfo
                {
                    SalePercentage = IAPSale,
                    OldPrice = this.IAP,
                    SalePrice = Saled_IAP,
                };
            }
        }

    }

    public class IAPSaleInfo
    {
        public float SalePercentage;
        public string OldPrice;
        public string SalePrice;
    }

    [System.Serializable]
    public class ArmorPref
    {
        private string key;

        public ArmorPref(string key)
        {
            this.key = key;
        }

        /// <summary>
        /// This counter lives under key + "_ads"; GetInt gives 0 when it is unset, and addAds adds
        /// to the stored value.
        /// </summary>
        public int getAds()
        {
            return PlayerPrefs.GetInt(key + "_ads");
        }

        public void addAds(int add)
        {
            PlayerPrefs.SetInt(key + "_ads", getAds() + add);
            PlayerPrefs.Save();
        }

        /// <summary>
        /// Converts the stored purchase time from milliseconds to seconds; with no purchase the
        /// result is -0.001.
        /// </summary>
        public float getBuyTime()
        {
            long mtis = System.DateTime.Now.Ticks / System.TimeSpan.TicksPerMillisecond;
            return long.Parse(PlayerPrefs.GetString(key, "-1")) / 1000f;
        }

        public float getUsedTime()
        {
            long mtis = System.DateTime.Now.Ticks / System.TimeSpan.TicksPerMillisecond;
            // These are seconds since buy. With no purchase, the stored "-1" makes this the
            // current millisecond count plus one. A purchase time later than now returns
            // long.MaxValue, which is not below a one-year expiryTime.
            long usedTime = mtis - long.Parse(PlayerPrefs.GetString(key, "-1"));
            if (usedTime < 0)
            {
                return long.MaxValue;
            }
            else
            {
                return usedTime / 1000f;
            }
        }

        public int getTrialTimes()
        {
            return PlayerPrefs.GetInt(key + "_trial");
        }

        public void setTrialTimes(int times)
        {
            PlayerPrefs.SetInt(key + "_trial", times);
            PlayerPrefs.Save();
        }

        /// <summary>
        /// Stamps the current time, so buying again restarts the expiry period instead of extending
        /// it.
        /// </summary>
        public void buy()
        {
            long mtis = System.DateTime.Now.Ticks / System.TimeSpan.TicksPerMillisecond;
            PlayerPrefs.SetString(key, mtis.ToString());
            PlayerPrefs.Save();
        }
    }

    private static Armor[] _armors;

    /// <summary>
    /// Loaded only once; lists later saved by updateArmorsInformation do not replace this cache.
    /// </summary>
    public static Armor[] armors
    {
        get
        {
            if (_armors == null)
            {
                _armors = getArmorsInformation();
            }
            return _armors;
        }
    }

    public static string currentArmorKey = "currentArmor";

    /// <summary>
    /// The trial ID wins only while inTrial is set. Otherwise the stored index is returned without
    /// the expiry check that getCurrentArmor does.
    /// </summary>
    public static int GetNextUseArmor()
    {
        if (inTrial && TrialWeaponID >= 0)
        { 
            return TrialWeaponID;
        }
        return PlayerPrefs.GetInt(currentArmorKey, 0);
    }

    public static Armor getCurrentArmor()
    {
        int ID = PlayerPrefs.GetInt(currentArmorKey, 0);
        // Index 0 and out-of-range values fall back to the first armor.
        if (ID > 0 && ID < armors.Length)
        {
            if (armors[ID].pref.getUsedTime() >= armors[ID].expiryTime)
            {
                // When the selected armor has expired, this picks the unexpired armor with the
                // highest coin price, taking the last in list order on ties, and leaves the stored
                // index unchanged. In the built-in list entry 0 never expires, so this set is not
                // empty. Example: with santa (7500) and witch (price 0) both owned, santa is
                // returned.
                Armor[] usedArmors = armors.Where(armor => armor.pref.getUsedTime() < armor.expiryTime).ToArray();
                if (usedArmors.Length > 0)
                {
                    Armor cArmor = usedArmors.OrderBy(armor => armor.price).LastOrDefault();
                    return cArmor;
                }
                else
                {
                    return armors[0];
                }
            }
            else
            {
                return armors[ID];
            }
        }
        else
        {
            return armors[0];
        }
    }

    public static void setCurrentArmor(int ID)
    {
        PlayerPrefs.SetInt(currentArmorKey, ID);
        PlayerPrefs.Save();
    }

    #region Trial

    private static string armorsInformationKey = "ArmorsInformation";
    /// <summary>
    /// -1 means no trial.
    /// </summary>
    private static int TrialWeaponID = -1;
    private static bool inTrial = false;

    public static Armor[] getArmorsInformation()
    {
        Armor[] ar = JsonUtility.FromJson<Armor[]>(PlayerPrefs.GetString(armorsInformationKey));

        // A missing list, or one with fewer than 11 entries, selects the built-in list, which is
        // not written back. expiryTime 86400 * 365 is one year in seconds, the unit of
        // getUsedTime.
        if (ar == null || ar.Length < 11)
            ar = new Armor[] {
                new Armor{ index = 0,
                    ID = "none",         name = GameLanguage.getText("CharacterNormalName"),           resourcesImage = "armor_none_image",      animationImage = "Normal Animation Image",  SkillDescription = GameLanguage.getText("CharacterNormalSkill"), boostHealth = 0,    expiryTime = float.MaxValue, price = 0,      video = 0,      DiamondPrice = 0,    IAP = "0.00",     IAPSale = 00, Saled_IAP = string.Empty},
                new Armor{ index = 1,
                    ID = "santa",        name = GameLanguage.getText("CharacterSantaName"),          resourcesImage = "armor_santa_image",     animationImage = "Santa Animation Image",   SkillDescription = GameLanguage.getText("CharacterSantaSkill"), boostHealth = 10,   expiryTime = 86400 * 365,     price = 7500,   video = 0,      DiamondPrice = 0,    IAP = "0.99",     IAPSale = 00, Saled_IAP = string.Empty},
                new Armor{ index = 2,
                    ID = "xcap",        name = GameLanguage.getText("CharacterXCapName"),           resourcesImage = "armor_xcap_image",     animationImage = "X-cap Animation Image",   SkillDescription = GameLanguage.getText("CharacterXCapSkill"), boostHealth = 12,   expiryTime = 86400 * 365,     price = 9000,   video = 20,     DiamondPrice = 0,    IAP = "0.00", IAPSale = 00, Saled_IAP = string.Empty},
                new Armor{ index = 3,
                    ID = "witch",   name = GameLanguage.getText("CharacterWitchName"),          resourcesImage = "armor_witch_image",    animationImage = "Witch Animation Image",    SkillDescription = GameLanguage.getText("CharacterWitchSkill"), boostHealth = 15,   expiryTime = 86400 * 365,     price = 0,      video = 0,      DiamondPrice = 500,  IAP = "2.99",     IAPSale = 00, Saled_IAP = string.Empty},
                new Armor{ index = 4,
                    ID = "chevalier",name = GameLanguage.getText("CharacterChevalierName"),        resourcesImage = "armor_chevalier_image", animationImage = "Chevalier Animation Image",     SkillDescription = GameLanguage.getText("CharacterChevalierSkill"), boostHealth = 20,   expiryTime = 86400 * 365,     price = 30000,  video = 0,      DiamondPrice = 0,    IAP = "3.99",     IAPSale = 00, Saled_IAP = string.Empty},
                new Armor{ index = 5,
                    ID = "cowboy",   name = GameLanguage.getText("CharacterCowboyName"),         resourcesImage = "armor_cowboy_image",   animationImage = "Cowboy Animation Image",   SkillDescription = GameLanguage.getText("CharacterCowboySkill"), boostHealth = 30,   expiryTime = 86400 * 365,     price = 40000,  video = 40,     DiamondPrice = 0,    IAP = "0.00", IAPSale = 00, Saled_IAP = string.Empty},
                new Armor{ index = 6,
                    ID = "viking",   name = GameLanguage.getText("CharacterVikingName"),         resourcesImage = "armor_viking_image",   animationImage = "Viking Animation Image",   SkillDescription = GameLanguage.getText("CharacterVikingSkill"), boostHealth = 40,   expiryTime = 86400 * 365,     price = 80000,  video = 0,      DiamondPrice = 0,    IAP = "8.99", IAPSale = 00, Saled_IAP = string.Empty},
                new Armor{ index = 7,
                    ID = "zombie",   name = GameLanguage.getText("CharacterZombieName"),        resourcesImage = "armor_zombie_image",   animationImage = "Zombie Animation Image",    SkillDescription = GameLanguage.getText("CharacterZombieSkill"), boostHealth = 50,   expiryTime = 86400 * 365,     price = 0,      video = 0,      DiamondPrice = 1200, IAP = "9.99",     IAPSale = 00, Saled_IAP = string.Empty},
                new Armor{ index = 8,
                    ID = "spiderman",name = GameLanguage.getText("CharacterSpidermanName"),       resourcesImage = "armor_spiderman_image", animationImage = "Spiderman Animation Image",  SkillDescription = GameLanguage.getText("CharacterSpidermanSkill"), boostHealth = 60,   expiryTime = 86400 * 365,     price = 130000, video = 120,    DiamondPrice = 0,    IAP = "0.00", IAPSale = 00, Saled_IAP = string.Empty},
                new Armor{ index = 9,
                    ID = "ironman",  name = GameLanguage.getText("CharacterIronmanName"),        resourcesImage = "armor_ironman_image",  animationImage = "Ironman Animation Image",    SkillDescription = GameLanguage.getText("CharacterIronmanSkill"), boostHealth = 70,   expiryTime = 86400 * 365,     price = 190000, video = 0,      DiamondPrice = 0,    IAP = "19.99", IAPSale = 00, Saled_IAP = string.Empty},
                new Armor{ index = 10,
                    ID = "hulk",     name = GameLanguage.getText("CharacterHulkName"),           resourcesImage = "armor_hulk_image",     animationImage = "Hulk Animation Image",    SkillDescription = GameLanguage.getText("CharacterHulkSkill"), boostHealth = 80,   expiryTime = 86400 * 365,     price = 200000, video = 0,      DiamondPrice = 0,    IAP = "20.99",     IAPSale = 00, Saled_IAP = string.Empty},
            };

        return ar;
    }

    public static int getWeaponTrial()
    {
        return TrialWeaponID;
    }

    public static void setWeaponTrial(int weaponID)
    {
        TrialWeaponID = weaponID;
        // A negative ID ends the trial at once.
        inTrial = TrialWeaponID >= 0;
    }

    /// <summary>
    /// A trial survives one call: the first call clears inTrial but keeps the ID, and the next call
    /// resets the ID to -1.
    /// </summary>
    public static void UpdateWeaponTrial()
    {
        if (inTrial)
        {
            inTrial = false;
        }
        else
        {
            TrialWeaponID = -1;
        }
    }

    #endregion

    public static void updateArmorsInformation(Armor[] list)
    {
        // This uses the same minimum of 11 entries as getArmorsInformation, so a shorter list is
        // ignored rather than stored.
        if (list != null && list.Length >= 11)
        {
            string jsonString = JsonUtility.ToJson(list);
            PlayerPrefs.SetString(armorsInformationKey, jsonString);
            PlayerPrefs.Save();
        }
    }
}
