/*
 * Map helpers that return a new array or list of the same length, converted element by element in
 * order; empty input gives empty output. ConvertAll1 is an extension method that presizes its
 * list.
 */
using System;
using System.Collections.Generic;

public static class WPUtils
{
	public static TOut[] ConvertAll<TIn, TOut>(TIn[] array, Func<TIn, TOut> convert)
	{
		TOut[] result = new TOut[array.Length];
		for (int i = 0; i < array.Length; i++)
		{
			result[i] = convert(array[i]);
		}
		return result;
	}

	public static List<TOut> ConvertAll1<TIn, TOut>(this List<TIn> list, Func<TIn, TOut> convert)
	{
		List<TOut> result = new List<TOut>(list.Count);
		for (int i = 0; i < list.Count; i++)
		{
			result.Add(convert(list[i]));
		}
		return result;
	}
}
