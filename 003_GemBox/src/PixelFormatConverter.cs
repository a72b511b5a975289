/*
 * Holds three byte offsets and a format code computed by fmt.fmz.bbwk. It copies bytes from 4-byte
 * groups of a lookup span into 3-byte groups of an output span, reading the offsets in reverse
 * order.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

internal readonly struct PixelFormatConverter : fir, IByteTransform
{
    public PixelFormatConverter(byte kind, byte first, byte second, byte third)
    {
        firstOffset = first;
        secondOffset = second;
        thirdOffset = third;
        formatCode = fmt.fmz.bbwk(kind, first, second, third);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public byte ReadByte() => formatCode;

    /// <summary>
    /// With offsets 0, 1, 2, the first group gives output[0]=lookup[2], output[1]=lookup[1] and
    /// output[2]=lookup[0]. Unsafe.Add skips bounds checks, so output length must be a multiple of
    /// three and lookup must cover every read.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void __n8f9875b3821eff99f7ceba7f(ReadOnlySpan<byte> lookup, Span<byte> output)
    {
        ref byte lookupRef = ref MemoryMarshal.GetReference(lookup);
        ref byte bytes = ref MemoryMarshal.GetReference(output);

        int blueGreenRed = firstOffset,
            blueAlphaGreen = secondOffset,
            alphaRedGreen = thirdOffset;

        int j = 0, k = 0;

        while (j < output.Length)
        {
            Unsafe.Add(ref bytes, j) = Unsafe.Add(ref lookupRef, alphaRedGreen + k);
            Unsafe.Add(ref bytes, j + 1) = Unsafe.Add(ref lookupRef, blueAlphaGreen + k);
            Unsafe.Add(ref bytes, j + 2) = Unsafe.Add(ref lookupRef, blueGreenRed + k);

            j += 3;
            k += 4;
        }
    }

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly byte firstOffset, secondOffset, thirdOffset, formatCode;
}
