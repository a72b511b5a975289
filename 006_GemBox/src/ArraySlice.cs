using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;

internal readonly struct ArraySlice<T> : IEnumerable, IEnumerable<T>
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly T[] _array;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly int _offset;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly int _count;

    public ArraySlice(T[] array)
        : this(array, 0, array.Length)
    {
    }

    public ArraySlice(T[] array, int offset, int count)
    {
        // Count is not checked for being negative, and offset plus count can overflow for large
        // values.
        if (offset < 0 || offset + count > array.Length)
            throw new ArgumentOutOfRangeException($"Offset: {offset}, Count: {count}, Array length: {array.Length}");

        _array = array;
        _offset = offset;
        _count = count;
    }

    /// <summary>
    /// Gets the number of available items.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public int GetLength() => _count;

    /// <summary>
    /// Only the slice's own range is cleared; the rest of the backing array is untouched.
    /// </summary>
    public void ClearItems() => Array.Clear(_array, _offset, _count);

    public void Fill(T item)
    {
        for (int i = 0; i < _count; i++)
            _array[i + _offset] = item;
    }

    public void CopyFrom(ArraySlice<T> arraySegment)
    {
        if (arraySegment.GetLength() != GetLength())
            throw new ArgumentException("Invalid array segment length.");

        // Both slices may share one backing array; Array.Copy handles overlapping ranges as if
        // copying through a temporary buffer.
        Array.Copy(arraySegment.GetArray(), arraySegment.GetOffset(), GetArray(), GetOffset(), arraySegment.GetLength());
    }

    /// <summary>
    /// Gets a reference to the element at the specified index.
    /// </summary>
    [IndexerName("Item")]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public ref T this[int index]
    {
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        get
        {
            if (index < 0 || index >= _count)
                throw new ArgumentOutOfRangeException("Invalid array segment index.");

            // The returned reference points into the shared backing array, so writes through it
            // are seen by every slice over that array.
            return ref _array[_offset + index];
        }
    }

    /// <summary>
    /// Gets a new segment from the current segment.
    /// </summary>
    public ArraySlice<T> Slice(int offset, int count)
        => new(_array, _offset + offset, count);

    /// <summary>
    /// Gets a new segment from the current segment.
    /// </summary>
    public ArraySlice<T> Slice(int offset) => Slice(offset, GetLength() - offset);

    public T[] ToArray()
    {
        var array = new T[_count];
        Array.Copy(_array, _offset, array, 0, _count);
        return array;
    }

    /// <summary>
    /// Unlike Slice, this copies the items into a new array, so later writes do not affect the
    /// original.
    /// </summary>
    public ArraySlice<T> CloneSlice() => new(ToArray());

    /// <summary>
    /// Gets the original backing array.
    /// </summary>
    public T[] GetArray() => _array;

    /// <summary>
    /// Gets the index at which the current segment begins the backing array.
    /// </summary>
    public int GetOffset() => _offset;

    IEnumerator<T> IEnumerable<T>.GetEnumerator() => new ArrayEnumerator<T>(_array, _offset, _count);
    IEnumerator IEnumerable.GetEnumerator() => new ArrayEnumerator<T>(_array, _offset, _count);

    /// <summary>
    /// Splits the current segment into multiple segments using a given delimiter.
    /// The delimiter is removed from the segments.
    /// </summary>
    public IEnumerable<ArraySlice<T>> SplitOn(T delimiter)
    {
        int start = 0;
        // Calls this[i].Equals, so a null element of a reference type throws.
        for (int i = 0; i < GetLength(); i++)
        {
            if (this[i].Equals(delimiter))
            {
                yield return Slice(start, i - start);
                start = i + 1;
            }
        }

        // The trailing segment is always returned, so n delimiters give n + 1 segments, including
        // empty ones for adjacent or edge delimiters.
        yield return Slice(start, GetLength() - start);
    }

    public int IndexOf(T value)
    {
        for (int i = 0; i < GetLength(); i++)
            if (this[i].Equals(value))
                return i;

        return -1;
    }

    public int IndexOfAny(T[] values)
    {
        for (int i = 0; i < GetLength(); i++)
            if (values.Contains(this[i]))
                return i;

        return -1;
    }

    public void ReplaceAll(T search, T replace)
    {
        for (int i = 0; i < GetLength(); i++)
            if (this[i].Equals(search))
                this[i] = replace;
    }

    /// <summary>
    /// The default value has a null array; GetLength returns 0, but methods that touch the array
    /// directly, such as ClearItems or CopyFrom, throw.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public static ArraySlice<T> Empty => default;
}
