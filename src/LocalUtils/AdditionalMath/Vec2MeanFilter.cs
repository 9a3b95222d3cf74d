/*
 * Smooths 2D vectors by sending x and y through two FloatMeanFilter instances of one size; Clear
 * resets both together.
 */
using UnityEngine;

namespace LocalUtils.AdditionalMath
{
	public sealed class Vec2MeanFilter : IFilter
	{
		private FloatMeanFilter x;
		private FloatMeanFilter y;

		public Vec2MeanFilter(int size)
		{
			x = new FloatMeanFilter(size);
			y = new FloatMeanFilter(size);
		}

		public void Clear()
		{
			x.Clear();
			y.Clear();
		}

		public Vector2 Filter(Vector2 v)
		{
			return new Vector2(x.Filter(v.x), y.Filter(v.y));
		}
	}
}
