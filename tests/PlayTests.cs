using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PlayTests : SceneTest
{
    const string P = "PlayPanel/", S = "PassPanel/";

    // Plays the current level, then closes the overlays that the blank panel shows at first.
    void Play(bool ads = false)
    {
        TJCfg.adOpen = ads;
        StartOnMainPanel(ads);
        Click("MainPanel/PlayBtn");
        Click(P + "PausePanel/Panel/CloseBtn");
        Click(P + "CommentPanel/Panel/CloseBtn");
    }

    static Level Lv { get { return Levels.currentLevelObj.GetComponent<Level>(); } }

    static void Pass()
    {
        Assert.DoesNotContain("error", Run("hit Level (" + Levels.CurrentLevel + ")/Ball Target"));
        Wait(1f);
    }

    static int Coins { get { return PlayerPrefs.GetInt("CoinNum"); } }

    [Fact] // Play loads the current level behind the sprite mask; level, coins and ink show; a drawn line spends ink and drops the ball; no ink, no line.
    public void PlayShowsLevelAndInk()
    {
        PlayerPrefs.SetInt("CoinNum", 30);
        StartOnMainPanel();
        Click("MainPanel/PlayBtn");
        Assert.True(Shown("PlayPanel") && !Shown("MainPanel"));
        Assert.Equal("Level (1)(Clone)", Levels.currentLevelObj.name);
        Assert.Equal(4f, Game.spriteMask.transform.localScale.x, 2);
        Assert.False(Game.spriteMask.activeSelf);
        Assert.Equal("关卡\n1", TextOf(P + "LevelNumTxt"));
        Assert.Equal("30", TextOf(P + "Top/CoinTxt"));
        Assert.Equal("100%", TextOf(P + "Top/InkImg/InkTxt"));
        Assert.False(Shown(P + "Top/DrawTimes"));
        Run("pointer ui");
        Run("drag 300 900 700 1100");
        Assert.Empty(Lv.lineRigidList);
        Run("pointer scene");
        Run("drag 300 900 700 1100");
        Assert.Equal("76%", TextOf(P + "Top/InkImg/InkTxt"));
        Assert.Equal(0.767f, Ui(P + "Top/InkImg").GetComponent<Image>().fillAmount, 3);
        Assert.Single(Lv.lineRigidList);
        Assert.False(Lv.ball.isKinematic);
        Run("drag 0 0 1080 1920");
        Assert.Equal("0%", TextOf(P + "Top/InkImg/InkTxt"));
        Run("drag 300 900 700 1100");
        Assert.Equal(2, Lv.lineRigidList.Count);
    }

    [Fact] // A draw-limit level shows its count and dialog instead of the ink bar; each line takes one; a press at none shows the out-of-draws tip for a second.
    public void DrawLimitLevel()
    {
        PlayerPrefs.SetInt("CurrentLevel", 2);
        Play();
        Click(P + "DrawTipsPanel/Panel/CloseBtn");
        Assert.False(Shown(P + "DrawTipsPanel"));
        Click(P + "SkipBtn");
        Assert.True(Shown(P + "DrawTipsPanel") && Shown(P + "Top/DrawTimes"));
        Assert.False(Shown(P + "Top/InkImg"));
        Assert.Equal("x 3", TextOf(P + "Top/DrawTimes/Times"));
        for (int i = 0; i < 3; i++) Run("drag 300 900 700 1100");
        Assert.Equal("x 0", TextOf(P + "Top/DrawTimes/Times"));
        Assert.Equal("100%", TextOf(P + "Top/InkImg/InkTxt"));
        Input.PressMouse(0);
        Wait(0.9f);
        Assert.True(Shown(P + "DrawLimitTips"));
        Wait(0.2f);
        Assert.False(Shown(P + "DrawLimitTips"));
        Input.ReleaseMouse(0);
        Wait(0.1f);
        Assert.Equal(3, Lv.lineRigidList.Count);
        Click(P + "DrawTipsPanel/Panel/PlayBtn");
        Assert.False(Shown(P + "DrawTipsPanel"));
        Click(P + "SkipBtn");
        Assert.True(Shown(P + "Top/InkImg"));
        Assert.False(Shown(P + "Top/DrawTimes"));
    }

    [Theory] // Stored hints go first and are saved, not for a hint already shown; the video badge shows at none left only while ads may show; a shown hint comes back after a replay with the skip button.
    [InlineData(true)]
    [InlineData(false)]
    public void StoredHints(bool ads)
    {
        PlayerPrefs.SetInt("HINT", 2);
        Play(ads);
        GameObject badge = Ui(P + "Top/HintBtn/Img/videoImg");
        Click(P + "Top/HintBtn");
        Assert.Equal(1, PlayerPrefs.GetInt("HINT"));
        Assert.True(Levels.currentLevelHintLines[0].activeSelf);
        Assert.False(badge.activeSelf);
        Click(P + "Top/HintBtn");
        Assert.Equal(1, PlayerPrefs.GetInt("HINT"));
        Click(P + "SkipBtn");
        Click(P + "Top/HintBtn");
        Assert.Equal(0, PlayerPrefs.GetInt("HINT"));
        Assert.Equal(ads, badge.activeSelf);
        Click(P + "Top/ReplayBtn");
        Wait(1f);
        Assert.True(Levels.currentLevelHintLines[0].activeSelf);
        Assert.Equal(-133f, Ui(P + "SkipBtn").GetComponent<RectTransform>().anchoredPosition.x, 1);
    }

    [Theory] // Without stored hints: free with ads off; with ads on only when the rewarded video is granted.
    [InlineData(false, false, true)]
    [InlineData(true, false, true)]
    [InlineData(true, true, false)]
    public void HintWithoutStock(bool ads, bool noVideo, bool shown)
    {
        Play(ads);
        if (noVideo) Application.platform = RuntimePlatform.Android;
        Click(P + "Top/HintBtn");
        Assert.Equal(shown, Levels.currentLevelHintLines[0].activeSelf);
        Assert.False(PlayerPrefs.HasKey("HINT"));
    }

    [Fact] // A replay reloads the level with full ink and starts the hint nudge at once.
    public void ReplayNudges()
    {
        Play();
        GameObject old = Levels.currentLevelObj, hand = Ui(P + "Top/HintHand");
        Lv.UsedInk(50f);
        Click(P + "Top/ReplayBtn");
        Wait(0.5f);
        Assert.True(old == null && Levels.currentLevelObj != null);
        Assert.Equal("100%", TextOf(P + "Top/InkImg/InkTxt"));
        Assert.True(Ui(P + "Top/HintBtn").GetComponent<Animation>().isPlaying);
        Assert.False(hand.activeSelf);
        Wait(3f);
        Assert.True(hand.activeSelf);
    }

    [Fact] // After 10 s without a retry the hint button plays, then the hand shows for a while.
    public void IdleNudges()
    {
        Play(); // the panel has been up for 5.5 s
        Animation anim = Ui(P + "Top/HintBtn").GetComponent<Animation>();
        Wait(4f);
        Assert.False(anim.isPlaying);
        Wait(3f);
        Assert.True(anim.isPlaying);
        Assert.False(Shown(P + "Top/HintHand"));
        Wait(3f);
        Assert.True(Shown(P + "Top/HintHand"));
        Wait(8f);
        Assert.False(Shown(P + "Top/HintHand"));
    }

    [Fact] // Skip loads and saves the next level, which Play from home starts too; on the last level skip opens the chapter panel.
    public void SkipLoadsNextLevel()
    {
        PlayerPrefs.SetInt("CurrentLevel", 11);
        Play();
        Click(P + "SkipBtn");
        Assert.Equal("Level (12)(Clone)", Levels.currentLevelObj.name);
        Assert.Equal("关卡\n12", TextOf(P + "LevelNumTxt"));
        Assert.Equal(12, PlayerPrefs.GetInt("CurrentLevel"));
        Click(P + "Top/PauseBtn");
        Click(P + "PausePanel/Panel/HomeBtn");
        Click("MainPanel/PlayBtn");
        Assert.Equal("Level (12)(Clone)", Levels.currentLevelObj.name);
        Click(P + "SkipBtn");
        Assert.True(Shown("ChapterPanel") && !Shown("PlayPanel"));
        Assert.Equal(12, PlayerPrefs.GetInt("CurrentLevel"));
    }

    [Theory] // Pause: resume keeps the level, replay reloads it, levels and home leave and destroy it.
    [InlineData("ContinueBtn", "PlayPanel")]
    [InlineData("ReplayBtn", "PlayPanel")]
    [InlineData("LevelsBtn", "LevelsPanel")]
    [InlineData("HomeBtn", "MainPanel")]
    public void Pause(string btn, string panel)
    {
        Play();
        GameObject level = Levels.currentLevelObj;
        Click(P + "Top/PauseBtn");
        Assert.True(Shown(P + "PausePanel"));
        Click(P + "PausePanel/Panel/" + btn);
        Assert.False(Shown(P + "PausePanel"));
        Assert.True(Shown(panel));
        Assert.Equal(btn == "ContinueBtn", level != null);
        Assert.Equal(panel == "PlayPanel", Shown("PlayPanel") && Levels.currentLevelObj != null);
    }

    [Fact] // The shop hides the level; back from the shop shows it again.
    public void ShopAndBack()
    {
        Play();
        Click(P + "Top/SkinBtn");
        Assert.True(Shown("ShopPanel") && !Shown("PlayPanel"));
        Assert.False(Levels.currentLevelObj.activeSelf);
        Click("ShopPanel/Top/BackBtn");
        Assert.True(Shown("PlayPanel") && !Shown("ShopPanel"));
        Assert.True(Levels.currentLevelObj.activeSelf);
    }

    [Theory] // With ads on every third game shows the comment panel; rating pays 500 coins once and ends the prompts.
    [InlineData(true)]
    [InlineData(false)]
    public void CommentPanel(bool ads)
    {
        Play(ads);
        GameObject panel = Ui(P + "CommentPanel");
        Click(P + "Top/ReplayBtn");
        Assert.False(panel.activeSelf);
        Click(P + "Top/ReplayBtn");
        Assert.Equal(ads, panel.activeSelf);
        if (!ads) return;
        Click(P + "CommentPanel/Panel/CommentBtn");
        Assert.False(panel.activeSelf);
        Assert.Equal("500", TextOf(P + "Top/CoinTxt"));
        Assert.Equal(500, Coins);
        Assert.Equal(1, PlayerPrefs.GetInt("Comment"));
        for (int i = 0; i < 3; i++) Click(P + "Top/ReplayBtn");
        Assert.False(panel.activeSelf);
        Assert.Equal("500", TextOf(P + "Top/CoinTxt"));
    }

    [Fact] // The ball on the target opens PassPanel: three stars, 24 coins paid and saved, stars saved, level 2 unlocked.
    public void BallOnTargetPasses()
    {
        Play();
        GameObject level = Levels.currentLevelObj;
        Lv.UsedInk(20f);
        Pass();
        Assert.True(Shown("PassPanel") && !Shown("PlayPanel"));
        Assert.True(level == null);
        Assert.Equal("关卡 1", TextOf(S + "Bg/levelTxt"));
        for (int k = 1; k <= 3; k++) Assert.True(Shown(S + "Bg/Star" + k + "/on"));
        Assert.Equal("24", TextOf(S + "Bg/CoinTxt"));
        Assert.Equal("24", TextOf(S + "Top/CoinTxt"));
        Assert.Equal(24, Coins);
        Assert.Equal("3,0,0,0,0,0,0,0,0,0", PlayerPrefs.GetString("Chapter1"));
        Assert.Equal(3, PlayerPrefs.GetInt("starAll"));
        Assert.Equal(2, PlayerPrefs.GetInt("HIGHEST_LEVEL"));
        Assert.True(Shown(S + "Bg/NextBtn"));
    }

    [Fact] // Back as soon as the pass panel takes input still pays, shows and saves the coins.
    public void BackAtOncePays()
    {
        Play();
        RunAtOnce("hit Level (1)/Ball Target");
        Wait(1f);
        Click(S + "Top/BackBtn");
        Assert.Equal(24, Coins);
        Assert.Equal("24", TextOf("LevelsPanel/Top/CoinTxt"));
    }

    [Theory] // Stars from the ink left (<=35 one, <=65 two, else three); a first clear pays 10/15/24, doubled in double-reward time.
    [InlineData(65f, 1, false, 10)]
    [InlineData(35f, 2, true, 30)]
    [InlineData(34f, 3, false, 24)]
    [InlineData(0f, 3, true, 48)]
    public void StarsAndPay(float used, int stars, bool dbl, int coins)
    {
        Play();
        if (dbl) Game.DoubleRewardTimeCtrl();
        Lv.UsedInk(used);
        Pass();
        for (int k = 1; k <= 3; k++) Assert.Equal(k <= stars, Shown(S + "Bg/Star" + k + "/on"));
        Assert.Equal(dbl, Ui(S + "Bg/CoinTxt/RewardImg").GetComponent<Image>().enabled);
        Assert.Equal(coins.ToString(), TextOf(S + "Bg/CoinTxt"));
        Assert.Equal(coins, Coins);
        Assert.Equal(stars, PlayerPrefs.GetInt("starAll"));
    }

    [Fact] // A cleared level pays 5 only for more stars than before, nothing for the same; progress stays.
    public void ReplayPaysImprovementOnly()
    {
        PlayerPrefs.SetInt("HIGHEST_LEVEL", 3);
        PlayerPrefs.SetString("Chapter1", "1,0,0,0,0,0,0,0,0,0");
        PlayerPrefs.SetInt("starAll", 1);
        Play();
        Pass();
        Assert.Equal("5", TextOf(S + "Bg/CoinTxt"));
        Assert.Equal(5, Coins);
        Assert.Equal("3,0,0,0,0,0,0,0,0,0", PlayerPrefs.GetString("Chapter1"));
        Assert.Equal(3, PlayerPrefs.GetInt("starAll"));
        Assert.Equal(3, PlayerPrefs.GetInt("HIGHEST_LEVEL"));
        Click(S + "Top/ReplayBtn");
        Pass();
        Assert.False(Shown(S + "Bg/CoinTxt"));
        Assert.Equal(5, Coins);
        Assert.Equal(3, PlayerPrefs.GetInt("starAll"));
    }

    [Fact] // Star achievements pay once each and at most one per pass (the lowest unclaimed).
    public void StarAchievements()
    {
        PlayerPrefs.SetInt("starAll", 39);
        Play();
        Lv.UsedInk(70f);
        Pass();
        Assert.Equal(310, Coins);
        Assert.True(PlayerPrefs.HasKey("starAch15") && !PlayerPrefs.HasKey("starAch40"));
        Click(S + "Bg/NextBtn");
        Lv.UsedInk(70f);
        Pass();
        Assert.Equal(820, Coins);
        Assert.True(PlayerPrefs.HasKey("starAch40"));
        Click(S + "Bg/NextBtn");
        Pass();
        Assert.Equal(844, Coins);
        Assert.Equal(44, PlayerPrefs.GetInt("starAll"));
        Assert.False(PlayerPrefs.HasKey("starAch70"));
    }

    [Fact] // Clearing level 10 unlocks ball 3 and ink 1 once; the shop shows them as owned.
    public void Level10UnlocksSkins()
    {
        const string B = "ShopPanel/Rect/Content/BallRect/Rect/BallImg (3)/Btn/";
        PlayerPrefs.SetInt("CurrentLevel", 10);
        PlayerPrefs.SetInt("HIGHEST_LEVEL", 10);
        Play();
        Pass();
        Assert.Equal(1, PlayerPrefs.GetInt("BallOwned3"));
        Assert.Equal(1, PlayerPrefs.GetInt("InkOwned1"));
        Click(S + "Top/BackBtn");
        Click("LevelsPanel/Top/BackBtn");
        Click("MainPanel/Bottom/SkinBtn");
        Assert.True(Shown(B + "SelectedImg") && !Shown(B + "CoinImg"));
        Assert.True(Shown("ShopPanel/Rect/Content/InkRect/Rect/InkImg (1)/Btn/SelectedImg"));
        PlayerPrefs.DeleteKey("InkOwned1");
        Click("ShopPanel/Top/BackBtn");
        Click("MainPanel/PlayBtn");
        Pass();
        Assert.False(PlayerPrefs.HasKey("InkOwned1"));
    }

    [Theory] // Next loads the following level, replay the same one, back opens the levels panel; next after the last level opens the chapters.
    [InlineData(1, "Bg/NextBtn", "PlayPanel", 2)]
    [InlineData(1, "Top/ReplayBtn", "PlayPanel", 1)]
    [InlineData(1, "Top/BackBtn", "LevelsPanel", 0)]
    [InlineData(12, "Bg/NextBtn", "ChapterPanel", 0)]
    public void PassButtons(int level, string btn, string panel, int next)
    {
        PlayerPrefs.SetInt("CurrentLevel", level == 12 ? 11 : level);
        Play();
        if (level == 12) Click(P + "SkipBtn");
        Pass();
        Click(S + btn);
        Assert.True(Shown(panel) && !Shown("PassPanel"));
        if (next == 0) return;
        Assert.Equal("Level (" + next + ")(Clone)", Levels.currentLevelObj.name);
        Assert.Equal("关卡\n" + next, TextOf(P + "LevelNumTxt"));
        Assert.Equal(next, PlayerPrefs.GetInt("CurrentLevel"));
    }

    [Theory] // With ads on the video card opens the luck panel (types 0, 1) or pays 240 coins (type 2); with ads off no card.
    [InlineData(true, 0, true, 24)]
    [InlineData(true, 2, false, 264)]
    [InlineData(false, 2, false, 24)]
    public void VideoCard(bool ads, int type, bool luck, int coins)
    {
        Play(ads);
        Game.passPanel.isReward = true;
        Game.passPanel.RewardType = type;
        Game.passPanel.luckPanel.gameObject.SetActive(false); // hidden in the real prefab
        Pass();
        Assert.Equal(ads, Shown(S + "Bg/VideoBtn"));
        if (!ads) return;
        Assert.Equal(type == 2, Shown(S + "Bg/VideoBtn/CoinImg"));
        Click(S + "Bg/VideoBtn");
        Assert.False(Shown(S + "Bg/VideoBtn"));
        Assert.Equal(luck, Shown(S + "LuckPanel"));
        Assert.Equal(coins, Coins);
        Assert.Equal(coins.ToString(), TextOf(S + "Top/CoinTxt"));
    }
}
