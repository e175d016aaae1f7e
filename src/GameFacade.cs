/*
 * Acts as the scene-wide hub that other scripts reach through the static Instance set in Awake,
 * holding the coin and hint counts, the cached UI panels and the sibling LevelManager,
 * AudioManager and AdsManager components. Awake adapts the canvas and camera to the screen, loads
 * or seeds saved values, runs a once-per-calendar-day reset, caches the panels and opens
 * MainPanel. Panel changes go through the fade methods, which pop the current panel and push the
 * next one behind a full-screen fade. Coins live in coinNum; some methods only refresh the panels
 * and others only save, so callers pick the pair they need.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class GameFacade : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake with no duplicate check, so a second GameFacade would replace the first
    /// one.
    /// </summary>
    private static GameFacade instance;

    public static GameFacade Instance
    {
        get
        {
            return instance;
        }
    }

    public Image screenMask;        //遮罩

    public Image screenButtonMask;        //遮罩

    public GameObject spriteMask;   //Sprite遮罩

    [Tooltip("是否是评测包")]
    public bool isTestPackage;
    public UIManager UIMng
    {
        get
        {
            // Fetched lazily so the getter still works if UIManager.Instance was not ready when
            // this component was created.
            if (uiManager == null)
            {
                uiManager = UIManager.Instance;
            }
            return uiManager;
        }
    }

    private UIManager uiManager;

    [HideInInspector]
    public Vector2 ScreenSize;

    public Canvas canvas;

    public Camera mainCamera;

    [HideInInspector]
    public AudioManager audioMng;

    private AudioSource musicAudio;
    private AudioSource normalAudio;
    private AudioSource otherAudio;

    [HideInInspector]
    public bool isMusicOff = false;

    [HideInInspector]
    public bool isNormalOff = false;
    [HideInInspector]
    public LevelManager LevelMng;

    [HideInInspector]
    public AdsManager adsMng;

    [HideInInspector]
    public LevelsPanel levelsPanel;

    [HideInInspector]
    public ChapterPanel chapterPanel;
    [HideInInspector]
    public ShopPanel shopPanel;
    [HideInInspector]
    public MainPanel mainPanel;
    [HideInInspector]
    public PlayPanel playPanel;
    [HideInInspector]
    public PassPanel passPanel;
    [HideInInspector]
    public ChallengePanel challengePanel;
    [HideInInspector]
    public ChlgPlayPanel chlgPlayPanel;

    /// <summary>
    /// Whatever is set in the Inspector is overwritten in Awake by the saved value, or by 0 on
    /// first run.
    /// </summary>
    [HideInInspector]
    public int coinNum = 100;

    [HideInInspector]
    public int hintNum;

    /// <summary>
    /// Together with EndDoubleRewardTime, marks the double-reward window that DoubleRewardTimeCtrl
    /// opens and Update closes.
    /// </summary>
    private bool isActiveRewardTime = false;
    private DateTime EndDoubleRewardTime;

    [Tooltip("是否显示广告按键")]
    public bool isShowBtn = true;
    //奖励翻倍
    [HideInInspector]
    public bool isOpenRewardImg = false;

    // Use this for initialization
    private void Awake()
    {
        // Set before anything else so panels and managers reached later in Awake can already use
        // GameFacade.Instance.
        instance = this;

        // The three managers must sit on the same GameObject; audioMng is read on the next lines,
        // so a missing AudioManager stops Awake there.
        LevelMng = GetComponent<LevelManager>();
        audioMng = GetComponent<AudioManager>();
        adsMng = GetComponent<AdsManager>();

        musicAudio = audioMng.bgAudio;
        normalAudio = audioMng.normalAudio;
        otherAudio = audioMng.otherAudio;

        //双分辨率自适应
        float c = 1.77778f;
        float cc = (float)Screen.height / Screen.width;
        // Keeps the reference width at 1080 and stretches the height with the screen's aspect: a
        // 1080x2340 screen gives cc about 2.167, so h is 1920 * (2.167 / 1.778), about 2340, while
        // a 1080x1920 screen keeps 1920.
        float h = 1920f * (cc / c);

        canvas.GetComponent<CanvasScaler>().referenceResolution = new Vector2(1080f, h);

        #region 相机适配
        float real_ratio_camera = (float)Screen.width / Screen.height;
        float orthSize = mainCamera.orthographicSize;
        // Scales the orthographic half-height so the visible world width matches a 9:16 screen: at
        // 1080x2340 the ratio is about 0.4615, so the size grows by 0.5625 / 0.4615, about 1.22,
        // and at exactly 9:16 it is unchanged.
        float tarSize = orthSize * (0.5625f / real_ratio_camera);
        mainCamera.orthographicSize = tarSize;

        // Half-width and half-height of the visible area in world units, since orthographicSize is
        // half the view height and multiplying by width/height gives half the width.
        ScreenSize = new Vector2(mainCamera.orthographicSize * real_ratio_camera, mainCamera.orthographicSize);
        #endregion

        if (PlayerPrefs.HasKey("CoinNum"))
        {
            coinNum = PlayerPrefs.GetInt("CoinNum");
        }
        else
        {
            PlayerPrefs.SetInt("CoinNum", 0);
            coinNum = 0;
        }

        // Compares the whole date, so the same day of another month counts as a new day too; a
        // missing "Day" key reads as "0" and always triggers the reset on first run.
        if (!DateTime.Now.ToString("yyyy-MM-dd").Equals(PlayerPrefs.GetString("Day", "0")))
        {
            //刷新换肤
            TimeManager.Instance.SetTimerState(TimerName.ThemeTimer.ToString(), "true");
            TimeManager.Instance.SetTimerState(TimerName.BallTimer.ToString(), "true");

            //刷新每日
            PlayerPrefs.SetString("DailyPanel", "true");
            PlayerPrefs.SetString("DailyTimer3", "true");
            PlayerPrefs.SetString("DailyTimer7", "true");
            PlayerPrefs.SetString("DailyTimer15", "true");
            PlayerPrefs.SetString("DailyTimer25", "true");
            PlayerPrefs.SetFloat("GameTimerData", 0);

            //记录日期
            PlayerPrefs.SetString("Day", DateTime.Now.ToString("yyyy-MM-dd"));
        }

        // Overrides only the in-memory count; the 99999 reaches PlayerPrefs only when something
        // later saves coinNum.
        if (isTestPackage)
        {
            coinNum = 99999;
        }

        if (PlayerPrefs.HasKey("HINT"))
        {
            hintNum = PlayerPrefs.GetInt("HINT");
        }
        else
        {
            // Unlike CoinNum and starAll, a missing HINT key is not written back here.
            hintNum = 0;
        }

        if (!PlayerPrefs.HasKey("starAll"))
        {
            PlayerPrefs.SetInt("starAll", 0);
        }

        // Panels must be cached before UpdateCoins below, which calls each of them directly.
        levelsPanel = (LevelsPanel)UIManager.Instance.GetPanel(UIPanelType.LevelsPanel);
        chapterPanel = (ChapterPanel)UIManager.Instance.GetPanel(UIPanelType.ChapterPanel);
        shopPanel = (ShopPanel)UIManager.Instance.GetPanel(UIPanelType.ShopPanel);
        mainPanel = (MainPanel)UIManager.Instance.GetPanel(UIPanelType.MainPanel);
        playPanel = (PlayPanel)UIManager.Instance.GetPanel(UIPanelType.PlayPanel);
        passPanel = (PassPanel)UIManager.Instance.GetPanel(UIPanelType.PassPanel);
        challengePanel = (ChallengePanel)UIManager.Instance.GetPanel(UIPanelType.ChallengePanel);
        chlgPlayPanel = (ChlgPlayPanel)UIManager.Instance.GetPanel(UIPanelType.ChlgPlayPanel);

        // Moving both masks to the end of their parent's children draws them over every panel
        // added before this point.
        screenMask.transform.SetAsLastSibling();
        screenButtonMask.transform.SetAsLastSibling();

        UpdateCoins(coinNum);
        passPanel.UpdateCoins(coinNum);

        // Every cached panel starts hidden so that the PushPanel below leaves only MainPanel
        // showing.
        UIMng.panelDict[UIPanelType.LevelsPanel].gameObject.SetActive(false);
        UIMng.panelDict[UIPanelType.ChapterPanel].gameObject.SetActive(false);
        UIMng.panelDict[UIPanelType.ShopPanel].gameObject.SetActive(false);
        UIMng.panelDict[UIPanelType.MainPanel].gameObject.SetActive(false);
        UIMng.panelDict[UIPanelType.PlayPanel].gameObject.SetActive(false);
        UIMng.panelDict[UIPanelType.PassPanel].gameObject.SetActive(false);
        UIMng.panelDict[UIPanelType.ChallengePanel].gameObject.SetActive(false);
        UIMng.panelDict[UIPanelType.ChlgPlayPanel].gameObject.SetActive(false);

        UIMng.PushPanel(UIPanelType.MainPanel);
    }

    private void Start()
    {
        // For the listed channels the ad button keeps its Inspector value; every other channel
        // waits for the check below.
        switch (TJApp.channel)
        {
            case "jiuyou":
            case "oppo":
            case "meizu":
            case "qihoo":
            case "baidu":
            case "4399":
            case "toutiao":
            case "lenovo":
                break;
            default:
                StartCoroutine(WaitForAdConfig());
                break;
        }




    }
    IEnumerator WaitForAdConfig()
    {
        // Realtime wait, so a zero time scale does not delay the check; TJCfg.adOpen is read once
        // after one second and never again.
        yield return new WaitForSecondsRealtime(1f);
        if (!TJCfg.adOpen)
        {
            isShowBtn = false;
        }
    }
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            TJApp.Quit();
            
        }

        if (isActiveRewardTime)
        {
            // Checked every frame; once the current time passes the end time the window closes and
            // PassPanel stops doubling rewards.
            if (DateTime.Now.CompareTo(EndDoubleRewardTime) >= 0)
            {
                isActiveRewardTime = false;
                passPanel.isRewardDouble = false;
            }
        }
    }

    /// <summary>
    /// 摄像机镜头推移
    /// </summary>
    /// <param name="startPos">起始位置</param>
    /// <param name="endPos">终点位置</param>
    /// <param name="time">过渡时间</param>
    public void CameraAnim(Vector2 startPos, Vector2 endPos, float time)
    {
        mainCamera.transform.position = startPos;
        // The tween starts from the position set just above; it moves a Vector3 built from the
        // Vector2 endPos, so the camera's z becomes 0.
        mainCamera.transform.DOMove(endPos, time);
    }


    /// <summary>
    /// 屏幕变暗
    /// </summary>
    public void ScreenDarken(UIPanelType panelType, bool isHome = false)
    {
        // Enabled for the whole transition and disabled only when the fade-out finishes.
        screenButtonMask.enabled = true;
        screenMask.DOFade(1, 0.5f).OnComplete(() =>
        {
            // The swap happens while the screen is fully covered: the old panel is popped, and
            // with isHome the stack is cleared after that pop, before the new panel is pushed.
            UIMng.PopPanel();
            screenMask.DOFade(0, 0.5f).OnComplete(() =>
            {
                screenButtonMask.enabled = false;
            });

            if (isHome == true)
            {
                UIMng.panelStack.Clear();
            }

            UIMng.PushPanel(panelType);
        });
    }
    /// <summary>
    /// 屏幕变暗
    /// </summary>
    public void ScreenDarken()
    {
        screenButtonMask.enabled = true;

        // Fades to black and back with no panel change, one second in all.
        screenMask.DOFade(1, 0.5f).OnComplete(() =>
        {
            screenMask.DOFade(0, 0.5f).OnComplete(() =>
            {
                screenButtonMask.enabled = false;
            });

        });
    }

    /// <summary>
    /// 圆形遮罩
    /// </summary>
    public void SpriteDarken(UIPanelType panelType, bool isHome = false)
    {
        Debug.Log("***********");
        screenButtonMask.enabled = true;

        screenMask.DOFade(1, 0.5f).OnComplete(() =>
        {
            Debug.Log("***********");
            UIMng.PopPanel();

            // Resets the circle to a small scale each time so it always grows from the same size,
            // 0.05 up to 4 over half a second.
            spriteMask.transform.localScale = Vector3.one * 0.05f;
            spriteMask.SetActive(true);
            // Clears the full-screen mask at once instead of fading it, leaving the growing circle
            // to carry the reveal.
            screenMask.color = new Color(0, 0, 0, 0);
            spriteMask.transform.DOScale(4, 0.5f).OnComplete(() =>
            {
                screenButtonMask.enabled = false;
                spriteMask.SetActive(false);
            });
            if (isHome == true)
            {
                UIMng.panelStack.Clear();
            }


            Debug.Log("***********");
            UIMng.PushPanel(panelType);
            Debug.Log("***********");
        });
    }
    /// <summary>
    /// 更新颜料
    /// </summary>
    /// <param name="usedInk"></param>
    public void UpdateInk(float usedInk)
    {
        playPanel.UpdateInk(usedInk);
    }

    /// <summary>
    /// 获取颜料
    /// </summary>
    /// <returns></returns>
    public int GetInk()
    {
        return playPanel.GetInk();
    }

    /// <summary>
    /// 更新硬币
    /// </summary>
    /// <param name="num"></param>
    public void UpdateCoins(int num)
    {
        // Refreshes five panels and does not save; PassPanel and the challenge panels are not
        // updated here, which is why Awake calls passPanel.UpdateCoins separately.
        coinNum = num;

        levelsPanel.UpdateCoins(num);
        chapterPanel.UpdateCoins(num);

        shopPanel.UpdateCoins(num);
        mainPanel.UpdateCoins(num);

        playPanel.UpdateCoins(num);
    }

    /// <summary>
    /// 保存硬币数据
    /// </summary>
    public void SaveCoinData()
    {
        PlayerPrefs.SetInt("CoinNum", coinNum);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// 获取硬币
    /// </summary>
    /// <param name="addCoin">增加硬币数量</param>
    public void GetCoin(int addCoin)
    {
        // Saves at once but does not refresh any panel, so displays keep the old count until
        // UpdateCoins is called.
        coinNum += addCoin;
        PlayerPrefs.SetInt("CoinNum", coinNum);
        PlayerPrefs.Save();

    }


    /// <summary>
    /// 暂停或者开启背景music
    /// </summary>
    /// <param name="active"></param>
    public void MusicAudioCtrl(bool active)
    {
        // true stops the background music and false starts it.
        if (active)
        {
            audioMng.StopBGM();
        }
        else
        {
            audioMng.PlayBGM();
        }
    }

    /// <summary>
    /// 暂定或开启音效音量
    /// </summary>
    /// <param name="active"></param>
    public void NormalAudioCtrl(bool active)
    {
        if (normalAudio != null)
        {
            // true mutes both effect sources; either one is skipped if AudioManager did not assign
            // it.
            normalAudio.mute = active;
        }
        if (otherAudio != null)
        {
            otherAudio.mute = active;
        }


    }

    /// <summary>
    /// 双倍奖励时间
    /// </summary>
    public void DoubleRewardTimeCtrl()
    {
        passPanel.isRewardDouble = true;

        //记录结束时间
        EndDoubleRewardTime = DateTime.Now.AddMinutes(30.0);
        isActiveRewardTime = true;
    }

    #region 音乐管理
    //音乐播放
    public void PlayBGM()
    {
        audioMng.PlayBGM();
    }

    //音乐暂停
    public void StopBGM()
    {
        audioMng.StopBGM();
    }
    //播放音效
    public void PlayNorAudioByName(string clip_name)
    {
        audioMng.PlayNorAudioByName(clip_name);
    }

    public void PlayOthAudioByName(string clip_name)
    {
        audioMng.PlayOthAudioByName(clip_name);
    }

    public void PlayRepeatAudioByName(string clip_name)
    {

        // Each call makes its own GameObject and AudioSource, so calls overlap instead of cutting
        // each other off; the clip name is a Resources path.
        AudioSource audioSource = new GameObject("REPEATAUDIO").AddComponent<AudioSource>();
        audioSource.clip = Resources.Load<AudioClip>(clip_name);
        audioSource.Play();
        //销毁游戏物体
        GameObject.Destroy(audioSource.gameObject, audioSource.clip.length);

    }
    #endregion

    /// <summary>
    /// 兑换码处理
    /// </summary>
    public void RedeemGift(int giftType, int num)
    {
        mainPanel.RedeemGift(giftType, num);
    }


    /// <summary>
    /// 掉落金币特效
    /// </summary>
    /// <param name="coinNum"></param>
    public void FalldownCoinEffect(int coinNum)
    {
        // The parameter hides the field, so this.coinNum is needed to add to the stored total; the
        // new total is saved, but the panels refreshed by UpdateCoins are not.
        this.coinNum += coinNum;
        SaveCoinData();
        chlgPlayPanel.FalldownCoinEffect(coinNum);
    }
}
