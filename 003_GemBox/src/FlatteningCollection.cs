/// <summary>
/// Read-only collection view that concatenates, in source order, the items the selector yields for
/// each source. Nothing is cached: every Count, Contains, CopyTo or enumeration walks the sources
/// and calls the selector again. Changes in the underlying sources therefore show up immediately,
/// and each query costs a full pass. Add, Remove and Clear throw NotSupportedException.
/// </summary>
[System.Diagnostics.DebuggerTypeProxyAttribute(typeof(GemBox.Drawing.Text.TypefaceCollectionDebugView<,>))]
internal readonly struct FlatteningCollection<TSource, TItem> : System.Collections.Generic.ICollection<TItem> where TSource : ICellStyleHandle where TItem : IFontFile2, System.IEquatable<TItem> {
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    readonly System.Collections.Generic.IEnumerable<TSource> sources;
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    readonly System.Func<TSource, System.Collections.Generic.IEnumerable<TItem>> selector;
    internal FlatteningCollection(System.Collections.Generic.IEnumerable<TSource> sources, System.Func<TSource, System.Collections.Generic.IEnumerable<TItem>> selector) {
        this.sources = sources;
        this.selector = selector;
    }
    public bool IsReadOnly {
        get {
            return true;
        }
    }
    /// <summary>
    /// Counts by running a full enumeration, so the cost grows with the number of flattened items.
    /// </summary>
    public int Count {
        get {
            int count = 0;
            using (var enumerator = this.GetEnumerator()) {
                while (enumerator.MoveNext())
                    count++;
            }
            return count;
        }
    }
    public System.Collections.Generic.IEnumerator<TItem> GetEnumerator() {
        foreach (var source in sources) {
            foreach (var item in selector(source))
                yield return item;
        }
    }
    public bool Contains(TItem item) {
        // Linear scan using each item's own Equals; it stops at the first match.
        foreach (var current in this) {
            if (current.Equals(item))
                return true;
        }
        return false;
    }
    public void CopyTo(TItem[] array, int arrayIndex) {
        ArgumentGuard.ThrowIfNull(array, StringTable.GetLabel(-535785212));
        if (array.Rank != 1)
            throw new System.ArgumentException(StringTable.GetLabel(-535395253));
        // arrayIndex must point at an existing slot and leave room for every item. With a 5-slot
        // array and 3 items, index 2 passes (2 + 3 = 5) and index 3 throws (3 + 3 = 6). Computing
        // Count here enumerates the sources once more before the copy pass.
        if (arrayIndex < 0 || arrayIndex >= array.Length || arrayIndex + Count > array.Length)
            throw new System.ArgumentOutOfRangeException(StringTable.GetLabel(-535395230));
        foreach (var item in this)
            array[arrayIndex++] = item;
    }
    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
        return GetEnumerator();
    }
    void System.Collections.Generic.ICollection<TItem>.Add(TItem item) {
        throw new System.NotSupportedException();
    }
    bool System.Collections.Generic.ICollection<TItem>.Remove(TItem item) {
        throw new System.NotSupportedException();
    }
    void System.Collections.Generic.ICollection<TItem>.Clear() {
        throw new System.NotSupportedException();
    }
}
