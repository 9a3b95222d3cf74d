using UnityEngine;

/// <summary>
/// 正交摄像机按屏幕像素设定大小: 一个单位一个像素, UI 根节点再按 ScaleManager 的比例缩放.
/// </summary>
[RequireComponent(typeof(Camera))]
public sealed class InitCamera : MonoBehaviour
{
	void Start()
	{
		Camera cam = Unity45Updater.GetCamera(this);
		if (cam.orthographic)
		{
			Rect rect = cam.rect;
			cam.orthographicSize = (rect.yMax - rect.yMin) * Screen.height * 0.5f;
		}
	}
}
