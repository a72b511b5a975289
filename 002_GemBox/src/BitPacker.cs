/*
 * Packs byte samples into a destination buffer at bitsPerComponent bits each, filling every output
 * byte from its most significant bits down. Each sample is divided by factor, rounded and masked
 * to the component width before it is shifted into place, so a width such as 1, 2, 4 or 8 gives 8,
 * 4, 2 or 1 samples per byte.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

internal static class BitPacker
{
    public static void PackBits(ReadOnlySpan<byte> source, Span<byte> destination, int bitsPerComponent, float factor)
    {
        ref byte dataReference = ref MemoryMarshal.GetReference(source);
        ref byte reference = ref MemoryMarshal.GetReference(destination);
        int shift = 8 - bitsPerComponent;
        byte mask = (byte)(byte.MaxValue >> shift);
        byte firstShift = (byte)shift;
        int packed = 0;
        int outputIndex = 0;
        for (int i = 0; i < source.Length; i++)
        {
            // For example, with 4 bits and factor 17, a sample of 255 becomes 15 and is masked to
            // 0x0F, then shifted into the high nibble first.
            int sample = (int)MathF.Round(Unsafe.Add(ref dataReference, i) / factor) & mask;
            packed |= sample << shift;
            if (shift == 0)
            {
                shift = firstShift;
                Unsafe.Add(ref reference, outputIndex) = (byte)packed;
                outputIndex++;
                packed = 0;
            }
            else
            {
                shift -= bitsPerComponent;
            }
        }

        // A final byte that is only partly filled is still written, with its unused low bits left
        // at zero.
        if (shift != firstShift)
        {
            Unsafe.Add(ref reference, outputIndex) = (byte)packed;
        }
    }
}
