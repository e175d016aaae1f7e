/*
 * Adapts the shared line drawing to normal levels, using the sibling Level component and
 * LevelManager settings. With the draw limit on, each finished line costs one draw and ink is
 * ignored. Otherwise, each new point is charged ink by its distance from the previous point, and
 * points are refused once ink reaches zero.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 普通关卡的画线，见 BasePhysicsLine。画线消耗颜料，限制次数的关卡改为消耗画线次数
/// </summary>
public class PhysicsLine : BasePhysicsLine
{
    //每个世界单位消耗的颜料（总量 100，约画 10 个单位，即一屏高）
    private const float INK_PER_UNIT = 10f;

    private Level level;

    void Awake()
    {
        level = GetComponent<Level>();
    }

    protected override Color InkColor { get { return level.inkColor; } }

    protected override List<Rigidbody2D> LineRigidList { get { return level.lineRigidList; } }

    // 次数用完时按下只显示提示
    protected override bool CanStartLine()
    {
        if (!level.LevelMng.isEnableDrawLine)
        {
            return false;
        }
        if (level.LevelMng.isDrawLimit && level.LevelMng.drawTimes == 0)
        {
            level.LevelMng.GameFCD.playPanel.DisplayDrawLimitTip();
            return false;
        }
        return true;
    }

    protected override void EnableBallPhysics()
    {
        level.EnableBallPhysics();
    }

    // 每段按长度消耗颜料，颜料用完后不再加点
    protected override bool UsePoint(Vector2 point)
    {
        if (level.LevelMng.isDrawLimit)
        {
            return true;
        }
        if (level.GetInk() == 0)
        {
            return false;
        }
        if (linePoints.Count > 0)
        {
            // Example: a point 0.5 units from the last one costs 5 ink, and the first point of a
            // line is free.
            level.UsedInk(Vector2.Distance(linePoints[linePoints.Count - 1], point) * INK_PER_UNIT);
        }
        return true;
    }

    protected override void LineAdded()
    {
        if (level.LevelMng.isDrawLimit)
        {
            level.LevelMng.drawTimes--;
            level.LevelMng.GameFCD.playPanel.UpdateDrawTimes();
        }
    }
}
