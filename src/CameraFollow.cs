/*
 * Each frame, moves the main camera to this object's height and keeps the camera's x and z.
 */
using UnityEngine;

/// <summary>
/// 相机跟随小球的高度（x、z 保持不变）
/// </summary>
public class CameraFollow : MonoBehaviour
{
    void Update()
    {
        Transform camTrans = GameFacade.Instance.mainCamera.transform;
        Vector3 camPos = camTrans.position;
        camPos.y = transform.position.y;
        camTrans.position = camPos;
    }
}
