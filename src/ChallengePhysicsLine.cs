using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// 坠落挑战关卡的画线（相机推移结束后启用）：按下开始一条线，拖动加点，松开结束。
/// 线条挂在关卡下，带关卡颜色的 LineRenderer、沿线的 EdgeCollider2D 和 Rigidbody2D；
/// 第一条线画完后小球受重力影响
/// </summary>
public class ChallengePhysicsLine : MonoBehaviour
{
    private ChallengeLevel challengeLevel;

    private LineRenderer currentLine;                   //正在画的线
    private List<Vector2> linePoints = new List<Vector2>();

    void Awake()
    {
        challengeLevel = GetComponent<ChallengeLevel>();
    }

    void Update()
    {
        if (Input.GetMouseButtonDown(0) && !EventSystem.current.IsPointerOverGameObject())
        {
            // 启用线条数量限制时，画满 drawTimes 条就不能再画
            if (!challengeLevel.isDrawLimit || challengeLevel.lineRigidList.Count < challengeLevel.drawTimes)
            {
                StartLine();
            }
        }

        if (currentLine == null)
        {
            return;
        }

        if (Input.GetMouseButton(0))
        {
            AddPoint();
        }

        if (Input.GetMouseButtonUp(0))
        {
            EndLine();
        }
    }

    private void StartLine()
    {
        GameObject line = new GameObject("Line");
        line.transform.SetParent(transform, false);
        currentLine = line.AddComponent<LineRenderer>();
        currentLine.startColor = challengeLevel.inkColor;
        currentLine.endColor = challengeLevel.inkColor;
        linePoints.Clear();
        AddPoint();
    }

    //指针在世界中的位置，不同于上一个点时加到线上
    private void AddPoint()
    {
        Vector3 point = GameFacade.Instance.mainCamera.ScreenToWorldPoint(Input.mousePosition);
        point.z = 0;
        if (linePoints.Count > 0 && linePoints[linePoints.Count - 1] == (Vector2)point)
        {
            return;
        }
        linePoints.Add(point);
        currentLine.positionCount = linePoints.Count;
        currentLine.SetPosition(linePoints.Count - 1, point);
    }

    //松开结束这条线；不到两个点的不算一条线
    private void EndLine()
    {
        GameObject line = currentLine.gameObject;
        currentLine = null;
        if (linePoints.Count < 2)
        {
            Destroy(line);
            return;
        }

        //碰撞边的点相对线条自身
        Vector2 origin = line.transform.position;
        Vector2[] points = new Vector2[linePoints.Count];
        for (int i = 0; i < points.Length; i++)
        {
            points[i] = linePoints[i] - origin;
        }
        line.AddComponent<EdgeCollider2D>().points = points;

        Rigidbody2D rigid = line.AddComponent<Rigidbody2D>();
        rigid.isKinematic = true;
        challengeLevel.lineRigidList.Add(rigid);

        if (challengeLevel.lineRigidList.Count == 1)
        {
            challengeLevel.EnableBallPhysics();
        }
    }
}
