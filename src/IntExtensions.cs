/*
 * Generic inclusive range test using the default comparer: 5.IsBetween(1, 5) is true, and nothing
 * passes when start exceeds end.
 */
using System.Collections.Generic;

public static class IntExtensions
{
    public static bool IsBetween<T>(this T item, T start, T end)
    {
        return Comparer<T>.Default.Compare(item, start) >= 0 && Comparer<T>.Default.Compare(item, end) <= 0;
    }
}
