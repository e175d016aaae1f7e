/*
 * Turns mouse input into drawn lines: a press starts a line, held-button frames add world points,
 * and release either drops it or gives it a collider and a kinematic body. Subclasses supply the
 * ink colour, the shared list of line bodies, the rule for starting a line, a per-point check and
 * what happens when a line ends. linePoints is reused for every line. The ball's physics is turned
 * on when the list reaches its first body.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// 画线的基类（普通关卡 PhysicsLine，坠落挑战 ChallengePhysicsLine）：按下开始一条线，拖动加点，松开结束。
/// 线条挂在关卡下，带关卡颜色的 LineRenderer、沿线的 EdgeCollider2D 和 Rigidbody2D；
/// 第一条线画完后小球受重力影响
/// </summary>
public abstract class BasePhysicsLine : MonoBehaviour
{
    /// <summary>
    /// Non-null only while a line is being drawn, and Update returns early when it is null.
    /// </summary>
    private LineRenderer currentLine;                   //正在画的线
    /// <summary>
    /// World-space points of the current line, cleared when a new line starts.
    /// </summary>
    protected List<Vector2> linePoints = new List<Vector2>();

    protected abstract Color InkColor { get; }

    /// <summary>
    /// Line bodies are appended here after each finished line; the count reaching one is what turns
    /// on the ball physics.
    /// </summary>
    protected abstract List<Rigidbody2D> LineRigidList { get; }

    //按下时能否开始一条线
    protected abstract bool CanStartLine();

    protected abstract void EnableBallPhysics();

    //加点前调用（普通关卡在这里消耗颜料）；返回 false 时不加这个点
    protected virtual bool UsePoint(Vector2 point)
    {
        return true;
    }

    //一条线画完
    protected virtual void LineAdded()
    {

    }

    void Update()
    {
        // A press over UI or refused by CanStartLine starts no line.
        if (Input.GetMouseButtonDown(0) && !EventSystem.current.IsPointerOverGameObject() && CanStartLine())
        {
            StartLine();
        }

        if (currentLine == null)
        {
            return;
        }

        if (Input.GetMouseButton(0))
        {
            // On the press frame the button also counts as held, so AddPoint runs again here; the
            // same point is then rejected as a duplicate.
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
        currentLine.startColor = InkColor;
        currentLine.endColor = InkColor;
        linePoints.Clear();
        AddPoint();
    }

    //指针在世界中的位置，不同于上一个点时加到线上
    private void AddPoint()
    {
        // Pointer position from the main camera, with z forced to 0 so the points lie in the 2D
        // plane.
        Vector3 point = GameFacade.Instance.mainCamera.ScreenToWorldPoint(Input.mousePosition);
        point.z = 0;
        // && binds before ||, so UsePoint is only called for a point that differs from the last
        // one, and a repeated point is never passed to UsePoint.
        if (linePoints.Count > 0 && linePoints[linePoints.Count - 1] == (Vector2)point || !UsePoint(point))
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
        // Cleared before anything else, so Update stops adding points even when the line is then
        // destroyed.
        currentLine = null;
        if (linePoints.Count < 2)
        {
            // A press without movement leaves one point; that line is destroyed, gets no body and
            // does not count.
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
        // Kinematic, so the line stays where it was drawn while the ball collides with it.
        rigid.isKinematic = true;
        LineRigidList.Add(rigid);
        LineAdded();

        // Only the first finished line turns on the ball physics; later lines just add bodies.
        if (LineRigidList.Count == 1)
        {
            EnableBallPhysics();
        }
    }
}
