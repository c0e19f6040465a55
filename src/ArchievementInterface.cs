/*
 * Each achievement asset keeps its progress, claim count and last claim day in preferences keyed
 * by the asset's name, each created on first use. A claim through setPicked pays the bonus coins
 * and an optional chest, stamps today's date, counts the claim, sets progress back to 0 and lets
 * the subclass reset itself.
 */
using System;
using UnityEngine;

public abstract class ArchievementInterface : ScriptableObject
{
    public int maximumValue;
    public bool rewardOnceADay;
    public int bonusCoin;
    /// <summary>
    /// Any value below 0, such as the default −1, means no chest is given on a claim.
    /// </summary>
    public int chestID = -1;

    GameIntegerPreference _pref;
    GameIntegerPreference _rewardedCount;
    GameStringPreference _pickedDay;

    public abstract string description();

    // Called after a claim, when the progress starts again from 0.
    public abstract void resetArchievement();

    // The progress; the asset's name keeps the keys apart.
    public GameIntegerPreference pref
    {
        get
        {
            if (_pref == null)
            {
                _pref = new GameIntegerPreference("Achievement_" + name, 0);
            }
            return _pref;
        }
    }

    public GameIntegerPreference rewardedCount
    {
        get
        {
            if (_rewardedCount == null)
            {
                // An asset named X uses the keys Achievement_X, Achievement_X_Rewarded and
                // Achievement_X_PickedDay.
                _rewardedCount = new GameIntegerPreference("Achievement_" + name + "_Rewarded", 0);
            }
            return _rewardedCount;
        }
    }

    // The date of the last claim, written as dd/MM/yyyy.
    GameStringPreference pickedDay
    {
        get
        {
            if (_pickedDay == null)
            {
                _pickedDay = new GameStringPreference("Achievement_" + name + "_PickedDay", string.Empty);
            }
            return _pickedDay;
        }
    }

    public int getBonusCoin()
    {
        return bonusCoin;
    }

    public bool isPickedRewardToday()
    {
        // The stored text is compared with today's local date in the same format, so a claim
        // counts as today's until local midnight.
        return pickedDay.getValue().Equals(DateTime.Now.ToString("dd/MM/yyyy"));
    }

    public void setPicked()
    {
        GamePref.addCoin(getBonusCoin());
        CoinViewController.UpdateUIAll(0, 0.6f);
        if (chestID >= 0)
        {
            ShopChestPref.addChest(chestID, 1);
        }

        pickedDay.setValue(DateTime.Now.ToString("dd/MM/yyyy"));
        rewardedCount.setValue(rewardedCount.getValue() + 1);
        // Progress goes back to 0 before resetArchievement runs.
        pref.setValue(0);
        resetArchievement();
    }
}
