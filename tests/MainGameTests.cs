using Xunit;

public class MainGameTests
{
    [Fact]
    public void TracingEveryIdiomFinishesTheLevelAndNextOpensTheNext()
    {
        GameScene.Start();
        // A player who has reached the last level plays level 1 again.
        UserDataController.Instance.LevelData.UserMaxLevel = 200;
        GameScene.Do("click StartGameButton");
        Assert.Equal("第1关", GameScene.Text("TopWidgets/LevelText"));

        GameScene.Trace("画龙点睛");
        GameScene.Do("wait 2");
        Assert.Equal("4", GameScene.Text("StarText"));
        Assert.True(GameScene.Shows("画龙点睛"));
        Assert.False(GameScene.Shows("画"));

        GameScene.Trace("守株待兔");
        GameScene.Trace("对牛弹琴");
        GameScene.Do("wait 5");
        Assert.Equal("第1关", GameScene.Text("FinishLevelView/Bg/Content/LevelText"));
        Assert.Equal("对牛弹琴", GameScene.Text("Idiom#3/IdiomText"));
        Assert.Equal(new[] { 1 }, UserDataController.Instance.LevelData.Level_Star.Keys);

        GameScene.Do("click NextLevelButton");
        Assert.Equal("第2关", GameScene.Text("TopWidgets/LevelText"));
        Assert.False(GameScene.Shows("井底之蛙"));
        GameScene.Trace("亡羊补牢");
        GameScene.Trace("杯弓蛇影");
        GameScene.Trace("井底之蛙");
        GameScene.Do("wait 5");
        Assert.Equal("第2关", GameScene.Text("FinishLevelView/Bg/Content/LevelText"));
        GameScene.Do("wait 3");
        Assert.Equal("20", GameScene.Text("CoinImage/CoinText"));
    }

    [Fact]
    public void AWrongTraceOrANonAdjacentStepClearsNothing()
    {
        GameScene.Start();
        GameScene.Do("click StartGameButton");

        // Adjacent tiles that spell no idiom of the level.
        GameScene.Trace("画龙点");
        // 点 is two cells from 画 and 睛 is diagonal to 龙: both steps are refused.
        GameScene.Trace("画点龙睛");
        GameScene.Do("wait 2");

        Assert.True(GameScene.Shows("画"));
        Assert.True(GameScene.Shows("睛"));
        Assert.Equal("0", GameScene.Text("StarText"));
    }
}
