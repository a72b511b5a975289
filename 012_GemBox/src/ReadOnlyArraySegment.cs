using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

internal readonly struct ReadOnlyArraySegment<IMapping> : IEnumerable<IMapping>
    where IMapping : struct
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly IMapping[] array;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly int offset;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly int length;

    public ReadOnlyArraySegment(IMapping[] array)
        : this(array, 0, array.Length)
    {
    }

    public ReadOnlyArraySegment(IMapping[] array, int start, int length)
    {
        this.array = array;
        offset = start;
        this.length = length;
    }

    public static ReadOnlyArraySegment<IMapping> Empty() => new ReadOnlyArraySegment<IMapping>(new IMapping[0]);

    public int GetOffset() => offset;

    public int GetLength() => length;

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public ReadOnlySpan<IMapping> AsSpan() => new ReadOnlySpan<IMapping>(array, GetOffset(), GetLength());

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public IMapping this[int index] {
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        get => Unsafe.Add(ref MemoryMarshal.GetReference(AsSpan()), index);
    }

    public static implicit operator ReadOnlyArraySegment<IMapping>(IMapping[] fixedArray) => new ReadOnlyArraySegment<IMapping>(fixedArray, 0, fixedArray.Length);

    public void CopyTo2(efe<IMapping> span) => AsSpan().CopyTo(span.alnp());

    public ReadOnlyArraySegment<IMapping> Slice(int start, int length) => new ReadOnlyArraySegment<IMapping>(array, offset + start, length);

    public IEnumerator<IMapping> GetEnumerator() => new Enumerator2(this);

    IEnumerator IEnumerable.GetEnumerator() => new Enumerator2(this);

    internal struct Enumerator2 : IEnumerator<IMapping>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly IMapping[] items;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly int start;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly int end;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int position;

        internal Enumerator2(ReadOnlyArraySegment<IMapping> span)
        {
            items = span.array;
            start = span.GetOffset();
            end = span.GetOffset() + span.GetLength();
            position = span.GetOffset() - 1;
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        object IEnumerator.Current => Current;

        public IMapping Current {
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
