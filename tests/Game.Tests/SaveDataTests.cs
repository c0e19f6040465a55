using UnityEngine;
using Xunit;

public class SaveDataTests : GameTest
{
    [Fact]
    public void CoinsAreKeptEncryptedAndNeverGoBelowZero()
    {
        GamePref.addCoin(1500);
        GamePref.addCoin(-200);
        Assert.Equal(1300, GamePref.getCoin());
        Assert.DoesNotContain("1300", PlayerPrefs.GetString(GamePref.coinKey));

        GamePref.addCoin(-5000);
        Assert.Equal(0, GamePref.getCoin());
    }

    [Fact]
    public void BestScoreOnlyRises()
    {
        GamePref.updateScore(12);
        GamePref.updateScore(7);
        Assert.Equal(12, GamePref.getScore());
    }
}
