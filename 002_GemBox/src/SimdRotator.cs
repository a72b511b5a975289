/*
 * Rotates each packed 32-bit pixel value left by 8 bits, and supplies a shuffle control byte built
 * by Hashing.beo.xll from 2, 1, 0, 3.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

#nullable disable

internal readonly struct SimdRotator : ISimdOperation, IPixelOrdered
{
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public byte GetShuffleControl()
    {
        return Hashing.beo.xll(2, 1, 0, 3);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void RotateWords(ReadOnlySpan<byte> sourcePixelRows, Span<byte> destinationPixelRows)
    {
        ReadOnlySpan<uint> sourceUintPixelRows = MemoryMarshal.Cast<byte, uint>(sourcePixelRows);
        Span<uint> destinationUintPixelRows = MemoryMarshal.Cast<byte, uint>(destinationPixelRows);
        int length = sourceUintPixelRows.Length;
        for (int index = 0; index < length; ++index)
        {
            uint sourceUintPixelRow = sourceUintPixelRows[index];
            // The top byte moves to the bottom, so 0xAABBCCDD becomes 0xBBCCDDAA; trailing bytes
            // past a multiple of four are not cast and stay untouched.
            destinationUintPixelRows[index] = sourceUintPixelRow << 8 | sourceUintPixelRow >> 24;
        }
    }
}
