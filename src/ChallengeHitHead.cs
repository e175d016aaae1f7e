/*
 * Runs one hit-head round: the timer starts once the challenge panel reports the first click and
 * marks time out after roundTime seconds. Time out plus the ball on the floor ends the round as a
 * win. Each obstacle touch arrives through the static dispatcher, raises hitCount and asks the
 * sibling Spawner to turn and spawn the next item. GameOver saves progress on a win and hands the
 * result to the challenge panel.
 */
using UnityEngine;

/// <summary>
/// 顶球挑战（挂在关卡根节点上，与 ChallengeLevel、Spawner 同级）。
/// 回合时间到后，小球落地即胜利；小球碰到 RedBox 则失败（由 HitHeadBall 判断）。
/// </summary>
public class ChallengeHitHead : MonoBehaviour
{
    /// <summary>
    /// 障碍被碰到时派发 "touch_obstacle"（ChallengeItem, Part）
    /// </summary>
    public static EventDispatcher EventDispatcher = new EventDispatcher();

    private const string TOUCH_OBSTACLE = "touch_obstacle";

    //回合时间（秒）
    public float roundTime = 30f;

    //回合时间已到
    [HideInInspector]
    public bool isTimeOut = false;

    //本局已结束
    [HideInInspector]
    public bool isFinish = false;

    //小球是否在地面上
    [HideInInspector]
    public bool isOnFloor = false;

    //碰到障碍的次数
    [HideInInspector]
    public int hitCount = 0;

    private float roundTimer = 0f;

    private Spawner spawner;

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

    void Awake()
    {
        spawner = GetComponent<Spawner>();
    }

    void OnEnable()
    {
        // Subscribing only while enabled means a disabled level does not react to touches.
        EventDispatcher.AddEventListener(TOUCH_OBSTACLE, OnTouchObstacle);
    }

    void OnDisable()
    {
        EventDispatcher.RemoveEventListener(TOUCH_OBSTACLE, OnTouchObstacle);
    }

    void Update()
    {
        if (isFinish)
        {
            return;
        }

        // 第一次点击（chlgPlayPanel.isStarted）之后才开始计时
        if (GameFacade.Instance.chlgPlayPanel.isStarted && !isTimeOut)
        {
            roundTimer += Time.deltaTime;
            if (roundTimer >= roundTime)
            {
                isTimeOut = true;
            }
        }

        // 时间到后，等小球落地结束本局
        if (isTimeOut && isOnFloor && !isFinish)
        {
            GameOver(true);
        }
    }

    /// <summary>
    /// 碰到障碍：计数，换方向生成下一个障碍
    /// </summary>
    private void OnTouchObstacle(GameEvent gameEvent)
    {
        // The event is cast to its typed form only for the log message; counting and spawning
        // happen for any event.
        GameEvent<ChallengeItem, Part> touchEvent = gameEvent as GameEvent<ChallengeItem, Part>;
        if (touchEvent != null)
        {
            Debug.Log("碰到障碍 : " + touchEvent.second);
        }

        hitCount++;

        // Each touch reverses the spawn side before the next item is made.
        spawner.TurnDirection();
        spawner.Spawn();
    }

    /// <summary>
    /// 本局结束，胜利则进入下一关
    /// </summary>
    public void GameOver(bool isWin)
    {
        // isFinish is set first, so Update stops checking the timer and the floor after this call.
        isFinish = true;

        if (isWin)
        {
            // The level counter is raised and saved to PlayerPrefs at once on a win.
            LevelMng.ChallengeCurLevel2++;
            PlayerPrefs.SetInt("ChallengeCurLevel2", LevelMng.ChallengeCurLevel2);
            PlayerPrefs.Save();
        }

        GameFacade.Instance.chlgPlayPanel.GameOver(isWin);
    }
}
