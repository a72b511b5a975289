/*
 * Works on scanlines whose byte 0 is reserved. ApplyPrefixSum turns each byte into the wrapping
 * sum of itself and the already-rebuilt byte one pixel earlier. ComputeDifferenceChecksum writes
 * each source byte minus the byte one pixel earlier into a shifted output row, while totalling the
 * magnitudes of the results. Both choose SIMD paths by CPU support and finish leftovers with
 * scalar loops.
 */
#pragma warning disable 165

using System;
using System.Numerics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.Intrinsics;
using System.Runtime.Intrinsics.X86;

internal static class PrefixSumFilter
{
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static void ApplyPrefixSum(Span<byte> row, int bytesPerPixel)
    {
        // The SSE2 path is used only for 4-byte pixels; other sizes use the scalar loop.
        if (Sse2.IsSupported && bytesPerPixel == 4)
        {
            ApplyPrefixSumSse2(row);
        }
        else
        {
            ApplyPrefixSumScalar(row, bytesPerPixel);
        }
    }

    private static unsafe void ApplyPrefixSumSse2(Span<byte> row)
    {
        // Index 0 is skipped; pixels start at byte 1.
        nint x = 1;

        ref byte rowBaseRef = ref MemoryMarshal.GetReference(row);
        Vector128<byte> last = Vector128<byte>.Zero;

        int length = row.Length;

        while (length >= 4)
        {
            ref byte cRef = ref Unsafe.Add(ref rowBaseRef, x);
            Vector128<byte> prev = last;
            // Loads one 4-byte pixel into the low lane and adds the previous rebuilt pixel
            // byte-wise with wraparound. For example, (10,20,30,40) followed by (1,2,3,4) becomes
            // (11,22,33,44), and 250 + 10 gives 4.
            last = Sse2.ConvertScalarToVector128Int32(Unsafe.As<byte, int>(ref cRef)).AsByte();

            last = Sse2.Add(last, prev);

            Unsafe.As<byte, int>(ref cRef) = Sse2.ConvertToInt32(last.AsInt32());

            length -= 4;
            x += 4;
        }
    }

    private static void ApplyPrefixSumScalar(Span<byte> row, int bytesPerPixel)
    {
        ref byte rowBaseRef = ref MemoryMarshal.GetReference(row);

        // The first pixel (bytes 1 to bytesPerPixel) has no left neighbour and stays as is; each
        // later byte adds the already-updated byte bytesPerPixel back.
        nint x = bytesPerPixel + 1;

        for (; x < row.Length; x++)
        {
            ref byte currentRef = ref Unsafe.Add(ref rowBaseRef, x);
            byte bRef = Unsafe.Add(ref rowBaseRef, x - bytesPerPixel);

            currentRef += bRef;
        }
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static void ComputeDifferenceChecksum(ReadOnlySpan<byte> previousScanline, ReadOnlySpan<byte> nextScanline, int bytesPerPixel, out int sum)
    {
        ref byte prevScanlineRef = ref MemoryMarshal.GetReference(previousScanline);
        ref byte nextScanlineRef = ref MemoryMarshal.GetReference(nextScanline);

        sum = 0;

        // Byte 0 of the output is set to 1, and each source byte x is written to output x + 1, so
        // nextScanline must be one byte longer than previousScanline.
        nextScanlineRef = 1;

        // Declare innerloop variables outside, so they are reusable in vectorized loop tail.
        int x = 0;

        // The first pixel has no left neighbour and is copied unchanged.
        while (x < bytesPerPixel)
        {
            byte temp = Unsafe.Add(ref prevScanlineRef, x++);
            ref byte encodedOutput = ref Unsafe.Add(ref nextScanlineRef, x);
            encodedOutput = temp;

            sum += AbsDifferenceSums.Absolute((sbyte)encodedOutput);
        }

        if (Avx2.IsSupported)
        {
            Vector256<byte> zero = Vector256<byte>.Zero;
            Vector256<int> targetAvx = Vector256<int>.Zero;
            // j trails x by one pixel, so each vector subtracts the bytes that sit bytesPerPixel
            // earlier in the source row.
            int j = x - bytesPerPixel;

            while (x + Vector256<byte>.Count <= previousScanline.Length)
            {
                Vector256<byte> current = Unsafe.As<byte, Vector256<byte>>(ref Unsafe.Add(ref prevScanlineRef, x));
                Vector256<byte> previous = Unsafe.As<byte, Vector256<byte>>(ref Unsafe.Add(ref prevScanlineRef, j));

                Vector256<byte> result = Avx2.Subtract(current, previous);
                Unsafe.As<byte, Vector256<byte>>(ref Unsafe.Add(ref nextScanlineRef, x + 1)) = result;

                x += Vector256<byte>.Count;

                // The absolute values of the signed differences are summed against zero into wider
                // lanes, which are added up after the loop.
                targetAvx = Avx2.Add(targetAvx, Avx2.SumAbsoluteDifferences(Avx2.Abs(result.AsSByte()), zero).AsInt32());

                j += Vector256<byte>.Count;
            }

            sum += AbsDifferenceSums.HorizontalSum(targetAvx);
        }
        else if (Vector.IsHardwareAccelerated)
        {
            Vector<uint> targetVector = Vector<uint>.Zero;

            int j = x - bytesPerPixel;

            while (x + Vector<byte>.Count <= previousScanline.Length)
            {
                Vector<byte> current = Unsafe.As<byte, Vector<byte>>(ref Unsafe.Add(ref prevScanlineRef, x));
                Vector<byte> previous = Unsafe.As<byte, Vector<byte>>(ref Unsafe.Add(ref prevScanlineRef, j));

                Vector<byte> encodedVal = current - previous;
                Unsafe.As<byte, Vector<byte>>(ref Unsafe.Add(ref nextScanlineRef, x + 1)) = encodedVal;

                x += Vector<byte>.Count;

                AbsDifferenceSums.Accumulate(ref targetVector, Vector.AsVectorByte(Vector.Abs(Vector.AsVectorSByte(encodedVal))));

                j += Vector<byte>.Count;
            }

            for (int e = 0; e < Vector<uint>.Count; e++)
            {
                sum += (int)targetVector[e];
            }
        }

        // Bytes that a full vector could not cover go through this scalar tail. Example with
        // bytesPerPixel 1 and source [5, 3]: the output is [1, 5, 254].
        int u = x - bytesPerPixel;

        while (x < previousScanline.Length)
        {
            byte current = Unsafe.Add(ref prevScanlineRef, x);
            byte previous = Unsafe.Add(ref prevScanlineRef, u);
            x++;

            ref byte encodedOutput = ref Unsafe.Add(ref nextScanlineRef, x);
            encodedOutput = (byte)(current - previous);

            sum += AbsDifferenceSums.Absolute((sbyte)encodedOutput);

            u++;
        }

        sum -= 1;
    }
}
