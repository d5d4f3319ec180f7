/*
 * Covers the settings, the idiom book and card, the network view, pinyin conversion and the CSV
 * loader. The music and book tests go through the screen; the pinyin and CSV tests call the
 * classes directly and read their results.
 */
using BrameTo;
using Xunit;

public class SettingAndBookTests
{
    [Fact]
    public void MusicOffStaysOffAfterARestart()
    {
        GameScene.Start();
        GameScene.Do("click SettingButton");
        // One click on the music button turns the background music off.
        GameScene.Do("click MusicButton");
        Assert.False(GameScene.MusicPlaying());

        // The save folder is kept, so the music setting is read back and the music stays off.
        GameScene.Start(keepSaves: true);
        Assert.False(GameScene.MusicPlaying());
        GameScene.Do("click SettingButton");
        GameScene.Do("click MusicButton");
        Assert.True(GameScene.MusicPlaying());
    }

    [Fact]
    public void AnIdiomCardAddsItsIdiomToTheBook()
    {
        GameScene.Start();
        GameScene.Do("click IdiomBookButton");
        // With an empty save, no idiom has been collected yet.
        Assert.Equal("0/20000", GameScene.Text("IdiomCountText"));
        Assert.True(GameScene.Shows("还没有收集成语"));
        GameScene.Do("click IdiomBookView/Bg/CloseButton");

        GameScene.PlayMainLevel1();
        // Clicking an idiom on the finish view opens its card with the pinyin and meaning.
        GameScene.Do("click " + GameScene.PathOf("画龙点睛", "FinishLevelView/"));
        Assert.Equal("画龙点睛", GameScene.Text("TitleIdiomText"));
        Assert.Equal("huà lóng diǎn jīng", GameScene.Text("PronunciationText"));
        Assert.Equal("比喻在关键处用几句话点明实质，使内容更加生动有力", GameScene.Text("TranslationContentText"));
        GameScene.Do("click FeedBackText");
        Assert.Equal("感谢反馈，我们会对该词进行审查", GameScene.Text("MessageText"));
        GameScene.Do("click AddIdiomBookButton");
        // Adding the idiom closes the card.
        Assert.False(GameScene.Shows("huà lóng diǎn jīng"));

        GameScene.Do("click FinishLevelView/Bg/Content/HomeButton");
        GameScene.Do("click IdiomBookButton");
        Assert.Equal("1/20000", GameScene.Text("IdiomCountText"));
        Assert.False(GameScene.Shows("还没有收集成语"));
        // The book groups the collected idiom under its initial H.
        Assert.Equal("H", GameScene.Text("IdiomGroupByInitials/Initials"));
        Assert.Equal("画龙点睛", GameScene.Text("IdiomGroupByInitials/Idioms/Idiom/IdiomText"));
    }

    [Fact]
    public void TheNetworkViewOpensAndContinueClosesIt()
    {
        GameScene.Start();
        // The view is opened by a direct call with an empty message, and a short wait lets it
        // appear.
        GameManager.Instance.ShowNetworkDisabledView("");
        GameScene.Do("wait 0.1");
        Assert.Contains("NetworkView/Bg/ContinueButton", UnityEngine.Player.Show());

        GameScene.Do("click ContinueButton");
        Assert.DoesNotContain("NetworkView", UnityEngine.Player.Show());
    }

    [Fact]
    public void PinyinComesFromTheTable()
    {
        GameScene.Start();
        Assert.Equal("yī xīn yī yì", ChineseConverter.Instance.StrConvertToPinyin("一心一意"));
        Assert.Equal('H', ChineseConverter.Instance.GetInitialsByPinYin("画龙点睛"));
        // A character that is not Chinese is kept as it is, and the rest is still converted.
        Assert.Equal("A xīn", ChineseConverter.Instance.StrConvertToPinyin("A心"));
    }

    [Fact]
    public void TheCsvLoaderReadsRecordsByHeader()
    {
        // No scene is started, since the loader is used on its own.
        CSVTable table = new CSVLoader().LoadCSV("TestData/idioms");

        Assert.Equal(new[] { "Id", "Idiom", "Meaning" }, table.Headers);
        Assert.Equal(2, table.Records.Count);
        Assert.Equal("三心二意", table.GetRecord(1).GetField("Idiom"));
        // A header that the table lacks gives null.
        Assert.Null(table.GetRecord(0).GetField("Pinyin"));
    }
}
