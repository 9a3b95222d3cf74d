/*
 * Circle shape that tests overlap with another circle by the distance between centers.
 */
using UnityEngine;

namespace LocalUtils.AdditionalMath
{
	public sealed class Circle2D : RangeBox2D
	{
		private float radius;

		public Circle2D(float radius)
		{
			this.radius = radius;
		}

		/// <summary>
		/// Overlap holds when center distance is at most the radius sum; squaring both sides avoids
		/// a square root. Example: radii 1 and 2, offset (3,0): 9 &lt;= 9, true.
		/// </summary>
		public override bool IsCircleInterBox(Vector2 center, float radius)
		{
			float reach = this.radius + radius;
			return (center - pivot).sqrMagnitude <= reach * reach;
		}
	}
}
