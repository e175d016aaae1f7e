/*
 * Runs the in-level HUD of a drawing puzzle: the ink or draw-count display, coins, level label,
 * hint and skip buttons, and the pause, comment and draw-limit popups. Awake caches every child
 * widget by hierarchy path and wires the button listeners, then Init resets the per-attempt state;
 * the BasePanel hooks OnEnter, OnPause, OnResume and OnExit show or hide the panel around that.
 * Update and Init share gameTimer and gameTimes to decide when UIGuide nudges the player toward
 * the hint button. Replay and next-level both darken the screen and then act after a 0.5 s DOTween
 * delay, and isHasHint carries a shown hint across a replay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// HUD panel for a level in progress; other panels and level code call its public methods to push
/// ink, draw-count and coin changes into the display.
/// </summary>
public class PlayPanel : BasePanel
{
    /// <summary>
    /// Filled lazily by the UIMng, GameFCD and LevelMng properties on first access, then reused.
    /// </summary>
    private UIManager uiManager;
    private GameFacade gameFcd;
    private LevelManager levelMng;

    private Button pauseBtn;
    private Button shopBtn;
    private Button hintBtn;
    private Button rePlayBtn;
    private Button skipBtn;
    private Button challengeBtn;
    private Image challengeImg;
    private Transform hintHand;
    /// <summary>
    /// Number of plays of the current level: ReplayBtnClick adds one, NextBtnClick sets it to 1,
    /// and Init sets it back to 1 once it reaches gameTargetTimes.
    /// </summary>
    [HideInInspector]
    public int gameTimes = 1;
    /// <summary>
    /// Seconds since the last Init; Update stops adding once it passes gameTargetTime.
    /// </summary>
    [HideInInspector]
    public float gameTimer;
    [HideInInspector]
    public int gameTargetTimes = 2;

    /// <summary>
    /// Idle time in seconds before Update calls UIGuide.
    /// </summary>
    private float gameTargetTime = 10;
    private Animation hintBtnAnim;
    

    private Image inkImg;
    private Text inkTxt;
    private Text coinTxt;
    private Text levelTxt;
    private Transform drawTimes; //画线剩余次数

    private Transform drawLimitPanel;
    private Button drawLimitPlayBtn;
    private Button drawLimitCloseBtn;
    private Transform drawLimitTip;

    private Transform pausePanel;
    private Button levelsBtn;
    private Button pauseReplayBtn;
    private Button resumeBtn;
    private Button homeBtn;
    private Button audioBtn;
    private Button musicBtn;
    private Button closeBtn;

    private Transform commentPanel;
    private Button commentCloseBtn;
    private Button commentBtn;

    /// <summary>
    /// Ink is tracked on a 0 to 100 scale. Init and UpdateInk assume the total stays 100, because
    /// Init writes 100 directly into hasInkLength and inkNum.
    /// </summary>
    private float inkTotalLength = 100;
    /// <summary>
    /// hasInkLength is the remaining ink as a float; inkNum is that amount as a whole percent,
    /// shown in inkTxt and returned by GetInk.
    /// </summary>
    private float hasInkLength = 100;
    private int inkNum = 100;

    //是否已显示首条提示线
    private bool isHasHint = false;

    //提示小手
    private Tweener hintHandTweener;
    
    /// <summary>
    /// Each accessor fetches its singleton only while the cached field is null. LevelMng reads
    /// GameFacade.Instance directly rather than going through GameFCD.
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
    /// <summary>
    /// Every path must match the prefab hierarchy: Find returns null for a missing child, and the
    /// GetComponent call on it then throws. Init runs last, so GameFacade and its LevelManager must
    /// already exist when this panel wakes.
    /// </summary>
    private void Awake()
    {
        pausePanel = transform.Find("PausePanel");
        commentPanel = transform.Find("CommentPanel");
        drawLimitPanel = transform.Find("DrawTipsPanel");
        drawLimitTip = transform.Find("DrawLimitTips");
        pauseBtn = transform.Find("Top/PauseBtn").GetComponent<Button>();
        shopBtn = transform.Find("Top/SkinBtn").GetComponent<Button>();
        hintBtn = transform.Find("Top/HintBtn").GetComponent<Button>();
        rePlayBtn = transform.Find("Top/ReplayBtn").GetComponent<Button>();
        skipBtn = transform.Find("SkipBtn").GetComponent<Button>();
        challengeBtn = transform.Find("ChallengeBtn").GetComponent<Button>();
        challengeImg = transform.Find("ChallengeBtn/Image").GetComponent<Image>();
        inkImg = transform.Find("Top/InkImg").GetComponent<Image>();
        inkTxt = transform.Find("Top/InkImg/InkTxt").GetComponent<Text>();
        coinTxt = transform.Find("Top/CoinTxt").GetComponent<Text>();
        levelTxt = transform.Find("LevelNumTxt").GetComponent<Text>();
        hintHand = transform.Find("Top/HintHand");
        drawTimes = transform.Find("Top/DrawTimes");

        levelsBtn = transform.Find("PausePanel/Panel/LevelsBtn").GetComponent<Button>();
        pauseReplayBtn = transform.Find("PausePanel/Panel/ReplayBtn").GetComponent<Button>();
        resumeBtn = transform.Find("PausePanel/Panel/ContinueBtn").GetComponent<Button>();
        homeBtn = transform.Find("PausePanel/Panel/HomeBtn").GetComponent<Button>();
        audioBtn = transform.Find("PausePanel/Panel/AudioBtn").GetComponent<Button>();
        musicBtn = transform.Find("PausePanel/Panel/MusicBtn").GetComponent<Button>();
        closeBtn = transform.Find("PausePanel/Panel/CloseBtn").GetComponent<Button>();
        commentCloseBtn = transform.Find("CommentPanel/Panel/CloseBtn").GetComponent<Button>();
        commentBtn = transform.Find("CommentPanel/Panel/CommentBtn").GetComponent<Button>();

        drawLimitPlayBtn = drawLimitPanel.Find("Panel/PlayBtn").GetComponent<Button>();
        drawLimitCloseBtn = drawLimitPanel.Find("Panel/CloseBtn").GetComponent<Button>();

        hintBtnAnim = hintBtn.GetComponent<Animation>();

        skipBtn.onClick.AddListener(SkipBtnClick);
        pauseBtn.onClick.AddListener(PauseBtnClick);
        shopBtn.onClick.AddListener(ShopBtnClick);
        hintBtn.onClick.AddListener(HintBtnClick);
        rePlayBtn.onClick.AddListener(ReplayBtnClick);

        levelsBtn.onClick.AddListener(LevelsBtnClick);
        pauseReplayBtn.onClick.AddListener(PauseReplayBtnClick);
        resumeBtn.onClick.AddListener(ResumeBtnClick);
        homeBtn.onClick.AddListener(HomeBtnClick);
        audioBtn.onClick.AddListener(AudioBtnClick);
        musicBtn.onClick.AddListener(MusicBtnClick);
        closeBtn.onClick.AddListener(CloseBtnClick);
        commentCloseBtn.onClick.AddListener(CommentCloseBtnClick);
        commentBtn.onClick.AddListener(CommentBtnClick);

        drawLimitPlayBtn.onClick.AddListener(DrawLimitPlayClick);
        drawLimitCloseBtn.onClick.AddListener(DrawLimitCloseClick);

        Init();
    }

    void Start()
    {

    }

    /// <summary>
    /// Example: with gameTimer at 9.98 and a 0.03 s frame it becomes 10.01, and UIGuide fires if
    /// gameTimes is below 2. From the next frame the outer test fails, so the guide fires at most
    /// once until Init zeroes the timer.
    /// </summary>
    void Update()
    {
        if (gameTimer <= gameTargetTime)
        {
            gameTimer += Time.deltaTime;
            if (gameTimer > gameTargetTime && gameTimes < gameTargetTimes)
            {
                Debug.Log("时间");
                UIGuide();
            }
        }
    }
    /// <summary>
    /// Init runs again here because Awake's call happens only once per instance. The object is
    /// activated before StartCoroutine, because Unity cannot start a coroutine on an inactive
    /// object.
    /// </summary>
    public override void OnEnter()
    {
        base.OnEnter();
        Init();
        gameObject.SetActive(true);
        StartCoroutine(CheckChallengeUpdate());
        GameFCD.adsMng.ShowBanner();
    }

    /// <summary>
    /// Rewinds the hint button animation so the panel is not hidden mid-pulse.
    /// </summary>
    public override void OnPause()
    {
        base.OnPause();
        Debug.Log("游戏暂停");
        if (hintBtnAnim.isPlaying)
        {
            StopHintBtnAnim();
        }
        gameObject.SetActive(false);
    }

    public override void OnResume()
    {
        base.OnResume();
        Debug.Log("游戏继续");
        gameObject.SetActive(true);
    }

    /// <summary>
    /// Closes the pause popup, hides the hand and clears isHasHint. It also puts the skip and
    /// challenge buttons back at the positions EnableSkipBtn and CheckChallengeUpdate start from.
    /// </summary>
    public override void OnExit()
    {
        base.OnExit();
        CloseBtnClick();
        hintHand.gameObject.SetActive(false);
        if (hintBtnAnim.isPlaying)
        {
            Debug.Log("888888888888888888"+ hintHand.gameObject.activeInHierarchy);
            StopHintBtnAnim();
        }
        isHasHint = false;
        skipBtn.GetComponent<RectTransform>().anchoredPosition = new Vector2(260f, 221);
        challengeBtn.GetComponent<RectTransform>().anchoredPosition = new Vector2(-140, 340);
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Setting the clip time to 0 and calling Sample applies the first-frame pose before Stop, so
    /// the button rests in its initial state rather than where playback halted.
    /// </summary>
    void StopHintBtnAnim()
    {
        string clipName = hintBtnAnim.clip.name;
        hintBtnAnim[clipName].time = 0;
        hintBtnAnim.Sample();
        hintBtnAnim.Stop();
    }

    //评论
    void CommentCloseBtnClick()
    {
        commentPanel.gameObject.SetActive(false);
    }
    /// <summary>
    /// Called from outside this panel; only the close and comment buttons hide it again.
    /// </summary>
    public void EnableCommentPanel()
    {
        commentPanel.gameObject.SetActive(true);
    }

    /// <summary>
    /// Hands off to the ads manager's comment action, then closes the popup.
    /// </summary>
    void CommentBtnClick()
    {
        GameFCD.adsMng.CommentToChannel();
        CommentCloseBtnClick();
    }

    //暂停
    void PauseBtnClick()
    {
        // The inner panel is scaled to zero before activation, so the 0.5 s OutBounce tween grows
        // it from nothing to full size.
        GameFCD.PlayNorAudioByName("AudioClip/Button");
        Transform pausePanelChildTra = pausePanel.Find("Panel");
        pausePanelChildTra.localScale = Vector3.zero;
        pausePanel.gameObject.SetActive(true);
        pausePanelChildTra.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBounce);

        AdsManager.Event("game_suspend",string.Empty, string.Empty);
    }
    #region Pause面板回调
    //选关卡
    void LevelsBtnClick()
    {
        GameFCD.PlayNorAudioByName("AudioClip/Button");
        // isChapterLoad is cleared before switching to LevelsPanel, and the level object is
        // destroyed so it does not linger behind the next panel.
        GameFCD.levelsPanel.isChapterLoad = false;
        GameFCD.ScreenDarken(UIPanelType.LevelsPanel, false);
        if (LevelMng.currentLevelObj!=null)
        {
            Destroy(LevelMng.currentLevelObj);
        }
        AdsManager.Event("suspend_chapter", string.Empty, string.Empty);
    }




    //重新挑战
    void PauseReplayBtnClick()
    {
        // Closes the pause popup before the shared replay path runs.
        GameFCD.PlayNorAudioByName("AudioClip/Button");
        CloseBtnClick();
        ReplayBtnClick();
        AdsManager.Event("suspend_try", string.Empty, string.Empty);
    }

    //继续游戏
    void ResumeBtnClick()
    {
        GameFCD.PlayNorAudioByName("AudioClip/Button");
        CloseBtnClick();
    }

    void HomeBtnClick()
    {
        GameFCD.PlayNorAudioByName("AudioClip/Button");
        // Goes to MainPanel and destroys the current level object.
        pausePanel.gameObject.SetActive(false);
        GameFacade.Instance.ScreenDarken(UIPanelType.MainPanel,true);
        if (LevelMng.currentLevelObj != null)
        {
            Destroy(LevelMng.currentLevelObj);
        }

        AdsManager.Event("suspend_home", string.Empty, string.Empty);
    }

    void AudioBtnClick()
    {
        // The flag is flipped first and then applied. "Off" is shown while isNormalOff is true.
        // The main panel and, when it exists, the challenge play panel then resync their own icons
        // so all panels agree.
        GameFCD.isNormalOff = !GameFCD.isNormalOff;
        GameFCD.NormalAudioCtrl(GameFCD.isNormalOff);

        audioBtn.transform.Find("On").gameObject.SetActive(!GameFCD.isNormalOff);
        audioBtn.transform.Find("Off").gameObject.SetActive(GameFCD.isNormalOff);
        GameFCD.mainPanel.UpdateAudioActive();
        if (GameFCD.chlgPlayPanel != null)
        {
            GameFCD.chlgPlayPanel.UpdateAudioActive();
        }

    }

    void MusicBtnClick()
    {
        // Same toggle-apply-resync sequence as AudioBtnClick, for the music flag.
        GameFCD.isMusicOff = !GameFCD.isMusicOff;
        GameFCD.MusicAudioCtrl(GameFCD.isMusicOff);
        musicBtn.transform.Find("On").gameObject.SetActive(!GameFCD.isMusicOff);
        musicBtn.transform.Find("Off").gameObject.SetActive(GameFCD.isMusicOff);
        GameFCD.mainPanel.UpdateAudioActive();
        if (GameFCD.chlgPlayPanel != null)
        {
            GameFCD.chlgPlayPanel.UpdateAudioActive();
        }
    }

    /// <summary>
    /// Redraws both icon pairs from the shared flags without toggling anything; other panels call
    /// this after changing the flags.
    /// </summary>
    public void UpdateAudioActive()
    {
        audioBtn.transform.Find("On").gameObject.SetActive(!GameFCD.isNormalOff);
        audioBtn.transform.Find("Off").gameObject.SetActive(GameFCD.isNormalOff);
        musicBtn.transform.Find("On").gameObject.SetActive(!GameFCD.isMusicOff);
        musicBtn.transform.Find("Off").gameObject.SetActive(GameFCD.isMusicOff);
    }

    /// <summary>
    /// Also reached from ResumeBtnClick, PauseReplayBtnClick and OnExit.
    /// </summary>
    void CloseBtnClick()
    {
        pausePanel.gameObject.SetActive(false);
    }
    #endregion

    //装饰界面
    void ShopBtnClick()
    {
        GameFCD.PlayNorAudioByName("AudioClip/Button");
        // The level object is only deactivated, not destroyed, so it can be shown again after the
        // shop panel closes.
        if (LevelMng.currentLevelObj != null)
        {
            LevelMng.currentLevelObj.SetActive(false);
        }
        UIMng.PushPanel(UIPanelType.ShopPanel);

        AdsManager.Event("game_skin", string.Empty, string.Empty);
    }

    //提示
    void HintBtnClick()
    {
        // A stored hint is used first, and the new count is saved at once so it survives a
        // restart. A hint already shown in this level is not paid again.
        if (GameFCD.hintNum > 0)
        {
            if (LevelMng.currentLevelObj.GetComponent<Level>().isDisplayHint == false)
            {
                GameFCD.hintNum--;
                PlayerPrefs.SetInt("HINT", GameFCD.hintNum);
                PlayerPrefs.Save();
            }

            // Same rule Init uses: the video icon appears only once no stored hints remain and
            // isShowBtn is true. Example: hintNum 1 on an unhinted level drops to 0, so with
            // isShowBtn true the icon now shows for the next press.
            if (GameFCD.hintNum>0|| GameFCD.isShowBtn==false)
            {
                hintBtn.transform.Find("Img/videoImg").gameObject.SetActive(false);
            }
            else
            {
                hintBtn.transform.Find("Img/videoImg").gameObject.SetActive(true);
            }
            // DisplayFirstHintLine marks the level as hinted, so a second press in this level
            // skips the decrement above.
            DisplayFirstHintLine();

        }
        else
        {
            // In a test package, with ads turned off, or on the listed channel while its ad config
            // is off, the hint is given for free. This early return also skips the log and tap
            // event below.
            if (GameFCD.isTestPackage || GameFCD.adsMng.isOpenAd == false
                || (TJApp.channel == "vivo" && !TJCfg.adOpen))
            {
                DisplayFirstHintLine();
                return;
            }
            // The hint arrives only through HintBtnCallBackIncent once the rewarded video reports
            // back.
            GameFCD.adsMng.ShowIncent(HintBtnCallBackIncent);
        }

        Debug.Log("显示提示");
        AdsManager.Event("new_tap_help", string.Empty, string.Empty);
    }

    /// <summary>
    /// true shows the hint; false shows a toast instead.
    /// </summary>
    void HintBtnCallBackIncent(bool result)
    {
        if (result)
        {
            DisplayFirstHintLine();
        }
        else
        {
            TJSDKBase.Instance.ShowToast("暂无视频");
        }
    }


    //重玩
    void ReplayBtnClick()
    {
        GameFCD.PlayNorAudioByName("AudioClip/Button");
        GameFacade.Instance.isOpenRewardImg = false;
        // gameTimes is raised before Init so Init's check sees the new count. With a target of 2,
        // each replay takes it from 1 to 2, and Init then resets it to 1 and calls UIGuide.
        gameTimes++;
        Debug.Log(1 + "次数" + gameTimes);
        Init();
        GameFCD.ScreenDarken();
        int temp = 0;
        // A 0.5 s dummy tween used as a timer, so the level is reloaded after ScreenDarken has
        // started, matching the delay in NextBtnClick.
        DOTween.To(() => temp, x => temp = x, 1, 0.5f).OnComplete(
            () =>
            {
                if (hintBtnAnim.isPlaying)
                {
                    string clipName = hintBtnAnim.clip.name;
                    hintBtnAnim[clipName].time = 0;
                }
                // The hint animation is rewound but not stopped before the level is reloaded.
                LevelMng.LoadLevel(LevelMng.CurrentLevel - 1);
                // Init does not clear isHasHint, so a hint line shown before the replay is shown
                // again on the reloaded level without spending a hint, and the skip button slides
                // in.
                if (isHasHint)
                {
                    DisplayFirstHintLine();
                    StartCoroutine(EnableSkipBtn());
                }
            }
        );

        // These events fire at click time, before the delayed reload runs.
        AdsManager.LevelStart("level." + LevelMng.CurrentLevel.ToString());
        AdsManager.Event("game_try", string.Empty, string.Empty);
        AdsManager.Event("game_restart", string.Empty, string.Empty);
        GameFCD.adsMng.ShowInsert();//插屏广告
    }
    #region DrawLimit panel

    /// <summary>
    /// Shrinks the popup with InBack over 0.5 s, hides it, then pulses the draw-count badge to 1.3x
    /// and back after 1 s. The shrink to zero is what DrawModelInit later undoes.
    /// </summary>
    void DrawLimitPlayClick()
    {
        GameFCD.PlayNorAudioByName("AudioClip/Button");
        drawLimitPanel.GetChild(0).DOScale(0f, 0.5f).SetEase(Ease.InBack).OnComplete(() =>
         {
             drawLimitPanel.gameObject.SetActive(false);
             // 抖动次数显示
             drawTimes.DOScale(1.3f, 0.3f);
             int temp =0;
            DOTween.To(() => temp, x => temp = x, 1, 1f).OnComplete(
                () =>
                {
                    drawTimes.DOScale(1f, 0.3f);
                });
         }
        );
    }

    /// <summary>
    /// Identical to DrawLimitPlayClick; both buttons simply dismiss the popup.
    /// </summary>
    void DrawLimitCloseClick()
    {
        GameFCD.PlayNorAudioByName("AudioClip/Button");
        drawLimitPanel.GetChild(0).DOScale(0f, 0.5f).SetEase(Ease.InBack).OnComplete(() =>
        {
            drawLimitPanel.gameObject.SetActive(false);
            // 抖动次数显示
            drawTimes.DOScale(1.3f, 0.3f);
            int temp = 0;
            DOTween.To(() => temp, x => temp = x, 1, 1f).OnComplete(
                () =>
                {
                    drawTimes.DOScale(1f, 0.3f);
                });
        }
        );
    }

    #endregion
    //更新墨迹值
    public void UpdateInk(float usedInk)
    {
        // Example: 100 remaining minus 37.5 gives 62.5, so the fill is 0.625 and inkNum is
        // floor(62.5) = 62, shown as "62%". Overdrawing clamps at 0, which shows "0%".
        hasInkLength -= usedInk;
        if (hasInkLength<0)
        {
            hasInkLength = 0;
        }

        float result = hasInkLength / inkTotalLength;
        inkImg.fillAmount = result;
        inkNum = Mathf.FloorToInt(result*100);
        inkTxt.text = inkNum.ToString() + "%";
    }

    /// <summary>
    /// Returns the floored percent, so a remaining amount under 1 reads as 0.
    /// </summary>
    public int GetInk()
    {
        return inkNum;
    }

    /// <summary>
    /// Reads LevelMng.drawTimes, so the caller must update the count first.
    /// </summary>
    public void UpdateDrawTimes()
    {
        drawTimes.Find("Times").GetComponent<Text>().text = "x " + LevelMng.drawTimes.ToString();
    }

    // 画线次数不足提示
    public void DisplayDrawLimitTip() {
        // A level fail is reported only when the count is exactly 0; the tip itself is shown for 1
        // s on every call.
        if (LevelMng.drawTimes == 0)
        {
            AdsManager.LevelFail("level." + LevelMng.CurrentLevel.ToString());
        }
        drawLimitTip.gameObject.SetActive(true);
        int temp = 0;

        DOTween.To(() => temp, x => temp = x, 1, 1f).OnComplete(
            () =>
            {
                drawLimitTip.gameObject.SetActive(false);
            }
        );
    }

    // 初始化画线限制
    public void DrawModelInit() {
        // Switches the HUD between draw-count mode and ink mode. In draw-count mode it scales the
        // popup's child back to full size, because Play and Close leave it at zero.
        if (LevelMng.isDrawLimit)
        {
            drawTimes.gameObject.SetActive(true);
            inkImg.gameObject.SetActive(false);
            drawLimitPanel.gameObject.SetActive(true);
            drawLimitPanel.GetChild(0).DOScale(Vector3.one, 0.5f);
            drawTimes.Find("Times").GetComponent<Text>().text = "x " + LevelMng.drawTimes.ToString();
        }
        else
        {
            drawTimes.gameObject.SetActive(false);
            inkImg.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Called from Awake, OnEnter, ReplayBtnClick and NextBtnClick. It leaves isHasHint and the
    /// draw-limit mode alone.
    /// </summary>
    void Init()
    {
        UpdateCoins(GameFCD.coinNum);
        levelTxt.text = "关卡\n" + LevelMng.CurrentLevel;

        inkImg.fillAmount = 1;
        inkTxt.text = 100.ToString()+"%";
        hasInkLength = 100;
        inkNum = 100;
        gameTimer = 0;
        if (GameFCD.hintNum > 0 || GameFCD.isShowBtn == false)
        {
            hintBtn.transform.Find("Img/videoImg").gameObject.SetActive(false);
        }
        else
        {
            hintBtn.transform.Find("Img/videoImg").gameObject.SetActive(true);
        }
        Debug.Log(2 + "次数" + gameTimes);
        hintHand.gameObject.SetActive(false);
        // Example: the first entry has gameTimes 1, so no guide. After one replay it is 2, so it
        // resets to 1 and the guide runs.
        if (gameTimes >= gameTargetTimes)
        {
            gameTimes = 1;
            Debug.Log("次数");
            UIGuide();
        }
    }

    //提示小手的动画效果
    void UIGuide()
    {
        // Three dummy tweens serve as timers: the hint button animation starts after 2 s. If the
        // hand is hidden, it appears after 5 s and hides 8 s later, 13 s after the call. Only the
        // 5 s tween is kept in hintHandTweener, so killing it cancels the hand only before it
        // appears.
        int temp = 0;
        int temp1 = 0;
        int temp2 = 0;
        DOTween.To(() => temp2, x => temp2 = x, 1, 2).OnComplete(
        () =>
        {
            hintBtnAnim.Play();
        });
        if (!hintHand.gameObject.activeInHierarchy)
        {
            hintHandTweener =DOTween.To(() => temp, x => temp = x, 1, 5).OnComplete(
            () =>
            {
                hintHand.gameObject.SetActive(true);
                DOTween.To(() => temp1, x => temp1 = x, 1, 8).OnComplete(
            () =>
            {
                hintHand.gameObject.SetActive(false);
            });
            });
        }
    }

    //更新金币显示
    public void UpdateCoins(int num)
    {
        // Only updates the label; the coin count itself is stored elsewhere.
        coinTxt.text = num.ToString();
    }

    //显示首条提示线
    public void DisplayFirstHintLine()
    {
        // The level is marked as hinted before the line count is checked, so a level with no hint
        // lines is still marked and is not charged again. Only the first hint line is activated.
        if (LevelMng.currentLevelObj.GetComponent<Level>().isDisplayHint == false)
        {
            LevelMng.currentLevelObj.GetComponent<Level>().isDisplayHint = true;
            if (LevelMng.currentLevelHintLines.Length > 0)
            {
                isHasHint = true;
                GameFCD.PlayNorAudioByName("AudioClip/Hint");
                LevelMng.currentLevelHintLines[0].SetActive(true);
            }
        }
    }

    IEnumerator EnableSkipBtn()
    {
        RectTransform recttrans = skipBtn.GetComponent<RectTransform>();
        // Resets to the start position, waits 1 s, then slides X to -133 over 0.5 s.
        recttrans.anchoredPosition = new Vector2(260f, 221);
        yield return new WaitForSeconds(1f);

        recttrans.DOAnchorPosX(-133f, 0.5f);
    }

    void SkipBtnClick()
    {
        // The skip button reuses the next-level path directly.
        NextBtnClick();
    }

    void NextBtnClick()
    {
        GameFCD.PlayNorAudioByName("AudioClip/Button");
        GameFacade.Instance.isOpenRewardImg = true;
        // On the last level it goes to ChapterPanel and returns before gameTimes and isHasHint are
        // reset.
        if (LevelMng.CurrentLevel>= LevelMng.levelObjs.Length)
        {
            GameFCD.ScreenDarken(UIPanelType.ChapterPanel, false);
            return;
        }
        // The counters are reset right away, so a hint press during the delay is not treated as a
        // replayed hint.
        gameTimes = 1;
        isHasHint = false;
        GameFCD.ScreenDarken();
        int temp = 0;
        DOTween.To(() => temp, x => temp = x, 1, 0.5f).OnComplete(
            () => {
                // Stops a pending hand reveal, rewinds the hint button and hides the skip button
                // before NextLevel. Init runs after NextLevel so the label shows the new level
                // number.
                if (hintHandTweener!=null)
                {
                    hintHandTweener.Kill();
                }

                StopHintBtnAnim();
                skipBtn.GetComponent<RectTransform>().anchoredPosition = new Vector2(260f, 221);
                LevelMng.NextLevel();
                Init();
                AdsManager.LevelStart("level." + LevelMng.CurrentLevel.ToString());
                StartCoroutine(CheckChallengeUpdate());
            }
            );
    }

    /// <summary>
    /// Waits 4 s, then unlocks challenge modes in stages keyed by HIGHEST_LEVEL, moving
    /// isOpenChallenge from 0 to 1 to 2 and saving each value to PlayerPrefs. Each stage slides the
    /// button in to 90.5, holds it for 2.5 s and slides it back. challengeSprites needs at least
    /// two entries.
    /// </summary>
    IEnumerator CheckChallengeUpdate()
    {
        yield return new WaitForSeconds(4f);
        RectTransform recttrans = challengeBtn.GetComponent<RectTransform>();
        if (LevelManager.HIGHEST_LEVEL > 100 && GameFCD.mainPanel.isOpenChallenge == 0)
        {
            GameFCD.mainPanel.isOpenChallenge = 1;
            PlayerPrefs.SetInt("IsOpenChallenge", 1);
            PlayerPrefs.Save();
            GameFCD.mainPanel.SetChallengeBtnIcon(LevelMng.challengeSprites[0], "挑战 " +LevelMng.ChallengeCurLevel1,true);
            GameFCD.challengePanel.falldownBtn.interactable = true;
            recttrans.anchoredPosition = new Vector2(-140f, 340);
            challengeImg.sprite = LevelMng.challengeSprites[0];
            recttrans.DOAnchorPosX(90.5f, 0.5f);
            yield return new WaitForSeconds(2.5f);
            recttrans.DOAnchorPosX(-140f, 0.5f);
        }

        // This test follows the first block in the same run, so with HIGHEST_LEVEL over 150 and
        // state 0, both stages play back to back in one call.
        if (LevelManager.HIGHEST_LEVEL > 150 && GameFCD.mainPanel.isOpenChallenge == 1)
        {
            GameFCD.mainPanel.isOpenChallenge = 2;
            PlayerPrefs.SetInt("IsOpenChallenge", 2);
            PlayerPrefs.Save();
            GameFCD.mainPanel.SetChallengeBtnIcon(LevelMng.challengeSprites[1], "挑战 " + LevelMng.ChallengeCurLevel2,true);
            GameFCD.challengePanel.hitheadBtn.interactable = true;
            recttrans.anchoredPosition = new Vector2(-140f, 340);
            challengeImg.sprite = LevelMng.challengeSprites[1];
            recttrans.DOAnchorPosX(90.5f, 0.5f);
            yield return new WaitForSeconds(2.5f);
            recttrans.DOAnchorPosX(-140f, 0.5f);
        }
    }
}
