/*
 * Plays the poetry mode. Tap picks the tile under CharacterBg/ that shows a character and waits
 * half a second for it to land. Text colors are read from the TextMeshPro component and compared
 * as strings with Green or red. The level-10 test shows that this mode opens a separate fill view
 * for that level, with its own hint handling.
 */
using TMPro;
using UnityEngine;
using Xunit;

public class PoetryGameTests
{
    static void Tap(string character)
    {
        GameScene.Tap(character, "CharacterBg/");
    }

    /// <summary>
    /// Channels are given as 0 to 255 and divided by 255, because Color takes values from 0 to 1.
    /// </summary>
    static readonly string Green = new Color(59 / 255f, 142 / 255f, 19 / 255f).ToString();

    static string ColorOf(string path)
    {
        return Player.Find(path).GetComponent<TextMeshProUGUI>().color.ToString();
    }

    [Fact]
    public void FillingEveryLineFinishesThePoem()
    {
        GameScene.Start();
        // The tiles are shuffled: with this seed the first blank's 明 is not dealt last.
        GameScene.Seed(3);
        GameScene.Do("click PoetryGameButton");
        Assert.NotEqual("明", GameScene.Text("PeotryAvailableTile(Clone)#7/CharacterBg/Character"));
        Assert.Equal("静夜思", GameScene.Text("PoetryTitleText"));
        Assert.Equal("李白", GameScene.Text("PoetryAuthor"));

        // One find leaves 4 of them.
        GameScene.Do("click FindButton");
        Assert.Equal("4", GameScene.Text("FindButton/CountText"));

        Tap("明");
        Tap("月");
        GameScene.Do("wait 1");
        // Both characters of the first line are in place, so the line's tile turns green.
        Assert.Equal(Green, ColorOf("Tiles/PoetryTile(Clone)#3/characterText"));

        foreach (char c in "霜望乡")
        {
            Tap(c.ToString());
        }
        GameScene.Do("wait 2");
        Assert.Equal("第1关", GameScene.Text("FinishLevelView/Bg/Content/LevelText"));
        Assert.Equal("静夜思", GameScene.Text("IdiomGrid/Idiom/IdiomText"));
    }

    [Fact]
    public void AWrongLineStaysOpen()
    {
        GameScene.Start();
        GameScene.Do("click PoetryGameButton");

        Tap("月");
        Tap("明");

        // The placed 月 comes before 明, so it turns red.
        Assert.Equal(Color.red.ToString(), ColorOf(GameScene.PathOf("月", "CharacterBg/")));
        Assert.NotEqual(Green, ColorOf("Tiles/PoetryTile(Clone)#3/characterText"));
        Assert.False(Singleton<PoetryGameViewController>.Instance.IsLevelFinish());
    }

    [Fact]
    public void ARightLineIsGradedBelowAWrongOneAndTheFrameWraps()
    {
        GameScene.Start();
        GameScene.Do("click PoetryGameButton");
        // Tile 13 is selected first, so 望 and 乡 go to its line and not to the first blank.
        GameScene.Do("click Tiles/PoetryTile(Clone)#13");
        Tap("望");
        Tap("乡");
        GameScene.Do("click Tiles/PoetryTile(Clone)#10");
        // 雪 is put on the blank of 霜 in tile 10's line.
        Tap("雪");

        // The only empty blanks, 明 and 月, lie before the selected one.
        Tap("明");
        Tap("月");
        GameScene.Do("wait 1");
        Assert.Equal(Green, ColorOf("Tiles/PoetryTile(Clone)#3/characterText"));

        // 雪 is tapped once more before 霜 is placed, and the poem then finishes.
        Tap("雪");
        Tap("霜");
        GameScene.Do("wait 2");
        Assert.Equal("第1关", GameScene.Text("FinishLevelView/Bg/Content/LevelText"));
    }

    [Fact]
    public void EveryTenthPoemIsPlayedInTheFillView()
    {
        GameScene.Start();
        // Level and hint count are set before the button is clicked, so the view opens at level 10
        // with no poetry hints.
        UserDataController.Instance.LevelData.PoetryGameCurrentLevel = 10;
        UserDataController.Instance.BackpackData.UserPoetryGameBtnTools.HintBtnCount = 0;
        GameScene.Do("click PoetryGameButton");
        GameScene.Do("wait 2");
        // Level 10 shows in the fill view's own top widgets.
        Assert.Equal("第10关", GameScene.Text("IdiomFillGameView/Content/TopWidgets/LevelText"));

        // With no poetry hints left, Hint offers the tool popup and places nothing.
        GameScene.Do("click HintButton");
        Assert.Equal("免费", GameScene.Text("HintButton/CountText"));
        GameScene.Do("click VideoGetBtnToolView/Bg/CloseButton");

        // These tiles sit under AvailableTile/, so GameScene.Tap is called with that part rather
        // than CharacterBg/.
        foreach (char c in "头望前明光")
        {
            GameScene.Tap(c.ToString(), "AvailableTile/");
        }
        GameScene.Do("wait 2");
        Assert.Equal("第10关", GameScene.Text("FinishLevelView/Bg/Content/LevelText"));
    }
}
