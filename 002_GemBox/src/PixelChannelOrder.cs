/*
 * Reorders the bytes of packed 3-byte pixels according to three stored channel offsets. The
 * constructor keeps the offsets and derives a hash byte from them, which
 * __n07befe6d563632dddd32791e returns.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

internal readonly struct PixelChannelOrder : IPixelRemapper, IPixelOrdered
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly byte red;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly byte green;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly byte blue;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly byte hash;

    public PixelChannelOrder(byte red, byte green, byte blue)
    {
        this.red = red;
        this.green = green;
        this.blue = blue;
        hash = Hashing.beo.xll(3, red, green, blue);
    }

    public byte __n07befe6d563632dddd32791e()
    {
        return hash;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void CopyPermuted(ReadOnlySpan<byte> span, Span<byte> destination)
    {
        int i;
        ref byte srcRef = ref MemoryMarshal.GetReference(span);
        ref byte dstRef = ref MemoryMarshal.GetReference(destination);

        byte green = this.green;
        byte blue = this.blue;
        byte red = this.red;

        // For each 3-byte pixel, output bytes 0, 1 and 2 take the source bytes at offsets blue,
        // green and red. With red 0, green 1 and blue 2, source [10, 20, 30] becomes [30, 20, 10].
        // Unsafe.Add does no bounds checks, so span length must be a multiple of 3, destination at
        // least as long, and each offset below 3.
        for (i = 0; i < span.Length; i += 3)
        {
            Unsafe.Add(ref dstRef, i) = Unsafe.Add(ref srcRef, blue + i);
            Unsafe.Add(ref dstRef, i + 1) = Unsafe.Add(ref srcRef, green + i);
            Unsafe.Add(ref dstRef, i + 2) = Unsafe.Add(ref srcRef, red + i);
        }
    }
}
