/*
 * Menu panel for choosing between the two challenge modes. Awake wires the back button and both
 * challenge buttons to their handlers. OnEnter refreshes the coin text and enables each challenge
 * button according to the main panel's isOpenChallenge value. Choosing a challenge plays a click
 * sound, darkens toward ChlgPlayPanel and, after a half-second tween, asks LevelManager to
 * instantiate that challenge level. Pause, resume and exit only hide or show the panel's
 * GameObject.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// 挑战面板：坠落挑战和顶头挑战
/// </summary>
public class ChallengePanel : BasePanel
{
    private GameFacade gameFcd;
    private LevelManager levelMng;

    /// <summary>
    /// Fetches GameFacade.Instance on first use and returns the cached reference afterwards.
    /// </summary>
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

    /// <summary>
    /// Reads LevelManager through the facade on first use; later reads return the cached field.
    /// </summary>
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
    public Button falldownBtn;                          //坠落挑战
    [HideInInspector]
    public Button hitheadBtn;                           //顶头挑战
    private Button backBtn;                             //返回主界面
    private Text coinTxt;                               //金币数量

    void Awake()
    {
        coinTxt = transform.Find("Top/CoinTxt").GetComponent<Text>();
        backBtn = transform.Find("Top/BackBtn").GetComponent<Button>();
        falldownBtn = transform.Find("FalldownBtn").GetComponent<Button>();
        hitheadBtn = transform.Find("HitheadBtn").GetComponent<Button>();

        backBtn.onClick.AddListener(BackBtnClick);
        falldownBtn.onClick.AddListener(FalldownBtnClick);
        hitheadBtn.onClick.AddListener(HitheadBtnClick);
    }

    public override void OnEnter()
    {
        base.OnEnter();
        UpdateCoins(GameFCD.coinNum);
        gameObject.SetActive(true);
        //1:坠落挑战开启；2：两个挑战都开启
        falldownBtn.interactable = GameFCD.mainPanel.isOpenChallenge >= 1;
        // For example, isOpenChallenge 1 leaves hitheadBtn disabled while falldownBtn works, and 0
        // disables both.
        hitheadBtn.interactable = GameFCD.mainPanel.isOpenChallenge >= 2;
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

    private void FalldownBtnClick()
    {
        PlayChallenge(ChallengeType.FallDownALittle);
    }

    private void HitheadBtnClick()
    {
        PlayChallenge(ChallengeType.HitHead);
    }

    private void PlayChallenge(ChallengeType type)
    {
        GameFCD.PlayNorAudioByName("AudioClip/Button");
        // i is a throwaway counter; tweening it from 0 to 1 serves only as a 0.5 second timer
        // whose OnComplete loads the level.
        int i = 0;
        // 0.5秒延时，等屏幕变暗后加载挑战关卡
        DOTween.To(() => i, x => i = x, 1, 0.5f).OnComplete(() =>
        {
            // type is captured by the closure, so the level loaded is the one picked on this
            // click.
            LevelMng.LoadChallengeLevel(type);
        });
        GameFCD.SpriteDarken(UIPanelType.ChlgPlayPanel, false);
    }

    private void BackBtnClick()
    {
        GameFCD.PlayNorAudioByName("AudioClip/Button");
        // Back uses ScreenDarken with true toward the main panel, while starting a challenge uses
        // SpriteDarken with false.
        GameFCD.ScreenDarken(UIPanelType.MainPanel, true);
    }
}
