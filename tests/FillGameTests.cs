using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class FillGameTests
{
    static void Tap(string character)
    {
        GameScene.Tap(character, "AvailableTile/");
    }

    [Fact]
    public void FillingEveryBlankFinishesTheLevel()
    {
        GameScene.Start();
        // The choices are shuffled: with this seed the first blank's 一 is not dealt last.
        GameScene.Seed(3);
        GameScene.Do("click FillGameButton");
        GameScene.Do("wait 2");
        Assert.Equal("第1关", GameScene.Text("TopWidgets/LevelText"));
        Assert.NotEqual("一", GameScene.Text("AvailableTileObj(Clone)#3/AvailableTile/CharacterText"));

        Tap("一");
        Assert.Equal("意", GameScene.Text("FillGameTile(Clone)#4/TileImage/MatchText"));

        GameScene.Do("click HintButton");
        GameScene.Do("wait 0.5");
        Assert.Equal("4", GameScene.Text("HintButton/CountText"));
        Tap("事");
        GameScene.Do("wait 4");

        Assert.Equal("第1关", GameScene.Text("FinishLevelView/Bg/Content/LevelText"));
        GameScene.Do("click NextLevelButton");
        GameScene.Do("wait 2");
        Assert.Equal("第2关", GameScene.Text("TopWidgets/LevelText"));
        Assert.True(GameScene.Shows("三"));
    }

    [Fact]
    public void AWrongCharacterTurnsTheFrameRedUntilAHintTakesItBack()
    {
        GameScene.Start();
        GameScene.Do("click FillGameButton");
        GameScene.Do("wait 2");

        // The frame starts on the blank of 一心一意.
        Tap("想");

        Image frame = Player.Find("Tiles/Frame(Clone)/FrameImage").GetComponent<Image>();
        Assert.Equal("frame_red", frame.sprite.name);
        Assert.DoesNotContain("MatchText", Player.Show());
        Assert.Equal("第1关", GameScene.Text("TopWidgets/LevelText"));

        // A hint on the blank of 想 takes 想 from the blank of 一, which can then take 一.
        GameScene.Do("click FillGameTile(Clone)#5");
        GameScene.Do("click HintButton");
        GameScene.Do("wait 0.5");
        Tap("事");
        GameScene.Do("click FillGameTile(Clone)#3");
        Tap("一");
        GameScene.Do("wait 4");
        Assert.Equal("第1关", GameScene.Text("FinishLevelView/Bg/Content/LevelText"));
    }

    [Fact]
    public void AHintTakesADuplicateCharacterBackFromAWrongBlank()
    {
        GameScene.Start();
        UserDataController.Instance.LevelData.FillGameCurrentLevel = 3;
        GameScene.Do("click FillGameButton");
        GameScene.Do("wait 2");

        // Level_3 has two blanks of 天; the first 天 goes on the blank of 二, where the frame starts.
        string firstSky = Player.Show().Split('\n').First(l => l.Contains("AvailableTile/CharacterText \"天\""));
        GameScene.Do("click " + firstSky.Substring(0, firstSky.IndexOf(' ')));
        GameScene.Do("wait 0.5");
        GameScene.Do("click FillGameTile(Clone)#6");
        GameScene.Do("click HintButton");
        GameScene.Do("wait 0.5");

        GameScene.Do("click FillGameTile(Clone)#3");
        Tap("二");
        Assert.Equal("二", GameScene.Text("FillGameTile(Clone)#3/TileImage/MatchText"));
    }
}
