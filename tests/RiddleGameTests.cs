/*
 * Plays the riddle mode, tapping answer characters under ForeBg/. Tests check the riddle and tip
 * texts, the find and hint counts, red marking of a wrong answer, taking a placed character back,
 * and quick taps while a character is still moving.
 */
using TMPro;
using UnityEngine;
using Xunit;

public class RiddleGameTests
{
    static void Tap(string character)
    {
        GameScene.Tap(character, "ForeBg/");
    }

    [Fact]
    public void TheAnswerSolvesTheRiddleAndOpensTheNext()
    {
        GameScene.Start();
        GameScene.Do("click RiddleGameButton");
        Assert.Equal("十五个吊桶打水", GameScene.Text("RiddleText"));
        Assert.Equal("形容心神不定", GameScene.Text("TipText"));

        GameScene.Do("click FindButton");
        GameScene.Do("wait 0.5");
        // One find leaves x4.
        Assert.Equal("x4", GameScene.Text("FindButton/CountText"));
        // Splitting on the path gives one more piece than there are matches, so 7 pieces mean 6
        // characters are left.
        Assert.Equal(6, Player.Show().Split("ForeBg/Character").Length - 1);

        GameScene.Do("click HintButton");
        GameScene.Do("wait 0.5");
        Assert.Equal("x4", GameScene.Text("HintButton/CountText"));
        Tap("上");
        Tap("八");
        Tap("下");
        GameScene.Do("wait 2");

        Assert.Equal("第1关", GameScene.Text("FinishLevelView/Bg/Content/LevelText"));
        GameScene.Do("click NextLevelButton");
        Assert.Equal("哑巴打手势", GameScene.Text("RiddleText"));
        Assert.Equal("第2关", GameScene.Text("TopWidgets/LevelText"));
    }

    [Fact]
    public void AWrongAnswerLeavesTheRiddleOpen()
    {
        GameScene.Start();
        GameScene.Do("click RiddleGameButton");

        foreach (char c in "八七上下")
        {
            Tap(c.ToString());
        }
        GameScene.Do("wait 2");

        string placed = GameScene.PathOf("八", "ForeBg/");
        // Each character of a wrong answer turns red.
        Assert.Equal(Color.red, Player.Find(placed).GetComponent<TextMeshProUGUI>().color);
        Assert.Equal("十五个吊桶打水", GameScene.Text("RiddleText"));
        Assert.DoesNotContain("FinishLevelView", Player.Show());

        // A placed character is taken back by tapping it.
        Tap("八");
        // A character taken back sits at its parent's origin again.
        Assert.Equal(Vector3.zero, Player.Find(placed).transform.parent.localPosition);
    }

    [Fact]
    public void ACharacterPlacedWhileAnotherSlidesHomeThrowsNothing()
    {
        GameScene.Start();
        GameScene.Do("click RiddleGameButton");
        // Every log line goes into this list, so exceptions raised during the animations can be
        // checked.
        var log = new System.Collections.Generic.List<string>();
        Debug.Logger = log.Add;

        Tap("七");
        Tap("上");
        Tap("八");
        // 八 is taken back and 三 placed before 八's slide home ends.
        GameScene.Do("click " + GameScene.PathOf("八", "ForeBg/"));
        Tap("三");
        Tap("三");
        Tap("八");
        Tap("下");
        GameScene.Do("wait 2");

        // The logger is restored before the assertions run, so a failing assertion does not leave
        // it writing into the list.
        Debug.Logger = System.Console.Error.WriteLine;
        Assert.DoesNotContain(log, line => line.StartsWith("[exception]"));
        Assert.Equal("第1关", GameScene.Text("FinishLevelView/Bg/Content/LevelText"));
    }
}
