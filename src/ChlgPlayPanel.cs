/*
 * In-game interface for challenge levels: a coin display, a back button, a settings window with
 * sound and music toggles, and a game-over window. OnEnter resets isStarted and hides both windows
 * every time the panel is entered. The toggles flip flags on GameFacade, apply them, and then ask
 * the main and play panels to redraw their own toggle icons so all three panels agree.
 * FalldownCoinEffect animates the coin text toward an already-updated total, GameOver shows the
 * win or lose state, and leaving destroys the current challenge level before returning to the main
 * menu.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// 挑战关卡的游戏界面
/// </summary>
public class ChlgPlayPanel : BasePanel
{
    private GameFacade gameFcd;
    private LevelManager levelMng;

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
    public bool isPlayFalldownUIAnim = true;            //第一次坠落挑战要等界面动画
    [HideInInspector]
    public bool isStarted;                              //顶头挑战是否已开始

    private Text coinTxt;                               //金币数量
    private Button backBtn;                             //返回主界面

    private Transform settingPanel;                     //设置窗口
    private Button settingBtn;                          //设置按钮
    private Button audioBtn;                            //音效按钮
    private Button musicBtn;                            //音乐按钮
    private Button settingCloseBtn;                     //设置关闭按钮

    private Transform gameOverPanel;                    //结算窗口
    private Text resultTxt;                             //结算文字

    void Awake()
    {
        settingPanel = transform.Find("SettingPanel");
        gameOverPanel = transform.Find("GameOver");

        coinTxt = transform.Find("Top/CoinTxt").GetComponent<Text>();
        backBtn = transform.Find("Top/BackBtn").GetComponent<Button>();
        settingBtn = transform.Find("Top/SettingBtn").GetComponent<Button>();
        audioBtn = transform.Find("SettingPanel/AudioBtn").GetComponent<Button>();
        musicBtn = transform.Find("SettingPanel/MusicBtn").GetComponent<Button>();
        settingCloseBtn = transform.Find("SettingPanel/CloseBtn").GetComponent<Button>();
        resultTxt = transform.Find("GameOver/ResultTxt").GetComponent<Text>();

        backBtn.onClick.AddListener(BackBtnClick);
        settingBtn.onClick.AddListener(SettingBtnClick);
        audioBtn.onClick.AddListener(AudioBtnClick);
        musicBtn.onClick.AddListener(MusicBtnClick);
        settingCloseBtn.onClick.AddListener(SettingCloseBtnClick);

        // Called in Awake so the toggle icons match the stored audio flags before the panel is
        // first shown.
        UpdateAudioActive();
    }

    public override void OnEnter()
    {
        base.OnEnter();
        UpdateCoins(GameFCD.coinNum);
        gameObject.SetActive(true);
        // Cleared on each entry, so every challenge begins in its not-started state.
        isStarted = false;
        settingPanel.gameObject.SetActive(false);
        gameOverPanel.gameObject.SetActive(false);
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
    }

    public void UpdateCoins(int num)
    {
        coinTxt.text = num.ToString();
    }

    private void SettingBtnClick()
    {
        GameFCD.PlayNorAudioByName("AudioClip/Button");
        settingPanel.gameObject.SetActive(true);
    }

    private void SettingCloseBtnClick()
    {
        GameFCD.PlayNorAudioByName("AudioClip/Button");
        settingPanel.gameObject.SetActive(false);
    }

    private void AudioBtnClick()
    {
        // The flag is flipped first and the new value is passed on, so NormalAudioCtrl receives
        // true when sound has just been turned off.
        GameFCD.isNormalOff = !GameFCD.isNormalOff;
        GameFCD.NormalAudioCtrl(GameFCD.isNormalOff);
        audioBtn.transform.Find("On").gameObject.SetActive(!GameFCD.isNormalOff);
        audioBtn.transform.Find("Off").gameObject.SetActive(GameFCD.isNormalOff);
        // The other panels keep their own icons, so they are refreshed here; this panel's icons
        // were set just above.
        GameFCD.mainPanel.UpdateAudioActive();
        GameFCD.playPanel.UpdateAudioActive();
    }

    private void MusicBtnClick()
    {
        GameFCD.isMusicOff = !GameFCD.isMusicOff;
        GameFCD.MusicAudioCtrl(GameFCD.isMusicOff);
        musicBtn.transform.Find("On").gameObject.SetActive(!GameFCD.isMusicOff);
        musicBtn.transform.Find("Off").gameObject.SetActive(GameFCD.isMusicOff);
        // Same cross-panel sync as the sound toggle, for the music icons.
        GameFCD.mainPanel.UpdateAudioActive();
        GameFCD.playPanel.UpdateAudioActive();
    }

    /// <summary>
    /// Each button has On and Off children, and exactly one of them is active, chosen from the
    /// facade's off flags.
    /// </summary>
    public void UpdateAudioActive()
    {
        audioBtn.transform.Find("On").gameObject.SetActive(!GameFCD.isNormalOff);
        audioBtn.transform.Find("Off").gameObject.SetActive(GameFCD.isNormalOff);
        musicBtn.transform.Find("On").gameObject.SetActive(!GameFCD.isMusicOff);
        musicBtn.transform.Find("Off").gameObject.SetActive(GameFCD.isMusicOff);
    }

    /// <summary>
    /// 坠落挑战金币特效：金币已由 GameFacade 加上并保存，这里只让数字滚动到新的总数
    /// </summary>
    public void FalldownCoinEffect(int num)
    {
        GameFCD.PlayNorAudioByName("AudioClip/Coin");
        // Worked example: if the total is now 150 and num is 50, the text rolls from 100 up to 150
        // over one second.
        int coin = GameFCD.coinNum;
        int tempCoin = GameFCD.coinNum - num;
        DOTween.To(() => tempCoin, x => tempCoin = x, coin, 1).OnUpdate(() =>
        {
            coinTxt.text = tempCoin.ToString();
        }).OnComplete(() =>
        {
            // Writes coin directly, so the text always ends on the saved total.
            coinTxt.text = coin.ToString();
        });
    }

    /// <summary>
    /// 挑战结束，显示成功或失败
    /// </summary>
    public void GameOver(bool isWin)
    {
        // The Win and Lose children are mutually exclusive; the result text is set before the
        // window is shown.
        gameOverPanel.Find("Win").gameObject.SetActive(isWin);
        gameOverPanel.Find("Lose").gameObject.SetActive(!isWin);
        resultTxt.text = isWin ? "挑战成功" : "挑战失败";
        gameOverPanel.gameObject.SetActive(true);
    }

    private void BackBtnClick()
    {
        GameFCD.PlayNorAudioByName("AudioClip/Button");
        // The challenge level object is destroyed on leaving; the null check covers a back press
        // when no level is loaded.
        if (LevelMng.currentLevelObj != null)
        {
            Destroy(LevelMng.currentLevelObj);
        }
        // The result window is closed before the transition to the main panel starts.
        gameOverPanel.gameObject.SetActive(false);
        GameFCD.ScreenDarken(UIPanelType.MainPanel, true);
    }
}
