using System;
using System.Collections.Generic;

public static class EnumerableExtensions
{
    /// <summary>
    /// Runs the action on each item in order, for arrays and any sequence (lists use their own).
    /// </summary>
    public static void ForEach<T>(this IEnumerable<T> source, Action<T> action)
    {
        foreach (T item in source)
            action(item);
    }
}
