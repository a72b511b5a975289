/*
 * Walks the chunks of a rented-buffer list, an inherited buffer or a segment list by index through
 * one ISpanFactory<T> field, as a ref struct that cannot be boxed onto the heap.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;

[EditorBrowsable(EditorBrowsableState.Never)]
internal ref struct ChunkEnumerator<T> where T : struct
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly ISpanFactory<T> factory;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly int count;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int index;

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal ChunkEnumerator(RentedBuffer<T>.ValueList valueList)
    {
        this.factory = valueList;
        this.count = valueList.Count;
        // Starting at -1 means MoveNext must return true before CurrentChunk is read; count is
        // captured here, so later growth of the source is not seen.
        this.index = -1;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal ChunkEnumerator(RentedBuffer<T>.Inherit inherit)
    {
        this.factory = inherit;
        this.count = inherit.Count;
        this.index = -1;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal ChunkEnumerator(SegmentList<T> textRunList)
    {
        this.factory = textRunList;
        this.count = textRunList.Count;
        this.index = -1;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public Memory<T> CurrentChunk() => this.factory[this.index];

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public bool MoveNext()
    {
        int newIndex = this.index + 1;

        // After the last chunk the index stays where it is and every further call returns false.
        if (newIndex < this.count)
        {
            this.index = newIndex;
            return true;
        }

        return false;
    }
}
