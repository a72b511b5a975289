/*
 * List over an array that hands out references to reserved slots and keeps a separate count of
 * used elements. Callers reserve first and write through the returned ref. Growth replaces the
 * array, so refs or spans taken before a growing Reserve point into the old array.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;

internal struct GrowableBuffer<T>
{
    public GrowableBuffer(T[] items, int size)
    {
        this.items = items;
        this.count = size;
    }

    public GrowableBuffer(int capacity)
    {
        this.items = capacity == 0 ? Array.Empty<T>() : new T[capacity];
        this.count = 0;
    }

    public int GetCount()
    {
        return count;
    }

    /// <summary>
    /// Indexes the backing array directly, so only the array length, not count, bounds the index.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    [IndexerName("Item")]
    public ref T this[int index]
    {
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        get
        {
            return ref items[index];
        }
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public Span<T> Slice(int index, int count)
    {
        return new Span<T>(items, index, count);
    }

    /// <summary>
    /// Count is raised before any growth so that Grow sizes for it. The ref is taken from items
    /// after Grow because Array.Resize replaced the array.
    /// </summary>
    public ref T Reserve(out int idx)
    {
        T[] array = items;
        idx = count;
        count = idx + 1;
        if (idx < array.Length)
        {
            return ref array[idx];
        }
        Grow();
        return ref items[idx];
    }

    public ref T Reserve(int count, out int index)
    {
        bool capacityIsGreaterThanSize;
        return ref Reserve(count, out index, out capacityIsGreaterThanSize);
    }

    /// <summary>
    /// Grows when the new count reaches the capacity, not only when it exceeds it: with length 4
    /// and count 0, reserving 4 grows to 8. capacityIsGreaterThanSize reports true whenever Grow
    /// ran.
    /// </summary>
    public ref T Reserve(int count, out int index, out bool capacityIsGreaterThanSize)
    {
        T[] array = items;
        index = this.count;
        this.count = index + count;
        int length = array.Length;
        int newCount = this.count;
        if (newCount < length)
        {
            capacityIsGreaterThanSize = false;
            return ref array[index];
        }
        capacityIsGreaterThanSize = true;
        this.Grow();
        return ref items[index];
    }

    /// <summary>
    /// Count drops first, so the copy moves the count - dstIndex elements after the removed block
    /// down to dstIndex. The vacated tail slots keep their old values.
    /// </summary>
    public void RemoveRange(int dstIndex, int count)
    {
        this.count -= count;
        Array.Copy(items, dstIndex + count, items, dstIndex, this.count - dstIndex);
    }

    public void Truncate(int size)
    {
        count -= size;
    }

    /// <summary>
    /// With size &gt;= 0, reserves size slots up front and fills them with at most size matches,
    /// leaving count raised by the full size. With a negative size, appends each match and returns
    /// the number appended through size. index is where the first slot lies.
    /// </summary>
    public void FilterInto<TPredicateContext>(Span<T> src, TPredicateContext predicateContext, Func<T, TPredicateContext, bool> predicate, ref int size, out int index)
    {
        if (size >= 0)
        {
            this.Reserve(size, out index);
            int written = 0;
            int srcIndex = 0;
            while (srcIndex < src.Length && written < size)
            {
                T item = src[srcIndex];
                if (predicate(item, predicateContext))
                {
                    items[index + written] = item;
                    written++;
                }
                srcIndex++;
            }
            return;
        }
        index = count;
        for (int i = 0; i < src.Length; i++)
        {
            T arg = src[i];
            if (predicate(arg, predicateContext))
            {
                this.Reserve(out _) = arg;
            }
        }
        size = count - index;
    }

    /// <summary>
    /// A power-of-two length doubles; any other positive length rounds up to the next power of two
    /// and then doubles (5 becomes 16); an empty array starts at 4. It keeps doubling until it
    /// reaches count, so length 4 with count 20 becomes 32.
    /// </summary>
    private void Grow()
    {
        int newCapacity = items.Length;
        if (newCapacity > 0)
        {
            if ((newCapacity & (newCapacity - 1)) != 0)
            {
                newCapacity--;
                newCapacity |= newCapacity >> 1;
                newCapacity |= newCapacity >> 2;
                newCapacity |= newCapacity >> 4;
                newCapacity |= newCapacity >> 8;
                newCapacity |= newCapacity >> 16;
                newCapacity++;
            }
            newCapacity <<= 1;
        }
        else
        {
            newCapacity = 4;
        }
        while (newCapacity < count)
        {
            newCapacity <<= 1;
        }
        Array.Resize<T>(ref items, newCapacity);
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private T[] items;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int count;
}
