/*
 * Smooths 3D vectors by sending x, y and z through three FloatMeanFilter instances of one size.
 * Clear, Filter and Prewarm each forward to all three, so the channels stay in step.
 */
using UnityEngine;

namespace LocalUtils.AdditionalMath
{
	public sealed class Vec3MeanFilter : IFilter
	{
		private FloatMeanFilter x;
		private FloatMeanFilter y;
		private FloatMeanFilter z;

		public Vec3MeanFilter(int size)
		{
			x = new FloatMeanFilter(size);
			y = new FloatMeanFilter(size);
			z = new FloatMeanFilter(size);
		}

		public void Clear()
		{
			x.Clear();
			y.Clear();
			z.Clear();
		}

		public Vector3 Filter(Vector3 v)
		{
			return new Vector3(x.Filter(v.x), y.Filter(v.y), z.Filter(v.z));
		}

		public void Prewarm(Vector3 v, int times)
		{
			x.Prewarm(v.x, times);
			y.Prewarm(v.y, times);
			z.Prewarm(v.z, times);
		}
	}
}
