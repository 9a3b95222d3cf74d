/*
 * Attaches the shadow component through DecorateBehaviour.Decorate, sets the height of the plane
 * the shadow falls on, and returns the component for further setup.
 */
using UnityEngine;

/// <summary>
/// 平面阴影: 模型投在高度为 ShadowHeight (世界坐标 y) 的水平面上的影子.
/// </summary>
public sealed class PlaneShadow : DecorateBehaviour
{
	private float shadowHeight;

	public float ShadowHeight
	{
		get { return shadowHeight; }
		set { shadowHeight = value; }
	}

	public static PlaneShadow Decorate(GameObject go, float shadowHeight)
	{
		PlaneShadow shadow = DecorateBehaviour.Decorate<PlaneShadow>(go);
		shadow.ShadowHeight = shadowHeight;
		return shadow;
	}
}
