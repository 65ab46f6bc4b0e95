/*
 * Range tests for any IComparable<T>: IsBetweenII accepts both bounds, EI rejects min, IE rejects
 * max and EE rejects both; for value 5, min 1 and max 5, II and EI return true while IE and EE
 * return false.
 */
using System;

public static class ComparableExtensions
{
    public static bool IsBetweenII<T>(this T value, T min, T max) where T : IComparable<T> { return min.CompareTo(value) <= 0 && !(value.CompareTo(max) > 0); }
    public static bool IsBetweenEI<T>(this T value, T min, T max) where T : IComparable<T> { return min.CompareTo(value) < 0 && !(value.CompareTo(max) > 0); }
    public static bool IsBetweenIE<T>(this T value, T min, T max) where T : IComparable<T> { return min.CompareTo(value) <= 0 && value.CompareTo(max) < 0; }
    public static bool IsBetweenEE<T>(this T value, T min, T max) where T : IComparable<T> { return min.CompareTo(value) < 0 && value.CompareTo(max) < 0; }
}
