/*
 * Adapts the shared line drawing to a challenge level. It reads the ink colour, the list of
 * drawn-line bodies and the draw limit from the sibling ChallengeLevel component, and it forwards
 * ball-physics activation to that component.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 坠落挑战关卡的画线（相机推移结束后启用），见 BasePhysicsLine
/// </summary>
public class ChallengePhysicsLine : BasePhysicsLine
{
    private ChallengeLevel challengeLevel;

    void Awake()
    {
        challengeLevel = GetComponent<ChallengeLevel>();
    }

    protected override Color InkColor { get { return challengeLevel.inkColor; } }

    protected override List<Rigidbody2D> LineRigidList { get { return challengeLevel.lineRigidList; } }

    // 启用线条数量限制时，画满 drawTimes 条就不能再画
    protected override bool CanStartLine()
    {
        return !challengeLevel.isDrawLimit || challengeLevel.lineRigidList.Count < challengeLevel.drawTimes;
    }

    protected override void EnableBallPhysics()
    {
        challengeLevel.EnableBallPhysics();
    }
}
