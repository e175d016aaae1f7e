/*
 * Level-selection menu showing one chapter of ten level buttons. Awake binds the ten buttons named
 * Level (k) to their zero-based slots. On each entry, UpdateLevels takes the chapter either from
 * the chapter panel's choice or from the current level, then sets each button's number, stars,
 * lock icon and interactability. A click saves the chosen level as current, darkens to the play
 * panel, loads the level after a half-second tween and reports the level start to AdsManager.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// 选关面板：显示一章的十个关卡
/// </summary>
public class LevelsPanel : BasePanel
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
    public bool isChapterLoad;                          //是否从章节面板进入
    [HideInInspector]
    public int chapterIndex = 1;                        //章节面板选择的章节（从1开始）

    private Text coinTxt;                               //金币数量
    private Text chapterTxt;                            //章节文字
    private Button backBtn;                             //返回主界面
    /// <summary>
    /// Fixed at ten, matching the ten levels per chapter used in the level arithmetic below.
    /// </summary>
    private Button[] levelBtns = new Button[10];        //本章十个关卡按钮
    private int currentChapter = 1;                     //当前显示的章节

    void Awake()
    {
        coinTxt = transform.Find("Top/CoinTxt").GetComponent<Text>();
        chapterTxt = transform.Find("Top/ChapterTxt").GetComponent<Text>();
        backBtn = transform.Find("Top/BackBtn").GetComponent<Button>();
        backBtn.onClick.AddListener(BackBtnClick);

        for (int k = 0; k < levelBtns.Length; k++)
        {
            int index = k;
            levelBtns[k] = transform.Find("Levels/Level (" + k + ")").GetComponent<Button>();
            levelBtns[k].onClick.AddListener(() => LevelBtnClick(index));
        }
    }

    public override void OnEnter()
    {
        base.OnEnter();
        UpdateCoins(GameFCD.coinNum);
        gameObject.SetActive(true);
        UpdateLevels();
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

    //刷新关卡按钮：章节面板选的章节，否则当前关卡所在章节
    private void UpdateLevels()
    {
        if (isChapterLoad)
        {
            currentChapter = chapterIndex;
        }
        else
        {
            // Chapter of the current level: level 10 gives 9 / 10 + 1 = 1, and level 11 gives 2.
            currentChapter = (LevelMng.CurrentLevel - 1) / 10 + 1;
        }
        chapterTxt.text = "第" + currentChapter + "章";

        int[] stars;
        // TryGetValue leaves stars null for a chapter with no saved array, and the loop then shows
        // zero stars.
        LevelMng.chapterDatasResult.TryGetValue(currentChapter, out stars);

        for (int k = 0; k < levelBtns.Length; k++)
        {
            // In chapter 3, slot k is level 20 + k + 1, so slots 0 to 9 show levels 21 to 30.
            int level = (currentChapter - 1) * 10 + k + 1;
            bool isUnlock = IsUnlock(level);
            // Locked levels always show zero stars, even if the saved array holds some.
            int starNum = (isUnlock && stars != null) ? stars[k] : 0;
            Transform btnTra = levelBtns[k].transform;

            btnTra.Find("Text").GetComponent<Text>().text = level.ToString();
            btnTra.Find("Star1").gameObject.SetActive(starNum >= 1);
            btnTra.Find("Star2").gameObject.SetActive(starNum >= 2);
            btnTra.Find("Star3").gameObject.SetActive(starNum >= 3);
            btnTra.Find("Lock").gameObject.SetActive(!isUnlock);
            levelBtns[k].interactable = isUnlock;
        }
    }

    //已解锁并且有这一关
    private bool IsUnlock(int level)
    {
        // The second check locks slots past the last prefab in a partial final chapter: with 25
        // prefabs, levels 26 to 30 stay locked even if HIGHEST_LEVEL is higher.
        return level <= LevelManager.HIGHEST_LEVEL && level <= LevelMng.levelObjs.Length;
    }

    private void LevelBtnClick(int index)
    {
        // Recomputed from currentChapter, which UpdateLevels set to the chapter on screen.
        int level = (currentChapter - 1) * 10 + index + 1;
        GameFCD.PlayNorAudioByName("AudioClip/Button");
        GameFacade.Instance.isOpenRewardImg = true;
        LevelMng.CurrentLevel = level;
        // Saved immediately, before the delayed load runs.
        PlayerPrefs.SetInt("CurrentLevel", level);
        PlayerPrefs.Save();

        int i = 0;
        // 0.5秒延时后加载关卡，和主界面开始游戏一样
        DOTween.To(() => i, x => i = x, 1, 0.5f).OnComplete(() =>
        {
            // level - 1 converts the level to the zero-based prefab index that LoadLevel expects.
            LevelMng.LoadLevel(level - 1);
        });
        GameFCD.SpriteDarken(UIPanelType.PlayPanel, false);
        // The reported string is the level number prefixed with "level.", for example "level.21".
        AdsManager.LevelStart("level." + level);
    }

    private void BackBtnClick()
    {
        GameFCD.PlayNorAudioByName("AudioClip/Button");
        GameFCD.ScreenDarken(UIPanelType.MainPanel, true);
    }
}
