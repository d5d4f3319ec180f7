/*
 * Plays the game scene through scripted GameScene.Do commands and checks the on-screen text, tool
 * counts, coin balance and ad timing rules. Each test restarts the scene with GameScene.Start,
 * sets user data directly where a case needs it, then reads labels by object path. The ad test
 * gets the SDK listeners out of AdsManager's private fields, so it can raise their failure and
 * early-close callbacks directly.
 */
using BrameTo;
using BrameToUtil;
using UnityEngine;
using Xunit;

public class ToolTests
{
    /// <summary>
    /// PathOf gives a path under /Tiles/ to the object holding the character. Cutting it at the
    /// last '/' gives the tile itself, so ".../Tiles/Tile1/characterText" would become
    /// ".../Tiles/Tile1".
    /// </summary>
    static GameObject TileOf(string character)
    {
        string path = GameScene.PathOf(character, "/Tiles/");
        return Player.Find(path.Substring(0, path.LastIndexOf('/')));
    }

    [Fact]
    public void HintSeekAndFindWorkOnTheCentredClue()
    {
        GameScene.Start();
        GameScene.Do("click StartGameButton");

        // A wrong trace hides the stack tiles; the hint shows them again while they still shrink.
        GameScene.Trace("画龙");
        GameScene.Do("click HintButton");
        GameScene.Do("wait 0.5");
        Assert.Equal("画", GameScene.Text("Tile1/characterText"));
        Assert.Equal("睛", GameScene.Text("Tile4/characterText"));
        // The count falls to 4, so the hint used one charge.
        Assert.Equal("4", GameScene.Text("HintButton/CountText"));

        GameScene.Do("click SeekButton");
        // Seek masks only the tile of the idiom's first character.
        Assert.True(TileOf("画").transform.Find("TileMask").gameObject.activeSelf);
        Assert.False(TileOf("龙").transform.Find("TileMask").gameObject.activeSelf);

        GameScene.Do("click FindButton");
        // Find removes one decoy and uses one charge. The second click finds no decoys left and
        // only shows the toast.
        Assert.False(GameScene.Shows("山"));
        Assert.Equal("4", GameScene.Text("FindButton/CountText"));
        GameScene.Do("click FindButton");
        Assert.Equal("本关无干扰字", GameScene.Text("Toast/ToastBg/MessageText"));
    }

    [Fact]
    public void AToolAtZeroIsBoughtWithCoinsOrAVideo()
    {
        GameScene.Start();
        // The count is set before the level starts, so the Hint click below opens the purchase
        // panel instead of giving a hint.
        UserDataController.Instance.BackpackData.UserGameBtnTools.HintBtnCount = 0;
        GameScene.Do("click StartGameButton");
        GameScene.Do("wait 1");
        // Find with no decoys left: its toast is still up when the next one shows.
        GameScene.Do("click FindButton");
        GameScene.Do("click FindButton");

        GameScene.Do("click HintButton");
        Assert.Equal("显示成语的首尾字", GameScene.Text("ToolText"));
        Assert.Equal("10", GameScene.Text("PriceText"));

        GameScene.Do("click PurchaseButton");
        Assert.Equal("金币不足", GameScene.Text("MessageText"));
        Assert.Equal("购买", GameScene.Text("HintButton/CountText"));

        // 20 coins covers the price of 10, which leaves 10. After the purchase the price rises to
        // 30.
        UserDataController.Instance.BackpackData.UserCoin = 20;
        GameScene.Do("click PurchaseButton");
        Assert.Equal(10, UserDataController.Instance.BackpackData.UserCoin);
        Assert.Equal("1", GameScene.Text("HintButton/CountText"));
        Assert.Equal("30", GameScene.Text("PriceText"));

        // A finished video gives one more charge and closes the panel.
        GameScene.Do("click VideoButton");
        GameScene.Do("wait 0.2");
        Assert.Equal("2", GameScene.Text("HintButton/CountText"));
        Assert.False(GameScene.Shows("显示成语的首尾字"));
    }

    [Fact]
    public void InterstitialsWaitForAnEvenLevelAboveThreeAndNinetySeconds()
    {
        GameScene.Start();
        GameScene.Do("wait 1");
        UserlevelData levels = UserDataController.Instance.LevelData;
        UserDailyData daily = UserDataController.Instance.UserDailyData;
        long now = TimeUtils.GetCurrentUTSeconds();

        // Level 4 is even and above three, and the last ad was 90 seconds ago, so an ad is
        // allowed. At 80 seconds the gap is too short.
        levels.UserCurrentLevel = 4;
        daily.UserLastAdsShowTime = now - 90;
        Assert.True(AdsController.Instance.ShouldShowInterAdsAfterLevel());
        daily.UserLastAdsShowTime = now - 80;
        Assert.False(AdsController.Instance.ShouldShowInterAdsAfterLevel());
        Assert.False(AdsController.Instance.ShouldShowInterAdsAfterFailOrRestart());

        daily.UserLastAdsShowTime = now - 90;
        // Odd level 5 blocks the after-level ad but allows the fail/restart one. Level 2 is too
        // low for either.
        levels.UserCurrentLevel = 5;
        Assert.False(AdsController.Instance.ShouldShowInterAdsAfterLevel());
        Assert.True(AdsController.Instance.ShouldShowInterAdsAfterFailOrRestart());
        levels.UserCurrentLevel = 2;
        Assert.False(AdsController.Instance.ShouldShowInterAdsAfterFailOrRestart());

        bool closed = false;
        // The music pauses while the interstitial shows. Closing it runs the callback, resumes the
        // music and stamps the show time.
        AdsController.Instance.ShowInterstitial(() => closed = true);
        Assert.False(GameScene.MusicPlaying());
        GameScene.Do("wait 0.1");
        Assert.True(closed);
        Assert.True(GameScene.MusicPlaying());
        Assert.True(daily.UserLastAdsShowTime >= now);

        // An interstitial that fails to show, and a video closed before its end, still end the
        // ad: the close callback runs and the music comes back, but no reward is given.
        GameScene.Do("wait 0.1");
        closed = false;
        AdsController.Instance.ShowInterstitial(() => closed = true);
        Listener<ToponInterstitialAd>("mToponInterstitialAd").onInterstitialAdFailedToShow("");
        Assert.True(closed);
        Assert.True(GameScene.MusicPlaying());
        bool rewarded = false;
        AdsController.Instance.ShowRewardedVideo(() => rewarded = true, "test");
        Listener<ToponVideoAd>("mToponVideoAd").onRewardedVideoAdPlayClosed("", false, new AnyThinkAds.Api.ATCallbackInfo());
        Assert.False(rewarded);
        Assert.True(GameScene.MusicPlaying());
    }

    /// <summary>The ad that AdsManager set as the SDK's listener, to report what the SDK would.</summary>
    static T Listener<T>(string field)
    {
        // GetField returns null if the field is renamed, so the cast then throws a
        // NullReferenceException.
        return (T)typeof(AdsManager).GetField(field, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(AdsManager.Instance);
    }
}
