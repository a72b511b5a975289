/*
 * Bundles two matrix views with two int spans taken from a BufferSource, and hands out refs into
 * those spans at strided offsets. The constructor sets every field once; both strides come from
 * the first matrix, firstStride from its ngy and secondStride from its ngx. As a ref struct it
 * holds the spans directly and cannot be boxed or stored in a class field.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

internal readonly ref struct DualStrideView
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly Span<int> firstBuffer;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly Span<int> secondBuffer;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly int firstStride;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly int secondStride;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly MatrixView firstView;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly MatrixView secondView;



    public DualStrideView(in Matrix2<float> first, in Matrix2<float> second, BufferSource source)
    {
        this.firstView = new MatrixView(first);
        this.secondView = new MatrixView(second);
        this.firstStride = first.ngy;
        this.secondStride = first.ngx;
        this.firstBuffer = source.svk();
        this.secondBuffer = source.svl();
    }



    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public MatrixView GetFirstView()
    {
        return firstView;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public MatrixView GetSecondView()
    {
        return secondView;
    }

    /// <summary>
    /// Returns a ref to element index*firstStride with no bounds check, because Unsafe.Add does
    /// none. With stride 4, index 3 reaches element 12, so callers must keep the product inside
    /// firstBuffer.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public ref int FirstAt(int index)
    {
        return ref Unsafe.Add(ref MemoryMarshal.GetReference(firstBuffer), index * this.firstStride);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public ref int SecondAt(int index)
    {
        return ref Unsafe.Add(ref MemoryMarshal.GetReference(secondBuffer), index * this.secondStride);
    }
}
