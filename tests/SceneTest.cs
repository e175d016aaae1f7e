using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Base of the tests: the engine stand-in is one scene, so each test starts from an empty engine,
/// its own PlayerPrefs file and the process-wide statics of a fresh start, then builds the main
/// scene with the example's code.
/// </summary>
public abstract class SceneTest : IDisposable
{
    protected readonly string prefsPath;

    protected SceneTest()
    {
        Engine.Reset();
        prefsPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"), "PlayerPrefs.txt");
        PlayerPrefs.FilePath = prefsPath;
        TJCfg.adOpen = false;
        TJCfg.config = false;
        Host.Finished = false;
        // Statics that a restart of the process would empty.
        ClearStatic(typeof(TJCfg), "adsRatios");
        ClearStatic(typeof(TJCfg), "moduleStates");
        ClearStatic(typeof(TJCfg), "waitForDataList");
        ClearStatic(typeof(TJAds), "AdsDic");
        typeof(TJAds).GetField("lastBannerApi", Flags).SetValue(null, null);
        typeof(TJAds).GetField("wakeUpActions", Flags).SetValue(null, new TJ.DevKit.CallbackInfo());
        ChallengeHitHead.EventDispatcher = new EventDispatcher();
    }

    const System.Reflection.BindingFlags Flags = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static;

    static void ClearStatic(Type type, string field)
    {
        ((System.Collections.IDictionary)(type.GetField(field, Flags).GetValue(null) as System.Collections.IDictionary))?.Clear();
        (type.GetField(field, Flags).GetValue(null) as System.Collections.IList)?.Clear();
    }

    public void Dispose()
    {
        Engine.Reset();
        if (Directory.Exists(Path.GetDirectoryName(prefsPath))) Directory.Delete(Path.GetDirectoryName(prefsPath), true);
    }

    protected static GameFacade Game { get { return GameFacade.Instance; } }

    protected static LevelManager Levels { get { return GameFacade.Instance.LevelMng; } }

    /// <summary>Builds the main scene as the example does and runs its first two seconds.</summary>
    protected void Start(bool ads = false)
    {
        MainScene.Build(ads);
        Host.Step(2f);
    }

    /// <summary>A new process on the same save file: what was not saved is lost.</summary>
    protected void Restart(bool ads = false)
    {
        Engine.Reset();
        PlayerPrefs.FilePath = prefsPath;
        Start(ads);
    }

    /// <summary>Runs one host command and returns what it printed.</summary>
    protected static string Run(string command)
    {
        StringWriter output = new StringWriter();
        Host.Run(command, output);
        return output.ToString();
    }

    /// <summary>Clicks a button under the canvas through its onClick, then lets fades and delays finish.</summary>
    protected static void Click(string path)
    {
        string printed = Run("click " + path);
        Assert.DoesNotContain("error", printed);
    }

    /// <summary>Runs one host command with no frames after, so the next one comes at once.</summary>
    protected static void RunAtOnce(string command)
    {
        float settle = Host.SettleSeconds;
        Host.SettleSeconds = 0f;
        try
        {
            Run(command);
        }
        finally
        {
            Host.SettleSeconds = settle;
        }
    }

    protected static void Wait(float seconds)
    {
        Host.Step(seconds);
    }

    protected static GameObject Ui(string path)
    {
        GameObject found = Host.FindUnder(MainScene.Canvas, path);
        Assert.True(found != null, "no " + path);
        return found;
    }

    protected static string TextOf(string path)
    {
        return Ui(path).GetComponent<Text>().text;
    }

    protected static bool Shown(string path)
    {
        GameObject found = Host.FindUnder(MainScene.Canvas, path);
        return found != null && found.activeInHierarchy;
    }

    /// <summary>Starts and closes the daily check-in that opens by itself on a new day.</summary>
    protected void StartOnMainPanel(bool ads = false)
    {
        Start(ads);
        if (Shown("MainPanel/DailyPanel"))
        {
            Click("MainPanel/DailyPanel/BG/BackBtn");
        }
    }
}
