/*
 * Drives the main menu screen. Awake finds the child widgets by hierarchy path and wires their
 * click handlers, and the panel-stack hooks OnEnter, OnPause, OnResume and OnExit show or hide the
 * panel. A free-coin gift runs on a one-minute cooldown. Its end time is saved to PlayerPrefs and
 * restored in Awake, FreeCoinTimer turns it into a seconds countdown on enable and after a claim,
 * and Update counts it down each frame. Settings, redeem-code, daily and achievement sub-panels
 * are children toggled in place, while shop, chapter, challenge and play go through GameFacade and
 * UIManager. Coin rewards update GameFacade's count, other panels and saved data after short
 * staged animations.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class MainPanel : BasePanel
{
    private UIManager uiManager;
    private GameFacade gameFcd;
    private LevelManager levelMng;

    /// <summary>
    /// Lazily caches the UIManager singleton on first access, so later reads skip the static
    /// lookup; LevelMng below does the same through GameFacade.Instance.
    /// </summary>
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

    private Button settingBtn;                          //设置
    private Button shopBtn;                             //皮肤商店
    private Button noAdBtn;                             //无广告
    private Button giftBtn;                             //免费金币
    private Button redeemBtn;                           //兑换码
    public Text coinTxt;                                //金币数量

    private Text giftTimerTxt;                          //免费金币倒计时
    [HideInInspector]
    public bool isTimer;                                //金币计时器开关
    [HideInInspector]
    public float hasTime;                               //倒计时时间
    [HideInInspector]
    public DateTime targetCoinDateTime;                 //领取时间
    private int tempMinute;                             //倒计时暂存变量
    private int tempSecond;                             //倒计时暂存变量

    private Button playBtn;				                //游戏主界面开始游戏button
    private Button challengeBtn;                        //挑战关卡button
    private Button ChapterBtn;                          //选择关卡按钮
    private Button AchievementBtn;                      //成就面板
    private Button DailyBtn;                            //日常面板
    private Image challengeImg;                         //挑战关卡图标
    private Image freeCoinIma;                             //免费钻石图片
    private Text challengeTxt;                          //挑战关卡文字展示
    private Image challengeRedPoint;                    //挑战关卡红点
    public int isOpenChallenge;                          //1:是第一次打开挑战关卡；2：是否没看过一个挑战
    private Transform settingPanel;                     //设置窗口
    private Button audioBtn;                            //音效按钮
    private Button musicBtn;                            //音乐按钮
    private Button settingPanelBackBtn;                 //设置返回按钮

    private Transform redeemPanel;                      //礼品码面板
    private Transform redeemWindow;                     //领取面板
    private Transform redeemGetWindow;                  //领取反馈面板
    private Image redeemTip;                            //无效兑换码提示
    private InputField redeemInput;                     //兑换码输入框
    private Button redeemSubmitBtn;                     //提交按钮
    private Button redeemCloseBtn;                      //关闭按钮
    private Button redeemSureBtn;                       //确认按钮

    /// <summary>
    /// Each Find path must match the prefab hierarchy exactly: a missing child makes Find return
    /// null and the chained GetComponent throw, which stops the rest of Awake from running,
    /// including listener wiring.
    /// </summary>
    void Awake()
    {
        //父级面板
        settingPanel = transform.Find("SettingPanel");
        redeemPanel = transform.Find("RedeemPanel");
        redeemWindow = transform.Find("RedeemPanel/Panel1");
        redeemGetWindow = transform.Find("RedeemPanel/Panel2");
        //获取button组件
        settingBtn = transform.Find("Bottom/SettingBtn").GetComponent<Button>();
        shopBtn = transform.Find("Bottom/SkinBtn").GetComponent<Button>();
        noAdBtn = transform.Find("Top/NoAdbtn").GetComponent<Button>();
        giftBtn = transform.Find("Top/GiftBtn").GetComponent<Button>();
        redeemBtn = transform.Find("Bottom/RedeemBtn").GetComponent<Button>();
        playBtn = transform.Find("PlayBtn").GetComponent<Button>();
        ChapterBtn = transform.Find("SelectLevel").GetComponent<Button>();
        challengeBtn = transform.Find("ChallengeBtn").GetComponent<Button>();
        audioBtn = transform.Find("SettingPanel/AudioBtn").GetComponent<Button>();
        musicBtn = transform.Find("SettingPanel/MusicBtn").GetComponent<Button>();
        settingPanelBackBtn = transform.Find("SettingPanel/BackBtn").GetComponent<Button>();
        AchievementBtn = transform.Find("Bottom/AchievementBtn").GetComponent<Button>();
        DailyBtn = transform.Find("Bottom/DailyBtn").GetComponent<Button>();
        challengeImg = transform.Find("ChallengeBtn/Type").GetComponent<Image>();
        challengeTxt = transform.Find("ChallengeBtn/Type/Text").GetComponent<Text>();
        challengeRedPoint = transform.Find("ChallengeBtn/Redpoint").GetComponent<Image>();
        freeCoinIma = giftBtn.transform.Find("Image").GetComponent<Image>();

        redeemTip = transform.Find("RedeemPanel/Tip").GetComponent<Image>();
        redeemInput = transform.Find("RedeemPanel/Panel1/InputField").GetComponent<InputField>();
        redeemSubmitBtn = transform.Find("RedeemPanel/Panel1/SubmitBtn").GetComponent<Button>();
        redeemCloseBtn = transform.Find("RedeemPanel/Panel1/CloseBtn").GetComponent<Button>();
        redeemSureBtn = transform.Find("RedeemPanel/Panel2/SureBtn").GetComponent<Button>();
        redeemSubmitBtn.onClick.AddListener(RedeemSubmitBtnClick);
        redeemCloseBtn.onClick.AddListener(RedeemCloseBtnClick);
        redeemSureBtn.onClick.AddListener(RedeemSureBtnClick);

        //添加监听
        coinTxt = transform.Find("Top/CoinTxt").GetComponent<Text>();
        giftTimerTxt = transform.Find("Top/GiftBtn/timer").GetComponent<Text>();
        settingBtn.onClick.AddListener(SettingBtnClick);
        shopBtn.onClick.AddListener(ShopBtnClick);
        noAdBtn.onClick.AddListener(NoAdBtnClick);
        giftBtn.onClick.AddListener(GiftBtnClick);
        redeemBtn.onClick.AddListener(RedeemBtnClick);
        playBtn.onClick.AddListener(PlayBtnClick);
        ChapterBtn.onClick.AddListener(ChapterBtnClick);
        challengeBtn.onClick.AddListener(ChallengeBtnClick);
        audioBtn.onClick.AddListener(AudioBtnClick);
        musicBtn.onClick.AddListener(MusicBtnClick);
        settingPanelBackBtn.onClick.AddListener(SettingBackBtnClick);
        AchievementBtn.onClick.AddListener(AchievementBtnClick);
        DailyBtn.onClick.AddListener(DailyBtnClick);

        // Parses the saved cooldown end written by GiftBtnClick as unpadded
        // year-month-day-hour-minute-second fields in local time, e.g. "2030-1-5-9-3-7"; the
        // countdown itself is only started later by OnEnable through FreeCoinTimer.
        if (PlayerPrefs.HasKey("FreeCoinTime"))
        {
            string[] TimeNum = PlayerPrefs.GetString("FreeCoinTime").Split('-');
            targetCoinDateTime = new DateTime(int.Parse(TimeNum[0]), int.Parse(TimeNum[1]), int.Parse(TimeNum[2]),
                int.Parse(TimeNum[3]), int.Parse(TimeNum[4]), int.Parse(TimeNum[5]));
        }

        // A saved value above zero reveals the challenge button here; OnEnter repeats the same
        // check each time the panel is entered.
        if (PlayerPrefs.HasKey("IsOpenChallenge"))
        {
            isOpenChallenge = PlayerPrefs.GetInt("IsOpenChallenge");
            if (isOpenChallenge > 0) challengeBtn.gameObject.SetActive(true);
        }


        // With ads turned off the flag is forced to 2 after the check above, so the challenge
        // button only appears once OnEnter runs.
        if (!GameFCD.adsMng.isOpenAd)
        {
            isOpenChallenge = 2;
        }
    }

    private float dailyTime = 0f;
    void Update()
    {
        // Converts remaining seconds to mm:ss each frame, e.g. hasTime 75.4 gives minute 1 and
        // second 15, shown as "01:15"; the d2 format pads single digits.
        if(isTimer)
        {
            hasTime -= Time.deltaTime;
            tempMinute = (int)(hasTime / 60);
            tempSecond = (int)(hasTime % 60);
            giftTimerTxt.text = string.Format("{0:d2}:{1:d2}", tempMinute, tempSecond);
            // When the countdown runs out, the timer text is cleared, the gift icon animation
            // replays and the free-coin image returns, which together mark the gift as claimable
            // again; clearing isTimer is what lets GiftBtnClick pass its guard.
            if (hasTime <= 0)
            {
                hasTime = 0f;
                isTimer = false;
                giftTimerTxt.text = string.Empty;
                giftBtn.transform.Find("Img").GetComponent<Animation>().Play();
                freeCoinIma.gameObject.SetActive(true);
            }
        }

        // While any of the four TimeManager flags is set, dailyTime accumulates and the daily
        // button wobbles once every 2.5 seconds; the accumulator resets to zero rather than
        // carrying over the excess.
        if (TimeManager.Instance.Sec3|| TimeManager.Instance.Sec7 || TimeManager.Instance.Sec15 || TimeManager.Instance.Sec25)
        {
            dailyTime += Time.deltaTime;
            if (dailyTime >= 2.5f)
            {
                dailyTime = 0;
                AnimationIcon();
            }
        }
    }

    private void AnimationIcon()
    {
        Debug.Log("签到动画");
        // A one-second punch rotation with 10 vibrations; SetUpdate with true runs it
        // independently of Time.timeScale, so it still plays if the game is paused by time scale.
        DailyBtn.transform.DOPunchRotation(new Vector3(0, 25, 25), 1, 10, 1).SetEase(Ease.Linear).SetUpdate(UpdateType.Normal, true);
    }

    private DateTime freeCoinDateTime;

    /// <summary>
    /// Runs each time the object is activated, so the countdown is rebuilt from targetCoinDateTime
    /// after the panel is hidden and shown again, not just at startup.
    /// </summary>
    void OnEnable()
    {
        FreeCoinTimer();
    }

    public override void OnEnter()
    {
        base.OnEnter();
        // Refreshes the coin label from GameFacade on every entry, since rewards granted elsewhere
        // may have changed the count while this panel was hidden.
        UpdateCoins(GameFCD.coinNum);
        gameObject.SetActive(true);
        if (isOpenChallenge > 0) challengeBtn.gameObject.SetActive(true);
        GiftBtnAnim();
        GameFCD.adsMng.ActiveHuTui();
        TJAds.RemoveBanner();
    }

    public override void OnPause()
    {
        base.OnPause();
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
        GameFCD.adsMng.CloseHuTui();
    }

    void Start()
    {
        // The gift button is hidden for test packages, when ads are off, or for one specific
        // channel value while TJCfg.adOpen is false.
        if (GameFCD.isTestPackage || !GameFCD.adsMng.isOpenAd || (TJApp.channel == "vivo" && !TJCfg.adOpen))
        {
            giftBtn.gameObject.SetActive(false);
        }

        // Opens the daily panel automatically when the saved "DailyPanel" string is exactly
        // "true".
        if (PlayerPrefs.GetString("DailyPanel") == "true")
        {
            DailyBtnClick();
        }
    }

    private void FreeCoinTimer()
    {
        // Sets up a countdown while the target time is still ahead; once it has passed, Update
        // ends any running timer on its next frame.
        if (DateTime.Now.CompareTo(targetCoinDateTime) < 0)
        {
            isTimer = true;
            TimeSpan callTime = targetCoinDateTime - DateTime.Now;
            hasTime = (float)callTime.TotalSeconds;
            int minute = (int)(hasTime / 60);
            int second = (int)(hasTime % 60);
            giftTimerTxt.text = string.Format("{0:d2}:{1:d2}", minute, second);
            giftBtn.transform.Find("Img").GetComponent<Animation>().Stop();
            freeCoinIma.gameObject.SetActive(false);
        }
        else
        {
            hasTime = 0f;
        }
    }

    /// <summary>
    /// Resets the gift button to x = -150 and slides it to x = 103 over 0.5 seconds on each entry;
    /// y stays at -838.
    /// </summary>
    private void GiftBtnAnim()
    {
        RectTransform rectTransform = giftBtn.GetComponent<RectTransform>();
        rectTransform.anchoredPosition = new Vector2(-150, -838);
        rectTransform.DOAnchorPosX(103, 0.5f, false);
        AdsManager.Event("home_online", string.Empty, string.Empty);
    }

    private void SettingBtnClick()
    {
        GameFCD.PlayNorAudioByName("AudioClip/Button");
        settingPanel.gameObject.SetActive(true);
    }

    private void ShopBtnClick()
    {
        GameFCD.PlayNorAudioByName("AudioClip/Button");
        GameFCD.ScreenDarken();
        int i = 0;
        // Tweening a throwaway local from 0 to 2 over 0.5 seconds serves only as a delay, so the
        // shop panel is pushed after the screen darkening has had time to play.
        DOTween.To(() => i, x => i = x, 2, 0.5f).OnComplete(() =>
        {
            UIMng.PushPanel(UIPanelType.ShopPanel);
        });
        AdsManager.Event("new_tap_Skin_shop", string.Empty, string.Empty);
    }
    
    private void AchievementBtnClick()
    {
        GameFCD.PlayNorAudioByName("AudioClip/Button");
        transform.Find("AchievementPanel").gameObject.SetActive(true);
        AdsManager.Event("Start_Achievement", string.Empty, string.Empty);
    }

    private void DailyBtnClick()
    {
        GameFCD.PlayNorAudioByName("AudioClip/Button");
        // Hides the top coin label while the daily panel is open; DOKill stops any earlier scale
        // tween before the background is reset to 0.6 and grown back to full size.
        transform.Find("DailyPanel").gameObject.SetActive(true);
        coinTxt.gameObject.SetActive(false);
        transform.Find("DailyPanel/BG").DOKill();
        transform.Find("DailyPanel/BG").localScale = Vector3.one * 0.6f;
        transform.Find("DailyPanel/BG").DOScale(Vector3.one, 0.4f).SetEase(Ease.Linear);
        AdsManager.Event("qd", string.Empty, string.Empty);
    }
    
    private void GiftBtnClick()
    {
        // Blocks a second claim while the cooldown is running.
        if (isTimer) return;
        AdsManager.Event("new_tap_Package", string.Empty, string.Empty);
        GameFCD.PlayNorAudioByName("AudioClip/Button");
        freeCoinIma.gameObject.SetActive(false);
        freeCoinDateTime = DateTime.Now;
        // The cooldown is one minute from the claim; it is saved with one-second precision so
        // Awake can restore it after a restart.
        targetCoinDateTime = DateTime.Now.AddMinutes(1);

        string year = targetCoinDateTime.Year.ToString();
        string month = targetCoinDateTime.Month.ToString();
        string day = targetCoinDateTime.Day.ToString();
        string hour = targetCoinDateTime.Hour.ToString();
        string minute = targetCoinDateTime.Minute.ToString();
        string second = targetCoinDateTime.Second.ToString();
        PlayerPrefs.SetString("FreeCoinTime", year + "-" + month + "-" + day + "-" + hour + "-" + minute + "-" + second);
        PlayerPrefs.Save();
        TimeSpan callTime = targetCoinDateTime - DateTime.Now;
        hasTime = (float)callTime.TotalSeconds;
        isTimer = true;

        // Test packages, disabled ads and the Windows editor grant the 200 coins directly without
        // a video. The coroutine runs on GameFacade, and FreeCoinTimer then shows the countdown
        // and hides the free-coin image.
        if (GameFCD.isTestPackage || !GameFCD.adsMng.isOpenAd || Application.platform == RuntimePlatform.WindowsEditor)
        {
            GameFCD.StartCoroutine(VideoCoinAnim(200));
            FreeCoinTimer();
            return;
        }

        // Otherwise the reward waits for the rewarded-video callback. The cooldown has already
        // started above, whichever way the video ends.
        GameFCD.adsMng.ShowIncent(VideoBtnCallBackIncent);
        AdsManager.Event("new_tap_video", string.Empty, string.Empty);
        FreeCoinTimer();
    }

    /// <summary>
    /// A true result grants 200 coins through the same staged animation; a false result only shows
    /// a toast and grants nothing.
    /// </summary>
    private void VideoBtnCallBackIncent(bool result)
    {
        if (result)
        {
            GameFCD.StartCoroutine(VideoCoinAnim(200));
            AdsManager.Event("jlgg", string.Empty, string.Empty);
        }
        else
        {
            TJSDKBase.Instance.ShowToast("暂无视频");
        }
    }

    private void NoAdBtnClick()
    {

    }

    private void RedeemBtnClick()
    {
        GameFCD.PlayNorAudioByName("AudioClip/Button");
        redeemInput.text = string.Empty;
        // Shows the current coin count inside the redeem panel and opens the entry window together
        // with its parent panel, with the input cleared from any earlier attempt.
        redeemPanel.Find("CoinTxt").GetComponent<Text>().text = GameFCD.coinNum.ToString();
        redeemWindow.gameObject.SetActive(true);
        redeemPanel.gameObject.SetActive(true);
        AdsManager.Event("home_exchange", string.Empty, string.Empty);
    }

    private void AudioBtnClick()
    {
        // Flips the sound-effect flag, applies it through GameFacade, then swaps the On and Off
        // images. The play panel is synced as well, and the challenge play panel only when it
        // exists.
        GameFCD.isNormalOff = !GameFCD.isNormalOff;
        GameFCD.NormalAudioCtrl(GameFCD.isNormalOff);
        audioBtn.transform.Find("OnImg").gameObject.SetActive(!GameFCD.isNormalOff);
        audioBtn.transform.Find("OffImg").gameObject.SetActive(GameFCD.isNormalOff);
        GameFCD.playPanel.UpdateAudioActive();
        if (GameFCD.chlgPlayPanel != null)
        {
            GameFCD.chlgPlayPanel.UpdateAudioActive();
        }
    }

    private void MusicBtnClick()
    {
        // The same toggle flow as AudioBtnClick, applied to the music flag instead.
        GameFCD.isMusicOff = !GameFCD.isMusicOff;
        GameFCD.MusicAudioCtrl(GameFCD.isMusicOff);
        musicBtn.transform.Find("OnImg").gameObject.SetActive(!GameFCD.isMusicOff);
        musicBtn.transform.Find("OffImg").gameObject.SetActive(GameFCD.isMusicOff);
        GameFCD.playPanel.UpdateAudioActive();
        if (GameFCD.chlgPlayPanel != null)
        {
            GameFCD.chlgPlayPanel.UpdateAudioActive();
        }
    }

    /// <summary>
    /// Lets other panels bring this panel's On and Off images in line with GameFacade's flags
    /// without toggling anything.
    /// </summary>
    public void UpdateAudioActive()
    {
        audioBtn.transform.Find("OnImg").gameObject.SetActive(!GameFCD.isNormalOff);
        audioBtn.transform.Find("OffImg").gameObject.SetActive(GameFCD.isNormalOff);
        musicBtn.transform.Find("OnImg").gameObject.SetActive(!GameFCD.isMusicOff);
        musicBtn.transform.Find("OffImg").gameObject.SetActive(GameFCD.isMusicOff);
    }

    private void SettingBackBtnClick()
    {
        GameFCD.PlayNorAudioByName("AudioClip/Button");
        settingPanel.gameObject.SetActive(false);
    }

    private void PlayBtnClick()
    {
        GameFCD.PlayNorAudioByName("AudioClip/Button");
        GameFacade.Instance.isOpenRewardImg = true;
        // CurrentLevel is 1-based: outside test mode, a value past the level array length means
        // every level is done, so the chapter panel opens instead. For example, with 20 levels and
        // CurrentLevel 21, the chapter panel is shown.
        if (!LevelMng.isTest && LevelMng.CurrentLevel > LevelMng.levelObjs.Length)
        {
            GameFCD.ScreenDarken(UIPanelType.ChapterPanel, false);
            return;
        }

        int i = 0;
        // After a 0.5-second delay tween, the level is loaded by 0-based index, so CurrentLevel 3
        // loads levelObjs index 2; the play-panel transition starts at once.
        DOTween.To(() => i, x => i = x, 1, 0.5f).OnComplete(() =>
        {
            LevelMng.LoadLevel(LevelMng.CurrentLevel - 1);
        });
        GameFCD.SpriteDarken(UIPanelType.PlayPanel, false);
        AdsManager.Event("new_tap_gamestart", string.Empty, string.Empty);
        AdsManager.LevelStart("level." + LevelMng.CurrentLevel);
    }

    private void ChapterBtnClick()
    {
        GameFCD.PlayNorAudioByName("AudioClip/Button");
        Debug.Log("加载章节");
        GameFCD.ScreenDarken(UIPanelType.ChapterPanel, false);
    }

    private void ChallengeBtnClick()
    {
        GameFCD.PlayNorAudioByName("AudioClip/Button");
        // Opening the challenge panel clears the red dot; SetChallengeBtnIcon with isUpdate true
        // is what turns it back on.
        challengeRedPoint.enabled = false;
        GameFCD.SpriteDarken(UIPanelType.ChallengePanel, false);
    }

    public void SetChallengeBtnIcon(Sprite challengeSprite, string leveltxt, bool isUpdate = false)
    {
        challengeImg.sprite = challengeSprite;
        challengeTxt.text = leveltxt;
        // Without isUpdate, only the icon and text change and the red dot stays as it was.
        if (isUpdate) challengeRedPoint.enabled = true;
    }

    public void UpdateCoins(int num)
    {
        coinTxt.text = num.ToString();
    }

    private void RedeemSubmitBtnClick()
    {
        GameFCD.PlayNorAudioByName("AudioClip/Button");
        // An empty input only shows a tip. Otherwise RedeemCode decides validity, and a false
        // result shows the invalid-code tip. The submission event is sent in both cases.
        if (redeemInput.text != string.Empty)
        {
            bool result = GameFacade.Instance.adsMng.RedeemCode(redeemInput.text);
            if (!result) GiftTipAnim("无效的兑换码");
        }
        else
        {
            GiftTipAnim("兑换码不能为空");
        }
        AdsManager.Event("home_submission", string.Empty, string.Empty);
    }

    private void GiftTipAnim(string tipcontent)
    {
        Text tipTxt = redeemPanel.Find("Tip").GetComponent<Text>();
        tipTxt.text = tipcontent;
        // Resetting the colour to opaque white before each fade makes a repeated tip start fully
        // visible; it fades to transparent over one second and is then hidden.
        tipTxt.color = Color.white;
        tipTxt.gameObject.SetActive(true);
        tipTxt.DOFade(0, 1).OnComplete(() =>
        {
            tipTxt.gameObject.SetActive(false);
        });
    }

    private void RedeemCloseBtnClick()
    {
        GameFCD.PlayNorAudioByName("AudioClip/Button");
        redeemInput.text = string.Empty;
        redeemPanel.gameObject.SetActive(false);
        AdsManager.Event("home_confirm", string.Empty, string.Empty);
    }

    private void RedeemSureBtnClick()
    {
        GameFCD.PlayNorAudioByName("AudioClip/Button");
        // Closes both the feedback window and the whole redeem panel and clears the input, so the
        // next RedeemBtnClick starts from the entry window.
        redeemInput.text = string.Empty;
        redeemGetWindow.gameObject.SetActive(false);
        redeemPanel.gameObject.SetActive(false);
    }

    /// <summary>
    /// Reward.coin gives coins and Reward.Ticket gives hints; any other value still opens the
    /// feedback window but hides neither count text.
    /// </summary>
    public void RedeemGift(int giftType, int num)
    {
        redeemInput.text = string.Empty;
        // Hides the code entry window and shows the feedback window with the amount. The count
        // text for the reward type is shown and the other one is hidden.
        redeemWindow.gameObject.SetActive(false);

        if (giftType == Reward.coin)
        {
            Text iconTxt = redeemGetWindow.Find("CoinTxt").GetComponent<Text>();
            redeemGetWindow.Find("HintTxt").gameObject.SetActive(false);
            iconTxt.text = num.ToString();
            iconTxt.gameObject.SetActive(true);
        }

        if (giftType == Reward.Ticket)
        {
            Text iconTxt = redeemGetWindow.Find("HintTxt").GetComponent<Text>();
            redeemGetWindow.Find("CoinTxt").gameObject.SetActive(false);
            iconTxt.text = num.ToString();
            iconTxt.gameObject.SetActive(true);
        }

        redeemGetWindow.gameObject.SetActive(true);

        if (giftType == Reward.coin)
        {
            // Coins are added only when RedeemCoinAnim finishes. StartCoroutine here runs on this
            // panel, so deactivating the panel before then stops the coroutine and no coins are
            // added.
            StartCoroutine(RedeemCoinAnim(num));
        }
        else
        {
            // The hints are added to the count and saved under "HINT" straight away.
            GameFCD.hintNum += num;
            PlayerPrefs.SetInt("HINT", GameFCD.hintNum);
            PlayerPrefs.Save();
        }
    }

    private IEnumerator RedeemCoinAnim(int coinnum)
    {
        // After 0.5 seconds, the three coin images appear 0.05 seconds apart. Then the reward is
        // added to GameFacade's count at that moment, e.g. 300 owned plus 50 redeemed gives 350,
        // and that total is pushed to the redeem panel, GameFacade, the pass panel and saved data.
        yield return new WaitForSeconds(0.5f);
        GameFCD.PlayNorAudioByName("AudioClip/Coin");
        redeemGetWindow.Find("CoinImgs").GetChild(0).gameObject.SetActive(true);
        yield return new WaitForSeconds(0.05f);
        redeemGetWindow.Find("CoinImgs").GetChild(1).gameObject.SetActive(true);
        yield return new WaitForSeconds(0.05f);
        redeemGetWindow.Find("CoinImgs").GetChild(2).gameObject.SetActive(true);
        int tempCoin = GameFacade.Instance.coinNum + coinnum;
        redeemPanel.Find("CoinTxt").GetComponent<Text>().text = tempCoin.ToString();
        GameFCD.UpdateCoins(tempCoin);
        GameFCD.passPanel.UpdateCoins(tempCoin);
        GameFCD.SaveCoinData();
    }

    // Run on GameFacade, so leaving the panel does not stop the payment.
    private IEnumerator VideoCoinAnim(int coinnum)
    {
        yield return new WaitForSeconds(0.5f);
        GameFCD.PlayNorAudioByName("AudioClip/Coin");
        giftBtn.transform.Find("FreeCoins").GetChild(0).gameObject.SetActive(true);
        yield return new WaitForSeconds(0.05f);
        giftBtn.transform.Find("FreeCoins").GetChild(1).gameObject.SetActive(true);
        yield return new WaitForSeconds(0.05f);
        giftBtn.transform.Find("FreeCoins").GetChild(2).gameObject.SetActive(true);
        // The stored total is computed up front, e.g. 120 owned plus 200 gives 320. The label is
        // then counted from 120 to 320 over one second, and OnComplete sets the exact final value.
        int coin = GameFacade.Instance.coinNum + coinnum;
        int tempCoin = GameFacade.Instance.coinNum;
        DOTween.To(() => tempCoin, x => tempCoin = x, coin, 1).OnUpdate(() =>
        {
            coinTxt.text = tempCoin.ToString();
        }).OnComplete(() =>
        {
            coinTxt.text = coin.ToString();
        });
        redeemPanel.Find("CoinTxt").GetComponent<Text>().text = tempCoin.ToString();
        // GameFacade, the pass panel and saved data receive the final total right away, without
        // waiting for the one-second label tween to end.
        GameFCD.UpdateCoins(coin);
        GameFCD.passPanel.UpdateCoins(coin);
        GameFCD.SaveCoinData();
    }

    /// <summary>
    /// The same counting tween with a 0.15-second delay and no coin images; it updates GameFacade
    /// and saves but leaves the pass panel untouched. Callers start it as a coroutine with the
    /// amount to add.
    /// </summary>
    public IEnumerator CoinAnim(int num)
    {
        yield return new WaitForSeconds(0.15f);
        int coin = GameFacade.Instance.coinNum + num;
        int tempCoin = GameFacade.Instance.coinNum;
        DOTween.To(() => tempCoin, x => tempCoin = x, coin, 1).OnUpdate(() =>
        {
            coinTxt.text = tempCoin.ToString();
        }).OnComplete(() =>
        {
            coinTxt.text = coin.ToString();
        });
        GameFCD.UpdateCoins(coin);
        GameFCD.SaveCoinData();
    }
}
