using UnityEngine;

/// <summary>
/// 障碍上的小人（ChallengeItem 的子物体）
/// </summary>
public class ChallengeMan : MonoBehaviour
{
    /// <summary>
    /// 被碰到：所在障碍退回屏幕外并销毁
    /// </summary>
    public void Pass()
    {
        ChallengeItem item = transform.parent.GetComponent<ChallengeItem>();
        if (item != null)
        {
            item.MoveBack();
        }
    }
}
