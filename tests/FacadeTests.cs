using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class FacadeTests : SceneTest
{
    static AudioManager Audio { get { return Game.audioMng; } }

    // Guards the music playing from the start, the button sound on the effect source, other effects on their own source and the music switch.
    [Fact]
    public void SoundsPlayOnTheirOwnSources()
    {
        StartOnMainPanel();
        Click("MainPanel/Bottom/SettingBtn");
        Assert.Equal("AudioClip/Button", Audio.normalAudio.clip.name);
        Assert.True(Audio.normalAudio.isPlaying);
        Game.PlayOthAudioByName(AudioManager.clip_star);
        Assert.Equal("AudioClip/Star", Audio.otherAudio.clip.name);
        Assert.Equal("AudioClip/Button", Audio.normalAudio.clip.name);
        Assert.True(Audio.bgAudio.isPlaying);
        Game.StopBGM();
        Assert.False(Audio.bgAudio.isPlaying);
        Game.PlayBGM();
        Assert.True(Audio.bgAudio.isPlaying);
    }

    // Guards repeat sounds: each on its own object, destroyed after the one-second clip.
    [Fact]
    public void RepeatSoundsOverlapAndAreRemoved()
    {
        StartOnMainPanel();
        Game.PlayRepeatAudioByName(AudioManager.clip_singlecoin);
        Wait(0.5f);
        Game.PlayRepeatAudioByName(AudioManager.clip_singlecoin);
        AudioSource first = GameObject.Find("REPEATAUDIO").GetComponent<AudioSource>();
        Assert.True(first.isPlaying);
        Assert.Equal("AudioClip/SingleCoin", first.clip.name);
        Wait(0.6f);
        Assert.True(first == null);
        AudioSource second = GameObject.Find("REPEATAUDIO").GetComponent<AudioSource>();
        Assert.True(second.isPlaying);
        Wait(0.5f);
        Assert.True(GameObject.Find("REPEATAUDIO") == null);
    }

    // Guards double reward lasting 30 minutes and GetCoin saving the coins.
    [Fact]
    public void DoubleRewardEndsAfterHalfAnHourAndCoinsAreSaved()
    {
        StartOnMainPanel();
        Game.DoubleRewardTimeCtrl();
        Wait(1f);
        Assert.True(Game.passPanel.isRewardDouble);
        FieldInfo end = typeof(GameFacade).GetField("EndDoubleRewardTime", BindingFlags.NonPublic | BindingFlags.Instance);
        Assert.InRange(((DateTime)end.GetValue(Game) - DateTime.Now).TotalMinutes, 29.9, 30.1);
        end.SetValue(Game, DateTime.Now.AddSeconds(-1));
        Wait(0.1f);
        Assert.False(Game.passPanel.isRewardDouble);

        Game.GetCoin(25);
        Assert.Equal(25, Game.coinNum);
        Restart();
        Assert.Equal("25", TextOf("MainPanel/Top/CoinTxt"));
    }

    // Guards the panel swap behind the fades, the home flag clearing the stack and the input block while fading.
    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void DarkenSwapsPanels(bool home)
    {
        StartOnMainPanel();
        Click("MainPanel/PlayBtn");
        Click("PlayPanel/Top/SkinBtn");
        Game.ScreenDarken(UIPanelType.MainPanel, home);
        Wait(0.3f);
        Assert.True(Game.screenButtonMask.enabled);
        Assert.True(Shown("ShopPanel"));
        Wait(0.8f);
        Assert.False(Game.screenButtonMask.enabled);
        Assert.Equal(0f, Game.screenMask.color.a, 2);
        Assert.True(Shown("MainPanel"));
        Assert.False(Shown("ShopPanel"));
        Assert.Equal(home ? 1 : 2, UIManager.Instance.panelStack.Count);
        Assert.Same(Game.mainPanel, UIManager.Instance.panelStack.Peek());

        Game.SpriteDarken(UIPanelType.ChallengePanel);
        Wait(0.7f);
        Assert.True(Game.spriteMask.activeSelf);
        Assert.True(Shown("ChallengePanel"));
        Assert.False(Shown("MainPanel"));
        Wait(0.5f);
        Assert.False(Game.spriteMask.activeSelf);
        Assert.False(Game.screenButtonMask.enabled);
        Assert.Equal(home ? 1 : 2, UIManager.Instance.panelStack.Count);
    }

    // Guards CameraAnim jumping to the start and moving to the end in the given time.
    [Fact]
    public void CameraAnimMovesTheCamera()
    {
        StartOnMainPanel();
        Game.CameraAnim(new Vector2(0f, 4f), new Vector2(1f, -2f), 1f);
        Assert.Equal(4f, Game.mainCamera.transform.position.y);
        Wait(0.5f);
        Assert.InRange(Game.mainCamera.transform.position.y, -1.9f, 3.9f);
        Wait(0.6f);
        Assert.Equal(1f, Game.mainCamera.transform.position.x, 3);
        Assert.Equal(-2f, Game.mainCamera.transform.position.y, 3);
    }

    // Guards RedeemGift: coins counted and saved, or the hint count replaced and saved.
    [Fact]
    public void RedeemGiftGivesCoinsOrHints()
    {
        StartOnMainPanel();
        Game.RedeemGift(Reward.coin, 500);
        Assert.True(Shown("MainPanel/RedeemPanel/Panel2"));
        Assert.Equal("500", TextOf("MainPanel/RedeemPanel/Panel2/CoinTxt"));
        Wait(1f);
        Assert.Equal(500, PlayerPrefs.GetInt("CoinNum"));
        Assert.Equal("500", TextOf("MainPanel/Top/CoinTxt"));
        Game.RedeemGift(Reward.Ticket, 4);
        Assert.False(Shown("MainPanel/RedeemPanel/Panel2/CoinTxt"));
        Assert.Equal("4", TextOf("MainPanel/RedeemPanel/Panel2/HintTxt"));
        Assert.Equal(4, PlayerPrefs.GetInt("HINT"));
        Assert.Equal(4, Game.hintNum);
    }

    // Guards the game events keeping their type and payloads, with defaults when left out.
    [Fact]
    public void GameEventsKeepTypeAndData()
    {
        GameEvent<int> one = new GameEvent<int>("one", 7);
        GameEvent<ChallengeItem, Part> two = new GameEvent<ChallengeItem, Part>("two", null, Part.body);
        Assert.Equal("one", one.type);
        Assert.Equal(7, one.data);
        Assert.Equal(0, new GameEvent<int>("x").data);
        Assert.Equal("two", two.type);
        Assert.Null(two.first);
        Assert.Equal(Part.body, two.second);
        Assert.Equal(Part.head, new GameEvent<string, Part>("y", "s").second);
        Assert.Equal("s", new GameEvent<string, Part>("y", "s").first);
        Assert.Equal("base", new GameEvent("base").type);
    }
}
