/// <summary>
/// Fixed window of count items starting at offset in another list, exposed as an IList without
/// copying. The indexer, search, copy and enumeration all add offset to a slice-relative index and
/// read the source live, so changes to the source show through. The window's size cannot change:
/// adding, inserting, removing and clearing throw NotSupportedException. Two slices are equal when
/// they view the very same list object over the same range.
/// </summary>
[System.Diagnostics.DebuggerTypeProxy(typeof(GemBox.Collections.CollectionDebugView<>))]
internal struct ListSlice2<T> : System.Collections.Generic.IList<T>, System.Collections.Generic.ICollection<T>, System.Collections.Generic.IEnumerable<T>, System.Collections.IEnumerable, System.IEquatable<ListSlice2<T>>
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly System.Collections.Generic.IList<T> source;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly int offset;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly int count;

    public ListSlice2(System.Collections.Generic.IList<T> source)
    {
        // Covers the whole source as it is now; items added to the source later fall outside the
        // stored count.
        this.source = (source ?? throw new System.ArgumentNullException(ResourceStrings.GetString(-1865303615)));
        offset = 0;
        count = source.Count;
    }

    /// <summary>
    /// Rejects a null source, a negative offset or count, and a range that runs past the source's
    /// end.
    /// </summary>
    public ListSlice2(System.Collections.Generic.IList<T> source, int offset, int count)
    {
        ArgumentValidator.NotNull(source, ResourceStrings.GetString(-1865304010));

        if (offset < 0)
        {
            throw new System.ArgumentOutOfRangeException(ResourceStrings.GetString(-1865304005), offset, ResourceStrings.GetString(-1865304032));
        }

        if (count < 0)
        {
            throw new System.ArgumentOutOfRangeException(ResourceStrings.GetString(-1865304052), count, ResourceStrings.GetString(-1865304032));
        }

        // The subtraction avoids the overflow that offset + count could reach. With 10 source
        // items, offset 7 allows a count of at most 3.
        if (source.Count - offset < count)
        {
            throw new System.ArgumentException(ResourceStrings.GetString(-1865303951));
        }

        this.source = source;
        this.offset = offset;
        this.count = count;
    }

    public System.Collections.Generic.IList<T> GetSource()
    {
        return source;
    }

    public int GetOffset()
    {
        return offset;
    }

    public int Count
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        get { return count; }
    }

    /// <summary>
    /// Combines the source's hash with offset and count. Equals compares the source by reference,
    /// so two distinct lists with equal contents never give equal slices.
    /// </summary>
    public override int GetHashCode()
    {
        return HashCombiner.Of(source.GetHashCode(), offset, count);
    }

    public override bool Equals(object obj)
    {
        return (obj is ListSlice2<T>) ? Equals((ListSlice2<T>)obj) : false;
    }

    public bool Equals(ListSlice2<T> other)
    {
        return object.ReferenceEquals(other.source, source)
            && other.offset == offset
            && other.count == count;
    }

    public static bool operator ==(ListSlice2<T> first, ListSlice2<T> second)
    {
        return first.Equals(second);
    }

    public static bool operator !=(ListSlice2<T> first, ListSlice2<T> second)
    {
        return !(first == second);
    }

    T System.Collections.Generic.IList<T>.this[int index]
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        get
        {
            // The index is relative to the slice: with offset 3 and count 4, index 0 reads
            // source[3] and index 4 throws.
            if (index < 0 || index >= count)
            {
                throw new System.ArgumentOutOfRangeException(ResourceStrings.GetString(-1865303832));
            }

            return source[offset + index];
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        set
        {
            if (index < 0 || index >= count)
            {
                throw new System.ArgumentOutOfRangeException(ResourceStrings.GetString(-1865303843));
            }

            source[offset + index] = value;
        }
    }

    /// <summary>
    /// Returns a slice-relative index found with the default equality comparer, or -1; matches
    /// before offset or past the window are not seen.
    /// </summary>
    private int IndexOfItem(T item)
    {
        var comparer = System.Collections.Generic.EqualityComparer<T>.Default;
        for (int index = 0x00; index < count; ++index)
        {
            if (comparer.Equals(source[offset + index], item))
            {
                return index;
            }
        }

        return -1;
    }

    int System.Collections.Generic.IList<T>.IndexOf(T item)
    {
        return IndexOfItem(item);
    }

    void System.Collections.Generic.IList<T>.Insert(int index, T item)
    {
        throw new System.NotSupportedException();
    }

    void System.Collections.Generic.IList<T>.RemoveAt(int index)
    {
        throw new System.NotSupportedException();
    }

    /// <summary>
    /// Reports false because the indexer setter writes through, even though every size-changing
    /// member throws.
    /// </summary>
    bool System.Collections.Generic.ICollection<T>.IsReadOnly
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        get { return false; }
    }

    void System.Collections.Generic.ICollection<T>.Add(T item)
    {
        throw new System.NotSupportedException();
    }

    void System.Collections.Generic.ICollection<T>.Clear()
    {
        throw new System.NotSupportedException();
    }

    bool System.Collections.Generic.ICollection<T>.Contains(T item)
    {
        return IndexOfItem(item) >= 0x00;
    }

    void System.Collections.Generic.ICollection<T>.CopyTo(T[] array, int arrayIndex)
    {
        ArgumentValidator.NotNull(array, ResourceStrings.GetString(-1865303870));

        if (arrayIndex < 0)
        {
            throw new System.ArgumentOutOfRangeException(ResourceStrings.GetString(-1865302218), arrayIndex, ResourceStrings.GetString(-1865302213));
        }

        // Checks for room in the destination before copying, so a too-small array throws before
        // anything is written.
        if (count > array.Length - arrayIndex)
        {
            throw new System.ArgumentException(ResourceStrings.GetString(-1865302246));
        }

        for (int index = 0x00; index < count; ++index)
        {
            array[arrayIndex + index] = source[offset + index];
        }
    }

    bool System.Collections.Generic.ICollection<T>.Remove(T item)
    {
        throw new System.NotSupportedException();
    }

    /// <summary>
    /// Reads the source at each step, so writes made to the source during enumeration are seen.
    /// </summary>
    private System.Collections.Generic.IEnumerator<T> Enumerate()
    {
        for (int index = 0x00; index < count; ++index)
        {
            yield return source[offset + index];
        }
    }

    System.Collections.Generic.IEnumerator<T> System.Collections.Generic.IEnumerable<T>.GetEnumerator()
    {
        return Enumerate();
    }

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
        return Enumerate();
    }
}
