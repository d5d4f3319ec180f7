/*
 * With an empty save, a new player's home screen shows full energy, no coins and music playing.
 */
using Xunit;

public class StartTests
{
    [Fact]
    public void HomeScreenShowsNewPlayersEnergyAndCoins()
    {
        GameScene.Start();

        Assert.Equal("25/25", GameScene.Text("EnergyText"));
        Assert.Equal("0", GameScene.Text("CoinText"));
        Assert.True(GameScene.MusicPlaying());
    }
}
