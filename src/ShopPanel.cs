/*
 * Lists theme, ball and ink skins, shows each button as not owned, owned or in use, and lets the
 * player switch to an owned skin or start a timed daily trial of the theme or ball at index 1.
 * Awake sizes the button arrays from LevelManager's sprite and skin arrays, finds each button by
 * its scene path and wires its click handler. OnEnter rebuilds the coin text and every button
 * state from PlayerPrefs and LevelManager. Ownership is a PlayerPrefs flag such as "BallOwned3" =
 * 1, and index 0 counts as owned without one. A trial stores the current index as the previous
 * one, applies the trial skin and hands a countdown to TimeManager.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// 皮肤商店：主题、小球、墨水
/// 按钮状态：CoinImg 未拥有，SelectedImg 已拥有，UsingImg 使用中；第0个默认拥有
/// </summary>
public class ShopPanel : BasePanel
{
    /// <summary>
    /// These are filled by the lazy properties below, so each singleton is first read when its
    /// property is used.
    /// </summary>
    private UIManager uiManager;
    private GameFacade gameFcd;
    private LevelManager levelMng;

    public UIManager UIMng
    {
        get
        {
            if (uiManager == null)
            {
                uiManager = UIManager.Instance;
            }

            return uiManager;
        }
    }

    public GameFacade GameFCD
    {
        get
        {
            if (gameFcd == null)
            {
                gameFcd = GameFacade.Instance;
            }

            return gameFcd;
        }
    }

    public LevelManager LevelMng
    {
        get
        {
            if (levelMng == null)
            {
                levelMng = GameFacade.Instance.LevelMng;
            }

            return levelMng;
        }
    }

    [HideInInspector]
    public Button[] themeBtns;                          //主题按钮
    [HideInInspector]
    public Button[] ballBtns;                           //小球按钮
    [HideInInspector]
    public Button[] inkBtns;                            //墨水按钮

    private string[] themeNames;                        //主题按钮的名字（第1个是试用主题 Sky）
    private Text coinTxt;                               //金币数量
    private Button coinBtn;                             //免费金币
    private Button backBtn;                             //返回

    private const int trialIndex = 1;                   //每日试用的主题和小球
    private const int trialMinutes = 3;                 //试用时长（分钟）

    void Awake()
    {
        coinTxt = transform.Find("Top/CoinTxt").GetComponent<Text>();
        coinBtn = transform.Find("Top/CoinBtn").GetComponent<Button>();
        backBtn = transform.Find("Top/BackBtn").GetComponent<Button>();
        coinBtn.onClick.AddListener(CoinBtnClick);
        backBtn.onClick.AddListener(BackBtnClick);

        // These names are also the child object names under Themes; any theme past the fourth gets
        // a generated name, e.g. a fifth theme sprite looks for "Theme4".
        string[] names = { "Paper", "Sky", "Grass", "Night" };
        themeNames = new string[LevelMng.themeSprites.Length];
        themeBtns = new Button[themeNames.Length];
        for (int i = 0; i < themeBtns.Length; i++)
        {
            // Copied into a local so each listener keeps its own index; a lambda capturing the for
            // variable would see its final value.
            int index = i;
            themeNames[i] = i < names.Length ? names[i] : "Theme" + i;
            themeBtns[i] = transform.Find("Rect/Content/ThemeRect/Themes/" + themeNames[i]).GetComponent<Button>();
            themeBtns[i].onClick.AddListener(() => ThemeBtnClick(index));
        }

        // Ball and ink buttons are found under the numbered names "BallImg (i)" and "InkImg (i)",
        // so the scene needs one such child per sprite or skin, or GetComponent is called on null.
        ballBtns = new Button[LevelMng.ballSprites.Length];
        for (int i = 0; i < ballBtns.Length; i++)
        {
            int index = i;
            ballBtns[i] = transform.Find("Rect/Content/BallRect/Rect/BallImg (" + i + ")/Btn").GetComponent<Button>();
            ballBtns[i].onClick.AddListener(() => BallBtnClick(index));
        }

        inkBtns = new Button[LevelMng.inkSkinObjs.Length];
        for (int i = 0; i < inkBtns.Length; i++)
        {
            int index = i;
            inkBtns[i] = transform.Find("Rect/Content/InkRect/Rect/InkImg (" + i + ")/Btn").GetComponent<Button>();
            inkBtns[i].onClick.AddListener(() => InkBtnClick(index));
        }

        //试用倒计时只在试用时显示
        if (themeBtns.Length > trialIndex)
        {
            // The length checks skip this when there are fewer than two themes or balls.
            themeBtns[trialIndex].transform.Find("timer").gameObject.SetActive(false);
        }
        if (ballBtns.Length > trialIndex)
        {
            ballBtns[trialIndex].transform.Find("timer").gameObject.SetActive(false);
        }
    }

    public override void OnEnter()
    {
        base.OnEnter();
        // Button states are not kept between visits; they are rebuilt on every entry.
        UpdateCoins(GameFCD.coinNum);
        gameObject.SetActive(true);
        UpdateThemeBtns();
        UpdateBallBtns();
        UpdateInkBtns();
    }

    public override void OnPause()
    {
        base.OnPause();
        // Pause and exit only deactivate the object, so UIManager can reuse the same instance on
        // the next push.
        gameObject.SetActive(false);
    }

    public override void OnResume()
    {
        base.OnResume();
        gameObject.SetActive(true);
    }

    public override void OnExit()
    {
        base.OnExit();
        gameObject.SetActive(false);
    }

    public void UpdateCoins(int num)
    {
        coinTxt.text = num.ToString();
    }

    /// <summary>
    /// 保存小球为已拥有
    /// </summary>
    public void SaveBallData(int index)
    {
        // Writes the key that IsOwned("BallOwned", i) reads; the buttons are not refreshed here,
        // so they show the change on the next UpdateBallBtns.
        PlayerPrefs.SetInt("BallOwned" + index, 1);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// 保存墨水为已拥有
    /// </summary>
    public void SaveInkData(int index)
    {
        PlayerPrefs.SetInt("InkOwned" + index, 1);
        PlayerPrefs.Save();
    }

    private bool IsOwned(string key, int index)
    {
        // A missing key reads as 0, so any index above 0 with no stored 1 is not owned; e.g. key
        // "ThemeOwned" with index 2 reads "ThemeOwned2".
        return index == 0 || PlayerPrefs.GetInt(key + index, 0) == 1;
    }

    //设置按钮状态
    private void SetBtnState(Button btn, bool isOwned, bool isUsing)
    {
        // Exactly one image shows, and in use wins over owned, so a trial item that is in use but
        // not owned shows UsingImg rather than CoinImg.
        btn.transform.Find("CoinImg").gameObject.SetActive(!isOwned && !isUsing);
        btn.transform.Find("SelectedImg").gameObject.SetActive(isOwned && !isUsing);
        btn.transform.Find("UsingImg").gameObject.SetActive(isUsing);
    }

    private void UpdateThemeBtns()
    {
        //试用中显示的是试用主题，themeIndex 还是原来的主题
        int usingIndex = TimeManager.Instance.theIsTimer ? trialIndex : LevelMng.themeIndex;
        for (int i = 0; i < themeBtns.Length; i++)
        {
            SetBtnState(themeBtns[i], IsOwned("ThemeOwned", i), i == usingIndex);
        }
    }

    private void UpdateBallBtns()
    {
        for (int i = 0; i < ballBtns.Length; i++)
        {
            SetBtnState(ballBtns[i], IsOwned("BallOwned", i), i == LevelMng.ballIndex);
        }
    }

    private void UpdateInkBtns()
    {
        for (int i = 0; i < inkBtns.Length; i++)
        {
            SetBtnState(inkBtns[i], IsOwned("InkOwned", i), i == LevelMng.inkIndex);
        }
    }

    private void ThemeBtnClick(int index)
    {
        // The sound plays on every click, including clicks that then do nothing.
        GameFCD.PlayNorAudioByName("AudioClip/Button");
        if (IsOwned("ThemeOwned", index))
        {
            LevelMng.SetThemeSkin(index);
            PlayerPrefs.SetInt("ThemeIndex", index);
            //试用中换上的皮肤就是试用结束时恢复的皮肤
            if (TimeManager.Instance.theIsTimer)
            {
                LevelMng.themePreviousIndex = index;
                PlayerPrefs.SetString("themePreviousIndex", index.ToString());
            }
            PlayerPrefs.Save();
            UpdateThemeBtns();
            return;
        }

        //每日免费试用
        if (index == trialIndex)
        {
            // Only the trial index offers a trial; a click on any other unowned theme ends here
            // with no effect.
            TrialBtnClick(TimerName.ThemeTimer, ThemeTrial);
        }
    }

    //每日试用：开广告时看完激励视频才开始
    private void TrialBtnClick(TimerName timerName, Action trial)
    {
        // Gated by TimeManager under the timer's enum name, e.g. "ThemeTimer"; when refused,
        // nothing happens and no ad is shown.
        if (!TimeManager.Instance.CanTimer(timerName.ToString()))
        {
            return;
        }

        if (GameFCD.adsMng.isOpenAd)
        {
            // The trial starts only when the rewarded video reports success; with ads turned off
            // it starts at once.
            GameFCD.adsMng.ShowIncent(result =>
            {
                if (result)
                {
                    trial();
                }
                else
                {
                    TJSDKBase.Instance.ShowToast("暂无视频");
                }
            });
        }
        else
        {
            trial();
        }
    }

    //试用主题
    private void ThemeTrial()
    {
        TimeManager.Instance.SetTimerState(TimerName.ThemeTimer.ToString(), "false");
        // The pre-trial theme is stored as the previous one before the trial theme is applied on
        // the next lines, so the saved value is still the old themeIndex.
        PlayerPrefs.SetString("themePreviousIndex", LevelMng.themeIndex.ToString());
        PlayerPrefs.Save();
        LevelMng.themePreviousIndex = LevelMng.themeIndex;
        LevelMng.SetPreviousTheme(trialIndex);

        // Marks the button of the theme that was in use as owned but not in use; StartTrialTimer
        // then marks the trial button as in use.
        SetBtnState(themeBtns[LevelMng.themePreviousIndex], true, false);
        StartTrialTimer(TimerName.ThemeTimer, themeBtns[trialIndex]);
    }

    //试用倒计时
    private void StartTrialTimer(TimerName timerName, Button btn)
    {
        // Shown as in use but not owned, which SetBtnState turns into UsingImg.
        SetBtnState(btn, false, true);
        // The timer runs from now for trialMinutes, e.g. started at 10:00 it targets 10:03; it
        // gets the button's timer Text, which Awake hid.
        TimeManager.Instance.CreateTimer(new TimeItem
        {
            Name = timerName.ToString(),
            StartDateTime = DateTime.Now,
            TargetCoinDateTime = DateTime.Now.AddMinutes(trialMinutes)
        }, btn.transform.Find("timer").GetComponent<Text>());
    }

    private void BallBtnClick(int index)
    {
        GameFCD.PlayNorAudioByName("AudioClip/Button");
        if (IsOwned("BallOwned", index))
        {
            LevelMng.SetBallSkin(index);
            PlayerPrefs.SetInt("BallIndex", index);
            // As with themes, a ball picked while its trial runs also becomes the stored previous
            // ball.
            if (TimeManager.Instance.ballIsTimer)
            {
                LevelMng.ballPreviousIndex = index;
                PlayerPrefs.SetString("ballPreviousIndex", index.ToString());
            }
            PlayerPrefs.Save();
            UpdateBallBtns();
            return;
        }

        //每日免费试用
        if (index == trialIndex)
        {
            TrialBtnClick(TimerName.BallTimer, BallTrial);
        }
    }

    //试用小球
    private void BallTrial()
    {
        TimeManager.Instance.SetTimerState(TimerName.BallTimer.ToString(), "false");
        PlayerPrefs.SetString("ballPreviousIndex", LevelMng.ballIndex.ToString());
        PlayerPrefs.Save();
        LevelMng.ballPreviousIndex = LevelMng.ballIndex;
        // Unlike ThemeTrial, the trial ball is applied with SetBallSkin, the same call a normal
        // pick uses.
        LevelMng.SetBallSkin(trialIndex);

        // Same as for themes: the ball in use before the trial is shown as owned only.
        SetBtnState(ballBtns[LevelMng.ballPreviousIndex], true, false);
        StartTrialTimer(TimerName.BallTimer, ballBtns[trialIndex]);
    }

    private void InkBtnClick(int index)
    {
        GameFCD.PlayNorAudioByName("AudioClip/Button");
        if (IsOwned("InkOwned", index))
        {
            // Ink has no trial and no apply call here: only the index is set and saved, and a
            // click on an unowned ink just plays the sound.
            LevelMng.inkIndex = index;
            PlayerPrefs.SetInt("InkIndex", index);
            PlayerPrefs.Save();
            UpdateInkBtns();
        }
    }

    private void CoinBtnClick()
    {
        GameFCD.PlayNorAudioByName("AudioClip/Button");
        // The free-coin panel is a child of this panel and is shown directly, without going
        // through UIManager's stack.
        transform.Find("ShopCoinPanel").gameObject.SetActive(true);
    }

    private void BackBtnClick()
    {
        GameFCD.PlayNorAudioByName("AudioClip/Button");
        // PopPanel runs OnExit on this panel, which hides it, and resumes the panel below it.
        UIMng.PopPanel();
        //从游戏界面进入商店时隐藏了关卡，返回时显示
        if (LevelMng.currentLevelObj != null)
        {
            LevelMng.currentLevelObj.SetActive(true);
        }
    }
}
