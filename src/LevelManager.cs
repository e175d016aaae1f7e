/*
 * Central store for level progress and the active level. Awake loads the highest level, the
 * current level, the per-chapter star arrays, challenge progress and skin indices from
 * PlayerPrefs, then applies the saved theme. Loading a level replaces currentLevelObj with a fresh
 * prefab instance, hides its hint lines and resets the play panel. Reaching a target goes through
 * LevelPass, which either opens the pass panel for a normal level or advances fall-challenge
 * progress and grants coins. Skin methods swap sprites on the ball and background renderers, and
 * ink calls are forwarded to GameFacade.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 关卡管理：进度存档、关卡加载、过关、挑战关卡和皮肤。
/// 挂在场景 "Scripts" 物体上，排在 GameFacade 之前，Awake 里读取全部存档。
/// </summary>
public class LevelManager : MonoBehaviour
{
    private GameFacade gameFcd;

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

    #region 进度
    /// <summary>
    /// 已解锁的最高关卡（从 1 开始）
    /// </summary>
    public static int HIGHEST_LEVEL = 1;

    /// <summary>
    /// 当前关卡（从 1 开始）
    /// </summary>
    [HideInInspector]
    public int CurrentLevel = 1;

    //所有关卡预制体
    public GameObject[] levelObjs;

    //测试模式
    public bool isTest;

    /// <summary>
    /// 每章（10 关）的星数：章节 id（从 1 开始）-> int[10]
    /// </summary>
    public Dictionary<int, int[]> chapterDatasResult = new Dictionary<int, int[]>();

    //每章关卡数
    private const int CHAPTER_LEVEL_COUNT = 10;
    #endregion

    #region 挑战关卡
    //挑战关卡图标（0：坠落，1：顶球）
    public Sprite[] challengeSprites;

    //坠落挑战当前关卡（从 1 开始）
    [HideInInspector]
    public int ChallengeCurLevel1 = 1;

    //顶球挑战当前关卡（从 1 开始）
    [HideInInspector]
    public int ChallengeCurLevel2 = 1;

    //坠落挑战关卡预制体
    public GameObject[] falldownLevelObjs;

    //顶球挑战关卡预制体
    public GameObject[] hitheadLevelObjs;

    /// <summary>
    /// 坠落挑战过关奖励的金币
    /// </summary>
    public const int FALLDOWN_REWARD = 50;
    #endregion

    #region 当前关卡
    /// <summary>
    /// Instance of the level being played, normal or challenge; every load destroys the previous
    /// one first, and ChlgPlayPanel also destroys it on leaving.
    /// </summary>
    [HideInInspector]
    public GameObject currentLevelObj;

    //当前关卡的提示线（隐藏）
    [HideInInspector]
    public GameObject[] currentLevelHintLines = new GameObject[0];

    /// <summary>
    /// Chooses the branch LevelPass takes: normal leads to the pass panel, and any other value is
    /// handled as a fall challenge.
    /// </summary>
    [HideInInspector]
    public GameModel gameModel;

    [HideInInspector]
    public ChallengeType challengeType;

    /// <summary>
    /// Checked by PhysicsLine before it lets a new line start.
    /// </summary>
    [HideInInspector]
    public bool isEnableDrawLine;

    //本关是否已过关
    [HideInInspector]
    public bool isPassLevel;

    //是否限制画线次数
    [HideInInspector]
    public bool isDrawLimit;

    //剩余画线次数
    [HideInInspector]
    public int drawTimes;
    #endregion

    #region 皮肤
    //颜料颜色
    public Color[] inkSkinObjs;
    [HideInInspector]
    public int inkIndex;

    //小球皮肤
    public Sprite[] ballSprites;
    [HideInInspector]
    public int ballIndex;
    [HideInInspector]
    public int ballPreviousIndex;
    //当前关卡小球
    [HideInInspector]
    public SpriteRenderer ballRenderer;

    //主题背景
    public Sprite[] themeSprites;
    /// <summary>
    /// When this is unassigned, SetThemeSkin still records the index but no sprite changes.
    /// </summary>
    public SpriteRenderer themeRenderer;
    [HideInInspector]
    public int themeIndex;
    [HideInInspector]
    public int themePreviousIndex;
    #endregion

    void Awake()
    {
        //关卡进度
        HIGHEST_LEVEL = PlayerPrefs.GetInt("HIGHEST_LEVEL", 1);
        // Both default to 1 when no save exists, so a fresh install starts at level 1 with only
        // level 1 unlocked.
        CurrentLevel = PlayerPrefs.GetInt("CurrentLevel", 1);

        //每章星数
        int levelCount = levelObjs != null ? levelObjs.Length : 0;
        // Ceiling division by ten: 23 prefabs give (23 + 9) / 10 = 3 chapters, with ids 1 to 3.
        int chapterCount = (levelCount + CHAPTER_LEVEL_COUNT - 1) / CHAPTER_LEVEL_COUNT;
        // Cleared first so the Add calls below cannot hit an existing key.
        chapterDatasResult.Clear();
        for (int id = 1; id <= chapterCount; id++)
        {
            chapterDatasResult.Add(id, LoadChapterData(id));
        }

        //挑战进度
        ChallengeCurLevel1 = PlayerPrefs.GetInt("ChallengeCurLevel1", 1);
        ChallengeCurLevel2 = PlayerPrefs.GetInt("ChallengeCurLevel2", 1);

        //皮肤（商店保存）
        inkIndex = PlayerPrefs.GetInt("InkIndex", 0);
        ballIndex = PlayerPrefs.GetInt("BallIndex", 0);
        themeIndex = PlayerPrefs.GetInt("ThemeIndex", 0);

        // Only the theme is applied at startup; inkIndex and ballIndex are just stored here.
        SetThemeSkin(themeIndex);
    }

    #region 进度存档
    /// <summary>
    /// 读取一章的星数，存档格式 "3,2,0,..."
    /// </summary>
    private int[] LoadChapterData(int chapterID)
    {
        // Starts as all zeros, so a missing key or a short or unparsable string leaves the
        // remaining levels at zero stars. Example: the saved string "3,1" yields
        // 3,1,0,0,0,0,0,0,0,0.
        int[] result = new int[CHAPTER_LEVEL_COUNT];
        string key = "Chapter" + chapterID;
        if (PlayerPrefs.HasKey(key))
        {
            string[] datas = PlayerPrefs.GetString(key).Split(',');
            // Entries past the tenth are ignored.
            for (int i = 0; i < datas.Length && i < result.Length; i++)
            {
                int star;
                if (int.TryParse(datas[i], out star))
                {
                    result[i] = star;
                }
            }
        }
        return result;
    }

    /// <summary>
    /// 保存一章的星数
    /// </summary>
    public void SavePassLevelData(int chapterID)
    {
        // Writes back the in-memory array for this chapter. The id must already be a key, as Awake
        // creates one per chapter, or the indexer throws.
        PlayerPrefs.SetString("Chapter" + chapterID, string.Join(",", chapterDatasResult[chapterID]));
        PlayerPrefs.Save();
    }

    /// <summary>
    /// 通过当前关卡：通过的是最高关卡时解锁下一关
    /// </summary>
    public void GamePass()
    {
        // Replaying an earlier level leaves progress unchanged; passing level 5 when HIGHEST_LEVEL
        // is 5 raises it to 6 and saves it.
        if (CurrentLevel >= HIGHEST_LEVEL)
        {
            HIGHEST_LEVEL = CurrentLevel + 1;
            PlayerPrefs.SetInt("HIGHEST_LEVEL", HIGHEST_LEVEL);
            PlayerPrefs.Save();
        }
    }
    #endregion

    #region 关卡加载
    /// <summary>
    /// 加载关卡（下标从 0 开始）
    /// </summary>
    public void LoadLevel(int index)
    {
        if (currentLevelObj != null)
        {
            Destroy(currentLevelObj);
        }

        // index is zero-based, so level 7 is levelObjs[6]; an index at or past the array length
        // throws.
        currentLevelObj = Instantiate(levelObjs[index]);

        //提示线先隐藏，点提示时再显示
        List<GameObject> hintLines = new List<GameObject>();
        Level level = currentLevelObj.GetComponent<Level>();
        // Null entries in hintlineObjs are skipped, so currentLevelHintLines holds only real
        // objects.
        if (level != null && level.hintlineObjs != null)
        {
            for (int i = 0; i < level.hintlineObjs.Length; i++)
            {
                if (level.hintlineObjs[i] != null)
                {
                    GameObject line = level.hintlineObjs[i].gameObject;
                    line.SetActive(false);
                    hintLines.Add(line);
                }
            }
        }
        // Replaced on every load, so hint lines from the destroyed level are not kept.
        currentLevelHintLines = hintLines.ToArray();

        // The play panel's drawing state is reset only after the new level exists.
        GameFCD.playPanel.DrawModelInit();
        GameFCD.adsMng.EnableCommentPanel();
    }

    /// <summary>
    /// 下一关
    /// </summary>
    public void NextLevel()
    {
        // Progress is saved before loading; CurrentLevel - 1 converts the one-based level to the
        // array index.
        CurrentLevel++;
        PlayerPrefs.SetInt("CurrentLevel", CurrentLevel);
        PlayerPrefs.Save();

        LoadLevel(CurrentLevel - 1);
    }

    /// <summary>
    /// 小球碰到目标，每关只触发一次
    /// </summary>
    public void LevelPass()
    {
        // Once set, any later call returns at once; no method in this class sets it back to false.
        if (isPassLevel)
        {
            return;
        }
        isPassLevel = true;

        if (gameModel == GameModel.normal)
        {
            //变暗前记下剩余颜料
            int ink = GetInk();
            GameFCD.ScreenDarken(UIPanelType.PassPanel);
            // The coroutine receives the ink value that was read before the transition.
            StartCoroutine(WaitPassPanel(ink));
        }
        else
        {
            //坠落挑战过关
            ChallengeCurLevel1++;
            PlayerPrefs.SetInt("ChallengeCurLevel1", ChallengeCurLevel1);
            PlayerPrefs.Save();

            // Hands the fixed FALLDOWN_REWARD amount to GameFacade.
            GameFCD.FalldownCoinEffect(FALLDOWN_REWARD);
        }
    }

    /// <summary>
    /// 等结算面板进入（OnEnter 会重置星星）后再结算
    /// </summary>
    IEnumerator WaitPassPanel(int ink)
    {
        // Polls once per frame until the pass panel is on top of the UI stack, which means its
        // OnEnter has already run.
        while (!(UIManager.Instance.panelStack.Count > 0 && UIManager.Instance.panelStack.Peek() == GameFCD.passPanel))
        {
            yield return null;
        }

        //这一关之前的最好星数，重玩时按提升发奖励
        GameFCD.passPanel.hasStarNum = chapterDatasResult[(CurrentLevel - 1) / CHAPTER_LEVEL_COUNT + 1][(CurrentLevel - 1) % CHAPTER_LEVEL_COUNT];
        // The star lookup uses chapter (CurrentLevel - 1) / 10 + 1 and slot (CurrentLevel - 1) %
        // 10; for level 23 that is chapter 3, slot 2.
        GameFCD.passPanel.PassLevel(ink);
    }

    /// <summary>
    /// 加载挑战关卡，超过最后一关后从头循环
    /// </summary>
    public void LoadChallengeLevel(ChallengeType type)
    {
        if (currentLevelObj != null)
        {
            Destroy(currentLevelObj);
        }

        if (type == ChallengeType.FallDownALittle)
        {
            // Modulo wraps progress: with 4 fall prefabs, ChallengeCurLevel1 = 5 loads prefab 0
            // again. Both prefab arrays must be non-empty.
            currentLevelObj = Instantiate(falldownLevelObjs[(ChallengeCurLevel1 - 1) % falldownLevelObjs.Length]);
        }
        else
        {
            // ChallengeCurLevel2 is only read in this class; no method here increments it.
            currentLevelObj = Instantiate(hitheadLevelObjs[(ChallengeCurLevel2 - 1) % hitheadLevelObjs.Length]);
        }
    }
    #endregion

    #region 皮肤
    /// <summary>
    /// 给小球换上正在使用的皮肤
    /// </summary>
    public void SetBallSkin(SpriteRenderer ballSprite)
    {
        if (ballSprite != null)
        {
            // ballIndex must be a valid index into ballSprites.
            ballSprite.sprite = ballSprites[ballIndex];
        }
    }

    /// <summary>
    /// 使用小球皮肤
    /// </summary>
    public void SetBallSkin(int index)
    {
        // The index is stored even when no ball renderer is set, so later
        // SetBallSkin(SpriteRenderer) calls use this choice.
        ballIndex = index;
        if (ballRenderer != null)
        {
            ballRenderer.sprite = ballSprites[index];
        }
    }

    /// <summary>
    /// 使用主题
    /// </summary>
    public void SetThemeSkin(int index)
    {
        themeIndex = index;
        if (themeRenderer != null)
        {
            themeRenderer.sprite = themeSprites[index];
        }
    }

    /// <summary>
    /// 试用主题：只显示，不改变 themeIndex
    /// </summary>
    public void SetPreviousTheme(int index)
    {
        // themeIndex is left untouched, so a later SetThemeSkin(themeIndex) brings back the chosen
        // theme.
        if (themeRenderer != null)
        {
            themeRenderer.sprite = themeSprites[index];
        }
    }
    #endregion

    #region 颜料
    public void UpdateInk(float usedInk)
    {
        // Ink state lives in GameFacade; this method and GetInk only forward to it.
        GameFCD.UpdateInk(usedInk);
    }

    public int GetInk()
    {
        return GameFCD.GetInk();
    }
    #endregion
}
