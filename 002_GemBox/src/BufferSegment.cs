/// <summary>
/// A read-only struct view over length elements of a T0[] starting at offset, sharing the array
/// rather than copying it. AsSpan turns the stored array, offset and length into a Span; the
/// indexer, CopyTo6 and Fill3 all go through it, so a bad offset or length fails there. The segment
/// converts implicitly from a whole array, and to an ArrayView holding the same three values. The
/// nested Enumerator walks positions offset through offset + length - 1, reading the shared array
/// directly.
/// </summary>
internal readonly struct BufferSegment<T0> : System.Collections.Generic.IEnumerable<T0> where T0
    : struct
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly T0[] items;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly int offset;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly int length;

    /// <summary>
    /// source must not be null, since its Length is read before the other constructor runs.
    /// </summary>
    public BufferSegment(T0[] source) : this(source, 0, source.Length)
    {
    }

    /// <summary>
    /// Nothing is validated here; an offset or count outside the array fails only when AsSpan
    /// builds the Span.
    /// </summary>
    public BufferSegment(T0[] source, int start, int count)
    {
        items = source;
        offset = start;
        length = count;
    }

    public static BufferSegment<T0> Empty()
    {
        // Allocates a new zero-length array on each call.
        return new BufferSegment<T0>(new T0[0]);
    }

    public int Offset()
    {
        return offset;
    }

    public int Length()
    {
        return length;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices
           .MethodImplOptions.AggressiveInlining)]
    public System.Span<T0> AsSpan()
    {
        // A default segment has a null array with offset and length 0, which Span accepts as an
        // empty span.
        return new System.Span<T0>(items, Offset(), Length());
    }

    /// <summary>
    /// Returns a reference into the shared array, so writes through it change the array. Only the
    /// span's offset and length are checked; index is added to the span's start directly, so
    /// callers must keep it within 0 to Length() - 1.
    /// </summary>
    [System.Runtime.CompilerServices.IndexerName("Item")]
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public ref T0 this[int index]
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices
               .MethodImplOptions.AggressiveInlining)]
        get =>
            ref System.Runtime.CompilerServices.Unsafe.Add(
                ref System.Runtime.InteropServices.MemoryMarshal.GetReference(AsSpan()), index);
    }

    public static implicit operator ArrayView<T0>(BufferSegment<T0> segment)
    {
        // The view shares this segment's array, offset and length.
        return new ArrayView<T0>(segment.items, segment.Offset(), segment.Length());
    }

    public static implicit operator BufferSegment<T0>(T0[] source)
    {
        return new BufferSegment<T0>(source, 0, source.Length);
    }

    public void CopyTo6(BufferSegment<T0> destination)
    {
        // Span.CopyTo throws when the destination is shorter than this segment. Overlapping
        // segments of one array copy correctly.
        AsSpan().CopyTo(destination.AsSpan());
    }

    public void Fill3(T0 value)
    {
        AsSpan().Fill(value);
    }

    public BufferSegment<T0> Slice(int start, int count)
    {
        // The new segment shares the same array.
        return new BufferSegment<T0>(items, start, count);
    }

    public System.Collections.Generic.IEnumerator<T0> GetEnumerator()
    {
        // Returning the struct enumerator as an interface boxes it, so MoveNext and Reset act on
        // that boxed copy.
        return new BufferSegment<T0>.Enumerator(this);
    }

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
        return new BufferSegment<T0>.Enumerator(this);
    }

    internal struct Enumerator : System.Collections.Generic.IEnumerator<T0>
    {
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly T0[] items;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly int start;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly int end;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private int position;

        internal Enumerator(BufferSegment<T0> segment)
        {
            items = segment.items;
            start = segment.Offset();
            end = segment.Offset() + segment.Length();
            // position starts one before offset, so the first MoveNext lands on offset. Example:
            // offset 2 and length 3 give start 2, end 5 and position 1; MoveNext visits 2, 3 and
            // 4, then returns false at 5.
            position = segment.Offset() - 1;
        }

        public T0 Current
        {
            get
            {
                if (position < start)
                {
                    BufferSegment<T0>.Enumerator.ThrowNotStarted();
                }

                if (position >= end)
                {
                    BufferSegment<T0>.Enumerator.ThrowFinished();
                }

                return items[position];
            }
        }

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        object System.Collections.IEnumerator.Current => Current;

        public bool MoveNext()
        {
            // Once position reaches end it stays there, so later calls keep returning false and
            // Current keeps throwing.
            if (position < end)
            {
                ++position;
                return position < end;
            }

            return false;
        }

        void System.Collections.IEnumerator.Reset()
        {
            // Restores the position set at construction.
            position = start - 1;
        }

        public void Dispose()
        {
        }

        private static void ThrowNotStarted()
        {
            throw new System.InvalidOperationException(ResourceStrings.ResolveString(1898440501));
        }

        private static void ThrowFinished()
        {
            throw new System.InvalidOperationException(ResourceStrings.ResolveString(1898440519));
        }
    }
}
