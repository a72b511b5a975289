/*
 * Completes a PNG encoder's options before encoding and checks the bit depth against the color
 * type. ResolveHeaderFields fills each unset option from the supplied defaults and falls back to a
 * color type and bit depth picked by pixel type. It then chooses the filter and replaces a depth
 * that is not listed for the color type. Finally it reports whether samples are 16-bit and how
 * many bytes a pixel takes. ResolveBitDepth then raises a palette image's depth so the palette
 * fits, and rounds it to a depth PNG allows.
 */
using System;

internal static class PngHeaderHelpers
{
    public static void ResolveHeaderFields<TPixel>(
        PngEncoderOptions pngOptions,
        ParagraphSettings defaults,
        out bool use16Bit,
        out int bytesPerPixel)
        where TPixel : unmanaged, IPixel<TPixel>
    {
        if (!pngOptions.__n08ef90d2d46d5aa4b5d69e87().HasValue)
            pngOptions.aefo(defaults.GetIndent());

        // The color type comes from defaults, or from the pixel type when defaults give none;
        // Rgb8Pixel, for example, yields Rgb.
        if (!pngOptions.__n0668352818ed24fb2b5fc971().HasValue)
            pngOptions.aefm(defaults.GetSpacing() ?? DefaultColorType<TPixel>());

        // The bit depth falls back the same way, so Gray16Pixel with no default gets Bit16.
        if (!pngOptions.__nc20225cf67178f86d8e8b2d5().HasValue)
            pngOptions.aefl(defaults.GetAlignment() ?? DefaultBitDepth<TPixel>());

        // Palette images get no filter and all others get Paeth. This reads the color type settled
        // just above, so it must stay after that step.
        if (!pngOptions.__n8e8ef5c3d83ac071858c8610().HasValue)
        {
            if (pngOptions.__n0668352818ed24fb2b5fc971() == ColorType.Palette)
                pngOptions.aefn(PngFilterType2.None);
            else
                pngOptions.aefn(PngFilterType2.Paeth);
        }

        var pngBitDepth = (byte)pngOptions.__nc20225cf67178f86d8e8b2d5().Value;
        // A depth not listed for this color type in BitDepthsByColorType is replaced by Bit8.
        if (Array.IndexOf(ImageFormatConstants.BitDepthsByColorType[pngOptions.__n0668352818ed24fb2b5fc971().Value], pngBitDepth) == -1)
            pngOptions.aefl(BitDepth2.Bit8);

        if (!pngOptions.__ne1055053b94af8f216f84312().HasValue)
            pngOptions.aefq(defaults.GetDirection());

        // Both outputs are read after every default and the fallback, so they describe the final
        // options.
        use16Bit = pngOptions.__nc20225cf67178f86d8e8b2d5() == BitDepth2.Bit16;
        bytesPerPixel = BytesPerPixel(pngOptions.__n0668352818ed24fb2b5fc971(), use16Bit);

        if (pngOptions.__nb86eb8077d80f92e5f17c32b())
            pngOptions.aefr(PngExcludeFlags.ExcludeAll);
    }

    public static byte ResolveBitDepth<TPixel>(PngEncoderOptions pngOptions, PaletteProvider<TPixel> palette)
        where TPixel : unmanaged, IPixel<TPixel>
    {
        byte bitDepth;
        if (pngOptions.__n0668352818ed24fb2b5fc971() == ColorType.Palette)
        {
            // The palette length goes through BitMath.mmt and then AbsDifferenceSums.vtp with 1
            // and 8 to give the depth the palette needs. The larger of that depth and the
            // configured one is used.
            var requiredBitDepth = (byte)AbsDifferenceSums.vtp(BitMath.mmt(palette.afnm().Length), 1, 8);
            bitDepth = Math.Max((byte)pngOptions.__nc20225cf67178f86d8e8b2d5().Value, requiredBitDepth);
            // 3 is rounded up to 4, and 5 to 7 up to 8.
            if (bitDepth == 3)
                bitDepth = 4;
            else if (bitDepth >= 5 && bitDepth <= 7)
                bitDepth = 8;
        }
        else
            bitDepth = (byte)pngOptions.__nc20225cf67178f86d8e8b2d5().Value;

        // Unlike ResolveHeaderFields, an unlisted depth here throws NotSupportedException instead
        // of being replaced.
        if (Array.IndexOf(ImageFormatConstants.BitDepthsByColorType[pngOptions.__n0668352818ed24fb2b5fc971().Value], bitDepth) == -1)
            throw new NotSupportedException(ResourceStrings.ResolveString(1898405267));

        return bitDepth;
    }

    /// <summary>
    /// Gives channel count times 1 byte, or times 2 when 16-bit. Palette is always one index byte.
    /// Any other or null type counts as four channels, so RgbWithAlpha at 16 bits gives 8.
    /// </summary>
    static int BytesPerPixel(ColorType? colorType, bool use16Bit)
    {
        return colorType switch
        {
            ColorType.Grayscale => use16Bit ? 2 : 1,
            ColorType.GrayscaleWithAlpha => use16Bit ? 4 : 2,
            ColorType.Palette => 1,
            ColorType.Rgb => use16Bit ? 6 : 3,
            _ => use16Bit ? 8 : 4
        };
    }

    /// <summary>
    /// Unlisted pixel types get RgbWithAlpha.
    /// </summary>
    static ColorType DefaultColorType<TPixel>()
        where TPixel : unmanaged, IPixel<TPixel>
    {
        return typeof(TPixel) switch
        {
            var type when type == typeof(GrayAlphaPixelA) => ColorType.GrayscaleWithAlpha,
            var type when type == typeof(Rgba8Pixel) => ColorType.RgbWithAlpha,
            var type when type == typeof(Rgb8Pixel) => ColorType.Rgb,
            var type when type == typeof(Pixel) => ColorType.RgbWithAlpha,
            var type when type == typeof(PixelColor) => ColorType.Grayscale,
            var type when type == typeof(Gray16Pixel) => ColorType.Grayscale,
            var type when type == typeof(GrayAlphaPixelB) => ColorType.GrayscaleWithAlpha,
            var type when type == typeof(CmykColor) => ColorType.GrayscaleWithAlpha,
            var type when type == typeof(FontSpacing) => ColorType.Rgb,
            var type when type == typeof(ColorData) => ColorType.RgbWithAlpha,
            var type when type == typeof(ColorSwatch) => ColorType.Rgb,
            var type when type == typeof(ColorTint) => ColorType.RgbWithAlpha,
            var type when type == typeof(Rgba64Pixel) => ColorType.RgbWithAlpha,
            _ => ColorType.RgbWithAlpha,
        };
    }

    /// <summary>
    /// Unlisted pixel types get Bit8.
    /// </summary>
    static BitDepth2 DefaultBitDepth<TPixel>()
        where TPixel : unmanaged, IPixel<TPixel>
    {
        return typeof(TPixel) switch
        {
            var type when type == typeof(GrayAlphaPixelA) => BitDepth2.Bit8,
            var type when type == typeof(Rgba8Pixel) => BitDepth2.Bit8,
            var type when type == typeof(Rgb8Pixel) => BitDepth2.Bit8,
            var type when type == typeof(Pixel) => BitDepth2.Bit8,
            var type when type == typeof(PixelColor) => BitDepth2.Bit8,
            var type when type == typeof(Gray16Pixel) => BitDepth2.Bit16,
            var type when type == typeof(GrayAlphaPixelB) => BitDepth2.Bit8,
            var type when type == typeof(CmykColor) => BitDepth2.Bit16,
            var type when type == typeof(FontSpacing) => BitDepth2.Bit8,
            var type when type == typeof(ColorData) => BitDepth2.Bit8,
            var type when type == typeof(ColorSwatch) => BitDepth2.Bit16,
            var type when type == typeof(ColorTint) => BitDepth2.Bit16,
            var type when type == typeof(Rgba64Pixel) => BitDepth2.Bit16,
            _ => BitDepth2.Bit8,
        };
    }
}
