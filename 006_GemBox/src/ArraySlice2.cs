/*
 * Wraps a struct array with an offset and a count, so part of the array can be indexed, sliced,
 * copied and enumerated without copying its elements. Construction stores the three values without
 * checking them. Bounds are checked only when AsSpan builds a ReadOnlySpan, which the indexer,
 * CopyTo2 and callers go through. The nested Enumerator2 takes a copy of the array reference and
 * of the start and end positions, then walks them with its own index.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

internal readonly struct ArraySlice2<T0> : IEnumerable<T0>, IEnumerable where T0 : struct
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly T0[] array;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly int offset;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly int count;

    public ArraySlice2(T0[] items) : this(items, 0, items.Length)
    {
    }
    /// <summary>
    /// Nothing is validated here: a start or length outside the array is caught only later, when
    /// AsSpan or the enumerator touches the elements.
    /// </summary>
    public ArraySlice2(T0[] items, int start, int length)
    {
        array = items;
        offset = start;
        count = length;
    }

    public static ArraySlice2<T0> Empty()
    {
        // Allocates a new zero-length array on each call, so two empty slices never share one
        // array.
        return new ArraySlice2<T0>(new T0[0]);
    }
    public int GetOffset()
    {
        return offset;
    }
    public int GetCount()
    {
        return count;
    }
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public ReadOnlySpan<T0> AsSpan()
    {
        return new ReadOnlySpan<T0>(array, GetOffset(), GetCount());
    }

    [IndexerName("Item")]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public T0 this[int index]
    {
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        get
        {
            // Reads through a reference offset from the span's first element, so index is not
            // compared with the count here; callers must keep 0 <= index < GetCount().
            return Unsafe.Add<T0>(ref MemoryMarshal.GetReference<T0>(AsSpan()), index);
        }
    }

    public static implicit operator ArraySlice2<T0>(T0[] items)
    {
        return new ArraySlice2<T0>(items, 0, items.Length);
    }

    public void CopyTo2(SpanBuffer<T0> destination)
    {
        // ReadOnlySpan.CopyTo throws ArgumentException when the destination span is shorter than
        // this slice's count.
        AsSpan().CopyTo(destination.GetSpan());
    }
    /// <summary>
    /// The start is taken relative to this slice's offset; Slice(2, 3) on a slice at offset 5
    /// views elements 7 to 9.
    /// </summary>
    public ArraySlice2<T0> Slice(int start, int length)
    {
        // Length is not compared with this slice's count, so the new slice may reach past this
        // slice's end; only the array bounds are checked, and only when AsSpan runs.
        return new ArraySlice2<T0>(array, offset + start, length);
    }

    public IEnumerator<T0> GetEnumerator()
    {
        // Returning the struct enumerator as an interface boxes it.
        return new Enumerator2(this);
    }
    IEnumerator IEnumerable.GetEnumerator()
    {
        return new Enumerator2(this);
    }

    internal struct Enumerator2 : IEnumerator<T0>, IEnumerator, IDisposable
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly T0[] array;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly int start;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly int end;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int index;

        internal Enumerator2(ArraySlice2<T0> slice)
        {
            array = slice.array;
            start = slice.GetOffset();
            end = slice.GetOffset() + slice.GetCount();
            // Starts one before the first element, so Current throws until MoveNext is called;
            // e.g. offset 2 and count 3 give start 2, end 5 and index 1.
            index = slice.GetOffset() - 1;
        }

        public T0 Current
        {
            get
            {
                if (index < start)
                {
                    ArraySlice2<T0>.Enumerator2.ThrowNotStarted();
                }
                if (index >= end)
                {
                    ArraySlice2<T0>.Enumerator2.ThrowFinished();
                }
                return array[index];
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        object IEnumerator.Current
        {
            get
            {
                return Current;
            }
        }

        public bool MoveNext()
        {
            if (index < end)
            {
                index++;
                // Stops advancing once index equals end, so later calls keep returning false; with
                // start 2 and end 5, the calls return true at 2, 3 and 4, then false at 5.
                return index < end;
            }
            return false;
        }
        void IEnumerator.Reset()
        {
            index = start - 1;
        }
        public void Dispose()
        {
        }

        private static void ThrowNotStarted()
        {
            throw new InvalidOperationException(ResourceStrings.GetString(-1865257273));
        }
        private static void ThrowFinished()
        {
            throw new InvalidOperationException(ResourceStrings.GetString(-1865257707));
        }
    }
}
