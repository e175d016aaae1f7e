/*
 * Chapter-selection menu that groups the level prefabs into chapters of ten. Awake creates one
 * button per chapter, found by the name pattern Chapter (k), and binds each button to its
 * zero-based index. OnEnter refreshes the coins and each chapter's label, lock icon and
 * interactability from the saved highest level. Clicking a chapter tells LevelsPanel which
 * one-based chapter to show and then darkens the screen toward that panel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 章节面板：每十关一章
/// </summary>
public class ChapterPanel : BasePanel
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

    private Text coinTxt;                               //金币数量
    private Button backBtn;                             //返回主界面
    private Button[] chapterBtns;                       //章节按钮

    void Awake()
    {
        coinTxt = transform.Find("Top/CoinTxt").GetComponent<Text>();
        backBtn = transform.Find("Top/BackBtn").GetComponent<Button>();
        backBtn.onClick.AddListener(BackBtnClick);

        // Ceiling division: 25 level prefabs give (25 + 9) / 10 = 3 chapters, so a partial last
        // chapter still gets a button. The scene must contain that many Chapter (k) objects, or
        // GetComponent is called on a null Find result.
        int chapterCount = (LevelMng.levelObjs.Length + 9) / 10;
        chapterBtns = new Button[chapterCount];
        for (int k = 0; k < chapterCount; k++)
        {
            // Copy of the loop variable, so each listener captures its own chapter index instead
            // of the shared k.
            int index = k;
            chapterBtns[k] = transform.Find("Chapters/Chapter (" + k + ")").GetComponent<Button>();
            chapterBtns[k].onClick.AddListener(() => ChapterBtnClick(index));
        }
    }

    public override void OnEnter()
    {
        base.OnEnter();
        UpdateCoins(GameFCD.coinNum);
        gameObject.SetActive(true);
        UpdateChapters();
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

    //章节的第一关解锁了，章节才能点
    private void UpdateChapters()
    {
        for (int k = 0; k < chapterBtns.Length; k++)
        {
            bool isUnlock = IsUnlock(k);
            // Labels are one-based while the loop index is zero-based.
            chapterBtns[k].transform.Find("Text").GetComponent<Text>().text = (k + 1).ToString();
            chapterBtns[k].transform.Find("Lock").gameObject.SetActive(!isUnlock);
            chapterBtns[k].interactable = isUnlock;
        }
    }

    private bool IsUnlock(int index)
    {
        // A chapter opens once its first level is reached: index 1 covers levels 11 to 20 and
        // unlocks when HIGHEST_LEVEL is at least 11.
        return index * 10 + 1 <= LevelManager.HIGHEST_LEVEL;
    }

    private void ChapterBtnClick(int index)
    {
        GameFCD.PlayNorAudioByName("AudioClip/Button");
        // isChapterLoad makes LevelsPanel show chapterIndex instead of the chapter of the current
        // level; the index is converted to one-based on the next line.
        GameFCD.levelsPanel.isChapterLoad = true;
        GameFCD.levelsPanel.chapterIndex = index + 1;
        GameFCD.ScreenDarken(UIPanelType.LevelsPanel, false);
    }

    private void BackBtnClick()
    {
        GameFCD.PlayNorAudioByName("AudioClip/Button");
        GameFCD.ScreenDarken(UIPanelType.MainPanel, true);
    }
}
