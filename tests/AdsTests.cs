/*
 * Drives the ad layer through fake providers added to the shared kit object. Each FakeAd writes
 * every show or removal request to one static log. The tests compare that log, or the callbacks a
 * TJAds.Param received, with the expected order. Provider sets the platform to Android before
 * adding a fake, and the reward test switches to Linux to check the path where no provider is
 * asked.
 */
using System.Collections.Generic;
using System.IO;
using TJ.DevKit;
using UnityEngine;
using Xunit;
using EventType = TJ.DevKit.EventType;

public class AdsTests : SceneTest
{
    /// <summary>
    /// Scriptable provider: ready lists the types it reports as ready, counter is what AdsCounter
    /// returns, and fill decides whether a show raises the reward events or only the no-ad event.
    /// </summary>
    public class FakeAd : TJAds.Api
    {
        /// <summary>
        /// Static, so all fakes and all tests share one log; the constructor empties it before each
        /// test.
        /// </summary>
        public static List<string> Log = new List<string>();
        public string id = "A";
        public List<TJAds.Type> ready = new List<TJAds.Type>();
        public float counter = 1;
        public bool fill = true;

        public override float AdsCounter(TJAds.Type type) { return counter; }

        public override bool ADReady(TJAds.Param param, TJAds.Type type) { return ready.Contains(type); }

        public override void ShowAD(TJAds.Param param, TJAds.Type type)
        {
            // Banners also log their place, giving entries such as "A banner BOTTOM" or "A banner
            // 0".
            Log.Add(id + " " + type + (type == TJAds.Type.banner ? " " + param.place : ""));
            // An unfilled show still logs the attempt, then raises the no-ad event and returns
            // before the impression and reward events.
            if (!fill) { param.cbi.Run(EventType.没有广告); return; }
            param.cbi.Run(EventType.曝光);
            param.cbi.Run(EventType.发放奖励);
        }

        public override void RemoveAD(TJAds.Param param, TJAds.Type type) { Log.Add(id + " remove " + type); }
    }

    static FakeAd Provider(string id, params TJAds.Type[] types)
    {
        Application.platform = RuntimePlatform.Android;
        FakeAd ad = TJDK.GO.AddComponent<FakeAd>();
        ad.id = id;
        ad.ready.AddRange(types);
        return ad;
    }

    public AdsTests()
    {
        FakeAd.Log.Clear();
    }

    // Guards the banner two seconds after a level opens, the interstitial on every second replay and the banner removed at home.
    [Fact]
    public void PlayingShowsBannerAndEverySecondReplayAnInterstitial()
    {
        TJCfg.adOpen = true;
        StartOnMainPanel(true);
        Provider("A", TJAds.Type.banner, TJAds.Type.normal);
        Click("MainPanel/PlayBtn");
        // The banner is not requested at the click, only after the wait.
        Assert.Empty(FakeAd.Log);
        Wait(0.6f);
        Assert.Equal(new[] { "A banner BOTTOM" }, FakeAd.Log);
        Click("PlayPanel/Top/ReplayBtn");
        // The first replay adds no interstitial, and of the next two only one does, so the log
        // holds a single "A normal" before the home button removes the banner.
        Assert.Single(FakeAd.Log);
        Click("PlayPanel/Top/ReplayBtn");
        Click("PlayPanel/Top/ReplayBtn");
        Click("PlayPanel/Top/PauseBtn");
        Click("PlayPanel/PausePanel/Panel/HomeBtn");
        Assert.Equal(new[] { "A banner BOTTOM", "A normal", "A remove banner" }, FakeAd.Log);
    }

    // Guards the ratio to counter step (clamped), the default ratio and the module states.
    [Fact]
    public void RatiosAndModuleStates()
    {
        // Expected steps: 0.5 gives 1, 0.75 gives 3, a negative ratio gives 0 and a ratio above 1
        // gives -1.
        Assert.Equal(1f, TJAds.Ratio2Counter(0.5f), 3);
        Assert.Equal(3f, TJAds.Ratio2Counter(0.75f), 3);
        Assert.Equal(0f, TJAds.Ratio2Counter(-2f), 3);
        Assert.Equal(-1f, TJAds.Ratio2Counter(1.5f), 3);
        Assert.Equal(1f, TJAds.CfgRatio2Counter(TJAds.Type.normal), 3);
        // A stored ratio of 3 reads back clamped to 1, and the config step then equals the step
        // for 1.5, which is -1.
        TJCfg.SetAdsRatio("normal", 3f);
        Assert.Equal(1f, TJCfg.GetAdsRatio("normal"));
        Assert.Equal(-1f, TJAds.CfgRatio2Counter(TJAds.Type.normal), 3);

        Assert.True(TJCfg.GetModuleState(TJCfg.ModuleType.hutui));
        // Only "off" switches a module off; "no" leaves gdt on.
        TJCfg.SetModuleState("hutui", "off");
        TJCfg.SetModuleState("gdt", "no");
        Assert.False(TJCfg.GetModuleState(TJCfg.ModuleType.hutui));
        Assert.True(TJCfg.GetModuleState(TJCfg.ModuleType.gdt));
    }

    // Guards the choice of the provider with the lowest count, raised by each impression only.
    [Fact]
    public void LowestCountProviderShowsAndImpressionsRaiseIt()
    {
        FakeAd a = Provider("A", TJAds.Type.normal);
        a.counter = 2;
        Provider("B", TJAds.Type.normal);
        // With A's counter at 2 and B's at 1, these four calls log A, B, B, A. The expected log
        // has eight entries for seven calls, so one call reaches two providers.
        for (int i = 0; i < 4; i++) TJAds.ShowNormal();
        FakeAd c = Provider("C", TJAds.Type.normal);
        c.counter = 5;
        TJAds.ShowNormal();
        c.counter = 0;
        c.fill = false;
        TJAds.ShowNormal();
        c.counter = -1;
        c.fill = true;
        TJAds.ShowNormal();
        Assert.Equal(new[] { "A normal", "B normal", "B normal", "A normal", "C normal", "C normal", "B normal", "B normal" }, FakeAd.Log);
    }

    // Guards the reward fallback reward1 -> reward2 -> reward3 -> no ad, and the grant at once off the device.
    [Fact]
    public void RewardFallsBackThenGivesNoAd()
    {
        // A offers only reward1 and never fills, and C offers only reward3, so the show tries A
        // and then C, which grants.
        Provider("A", TJAds.Type.reward1).fill = false;
        FakeAd c = Provider("C", TJAds.Type.reward3);
        List<string> got = new List<string>();
        TJAds.Param param = new TJAds.Param { extraAd = false };
        param.cbi.Add(EventType.发放奖励, () => got.Add("granted"));
        param.cbi.Add(EventType.没有广告, () => got.Add("no ad"));
        TJAds.ShowReward(param);
        Assert.Equal(new[] { "A reward1", "C reward3" }, FakeAd.Log);
        Assert.Equal(new[] { "granted" }, got);

        // With C unfilled too, every reward type fails and the no-ad callback runs.
        c.fill = false;
        param = new TJAds.Param { extraAd = false };
        param.cbi.Add(EventType.没有广告, () => got.Add("no ad"));
        TJAds.ShowReward(param);
        Assert.Equal(new[] { "granted", "no ad" }, got);

        FakeAd.Log.Clear();
        // Off the device no provider is asked, yet the reward callback still runs; got[2] follows
        // "granted" and "no ad".
        Application.platform = RuntimePlatform.LinuxPlayer;
        param = new TJAds.Param();
        param.cbi.Add(EventType.发放奖励, () => got.Add("granted"));
        TJAds.ShowReward(param);
        TJAds.ShowNormal();
        Assert.Empty(FakeAd.Log);
        Assert.Equal("granted", got[2]);
    }

    // Guards freeAd off stopping banners and interstitials but not rewards, and the banner replaced and removed once.
    [Fact]
    public void FreeAdOffAndBannerReplacement()
    {
        Provider("A", TJAds.Type.banner, TJAds.Type.normal, TJAds.Type.reward1);
        TJAds.ShowBanner();
        // The second ShowBanner removes the first banner before showing again, and the second
        // RemoveBanner logs nothing.
        TJAds.ShowBanner();
        TJAds.RemoveBanner();
        TJAds.RemoveBanner();
        Assert.Equal(new[] { "A banner 0", "A remove banner", "A banner 0", "A remove banner" }, FakeAd.Log);

        FakeAd.Log.Clear();
        // With freeAd false only the reward still reaches the provider.
        TJAds.freeAd = false;
        TJAds.ShowBanner();
        TJAds.ShowNormal();
        TJAds.ShowReward(new TJAds.Param { extraAd = false });
        Assert.Equal(new[] { "A reward1" }, FakeAd.Log);
    }

    // Guards the wake-up actions and the WaitForData queue with and without a config provider.
    [Fact]
    public void WakeUpActionsAndWaitForData()
    {
        List<string> ran = new List<string>();
        TJAds.RegisterWakeUpAction(() => ran.Add("w1"));
        TJAds.RegisterWakeUpAction(() => ran.Add("w2"));
        // Wake-up actions run in registration order, and without a TJCfg.Api, WaitForData runs its
        // action at once.
        TJAds.OnWakeUp();
        TJCfg.WaitForData(() => ran.Add("d1"));
        Assert.Equal(new[] { "w1", "w2", "d1" }, ran);

        TJDK.GO.AddComponent<TJCfg.Api>();
        // With a config provider but config false, nothing runs: the count stays 3.
        TJCfg.WaitForData(() => { throw new System.Exception("x"); });
        TJCfg.WaitForData(() => ran.Add("d2"));
        TJCfg.WaitForData(null);
        Assert.Equal(3, ran.Count);
        // Once config is true, d2 and d3 both run even though the queued action before them
        // throws.
        TJCfg.config = true;
        TJCfg.WaitForData(() => ran.Add("d3"));
        TJCfg.WaitForData(null);
        Assert.Equal(new[] { "w1", "w2", "d1", "d2", "d3" }, ran);
    }

    // Guards the analytics events and the cross-promotion icon kept hidden without icon data.
    [Fact]
    public void AnalyticsEventsAndHiddenCrossPromotion()
    {
        // Console output is captured to read the analytics lines and restored in finally, so a
        // throwing call cannot leave it redirected.
        TextWriter stdout = System.Console.Out;
        StringWriter log = new StringWriter();
        System.Console.SetOut(log);
        try
        {
            AdsManager.Event("home_online");
            AdsManager.Event("shop", "item", "ball");
            AdsManager.LevelStart("level.3");
            AdsManager.LevelFinish("level.3");
            AdsManager.LevelFail("level.4");
        }
        finally
        {
            System.Console.SetOut(stdout);
        }
        // The newline shows that an event without parameters gets no suffix; a pair prints as
        // {key=value}.
        Assert.Contains("[TJGsa] Event home_online" + System.Environment.NewLine, log.ToString());
        Assert.Contains("[TJGsa] Event shop {item=ball}", log.ToString());
        Assert.Contains("[TJGsa] LevelStart level.3", log.ToString());
        Assert.Contains("[TJGsa] LevelFinish level.3", log.ToString());
        Assert.Contains("[TJGsa] LevelFail level.4", log.ToString());

        TJCfg.adOpen = true;
        StartOnMainPanel(true);
        // Without icon data the icon starts hidden, and ActiveHuTui with ads off hides it again
        // after it was forced on.
        Assert.False(Ui("HuTui/Icon").activeSelf);
        Ui("HuTui/Icon").SetActive(true);
        TJCfg.adOpen = false;
        Game.adsMng.ActiveHuTui();
        Assert.False(Ui("HuTui/Icon").activeSelf);
    }
}
