/*
 * Chains several comparison functions into one IComparer and tries them in order, so later
 * functions only break ties that earlier ones leave; with no functions, or only ties, items
 * compare equal.
 */
using System;
using System.Collections.Generic;
//用于集合排序部分。.
public sealed class Sort<T> : IComparer<T>
{
    public Sort(params Func<T, T, int>[] comparers)
    {
        Comparers = comparers;
    }

    public static Sort<T> By(params Func<T, T, int>[] comparers)
    {
        return new Sort<T>(comparers); 
    }

    public Func<T, T, int>[] Comparers { get; private set; }

    public int Compare(T x, T y)
    {
        foreach (var comparer in Comparers)
        {
            var result = comparer(x, y);
            if (result != 0) return result;
        }

        return 0;
    }
}
