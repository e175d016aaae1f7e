/*
 * Keeps a persistent singleton that counts total play time and runs two shop countdowns, one for a
 * theme and one for a ball skin. CreateTimer starts a countdown and saves its end time to
 * PlayerPrefs, Start resumes a countdown whose saved end is still ahead, and Update ticks both
 * down, restoring the previous theme or ball skin and its shop buttons when one reaches zero. Play
 * time is saved when focus is lost and reloaded when it returns. It raises Sec3, Sec7, Sec15 and
 * Sec25 at 180, 420, 900 and 1500 seconds when the matching DailyTimer key is "true". TimeItem
 * carries a countdown's name and times.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TimeManager : MonoBehaviour {

    private static TimeManager instance;

    /// <summary>
    /// Update writes theText while this is true, so theText is assigned alongside it in CreateTimer
    /// and Start.
    /// </summary>
    public bool theIsTimer;

    public bool ballIsTimer;

    public float hastheTime;

    public float hasballTime;

    /// <summary>
    /// Total play seconds, persisted under GameTimerData only by OnApplicationFocus.
    /// </summary>
    public float gameTimer;

    private Text theText, ballText;

    private float tempMinute, tempBallMinute, tempSecond, tempBallSecond;

    /// <summary>
    /// Once true, these flags are never cleared by this class.
    /// </summary>
    public bool Sec3, Sec7, Sec15, Sec25, AllSec;

    LevelManager levelMng;

    public LevelManager LevelMng {
        get {
            if (levelMng == null) {
                levelMng = GameFacade.Instance.LevelMng;
            }
            return levelMng;
        }
    }

    GameFacade gameFcd;

    public GameFacade GameFCD {
        get {
            if (gameFcd == null) {
                gameFcd = GameFacade.Instance;
            }
            return gameFcd;
        }
    }

    /// <summary>
    /// Update counts down from the hastheTime and hasballTime fields, not from this list.
    /// </summary>
    private List<TimeItem> timeItemList = new List<TimeItem>();

    /// <summary>
    /// Awake assigns the static, so the most recently awakened TimeManager is the one returned. A
    /// new persistent GameObject is made only when none has woken yet or the last one was
    /// destroyed.
    /// </summary>
    public static TimeManager Instance {
        get {
            if (instance == null) {
                GameObject timeMng = new GameObject("TimeManager");
                timeMng.AddComponent<TimeManager>();
                instance = timeMng.GetComponent<TimeManager>();
                DontDestroyOnLoad(timeMng);
            }
            return instance;
        }
    }

    void Awake() {
        DontDestroyOnLoad(this);

        instance = this;
    }

    void Start() {
        // GetFloat gives 0 for a missing key, so a first run starts play time at zero.
        gameTimer = PlayerPrefs.GetFloat("GameTimerData");
        Debug.Log("游戏计时 : " + gameTimer);
        if (PlayerPrefs.HasKey("ThemeTime")) {
            string ss = PlayerPrefs.GetString("ThemeTime");
            // ThemeTime holds the year-month-day hour:minute:second text that CreateTimer writes,
            // parsed with the current culture.
            DateTime targetTime = Convert.ToDateTime(ss);
            // Seconds left come from the wall clock, so time spent outside the game counts against
            // the countdown.
            if (DateTime.Now.CompareTo(targetTime) < 0) {
                theIsTimer = true;
                TimeSpan ss1 = targetTime - DateTime.Now;
                hastheTime = (float)ss1.TotalSeconds;

                Debug.Log("shijian   :  " + hastheTime);
                theText = GameFCD.shopPanel.transform.Find("Rect/Content/ThemeRect/Themes/Sky/timer").GetComponent<Text>();
                theText.gameObject.SetActive(true);
                // The saved previous theme index goes into LevelManager, where Update reads it
                // when the countdown ends.
                int theme = Convert.ToInt32(PlayerPrefs.GetString("themePreviousIndex"));
                LevelMng.themePreviousIndex = theme;
                LevelMng.SetPreviousTheme(1);
            }
        }

        if (PlayerPrefs.HasKey("BallTime")) {
            string sb = PlayerPrefs.GetString("BallTime");
            DateTime ballTime = Convert.ToDateTime(sb);
            if (DateTime.Now.CompareTo(ballTime) < 0) {
                ballIsTimer = true;
                TimeSpan sb1 = ballTime - DateTime.Now;
                hasballTime = (float)sb1.TotalSeconds;
                ballText = GameFCD.shopPanel.transform.Find("Rect/Content/BallRect/Rect/BallImg (1)/Btn/timer").GetComponent<Text>();
                ballText.gameObject.SetActive(true);
                int ball = Convert.ToInt32(PlayerPrefs.GetString("ballPreviousIndex"));
                LevelMng.ballPreviousIndex = ball;
                LevelMng.SetBallSkin(1);
            }
        }



        // These checks run before Update's first frame, so flags earned by restored play time are
        // set at once.
        if (Instance.gameTimer >= 180 && PlayerPrefs.GetString("DailyTimer3") == "true")
            Sec3 = true;
        if (Instance.gameTimer >= 420 && PlayerPrefs.GetString("DailyTimer7") == "true")
            Sec7 = true;
        if (Instance.gameTimer >= 900 && PlayerPrefs.GetString("DailyTimer15") == "true")
            Sec15 = true;
        if (Instance.gameTimer >= 1500 && PlayerPrefs.GetString("DailyTimer25") == "true")
            Sec25 = true;

    }
    void Update() {

        gameTimer += Time.deltaTime;

        if (theIsTimer) {
            hastheTime -= Time.deltaTime;

            // For 125.7 seconds left, minutes are 2 and seconds are 5, shown as 2:5 because the
            // format pads nothing.
            tempMinute = (int)(hastheTime / 60);
            tempSecond = (int)(hastheTime % 60);

            theText.text = string.Format("{0}:{1}", tempMinute, tempSecond);

            if (hastheTime <= 0) {
                hastheTime = 0;

                theIsTimer = false;
                theText.gameObject.SetActive(false);

                // Reading LevelMng on the left fills the levelMng field before the right side uses
                // it, because C# evaluates the assignment target first. Button 1 returns to
                // selectable and the previous theme's button is marked in use.
                LevelMng.themeIndex = levelMng.themePreviousIndex;
                LevelMng.SetThemeSkin(LevelMng.themeIndex);
                GameFCD.shopPanel.themeBtns[1].transform.Find("SelectedImg").gameObject.SetActive(true);
                GameFCD.shopPanel.themeBtns[1].transform.Find("UsingImg").gameObject.SetActive(false);
                GameFCD.shopPanel.themeBtns[1].transform.Find("CoinImg").gameObject.SetActive(false);
                GameFCD.shopPanel.themeBtns[levelMng.themePreviousIndex].transform.Find("SelectedImg").gameObject.SetActive(false);
                GameFCD.shopPanel.themeBtns[levelMng.themePreviousIndex].transform.Find("UsingImg").gameObject.SetActive(true);
                GameFCD.shopPanel.themeBtns[levelMng.themePreviousIndex].transform.Find("CoinImg").gameObject.SetActive(false);
                Debug.Log("theme  时间到");
            }
        }
        if (ballIsTimer) {
            hasballTime -= Time.deltaTime;
            tempMinute = (int)(hasballTime / 60);
            tempSecond = (int)(hasballTime % 60);
            ballText.text = string.Format("{0}:{1}", tempMinute, tempSecond);
            if (hasballTime <= 0) {
                hasballTime = 0;
                ballIsTimer = false;
                ballText.gameObject.SetActive(false);
                // Mirrors the theme branch, but the index to restore is parsed from the
                // ballPreviousIndex pref.
                LevelMng.ballIndex = int.Parse(PlayerPrefs.GetString("ballPreviousIndex"));
                LevelMng.SetBallSkin(LevelMng.ballIndex);
                GameFCD.shopPanel.ballBtns[1].transform.Find("SelectedImg").gameObject.SetActive(true);
                GameFCD.shopPanel.ballBtns[1].transform.Find("UsingImg").gameObject.SetActive(false);
                GameFCD.shopPanel.ballBtns[1].transform.Find("CoinImg").gameObject.SetActive(false);
                GameFCD.shopPanel.ballBtns[levelMng.ballPreviousIndex].transform.Find("SelectedImg").gameObject.SetActive(false);
                GameFCD.shopPanel.ballBtns[levelMng.ballPreviousIndex].transform.Find("UsingImg").gameObject.SetActive(true);
                GameFCD.shopPanel.ballBtns[levelMng.ballPreviousIndex].transform.Find("CoinImg").gameObject.SetActive(false);
            }
        }


        // Once play time passes a threshold, its PlayerPrefs key is read every frame, because
        // !SecN is tested last.
        if (gameTimer >= 180 && PlayerPrefs.GetString("DailyTimer3") == "true" && !Sec3)
            Sec3 = true;
        if (gameTimer >= 420 && PlayerPrefs.GetString("DailyTimer7") == "true" && !Sec7)
            Sec7 = true;
        if (gameTimer >= 900 && PlayerPrefs.GetString("DailyTimer15") == "true" && !Sec15)
            Sec15 = true;
        if (gameTimer >= 1500 && PlayerPrefs.GetString("DailyTimer25") == "true" && !Sec25)
            Sec25 = true;
    }

    /// <summary>
    /// Only the names ThemeTimer and BallTimer start a countdown; other names are only added to the
    /// list. The length is the target minus StartDateTime, not the target minus the current time.
    /// </summary>
    public void CreateTimer(TimeItem tt, Text text) {


        timeItemList.Add(tt);

        Debug.Log("开启计时 : " + tt.Name + " 开始时间{" + tt.StartDateTime + "}, 结束时间{" + tt.TargetCoinDateTime + "}.");

        switch (tt.Name) {
            case "ThemeTimer":
                theIsTimer = true;
                TimeSpan Titem = tt.TargetCoinDateTime - tt.StartDateTime;
                hastheTime = (float)Titem.TotalSeconds;
                theText = text;
                text.gameObject.SetActive(true);

                string targetYear = tt.TargetCoinDateTime.Year.ToString();
                string targetMonth = tt.TargetCoinDateTime.Month.ToString();
                string targetDay = tt.TargetCoinDateTime.Day.ToString();
                string targetHour = tt.TargetCoinDateTime.Hour.ToString();
                string targetMinute = tt.TargetCoinDateTime.Minute.ToString();
                string targetSecond = tt.TargetCoinDateTime.Second.ToString();
                // Written for Start to read back with Convert.ToDateTime.
                PlayerPrefs.SetString("ThemeTime", targetYear + "-" + targetMonth + "-" + targetDay + " " + targetHour + ":" + targetMinute + ":" + targetSecond);
                PlayerPrefs.Save();
                break;
            case "BallTimer":
                ballIsTimer = true;
                TimeSpan Bitem = tt.TargetCoinDateTime - tt.StartDateTime;
                hasballTime = (float)Bitem.TotalSeconds;
                ballText = text;
                text.gameObject.SetActive(true);

                string targetYear1 = tt.TargetCoinDateTime.Year.ToString();
                string targetMonth1 = tt.TargetCoinDateTime.Month.ToString();
                string targetDay1 = tt.TargetCoinDateTime.Day.ToString();
                string targetHour1 = tt.TargetCoinDateTime.Hour.ToString();
                string targetMinute1 = tt.TargetCoinDateTime.Minute.ToString();
                string targetSecond1 = tt.TargetCoinDateTime.Second.ToString();
                PlayerPrefs.SetString("BallTime", targetYear1 + "-" + targetMonth1 + "-" + targetDay1 + " " + targetHour1 + ":" + targetMinute1 + ":" + targetSecond1);
                PlayerPrefs.Save();
                break;
        }
    }

    /// <summary>
    /// TimeItem defines no == operator, so the first entry that is the same object is removed. The
    /// countdown fields are untouched, so a running timer keeps going.
    /// </summary>
    public void ClearTimer(TimeItem tt) {
        int timeitem = -1;
        for (int i = 0; i < timeItemList.Count; i++) {
            if (timeItemList[i] == tt) {
                timeitem = i;
                break;
            }
        }

        if (timeitem != -1)
            timeItemList.Remove(timeItemList[timeitem]);

    }

    /// <summary>
    /// A missing key reads as false. bool.Parse throws on any stored text other than true or false,
    /// in any letter case.
    /// </summary>
    public bool CanTimer(string str) {
        return bool.Parse(PlayerPrefs.GetString(str, bool.FalseString));
    }

    public void SetTimerState(string name, string state) {
        PlayerPrefs.SetString(name, state);
        Debug.Log(state + "-------");
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Play time is written only on losing focus. Regaining focus reloads that saved value,
    /// replacing whatever Update added since.
    /// </summary>
    void OnApplicationFocus(bool isFocus) {
        if (isFocus) {
            gameTimer = PlayerPrefs.GetFloat("GameTimerData");
            Debug.Log("返回到游戏 刷新用户数据");
        } else {
            Debug.Log("离开游戏 激活推送");
            PlayerPrefs.SetFloat("GameTimerData", gameTimer);
            PlayerPrefs.Save();
        }
        PlayerPrefs.Save();
    }
}

/// <summary>
/// Plain data for one countdown. TimeManager never reads IsTimer.
/// </summary>
public class TimeItem {

    DateTime _startDateTime;

    DateTime _targetCoinDateTime;

    bool _isTimer;

    string _name;

    public DateTime StartDateTime {
        get {
            return _startDateTime;
        }
        set {
            _startDateTime = value;
        }
    }

    public DateTime TargetCoinDateTime {
        get {
            return _targetCoinDateTime;
        }
        set {
            _targetCoinDateTime = value;
        }
    }

    public string Name {
        get {
            return _name;
        }
        set {
            _name = value;
        }
    }

    public bool IsTimer {
        get {
            return _isTimer;
        }
        set {
            _isTimer = value;
        }
    }

}
