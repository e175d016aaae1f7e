/*
 * Grants free coins from a video button and then locks the button behind a one-minute countdown.
 * Awake wires the buttons and restores the saved end of the countdown, OnEnable and VideoBtnClick
 * call FreeCoinTimer to turn that end into seconds left, and Update counts those seconds down each
 * frame and hides the timer at zero. A click pays 200 coins through VideoCoinAnim, either at once
 * or, when a rewarded video is shown, from VideoBtnCallBackIncent after the video succeeds.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.UI;

public class ShopCoinPanel : MonoBehaviour {

    Button videoBtn, closeBtn;

    /// <summary>
    /// End of the cooldown. It stays at the default DateTime until a click or the saved key sets
    /// it, and FreeCoinTimer treats that default as already passed.
    /// </summary>
    [HideInInspector]
    public DateTime targetCoinDateTime;

    [HideInInspector]
    private DateTime freeCoinDateTime;

    [HideInInspector]
    public bool isTimer;

    /// <summary>
    /// Seconds left, reduced by frame time in Update. FreeCoinTimer resets it from the wall clock,
    /// so each enable catches up with time spent elsewhere.
    /// </summary>
    [HideInInspector]
    public float hasTime;

    Text freeTimerTxt;

    int tempMinute, tempSecond;

    GameFacade gameFcd;

    public GameFacade GameFCD {
        get {
            if (gameFcd==null) {
                gameFcd = GameFacade.Instance;
            }
            return gameFcd;
        }
    }

    void Awake() {
        videoBtn = transform.Find("Panel1/VideoBtn").GetComponent<Button>();
        closeBtn = transform.Find("Panel1/CloseBtn").GetComponent<Button>();
        videoBtn.onClick.AddListener(VideoBtnClick);
        closeBtn.onClick.AddListener(() => {
            this.gameObject.SetActive(false);
        });
        freeTimerTxt = transform.Find("Panel1/VideoBtn/FreeTimer/timer").GetComponent<Text>();
        if (PlayerPrefs.HasKey("FreeCoinTime")) {
            // Six dash-separated integers, from year to second, in the form VideoBtnClick writes.
            string[] data = PlayerPrefs.GetString("FreeCoinTime").Split('-');
            targetCoinDateTime = new DateTime(int.Parse(data[0]), int.Parse(data[1]), int.Parse(data[2]), int.Parse(data[3]), int.Parse(data[4]), int.Parse(data[5]));
        }
    }

    private void OnEnable() {
        FreeCoinTimer();
    }

    void Update() {
        if (isTimer) {
            hasTime -= Time.deltaTime;
            // For 75.4 seconds left, 75.4 / 60 gives 1 and 75.4 % 60 gives 15, shown as 01:15.
            tempMinute = (int)(hasTime / 60);
            tempSecond = (int)(hasTime % 60);
            freeTimerTxt.text = string.Format("{0:d2}:{1:d2}", tempMinute, tempSecond);
            // At zero the countdown stops and the FreeTimer parent of the text is hidden until
            // VideoCoinAnim shows it again.
            if (hasTime <= 0) {
                hasTime = 0;
                isTimer = false;
                freeTimerTxt.text = string.Empty;
                this.freeTimerTxt.transform.parent.gameObject.SetActive(false);
            }
        }
    }

    void VideoBtnClick() {
        if (isTimer) {
            return;
        }
        // The cooldown is set and saved before any ad is shown, so it runs whether or not the
        // video succeeds.
        freeCoinDateTime = DateTime.Now;
        targetCoinDateTime = DateTime.Now.AddMinutes(1);
        string targetYear = targetCoinDateTime.Year.ToString();
        string targetMonth = targetCoinDateTime.Month.ToString();
        string targetDay = targetCoinDateTime.Day.ToString();
        string targetHour = targetCoinDateTime.Hour.ToString();
        string targetMinute = targetCoinDateTime.Minute.ToString();
        string targetSecond = targetCoinDateTime.Second.ToString();
        PlayerPrefs.SetString("FreeCoinTime", targetYear + "-" + targetMonth + "-" + targetDay + "-" + targetHour + "-" + targetMinute + "-" + targetSecond);
        PlayerPrefs.Save();
        TimeSpan corTime = targetCoinDateTime - DateTime.Now;
        hasTime = (float)corTime.TotalSeconds;
        isTimer = true;
        // Test packages, ads switched off and the Windows editor pay at once; other cases pay only
        // from the rewarded video callback.
        if (GameFCD.isTestPackage || !GameFCD.adsMng.isOpenAd || Application.platform == RuntimePlatform.WindowsEditor) {
            GameFCD.StartCoroutine(VideoCoinAnim(200));
            FreeCoinTimer();
        } else {
            GameFCD.adsMng.ShowIncent(VideoBtnCallBackIncent);
            AdsManager.Event("new_tap_video", string.Empty, string.Empty);
            FreeCoinTimer();
        }
    }

    private void VideoBtnCallBackIncent(bool result) {
        // A failed video shows a toast and pays nothing, leaving the cooldown from VideoBtnClick
        // in place.
        if (result) {
            GameFCD.StartCoroutine(VideoCoinAnim(200));
            AdsManager.Event("jbjl", string.Empty, string.Empty);
        } else {
            TJSDKBase.Instance.ShowToast("暂无视频");
        }
    }

    /// <summary>
    /// Staggers the three coin visuals, then adds coinnum to the current total and pushes it to
    /// every coin display before saving. Callers run it on GameFacade, so closing the panel does
    /// not stop the payment.
    /// </summary>
    System.Collections.IEnumerator VideoCoinAnim(int coinnum) {
        yield return new WaitForSeconds(0.5f);
        GameFCD.PlayNorAudioByName("AudioClip/Coin");
        this.transform.Find("Panel1/FreeCoins").GetChild(0).gameObject.SetActive(true);
        yield return new WaitForSeconds(0.05f);
        this.transform.Find("Panel1/FreeCoins").GetChild(1).gameObject.SetActive(true);
        yield return new WaitForSeconds(0.05f);
        this.transform.Find("Panel1/FreeCoins").GetChild(2).gameObject.SetActive(true);
        this.videoBtn.transform.Find("FreeTimer").gameObject.SetActive(true);
        // The total is read after the 0.6 seconds of waits, so coins gained meanwhile are kept.
        int coin = GameFacade.Instance.coinNum + coinnum;
        this.GameFCD.shopPanel.UpdateCoins(coin);
        GameFCD.UpdateCoins(coin);
        GameFCD.passPanel.UpdateCoins(coin);
        GameFCD.SaveCoinData();
    }

    /// <summary>
    /// Starts the countdown while now is before the target; once the target has passed, Update
    /// ends any running timer on its next frame.
    /// </summary>
    void FreeCoinTimer() {
        if (DateTime.Now.CompareTo(targetCoinDateTime) < 0) {
            isTimer = true;
            TimeSpan corTime = targetCoinDateTime - DateTime.Now;
            hasTime = (float)corTime.TotalSeconds;
            int tempMinute = (int)(hasTime / 60);
            int tempSecond = (int)(hasTime % 60);
            freeTimerTxt.text = string.Format("{0:d2}:{1:d2}", tempMinute, tempSecond);
        } else {
            hasTime = 0;
        }
    }

}
