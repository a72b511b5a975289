/*
 * Reconstructs and applies the PNG Average filter on byte rows, where each byte's predictor is
 * floor((left + up) / 2). The left neighbour is the byte rowBytes earlier and counts as zero for
 * the first pixel. ApplyAverage rebuilds a filtered row in place, taking the left value from bytes
 * it has already rebuilt in out_; here down shares out_'s layout, with a leading filter-type byte.
 * ReconstructWithSum filters the unprefixed src row against the unprefixed prior row into dst and
 * also totals the residual magnitudes. It picks an AVX2, SSE2 or scalar path at run time and
 * finishes any leftover bytes with scalar code.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.Intrinsics;
using System.Runtime.Intrinsics.X86;

internal static class AverageFilter
{
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static void ApplyAverage(Span<byte> out_, Span<byte> down, int rowBytes)
    {
        // The vector path handles only 4-byte pixels, one pixel per step; every other width goes
        // to the scalar loops.
        if (Sse2.IsSupported && rowBytes == 4)
            ApplyAverageSse2(out_, down);
        else
            ApplyAverageScalar(out_, down, rowBytes);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    static void ApplyAverageSse2(Span<byte> out_, Span<byte> down)
    {
        ref byte outRef = ref MemoryMarshal.GetReference(out_);
        ref byte downRef = ref MemoryMarshal.GetReference(down);

        // Each pixel holds 4 bytes; a is the previous pixel in left to right order.
        Vector128<byte> a = Vector128<byte>.Zero;
        var _1 = Vector128.Create((byte)1);
        int length = out_.Length;
        // Starts at 1 to skip the filter-type byte; with out_.Length of 1 + 4n the loop runs n
        // times and leaves length at 1.
        nint i = 1;
        while (length >= 4)
        {
            ref byte outByte = ref Unsafe.Add(ref outRef, i);

            // The old a is kept as the left pixel before a is reloaded with this pixel's filtered
            // bytes; only the low 32 bits of each vector carry data.
            var c_a = a;
            var b = Vector128.AsByte(Sse2.ConvertScalarToVector128Int32(Unsafe.As<byte, int>(ref Unsafe.Add(ref downRef, i))));

            a = Vector128.AsByte(Sse2.ConvertScalarToVector128Int32(Unsafe.As<byte, int>(ref outByte)));

            // Sse2.Average rounds up, (a + b + 1) >> 1, so subtracting the low bit of a XOR b
            // gives the floor: for 3 and 4 it yields 4 - 1 = 3.
            var avg = Sse2.Average(c_a, b);
            var fixup = Sse2.And(Sse2.Xor(c_a, b), _1);
            avg = Sse2.Subtract(avg, fixup);

            // The sum is the rebuilt pixel, stored back and reused as the next left neighbour, so
            // pixels must be processed left to right.
            a = Sse2.Add(a, avg);

            Unsafe.As<byte, int>(ref outByte) = Sse2.ConvertToInt32(Vector128.AsInt32(a));

            length -= 4;
            i += 4;
        }
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    static void ApplyAverageScalar(Span<byte> out_, Span<byte> down, int rowBytes)
    {
        ref byte outRef = ref MemoryMarshal.GetReference(out_);
        ref byte downRef = ref MemoryMarshal.GetReference(down);

        nint i = 1;
        // The first rowBytes data bytes have no left neighbour, so their predictor is just the up
        // byte halved.
        for (; i <= rowBytes; i++)
        {
            ref byte outByte = ref Unsafe.Add(ref outRef, i);
            byte down_ = Unsafe.Add(ref downRef, i);

            outByte = (byte)(outByte + (down_ >> 1));
        }

        for (; i < out_.Length; i++)
        {
            ref byte outByte = ref Unsafe.Add(ref outRef, i);
            // Reads a byte already rebuilt earlier in this same pass.
            byte a = Unsafe.Add(ref outRef, i - rowBytes);
            byte b = Unsafe.Add(ref downRef, i);

            outByte = (byte)(outByte + Average(a, b));
        }
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static void ReconstructWithSum(ReadOnlySpan<byte> src, ReadOnlySpan<byte> prior, Span<byte> dst, int rowBytes, out int sum)
    {
        ref byte srcRef = ref MemoryMarshal.GetReference(src);
        ref byte priorRef = ref MemoryMarshal.GetReference(prior);
        ref byte dstRef = ref MemoryMarshal.GetReference(dst);

        sum = 0;
        // Filter type 3 goes at index 0, so the residual for src[i] lands in dst[i + 1]; dst needs
        // at least src.Length + 1 bytes.
        Unsafe.Add(ref dstRef, 0) = 3;

        int i = 0;

        while (i < rowBytes)
        {
            byte x = Unsafe.Add(ref srcRef, i);
            byte b = Unsafe.Add(ref priorRef, i);

            i++;
            ref byte dB = ref Unsafe.Add(ref dstRef, i);
            dB = (byte)(x - (b >> 1));
            sum += AbsDifferenceSums.vtk((sbyte)dB);
        }


        if (Avx2.IsSupported)
        {
            // Average/Up filter:
            int vectorSize = Vector256<byte>.Count;
            Vector256<byte> zero = default;
            Vector256<int> vSum;
            {
                vSum = Vector256<int>.Zero;
                var allBits = Vector256.AsByte(Avx2.CompareEqual(vSum, vSum));
                // Given that we already did the first pixel, we don't have to check for overflow
                nint j = i - rowBytes;
                // Here i equals rowBytes and j starts at 0; left bytes come from unmodified src,
                // so lanes are independent and 32 bytes are filtered at once.
                for (; i + vectorSize <= src.Length; i += vectorSize, j += vectorSize)
                {
                    var _x = Unsafe.As<byte, Vector256<byte>>(ref Unsafe.Add(ref srcRef, i));
                    var _b = Unsafe.As<byte, Vector256<byte>>(ref Unsafe.Add(ref priorRef, i));
                    var _a = Unsafe.As<byte, Vector256<byte>>(ref Unsafe.Add(ref srcRef, j));
                    // avg = (a + b) >> 1
                    var average = Avx2.Average(Avx2.Xor(_b, allBits), Avx2.Xor(_a, allBits));
                    // Averaging complements and complementing back turns the rounded-up average
                    // into a floor: for 3 and 4, (252 + 251 + 1) >> 1 = 252, and ~252 = 3.
                    var avg = Avx2.Subtract(_x, Avx2.Xor(average, allBits));
                    Unsafe.As<byte, Vector256<byte>>(ref Unsafe.Add(ref dstRef, i + 1)) = avg;
                    // Summing absolute differences against zero adds the eight magnitudes of each
                    // 64-bit lane, and the totals fit in the low int of each lane.
                    vSum = Avx2.Add(vSum, Vector256.AsInt32(Avx2.SumAbsoluteDifferences(Avx2.Abs(Vector256.AsSByte(avg)), zero)));
                }
                sum += AbsDifferenceSums.vtz(vSum);
            }

        }
        else
        if (Sse2.IsSupported)
        {
            Vector128<sbyte> zero_8 = Vector128<sbyte>.Zero;
            Vector128<short> zero_16 = Vector128<short>.Zero;
            Vector128<int> vSum = Vector128<int>.Zero;
            var allBits = Vector128.AsByte(Sse2.CompareEqual(vSum, vSum));
            int vectorSize = Vector128<byte>.Count;
            // Given that we already did the first pixel, we don't have to check for overflow
            nint j = i - rowBytes;
            for (; i + vectorSize <= src.Length; i += vectorSize, j += vectorSize)
            {
                var _x = Unsafe.As<byte, Vector128<byte>>(ref Unsafe.Add(ref srcRef, i));
                var _b = Unsafe.As<byte, Vector128<byte>>(ref Unsafe.Add(ref priorRef, i));
                var _a = Unsafe.As<byte, Vector128<byte>>(ref Unsafe.Add(ref srcRef, j));
                // avg = (a + b) >> 1
                var average = Sse2.Xor(Sse2.Average(Sse2.Xor(_b, allBits), Sse2.Xor(_a, allBits)), allBits);

                var result = Sse2.Subtract(_x, average);

                Unsafe.As<byte, Vector128<byte>>(ref Unsafe.Add(ref dstRef, i + 1)) = result;

                Vector128<sbyte> vAbsDif;
                if (Ssse3.IsSupported)
                    vAbsDif = Vector128.AsSByte(Ssse3.Abs(Vector128.AsSByte(result)));
                else
                {
                    // Without SSSE3, a mask of -1 marks residuals that are zero or negative, and
                    // (r + m) ^ m negates them: -5 becomes -6 ^ -1 = 5, while 0 stays 0.
                    var isNegative = Sse2.CompareGreaterThan(Vector128.AsSByte(result), zero_8);
                    isNegative = Sse2.Xor(isNegative, Vector128.AsSByte(allBits));
                    vAbsDif = Sse2.Xor(Sse2.Add(Vector128.AsSByte(result), isNegative), isNegative);
                }

                // Zero-extends the 16 magnitudes to 16-bit and then 32-bit lanes so adding them
                // into vSum cannot wrap; the magnitude of -128 reads as 128.
                var unpacked_low = Vector128.AsInt16(Sse2.UnpackLow(vAbsDif, zero_8));
                var unpacked_high = Vector128.AsInt16(Sse2.UnpackHigh(vAbsDif, zero_8));

                var unpacked_low_32 = Vector128.AsInt32(Sse2.UnpackLow(unpacked_low, zero_16));
                var unpacked_high_32 = Vector128.AsInt32(Sse2.UnpackHigh(unpacked_low, zero_16));

                vSum = Sse2.Add(vSum, unpacked_low_32);
                vSum = Sse2.Add(vSum, unpacked_high_32);

                unpacked_low_32 = Vector128.AsInt32(Sse2.UnpackLow(unpacked_high, zero_16));
                unpacked_high_32 = Vector128.AsInt32(Sse2.UnpackHigh(unpacked_high, zero_16));

                vSum = Sse2.Add(vSum, unpacked_low_32);
                vSum = Sse2.Add(vSum, unpacked_high_32);
            }
            sum += AbsDifferenceSums.vty(vSum);
        }

        {
            // Scalar tail for bytes that no vector step covered, or for the whole rest of the row
            // when neither AVX2 nor SSE2 is present.
            nint j = i - rowBytes;
            for (; i < src.Length; j++)
            {
                byte x = Unsafe.Add(ref srcRef, i);
                byte a = Unsafe.Add(ref srcRef, j);
                byte b = Unsafe.Add(ref priorRef, i);

                i++;
                ref byte dB = ref Unsafe.Add(ref dstRef, i);
                dB = (byte)(x - (Average(a, b)));
                sum += AbsDifferenceSums.vtk((sbyte)dB);
            }

            sum -= 3;
        }
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    static int Average(byte a, byte b)
    {
        // Computed in int, so 255 + 255 = 510 halves to 255 without wrapping.
        return (a + b) >> 1;
    }
}
