/// <summary>
/// Reports whether any pixel is not fully opaque. Each pixel is read as four bytes, and a pixel
/// counts as opaque when its byte at offset 3 is 255. The AVX2 path tests 128-byte blocks, then
/// falls back to the SSE2 helpers for 64- and 32-byte blocks and a per-pixel byte loop. The
/// SSE2-only path starts at the 64-byte helper, and without either instruction set the scalar loop
/// compares each pixel's xbi field against 255. The scan returns true at the first non-opaque pixel
/// and false otherwise, including for an empty span.
/// </summary>
internal static class OpacityScanner
{
    public static unsafe bool HasTransparentPixels(System.Span<ArgbPixel> pixels)
    {
        int avxOffset, sseOffset, avxLimit, index, sseLimit;
        if (System.Runtime.Intrinsics.X86.Avx2.IsSupported)
        {
            System.ReadOnlySpan<byte> bytes = System.Runtime.InteropServices.MemoryMarshal.AsBytes<ArgbPixel>(pixels);
            avxOffset = 0;
            // The limit is the last byte offset at which a pixel can start, plus one. Because
            // offsets and 4n are multiples of 4, "offset + block <= limit" only takes a block when
            // at least one more pixel follows it. For 32 pixels (limit 125), the 128-byte test
            // fails, one 64-byte and one 32-byte block cover offsets 0 to 95, and the byte loop
            // checks pixels at 96 through 124.
            avxLimit = pixels.Length * 4 - 3;

            // Pinning lets the pointer loads address the span's memory; for an empty span the
            // loops never run, so the pointer is never read.
            fixed (byte* data = &bytes.GetPinnableReference())
            {
                for (; avxOffset + 128 <= avxLimit; avxOffset += 128)
                {
                    // LoadVector256 is an unaligned load, so the pixel buffer needs no special
                    // alignment.
                    System.Runtime.Intrinsics.Vector256<byte> first = System.Runtime.Intrinsics.Vector256.AsByte<byte>(System.Runtime.Intrinsics.X86.Avx.LoadVector256((data + avxOffset)));
                    System.Runtime.Intrinsics.Vector256<byte> second = System.Runtime.Intrinsics.Vector256.AsByte<byte>(System.Runtime.Intrinsics.X86.Avx.LoadVector256((data + avxOffset + 32)));
                    System.Runtime.Intrinsics.Vector256<byte> third = System.Runtime.Intrinsics.Vector256.AsByte<byte>(System.Runtime.Intrinsics.X86.Avx.LoadVector256((data + avxOffset + 64)));
                    System.Runtime.Intrinsics.Vector256<byte> fourth = System.Runtime.Intrinsics.Vector256.AsByte<byte>(System.Runtime.Intrinsics.X86.Avx.LoadVector256((data + avxOffset + 96)));
                    System.Runtime.Intrinsics.Vector256<int> maskedFirst = System.Runtime.Intrinsics.Vector256.AsInt32<byte>(System.Runtime.Intrinsics.X86.Avx2.And(first, AlphaMask256));
                    System.Runtime.Intrinsics.Vector256<int> maskedSecond = System.Runtime.Intrinsics.Vector256.AsInt32<byte>(System.Runtime.Intrinsics.X86.Avx2.And(second, AlphaMask256));
                    System.Runtime.Intrinsics.Vector256<int> maskedThird = System.Runtime.Intrinsics.Vector256.AsInt32<byte>(System.Runtime.Intrinsics.X86.Avx2.And(third, AlphaMask256));
                    System.Runtime.Intrinsics.Vector256<int> maskedFourth = System.Runtime.Intrinsics.Vector256.AsInt32<byte>(System.Runtime.Intrinsics.X86.Avx2.And(fourth, AlphaMask256));
                    // An arithmetic shift by 24 leaves the sign-extended alpha in each lane, so the
                    // signed saturating packs narrow each 32-bit lane to exactly that byte. A fully
                    // opaque pixel ends up as 255 (-1 signed), which is what the marker compares
                    // against.
                    System.Runtime.Intrinsics.Vector256<short> packedLow = System.Runtime.Intrinsics.Vector256.AsInt16<short>(System.Runtime.Intrinsics.X86.Avx2.PackSignedSaturate(System.Runtime.Intrinsics.X86.Avx2.ShiftRightArithmetic(maskedFirst, 24), System.Runtime.Intrinsics.X86.Avx2.ShiftRightArithmetic(maskedSecond, 24)));
                    System.Runtime.Intrinsics.Vector256<short> packedHigh = System.Runtime.Intrinsics.Vector256.AsInt16<short>(System.Runtime.Intrinsics.X86.Avx2.PackSignedSaturate(System.Runtime.Intrinsics.X86.Avx2.ShiftRightArithmetic(maskedThird, 24), System.Runtime.Intrinsics.X86.Avx2.ShiftRightArithmetic(maskedFourth, 24)));

                    // AVX2 packs work inside each 128-bit half, so the bytes come out interleaved.
                    // Only "all 32 equal 255" matters, and MoveMask yields -1 exactly when every
                    // byte compared equal.
                    if (System.Runtime.Intrinsics.X86.Avx2.MoveMask(System.Runtime.Intrinsics.X86.Avx2.CompareEqual(System.Runtime.Intrinsics.Vector256.AsByte<sbyte>(System.Runtime.Intrinsics.X86.Avx2.PackSignedSaturate(packedLow, packedHigh)), OpaqueMarker256)) != -1)
                        return true;
                }

                // The SSE2 helpers are used here because AVX2 support implies SSE2.
                for (; avxOffset + 64 <= avxLimit; avxOffset += 64)
                {
                    if (HasTransparentBlock64(data, avxOffset))
                        return true;
                }

                for (; avxOffset + 32 <= avxLimit; avxOffset += 32)
                {
                    if (HasTransparentBlock32(data, avxOffset))
                        return true;
                }

                for (; avxOffset <= avxLimit; avxOffset += 4)
                {
                    // Byte offset + 3 is the alpha position that the vector masks also keep.
                    if (data[avxOffset + 3] != byte.MaxValue)
                        return true;
                }
            }
        }
        else if (System.Runtime.Intrinsics.X86.Sse2.IsSupported)
        {
            System.ReadOnlySpan<byte> bytes = System.Runtime.InteropServices.MemoryMarshal.AsBytes<ArgbPixel>(pixels);
            sseOffset = 0;
            sseLimit = pixels.Length * 4 - 3;

            fixed (byte* data = &bytes.GetPinnableReference())
            {
                for (; sseOffset + 64 <= sseLimit; sseOffset += 64)
                {
                    if (HasTransparentBlock64(data, sseOffset))
                        return true;
                }

                for (; sseOffset + 32 <= sseLimit; sseOffset += 32)
                {
                    if (HasTransparentBlock32(data, sseOffset))
                        return true;
                }

                for (; sseOffset <= sseLimit; sseOffset += 4)
                {
                    if (data[sseOffset + 3] != byte.MaxValue)
                        return true;
                }
            }
        }
        else
        {
            // Used on hardware without SSE2 or AVX2.
            for (index = 0; index < pixels.Length; index++)
            {
                if (pixels[index].xbi != byte.MaxValue)
                    return true;
            }
        }

        return false;
    }

    private static unsafe bool HasTransparentBlock64(byte* data, int offset)
    {
        // Sixteen pixels go through four loads, masked, shifted and packed down to 16 bytes.
        System.Runtime.Intrinsics.Vector128<byte> first = System.Runtime.Intrinsics.Vector128.AsByte<byte>(System.Runtime.Intrinsics.X86.Sse2.LoadVector128((data + offset)));
        System.Runtime.Intrinsics.Vector128<byte> second = System.Runtime.Intrinsics.Vector128.AsByte<byte>(System.Runtime.Intrinsics.X86.Sse2.LoadVector128((data + offset + 16)));
        System.Runtime.Intrinsics.Vector128<byte> third = System.Runtime.Intrinsics.Vector128.AsByte<byte>(System.Runtime.Intrinsics.X86.Sse2.LoadVector128((data + offset + 32)));
        System.Runtime.Intrinsics.Vector128<byte> fourth = System.Runtime.Intrinsics.Vector128.AsByte<byte>(System.Runtime.Intrinsics.X86.Sse2.LoadVector128((data + offset + 48)));
        System.Runtime.Intrinsics.Vector128<int> maskedFirst = System.Runtime.Intrinsics.Vector128.AsInt32<byte>(System.Runtime.Intrinsics.X86.Sse2.And(first, AlphaMask128));
        System.Runtime.Intrinsics.Vector128<int> maskedSecond = System.Runtime.Intrinsics.Vector128.AsInt32<byte>(System.Runtime.Intrinsics.X86.Sse2.And(second, AlphaMask128));
        System.Runtime.Intrinsics.Vector128<int> maskedThird = System.Runtime.Intrinsics.Vector128.AsInt32<byte>(System.Runtime.Intrinsics.X86.Sse2.And(third, AlphaMask128));
        System.Runtime.Intrinsics.Vector128<int> maskedFourth = System.Runtime.Intrinsics.Vector128.AsInt32<byte>(System.Runtime.Intrinsics.X86.Sse2.And(fourth, AlphaMask128));
        System.Runtime.Intrinsics.Vector128<short> packedLow = System.Runtime.Intrinsics.Vector128.AsInt16<short>(System.Runtime.Intrinsics.X86.Sse2.PackSignedSaturate(System.Runtime.Intrinsics.X86.Sse2.ShiftRightArithmetic(maskedFirst, 24), System.Runtime.Intrinsics.X86.Sse2.ShiftRightArithmetic(maskedSecond, 24)));
        System.Runtime.Intrinsics.Vector128<short> packedHigh = System.Runtime.Intrinsics.Vector128.AsInt16<short>(System.Runtime.Intrinsics.X86.Sse2.PackSignedSaturate(System.Runtime.Intrinsics.X86.Sse2.ShiftRightArithmetic(maskedThird, 24), System.Runtime.Intrinsics.X86.Sse2.ShiftRightArithmetic(maskedFourth, 24)));

        // Sse2.MoveMask sets one bit per byte, so 0xFFFF (ushort.MaxValue) means all 16 alphas
        // were 255.
        if (System.Runtime.Intrinsics.X86.Sse2.MoveMask(System.Runtime.Intrinsics.X86.Sse2.CompareEqual(System.Runtime.Intrinsics.Vector128.AsByte<sbyte>(System.Runtime.Intrinsics.X86.Sse2.PackSignedSaturate(packedLow, packedHigh)), OpaqueMarker128)) != ushort.MaxValue)
            return true;

        return false;
    }

    private static unsafe bool HasTransparentBlock32(byte* data, int offset)
    {
        System.Runtime.Intrinsics.Vector128<byte> first = System.Runtime.Intrinsics.Vector128.AsByte<byte>(System.Runtime.Intrinsics.X86.Sse2.LoadVector128((data + offset)));
        System.Runtime.Intrinsics.Vector128<byte> second = System.Runtime.Intrinsics.Vector128.AsByte<byte>(System.Runtime.Intrinsics.X86.Sse2.LoadVector128((data + offset + 16)));
        System.Runtime.Intrinsics.Vector128<int> maskedFirst = System.Runtime.Intrinsics.Vector128.AsInt32<byte>(System.Runtime.Intrinsics.X86.Sse2.And(first, AlphaMask128));
        System.Runtime.Intrinsics.Vector128<int> maskedSecond = System.Runtime.Intrinsics.Vector128.AsInt32<byte>(System.Runtime.Intrinsics.X86.Sse2.And(second, AlphaMask128));
        // Eight pixels produce eight shorts.
        System.Runtime.Intrinsics.Vector128<short> packed = System.Runtime.Intrinsics.Vector128.AsInt16<short>(System.Runtime.Intrinsics.X86.Sse2.PackSignedSaturate(System.Runtime.Intrinsics.X86.Sse2.ShiftRightArithmetic(maskedFirst, 24), System.Runtime.Intrinsics.X86.Sse2.ShiftRightArithmetic(maskedSecond, 24)));

        // Packing the vector with itself repeats the eight values into 16 bytes, so the all-equal
        // test still covers exactly these eight pixels.
        if (System.Runtime.Intrinsics.X86.Sse2.MoveMask(System.Runtime.Intrinsics.X86.Sse2.CompareEqual(System.Runtime.Intrinsics.Vector128.AsByte<sbyte>(System.Runtime.Intrinsics.X86.Sse2.PackSignedSaturate(packed, packed)), OpaqueMarker128)) != ushort.MaxValue)
            return true;

        return false;
    }

    /// <summary>
    /// Keeps byte 3 of every 4-byte group and zeroes the rest; that byte becomes the top byte of
    /// each 32-bit lane read on little-endian x86.
    /// </summary>
    private static readonly System.Runtime.Intrinsics.Vector256<byte> AlphaMask256 = System.Runtime.Intrinsics.Vector256.Create((byte)0, (byte)0, (byte)0, byte.MaxValue, (byte)0, (byte)0, (byte)0, byte.MaxValue, (byte)0, (byte)0, (byte)0, byte.MaxValue, (byte)0, (byte)0, (byte)0, byte.MaxValue, (byte)0, (byte)0, (byte)0, byte.MaxValue, (byte)0, (byte)0, (byte)0, byte.MaxValue, (byte)0, (byte)0, (byte)0, byte.MaxValue, (byte)0, (byte)0, (byte)0, byte.MaxValue);
    /// <summary>
    /// Every byte is 255, the value a fully opaque pixel has after shifting and packing.
    /// </summary>
    private static readonly System.Runtime.Intrinsics.Vector256<byte> OpaqueMarker256 = System.Runtime.Intrinsics.Vector256.AsByte<byte>(System.Runtime.Intrinsics.Vector256.Create(byte.MaxValue));
    private static readonly System.Runtime.Intrinsics.Vector128<byte> AlphaMask128 = System.Runtime.Intrinsics.Vector128.Create((byte)0, (byte)0, (byte)0, byte.MaxValue, (byte)0, (byte)0, (byte)0, byte.MaxValue, (byte)0, (byte)0, (byte)0, byte.MaxValue, (byte)0, (byte)0, (byte)0, byte.MaxValue);
    private static readonly System.Runtime.Intrinsics.Vector128<byte> OpaqueMarker128 = System.Runtime.Intrinsics.Vector128.AsByte<byte>(System.Runtime.Intrinsics.Vector128.Create(byte.MaxValue));
}
