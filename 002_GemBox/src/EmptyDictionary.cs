/// <summary>
/// One shared read-only empty dictionary per key and value type pair, built once for each closed
/// generic type.
/// </summary>
internal static class EmptyDictionary<TKey, TValue> {
    public static readonly System.Collections.ObjectModel.ReadOnlyDictionary<TKey, TValue> Instance = new System.Collections.ObjectModel.ReadOnlyDictionary<TKey, TValue>(new System.Collections.Generic.Dictionary<TKey, TValue>());
}
