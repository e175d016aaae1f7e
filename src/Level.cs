/*
 * Sets up one level's prefab: on Awake it resets shared LevelManager state for normal play,
 * applies the chosen ball and ink skins, and reads hint lines from a "Hint" child into
 * LineRenderers and point arrays. Ink changes are forwarded to LevelManager, and EnableBallPhysics
 * releases the ball and the listed bodies when play starts.
 */
using UnityEngine;
using System.Collections.Generic;

public class Level : MonoBehaviour
{
    [HideInInspector]
    public LevelManager LevelMng;

    public Rigidbody2D ball;

    /// <summary>
    /// Bodies held still until EnableBallPhysics switches them to dynamic together with the ball.
    /// </summary>
    public Rigidbody2D[] initRigidbodys;
    [HideInInspector]
    public List<Rigidbody2D> lineRigidList = new List<Rigidbody2D>();
    SpriteRenderer ballSprite;
    [HideInInspector]
    public float useInkLenght;
    public Color inkColor = Color.black;
    /// <summary>
    /// 提示线段
    /// </summary>
    [HideInInspector]
    public bool isDisplayHint = false;
    [HideInInspector]
    public LineRenderer[] hintlineObjs;
    /// <summary>
    /// Hint points keyed by the index of each child under "Hint", in world space.
    /// </summary>
    public Dictionary<int, Vector3[]> linePosArrayDic = new Dictionary<int, Vector3[]>();

    public bool isDrawLimit = false;

    public int drawTimes;

    private void Awake()
    {
        // Needs a GameObject named "Scripts" with a LevelManager; without one this line throws and
        // the rest of Awake is skipped.
        LevelMng = GameObject.Find("Scripts").GetComponent<LevelManager>();

        LevelMng.gameModel = GameModel.normal;
        LevelMng.isEnableDrawLine = true;
        LevelMng.isPassLevel = false;

        LevelMng.isDrawLimit = isDrawLimit;
        LevelMng.drawTimes = drawTimes;
        // inkIndex must be a valid index into inkSkinObjs.
        inkColor = LevelMng.inkSkinObjs[LevelMng.inkIndex];

        if (ball != null)
        {
            LevelMng.ballRenderer = ballSprite = ball.GetComponent<SpriteRenderer>();
            LevelMng.SetBallSkin(ballSprite);
        }
        
        try
        {
            // When there is no "Hint" child, Find returns null and reading childCount throws; the
            // catch logs it and hintlineObjs stays null.
            Transform hintObjs = transform.Find("Hint");
            int childCount = hintObjs.childCount;
            hintlineObjs = new LineRenderer[childCount];
            for (int i = 0; i < childCount; i++)
            {
                hintlineObjs[i] = hintObjs.GetChild(i).GetComponent<LineRenderer>();
                // The returned array starts with the hint object itself, so its points are read
                // from index 1 and the count is the length minus one; inactive markers are
                // skipped.
                Transform[] transformarr = hintObjs.GetChild(i).GetComponentsInChildren<Transform>();

                hintlineObjs[i].positionCount = transformarr.Length - 1;
                Vector3[] vectorarr = new Vector3[hintlineObjs[i].positionCount];

                for (int j = 1; j < transformarr.Length; j++)
                {
                    hintlineObjs[i].SetPosition(j - 1, transformarr[j].position);
                    vectorarr[j - 1] = transformarr[j].position;

                    // The markers are only needed for their positions; Destroy takes effect at the
                    // end of the frame, after they are read.
                    Destroy(transformarr[j].gameObject);
                }

                linePosArrayDic.Add(i, vectorarr);
            }
        }
        catch (System.Exception e)
        {
            Debug.Log("没有设置提示" + e);
        }

    }
    void Start()
    {

    }

    void Update()
    {

    }


    public void EnableBallPhysics()
    {
        // With no ball, the bodies in initRigidbodys are left kinematic as well.
        if (ball == null) return;

        if (ball.isKinematic == true)
        {
            ball.isKinematic = false;
        }

        if (initRigidbodys.Length > 0)
        {
            for (int i = 0; i < initRigidbodys.Length; i++)
            {
                initRigidbodys[i].isKinematic = false;
            }
        }
    }
    /// <summary>
    /// 颜料使用情况 负数表示增加，正数表示减少
    /// </summary>
    /// <param name="inkLength"></param>
    public void UsedInk(float inkLength)
    {
        LevelMng.UpdateInk(inkLength);
    }

    /// <summary>
    /// 获取颜料
    /// </summary>
    /// <returns></returns>
    public int GetInk()
    {
        return LevelMng.GetInk();
    }

}
