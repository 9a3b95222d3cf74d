using UnityEngine;

namespace LocalUtils.AdditionalMath
{
	/// <summary>
	/// An axis-aligned box centred on the pivot, height along y and width along x; the direction
	/// given to SetPivot does not turn it.
	/// </summary>
	public sealed class AABB2D : RangeBox2D
	{
		private float halfHeight;
		private float halfWidth;

		public AABB2D(float height, float width)
		{
			halfHeight = height * 0.5f;
			halfWidth = width * 0.5f;
		}

		public override bool IsCircleInterBox(Vector2 center, float radius)
		{
			Vector2 d = center - pivot;
			return CircleInterRect(d.x, d.y, radius, -halfWidth, halfWidth, -halfHeight, halfHeight);
		}

		/// <summary>
		/// Clips the line through p along dir to the box [minX, maxX] x [minY, maxY]; points gets
		/// its entry and exit points, or p twice when the line misses the box.
		/// </summary>
		public static bool GetInterectP(float minX, float minY, float maxX, float maxY, Vector2 p, Vector2 dir, out Vector2[] points)
		{
			float tMin = float.NegativeInfinity;
			float tMax = float.PositiveInfinity;
			bool hit = Clip(p.x, dir.x, minX, maxX, ref tMin, ref tMax) && Clip(p.y, dir.y, minY, maxY, ref tMin, ref tMax) && tMin <= tMax;
			points = hit ? new Vector2[] { p + dir * tMin, p + dir * tMax } : new Vector2[] { p, p };
			return hit;
		}

		private static bool Clip(float p, float d, float min, float max, ref float tMin, ref float tMax)
		{
			if (Mathf.Abs(d) < 1e-6f)
			{
				return min <= p && p <= max;
			}
			float t1 = (min - p) / d;
			float t2 = (max - p) / d;
			tMin = Mathf.Max(tMin, Mathf.Min(t1, t2));
			tMax = Mathf.Min(tMax, Mathf.Max(t1, t2));
			return true;
		}
	}
}
