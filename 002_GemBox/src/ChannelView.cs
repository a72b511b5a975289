/*
 * Gives stack-only access to two pooled integer buffers, stepping through each one with its own
 * stride, and keeps a view of a float matrix next to them. The constructor takes both strides from
 * the matrix and both buffers from the pool. Element i of the first buffer therefore sits at i
 * times one stride, and element i of the second at i times the other.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

readonly ref struct ChannelView
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    readonly Span<int> firstRefs;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    readonly Span<int> secondRefs;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    readonly int firstStride;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    readonly int secondStride;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    readonly FloatMatrixView source;

    public ChannelView(in Matrix2<float> a, PooledBuffers b)
    {
        this.source = new FloatMatrixView(a);
        this.firstStride = a.aufv;
        this.secondStride = a.aufu;
        this.firstRefs = b.aiea();
        this.secondRefs = b.aieb();
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public FloatMatrixView GetSource()
    {
        return this.source;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public ref int GetFirstRef(int index)
    {
        // Unsafe.Add does no span bounds check, so the caller must keep index times firstStride
        // inside the first buffer; for example, index 3 with stride 4 returns a reference to slot
        // 12.
        return ref Unsafe.Add(ref MemoryMarshal.GetReference(this.firstRefs), index * this.firstStride);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public ref int GetSecondRef(int index)
    {
        // The same rule holds here: index times secondStride must stay inside the second buffer.
        return ref Unsafe.Add(ref MemoryMarshal.GetReference(this.secondRefs), index * this.secondStride);
    }
}
