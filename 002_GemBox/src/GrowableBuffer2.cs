/*
 * Growable list of value-type items, stored in an array with a separate count, that hands out ref
 * access and BufferSegment views into the array. SetCount drives every size change and calls
 * EnsureCapacity to grow the array; shrinking only lowers the count and leaves the old elements in
 * place. Because this is a struct, a copy shares the array but keeps its own count, so changes
 * made through a copy can be lost or clash.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;

internal struct GrowableBuffer2<T> where T : struct
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private T[] _items;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int _count;

    public GrowableBuffer2(int capacity)
    {
        this = default;
        Guard2.RequireLessThan(capacity, 0, ResourceStrings.ResolveString(1898440454));
        _items = new T[capacity];
        // The count starts equal to capacity, so a new buffer already holds that many default
        // items, and Add appends after them.
        _count = capacity;
    }

    public int GetCount()
    {
        return _count;
    }

    public void SetCount(int value)
    {
        if (value == _count)
        {
            return;
        }

        // Any value of 0 or below sets the count to 0 and keeps the array.
        if (value > 0)
        {
            EnsureCapacity(value);
            _count = value;
            return;
        }

        _count = 0;
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public ref T this[int index]
    {
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        get { return ref _items[index]; }
    }

    public void Add(T item)
    {
        int index = _count;
        SetCount(GetCount() + 1);
        _items[index] = item;
    }

    public BufferSegment<T> AddRange(int length, bool clear)
    {
        int start = _count;
        SetCount(GetCount() + length);
        BufferSegment<T> segment = GetSpan(start, GetCount() - start);

        // Needed because slots reused after a shrink still hold their old values.
        if (clear)
        {
            segment.AsSpan().Clear();
        }

        return segment;
    }

    public BufferSegment<T> AddRange(in ArrayView<T> source)
    {
        int start = _count;
        SetCount(GetCount() + source.GetLength());
        BufferSegment<T> segment = GetSpan(start, GetCount() - start);
        source.CopyTo3(segment);
        return segment;
    }

    public void ClearItems()
    {
        _count = 0;
    }

    private void EnsureCapacity(int minimum)
    {
        int length = _items?.Length ?? 0;

        if (length < minimum)
        {
            // Grows to 4 when empty and otherwise doubles, capped at 2146435071 and raised to
            // minimum if still short. For example, length 4 with minimum 5 gives 8, and with
            // minimum 20 gives 20.
            uint newCapacity = (uint)(length == 0 ? 4 : length * 2);

            if (newCapacity > 2146435071u)
            {
                newCapacity = 2146435071u;
            }

            if (newCapacity < minimum)
            {
                newCapacity = (uint)minimum;
            }

            var items = new T[(int)newCapacity];

            if (_count > 0)
            {
                Array.Copy(_items, items, _count);
            }

            _items = items;
        }
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public BufferSegment<T> GetSpan()
    {
        return GetSpan(GetCount());
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public BufferSegment<T> GetSpan(int length)
    {
        return new BufferSegment<T>(_items, 0, length);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public BufferSegment<T> GetSpan(int start, int length)
    {
        return new BufferSegment<T>(_items, start, length);
    }
}
