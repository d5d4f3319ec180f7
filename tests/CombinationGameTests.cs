/*
 * Drives the combination mode through GameScene: each test starts a fresh scene with an empty save
 * folder, opens the mode, waits two seconds for the board, then traces tiles under /Tiles/ and
 * reads labels from the screen dump. Drag traces, then waits 1.5 seconds so the next lookup sees
 * the board after the clear has played out.
 */
using System.Linq;
using UnityEngine;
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
        // A cleared idiom's tiles leave the board, so a single character of it is no longer shown.
        Assert.False(GameScene.Shows("帆"));
        Assert.Equal("一帆风顺", GameScene.Text("MatchObj(Clone)#1/IdiomText"));

        // This trace clears the last idiom, and the hint is clicked with no wait.
        GameScene.Trace("万事如意");
        // No idiom is left to show, so a hint costs nothing.
        GameScene.Do("click HintButton");
        Assert.Equal("5", GameScene.Text("HintButton/CountText"));
        GameScene.Do("wait 2.5");
        // After 2.5 seconds the finish view names the level just played.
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

    [Fact]
    public void ColumnsLeftEmptyBetweenTilesCloseUp()
    {
        GameScene.Start();
        // The level is set before the button is clicked, so the mode opens at level 3.
        UserDataController.Instance.LevelData.CombinationGameCurrentLevel = 3;
        // With this seed level 3 takes the layout whose first idiom stands alone in the last
        // column, three empty columns away from the others.
        GameScene.Seed(2);
        GameScene.Do("click CombinationGameButton");
        GameScene.Do("wait 2");

        Transform tiles = Player.Find("CombinationGameView/Content/Tiles").transform;
        // Turns each tile's local x into a column number: x = -441 gives 0, -315 gives 1, 63 gives
        // 4.
        int[] columns = tiles.Cast<Transform>().Select(t => (int)System.Math.Round((t.localPosition.x + 441) / 126)).Distinct().ToArray();
        // Distinct columns must be contiguous: {0, 1, 2, 6} gives 6 - 0 + 1 = 7 against a length
        // of 4, and fails.
        Assert.Equal(columns.Max() - columns.Min() + 1, columns.Length);
    }
}
