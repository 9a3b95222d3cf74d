using UnityEngine;

namespace LocalUtils.AdditionalMath
{
	/// <summary>
	/// A shape on the ground plane (x, z as x, y), placed by SetPivot.
	/// </summary>
	public abstract class RangeBox2D
	{
		protected Vector2 pivot;
		protected Vector2 dir = Vector2.up;

		public void SetPivot(Vector2 pivot, Vector2 dir)
		{
			this.pivot = pivot;
			if (dir.sqrMagnitude > 0f)
			{
				this.dir = dir.normalized;
			}
		}

		public abstract bool IsCircleInterBox(Vector2 center, float radius);

		/// <summary>
		/// Whether a circle at (x, y) touches the box [minX, maxX] x [minY, maxY].
		/// </summary>
		protected static bool CircleInterRect(float x, float y, float radius, float minX, float maxX, float minY, float maxY)
		{
			float dx = x - Mathf.Clamp(x, minX, maxX);
			float dy = y - Mathf.Clamp(y, minY, maxY);
			return dx * dx + dy * dy <= radius * radius;
		}
	}
}
