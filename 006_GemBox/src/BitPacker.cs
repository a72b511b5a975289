using System;
using System.Buffers;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Numerics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;

internal static class BitPacker
{
    /// <summary>
    /// Each source byte is divided by scaleFactor, rounded, masked to newBitsPerPixel bits, and
    /// packed most significant first. For example, with 2 bits, maxValue is 3 and four values land
    /// at shifts 6, 4, 2 and 0. A source of 255 with scaleFactor 85 gives 3.
    /// </summary>
    public static void PackBits(ReadOnlySpan<byte> source, Span<byte> destination, int newBitsPerPixel, float scaleFactor)
    {
        ref var sourceRef = ref MemoryMarshal.GetReference(source);
        ref var destinationRef = ref MemoryMarshal.GetReference(destination);
        // The shift only reaches exactly 0 when newBitsPerPixel divides 8 (1, 2, 4 or 8).
        // Unsafe.Add does no bounds checks, so destination must hold at least ceil(source.Length *
        // newBitsPerPixel / 8) bytes.
        var bitShiftAmount = 8 - newBitsPerPixel;
        var maxValue = (byte)(byte.MaxValue >> bitShiftAmount);
        var bitShiftWidth = (byte)bitShiftAmount;
        var byteDestination = 0;
        var byteDestinationIndex = 0;
        for (var byteSourceIndex = 0; byteSourceIndex < source.Length; byteSourceIndex++)
        {
            // Math.Round rounds midpoints to even, so 2.5 becomes 2. The mask drops any bits above
            // maxValue.
            var value = (int)Math.Round(Unsafe.Add<byte>(ref sourceRef, byteSourceIndex) / scaleFactor) & maxValue;
            byteDestination |= value << bitShiftAmount;

            if (bitShiftAmount == 0)
            {
                bitShiftAmount = bitShiftWidth;
                Unsafe.Add<byte>(ref destinationRef, byteDestinationIndex) = (byte)byteDestination;
                byteDestinationIndex++;
                byteDestination = 0;
            }
            else
            {
                bitShiftAmount -= newBitsPerPixel;
            }
        }

        // A byte that was only partly filled is still written, with its low bits left at zero.
        if (bitShiftAmount != bitShiftWidth)
            Unsafe.Add<byte>(ref destinationRef, byteDestinationIndex) = (byte)byteDestination;
    }
}
