/*
 * Rebuilds the achievement list each time the panel is enabled. Awake caches one AchievementItem
 * row per infos entry and wires the back button, which only hides the panel. On every enable,
 * CheckShowAchievement reads the coin total from GameFacade, LevelManager.HIGHEST_LEVEL and the
 * saved starAll total. For each row it decides completion, derives a bar value and label, picks a
 * sprite and passes them to AchievementItem.Init. Rows 0–4 track chapter progress and rows 5–12
 * track collected stars.
 */
using UnityEngine;
using UnityEngine.UI;

public class AchievementPanel : MonoBehaviour
{
    /// <summary>
    /// Thirteen slots match the thirteen infos entries. Awake fills every slot and
    /// CheckShowAchievement walks the full length, so the two sizes must stay equal.
    /// </summary>
    private AchievementItem[] achItems = new AchievementItem[13];
    //成就开始章节
    private int[] chapterNum = { 1, 3, 6, 10, 15 };
    //需要收集的星星数量
    private int[] starNum = { 15, 40, 70, 100, 150, 200, 300, 600 };
    /// <summary>
    /// Order matters: entries 0–4 pair with the level checks, and entries 5–12 pair with starNum in
    /// the same order as the switch cases.
    /// </summary>
    private string[] infos = {"完成第一章解锁靶子皮肤和红色墨水","完成第三章解锁笑脸皮肤","完成第六章解锁糖果皮肤","完成第十章解锁10号球皮肤","完成第十五章解锁紫色火焰球皮肤",
        "收集15颗星星300金币","收集40颗星星500金币","收集70颗星星800金币","收集100颗星星1000金币","收集150颗星星1500金币","收集200颗星星2000金币","收集300颗星星4000金币","收集600颗星星8000金币"};

    private Transform itemTran;
    private Button cancelBtn;
    private Text coinText;
    [SerializeField]
    private Sprite[] infoSprite;

    private LevelManager levelMng;
    /// <summary>
    /// Fetched from GameFacade on first read, then cached for later reads.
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

    /// <summary>
    /// Shared across loop iterations, but every branch below assigns it before Init reads it, so no
    /// value carries over between rows.
    /// </summary>
    private float sliderF;

    private void Awake()
    {
        itemTran = transform.Find("Rect/Content/ItemRect");
        cancelBtn = transform.Find("Top/BackBtn").GetComponent<Button>();
        coinText = transform.Find("Top/CoinTxt (1)").GetComponent<Text>();

        // ItemRect needs at least as many children as infos has entries, in display order; child i
        // becomes row i.
        for (int i = 0, count = infos.Length; i < count; i++)
        {
            achItems[i] = itemTran.GetChild(i).GetComponent<AchievementItem>();
        }
        cancelBtn.onClick.AddListener(CancelBtnClick);
    }

    private void OnEnable()
    {
        // Runs on every enable, so progress gained while the panel was hidden shows when it
        // reopens.
        CheckShowAchievement();
    }

    private void OKBtnClick(int index)
    {

    }

    private void CancelBtnClick()
    {
        gameObject.SetActive(false);
    }

    private void CheckShowAchievement()
    {
        coinText.text = GameFCD.coinNum.ToString();
        for (int i = 0; i < achItems.Length; i++)
        {
            string name = "";
            // Both branches give the same text, so rows are named 成就1 through 成就13 by index.
            if (i <= 4)
            {
                name = "成就" + (i + 1);
            }
            else
            {
                name = "成就" + (i + 1).ToString();
            }
            string info = infos[i];
            bool compl;
            // Star rows compare with >=, so reaching a target exactly counts as done.
            // PlayerPrefs.GetInt returns 0 when starAll was never saved, which leaves every star
            // row unfinished.
            switch (i)
            {
                case 0:
                    // Chapter thresholds are ten times the chapter number: chapter 1 is complete
                    // once level 10 is cleared (HIGHEST_LEVEL 11), chapter 15 once level 150 is.
                    if (LevelManager.HIGHEST_LEVEL > 10)
                    {
                        compl = true;
                    }
                    else
                    {
                        compl = false;
                    }
                    break;
                case 1:
                    if (LevelManager.HIGHEST_LEVEL > 30)
                    {
                        compl = true;
                    }
                    else
                    {
                        compl = false;
                    }
                    break;
                case 2:
                    if (LevelManager.HIGHEST_LEVEL > 60)
                    {
                        compl = true;
                    }
                    else
                    {
                        compl = false;
                    }
                    break;
                case 3:
                    if (LevelManager.HIGHEST_LEVEL > 100)
                    {
                        compl = true;
                    }
                    else
                    {
                        compl = false;
                    }
                    break;
                case 4:
                    if (LevelManager.HIGHEST_LEVEL > 150)
                    {
                        compl = true;
                    }
                    else
                    {
                        compl = false;
                    }
                    break;
                case 5:
                    if (PlayerPrefs.GetInt("starAll") >= 15)
                    {
                        compl = true;
                    }
                    else
                    {
                        compl = false;
                    }
                    break;
                case 6:
                    if (PlayerPrefs.GetInt("starAll") >= 40)
                    {
                        compl = true;
                    }
                    else
                    {
                        compl = false;
                    }
                    break;
                case 7:
                    if (PlayerPrefs.GetInt("starAll") >= 70)
                    {
                        compl = true;
                    }
                    else
                    {
                        compl = false;
                    }
                    break;
                case 8:
                    if (PlayerPrefs.GetInt("starAll") >= 100)
                    {
                        compl = true;
                    }
                    else
                    {
                        compl = false;
                    }
                    break;
                case 9:
                    if (PlayerPrefs.GetInt("starAll") >= 150)
                    {
                        compl = true;
                    }
                    else
                    {
                        compl = false;
                    }
                    break;
                case 10:
                    if (PlayerPrefs.GetInt("starAll") >= 200)
                    {
                        compl = true;
                    }
                    else
                    {
                        compl = false;
                    }
                    break;
                case 11:
                    if (PlayerPrefs.GetInt("starAll") >= 300)
                    {
                        compl = true;
                    }
                    else
                    {
                        compl = false;
                    }
                    break;
                case 12:
                    if (PlayerPrefs.GetInt("starAll") >= 600)
                    {
                        compl = true;
                    }
                    else
                    {
                        compl = false;
                    }
                    break;
                default:
                    compl = false;
                    break;
            }
            string sliderStr;
            // Finished rows get a full bar. Chapter rows read 1/1 and star rows show the target
            // over itself, so row 7 shows 70/70.
            if (compl)
            {
                sliderF = 1;
                if (i <= 4)
                {
                    sliderStr = "1/1";
                }
                else
                {
                    sliderStr = starNum[i - 5].ToString() + "/" + starNum[i - 5].ToString();
                }
            }
            else
            {
                // Kept as a float so the division for the bar keeps its fraction instead of
                // truncating to 0.
                float iniStar = PlayerPrefs.GetInt("starAll");
                if (i <= 4)
                {
                    // Unfinished chapter rows have no partial progress, so they show an empty bar
                    // with 0/1.
                    sliderStr = "0/1";
                    sliderF = 0;
                }
                else if (PlayerPrefs.GetInt("starAll") >= starNum[i - 5])
                {
                    sliderF = 1;
                    sliderStr = starNum[i - 5].ToString() + "/" + starNum[i - 5].ToString();
                }
                else
                {
                    // With 30 stars on row 6, whose target is 40, the bar gets 30 / 40 = 0.75 and
                    // the label reads 30/40.
                    sliderF = iniStar / starNum[i - 5];
                    sliderStr = PlayerPrefs.GetInt("starAll") + "/" + starNum[i - 5];
                }
            }
            Sprite sprite;
            // infoSprite needs at least five entries. Chapter rows use the sprite at their own
            // index, and all star rows share the last sprite.
            if (i <= 4)
            {
                sprite = infoSprite[i];
            }
            else
            {
                sprite = infoSprite[infoSprite.Length - 1];
            }
            achItems[i].Init(name, info, sliderF, sliderStr, compl, sprite);
        }
    }
}
