/*
 * A read-only window over part of an array, given by an offset and a length. It can be viewed as a
 * span, indexed, sliced, copied out or enumerated. Nothing is checked when it is built; range
 * errors appear only when AsSpan creates the span.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

internal readonly struct ReadOnlyArraySegment<T> : IEnumerable<T>
    where T : struct
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly T[] array;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly int offset;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly int length;

    public ReadOnlyArraySegment(T[] array)
        : this(array, 0, array.Length)
    {
    }

    /// <summary>
    /// start and length are not checked here; AsSpan throws if they run past the end of the array.
    /// </summary>
    public ReadOnlyArraySegment(T[] array, int start, int length)
    {
        this.array = array;
        offset = start;
        this.length = length;
    }

    public static ReadOnlyArraySegment<T> Empty() => new ReadOnlyArraySegment<T>(new T[0]);

    public int GetOffset() => offset;

    public int GetLength() => length;

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public ReadOnlySpan<T> AsSpan() => new ReadOnlySpan<T>(array, GetOffset(), GetLength());

    /// <summary>
    /// Unsafe.Add skips the span's own bounds check, so index must lie in [0, length).
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public T this[int index] {
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        get => Unsafe.Add(ref MemoryMarshal.GetReference(AsSpan()), index);
    }

    /// <summary>
    /// A null array throws NullReferenceException when its Length is read.
    /// </summary>
    public static implicit operator ReadOnlyArraySegment<T>(T[] fixedArray) => new ReadOnlyArraySegment<T>(fixedArray, 0, fixedArray.Length);

    public void CopyTo2(efe<T> span) => AsSpan().CopyTo(span.alnp());

    /// <summary>
    /// start counts from this segment's offset, so a slice with start 3 taken from offset 2 begins
    /// at array index 5.
    /// </summary>
    public ReadOnlyArraySegment<T> Slice(int start, int length) => new ReadOnlyArraySegment<T>(array, offset + start, length);

    public IEnumerator<T> GetEnumerator() => new Enumerator2(this);

    IEnumerator IEnumerable.GetEnumerator() => new Enumerator2(this);

    internal struct Enumerator2 : IEnumerator<T>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly T[] items;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly int start;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly int end;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int position;

        /// <summary>
        /// position starts one before the offset, so the first MoveNext lands on the offset.
        /// Example: offset 2 and length 3 yield array indices 2, 3 and 4, and MoveNext then returns
        /// false at position 5.
        /// </summary>
        internal Enumerator2(ReadOnlyArraySegment<T> span)
        {
            items = span.array;
            start = span.GetOffset();
            end = span.GetOffset() + span.GetLength();
            position = span.GetOffset() - 1;
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        object IEnumerator.Current => Current;

        /// <summary>
        /// Throws before the first MoveNext and after the last element.
        /// </summary>
        public T Current {
            get {
                if (position < start)
                    ThrowIndexBeforeFirstException();

                if (position >= end)
                    ThrowIndexAfterLastException();

                return items[position];
            }
        }

        public bool MoveNext()
        {
            // position stops at end, so later calls keep returning false.
            if (position < end)
            {
                ++position;
                return position < end;
            }

            return false;
        }

        void IEnumerator.Reset()
        {
            position = start - 1;
        }

        public void Dispose()
        {
        }

        private static void ThrowIndexBeforeFirstException() =>
            throw new InvalidOperationException(StringResources.GetString(1104335297));

        private static void ThrowIndexAfterLastException() =>
            throw new InvalidOperationException(StringResources.GetString(1104335123));
    }
}
