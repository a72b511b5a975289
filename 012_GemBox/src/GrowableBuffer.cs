/*
 * A list-like struct that keeps items in an array plus a count and hands out refs to slots, so
 * callers write elements in place. Add reserves one or several slots and grows the array when
 * needed, while RemoveRange and RemoveLast only shift items or lower the count. Because it is a
 * struct, a copy shares the array only until one of them grows it, and each copy keeps its own
 * count.
 */
using System;
using System.Diagnostics;
using System.Numerics;
using System.Runtime.CompilerServices;

internal struct GrowableBuffer<T>
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private T[] items;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int count;

    public GrowableBuffer(T[] items, int count)
    {
        this.items = items;
        this.count = count;
    }

    public GrowableBuffer(int capacity)
    {
        items = capacity == 0 ? Array.Empty<T>() : new T[capacity];
        count = 0;
    }

    public int GetCount() => count;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public ref T this[int index]
    {
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        get => ref items[index];
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public Span<T> AsSpan(int start, int length)
    {
        return new Span<T>(items, start, length);
    }

    public ref T Add(out int index)
    {
        T[] array = items;
        index = count;
        count = index + 1;

        if ((uint) index < (uint) array.Length)
            return ref array[index];

        // Grow replaces the array, so refs taken before this call point into the old array.
        Grow();
        return ref items[index];
    }

    public ref T Add(int length, out int start)
    {
        return ref Add(length, out start, out _);
    }

    public ref T Add(int length, out int start, out bool resized)
    {
        T[] array = items;
        start = count;
        count = start + length;

        if ((uint) count < (uint) array.Length)
        {
            resized = false;
            return ref array[start];
        }

        resized = true;
        Grow();
        return ref items[start];
    }

    /// <summary>
    /// Slots past the new count keep their old contents.
    /// </summary>
    public void RemoveRange(int index, int length)
    {
        count -= length;
        Array.Copy(items, index + length, items, index, count - index);
    }

    public void RemoveLast(int length)
    {
        count -= length;
    }

    public void AddWhere<TPredicateContext>(Span<T> source, TPredicateContext context, Func<T, TPredicateContext, bool> predicate, ref int length, out int start)
    {
        // With length at least zero, exactly length slots are reserved and filled with the first
        // matches; if fewer items match, the rest keep whatever they held. A negative length
        // appends every match and reports how many through length.
        if (length >= 0)
        {
            Add(length, out start);

            int added = 0;
            for (int i = 0; i < source.Length && added < length; i++)
            {
                T item = source[i];
                if (predicate(item, context))
                {
                    items[start + added] = item;
                    added++;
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
                    Add(out _) = item;
            }

            length = count - start;
        }
    }

    /// <summary>
    /// Example: Length 6 and count 7 rounds up to 8, then doubles to 16; an empty array starts at 4
    /// and then doubles until it holds count, so count 10 gives 16.
    /// </summary>
    private void Grow()
    {
        int newLength = items.Length;

        if (newLength > 0)
        {
            if (!BitOperations.IsPow2(newLength))
                newLength = (int) BitOperations.RoundUpToPowerOf2((uint) count);

            newLength <<= 1;
        }
        else
        {
            newLength = 4;
        }

        while (newLength < count)
            newLength <<= 1;

        Array.Resize(ref items, newLength);
    }
}
