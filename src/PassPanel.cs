/*
 * This is the level-complete screen. PassLevel rates the finished level from one to three stars
 * based on the ink left, then animates the stars and pays coins for the rating. It also stores the
 * best star count per level and a running star total, grants one-time skin and star-total rewards,
 * and then calls LevelMng.GamePass. The four buttons return to the level list, replay, go to the
 * next level, or take a video reward. Coin payouts run as coroutines on GameFacade after a 1.5 s
 * delay, so they finish even if this panel is deactivated. Awake must run before OnEnter, because
 * Init and every handler use the children that Awake looks up.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;

public class PassPanel : BasePanel
{

    /// <summary>
    /// The three properties below fetch their singleton on first access and cache it in the backing
    /// field.
    /// </summary>
    private UIManager uiManager;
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
    private LevelManager levelMng;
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
    Button backBtn, replayBtn, nextBtn;
    [HideInInspector]
    public Button videoBtn;
    Image star1, star2, star3;
    Text levelTxt, passWordTxt;
    [HideInInspector]
    public Text topCoinTxt;
    Text coinTxt;
    Image coinRewardDouble;
    /// <summary>
    /// These are three reward icons on the video button. RewardActive shows only one of them,
    /// chosen by the reward type.
    /// </summary>
    Transform videoCoin, videoRewardCircle, videoRewardBox;
    [HideInInspector]
    public Transform luckPanel;
    /// <summary>
    /// When set, StarActive doubles the star coin payout and shows the coinRewardDouble icon.
    /// </summary>
    [HideInInspector]
    public bool isRewardDouble;
    /// <summary>
    /// When set, ActiveVideoBtn always shows the video button and uses RewardType instead of a
    /// random reward type.
    /// </summary>
    [HideInInspector]
    public bool isReward;
    [HideInInspector]
    public int RewardType;
    /// <summary>
    /// StarActive compares this star count with the new rating to decide whether a level below
    /// HIGHEST_LEVEL pays coins.
    /// </summary>
    [HideInInspector]
    public int hasStarNum;

    /// <summary>
    /// This holds the reward type picked in ActiveVideoBtn (0 circle, 1 box, 2 coin).
    /// VideoBtnMethod reads it to choose between opening luckPanel and paying 240 coins.
    /// </summary>
    int videoRewardType;
    private void Awake()
    {
        // Every child is found by a fixed hierarchy path. If a path stops matching, GetComponent
        // is called on null and Awake throws.
        luckPanel = transform.Find("LuckPanel");

        backBtn = transform.Find("Top/BackBtn").GetComponent<Button>();
        replayBtn = transform.Find("Top/ReplayBtn").GetComponent<Button>();
        nextBtn = transform.Find("Bg/NextBtn").GetComponent<Button>();
        videoBtn = transform.Find("Bg/VideoBtn").GetComponent<Button>();
        star1 = transform.Find("Bg/Star1/on").GetComponent<Image>();
        star2 = transform.Find("Bg/Star2/on").GetComponent<Image>();
        star3 = transform.Find("Bg/Star3/on").GetComponent<Image>();
        levelTxt = transform.Find("Bg/levelTxt").GetComponent<Text>();
        passWordTxt = transform.Find("Bg/Word").GetComponent<Text>();
        topCoinTxt = transform.Find("Top/CoinTxt").GetComponent<Text>();
        coinTxt = transform.Find("Bg/CoinTxt").GetComponent<Text>();
        coinRewardDouble = transform.Find("Bg/CoinTxt/RewardImg").GetComponent<Image>();
        videoCoin = videoBtn.transform.Find("CoinImg");
        videoRewardBox = videoBtn.transform.Find("RewardBox");
        videoRewardCircle = videoBtn.transform.Find("RewardCircle");

        backBtn.onClick.AddListener(BackBtnClick);

        replayBtn.onClick.AddListener(ReplayBtnClick);

        nextBtn.onClick.AddListener(NextBtnClick);

        videoBtn.onClick.AddListener(VideoBtnClick);
    }
    private void Start()
    {

    }
    public override void OnEnter()
    {
        base.OnEnter();
        // Init runs before the panel is activated, so stars, coin text and the video button left
        // over from the previous pass are already hidden.
        Init();
        GameFCD.adsMng.ActiveHuTui();
        gameObject.SetActive(true);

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

        Debug.Log("ssssss");
    }
    private void BackBtnClick()
    {
        GameFCD.PlayNorAudioByName("AudioClip/Button");
        GameFCD.levelsPanel.isChapterLoad = false;
        GameFCD.ScreenDarken(UIPanelType.LevelsPanel, false);
    }

    private void ReplayBtnClick()
    {
        GameFCD.PlayNorAudioByName("AudioClip/Button");

        GameFacade.Instance.isOpenRewardImg = true;

        int timeAccount = 0;

        // This 0.5 s tween of a throwaway int only serves as a timer, so the level loads while the
        // screen darkens. The index passed is one below CurrentLevel as read when the tween ends;
        // for example, 12 loads 11.
        DOTween.To(() => timeAccount, x => timeAccount = x, 1, 0.5f).OnComplete(() =>
        {
            LevelMng.LoadLevel(LevelMng.CurrentLevel - 1);
        });

        GameFCD.ScreenDarken(UIPanelType.PlayPanel, false);
        // This reports CurrentLevel as it is at the click, not after the delayed load.
        AdsManager.LevelStart("level." + LevelMng.CurrentLevel);

        GameFCD.adsMng.ShowInsert();
    }

    private void NextBtnClick()
    {
        GameFCD.PlayNorAudioByName("AudioClip/Button");

        GameFacade.Instance.isOpenRewardImg = true;
        Debug.Log("LevelMng.CurrentLevel : " + LevelMng.CurrentLevel + "LevelMng.levelObjs.Length : " + LevelMng.levelObjs.Length);

        // When CurrentLevel is at or past the number of level objects, there is no next level to
        // load, so the chapter panel opens instead. For example, with 150 objects and CurrentLevel
        // 150, the chapter panel opens.
        if (LevelMng.CurrentLevel >= LevelMng.levelObjs.Length)
        {
            GameFCD.ScreenDarken(UIPanelType.ChapterPanel, false);
            return;
        }

        GameFCD.playPanel.gameTimes = 1;
        int timeAccount = 0;
        DOTween.To(() => timeAccount, x => timeAccount = x, 1, 0.5f).OnComplete(() =>
        {
            LevelMng.NextLevel();

            // Unlike the replay path, LevelStart is sent inside OnComplete, so it reports whatever
            // CurrentLevel NextLevel leaves.
            AdsManager.LevelStart("level." + LevelMng.CurrentLevel);
        });
        GameFCD.ScreenDarken(UIPanelType.PlayPanel, false);
        AdsManager.Event("settlement_next", string.Empty, string.Empty);
    }
    private void VideoBtnClick()
    {
        // A test package, ads switched off, or the vivo channel with adOpen false all grant the
        // reward at once without playing a video.
        if (GameFCD.isTestPackage || !GameFCD.adsMng.isOpenAd || 
            (TJApp.channel == "vivo" && !TJCfg.adOpen))
        {
            VideoBtnMethod();
            return;
        }
        
        GameFCD.adsMng.ShowIncent(VideoBtnCallBackIncent);
        AdsManager.Event("incentive_video", string.Empty, string.Empty);
    }


    private void VideoBtnMethod()
    {
        // The button is hidden first so the same reward cannot be taken again with another click.
        videoBtn.gameObject.SetActive(false);

        // Types 0 and 1 open luckPanel instead of paying coins, but only when GameFCD.isShowBtn is
        // set. Type 2, or any type when isShowBtn is false, pays 240 coins.
        if (videoRewardType == 0 || videoRewardType == 1)
        {
            if (GameFCD.isShowBtn)
            {
                luckPanel.gameObject.SetActive(true);
                return;
            }
        }

        int tempCoin = GameFCD.coinNum;
        // For example, 1000 coins becomes 1240. The counter tweens up over 1 s, while UpdateCoins
        // receives the new absolute total, not the 240 delta, and the total is saved at once.
        int expectCoin = tempCoin + 240;

        DOTween.To(() => tempCoin, x => tempCoin = x, expectCoin, 1).OnUpdate(() =>
        {
            topCoinTxt.text = tempCoin.ToString();
        }).OnComplete(() =>
        {
            topCoinTxt.text = expectCoin.ToString();
        });

        GameFCD.PlayNorAudioByName("AudioClip/Coin");

        GameFCD.UpdateCoins(expectCoin);

        GameFCD.SaveCoinData();
    }

    private void VideoBtnCallBackIncent(bool result)
    {
        if (result)
        {
            VideoBtnMethod();
        }
        else
        {
            // A failed or skipped video gives no reward; the toast is shown instead.
            TJSDKBase.Instance.ShowToast("暂无视频");
        }
    }

    /// <summary>
    /// This only refreshes the label and does not change GameFCD.coinNum.
    /// </summary>
    public void UpdateCoins(int num)
    {
        topCoinTxt.text = num.ToString();
    }
    int passCount = 0;

    public void PassLevel(float hasInk)
    {
        if (LevelMng.currentLevelObj != null)
        {
            // The finished level object is removed immediately rather than at the end of the
            // frame.
            GameObject.DestroyImmediate(LevelMng.currentLevelObj);
        }

        // The label uses CurrentLevel before GamePass runs further down.
        levelTxt.text = "关卡 " + LevelMng.CurrentLevel;

        // The next button stays hidden until NextBtnActive shows it after 1.5 s.
        nextBtn.gameObject.SetActive(false);

        passCount++;

        // The video button is offered only when this is not a test package, ads are open, and
        // either the channel is not vivo or vivo has adOpen set. ActiveVideoBtn then decides
        // whether it actually appears.
        if (!GameFCD.isTestPackage && GameFCD.adsMng.isOpenAd)
        {
            if ((TJApp.channel == "vivo" && TJCfg.adOpen) ||
                (TJApp.channel != "vivo"))
            {
                ActiveVideoBtn();
            }
        }
        // Ink at or below 35 gives one star, at or below 65 gives two, and anything above gives
        // three. For example, 50 gives two stars and 65.5 gives three.
        int starNum = 0;

        if (hasInk <= 35)
        {
            StarActive(true, false, false);
            starNum = 1;
        }
        else if (hasInk <= 65)
        {
            StarActive(true, true, false);
            starNum = 2;
        }
        else
        {
            StarActive(true, true, true);
            starNum = 3;
        }

        StartCoroutine(NextBtnActive());

        // Progress is saved before LevelMng.GamePass runs, because SavePassData and
        // SkinAchievement both read CurrentLevel. The level name sent to LevelFinish also uses the
        // value after GamePass.
        SavePassData(starNum);

        SkinAchievement();

        LevelMng.GamePass();
        AdsManager.LevelFinish("level." + LevelMng.CurrentLevel);
        AdsManager.Event("pass_Checkpoint", string.Empty, string.Empty);

        // An interstitial is requested every time a level is passed, after all progress has been
        // written.
        GameFCD.adsMng.ShowInsert();
    }
    /// <summary>
    /// 皮肤成就
    /// </summary>
    private void SkinAchievement()
    {
        // Levels 10, 30, 60, 100 and 150 each grant shop items once. The matching PlayerPrefs key
        // is the only "already granted" flag; its stored value is never read. Level 10 grants both
        // a ball and an ink, and the other levels grant a ball only.
        int currentLevel = LevelMng.CurrentLevel;

        if (currentLevel == 10)
        {
            if (!PlayerPrefs.HasKey("SkinAch10"))
            {
                GameFCD.shopPanel.SaveBallData(3);
                GameFCD.shopPanel.SaveInkData(1);
                PlayerPrefs.SetInt("SkinAch10", 0);

                AdsManager.Event("tz1", string.Empty, string.Empty);
            }
        }
        else if (currentLevel == 30)
        {
            if (!PlayerPrefs.HasKey("SkinAch30"))
            {
                GameFCD.shopPanel.SaveBallData(19);
                PlayerPrefs.SetInt("SkinAch30", 0);
                AdsManager.Event("tz2", string.Empty, string.Empty);
            }
        }
        else if (currentLevel == 60)
        {
            if (!PlayerPrefs.HasKey("SkinAch60"))
            {
                GameFCD.shopPanel.SaveBallData(10);
                PlayerPrefs.SetInt("SkinAch60", 0);
                AdsManager.Event("tz3", string.Empty, string.Empty);
            }

        }
        else if (currentLevel == 100)
        {
            if (!PlayerPrefs.HasKey("SkinAch100"))
            {
                GameFCD.shopPanel.SaveBallData(18);
                PlayerPrefs.SetInt("SkinAch100", 0);
                AdsManager.Event("tz4", string.Empty, string.Empty);
            }
        }
        else if (currentLevel == 150)
        {
            if (!PlayerPrefs.HasKey("SkinAch150"))
            {
                GameFCD.shopPanel.SaveBallData(2);
                PlayerPrefs.SetInt("SkinAch150", 0);
                AdsManager.Event("tz5", string.Empty, string.Empty);
            }
        }
        // Save is called on every pass, even when no key was written.
        PlayerPrefs.Save();
    }
    /// <summary>
    /// All three stars start at scale 1.2. The animation is a chain: star1 shrinks to 1 in 0.2 s,
    /// then star2 appears and shrinks, then star3, about 0.6 s in total. Sounds play only for the
    /// stars that are shown, though star1's sound plays without checking s1.
    /// </summary>
    private void StarActive(bool s1, bool s2, bool s3)
    {
        star1.transform.localScale = Vector3.one * 1.2f;
        star2.transform.localScale = Vector3.one * 1.2f;
        star3.transform.localScale = Vector3.one * 1.2f;


        star1.gameObject.SetActive(s1);

        GameFCD.PlayNorAudioByName("AudioClip/Star");

        star1.transform.DOScale(1, 0.2f).OnComplete(() =>
        {
            star2.gameObject.SetActive(s2);
            if (s2)
            {
                GameFCD.PlayNorAudioByName("AudioClip/Star");
            }

            star2.transform.DOScale(1, 0.2f).OnComplete(() =>
            {
                star3.gameObject.SetActive(s3);
                if (s3)
                {
                    GameFCD.PlayNorAudioByName("AudioClip/Star");
                }

                star3.transform.DOScale(1, 0.2f);
            });
        });

        if (isRewardDouble)
        {
            coinRewardDouble.enabled = true;
        }
        else
        {
            coinRewardDouble.enabled = false;
        }

        int coinActive = 0;

        // From HIGHEST_LEVEL upward, a pass always pays 10, 15 or 24 coins for 1, 2 or 3 stars
        // (20, 30 or 48 when doubled). Below it, coins are paid only when the rating beats
        // hasStarNum.
        if (LevelMng.CurrentLevel >= LevelManager.HIGHEST_LEVEL)
        {
            if (s1 && !s2 && !s3)
            {
                if (isRewardDouble)
                {
                    coinActive = 20;
                }
                else
                {
                    coinActive = 10;
                }

            }
            if (s1 && s2 && !s3)
            {
                if (isRewardDouble)
                {
                    coinActive = 30;
                }
                else
                {
                    coinActive = 15;
                }
            }
            if (s1 && s2 && s3)
            {
                if (isRewardDouble)
                {
                    coinActive = 48;
                }
                else
                {
                    coinActive = 24;
                }
            }

            coinTxt.text = coinActive.ToString();
            coinTxt.gameObject.SetActive(true);

            if (coinActive != 0)
            {
                // The coroutine runs on GameFacade, so the payout survives this panel being
                // deactivated.
                GameFCD.StartCoroutine(CoinAnim(coinActive));
            }
        }
        else
        {
            // At three stars held there is nothing to improve. For two held, only three stars
            // pays. For one held, two or three stars pays. Every improvement pays 5 coins (10 when
            // doubled). Any other hasStarNum, including 0, pays nothing.
            if (hasStarNum == 3)
            {

            }
            else if (hasStarNum == 2)
            {
                if (s1 && s2 && s3)
                {
                    if (isRewardDouble)
                    {
                        coinActive = 10;
                    }
                    else
                    {
                        coinActive = 5;
                    }

                }
            }
            else if (hasStarNum == 1)
            {
                if (s1 && s2 && s3 || s1 && s2 && !s3)
                {
                    if (isRewardDouble)
                    {
                        coinActive = 10;
                    }
                    else
                    {
                        coinActive = 5;
                    }
                }
            }

            if (coinActive == 0)
            {
                coinTxt.gameObject.SetActive(false);
            }
            else
            {
                coinTxt.text = coinActive.ToString();

                coinTxt.gameObject.SetActive(true);

                GameFCD.StartCoroutine(CoinAnim(coinActive));
            }
        }
    }

    private IEnumerator NextBtnActive()
    {
        yield return new WaitForSeconds(1.5f);
        // The button starts at scale zero and grows to full size over 0.5 s.
        nextBtn.transform.localScale = Vector3.zero;
        nextBtn.gameObject.SetActive(true);
        nextBtn.transform.DOScale(1, 0.5f);
    }
    /// <summary>
    /// The coin total is raised at once, but the counter and sound start after 1.5 s so they line
    /// up with the star animation. Several runs can overlap: each one captures coinNum when it
    /// starts, so a later run counts from a total that already includes the earlier one. It runs
    /// on GameFacade, so leaving the panel during the delay does not stop the payment.
    /// </summary>
    private IEnumerator CoinAnim(int coin)
    {
        int currentCoin = GameFCD.coinNum;
        GameFCD.coinNum = GameFCD.coinNum + coin;

        int tempCoin = currentCoin;
        yield return new WaitForSeconds(1.5f);

        GameFCD.PlayNorAudioByName("AudioClip/Coin");

        DOTween.To(() => tempCoin, x => tempCoin = x, currentCoin + coin, 1).OnUpdate(() =>
        {
            topCoinTxt.text = tempCoin.ToString();
        }).OnComplete(() =>
        {
            topCoinTxt.text = (currentCoin + coin).ToString();
        });
        // Overlapping runs each pass their own captured total. For example, starting from 100
        // coins, a 10-coin run and a 300-coin run started in the same frame call UpdateCoins(110)
        // and then UpdateCoins(410), so the final total is 410.
        GameFCD.UpdateCoins(currentCoin + coin);

        GameFCD.SaveCoinData();
    }

    private void ActiveVideoBtn()
    {
        // Random.Range with ints excludes the maximum, so btnState is 0 or 1. That gives the
        // button a 50% chance of appearing unless isReward forces it.
        int btnState = UnityEngine.Random.Range(0, 2);


        if (btnState == 0 || isReward)
        {
            int rewardType = UnityEngine.Random.Range(0, 3);

            // A RewardType outside 0–2 shows no icon but is still stored in videoRewardType.
            if (isReward)
            {
                rewardType = RewardType;
            }

            if (rewardType == 0)
            {
                RewardActive(false, false, true);
            }
            if (rewardType == 1)
            {
                RewardActive(false, true, false);
            }
            if (rewardType == 2)
            {
                RewardActive(true, false, false);
            }

            videoRewardType = rewardType;

            // The button drops in from six times its size and cannot be clicked until the shrink
            // finishes. After that, its Animation is enabled.
            videoBtn.transform.localScale = Vector3.one * 6;

            videoBtn.interactable = false;

            videoBtn.gameObject.SetActive(true);

            GameFCD.PlayOthAudioByName("AudioClip/CardComeIn");

            videoBtn.transform.DOScale(1, 0.5f).OnComplete(() =>
            {

                GameFCD.PlayOthAudioByName("AudioClip/CardStamp");

                videoBtn.interactable = true;

                videoBtn.GetComponent<Animation>().enabled = true;
            });
        }
        else
        {
            videoBtn.gameObject.SetActive(false);
        }
    }

    private void RewardActive(bool coin, bool box, bool circle)
    {
        videoCoin.gameObject.SetActive(coin);
        videoRewardBox.gameObject.SetActive(box);
        videoRewardCircle.gameObject.SetActive(circle);
    }

    private void Init()
    {
        UpdateCoins(GameFCD.coinNum);
        videoCoin.gameObject.SetActive(false);
        videoRewardBox.gameObject.SetActive(false);
        videoRewardCircle.gameObject.SetActive(false);

        videoBtn.gameObject.SetActive(false);

        star1.gameObject.SetActive(false);
        star2.gameObject.SetActive(false);
        star3.gameObject.SetActive(false);

        coinTxt.gameObject.SetActive(false);


        // The Animation is stopped and disabled here so that only the completed drop-in in
        // ActiveVideoBtn turns it back on.
        videoBtn.GetComponent<Animation>().Stop();
        videoBtn.GetComponent<Animation>().enabled = false;
    }

    private void SavePassData(int starNum)
    {
        // Levels map to chapters of ten. For example, level 23 is chapter 3, index 2, and level 20
        // is chapter 2, index 9. The chapter's results array must exist at chapterID and hold at
        // least ten entries.
        int chapterID = 1;

        int currentLevel = LevelMng.CurrentLevel;

        int levelIndex;

        if (currentLevel % 10 == 0)
        {
            levelIndex = 9;
        }
        else
        {
            levelIndex = (currentLevel % 10) - 1;
        }

        if (currentLevel % 10 > 0)
        {
            chapterID = (currentLevel / 10) + 1;
        }
        else
        {
            chapterID = currentLevel / 10;
        }

        int[] tempChapterResult = LevelMng.chapterDatasResult[chapterID];

        int starAll;

        starAll = PlayerPrefs.GetInt("starAll");

        // The star total changes only on improvement, and only by the difference. For example, a
        // level stored at 1 star and now passed with 3 raises starAll by 2.
        if (tempChapterResult[levelIndex] < starNum)
        {
            starAll -= tempChapterResult[levelIndex];
            starAll += starNum;
            PlayerPrefs.SetInt("starAll", starAll);
            Debug.Log("starAll : " + starAll);
            // CheckStarAchievement reads "starAll" back from PlayerPrefs, so the SetInt above must
            // come first.
            CheckStarAchievement();
            // Arrays are reference types, so this write changes LevelMng's stored array before
            // SavePassLevelData persists the chapter.
            tempChapterResult[levelIndex] = starNum;
            LevelMng.SavePassLevelData(chapterID);
        }
    }
    /// <summary>
    /// Thresholds are checked lowest first in an else-if chain, so each call grants at most one
    /// reward. For example, a total of 42 with neither key set grants only the 15-star reward; the
    /// 40-star reward waits for the next pass that improves a rating.
    /// </summary>
    private void CheckStarAchievement()
    {
        int starAll = PlayerPrefs.GetInt("starAll");
        if (starAll >= 15 && !PlayerPrefs.HasKey("starAch15"))
        {
            Debug.Log("成就前金币 : " + GameFCD.coinNum);

            // StartCoroutine runs CoinAnim up to its first yield at once, so coinNum is already
            // raised when the next log line reads it.
            GameFCD.StartCoroutine(CoinAnim(300));
            Debug.Log("成就后金币 : " + GameFCD.coinNum + "存储金币数 : " + PlayerPrefs.GetInt("CoinNum") + "成就完成增加 : " + 300 + "金币");

            PlayerPrefs.SetInt("starAch15", 0);
            AdsManager.Event("tz6", string.Empty, string.Empty);
        }
        else if (starAll >= 40 && !PlayerPrefs.HasKey("starAch40"))
        {
            GameFCD.StartCoroutine(CoinAnim(500));
            Debug.Log("成就完成增加 : " + 500 + "金币");
            PlayerPrefs.SetInt("starAch40", 0);
            AdsManager.Event("tz7", string.Empty, string.Empty);
        }
        else if (starAll >= 70 && !PlayerPrefs.HasKey("starAch70"))
        {
            GameFCD.StartCoroutine(CoinAnim(800));
            PlayerPrefs.SetInt("starAch70", 0);
            AdsManager.Event("tz8", string.Empty, string.Empty);
        }
        else if (starAll >= 100 && !PlayerPrefs.HasKey("starAch100"))
        {
            GameFCD.StartCoroutine(CoinAnim(1000));
            PlayerPrefs.SetInt("starAch100", 0);
            AdsManager.Event("tz9", string.Empty, string.Empty);
        }
        else if (starAll >= 150 && !PlayerPrefs.HasKey("starAch150"))
        {
            GameFCD.StartCoroutine(CoinAnim(1500));
            PlayerPrefs.SetInt("starAch150", 0);
            AdsManager.Event("tz10", string.Empty, string.Empty);
        }
        else if (starAll >= 200 && !PlayerPrefs.HasKey("starAch200"))
        {
            GameFCD.StartCoroutine(CoinAnim(2000));
            PlayerPrefs.SetInt("starAch200", 0);
            AdsManager.Event("tz11", string.Empty, string.Empty);
        }
        else if (starAll >= 300 && !PlayerPrefs.HasKey("starAch300"))
        {
            GameFCD.StartCoroutine(CoinAnim(4000));
            PlayerPrefs.SetInt("starAch300", 0);
            AdsManager.Event("tz12", string.Empty, string.Empty);
        }
        else if (starAll >= 600 && !PlayerPrefs.HasKey("starAch600"))
        {
            GameFCD.StartCoroutine(CoinAnim(8000));
            PlayerPrefs.SetInt("starAch600", 0);
            AdsManager.Event("tz13", string.Empty, string.Empty);
        }
    }

}
