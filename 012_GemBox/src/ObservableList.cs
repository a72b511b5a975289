/// <summary>
/// A list that rejects null and duplicate items, comparing with the comparer passed in or
/// EqualityComparer&lt;T&gt;.Default. It raises the changed handler after each successful Add,
/// Insert, indexer set, Remove, RemoveAt, Clear or ReplaceAll. Duplicate checks scan linearly
/// through IndexOf, and the setter checks before writing, so assigning an item back into its own
/// slot throws too. ReplaceAll fills a staged list through Add, so a null or duplicate in the
/// source throws before the held items change; it then swaps in the staged list and raises once.
/// Handlers are combined or removed in a compare-exchange loop that retries whenever another thread
/// changed the delegate meanwhile.
/// </summary>
sealed class ObservableList<T> : System.Collections.Generic.IList<T>
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    readonly System.Collections.Generic.IEqualityComparer<T> comparer;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    System.Collections.Generic.List<T> items = new System.Collections.Generic.List<T>();
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    System.EventHandler changed;

    internal ObservableList(System.Collections.Generic.IEqualityComparer<T> itemComparer)
    {
        comparer = itemComparer ?? System.Collections.Generic.EqualityComparer<T>.Default;
    }

    internal void SubscribeChanged(System.EventHandler handler)
    {
        System.EventHandler observed = changed;
        System.EventHandler current;
        do
        {
            current = observed;
            System.EventHandler updated = (System.EventHandler)System.Delegate.Combine(current, handler);
            observed = System.Threading.Interlocked.CompareExchange(ref changed, updated, current);
        }
        while ((object)observed != (object)current);
    }

    internal void UnsubscribeChanged(System.EventHandler handler)
    {
        System.EventHandler observed = changed;
        System.EventHandler current;
        do
        {
            current = observed;
            System.EventHandler updated = (System.EventHandler)System.Delegate.Remove(current, handler);
            observed = System.Threading.Interlocked.CompareExchange(ref changed, updated, current);
        }
        while ((object)observed != (object)current);
    }

    bool System.Collections.Generic.ICollection<T>.IsReadOnly
    {
        get
        {
            return false;
        }
    }

    public int Count
    {
        get
        {
            return items.Count;
        }
    }

    public T this[int index]
    {
        get
        {
            return items[index];
        }

        set
        {
            if (value == null)
                throw new System.ArgumentNullException(StringResources.GetString(1104388195), StringResources.GetString(1104388500));

            if (Contains(value))
                throw new System.InvalidOperationException(StringResources.GetString(1104388533) + value + StringResources.GetString(1104320668));

            items[index] = value;
            OnChanged();
        }
    }

    System.Collections.Generic.IEnumerator<T> System.Collections.Generic.IEnumerable<T>.GetEnumerator()
    {
        return items.GetEnumerator();
    }

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
        return items.GetEnumerator();
    }

    void OnChanged()
    {
        changed?.Invoke(this, System.EventArgs.Empty);
    }

    public void ReplaceAll(System.Collections.Generic.IEnumerable<T> source)
    {
        ObservableList<T> staged = new ObservableList<T>(comparer);
        foreach (T item in source)
            staged.Add(item);

        items = staged.items;
        OnChanged();
    }

    public int IndexOf(T item)
    {
        for (int i = 0; i < items.Count; i++)
        {
            if (comparer.Equals(item, items[i]))
                return i;
        }

        return -1;
    }

    public bool Contains(T item)
    {
        return IndexOf(item) != -1;
    }

    public void Add(T item)
    {
        Insert(Count, item);
    }

    public void Insert(int index, T item)
    {
        if (item == null)
            throw new System.ArgumentNullException(StringResources.GetString(1104388561), StringResources.GetString(1104388500));

        if (Contains(item))
            throw new System.InvalidOperationException(StringResources.GetString(1104388533) + item + StringResources.GetString(1104320668));

        items.Insert(index, item);
        OnChanged();
    }

    public bool Remove(T item)
    {
        int i = IndexOf(item);
        if (i != -1)
        {
            RemoveAt(i);
            return true;
        }

        return false;
    }

    public void RemoveAt(int index)
    {
        items.RemoveAt(index);
        OnChanged();
    }

    public void Clear()
    {
        items.Clear();
        OnChanged();
    }

    public void CopyTo(T[] array, int arrayIndex)
    {
        items.CopyTo(array, arrayIndex);
    }
}
