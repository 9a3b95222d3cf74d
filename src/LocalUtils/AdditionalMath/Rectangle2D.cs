using UnityEngine;

namespace LocalUtils.AdditionalMath
{
	/// <summary>
	/// A rectangle that starts at the pivot and reaches length along the direction, width
	/// across it (half on each side).
	/// </summary>
	public sealed class Rectangle2D : RangeBox2D
	{
		private float length;
		private float halfWidth;

		public Rectangle2D(float length, float width)
		{
			this.length = length;
			halfWidth = width * 0.5f;
		}

		public override bool IsCircleInterBox(Vector2 center, float radius)
		{
			Vector2 d = center - pivot;
			float across = MathUtil.Cross(d, dir);
			float along = Vector2.Dot(d, dir);
			return CircleInterRect(across, along, radius, -halfWidth, halfWidth, 0f, length);
		}
	}
}
