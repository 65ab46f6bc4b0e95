using System.Collections.Generic;

public static class DictionaryExtensions
{
    /// <summary>
    /// Returns a new dictionary with the entries of both. A key present in both takes the value of
    /// other, so merging a header set with itself is allowed.
    /// </summary>
    public static Dictionary<TKey, TValue> Merge<TKey, TValue>(this Dictionary<TKey, TValue> dictionary, Dictionary<TKey, TValue> other)
    {
        var result = new Dictionary<TKey, TValue>(dictionary, dictionary.Comparer);
        foreach (var pair in other)
        {
            result[pair.Key] = pair.Value;
        }
        return result;
    }
}
