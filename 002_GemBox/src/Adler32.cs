/*
 * Computes Adler-32 checksums. The public overloads split a running value into its two 16-bit
 * sums, pick an AVX2, SSSE3 or scalar routine by CPU support and input size, and then repack the
 * sums. ComputeTail folds a short remainder into the sums and reduces them modulo 65521.
 */
#pragma warning disable IDE0022 // Use block body for methods
#pragma warning disable 651
#pragma warning disable 165

using System;
using System.Runtime.CompilerServices;
using System.Runtime.Intrinsics.X86;

internal static partial class Adler32
{
    private static ReadOnlySpan<byte> Weights => new byte[] { 32, 31, 30, 29, 28, 27, 26, 25, 24, 23, 22, 21, 20, 19, 18, 17, 16, 15, 14, 13, 12, 11, 10, 9, 8, 7, 6, 5, 4, 3, 2, 1 };

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static uint Compute(ReadOnlySpan<byte> data)
    {
        // 1 is the Adler-32 starting value: low sum 1, high sum 0.
        return Compute(1, data);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining | MethodImplOptions.AggressiveOptimization)]
    public static uint Compute(uint adler, ReadOnlySpan<byte> data)
    {
        // Empty input returns the given value unchanged, so chained calls may pass empty chunks.
        if (data.IsEmpty)
            return adler;

        // The low 16 bits hold the byte sum and the high 16 bits the sum of sums. For example,
        // 0x00620062 splits into s1 = s2 = 0x62.
        uint s1 = adler & 0xffff;
        uint s2 = (adler >> 16) & 0xffff;

        Compute(ref s1, ref s2, data);

        return s1 | (s2 << 16);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining | MethodImplOptions.AggressiveOptimization)]
    public static void Compute(ref uint s1, ref uint s2, ReadOnlySpan<byte> data)
    {
        // Inputs under 64 bytes always take the scalar path, even when SIMD is available.
        if (Avx2.IsSupported && data.Length >= 64)
        {
            ComputeAvx2(ref s1, ref s2, data);
        }
        else if (Ssse3.IsSupported && data.Length >= 64)
        {
            ComputeSsse3(ref s1, ref s2, data);
        }
        else
        {
            ComputeScalar(ref s1, ref s2, data);
        }
    }

    private static unsafe void ComputeTail(byte* bufp, uint buflen, ref uint adler0, ref uint adler1)
    {
        // At most one 16-byte block goes through the fixed-count loop; anything left runs byte by
        // byte.
        if (buflen >= 16)
        {
            for (int i = 0; i < 16; i++)
            {
                adler0 += bufp[i];
                adler1 += adler0;
            }

            bufp += 16;
            buflen -= 16;
        }

        while (buflen-- > 0)
        {
            adler0 += *(bufp++);
            adler1 += adler0;
        }

        // A single subtraction brings adler0 into range only if it entered below 2 × 65521, while
        // adler1 gets a full modulo. Example: adler0 = 1 and adler1 = 0 with byte 97 give 98 and
        // 98.
        if (adler0 >= 65521)
            adler0 -= 65521;
        adler1 %= 65521;
    }
}
