using UnityEngine;

/// <summary>
/// 坠落挑战关卡的画线开关（相机推移结束后启用）
/// </summary>
public class ChallengePhysicsLine : MonoBehaviour
{
}
