using System;
using UnityEngine;

/// <summary>
/// 手指横向滑动: 按下后累计拖动, 松开时横向移动超过 minDistance 即报告向左或向右滑动.
/// </summary>
public sealed class FingerMove : MonoBehaviour
{
	public float minDistance = 50f;

	public Action onSlideLeft;
	public Action onSlideRight;

	private Vector2 dragged;

	void OnPress(bool isPressed)
	{
		if (isPressed)
		{
			dragged = Vector2.zero;
			return;
		}
		// The horizontal move must also outweigh the vertical one, so a scroll up or down is no slide.
		if (Mathf.Abs(dragged.x) < minDistance || Mathf.Abs(dragged.x) < Mathf.Abs(dragged.y))
		{
			return;
		}
		Action slide = dragged.x < 0 ? onSlideLeft : onSlideRight;
		dragged = Vector2.zero;
		if (slide != null)
		{
			slide();
		}
	}

	void OnDrag(Vector2 delta)
	{
		dragged += delta;
	}
}
