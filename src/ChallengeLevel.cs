/*
 * Sets up a challenge level on the shared LevelManager and, for the falling type, pans the camera
 * before play starts. Awake registers challenge mode, enables drawing, clears the pass flag,
 * copies the ink colour and ball skin, and may start the camera coroutine. EnableBallPhysics
 * releases the ball later. OnDestroy stops the pan and puts the camera back at (0, 0, -20).
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;


public class ChallengeLevel : MonoBehaviour {

    [HideInInspector]
    public LevelManager LevelMng;

    /// <summary>
    /// 这个挑战关卡的类型
    /// </summary>
    public ChallengeType challengeType;

    public Rigidbody2D ball;
    public ParticleSystem starPs;
    /// <summary>
    /// 生成地图时让所有以附加的RIGIDBODY
    /// </summary>
    public Rigidbody2D[] initRigidbodys;

    /// <summary>
    /// 就地复活点
    /// </summary>
    public Transform[] continuePoints;

    [HideInInspector]
    public Vector3 camPos;

    SpriteRenderer ballSprite;

    /// <summary>
    /// 当前地图类型的线条集合
    /// </summary>
    public List<Rigidbody2D> lineRigidList = new List<Rigidbody2D>();

    /// <summary>
    /// 是否启用线条数量限制
    /// </summary>
    public bool isDrawLimit = false;
    /// <summary>
    ///  线条数量上限
    /// </summary>
    public int drawTimes = 0;

    /// <summary>
    /// 关卡颜料的颜色
    /// </summary>
    public Color inkColor = Color.black;

    // Use this for initialization
    void Awake(){
        // Needs a GameObject named Scripts that carries a LevelManager in the scene.
        LevelMng = GameObject.Find("Scripts").GetComponent<LevelManager>();
        LevelMng.gameModel = GameModel.challenge;
        LevelMng.isEnableDrawLine = true;

		LevelMng.isPassLevel = false;
        LevelMng.challengeType = challengeType;
        inkColor = LevelMng.inkSkinObjs[LevelMng.inkIndex];
        if (this.ball != null){
            LevelMng.ballRenderer = ballSprite = ball.GetComponent<SpriteRenderer>();
            LevelMng.SetBallSkin(ballSprite);
        }
        if (challengeType == ChallengeType.FallDownALittle)
        {
            camPos = new Vector3(0, 0, -20);
            StartCoroutine(FalldownCamAim());
        }
    }

    void Start () {
    }


	// Update is called once per frame
	void Update () {
		
	}

    /// <summary>
    /// 让小球受重力影响
    /// </summary>
    public void EnableBallPhysics()
    {
        if (ball == null)
        {
            return;
        }
        if (ball.isKinematic)
        {
            ball.isKinematic = false;
        }
        // Enables ScreenActiveObj on each initial body, so each one must carry that component.
        if (initRigidbodys.Length > 0)
        {
            for (int i = 0; i < initRigidbodys.Length; i++)
            {
                initRigidbodys[i].GetComponent<ScreenActiveObj>().enabled = true;
            }
        }
    }




    /// <summary>
    /// 坠落类型的相机跟随小球
    /// </summary>
    IEnumerator FalldownCamAim()
    {
		
        Debug.Log("*************");

		// The extra 3.5 s wait happens only once, because clearing the flag makes later runs wait
		// 1.5 s instead of 5 s.
		if (LevelMng.GameFCD.chlgPlayPanel.isPlayFalldownUIAnim) {
			LevelMng.GameFCD.chlgPlayPanel.isPlayFalldownUIAnim = false;
			yield return new WaitForSeconds (3.5f);
		}
        yield return new WaitForSeconds(1.5f);
        Debug.Log("*************");

        // Tweens the camera to camPos over 5 s. Only when the tween ends are this component, the
        // level's ChallengePhysicsLine, and the ball's NormalBall and CameraFollow enabled, so
        // play starts after the pan.
        camTweener = GameFacade.Instance.mainCamera.transform.DOMove(camPos, 5).SetEase(Ease.InOutCubic).OnComplete(() =>
        {
			Debug.Log ("……………………………………………………");
            this.enabled = true;
            LevelMng.currentLevelObj.GetComponent<ChallengePhysicsLine>().enabled = true;
            ball.GetComponent<NormalBall>().enabled = true;
            ball.GetComponent<CameraFollow>().enabled = true;

        });

    }


    Tweener camTweener;

    /// <summary>
    /// 恢复相机位置
    /// </summary>
    private void OnDestroy()
    {

        Debug.Log("恢复相机位置");

        if (camTweener != null)
        {
            // Kill(false) stops the tween without completing it, so the OnComplete handler does
            // not run on an object being destroyed.
            camTweener.Kill(false);
        }

        if (GameFacade.Instance.mainCamera.gameObject != null)
        {
            GameFacade.Instance.mainCamera.transform.position = new Vector3(0,0,-20);
        }
    }


   

}
