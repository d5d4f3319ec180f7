using Xunit;

public class CombinationGameTests
{
    static void Drag(string idiom)
    {
        GameScene.Trace(idiom);
        GameScene.Do("wait 1.5");
    }

    [Fact]
    public void DraggingEveryIdiomFinishesTheLevel()
    {
        GameScene.Start();
        GameScene.Do("click CombinationGameButton");
        GameScene.Do("wait 2");
        Assert.Equal("第1关", GameScene.Text("TopWidgets/LevelText"));

        Drag("一帆风顺");
        Assert.False(GameScene.Shows("帆"));
        Assert.Equal("一帆风顺", GameScene.Text("MatchObj(Clone)#1/IdiomText"));

        Drag("万事如意");
        GameScene.Do("wait 1");
        Assert.Equal("第1关", GameScene.Text("FinishLevelView/Bg/Content/LevelText"));
        GameScene.Do("click NextLevelButton");
        GameScene.Do("wait 2");
        Assert.Equal("第2关", GameScene.Text("TopWidgets/LevelText"));
        Assert.True(GameScene.Shows("六"));
    }

    [Fact]
    public void AWrongDragClearsNothingAndRestartAfterRefreshRebuildsTheLevel()
    {
        GameScene.Start();
        GameScene.Do("click CombinationGameButton");
        GameScene.Do("wait 2");

        // No idiom starts with 帆.
        Drag("帆风顺万");
        Assert.True(GameScene.Shows("帆"));
        Assert.Equal("0", GameScene.Text("StarText"));

        Drag("一帆风顺");
        GameScene.Do("click RefreshButton");
        Assert.Equal("4", GameScene.Text("RefreshButton/CountText"));
        Assert.True(GameScene.Shows("万"));

        GameScene.Do("click PauseButton");
        GameScene.Do("click RestartButton");
        GameScene.Do("wait 2");
        Assert.True(GameScene.Shows("帆"));
        Assert.True(GameScene.Shows("万"));
    }
}
