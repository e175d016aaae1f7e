/*
 * Checks the main panel's settings, free-coin gift, redeem codes, daily check-in, play-time
 * rewards and achievements. The tests click through the scene and read back texts, coin counts and
 * PlayerPrefs. Helpers build the paths: Agree compares three panels' on/off images with the audio
 * sources, GiftSeconds reads the gift timer, Redeem and Refused enter codes, and Day resolves a
 * day item by child index. Several checks click a claim twice with RunAtOnce and close the panel
 * right after, so a reward must be paid exactly once. Restart then shows what was saved.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MainPanelTests : SceneTest
{
    // Every panel's sound and music buttons show the same state as the sources.
    static void Agree(bool soundOff, bool musicOff)
    {
        // Both effect sources follow the sound switch; only the background source follows music.
        Assert.Equal(soundOff, Game.audioMng.normalAudio.mute);
        Assert.Equal(soundOff, Game.audioMng.otherAudio.mute);
        Assert.Equal(!musicOff, Game.audioMng.bgAudio.isPlaying);
        // {0} is the button and {1} the state, and the main panel's images end in "Img", as in
        // "MainPanel/SettingPanel/AudioBtn/OffImg".
        foreach (string p in new[] { "MainPanel/SettingPanel/{0}/{1}Img", "PlayPanel/PausePanel/Panel/{0}/{1}", "ChlgPlayPanel/SettingPanel/{0}/{1}" })
        {
            Assert.Equal(soundOff, Ui(string.Format(p, "AudioBtn", "Off")).activeSelf);
            Assert.Equal(!soundOff, Ui(string.Format(p, "AudioBtn", "On")).activeSelf);
            Assert.Equal(musicOff, Ui(string.Format(p, "MusicBtn", "Off")).activeSelf);
            Assert.Equal(!musicOff, Ui(string.Format(p, "MusicBtn", "On")).activeSelf);
        }
    }

    // Settings on the main panel open and close, and their toggles reach the sources and every panel.
    [Fact]
    public void SettingsOnTheMainPanelToggleSoundAndMusic()
    {
        StartOnMainPanel();
        Game.mainPanel.UpdateAudioActive();
        // The settings panel is closed first to check BackBtn, then reopened from the bottom bar.
        Click("MainPanel/SettingPanel/BackBtn");
        Assert.False(Shown("MainPanel/SettingPanel"));
        Click("MainPanel/Bottom/SettingBtn");
        Assert.True(Shown("MainPanel/SettingPanel"));

        // Each click flips one switch: sound off, then music off, then both back on.
        Click("MainPanel/SettingPanel/AudioBtn");
        Agree(true, false);
        Click("MainPanel/SettingPanel/MusicBtn");
        Agree(true, true);
        Click("MainPanel/SettingPanel/AudioBtn");
        Click("MainPanel/SettingPanel/MusicBtn");
        Agree(false, false);
    }

    // The pause panel and the challenge settings toggle the same state as the main panel.
    [Fact]
    public void SettingsOnThePlayAndChallengePanelsAgree()
    {
        StartOnMainPanel();
        Click("MainPanel/PlayBtn");
        Click("PlayPanel/Top/PauseBtn");
        Click("PlayPanel/PausePanel/Panel/AudioBtn");
        Click("PlayPanel/PausePanel/Panel/MusicBtn");
        Agree(true, true);

        Click("PlayPanel/PausePanel/Panel/HomeBtn");
        Click("MainPanel/ChallengeBtn");
        Click("ChallengePanel/HitheadBtn");
        Click("ChlgPlayPanel/Top/SettingBtn");
        Assert.True(Shown("ChlgPlayPanel/SettingPanel"));
        // The pause panel switched both off, and the challenge settings start from that state,
        // turning sound and then music back on.
        Click("ChlgPlayPanel/SettingPanel/AudioBtn");
        Agree(false, true);
        Click("ChlgPlayPanel/SettingPanel/MusicBtn");
        Agree(false, false);
        Click("ChlgPlayPanel/SettingPanel/CloseBtn");
        Assert.False(Shown("ChlgPlayPanel/SettingPanel"));
    }

    static int GiftSeconds()
    {
        // The timer reads mm:ss, so "00:57" gives 57 seconds.
        string[] t = TextOf("MainPanel/Top/GiftBtn/timer").Split(':');
        return int.Parse(t[0]) * 60 + int.Parse(t[1]);
    }

    // With ads off the gift pays 200 at once, even if the panel is left at once; the saved one-minute cooldown blocks clicks, even after a restart.
    [Fact]
    public void FreeCoinGiftPaysThenCoolsDownForOneMinute()
    {
        StartOnMainPanel(ads: true);
        DateTime clicked = DateTime.Now;
        Click("MainPanel/Top/GiftBtn");
        Assert.Equal("200", TextOf("MainPanel/Top/CoinTxt"));
        Assert.Equal(200, PlayerPrefs.GetInt("CoinNum"));
        // The cooldown target is saved as six dash-joined numbers (year, month, day, hour, minute,
        // second), about 60 s after the click.
        int[] p = Array.ConvertAll(PlayerPrefs.GetString("FreeCoinTime").Split('-'), int.Parse);
        Assert.Equal(6, p.Length);
        DateTime target = new DateTime(p[0], p[1], p[2], p[3], p[4], p[5]);
        Assert.InRange((target - clicked).TotalSeconds, 58, 62);
        // The countdown starts between 55 and 58 seconds and falls by 10, within 1, over a 10 s
        // wait.
        int shown = GiftSeconds();
        Assert.InRange(shown, 55, 58);
        Wait(10);
        Assert.Equal(shown - 10, GiftSeconds(), 1f);

        // The saved target survives the restart: the timer keeps running and a click leaves the
        // coins at 200.
        Restart(ads: true);
        Assert.InRange(GiftSeconds(), 50, 58);
        Click("MainPanel/Top/GiftBtn");
        Assert.Equal("200", TextOf("MainPanel/Top/CoinTxt"));

        // After the minute the timer is empty, the gift image shows and the next click brings the
        // saved coins to 400.
        Wait(60);
        Assert.Equal("", TextOf("MainPanel/Top/GiftBtn/timer"));
        Assert.True(Shown("MainPanel/Top/GiftBtn/Image"));
        Click("MainPanel/Top/GiftBtn");
        Assert.Equal(400, PlayerPrefs.GetInt("CoinNum"));

        // The target passes while the panel is hidden: shown again, the gift is free.
        Click("MainPanel/PlayBtn");
        // The target passes while the main panel is hidden, so returning home shows no timer. A
        // click followed at once by leaving still pays, reaching 600.
        Game.mainPanel.targetCoinDateTime = DateTime.Now.AddSeconds(-1);
        Click("PlayPanel/Top/PauseBtn");
        Click("PlayPanel/PausePanel/Panel/HomeBtn");
        Assert.Equal("", TextOf("MainPanel/Top/GiftBtn/timer"));
        RunAtOnce("click MainPanel/Top/GiftBtn");
        Click("MainPanel/PlayBtn");
        Assert.Equal(600, PlayerPrefs.GetInt("CoinNum"));
    }

    // With ads on, the coins wait for the rewarded ad: granted off-device, a toast when there is no ad.
    [Theory]
    [InlineData(RuntimePlatform.LinuxPlayer, 200)]
    [InlineData(RuntimePlatform.Android, 0)]
    public void FreeCoinGiftWithAdsOnPaysOnlyWhenTheAdGrants(RuntimePlatform platform, int coins)
    {
        // Off the device the reward is granted and pays 200. On Android with no provider nothing
        // is paid and the toast is written to the console. The cooldown is saved in both cases.
        TJCfg.adOpen = true;
        Application.platform = platform;
        StartOnMainPanel(ads: true);
        TextWriter console = Console.Out;
        StringWriter log = new StringWriter();
        Console.SetOut(log);
        try
        {
            Click("MainPanel/Top/GiftBtn");
        }
        finally
        {
            Console.SetOut(console);
        }
        Assert.Equal(coins, Game.coinNum);
        Assert.Equal(coins == 0, log.ToString().Contains("[Toast] 暂无视频"));
        Assert.True(PlayerPrefs.HasKey("FreeCoinTime"));
    }

    static void Redeem(string code)
    {
        Click("MainPanel/Bottom/RedeemBtn");
        Run("type MainPanel/RedeemPanel/Panel1/InputField " + code);
        Click("MainPanel/RedeemPanel/Panel1/SubmitBtn");
    }

    static void Refused(string code, string tip)
    {
        int coins = Game.coinNum;
        // The tip is cleared first so that a tip left by an earlier code cannot satisfy the check.
        Ui("MainPanel/RedeemPanel/Tip").GetComponent<Text>().text = "";
        Redeem(code);
        Assert.Equal(tip, TextOf("MainPanel/RedeemPanel/Tip"));
        Assert.Equal(coins, Game.coinNum);
    }

    // Each code group pays once within its range and is remembered under "REDEEM"; anything else gets a tip.
    [Fact]
    public void RedeemCodesPayOncePerGroup()
    {
        // Starting from 10 hints makes the 4 from a C code read as 14.
        PlayerPrefs.SetInt("HINT", 10);
        StartOnMainPanel();
        // Refused codes: empty, too short, a letter among the digits, an unknown prefix, and
        // numbers just outside a group's range, such as A at 030001 and C at 050001, while A at
        // 030000 and C at 000001 pass.
        Refused("", "兑换码不能为空");
        Refused("HELLO", "无效的兑换码");
        Refused("ANHXX03000A", "无效的兑换码");
        Refused("XNHXX000001", "无效的兑换码");
        Refused("ANHXX030001", "无效的兑换码");
        Refused("BNHXX000000", "无效的兑换码");
        Refused("CNHXX050001", "无效的兑换码");

        // An A code pays 500, a B code 300 (800 in all) and a C code 4 hints; once A is used,
        // another A code is refused.
        Redeem("ANHXX030000");
        Assert.Equal("500", TextOf("MainPanel/RedeemPanel/Panel2/CoinTxt"));
        Assert.False(Shown("MainPanel/RedeemPanel/Panel1"));
        Click("MainPanel/RedeemPanel/Panel2/SureBtn");
        Assert.False(Shown("MainPanel/RedeemPanel"));
        Assert.Equal("500", TextOf("MainPanel/Top/CoinTxt"));
        Refused("ANHXX000001", "无效的兑换码");
        Redeem("BNHXX500000");
        Assert.Equal(800, PlayerPrefs.GetInt("CoinNum"));
        Redeem("CNHXX000001");
        Assert.Equal("4", TextOf("MainPanel/RedeemPanel/Panel2/HintTxt"));
        Assert.Equal(14, PlayerPrefs.GetInt("HINT"));
        // REDEEM holds one "y" per group used, so all three groups give "yyy".
        Assert.Equal("yyy", PlayerPrefs.GetString("REDEEM"));

        Run("focus off");
        // After the restart the hint count is still 14, and further B and C codes are refused.
        Restart();
        Assert.Equal(14, Game.hintNum);
        Refused("BNHXX000001", "无效的兑换码");
        Refused("CNHXX000002", "无效的兑换码");
    }

    static string Day(int i)
    {
        // Child names pass through Host.Clean before they become part of the path.
        return "MainPanel/DailyPanel/BG/Day/" + Host.Clean(Ui("MainPanel/DailyPanel/BG/Day").transform.GetChild(i).name) + "/";
    }

    // Each new day opens the check-in on the next day, paid once by the day item or OK, even if closed at once; the streak wraps after seven.
    [Fact]
    public void DailyCheckInPaysTheNextDayOnceADay()
    {
        // The eighth payment is 50 again because the streak wraps after seven days.
        int[] pay = { 50, 80, 120, 180, 240, 300, 360, 50 };
        Application.platform = RuntimePlatform.Android;
        // Start without the main panel: the check-in opens on its own, and AdProbe records the
        // interstitial that follows the first claim.
        Start();
        AdProbe ads = TJ.DevKit.TJDK.GO.AddComponent<AdProbe>();
        int coins = 0;
        for (int d = 0; d < 8; d++)
        {
            Assert.True(Shown("MainPanel/DailyPanel"));
            for (int i = 0; i < 7; i++) Assert.Equal(i == d % 7, Ui(Day(i) + "selec").activeSelf);
            Assert.Equal(coins, Game.coinNum);
            // Even days claim through the day item and odd days through OK. Each claim is clicked
            // twice, plus the day item once more, before closing, and still pays once.
            string claim = d % 2 == 0 ? Day(d % 7) + "bg" : "MainPanel/DailyPanel/BG/OK";
            RunAtOnce("click " + claim);
            RunAtOnce("click " + claim);
            RunAtOnce("click " + Day(d % 7) + "bg");
            Click("MainPanel/DailyPanel/BG/BackBtn");
            Assert.Equal(coins + pay[d], Game.coinNum);
            Assert.True(Ui(Day(d % 7) + "mask").activeSelf);
            // DailyDayNum counts claimed days from 1 to 7 and wraps with the streak.
            Assert.Equal(d % 7 + 1, PlayerPrefs.GetInt("DailyDayNum"));
            Assert.Equal(Game.coinNum.ToString(), TextOf("MainPanel/Top/CoinTxt"));
            if (d == 0) Assert.Equal(new[] { TJAds.Type.normal }, ads.shown);
            // When reopened, clicking today's item, tomorrow's item and OK pays nothing more.
            Click("MainPanel/Bottom/DailyBtn");
            Click(Day(d % 7) + "bg");
            Click(Day((d + 1) % 7) + "bg");
            Run("click MainPanel/DailyPanel/BG/OK");
            Assert.Equal(coins + pay[d], Game.coinNum);
            coins += pay[d];

            // Changing the saved Day makes the next start count as a new day.
            PlayerPrefs.SetString("Day", "0");
            PlayerPrefs.Save();
            Restart();
        }
    }

    // The play-time rewards pay 50/100/150/230 once each, from 3/7/15/25 minutes, even if closed at once; the time shows as mm:ss.
    [Fact]
    public void PlayTimeRewardsPayOnceEach()
    {
        int[] minutes = { 3, 7, 15, 25 };
        int[] pay = { 50, 100, 150, 230 };
        StartOnMainPanel();
        Click("MainPanel/Bottom/DailyBtn");
        // 754 s shows as 12:34.
        TimeManager.Instance.gameTimer = 754f;
        Wait(0.1f);
        Assert.Equal("在线时间 : 12:34", TextOf("MainPanel/DailyPanel/BG/Text"));
        for (int i = 0; i < 4; i++)
        {
            string btn = "MainPanel/DailyPanel/BG/Time/" + minutes[i];
            int coins = Game.coinNum;
            // One second short of each threshold pays nothing. At the threshold, a double click
            // and an immediate close pay once and store "false" under DailyTimer plus the minutes.
            TimeManager.Instance.gameTimer = minutes[i] * 60 - 1;
            Click(btn);
            Assert.Equal(coins, Game.coinNum);
            TimeManager.Instance.gameTimer = minutes[i] * 60;
            RunAtOnce("click " + btn);
            RunAtOnce("click " + btn);
            Click("MainPanel/DailyPanel/BG/BackBtn");
            Click("MainPanel/Bottom/DailyBtn");
            Assert.Equal(coins + pay[i], Game.coinNum);
            Assert.Equal("false", PlayerPrefs.GetString("DailyTimer" + minutes[i]));
        }
        // 50 + 100 + 150 + 230 = 530.
        Assert.Equal(530, PlayerPrefs.GetInt("CoinNum"));
    }

    // Thirteen rows: chapter rows done once their last level is cleared (HIGHEST_LEVEL past it), star rows from "starAll", refreshed on each opening.
    [Fact]
    public void AchievementsShowProgress()
    {
        PlayerPrefs.SetInt("HIGHEST_LEVEL", 30);
        PlayerPrefs.SetInt("starAll", 45);
        // At level 30 only chapter 1 is done. Star rows cap at their target, so 45 stars show
        // 15/15 and 40/40, then 45/70 up to 45/600.
        string[] progress = { "1/1", "0/1", "0/1", "0/1", "0/1", "15/15", "40/40", "45/70", "45/100", "45/150", "45/200", "45/300", "45/600" };
        StartOnMainPanel();
        Click("MainPanel/Bottom/AchievementBtn");
        Transform rows = Ui("MainPanel/AchievementPanel/Rect/Content/ItemRect").transform;
        Assert.Equal(13, rows.childCount);
        for (int i = 0; i < 13; i++)
        {
            string row = "MainPanel/AchievementPanel/Rect/Content/ItemRect/" + Host.Clean(rows.GetChild(i).name) + "/";
            bool done = progress[i].Split('/')[0] == progress[i].Split('/')[1];
            Assert.Equal("成就" + (i + 1), TextOf(row + "nameText"));
            Assert.Equal(progress[i], TextOf(row + "sliderText"));
            Assert.Equal(done, Shown(row + "state/OK"));
            Assert.Equal(!done, Shown(row + "state/infoIma"));
            // Row 8's slider is 45/70, about 0.643.
            if (i == 7) Assert.Equal(45f / 70f, Ui(row + "Slider").GetComponent<Slider>().value, 3);
        }

        Click("MainPanel/AchievementPanel/Top/BackBtn");
        Assert.False(Shown("MainPanel/AchievementPanel"));
        // Raising the level and stars while the panel is closed shows every row done on the next
        // opening.
        LevelManager.HIGHEST_LEVEL = 151;
        PlayerPrefs.SetInt("starAll", 600);
        Click("MainPanel/Bottom/AchievementBtn");
        for (int i = 0; i < 13; i++) Assert.True(Shown("MainPanel/AchievementPanel/Rect/Content/ItemRect/" + Host.Clean(rows.GetChild(i).name) + "/state/OK"));
    }

    /// <summary>
    /// Always ready: it records each type it is asked to show and raises no event.
    /// </summary>
    public class AdProbe : TJAds.Api
    {
        public List<TJAds.Type> shown = new List<TJAds.Type>();

        public override bool ADReady(TJAds.Param param, TJAds.Type type) { return true; }

        public override void ShowAD(TJAds.Param param, TJAds.Type type) { shown.Add(type); }
    }
}
