/*
 * Small vector helpers: a 2D cross product, a counterclockwise rotation, and a per-axis near-zero
 * test.
 */
using UnityEngine;

namespace LocalUtils.AdditionalMath
{
	public static class MathUtil
	{
		public static float Cross(Vector2 a, Vector2 b)
		{
			// Positive when b lies counterclockwise of a, e.g. Cross((1,0),(0,1)) = 1.
			return a.x * b.y - a.y * b.x;
		}

		/// <summary>
		/// Turns v counterclockwise by degrees.
		/// </summary>
		public static Vector2 Rotate(Vector2 v, float degrees)
		{
			float rad = degrees * Mathf.Deg2Rad;
			float c = Mathf.Cos(rad);
			float s = Mathf.Sin(rad);
			return new Vector2(v.x * c - v.y * s, v.x * s + v.y * c);
		}

		public static bool Vec3Zero(Vector3 v, float epsilon)
		{
			// Each axis is tested on its own, so (0.001, 0.001, 0.001) counts as zero at epsilon
			// 0.001.
			return Mathf.Abs(v.x) <= epsilon && Mathf.Abs(v.y) <= epsilon && Mathf.Abs(v.z) <= epsilon;
		}
	}
}
