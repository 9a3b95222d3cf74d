using System;
using System.Collections.Generic;

public static class AOTSafe
{
	/// <summary>
	/// Walks the enumerator by hand instead of a foreach over a generic collection.
	/// </summary>
	public static void Foreach<T>(IEnumerable<T> source, Action<T> action)
	{
		IEnumerator<T> enumerator = source.GetEnumerator();
		while (enumerator.MoveNext())
		{
			action(enumerator.Current);
		}
	}
}
