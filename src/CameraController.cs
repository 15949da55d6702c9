/*
 * Shares twice the camera's orthographic size through a static field set in Awake; for example, a
 * size of 5 gives 10.
 */
using UnityEngine;

/// <summary>
/// 记录正交相机可视高度（世界单位），BGController按它缩放背景
/// </summary>
[RequireComponent(typeof(Camera))]
public class CameraController : MonoBehaviour
{
    public static float cameraHeightSize;

    void Awake()
    {
        cameraHeightSize = GetComponent<Camera>().orthographicSize * 2;
    }
}
