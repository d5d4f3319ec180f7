/*
 * Tests the pause menu, the level list and saved progress on top of the main game's first two
 * levels. FinishLevel1 plays level 1 and clicks Next, so level 2 is open; FinishLevel2 must come
 * after it, since it traces level 2's idioms. Start(keepSaves: true) later reuses the same save
 * folder with fresh singletons, so values read back come from disk.
 */
using UnityEngine;
using Xunit;

public class PauseTests
{
    static void FinishLevel1()
    {
        GameScene.PlayMainLevel1();
        GameScene.Do("click NextLevelButton");
    }

    [Fact]
    public void TheLevelListShowsProgressAndStartsUnlockedLevels()
    {
        GameScene.Start();
        FinishLevel1();
        // The star count is read from the save data, so the list checks do not depend on how many
        // stars level 1 earned.
        string stars = UserDataController.Instance.LevelData.Level_Star[1].ToString();

        GameScene.Do("click PauseButton");
        GameScene.Do("click LevelListButton");
        Assert.Equal(stars, GameScene.Text("AllStarText"));
        Assert.Equal("1", GameScene.Text("LevelBtn#1/LevelText"));
        Assert.Equal("x" + stars, GameScene.Text("LevelBtn#1/StarBg/StarCountText"));
        Assert.Equal("2", GameScene.Text("LevelBtn#2/LevelText"));
        // Only levels 1 and 2 are unlocked, so level 3's button shows no number.
        Assert.DoesNotContain("LevelBtn#3/LevelText", Player.Show());

        // A locked level opens nothing: the list, with its star count, stays on screen.
        GameScene.Do("click LevelBtn#3");
        Assert.True(GameScene.Shows("x" + stars));
        GameScene.Do("click LevelBtn#1");
        Assert.Equal("第1关", GameScene.Text("TopWidgets/LevelText"));
        Assert.False(GameScene.Shows("x" + stars));
        Assert.True(GameScene.Shows("画"));
    }

    [Fact]
    public void RestartRebuildsTheBoardAndHomeLeavesTheGame()
    {
        GameScene.Start();
        GameScene.Do("click StartGameButton");
        GameScene.Trace("画龙点睛");
        Assert.False(GameScene.Shows("画"));
        // The cleared idiom only shows after the wait.
        GameScene.Do("wait 3");
        Assert.True(GameScene.Shows("画龙点睛"));
        GameScene.Do("click HintButton");
        Assert.Equal("4", GameScene.Text("HintButton/CountText"));

        GameScene.Do("click PauseButton");
        GameScene.Do("click RestartButton");
        // Restart rebuilds the board at once and resets the stars, and the cleared idiom is gone
        // after half a second.
        Assert.True(GameScene.Shows("画"));
        Assert.Equal("0", GameScene.Text("StarText"));
        GameScene.Do("wait 0.5");
        Assert.False(GameScene.Shows("画龙点睛"));
        GameScene.Do("click HintButton");
        // The hint spent before the restart is not given back: the count goes on from 4 to 3.
        Assert.Equal("3", GameScene.Text("HintButton/CountText"));

        GameScene.Do("click PauseButton");
        GameScene.Do("click HomeButton");
        // Home leaves the board and shows the full 25/25 energy.
        Assert.True(GameScene.Shows("25/25"));
        Assert.False(GameScene.Shows("画"));
    }

    [Fact]
    public void ProgressSurvivesARestartOfTheProgram()
    {
        GameScene.Start();
        FinishLevel1();
        FinishLevel2();
        int stars = UserDataController.Instance.LevelData.Level_Star[1];

        // The same save folder is kept and every singleton is cleared, so the coins, stars and
        // level come from what was saved.
        GameScene.Start(keepSaves: true);
        Assert.Equal("20", GameScene.Text("CoinText"));
        Assert.Equal(stars, UserDataController.Instance.LevelData.Level_Star[1]);
        GameScene.Do("click StartGameButton");
        Assert.Equal("第3关", GameScene.Text("TopWidgets/LevelText"));
    }

    static void FinishLevel2()
    {
        GameScene.Trace("亡羊补牢");
        GameScene.Trace("杯弓蛇影");
        GameScene.Trace("井底之蛙");
        GameScene.Do("wait 8");
    }
}
