/*
 * Keeps a body kinematic until its vertical distance from the camera is within the facade's
 * ScreenSize.y, then makes it dynamic and disables itself so the check stops.
 */
using UnityEngine;

/// <summary>
/// 物体进入相机视野后才受重力影响（启用后每帧检测，生效一次后关闭自己）
/// </summary>
public class ScreenActiveObj : MonoBehaviour
{
    private Rigidbody2D rigid;

    void Awake()
    {
        rigid = GetComponent<Rigidbody2D>();
    }

    void Update()
    {
        float camY = GameFacade.Instance.mainCamera.transform.position.y;

        // 与相机的高度差不超过半屏高度时，说明已在屏幕内
        if (Mathf.Abs(transform.position.y - camY) <= GameFacade.Instance.ScreenSize.y)
        {
            rigid.isKinematic = false;
            enabled = false;
        }
    }
}
