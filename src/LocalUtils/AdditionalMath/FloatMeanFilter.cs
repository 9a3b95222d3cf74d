namespace LocalUtils.AdditionalMath
{
	/// <summary>
	/// The mean of the last size values given to Filter (fewer until size have come).
	/// </summary>
	public sealed class FloatMeanFilter : IFilter
	{
		private float[] values;
		private int count;
		private int next;

		public FloatMeanFilter(int size)
		{
			values = new float[size];
		}

		public void Clear()
		{
			count = 0;
			next = 0;
		}

		public float Filter(float value)
		{
			values[next] = value;
			next = (next + 1) % values.Length;
			if (count < values.Length)
			{
				count++;
			}
			float sum = 0f;
			for (int i = 0; i < count; i++)
			{
				sum += values[i];
			}
			return sum / count;
		}

		/// <summary>
		/// Restarts the window holding value times copies of value; a negative or too large times
		/// fills the whole window.
		/// </summary>
		public void Prewarm(float value, int times)
		{
			Clear();
			if (times < 0 || times > values.Length)
			{
				times = values.Length;
			}
			for (int i = 0; i < times; i++)
			{
				Filter(value);
			}
		}
	}
}
