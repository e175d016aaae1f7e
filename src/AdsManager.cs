/*
 * Gates ads, rating prompts, redeem codes and a cross-promotion icon behind isOpenAd, and wraps
 * analytics calls. Awake loads the redeem and rating flags from PlayerPrefs. Start moves the
 * icon's container to the front, starts a per-channel coroutine and tries to show the icon. Most
 * public methods return at once while isOpenAd is false. Redeeming and rating save their results
 * and grant rewards through GameFacade.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using BelviNia.TJAndroid;
using TJ.DevKit;
using UnityEngine.UI;
using BelviNia.TJAndroid.TJMiniAd;

public class AdsManager : MonoBehaviour {

	/// <summary>
	/// 广告是否打开
	/// </summary> 
	public bool isOpenAd = false;

	public bool isOpenComment = true;

	string redeemFile = string.Empty;

	/// <summary>
	/// One entry per character of the saved REDEEM string. "n" marks a code type as unused and "y"
	/// as redeemed; entries 0, 1 and 2 match the ANHXX, BNHXX and CNHXX heads.
	/// </summary>
	public string[] redeemType;

	public Image hutuiImg;

	/// <summary>
	/// Stays 0 until CommentToChannel runs, then becomes 1; it is saved under the Comment key.
	/// </summary>
	int isCommented;
	int gameTimes;

	public CommentType commentType ;

	int insertGameTimes = 0;

	//展示互推的数据
	TJDataItem iconDataItem;


	// Use this for initialization
	void Awake(){

		if (PlayerPrefs.HasKey ("REDEEM")) {
			redeemFile = PlayerPrefs.GetString ("REDEEM");
		} else {
			
			// When nothing has been saved yet, all three code types start as unused.
			redeemFile = "nnn";
		}
		redeemType = new string[redeemFile.Length];


		for (int i = 0; i < redeemType.Length; i++) {
			
			redeemType [i] = redeemFile.Substring (i, 1);
		}

		if (PlayerPrefs.HasKey ("Comment")) {
			isCommented = PlayerPrefs.GetInt ("Comment");
		}

		if (isOpenAd) {
		}

		Debug.Log (TJSDKBase.Instance);
		Debug.Log (TJDK.GO);
	}

	void Start(){

		// Moving the icon's parent to the last sibling index makes it draw above its UI siblings.
		hutuiImg.transform.parent.SetSiblingIndex (hutuiImg.transform.parent.parent.childCount - 1);

		// The vivo channel only waits, the listed channels start nothing, and every other channel
		// runs the ad-config check.
		switch (TJApp.channel) {
		case "jiuyou":
		case "oppo":
		case "meizu":
		case "qihoo":
		case "baidu":
		case "4399":
		case "toutiao":
		case "lenovo":
			break;
		case "vivo":
			StartCoroutine (vivoIe ());

			break;
		default:
			StartCoroutine (WaitForAdConfig ());

			break;
		}


		ActiveHuTui ();

	}

	IEnumerator WaitForAdConfig(){

		yield return new WaitForSecondsRealtime (1f);
		// After one real-time second, isOpenAd stays true only if the remote TJCfg.adOpen switch
		// is also on.
		if (TJCfg.adOpen && isOpenAd) {
		} else {

			isOpenAd = false;
		}

	}

	IEnumerator vivoIe(){
		yield return new WaitForSecondsRealtime (1f);
	}


	
	// Update is called once per frame
	void Update () {
		
	}


	/// <summary>
	/// While the game is unrated, calls 1 and 2 only count. Call 3 shows the rating panel and
	/// resets the count to 0 if TJCfg.adOpen is on; otherwise the count stays at 3 or more and
	/// every later call tries again.
	/// </summary>
	public void EnableCommentPanel(){

		if (commentType == CommentType.m4399) {
			return;
		}

		if (isOpenComment == false) {
			return;
		}

		if (!isOpenAd) {
			
			return;
		}

		if (isCommented == 0) {
			gameTimes++;
			if (gameTimes >= 3) {

				if (TJCfg.adOpen) {
					GameFacade.Instance.playPanel.EnableCommentPanel ();
					gameTimes = 0;
				}
			}

		}

	}


	public void CommentToChannel(){
		if (!isOpenAd) {
			
			return;
		}

		switch (commentType) {
		case CommentType.oppo:
			TJSDKBase.Instance.RateGame (BelviNia.Rate.RateApp.Channel.oppo);
			break;
		case CommentType.xiaomi:

			TJSDKBase.Instance.RateGame (BelviNia.Rate.RateApp.Channel.xiaomi);

			break;
		case CommentType.lenovo:

			TJSDKBase.Instance.RateGame (BelviNia.Rate.RateApp.Channel.lenovo);

			break;

		case CommentType.baidu:

			TJSDKBase.Instance.RateGame (BelviNia.Rate.RateApp.Channel.baidu);

			break;

		case CommentType.m4399:

			TJSDKBase.Instance.RateGame (BelviNia.Rate.RateApp.Channel.m4399);

			break;

		case CommentType.vivo:
			TJSDKBase.Instance.RateGame (BelviNia.Rate.RateApp.Channel.vivo);

			break;

		case CommentType.qihoo360:
			TJSDKBase.Instance.RateGame (BelviNia.Rate.RateApp.Channel.qihoo);

			break;
		case CommentType.jiuyou:

			TJSDKBase.Instance.RateGame (BelviNia.Rate.RateApp.Channel.jiuyou);


			break;
		case CommentType.haoyou:
			TJSDKBase.Instance.RateGame (BelviNia.Rate.RateApp.Channel.haoyou);

			break;
		case CommentType.zhongxing:
			TJSDKBase.Instance.RateGame (BelviNia.Rate.RateApp.Channel.zte);

			break;
		case CommentType.yyb:
			TJSDKBase.Instance.RateGame (BelviNia.Rate.RateApp.Channel.yyb);

			break;

		case CommentType.toutiao:
			TJSDKBase.Instance.RateGame (BelviNia.Rate.RateApp.Channel.unknown);

			break;

		default:
			break;
		}

		// Marking the game as rated stops EnableCommentPanel from counting, even after a restart.
		isCommented = 1;
		PlayerPrefs.SetInt ("Comment", isCommented);
		// Adds 500 coins, refreshes both coin displays with the new total and saves it.
		int coin = GameFacade.Instance.coinNum + 500;
		GameFacade.Instance.UpdateCoins (coin);
		GameFacade.Instance.passPanel.UpdateCoins (coin);
		GameFacade.Instance.SaveCoinData ();

		TJAds.ShowNormal ();
	}



	/// <summary>
	/// 兑换码
	/// </summary>
	/// <returns><c>true</c>, if code was redeemed, <c>false</c> otherwise.</returns>
	/// <param name="codeStr">Code string.</param>
	public bool RedeemCode(string codeStr){

		// A code must be exactly 11 characters: a 5-letter head naming the type, then a
		// 6-character number. For example, ANHXX000123 gives head ANHXX and number 123. That is
		// within 1 to 30000, so if flag 0 is still "n" the code grants 500 coins.
		int codeNum;

		//检测兑换码是否合法
		if (codeStr.Length != 11) {
			
			return false;
		} 

		string codeHead = codeStr.Substring (0, 5);
		string codeTail = codeStr.Substring (5, 6);


		if(!int.TryParse(codeTail,out codeNum)){
			
			return false;
		}

		if (codeHead == "ANHXX") {
			
			if (codeNum >= 1 && codeNum <= 30000 && redeemType[0] == "n") {
				GameFacade.Instance.RedeemGift (Reward.coin, 500);
				redeemType [0] = "y";

				PlayerPrefs.SetString ("REDEEM", redeemType [0] + redeemType [1] + redeemType [2]);

				return true;
			}

		} else if (codeHead == "BNHXX") {

			if (codeNum >= 1 && codeNum <= 500000 && redeemType[1] == "n") {
				GameFacade.Instance.RedeemGift (Reward.coin, 300);
				redeemType [1] = "y";

				PlayerPrefs.SetString ("REDEEM", redeemType [0] + redeemType [1] + redeemType [2]);

				return true;
			}

		} else if (codeHead == "CNHXX") {

			if (codeNum >= 1 && codeNum <= 50000 && redeemType[2] == "n") {
				GameFacade.Instance.RedeemGift (Reward.Ticket, 4);
				redeemType [2] = "y";


				PlayerPrefs.SetString ("REDEEM", redeemType [0] + redeemType [1] + redeemType [2]);

				return true;
			}

		} else {
			return false;
		}


		// A known head whose number is out of range, or whose flag is already "y", ends here.
		return false;

	}

	//播放插屏
	public void ShowInsert(){

		if (!isOpenAd) {
			
			return;
		}
		insertGameTimes++;

		// Call 1 only counts; call 2 shows the ad and resets the count, so an ad appears on every
		// second call.
		if (insertGameTimes >= 2) {
			insertGameTimes = 0;
			TJAds.ShowNormal (new TJAds.Param());		
		}

	}




	/// <summary>
	/// act receives true when the reward event fires and false when no ad is available. While
	/// isOpenAd is false, act is never called.
	/// </summary>
	public void ShowIncent(Action<bool> act = null ){

		if (!isOpenAd) {
		
			return;
		}
		TJAds.Param adsParams = new TJAds.Param () {
		
		};
		adsParams.cbi.Add (TJ.DevKit.EventType.发放奖励, () => {
			if (act != null) {
				act(true);
			}
		});
		adsParams.cbi.Add (TJ.DevKit.EventType.没有广告, () => {

			if (act != null) {
				act(false);
			}

		});

		TJAds.ShowReward(adsParams);

	}


	public void ShowBanner(){

		if (!isOpenAd) {

			return;
		}




		StartCoroutine (IeShowBanner ());

	}

	IEnumerator IeShowBanner(){

		// WaitForSeconds follows Time.timeScale, unlike the real-time waits in Start's coroutines.
		yield return new WaitForSeconds (2f);

		TJAds.ShowBanner (new TJAds.Param () {
			place = TJAds.Place.BOTTOM
		});
	
	
	}



	/// <summary>
	/// When the remote switch is on and an icon is ready, this stores the data that ShowHuTui later
	/// opens and reports the icon as shown. When the switch is off, it hides any icon that is still
	/// visible.
	/// </summary>
	public void ActiveHuTui(){
		Debug.Log("展示互推广告");

		if (!isOpenAd) {
			
			return;
		}

		if (TJCfg.adOpen) {

			Debug.Log("展示互推广告"+TJMain.Instance.isIconReady());

			if (TJMain.Instance.isIconReady ()) {
				
				iconDataItem = TJMain.Instance.GetIconData ();
				hutuiImg.sprite = iconDataItem.iconSprite;
				hutuiImg.gameObject.SetActive (true);
				TJMain.Instance.ShowIconEvent ();

			}

		} else {

			if (hutuiImg.gameObject.activeInHierarchy) {
				CloseHuTui ();
			}

		}

		

	}


	public void ShowHuTui(){

		if (!isOpenAd) {
		
			return;
		}


		// iconDataItem is set only by ActiveHuTui, so this needs an earlier successful ActiveHuTui
		// call.
		TJMain.Instance.OpenIconUrl (iconDataItem);

	}

	public void CloseHuTui(){

		if (!isOpenAd) {
			
			return;
		}


		hutuiImg.gameObject.SetActive (false);

		TJMain.Instance.FreshAdData (ADTYPE.icon);
		TJMain.Instance.FreshIcon ();

	}




	 public static void LevelStart(string level_id){
		
		Debug.Log ("LevelStart" + level_id);

		TJGsa.LevelStart (new TJGsa.Param () {
			id = level_id
		});

	 }
		
	 public static void LevelFinish(string level_id){

		Debug.Log ("LevelFinish" + level_id);
		TJGsa.LevelFinish (new TJGsa.Param () {
			id = level_id
		});

	 }

	 public static void LevelFail(string level_id){
		Debug.Log ("LevelFail" + level_id);
		TJGsa.LevelFail (new TJGsa.Param () {
			id = level_id
		});

	 }

	public static void Event(string id,string dic="",string value=""){

		TJGsa.Param para = new TJGsa.Param ();
		para.id = id;
		// An empty dic adds no entry, so the event carries only its id.
		if (dic != string.Empty) {
			
			para.dic [dic] = value;

		}

		TJGsa.Event (para);


	}





}
