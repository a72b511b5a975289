/// <summary>
/// List-like store that hands out its slots by reference. Reserve and ReserveChecked raise the
/// count first, grow the array only when needed, and return a ref to the first new slot for the
/// caller to fill. Grow replaces the array, so refs from the indexer, Reserve or AsSpan stop
/// pointing into the buffer after any later reservation that grows it. Being a struct, copies share
/// one array but keep separate counts.
/// </summary>
internal struct GrowableBuffer<T>
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private T[] items;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private int count;

    public GrowableBuffer(T[] items, int count)
    {
        this.items = items;
        this.count = count;
    }

    public GrowableBuffer(int capacity)
    {
        items = capacity == 0 ? System.Array.Empty<T>() : new T[capacity];
        count = 0;
    }

    public int GetCount()
    {
        return count;
    }

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public ref T this[int index]
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        get
        {
            return ref items[index];
        }
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public System.Span<T> AsSpan(int start, int length)
    {
        return new System.Span<T>(items, start, length);
    }

    public ref T Reserve(out int index)
    {
        T[] buffer = items;
        index = count;
        count = index + 1;
        if ((uint)index < (uint)buffer.Length)
        {
            return ref buffer[index];
        }

        Grow();
        return ref items[index];
    }

    public ref T Reserve(int length, out int index)
    {
        return ref ReserveChecked(length, out index, out _);
    }

    public ref T ReserveChecked(int length, out int index, out bool grown)
    {
        T[] buffer = items;
        index = count;
        count = index + length;
        // Grows unless the new count stays strictly below the array length; grown tells the caller
        // that refs taken earlier now point at the old array.
        if ((uint)count < (uint)buffer.Length)
        {
            grown = false;
            return ref buffer[index];
        }

        grown = true;
        Grow();
        return ref items[index];
    }

    public void RemoveRange(int index, int length)
    {
        // Count drops first, so the copy moves count - index items: with count 10, removing 3 at
        // index 2 leaves 7 and moves the 5 items at 5 to 9 down to 2. Slots past the new count are
        // not cleared.
        count -= length;
        System.Array.Copy(items, index + length, items, index, count - index);
    }

    /// <summary>
    /// Only lowers the count; the dropped slots keep their values.
    /// </summary>
    public void Discard(int length)
    {
        count -= length;
    }

    public void CopyWhere<TPredicateContext>(System.Span<T> source, TPredicateContext context, System.Func<T, TPredicateContext, bool> predicate, ref int maxCount, out int start)
    {
        // A non-negative maxCount reserves that many slots up front and fills matches from start,
        // stopping after maxCount; a negative one appends each match and returns the number
        // appended in maxCount.
        if (maxCount >= 0)
        {
            Reserve(maxCount, out start);
            int written = 0;
            for (int i = 0; i < source.Length && written < maxCount; i++)
            {
                T item = source[i];
                if (predicate(item, context))
                {
                    items[start + written] = item;
                    written++;
                }
            }
        }
        else
        {
            start = count;
            for (int i = 0; i < source.Length; i++)
            {
                T item = source[i];
                if (predicate(item, context))
                {
                    Reserve(out _) = item;
                }
            }
            maxCount = count - start;
        }
    }

    private void Grow()
    {
        int size = items.Length;
        if (size > 0)
        {
            // A length that is not a power of two is rounded up to one before doubling: 6 becomes
            // 8 then 16, 8 becomes 16, and an empty array starts at 4.
            if ((size & (size - 1)) != 0)
            {
                size--;
                size |= size >> 1;
                size |= size >> 2;
                size |= size >> 4;
                size |= size >> 8;
                size |= size >> 16;
                size++;
            }
            size <<= 1;
        }
        else
        {
            size = 4;
        }

        // Keeps doubling until the new count fits, since a multi-slot reservation can outrun one
        // doubling.
        while (size < count)
        {
            size <<= 1;
        }

        System.Array.Resize(ref items, size);
    }
}
