/*
 * One shared, empty read-only dictionary for each key and value type pair.
 */
using System.Collections.ObjectModel;

internal static class EmptyReadOnlyMap<TKey, TValue>
{
    public static readonly ReadOnlyDictionary<TKey, TValue> Empty = new ReadOnlyDictionary<TKey, TValue>(new System.Collections.Generic.Dictionary<TKey, TValue>());
}
