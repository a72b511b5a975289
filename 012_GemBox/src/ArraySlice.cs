/*
 * A struct view over part of an array, held as buffer, offset and length, so Slice and SplitBy
 * hand out new windows without copying elements; only ToArray and ToSegment allocate. The indexer
 * returns a ref into the buffer, and FillAll, ClearAll, ReplaceItem and CopyFrom write through to
 * it. Every copy of the struct, and every slice over the same elements, therefore sees the change.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;

struct ArraySlice<T> : System.Collections.Generic.IEnumerable<T>
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    T[] array;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    int offset;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    int length;

    public ArraySlice(T[] source) : this(source, 0, source.Length)
    {
    }

    /// <summary>
    /// The range is checked against the whole source array. For example, with length 10, start 8
    /// and count 3 give 11 &gt; 10, so it throws.
    /// </summary>
    public ArraySlice(T[] source, int start, int count)
    {
        if (start < 0 || start + count > source.Length)
            throw new ArgumentOutOfRangeException($"{StringResources.GetString(1104260995)}{start}{StringResources.GetString(1104334560)}{count}{StringResources.GetString(1104261027)}{source.Length}");

        array = source;
        offset = start;
        length = count;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public int GetLength()
    {
        return length;
    }

    public void ClearAll()
    {
        Array.Clear(array, offset, length);
    }

    public void FillAll(T value)
    {
        for (int i = 0; i < length; i++)
        {
            array[i + offset] = value;
        }
    }

    /// <summary>
    /// Lengths must match exactly. Array.Copy keeps the result correct even when both slices
    /// overlap in one buffer.
    /// </summary>
    public void CopyFrom(ArraySlice<T> source)
    {
        if (source.GetLength() != GetLength())
            throw new ArgumentException(StringResources.GetString(1104261057));

        Array.Copy(source.GetBuffer(), source.GetOffset(), GetBuffer(), GetOffset(), source.GetLength());
    }

    [IndexerName("Item")]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public ref T this[int index]
    {
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        get
        {
            // Casting to uint also rejects negative indexes with the same single comparison: index
            // -1 becomes 4294967295, which is never below length.
            if ((uint)index >= (uint)length)
                throw new ArgumentOutOfRangeException(StringResources.GetString(1104261102));

            return ref array[offset + index];
        }
    }

    /// <summary>
    /// start counts from this slice. Adding offset turns it into a buffer position before the
    /// constructor checks it.
    /// </summary>
    public ArraySlice<T> Slice(int start, int count)
    {
        return new ArraySlice<T>(array, offset + start, count);
    }

    public ArraySlice<T> Slice(int start)
    {
        // Takes the remainder of the slice; for example, length 5 and start 2 give Slice(2, 3).
        return Slice(start, GetLength() - start);
    }

    public T[] ToArray()
    {
        var result = new T[length];
        Array.Copy(array, offset, result, 0, length);
        return result;
    }

    public ArraySlice<T> ToSegment()
    {
        // Copies first, so the new slice owns a fresh array at offset 0 and no longer shares
        // writes with this one.
        return new ArraySlice<T>(ToArray());
    }

    public T[] GetBuffer()
    {
        return array;
    }

    public int GetOffset()
    {
        return offset;
    }

    IEnumerator<T> System.Collections.Generic.IEnumerable<T>.GetEnumerator()
    {
        return new ArrayEnumerator<T>(array, offset, length);
    }

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
        return new ArrayEnumerator<T>(array, offset, length);
    }

    public System.Collections.Generic.IEnumerable<ArraySlice<T>> SplitBy(T separator)
    {
        int j = 0;
        for (int i = 0; i < GetLength(); i++)
        {
            if (this[i].Equals(separator))
            {
                yield return Slice(j, i - j);
                j = i + 1;
            }
        }

        // The tail is always yielded, so n separators give n + 1 pieces. For [a, ',', b, ','], the
        // loop yields [a] at i = 1 and [b] at i = 3, leaving j = 4, and this line yields the empty
        // Slice(4, 0).
        yield return Slice(j, GetLength() - j);
    }

    public int IndexOfItem(T item)
    {
        for (int i = 0; i < GetLength(); i++)
        {
            if (this[i].Equals(item))
                return i;
        }

        return -1;
    }

    public int IndexOfAny(T[] candidates)
    {
        for (int i = 0; i < GetLength(); i++)
        {
            if (candidates.Contains(this[i]))
                return i;
        }

        return -1;
    }

    public void ReplaceItem(T oldValue, T newValue)
    {
        for (int i = 0; i < GetLength(); i++)
        {
            if (this[i].Equals(oldValue))
                this[i] = newValue;
        }
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public static ArraySlice<T> Empty => default;
}
