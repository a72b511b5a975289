/// <summary>
/// Caches values produced by caller-supplied factories in two dictionaries: an items dictionary
/// that is read without locking, and a pending dictionary, locked on itself, that receives newly
/// created values. After enough misses, or whenever the cache is read through its dictionary
/// interfaces, pending entries are merged into a freshly built items dictionary. If the combined
/// size reaches the capacity limit, only a retained subset survives, and the rest are disposed or
/// passed to an eviction callback. The dictionary interfaces are read-only views over items, and
/// every mutating member throws NotSupportedException.
/// </summary>
internal sealed class BoundedCache<TKey, TValue> : System.Collections.Generic.IDictionary<TKey, TValue>, System.Collections.IDictionary
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private static readonly bool valuesAreDisposable = typeof(System.IDisposable).IsAssignableFrom(typeof(TValue));
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private static readonly System.Collections.Generic.Dictionary<TKey, TValue> emptyItems = new System.Collections.Generic.Dictionary<TKey, TValue>();
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly int compactThreshold;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly int retainCount;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly int capacityLimit;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly System.Collections.Generic.Dictionary<TKey, TValue> pending;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly System.Action<TValue> evictionCallback;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly bool hasEvictionCallback;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private System.Collections.Generic.Dictionary<TKey, TValue> items;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private int lookupCount;
    public BoundedCache(int compactThreshold, int retainCount, int capacityLimit, int pendingCapacity, System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<TKey, TValue>> initialItems, System.Collections.Generic.IEqualityComparer<TKey> comparer, System.Action<TValue> evictionCallback = null)
    {
        this.compactThreshold = compactThreshold;
        this.retainCount = retainCount;
        this.capacityLimit = capacityLimit;
        if (initialItems is null)
        {
            items = emptyItems;
        }
        else
        {
            var copy = new System.Collections.Generic.Dictionary<TKey, TValue>(comparer);
            foreach (var pair in initialItems)
            {
                // A duplicate key in initialItems makes Add throw, so construction fails instead
                // of keeping one of the values.
                copy.Add(pair.Key, pair.Value);
            }
            items = copy;
        }
        pending = new System.Collections.Generic.Dictionary<TKey, TValue>(pendingCapacity, comparer);
        this.evictionCallback = evictionCallback;
        hasEvictionCallback = this.evictionCallback is not null;
    }
    private System.Collections.Generic.Dictionary<TKey, TValue> GetItems() { Compact(); return items; }
    public TValue GetOrAdd(TKey key, System.Func<TKey, TValue> factory) => GetOrAdd(key, (k, _) => factory(k), false);
    /// <summary>
    /// The factory's bool result is discarded; whatever it wrote to its out value, including
    /// default, is cached and returned.
    /// </summary>
    public TValue GetOrAdd(TKey key, TryValueFactory factory) => GetOrAdd(key, (k, _) => { factory(k, out var value); return value; }, false);
    public TValue GetOrAdd<TArg>(TKey key, System.Func<TKey, TArg, TValue> factory, TArg argument)
    {
        if (!items.TryGetValue(key, out var result))
        {
            lock (pending)
            {
                bool added = false;
                // Items is checked again because another thread may have compacted while this one
                // waited for the lock; pending is then checked so that a key already created but
                // not yet merged is not created twice.
                if (!items.TryGetValue(key, out result) && !pending.TryGetValue(key, out result))
                {
                    // The factory runs while the lock is held, so a slow factory delays every
                    // other thread's miss.
                    result = factory(key, argument);
                    added = true;
                }
                // Only misses are counted. With a threshold of 3, the third miss merges the earlier
                // pending entries into items, and its own value is then added to pending.
                lookupCount++;
                // Compacting before the Add leaves the new value in pending, so this round can
                // never evict it, even when the capacity limit is reached.
                if (lookupCount >= compactThreshold)
                {
                    CompactCore();
                }
                if (added)
                {
                    pending.Add(key, result);
                }
            }
        }
        return result;
    }
    private void Compact()
    {
        lock (pending)
        {
            CompactCore();
        }
    }
    private void CompactCore()
    {
        // With nothing pending, neither items nor lookupCount changes.
        if (pending.Count > 0)
        {
            int cnt = items.Count + pending.Count;
            // Example: 5 items plus 3 pending with a limit of 10 gives 8, and all 8 are copied;
            // with a limit of 8 the trimming branch runs instead.
            if (cnt < capacityLimit)
            {
                lookupCount = 0;
                var arr = new System.Collections.Generic.Dictionary<TKey, TValue>(cnt, pending.Comparer);
                foreach (var e in items)
                {
                    // No Add here can hit a duplicate: a key enters pending only after a miss in
                    // items under the same lock, and pending is cleared after each merge.
                    arr.Add(e.Key, e.Value);
                }
                foreach (var e in pending)
                {
                    arr.Add(e.Key, e.Value);
                }
                items = arr;
            }
            else
            {
                lookupCount = 0;
                // Example: a retain count of 4 with 6 items and 3 pending keeps the first 4 items
                // in enumeration order and evicts the other 2 items and all 3 pending values.
                int ocnt = retainCount;
                var arr = new System.Collections.Generic.Dictionary<TKey, TValue>(ocnt, pending.Comparer);
                foreach (var e in items)
                {
                    // Once the quota is used up, each further value is disposed, or else handed to
                    // the callback; with neither, the loop stops and the remaining entries are
                    // dropped.
                    if (ocnt > 0)
                    {
                        arr.Add(e.Key, e.Value);
                        ocnt--;
                    }
                    else if (valuesAreDisposable)
                    {
                        ((System.IDisposable)(object)e.Value).Dispose();
                    }
                    else if (hasEvictionCallback)
                    {
                        evictionCallback(e.Value);
                    }
                    else break;
                }
                foreach (var e in pending)
                {
                    // ocnt carries over from the loop above, so pending entries are kept only if
                    // quota is left; if that loop broke early, this one breaks on its first entry.
                    if (ocnt > 0)
                    {
                        arr.Add(e.Key, e.Value);
                        ocnt--;
                    }
                    else if (valuesAreDisposable)
                    {
                        ((System.IDisposable)(object)e.Value).Dispose();
                    }
                    else if (hasEvictionCallback)
                    {
                        evictionCallback(e.Value);
                    }
                    else break;
                }
                items = arr;
            }
            // Cleared in both branches, so evicted pending values are gone even though they were
            // just created.
            pending.Clear();
        }
    }
    /// <summary>
    /// Every read member goes through GetItems, which merges pending entries first, so results
    /// include values created since the last compaction; the merge can also evict entries.
    /// </summary>
    int System.Collections.Generic.ICollection<System.Collections.Generic.KeyValuePair<TKey, TValue>>.Count => GetItems().Count;
    int System.Collections.ICollection.Count => GetItems().Count;
    bool System.Collections.Generic.ICollection<System.Collections.Generic.KeyValuePair<TKey, TValue>>.IsReadOnly => true;
    bool System.Collections.IDictionary.IsReadOnly => true;
    bool System.Collections.IDictionary.IsFixedSize => false;
    bool System.Collections.ICollection.IsSynchronized => ((System.Collections.ICollection)GetItems()).IsSynchronized;
    object System.Collections.ICollection.SyncRoot => ((System.Collections.ICollection)GetItems()).SyncRoot;
    System.Collections.Generic.ICollection<TKey> System.Collections.Generic.IDictionary<TKey, TValue>.Keys => GetItems().Keys;
    System.Collections.ICollection System.Collections.IDictionary.Keys => ((System.Collections.IDictionary)GetItems()).Keys;
    System.Collections.Generic.ICollection<TValue> System.Collections.Generic.IDictionary<TKey, TValue>.Values => GetItems().Values;
    System.Collections.ICollection System.Collections.IDictionary.Values => ((System.Collections.IDictionary)GetItems()).Values;
    /// <summary>
    /// The getter throws for an absent key, as the Dictionary indexer does; values enter only
    /// through GetOrAdd.
    /// </summary>
    TValue System.Collections.Generic.IDictionary<TKey, TValue>.this[TKey key] { get => GetItems()[key]; set => throw new System.NotSupportedException(); }
    object System.Collections.IDictionary.this[object key] { get => ((System.Collections.IDictionary)GetItems())[key]; set => throw new System.NotSupportedException(); }
    bool System.Collections.Generic.IDictionary<TKey, TValue>.ContainsKey(TKey key) => GetItems().ContainsKey(key);
    bool System.Collections.IDictionary.Contains(object key) => ((System.Collections.IDictionary)GetItems()).Contains(key);
    bool System.Collections.Generic.IDictionary<TKey, TValue>.TryGetValue(TKey key, out TValue value) => GetItems().TryGetValue(key, out value);
    bool System.Collections.Generic.ICollection<System.Collections.Generic.KeyValuePair<TKey, TValue>>.Contains(System.Collections.Generic.KeyValuePair<TKey, TValue> item) => ((System.Collections.Generic.ICollection<System.Collections.Generic.KeyValuePair<TKey, TValue>>)GetItems()).Contains(item);
    void System.Collections.Generic.ICollection<System.Collections.Generic.KeyValuePair<TKey, TValue>>.CopyTo(System.Collections.Generic.KeyValuePair<TKey, TValue>[] array, int index) { ((System.Collections.Generic.ICollection<System.Collections.Generic.KeyValuePair<TKey, TValue>>)GetItems()).CopyTo(array, index); }
    void System.Collections.ICollection.CopyTo(System.Array array, int index) { ((System.Collections.ICollection)GetItems()).CopyTo(array, index); }
    /// <summary>
    /// Enumerators come from the items dictionary as it stands after compaction; a later compaction
    /// swaps in a new dictionary and leaves an enumerator that is already open untouched.
    /// </summary>
    System.Collections.Generic.IEnumerator<System.Collections.Generic.KeyValuePair<TKey, TValue>> System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<TKey, TValue>>.GetEnumerator() => GetItems().GetEnumerator();
    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => ((System.Collections.IEnumerable)GetItems()).GetEnumerator();
    System.Collections.IDictionaryEnumerator System.Collections.IDictionary.GetEnumerator() => ((System.Collections.IDictionary)GetItems()).GetEnumerator();
    void System.Collections.Generic.IDictionary<TKey, TValue>.Add(TKey key, TValue value) => throw new System.NotSupportedException();
    void System.Collections.IDictionary.Add(object key, object value) => throw new System.NotSupportedException();
    void System.Collections.Generic.ICollection<System.Collections.Generic.KeyValuePair<TKey, TValue>>.Add(System.Collections.Generic.KeyValuePair<TKey, TValue> item) => throw new System.NotSupportedException();
    bool System.Collections.Generic.IDictionary<TKey, TValue>.Remove(TKey key) => throw new System.NotSupportedException();
    void System.Collections.IDictionary.Remove(object key) => throw new System.NotSupportedException();
    bool System.Collections.Generic.ICollection<System.Collections.Generic.KeyValuePair<TKey, TValue>>.Remove(System.Collections.Generic.KeyValuePair<TKey, TValue> item) => throw new System.NotSupportedException();
    void System.Collections.Generic.ICollection<System.Collections.Generic.KeyValuePair<TKey, TValue>>.Clear() => throw new System.NotSupportedException();
    void System.Collections.IDictionary.Clear() => throw new System.NotSupportedException();
    public delegate bool TryValueFactory(TKey key, out TValue value);
}
