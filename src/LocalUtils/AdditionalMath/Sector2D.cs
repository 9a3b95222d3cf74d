/*
 * Tests whether a circle touches the sector: it fails when the centres are farther apart than both
 * radii, passes when the circle's centre lies inside the opening angle, and otherwise checks the
 * circle against the two straight edges.
 */
using UnityEngine;

namespace LocalUtils.AdditionalMath
{
	/// <summary>
	/// A circular sector with its apex at the pivot, opening angle degrees wide around the
	/// direction turned by rotation degrees.
	/// </summary>
	public sealed class Sector2D : RangeBox2D
	{
		private float halfAngle;
		private float rotation;
		private float radius;

		public Sector2D(float angle, float rotation, float radius)
		{
			halfAngle = angle * 0.5f;
			this.rotation = rotation;
			this.radius = radius;
		}

		public override bool IsCircleInterBox(Vector2 center, float radius)
		{
			Vector2 d = center - pivot;
			float dist = d.magnitude;
			if (dist > this.radius + radius)
			{
				return false;
			}
			Vector2 axis = MathUtil.Rotate(dir, rotation);
			if (dist <= radius || halfAngle >= 180f || Vector2.Dot(d, axis) >= dist * Mathf.Cos(halfAngle * Mathf.Deg2Rad))
			{
				return true;
			}
			// Each edge runs from the apex to this.radius along the axis turned by plus or minus
			// halfAngle.
			return SegmentDistance(d, MathUtil.Rotate(axis, halfAngle) * this.radius) <= radius
				|| SegmentDistance(d, MathUtil.Rotate(axis, -halfAngle) * this.radius) <= radius;
		}

		private static float SegmentDistance(Vector2 p, Vector2 end)
		{
			// Gives the distance from p to the segment from the apex to end; for p (1, 1) and end
			// (2, 0), t is 0.5 and the distance is 1.
			float t = Mathf.Clamp01(Vector2.Dot(p, end) / end.sqrMagnitude);
			return (p - end * t).magnitude;
		}
	}
}
