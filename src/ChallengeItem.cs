/*
 * Moves one hit-head obstacle between an off-screen start and an on-screen target with DOTween.
 * InitPosition has to run first, because Show and MoveBack use the positions it stores. MoveBack
 * stops any running tween and destroys the object once it is back at the start.
 */
using UnityEngine;
using DG.Tweening;

/// <summary>
/// 顶球挑战中从屏幕两侧进入的障碍
/// </summary>
public class ChallengeItem : MonoBehaviour
{
    /// <summary>
    /// 从哪一侧进入
    /// </summary>
    public enum DirectionType
    {
        Left,
        Right
    }

    //是否已被小球碰过（每个障碍只计一次分）
    [HideInInspector]
    public bool AleadyHit = false;

    [HideInInspector]
    public DirectionType direction;

    //屏幕外的起点
    [HideInInspector]
    public Vector3 startPosition;

    //屏幕内的目标点
    [HideInInspector]
    public Vector3 targetPosition;

    //进出场的时间
    private float moveTime = 0.5f;

    private Tweener moveTweener;

    /// <summary>
    /// 放到起点，并记下起点和目标点
    /// </summary>
    public void InitPosition(DirectionType direction, Vector3 start, Vector3 target)
    {
        this.direction = direction;
        startPosition = start;
        targetPosition = target;
        transform.position = start;
    }

    /// <summary>
    /// 移入屏幕
    /// </summary>
    public void Show()
    {
        // The tween is kept so that MoveBack can stop it partway.
        moveTweener = transform.DOMove(targetPosition, moveTime);
    }

    /// <summary>
    /// 退回起点后销毁
    /// </summary>
    public void MoveBack()
    {
        // Stopping the entry tween first keeps the two moves from running at the same time.
        if (moveTweener != null)
        {
            moveTweener.Kill();
        }

        // The object is destroyed only after it is back at its start point.
        moveTweener = transform.DOMove(startPosition, moveTime).OnComplete(() =>
        {
            moveTweener = null;
            Destroy(gameObject);
        });
    }
}
