/*
 * Drives one day slot of the seven-day login reward. DailyPanel.ShowPanel calls Init with the
 * slot's day, whether it is already claimed, whether it may be claimed now, and which day to
 * highlight. A click on the claimable slot pays that day's coins through DailyPanel.VideoCoinAnim
 * and advances the saved DailyDayNum. It also sets the DailyPanel flag to "false", which blocks
 * further claims from any slot or from the panel's own OK button.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class DailyItem : MonoBehaviour
{
    /// <summary>
    /// Day of this slot, 1–7, as passed by ShowPanel.
    /// </summary>
    private int dayNum;
    private bool isCanInp;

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
    private Text coinTe;

    private Button okButton;
    /// <summary>
    /// Clears both overlays and removes the listener before adding it. Because of this, repeated
    /// calls on each panel enable leave one click handler and no stale marks.
    /// </summary>
    public void Init(int dayIndex, bool isGeted,bool canInp,int current)
    {
        transform.Find("selec").gameObject.SetActive(false);
        transform.Find("mask").gameObject.SetActive(false);

        okButton = transform.Find("bg").GetComponent<Button>();
        okButton.onClick.RemoveListener(OkBtnClick);
        okButton.onClick.AddListener(OkBtnClick);

        dayNum = dayIndex;

        // Caches the main panel's coin text for CoinAnim, so Init must run before that coroutine
        // starts.
        coinTe = GameFCD.mainPanel.coinTxt;

        if (isGeted)
        {
            transform.Find("mask").gameObject.SetActive(true);
        }

        Debug.Log("current : " + current+ "   dayNum : " + dayNum+"  canInp : "+ canInp);
        // A highlight needs a day match and the flag exactly "true". With DailyDayNum 2, ShowPanel
        // passes current 3, so the day-3 slot lights up.
        if (current == dayNum && PlayerPrefs.GetString("DailyPanel") == "true")
        {
            Debug.Log("执行力");
            transform.Find("selec").gameObject.SetActive(true);
        }
        isCanInp = canInp;
    }

    private void OkBtnClick()
    {
        // Ignores clicks on any slot that is not the claimable one, and all clicks once today's
        // reward is taken.
        if (!isCanInp || PlayerPrefs.GetString("DailyPanel") == "false")
        {
            return;
        }
        Debug.Log("第几天 : " + dayNum);
        int num;
        // Uses the same day-to-coin table as DailyPanel.OkBtnClick; any day outside 1–7 pays 0.
        switch (dayNum)
        {
            case 1:
                num = 50;
                break;
            case 2:
                num = 80;
                break;
            case 3:
                num = 120;
                break;
            case 4:
                num = 180;
                break;
            case 5:
                num = 240;
                break;
            case 6:
                num = 300;
                break;
            case 7:
                num = 360;
                break;
            default:
                num = 0;
                break;
        }
        // Runs on GameFacade, so closing the panel does not stop it before the coins are added.
        // This requires DailyPanel.Awake to have set instance.
        GameFCD.StartCoroutine(DailyPanel.instance.VideoCoinAnim(num));
        // Counting claims this way means the next ShowPanel makes the following day claimable. A
        // count of 7 is wrapped back to 0 there.
        int progressIndex = PlayerPrefs.GetInt("DailyDayNum");
        progressIndex += 1;
        PlayerPrefs.SetInt("DailyDayNum", progressIndex);
        PlayerPrefs.SetString("DailyPanel", "false");
        PlayerPrefs.Save();
        isCanInp = false;
        transform.Find("mask").gameObject.SetActive(true);
        transform.Find("selec").gameObject.SetActive(false);
    }

    /// <summary>
    /// After 0.15 seconds it counts the cached coin text up to the new total over one second. The
    /// total itself is set and saved right away, not when the tween ends.
    /// </summary>
    public System.Collections.IEnumerator CoinAnim(int num)
    {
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
            coinTe.text = tempCoin.ToString();
        }).OnComplete(delegate ()
        {
            coinTe.text = coin.ToString();
        });
        GameFCD.UpdateCoins(coin);
        GameFCD.SaveCoinData();
    }
}
