/*
 * Tests saved progress in PlayerPrefs: coins, diamonds and longs are stored encrypted, counts
 * clamp at zero, and PlayerPrefs.Reload stands in for the next run.
 */
using UnityEngine;
using Xunit;

public class SaveDataTests : GameTest
{
    [Fact]
    public void CoinsAreKeptEncryptedAndNeverGoBelowZero()
    {
        // 1500 - 200 = 1300, and that figure never appears in the stored string.
        GamePref.addCoin(1500);
        GamePref.addCoin(-200);
        Assert.Equal(1300, GamePref.getCoin());
        Assert.DoesNotContain("1300", PlayerPrefs.GetString(GamePref.coinKey));

        // Taking 5000 from 1300 clamps to 0 rather than going negative.
        GamePref.addCoin(-5000);
        Assert.Equal(0, GamePref.getCoin());
    }

    [Fact]
    public void BestScoreOnlyRises()
    {
        GamePref.updateScore(12);
        // A lower score leaves the best at 12.
        GamePref.updateScore(7);
        Assert.Equal(12, GamePref.getScore());
    }

    [Fact]
    public void ProgressLastsToTheNextRun()
    {
        GamePref.addCoin(250);
        GamePref.addDiamond(30);
        GamePref.setLeftHand(false);
        // Shield starts at five, so -2 reads back as 3; health is untouched and reads its starting
        // 5.
        ItemPref.addShieldItem(-2);
        UserLevelList.EXP.value = 1200;
        GuidePref.isAimingGuided.value = true;
        BloodTestSwitchController.BloodType.value = 1;
        var secret = new GameLongPreferenceEncrypt("Secret");
        secret.value = 4321;

        // Reload rereads storage, so every check after it comes from what was saved.
        PlayerPrefs.Reload();
        Assert.Equal(250, GamePref.getCoin());
        Assert.Equal(30, GamePref.getDiamond());
        Assert.False(GamePref.isLeftHand());
        Assert.Equal(3, ItemPref.getShieldItem());
        Assert.Equal(5, ItemPref.getHealthItem());
        Assert.Equal(1200, UserLevelList.EXP.value);
        Assert.True(GuidePref.isAimingGuided.value);
        Assert.Equal(1, BloodTestSwitchController.BloodType.value);
        Assert.Equal(4321, secret.value);
        Assert.NotEqual("4321", PlayerPrefs.GetString("Secret"));
    }

    [Fact]
    public void AValueThatFailsToDecryptReadsZero()
    {
        // Plain text stored under the encrypted keys fails to decrypt and reads 0.
        PlayerPrefs.SetString(GamePref.coinKey, "1300");
        PlayerPrefs.SetString(GamePref.diamondKey, "not encrypted");
        Assert.Equal(0, GamePref.getCoin());
        Assert.Equal(0, GamePref.getDiamond());

        // Adding works from that 0, so a bad stored value does not block later writes.
        GamePref.addDiamond(4);
        Assert.Equal(4, GamePref.getDiamond());
    }

    [Fact]
    public void ItemsAndDiamondsNeverGoBelowZero()
    {
        // Negative amounts from zero clamp to 0.
        ItemPref.addFreezeItem(-7);
        GamePref.addDiamond(-3);
        Assert.Equal(0, ItemPref.getFreezeItem());
        Assert.Equal(0, GamePref.getDiamond());
    }
}
