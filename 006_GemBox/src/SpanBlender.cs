/*
 * Blends one shadow colour into a run of pixels over the shorter of the two spans, weighting each
 * pixel by its table entry, clamped to 0..1, and by opacity. Pixels whose alpha field bjkz is 255
 * or 0 take integer paths, and any other alpha goes to the colorSpace blend call.
 */
using System;

internal static class SpanBlender {

    public static void BlendSpan (Span<NormalizedVector4SourceC> destination, ReadOnlySpan<Single> table, Single opacity, NormalizedVector4SourceC shadow, Buffer2<NormalizedVector4SourceC> colorSpace) {
        var length = Math.Min (destination.Length, table.Length);

        var shadowR = (Int32)shadow.bjky;
        var shadowG = (Int32)shadow.bjkx;
        var shadowB = (Int32)shadow.bjkw;
        var shadowA = (Int32)shadow.bjkz;

        // 1.0039216 is about 256/255, so a fully opaque shadow at opacity 1 yields a weight of 256
        // rather than 255.
        var maxAlpha = shadowA * 1.0039216f * opacity;

        Int32 g, r, j, k;

        Byte i;
        NormalizedVector4SourceC color;
        Single n;

        for (g = 0; g < length; g++) {

            color = destination[g];
            i = color.bjkz;
            n = table[g];

            if (n < 0f) {
                n = 0;
            } else if (n > 1f) {
                n = 1;
            }

            if (i == Byte.MaxValue) {

                // Example: shadow alpha 255, opacity 1 and entry 0.5 give j = 128 and k = 128, so
                // each channel becomes (shadow*128 + dest*128 + 128) >> 8, the rounded average,
                // while alpha stays 255.
                j = (Int32)(n * maxAlpha + 0.5f);
                if (j < 0) {
                    j = 0;
                } else if (j > 256) {
                    j = 256;
                }

                k = 256 - j;

                color.bjky = (Byte)((shadowR * j + (color.bjky * k) + 128) >> 8);
                color.bjkx = (Byte)((shadowG * j + (color.bjkx * k) + 128) >> 8);
                color.bjkw = (Byte)((shadowB * j + (color.bjkw * k) + 128) >> 8);

                destination[g] = color;
            } else if (i == Byte.MinValue) {
                r = (Int32)(n * shadowA * opacity + 0.5f);
                if (r < 0) {
                    r = 0;
                } else if (r > 255) {
                    r = 255;
                }

                ref NormalizedVector4SourceC destinationElement = ref destination[g];
                // A zero alpha writes default, zeroing every channel, rather than keeping the
                // shadow colour with no coverage.
                destinationElement = r != Byte.MinValue ? new NormalizedVector4SourceC ((Byte)shadowR, (Byte)shadowG, (Byte)shadowB, (Byte)r) : default;
            } else {
                destination[g] = colorSpace.__n04da60e1ac99b98c1aa430de (color, shadow, n * opacity);
            }
        }
    }
    public static void BlendSpan (NormalizedVector4SourceC[] destination, Single[] table, Single opacity, NormalizedVector4SourceC shadow, Buffer2<NormalizedVector4SourceC> colorSpace) {
        SpanBlender.BlendSpan ((Span<NormalizedVector4SourceC>)destination, (ReadOnlySpan<Single>)table, opacity, shadow, colorSpace);
    }
}
