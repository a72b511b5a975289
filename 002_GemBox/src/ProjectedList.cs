/// <summary>
/// Read-only list view whose items and count come from two delegates that are called again on each
/// access, so the view shows the current state of whatever they read and stores nothing itself.
/// Every method that would change the list throws NotSupportedException.
/// </summary>
internal sealed class ProjectedList<T> : System.Collections.Generic.IList<T>, System.Collections.Generic.ICollection<T>, System.Collections.Generic.IEnumerable<T>, System.Collections.IEnumerable {
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly System.Func<int, T> itemGetter;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly System.Func<int> countGetter;

    public ProjectedList(System.Func<int, T> itemGetter, System.Func<int> countGetter)
    {
        this.itemGetter = itemGetter;
        this.countGetter = countGetter;
    }

    public int Count
    {
        get
        {
            return countGetter.Invoke();
        }
    }

    public bool IsReadOnly
    {
        get
        {
            return true;
        }
    }

    public T this[int index]
    {
        get
        {
            return itemGetter.Invoke(index);
        }
        set
        {
            throw new System.NotSupportedException();
        }
    }

    public System.Collections.Generic.IEnumerator<T> GetEnumerator()
    {
        // Count is read again before every step, so a source that shrinks during enumeration ends
        // the loop early instead of reading past its end.
        for (int index = 0; index < Count; index++)
        {
            yield return this[index];
        }
    }

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }

    public int IndexOf(T item)
    {
        // Hands the search to asx.tyi with this list as the sequence; Contains counts any result
        // of 0 or more as found.
        return asx.tyi<T>((System.Collections.Generic.IEnumerable<T>)this, item);
    }

    public bool Contains(T item)
    {
        return IndexOf(item) >= 0;
    }

    public void CopyTo(T[] array, int arrayIndex)
    {
        // Count is read only once, and the target array must have room from arrayIndex on, or its
        // indexer throws.
        for (int index = 0, count = Count; index < count; index++)
        {
            array[arrayIndex + index] = this[index];
        }
    }

    public void Insert(int index, T item)
    {
        throw new System.NotSupportedException();
    }

    public void Add(T item)
    {
        throw new System.NotSupportedException();
    }

    public void RemoveAt(int index)
    {
        throw new System.NotSupportedException();
    }

    public bool Remove(T item)
    {
        throw new System.NotSupportedException();
    }

    public void Clear()
    {
        throw new System.NotSupportedException();
    }
}
