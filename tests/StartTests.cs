using System;
using UnityEngine;
using Xunit;

public class StartTests : SceneTest
{
    [Fact]
    public void FirstStartShowsTheMainPanelWithSavedCoinsAndAdaptsTheScreen()
    {
        Screen.width = 1080;
        Screen.height = 2340;
        StartOnMainPanel();

        Assert.True(Shown("MainPanel"));
        Assert.Equal("0", TextOf("MainPanel/Top/CoinTxt"));
        Assert.Equal(0, PlayerPrefs.GetInt("CoinNum", -1));
        Assert.Equal(2340f, Game.canvas.GetComponent<UnityEngine.UI.CanvasScaler>().referenceResolution.y, 0);
        Assert.Equal(6.09f, Game.mainCamera.orthographicSize, 2);
    }

    // Saved coins and hints are read back at start.
    [Fact]
    public void SavedCoinsAndHintsAreLoaded()
    {
        PlayerPrefs.SetInt("CoinNum", 350);
        PlayerPrefs.SetInt("HINT", 7);
        StartOnMainPanel();

        Assert.Equal("350", TextOf("MainPanel/Top/CoinTxt"));
        Assert.Equal(7, Game.hintNum);
    }

    // Only a changed "Day" resets the daily flags, the play time and the trial timers.
    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void ANewDayResetsTheDailyFlagsAndTrialTimers(bool newDay)
    {
        string today = DateTime.Now.ToString("yyyy-MM-dd");
        string[] flags = { "DailyPanel", "DailyTimer3", "DailyTimer7", "DailyTimer15", "DailyTimer25", "ThemeTimer", "BallTimer" };
        PlayerPrefs.SetString("Day", newDay ? DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd") : today);
        foreach (string f in flags) PlayerPrefs.SetString(f, "false");
        PlayerPrefs.SetFloat("GameTimerData", 500f);
        PlayerPrefs.Save();
        Start();

        foreach (string f in flags) Assert.Equal(newDay ? "true" : "false", PlayerPrefs.GetString(f));
        Assert.Equal(newDay ? 0f : 500f, PlayerPrefs.GetFloat("GameTimerData"));
        Assert.Equal(today, PlayerPrefs.GetString("Day"));
        Assert.Equal(newDay, Shown("MainPanel/DailyPanel"));
    }

    // One second after start the ad buttons go, unless the channel skips the check or ads are on.
    [Theory]
    [InlineData("", false, false)]
    [InlineData("oppo", false, true)]
    [InlineData("", true, true)]
    public void AdCheckAfterOneSecondPerChannel(string channel, bool adOpen, bool kept)
    {
        TJ.DevKit.KBI<TJ.DevKit.APP.Manager>.instance.channel = channel;
        TJCfg.adOpen = adOpen;
        MainScene.Build();
        Wait(0.9f);
        Assert.True(Game.isShowBtn);
        Wait(0.2f);
        Assert.Equal(kept, Game.isShowBtn);
    }

    // A test package shows 99999 coins for the session and leaves the saved count alone.
    [Fact]
    public void TestPackageShowsAllCoins()
    {
        MainScene.Build(false, true);
        Host.Step(2f);

        Assert.Equal("99999", TextOf("MainPanel/Top/CoinTxt"));
        Assert.Equal(0, PlayerPrefs.GetInt("CoinNum", -1));
    }

    // Escape goes to an IQuit on the SDK object first, else quits the application.
    [Fact]
    public void EscapeQuitsThroughTheSdkQuitFirst()
    {
        StartOnMainPanel();
        QuitProbe probe = TJ.DevKit.TJDK.GO.AddComponent<QuitProbe>();
        Run("key escape");
        Assert.Equal(1, probe.calls);
        Assert.False(Application.QuitRequested);

        UnityEngine.Object.DestroyImmediate(probe);
        Run("key escape");
        Assert.True(Application.QuitRequested);
    }

    public class QuitProbe : MonoBehaviour, TJApp.IQuit
    {
        public int calls;

        public void Quit() { calls++; }
    }
}
