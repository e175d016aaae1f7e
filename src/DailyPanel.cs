/*
 * Runs the daily panel, which combines a seven-day login reward with four online-time rewards.
 * Awake publishes the static instance that DailyItem uses, caches the seven slots and four timer
 * icons, and wires the buttons. OnEnable refreshes the slots from the saved DailyDayNum and the
 * DailyPanel flag. Every frame, Update reads TimeManager's gameTimer to fill the time bar, show
 * the elapsed time and wobble any ready icons. Payments run VideoCoinAnim on GameFacade, which
 * adds coins to GameFacade and saves them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class DailyPanel : MonoBehaviour
{
    private DailyItem[] dailyItems = new DailyItem[7];

    private Transform[] timerImageTrans = new Transform[4];

    private Button backBtn;
    private Button okBtn;

    private Slider timeSlider;
    private Text dailyText;
    private Text coinText;

    /// <summary>
    /// Set in Awake; DailyItem reaches VideoCoinAnim through this reference.
    /// </summary>
    public static DailyPanel instance;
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

    private void Awake()
    {
        instance = this;
        // BG/Day needs seven children, where child i is the slot for day i+1.
        for (int i = 0; i < 7; i++)
        {
            dailyItems[i] = transform.Find("BG/Day").GetChild(i).GetComponent<DailyItem>();
        }

        timerImageTrans[0] = transform.Find("BG/Time/3");
        timerImageTrans[1] = transform.Find("BG/Time/7");
        timerImageTrans[2] = transform.Find("BG/Time/15");
        timerImageTrans[3] = transform.Find("BG/Time/25");

        backBtn = transform.Find("BG/BackBtn").GetComponent<Button>();
        okBtn = transform.Find("BG/OK").GetComponent<Button>();

        timeSlider = transform.Find("BG/Time/Slider").GetComponent<Slider>();
        dailyText = transform.Find("BG/Text").GetComponent<Text>();
        coinText = transform.Find("CoinTxt").GetComponent<Text>();

        backBtn.onClick.AddListener(CancelPanel);
        okBtn.onClick.AddListener(OkBtnClick);

        // Each icon passes its own index to TimerImageBtnClick, in the order of the 3, 7, 15 and
        // 25 icons.
        timerImageTrans[0].GetComponent<Button>().onClick.AddListener(() =>
        {
            TimerImageBtnClick(0);
        });
        timerImageTrans[1].GetComponent<Button>().onClick.AddListener(() =>
        {
            TimerImageBtnClick(1);
        });
        timerImageTrans[2].GetComponent<Button>().onClick.AddListener(() =>
        {
            TimerImageBtnClick(2);
        });
        timerImageTrans[3].GetComponent<Button>().onClick.AddListener(() =>
        {
            TimerImageBtnClick(3);
        });
    }

    private void Update()
    {
        // The bar spans 1500 seconds of gameTimer, which is the last reward's threshold. Once the
        // value exceeds 1, it stops being updated.
        if (timeSlider.value <= 1.0f)
        {
            timeSlider.value = TimeManager.Instance.gameTimer / 1500f;
        }
        // While any online reward is ready, the ready icons are wobbled every 2.5 seconds.
        if (TimeManager.Instance.Sec3 || TimeManager.Instance.Sec7 || TimeManager.Instance.Sec15 || TimeManager.Instance.Sec25)
        {
            dailyTime += Time.deltaTime;
            if (dailyTime >= 2.5f)
            {
                dailyTime = 0;
                AnimationTimerIcons();
            }
        }
        // A gameTimer of 125.7 gives minute 2 and seconds 5, which is shown as 02:05.
        minute = (int)TimeManager.Instance.gameTimer / 60;
        seconds = (int)TimeManager.Instance.gameTimer % 60;
        string mintStr = minute < 10 ? "0" + minute : minute.ToString();
        string secoStr = seconds < 10 ? "0" + seconds : seconds.ToString();
        temp = "在线时间 : " + mintStr + ":" + secoStr;
        dailyText.text = temp;
    }
    private string temp;
    private int minute;
    private int seconds;
    private float dailyTime;

    private void OnEnable()
    {
        ShowPanel();
        coinText.text = GameFCD.coinNum.ToString();
    }

    private void ShowPanel()
    {
        // After all seven days the count wraps back to 0, so day 1 opens next. This keeps dayNum
        // in 0–6, which OkBtnClick relies on.
        int dayNum = PlayerPrefs.GetInt("DailyDayNum",0);
        if (dayNum >= 7)
        {
            dayNum = 0;
            PlayerPrefs.SetInt("DailyDayNum", dayNum);
        }
        int current = 0;
        for (int i = 0; i < dailyItems.Length; i++)
        {
            int progressIndex = i + 1;
            bool isGeted;
            // Days up to the saved count are marked as claimed.
            if (progressIndex <= dayNum)
            {
                isGeted = true;
            }
            else
            {
                isGeted = false;
            }
            bool isCanInp;
            // Only the next unclaimed slot is claimable; with dayNum 3 that is i = 3, the day-4
            // slot.
            if (i == dayNum)
            {
                isCanInp = true;
            }
            else
            {
                isCanInp = false;
            }
            // Once the flag is "false", no slot is claimable. The current value then points behind
            // the count, and because DailyItem highlights only when the flag is "true", nothing is
            // highlighted.
            if (PlayerPrefs.GetString("DailyPanel") == "false")
            {
                isCanInp = false;
                current = dayNum - 1;
            }
            else
            {
                current = dayNum + 1;
            }
            dailyItems[i].Init(progressIndex, isGeted, isCanInp, current);
        }
    }
    private void AnimationTimerIcons()
    {
        if (TimeManager.Instance.Sec3)
        {
            AnimationIcon(timerImageTrans[0]);
        }
        if (TimeManager.Instance.Sec7)
        {
            AnimationIcon(timerImageTrans[1]);
        }
        if (TimeManager.Instance.Sec15)
        {
            AnimationIcon(timerImageTrans[2]);
        }
        if (TimeManager.Instance.Sec25)
        {
            AnimationIcon(timerImageTrans[3]);
        }
    }

    private void AnimationIcon(Transform trans)
    {
        // Passing true to SetUpdate makes the one-second punch ignore Time.timeScale.
        trans.DOPunchRotation(new Vector3(0, 25, 25), 1, 10).SetEase(Ease.Linear).SetUpdate(UpdateType.Normal, true);
    }

    private void CancelPanel()
    {
        gameObject.SetActive(false);
        // Shows the main panel's coin text again on close before calling TJAds.ShowNormal.
        GameFCD.mainPanel.coinTxt.gameObject.SetActive(true);
        TJAds.ShowNormal(new TJAds.Param());
    }

    /// <summary>
    /// Pays the next day's reward at once through mainPanel.UpdateCoins, without the coin animation
    /// a slot click plays.
    /// </summary>
    private void OkBtnClick()
    {
        if (PlayerPrefs.GetString("DailyPanel") == "false")
        {
            return;
        }
        int i = PlayerPrefs.GetInt("DailyDayNum");
        i++;
        // After ShowPanel's wrap, i is 1–7 and dailyItems[i - 1] is that day's slot.
        switch (i)
        {
            case 1:
                GameFCD.coinNum += 50;
                GameFCD.mainPanel.UpdateCoins(GameFCD.coinNum);
                break;
            case 2:
                GameFCD.coinNum += 80;
                GameFCD.mainPanel.UpdateCoins(GameFCD.coinNum);
                break;
            case 3:
                GameFCD.coinNum += 120;
                GameFCD.mainPanel.UpdateCoins(GameFCD.coinNum);
                break;
            case 4:
                GameFCD.coinNum += 180;
                GameFCD.mainPanel.UpdateCoins(GameFCD.coinNum);
                break;
            case 5:
                GameFCD.coinNum += 240;
                GameFCD.mainPanel.UpdateCoins(GameFCD.coinNum);
                break;
            case 6:
                GameFCD.coinNum += 300;
                GameFCD.mainPanel.UpdateCoins(GameFCD.coinNum);
                break;
            case 7:
                GameFCD.coinNum += 360;
                GameFCD.mainPanel.UpdateCoins(GameFCD.coinNum);
                break;
        }
        PlayerPrefs.SetInt("DailyDayNum", i);
        PlayerPrefs.SetString("DailyPanel", "false");
        GameFCD.SaveCoinData();
        dailyItems[i - 1].transform.Find("mask").gameObject.SetActive(true);
        dailyItems[i - 1].transform.Find("selec").gameObject.SetActive(false);
        // After a claim the button is darkened and disabled.
        okBtn.GetComponent<Image>().color = Color.black;
        okBtn.enabled = false;
    }

    private void TimerImageBtnClick(int index)
    {
        // Thresholds are in gameTimer seconds: 180, 420, 900 and 1500 pay 50, 100, 150 and 230
        // coins. A flag of "false" means that reward was taken. Claiming sets the flag, clears the
        // matching TimeManager flag so the icon stops wobbling, logs an event and starts the
        // payment on GameFacade.
        switch (index)
        {
            case 0:
                if (PlayerPrefs.GetString("DailyTimer3") == "false" || TimeManager.Instance.gameTimer < 180)
                {
                    return;
                }
                GameFCD.mainPanel.UpdateCoins(GameFCD.coinNum);
                PlayerPrefs.SetString("DailyTimer3", "false");
                TimeManager.Instance.Sec3 = false;
                AdsManager.Event("zxjl1",string.Empty,string.Empty);
                GameFCD.StartCoroutine(VideoCoinAnim(50));
                break;
            case 1:
                if (PlayerPrefs.GetString("DailyTimer7") == "false" || TimeManager.Instance.gameTimer < 420)
                {
                    return;
                }
                GameFCD.mainPanel.UpdateCoins(GameFCD.coinNum);
                PlayerPrefs.SetString("DailyTimer7", "false");
                TimeManager.Instance.Sec7 = false;
                AdsManager.Event("zxjl2", string.Empty, string.Empty);
                GameFCD.StartCoroutine(VideoCoinAnim(100));
                break;
            case 2:
                if (PlayerPrefs.GetString("DailyTimer15") == "false" || TimeManager.Instance.gameTimer < 900)
                {
                    return;
                }
                GameFCD.mainPanel.UpdateCoins(GameFCD.coinNum);
                PlayerPrefs.SetString("DailyTimer15", "false");
                TimeManager.Instance.Sec15 = false;
                AdsManager.Event("zxjl3", string.Empty, string.Empty);
                GameFCD.StartCoroutine(VideoCoinAnim(150));
                break;
            case 3:
                if (PlayerPrefs.GetString("DailyTimer25") == "false" || TimeManager.Instance.gameTimer < 1500)
                {
                    return;
                }
                GameFCD.mainPanel.UpdateCoins(GameFCD.coinNum);
                PlayerPrefs.SetString("DailyTimer25", "false");
                TimeManager.Instance.Sec25 = false;
                AdsManager.Event("zxjl4", string.Empty, string.Empty);
                GameFCD.StartCoroutine(VideoCoinAnim(230));
                break;
        }
        // Reached only after a claim, because the early returns skip the save.
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Shows the three "FreeCoins" children in turn, so that object needs at least three. The
    /// counter starts about 0.75 seconds after the call, and its target comes from coinNum at that
    /// moment. Callers run it on GameFacade, so closing the panel does not stop the payment.
    /// </summary>
    public System.Collections.IEnumerator VideoCoinAnim(int num)
    {
        yield return new WaitForSeconds(0.5f);
        GameFCD.PlayNorAudioByName("AudioClip/Coin");
        transform.Find("FreeCoins").GetChild(0).gameObject.SetActive(true);
        yield return new WaitForSeconds(0.05f);
        transform.Find("FreeCoins").GetChild(1).gameObject.SetActive(true);
        yield return new WaitForSeconds(0.05f);
        transform.Find("FreeCoins").GetChild(2).gameObject.SetActive(true);
        yield return new WaitForSeconds(0.15f);
        int coin = GameFacade.Instance.coinNum + num;
        int tempCoin = GameFacade.Instance.coinNum;
        DG.Tweening.DOTween.To(() =>
        {
            return tempCoin;
        }, x =>
        {
            tempCoin = x;
        }, coin, 1).OnUpdate(delegate ()
        {
            coinText.text = tempCoin.ToString();
        }).OnComplete(delegate ()
        {
            coinText.text = coin.ToString();
        });
        // The stored total is set and saved as soon as the tween starts; only the text catches up
        // over the next second.
        GameFCD.UpdateCoins(coin);
        GameFCD.SaveCoinData();
    }
}
