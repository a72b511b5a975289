/*
 * Builds byte-indexed histograms from 32-bit pixels: each pixel's bin is one of its bytes minus
 * weighted, signed shares of the other bytes. Each public method picks an AVX2 path (16 pixels per
 * step, only when the width is at least 16), an SSE4.1 path (8 per step) or a scalar loop. The
 * vector paths send each row's leftover columns to the matching scalar helper. The static masks
 * and shuffle tables are read-only state shared by both vector paths. Bins in map are only
 * incremented, so counts add to what is already there, and the vector paths need at least 256
 * entries.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.Intrinsics;
using System.Runtime.Intrinsics.X86;

internal static class HistogramKernels {
    /// <summary>
    /// The Byte1 masks keep bits 8–15 of each 32-bit pixel; the Low16 masks keep the low byte of
    /// each 16-bit word.
    /// </summary>
    private static readonly Vector128<byte> Mask128Byte1 = Vector128.AsByte(Vector128.Create(0xFF00));
    private static readonly Vector128<byte> Mask128Low16 = Vector128.AsByte(Vector128.Create((short)0xFF));
    private static readonly Vector256<byte> Mask256Byte1 = Vector256.AsByte(Vector256.Create(0xFF00));
    private static readonly Vector256<byte> Mask256Low16 = Vector256.AsByte(Vector256.Create((short)0xFF));

    /// <summary>
    /// OddBytes keeps the high byte of each 16-bit word, LowWords keeps the low two bytes of each
    /// pixel and EvenBytes keeps the low byte of each word.
    /// </summary>
    private static readonly Vector128<byte> Mask128OddBytes = Vector128.Create(
        0, 0xFF, 0, 0xFF, 0, 0xFF, 0, 0xFF,
        0, 0xFF, 0, 0xFF, 0, 0xFF, 0, 0xFF
    );

    private static readonly Vector128<byte> Mask128LowWords = Vector128.Create(
        0xFF, 0xFF, 0, 0,
        0xFF, 0xFF, 0, 0,
        0xFF, 0xFF, 0, 0,
        0xFF, 0xFF, 0, 0
    );

    private static readonly Vector128<byte> Mask128EvenBytes = Vector128.Create(
        0xFF, 0, 0xFF, 0,
        0xFF, 0, 0xFF, 0,
        0xFF, 0, 0xFF, 0,
        0xFF, 0, 0xFF, 0
    );

    /// <summary>
    /// The shuffles move byte 2 of each pixel into the high byte of a 16-bit word and zero
    /// everything else, since 0xFF selects zero; First fills words 0–3 from the first four pixels
    /// and Second fills words 4–7 from the next four, so OR-ing them gives the same order as
    /// PackUnsignedSaturate.
    /// </summary>
    private static readonly Vector128<byte> Shuffle128First = Vector128.Create(
        0xFF, 2, 0xFF, 6,
        0xFF, 10, 0xFF, 14,
        0xFF, 0xFF, 0xFF, 0xFF,
        0xFF, 0xFF, 0xFF, 0xFF
    );

    private static readonly Vector128<byte> Shuffle128Second = Vector128.Create(
        0xFF, 0xFF, 0xFF, 0xFF,
        0xFF, 0xFF, 0xFF, 0xFF,
        0xFF, 2, 0xFF, 6,
        0xFF, 10, 0xFF, 14
    );

    /// <summary>
    /// The 256-bit tables repeat that layout in each 128-bit lane, because Avx2.Shuffle and the
    /// packs work per lane: words come out as first-vector pixels 0–3, second 0–3, first 4–7,
    /// second 4–7.
    /// </summary>
    private static readonly Vector256<byte> Shuffle256First = Vector256.Create(
        (byte)0xFF, 2, 0xFF, 6, 0xFF, 10, 0xFF, 14,
        0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF,
        0xFF, 18, 0xFF, 22, 0xFF, 26, 0xFF, 30,
        0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF
    );

    private static readonly Vector256<byte> Shuffle256Second = Vector256.Create(
        0xFF, 0xFF, 0xFF, 0xFF,
        0xFF, 0xFF, 0xFF, 0xFF,
        0xFF, 2, 0xFF, 6,
        0xFF, 10, 0xFF, 14,
        0xFF, 0xFF, 0xFF, 0xFF,
        0xFF, 0xFF, 0xFF, 0xFF,
        0xFF, 18, 0xFF, 22,
        0xFF, 26, 0xFF, 30
    );

    private static readonly Vector256<byte> Mask256LowWords = Vector256.Create(
        (byte)0xFF, 0xFF, 0, 0, 0xFF, 0xFF, 0, 0, 0xFF, 0xFF, 0, 0, 0xFF, 0xFF, 0, 0,
        0xFF, 0xFF, 0, 0, 0xFF, 0xFF, 0, 0, 0xFF, 0xFF, 0, 0, 0xFF, 0xFF, 0, 0
    );

    private static readonly Vector256<byte> Mask256EvenBytes = Vector256.Create(
        (byte)0xFF, 0, 0xFF, 0, 0xFF, 0, 0xFF, 0, 0xFF, 0, 0xFF, 0, 0xFF, 0, 0xFF, 0,
        0xFF, 0, 0xFF, 0, 0xFF, 0, 0xFF, 0, 0xFF, 0, 0xFF, 0, 0xFF, 0, 0xFF, 0
    );

    private static readonly Vector256<byte> Mask256OddBytes = Vector256.Create(
        (byte)0, 0xFF, 0, 0xFF, 0, 0xFF, 0, 0xFF, 0, 0xFF, 0, 0xFF, 0, 0xFF, 0, 0xFF,
        0, 0xFF, 0, 0xFF, 0, 0xFF, 0, 0xFF, 0, 0xFF, 0, 0xFF, 0, 0xFF, 0, 0xFF
    );

    /// <summary>
    /// Adds one count per pixel of a width × height region whose rows start stride elements apart.
    /// In the vector paths the bin is (byte0 − ((signed byte1 × m1) &gt;&gt; 8) − ((signed byte2 ×
    /// m2) &gt;&gt; 8)) mod 256, with m1 from firstWeight and m2 from secondWeight through
    /// MathHelper.ToMultiplier.
    /// </summary>
    public static void AccumulateHistogramAvx2(Span<uint> pixels, int stride, int width, int height, int firstWeight, int secondWeight, Span<int> map) {
        int y, x, k;

        // AVX2 is used only for widths of 16 or more; narrower rows fall to the SSE4.1 branch when
        // it is available.
        if (Avx2.IsSupported && width >= 16) {
            // The width rounded down to a multiple of 16, e.g. 37 becomes 32, which leaves a
            // 5-column tail.
            int nxv = width & (~15);

            // Scratch space for the 16 computed indices, allocated once outside the loops.
            Span<ushort> arr = stackalloc ushort[16];

            Vector256<short> aMulV = Vector256.Create((short)MathHelper.ToMultiplier(secondWeight));
            Vector256<short> bMulV = Vector256.Create((short)MathHelper.ToMultiplier(firstWeight));

            for (y = 0; y < height; y++) {
                // The Unsafe.As loads skip bounds checks, so the condition x ≤ width − 16 is what
                // keeps both 8-pixel loads inside the row.
                ref uint pixel = ref MemoryMarshal.GetReference(pixels.Slice(y * stride));

                for (x = 0; x <= width - 16; x += 16) {
                    nint x1 = x, x2 = x + 8;

                    Vector256<byte> p0 = Vector256.AsByte(Unsafe.As<uint, Vector256<uint>>(ref Unsafe.Add(ref pixel, x1)));
                    Vector256<byte> p1 = Vector256.AsByte(Unsafe.As<uint, Vector256<uint>>(ref Unsafe.Add(ref pixel, x2)));

                    Vector256<byte> batch1 = Avx2.Shuffle(p0, Shuffle256First);
                    Vector256<byte> batch2 = Avx2.Shuffle(p1, Shuffle256Second);
                    Vector256<byte> batchP = Avx2.Or(batch1, batch2);

                    // p0And and p1And keep byte0 and byte1 of each pixel; after packing, each word
                    // is byte0 + 256·byte1, which never exceeds 0xFFFF, so the saturating pack
                    // never clamps.
                    Vector256<byte> p0And = Avx2.And(p0, Mask256LowWords);
                    Vector256<byte> p1And = Avx2.And(p1, Mask256LowWords);

                    Vector256<ushort> IndP16_8 = Avx2.PackUnsignedSaturate(Vector256.AsInt32(p0And), Vector256.AsInt32(p1And));
                    Vector256<byte> IndP16_8Hi = Avx2.And(Vector256.AsByte(IndP16_8), Mask256OddBytes);

                    // MultiplyHigh returns the top 16 bits of the signed product; with the byte in
                    // the word's high half this equals (signed byte × multiplier) >> 8. For
                    // example, byte 0xFE (−2) is the word −512, and with multiplier 256,
                    // (−512·256) >> 16 = −2.
                    Vector256<short> indexPA = Avx2.MultiplyHigh(Vector256.AsInt16(batchP), aMulV);
                    Vector256<short> indexPC = Avx2.MultiplyHigh(Vector256.AsInt16(IndP16_8Hi), bMulV);
                    // Byte-wise subtraction carries no borrow between bytes, and the mask keeps
                    // only each word's low byte, so the index is 0–255. Continuing the example
                    // with byte0 = 10 and a zero second term, 10 − 0xFE wraps to 12.
                    Vector256<byte> index = Avx2.And(Avx2.Subtract(Avx2.Subtract(Vector256.AsByte(IndP16_8), Vector256.AsByte(indexPC)), Vector256.AsByte(indexPA)), Mask256EvenBytes);

                    // Stores all 16 words into arr at once; their order differs from pixel order,
                    // which does not change the counts.
                    Unsafe.As<ushort, Vector256<ushort>>(ref MemoryMarshal.GetReference(arr)) = Vector256.AsUInt16(index);

                    for (k = 0; k < 16; k++) map[arr[k]]++;
                }
            }

            // The remaining columns of every row go to the scalar helper, starting at column nxv
            // with the same stride.
            int tail = width - nxv;
            if (tail > 0) AccumulateHistogramScalar(pixels.Slice(width - tail), stride, tail, height, firstWeight, secondWeight, map);

        } else if (Sse41.IsSupported) {
            // Rounds down to a multiple of 8; below a width of 8 the loop never runs and the tail
            // call covers the whole row.
            int nxv = width & (~7);

            Span<ushort> arr = stackalloc ushort[8];

            Vector128<short> aMulV = Vector128.Create((short)MathHelper.ToMultiplier(secondWeight));
            Vector128<short> bMulV = Vector128.Create((short)MathHelper.ToMultiplier(firstWeight));

            for (y = 0; y < height; y++) {
                ref uint pixel = ref MemoryMarshal.GetReference(pixels.Slice(y * stride));

                for (x = 0; x <= width - 8; x += 8) {
                    nint x1 = x, x2 = x + 4;

                    Vector128<byte> p0 = Vector128.AsByte(Unsafe.As<uint, Vector128<uint>>(ref Unsafe.Add(ref pixel, x1)));
                    Vector128<byte> p1 = Vector128.AsByte(Unsafe.As<uint, Vector128<uint>>(ref Unsafe.Add(ref pixel, x2)));

                    Vector128<byte> batch1 = Ssse3.Shuffle(p0, Shuffle128First);
                    Vector128<byte> batch2 = Ssse3.Shuffle(p1, Shuffle128Second);
                    Vector128<byte> batchP = Sse2.Or(batch1, batch2);

                    Vector128<byte> p0And = Sse2.And(p0, Mask128LowWords);
                    Vector128<byte> p1And = Sse2.And(p1, Mask128LowWords);

                    Vector128<ushort> IndP16_8 = Sse41.PackUnsignedSaturate(Vector128.AsInt32(p0And), Vector128.AsInt32(p1And));
                    Vector128<byte> IndP16_8Hi = Sse2.And(Vector128.AsByte(IndP16_8), Mask128OddBytes);

                    Vector128<short> indexPA = Sse2.MultiplyHigh(Vector128.AsInt16(batchP), aMulV);
                    Vector128<short> indexPC = Sse2.MultiplyHigh(Vector128.AsInt16(IndP16_8Hi), bMulV);
                    Vector128<byte> index = Sse2.And(Sse2.Subtract(Sse2.Subtract(Vector128.AsByte(IndP16_8), Vector128.AsByte(indexPC)), Vector128.AsByte(indexPA)), Mask128EvenBytes);

                    Unsafe.As<ushort, Vector128<ushort>>(ref MemoryMarshal.GetReference(arr)) = Vector128.AsUInt16(index);

                    for (k = 0; k < 8; k++) map[arr[k]]++;
                }
            }

            int tail = width - nxv;
            if (tail > 0) AccumulateHistogramScalar(pixels.Slice(width - tail), stride, tail, height, firstWeight, secondWeight, map);
        } else {
            // Without SSE4.1, every pixel goes through the scalar helper.
            AccumulateHistogramScalar(pixels, stride, width, height, firstWeight, secondWeight, map);
        }
    }

    /// <summary>
    /// Moves to each row by adding stride to the row start; the weights are narrowed to sbyte
    /// before MathHelper.GetPairIndex computes each bin.
    /// </summary>
    private static void AccumulateHistogramScalar(Span<uint> pixels, int stride, int width, int height, int firstWeight, int secondWeight, Span<int> map) {
        int index = 0;
        while (height-- > 0) {
            for (int x = 0; x < width; x++) {
                int i = MathHelper.GetPairIndex((sbyte)firstWeight, (sbyte)secondWeight, pixels[index + x]);
                map[i]++;
            }
            index += stride;
        }
    }

    /// <summary>
    /// Single-weight variant. In the vector paths the bin is (byte2 − ((signed byte1 × m) &gt;&gt;
    /// 8)) mod 256; byte0 is ignored and the low-byte mask drops byte3.
    /// </summary>
    public static void AccumulateHistogramPacked(Span<uint> pixels, int stride, int width, int height, int weight, Span<int> map) {
        int y, x, k;

        if (Avx2.IsSupported && width >= 16) {
            int nxv = width & (~15);

            Vector256<short> mulV = Vector256.Create((short)MathHelper.ToMultiplier(weight));
            Span<ushort> arr = stackalloc ushort[16];

            for (y = 0; y < height; y++) {
                ref uint pixel = ref MemoryMarshal.GetReference(pixels.Slice(y * stride));

                for (x = 0; x <= width - 16; x += 16) {
                    nint x1 = x, x2 = x + 8;

                    Vector256<byte> p0 = Vector256.AsByte(Unsafe.As<uint, Vector256<uint>>(ref Unsafe.Add(ref pixel, x1)));
                    Vector256<byte> p1 = Vector256.AsByte(Unsafe.As<uint, Vector256<uint>>(ref Unsafe.Add(ref pixel, x2)));

                    // Keeps byte1 in place, so packing gives words of byte1·256 and MultiplyHigh
                    // yields (signed byte1 × m) >> 8.
                    Vector256<byte> batchP = Avx2.And(p0, Mask256Byte1);
                    Vector256<byte> batchQ = Avx2.And(p1, Mask256Byte1);

                    Vector256<ushort> IndP16_8 = Avx2.PackUnsignedSaturate(Vector256.AsInt32(batchP), Vector256.AsInt32(batchQ));

                    // Shifting each pixel right by 16 leaves byte2 + 256·byte3, which fits in 16
                    // bits, so this pack never saturates either.
                    Vector256<int> p0S = Avx2.ShiftRightLogical(Vector256.AsInt32(p0), 16);
                    Vector256<int> p1S = Avx2.ShiftRightLogical(Vector256.AsInt32(p1), 16);
                    Vector256<ushort> IndP8_24 = Avx2.PackUnsignedSaturate(p0S, p1S);

                    Vector256<short> pIndexA = Avx2.MultiplyHigh(Vector256.AsInt16(IndP16_8), mulV);
                    // Only the low byte of each word survives the mask, so byte3 has no effect on
                    // the bin.
                    Vector256<byte> index = Avx2.And(Avx2.Subtract(Vector256.AsByte(IndP8_24), Vector256.AsByte(pIndexA)), Mask256Low16);

                    Unsafe.As<ushort, Vector256<ushort>>(ref MemoryMarshal.GetReference(arr)) = Vector256.AsUInt16(index);

                    for (k = 0; k < 16; k++) map[arr[k]]++;
                }
            }

            int tail = width - nxv;
            if (tail > 0) AccumulateHistogramPackedScalar(pixels.Slice(width - tail), stride, tail, height, weight, map);
        } else if (Sse41.IsSupported) {
            int nxv = width & (~7);

            Vector128<short> mulV = Vector128.Create((short)MathHelper.ToMultiplier(weight));
            Span<ushort> arr = stackalloc ushort[8];

            for (y = 0; y < height; y++) {
                ref uint pixel = ref MemoryMarshal.GetReference(pixels.Slice(y * stride));

                for (x = 0; x <= width - 8; x += 8) {
                    nint x1 = x, x2 = x + 4;

                    Vector128<byte> p0 = Vector128.AsByte(Unsafe.As<uint, Vector128<uint>>(ref Unsafe.Add(ref pixel, x1)));
                    Vector128<byte> p1 = Vector128.AsByte(Unsafe.As<uint, Vector128<uint>>(ref Unsafe.Add(ref pixel, x2)));

                    Vector128<byte> batchP = Sse2.And(p0, Mask128Byte1);
                    Vector128<byte> batchQ = Sse2.And(p1, Mask128Byte1);

                    Vector128<ushort> IndP16_8 = Sse41.PackUnsignedSaturate(Vector128.AsInt32(batchP), Vector128.AsInt32(batchQ));

                    Vector128<int> p0S = Sse2.ShiftRightLogical(Vector128.AsInt32(p0), 16);
                    Vector128<int> p1S = Sse2.ShiftRightLogical(Vector128.AsInt32(p1), 16);
                    Vector128<ushort> IndP8_24 = Sse41.PackUnsignedSaturate(p0S, p1S);

                    Vector128<short> pIndexA = Sse2.MultiplyHigh(Vector128.AsInt16(IndP16_8), mulV);
                    Vector128<byte> index = Sse2.And(Sse2.Subtract(Vector128.AsByte(IndP8_24), Vector128.AsByte(pIndexA)), Mask128Low16);

                    Unsafe.As<ushort, Vector128<ushort>>(ref MemoryMarshal.GetReference(arr)) = Vector128.AsUInt16(index);

                    for (k = 0; k < 8; k++) map[arr[k]]++;
                }
            }

            int tail = width - nxv;
            if (tail > 0) AccumulateHistogramPackedScalar(pixels.Slice(width - tail), stride, tail, height, weight, map);
        } else {
            AccumulateHistogramPackedScalar(pixels, stride, width, height, weight, map);
        }
    }

    /// <summary>
    /// Scalar counterpart used for narrow inputs and tail columns; the weight is narrowed to sbyte
    /// for MathHelper.GetSingleIndex.
    /// </summary>
    private static void AccumulateHistogramPackedScalar(Span<uint> pixels, int stride, int width, int height, int weight, Span<int> map) {
        int index = 0;
        while (height-- > 0) {
            for (int x = 0; x < width; x++) {
                int i = MathHelper.GetSingleIndex((sbyte)weight, pixels[index + x]);
                map[i]++;
            }
            index += stride;
        }
    }
}
