using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class ShopTests : SceneTest
{
    const string T = "ShopPanel/Rect/Content/ThemeRect/Themes/", B = "ShopPanel/Rect/Content/BallRect/Rect/BallImg (";
    const string L = "LevelsPanel/Levels/Level (";

    void Shop()
    {
        StartOnMainPanel();
        Click("MainPanel/Bottom/SkinBtn");
    }

    void Reopen()
    {
        Engine.Reset();
        PlayerPrefs.FilePath = prefsPath;
        StartOnMainPanel();
    }

    // Which of CoinImg (not owned), SelectedImg (owned), UsingImg (in use) shows on a skin button.
    static string State(string btn)
    {
        string s = "";
        foreach (string img in new[] { "CoinImg", "SelectedImg", "UsingImg" })
        {
            if (Shown(btn + "/" + img)) s += img;
        }
        return s;
    }

    static int Skin(bool theme)
    {
        return theme ? Array.IndexOf(Levels.themeSprites, Levels.themeRenderer.sprite) : Levels.ballIndex;
    }

    [Fact] // Chapter panel -> levels panel of that chapter -> an unlocked level plays; locked chapters and levels do not open.
    public void ChapterToLevelPlays()
    {
        PlayerPrefs.SetInt("HIGHEST_LEVEL", 2);
        PlayerPrefs.SetString("Chapter1", "3,1,0,0,0,0,0,0,0,0");
        StartOnMainPanel();
        Click("MainPanel/SelectLevel");
        Assert.True(Shown("ChapterPanel/Chapters/Chapter (1)/Lock"));
        Assert.Contains("not interactable", Run("click ChapterPanel/Chapters/Chapter (1)"));
        Click("ChapterPanel/Chapters/Chapter (0)");
        Assert.True(Shown("LevelsPanel") && !Shown("ChapterPanel"));
        Assert.Equal("第1章", TextOf("LevelsPanel/Top/ChapterTxt"));
        Assert.True(Shown(L + "0)/Star3"));
        Assert.True(Shown(L + "1)/Star1") && !Shown(L + "1)/Star2"));
        Assert.True(Shown(L + "2)/Lock") && !Shown(L + "1)/Lock"));
        Assert.Contains("not interactable", Run("click " + L + "2)"));
        Click(L + "1)");
        Assert.True(Shown("PlayPanel") && !Shown("LevelsPanel"));
        Assert.Equal("Level (2)(Clone)", Levels.currentLevelObj.name);
        Assert.Equal(2, PlayerPrefs.GetInt("CurrentLevel"));
    }

    [Fact] // Levels past the last loaded one stay locked whatever the progress.
    public void MissingLevelsLocked()
    {
        PlayerPrefs.SetInt("HIGHEST_LEVEL", 13);
        StartOnMainPanel();
        Click("MainPanel/SelectLevel");
        Click("ChapterPanel/Chapters/Chapter (1)");
        Assert.Equal("13", TextOf(L + "2)/Text"));
        Assert.True(Shown(L + "2)/Lock"));
        Click(L + "1)");
        Assert.Equal("Level (12)(Clone)", Levels.currentLevelObj.name);
    }

    [Fact] // The shop shows the coins and each skin's state; a click on an owned skin uses it and saves it.
    public void ShopUsesOwnedSkins()
    {
        PlayerPrefs.SetInt("CoinNum", 70);
        PlayerPrefs.SetInt("BallOwned5", 1);
        PlayerPrefs.SetInt("InkOwned2", 1);
        PlayerPrefs.SetInt("ThemeOwned2", 1);
        Shop();
        string ink = "ShopPanel/Rect/Content/InkRect/Rect/InkImg (";
        Assert.Equal("70", TextOf("ShopPanel/Top/CoinTxt"));
        Assert.Equal("UsingImg", State(T + "Paper"));
        Assert.Equal("CoinImg", State(T + "Night"));
        Assert.Equal("SelectedImg", State(B + "5)/Btn"));
        Assert.Equal("CoinImg", State(B + "6)/Btn"));
        Click(B + "5)/Btn");
        Assert.Equal("UsingImg", State(B + "5)/Btn"));
        Assert.Equal("SelectedImg", State(B + "0)/Btn"));
        Click(B + "6)/Btn");
        Assert.Equal("CoinImg", State(B + "6)/Btn"));
        Click(ink + "2)/Btn");
        Assert.Equal("UsingImg", State(ink + "2)/Btn"));
        Click(T + "Grass");
        Assert.Equal("UsingImg", State(T + "Grass"));
        Assert.Equal(2, Skin(true));
        Assert.Equal(5, PlayerPrefs.GetInt("BallIndex"));
        Assert.Equal(2, PlayerPrefs.GetInt("InkIndex"));
        Assert.Equal(2, PlayerPrefs.GetInt("ThemeIndex"));
        Click("ShopPanel/Top/BackBtn");
        Click("MainPanel/PlayBtn");
        Assert.Same(Levels.ballSprites[5], Levels.ballRenderer.sprite);
        Assert.Equal(Levels.inkSkinObjs[2], Levels.currentLevelObj.GetComponent<Level>().inkColor);
    }

    [Theory] // Theme or ball 1 can be tried once a day: shown with a countdown, kept over a restart, and the skin used before (or an owned one used during it) comes back at the end.
    [InlineData(true, false, false)]
    [InlineData(false, false, false)]
    [InlineData(true, true, false)]
    [InlineData(false, true, false)]
    [InlineData(true, false, true)]
    [InlineData(false, false, true)]
    public void DailyTrial(bool theme, bool restart, bool useOwned)
    {
        string key = theme ? "Theme" : "Ball";
        string btn = theme ? T + "Sky" : B + "1)/Btn", prev = theme ? T + "Grass" : B + "2)/Btn";
        PlayerPrefs.SetInt(key + "Owned2", 1);
        PlayerPrefs.SetInt(key + "Index", 2);
        Shop();
        Click(btn);
        Assert.Equal("false", PlayerPrefs.GetString(key + "Timer"));
        Assert.Equal("2", PlayerPrefs.GetString(key.ToLower() + "PreviousIndex"));
        if (restart)
        {
            Reopen();
            Click("MainPanel/Bottom/SkinBtn");
        }
        Assert.Equal(1, Skin(theme));
        Assert.Equal("UsingImg", State(btn));
        Assert.Equal("SelectedImg", State(prev));
        Assert.Matches("^2:5[0-9]$", TextOf(btn + "/timer"));
        int end = useOwned ? 0 : 2;
        if (useOwned)
        {
            prev = theme ? T + "Paper" : B + "0)/Btn";
            Click(prev);
            Assert.Equal(0, PlayerPrefs.GetInt(key + "Index"));
        }
        Wait(180f);
        Assert.Equal(end, Skin(theme));
        Assert.Equal(end.ToString(), PlayerPrefs.GetString(key.ToLower() + "PreviousIndex"));
        Assert.False(Shown(btn + "/timer"));
        Assert.Equal("UsingImg", State(prev));
        Click(btn);
        Assert.Equal(end, Skin(theme));
        Assert.False(Shown(btn + "/timer"));
    }

    [Fact] // With ads on the trial needs the rewarded video: without one nothing starts.
    public void TrialNeedsVideo()
    {
        TJCfg.adOpen = true;
        StartOnMainPanel(true);
        Click("MainPanel/Bottom/SkinBtn");
        Application.platform = RuntimePlatform.Android;
        Click(T + "Sky");
        Assert.Equal("true", PlayerPrefs.GetString("ThemeTimer"));
        Assert.Equal("CoinImg", State(T + "Sky"));
        Application.platform = RuntimePlatform.LinuxPlayer;
        Click(T + "Sky");
        Assert.Equal("UsingImg", State(T + "Sky"));
    }

    [Fact] // The shop's free coins: +200 shown and saved, even if closed at once, then a one-minute cooldown, kept over a restart, that ignores clicks.
    public void ShopFreeCoins()
    {
        const string V = "ShopPanel/ShopCoinPanel/Panel1/VideoBtn";
        Shop();
        Click("ShopPanel/Top/CoinBtn");
        RunAtOnce("click " + V);
        Click("ShopPanel/ShopCoinPanel/Panel1/CloseBtn");
        Assert.Equal("200", TextOf("ShopPanel/Top/CoinTxt"));
        Assert.Equal("200", TextOf("MainPanel/Top/CoinTxt"));
        Assert.Equal(200, PlayerPrefs.GetInt("CoinNum"));
        Assert.Matches("^00:5[0-9]$", TextOf(V + "/FreeTimer/timer"));
        Reopen();
        Click("MainPanel/Bottom/SkinBtn");
        Click("ShopPanel/Top/CoinBtn");
        Assert.Matches("^00:5[0-9]$", TextOf(V + "/FreeTimer/timer"));
        Click(V);
        Assert.Equal("200", TextOf("ShopPanel/Top/CoinTxt"));
        Wait(60f);
        Assert.False(Shown(V + "/FreeTimer"));
        Click(V);
        Assert.Equal(400, PlayerPrefs.GetInt("CoinNum"));
        // The target passes while the panel is closed: opened again, the coins are free.
        Click("ShopPanel/ShopCoinPanel/Panel1/CloseBtn");
        Ui("ShopPanel/ShopCoinPanel").GetComponent<ShopCoinPanel>().targetCoinDateTime = DateTime.Now.AddSeconds(-1);
        Click("ShopPanel/Top/CoinBtn");
        Assert.False(Shown(V + "/FreeTimer"));
        Click(V);
        Assert.Equal(600, PlayerPrefs.GetInt("CoinNum"));
    }

    [Fact] // Play time counts frames, is saved on focus loss, reloaded on focus and after a restart.
    public void PlayTimeSavedOnFocus()
    {
        Start();
        TimeManager tm = TimeManager.Instance;
        float t0 = tm.gameTimer;
        Wait(10f);
        Assert.Equal(t0 + 10f, tm.gameTimer, 1);
        Run("focus off");
        float saved = PlayerPrefs.GetFloat("GameTimerData");
        Assert.Equal(t0 + 10f, saved, 1);
        Run("focus on");
        Assert.Equal(saved + 2f, tm.gameTimer, 1);
        Restart();
        Assert.Equal(saved + 2f, TimeManager.Instance.gameTimer, 1);
    }

    [Fact] // The 3/7/15/25-minute flags rise with play time, each only while its daily reward is unclaimed.
    public void PlayTimeFlags()
    {
        PlayerPrefs.SetString("Day", DateTime.Now.ToString("yyyy-MM-dd"));
        PlayerPrefs.SetString("DailyTimer3", "true");
        PlayerPrefs.SetString("DailyTimer7", "false");
        PlayerPrefs.SetString("DailyTimer15", "true");
        PlayerPrefs.SetString("DailyTimer25", "true");
        PlayerPrefs.SetFloat("GameTimerData", 1497f);
        Start();
        TimeManager tm = TimeManager.Instance;
        Assert.True(tm.Sec3 && tm.Sec15);
        Assert.False(tm.Sec7 || tm.Sec25);
        Wait(1.5f);
        Assert.True(tm.Sec25);
        Assert.False(tm.Sec7);
    }

    [Fact] // CanTimer reads the saved state (missing is false, other text throws); ClearTimer removes only that item.
    public void TimerStates()
    {
        Start();
        TimeManager tm = TimeManager.Instance;
        Assert.False(tm.CanTimer("X"));
        tm.SetTimerState("X", "true");
        Restart();
        tm = TimeManager.Instance;
        Assert.True(tm.CanTimer("X"));
        tm.SetTimerState("X", "yes");
        Assert.Throws<FormatException>(() => tm.CanTimer("X"));
        TimeItem a = new TimeItem { Name = "X" };
        tm.CreateTimer(a, null);
        var list = (List<TimeItem>)typeof(TimeManager).GetField("timeItemList",
            System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(tm);
        tm.ClearTimer(new TimeItem { Name = "X" });
        Assert.Single(list);
        tm.ClearTimer(a);
        Assert.Empty(list);
    }
}
