/*
 * Decodes PixelFormat2 values, which pack bits per pixel into the low byte, colour model plus one
 * into the second byte, and flags into the third. Also maps a table index to a format. Row sizes
 * round the bit count up to whole bytes.
 */
using System;

internal static class PixelFormatExtensions
{

    /// <summary>
    /// Index-to-format table for indices 0 to 21; several indices map to the same format.
    /// </summary>
    private static readonly PixelFormat2[] formatsByIndex = new PixelFormat2[22]
    {
        /* 0 */      PixelFormat2.Default, PixelFormat2.Rgb48, PixelFormat2.Rgb24, PixelFormat2.Rgb24, PixelFormat2.Rgb24, PixelFormat2.Rgb24, PixelFormat2.Bgra32, PixelFormat2.BlackWhite,
        /* 8 */      PixelFormat2.Cmyk32, PixelFormat2.Gray16, PixelFormat2.Gray2, PixelFormat2.Gray16, PixelFormat2.Gray4, PixelFormat2.Gray8, PixelFormat2.Pbgra32, PixelFormat2.Prgba64,
        /* 16 */     PixelFormat2.Prgba64, PixelFormat2.Rgb48, PixelFormat2.Rgb24, PixelFormat2.Rgb48, PixelFormat2.Rgba64, PixelFormat2.Rgba64
    };

    public static int GetBitsPerPixel(this PixelFormat2 format)
    {
        // Low byte only. Example: a value whose low byte is 24 reports 24 bits per pixel.
        return (int)format & 255;
    }

    public static ColorModel GetColorSpace(this PixelFormat2 format)
    {
        // Subtracts one, so a second byte of 0 becomes (ColorModel)(-1).
        return (ColorModel)(((int)format >> 8 & 255) - 1);
    }

    public static ColorModel GetNormalizedColorSpace(this PixelFormat2 format)
    {
        ColorModel colorSpace = format.GetColorSpace();
        // Indexed is reported as Rgb; every other model is returned unchanged.
        if (colorSpace == ColorModel.Indexed)
        {
            return ColorModel.Rgb;
        }

        return colorSpace;
    }

    public static bool HasPalette(this PixelFormat2 format)
    {
        return (format.GetFlags() & PixelFormatFlags.Palettized) != 0;
    }

    public static bool HasAlpha(this PixelFormat2 format)
    {
        return (format.GetFlags() & PixelFormatFlags.HasAlpha) != 0;
    }

    public static bool Has16BitChannels(this PixelFormat2 format)
    {
        return (format.GetFlags() & PixelFormatFlags.Has16BitChannels) != 0;
    }

    public static int ComputeRowBytes(int bitsPerPixel, int width)
    {
        // Rounds up to whole bytes. Example: 1 bit and width 10 gives (10+7)/8 = 2 bytes; 24 bits
        // and width 3 gives 79/8 = 9.
        return (bitsPerPixel * width + 7) / 8;
    }

    public static int GetRowBytes(this PixelFormat2 format, int width)
    {
        return PixelFormatExtensions.ComputeRowBytes(format.GetBitsPerPixel(), width);
    }

    private static PixelFormatFlags GetFlags(this PixelFormat2 format)
    {
        return (PixelFormatFlags)((int)format >> 16 & 255);
    }

    public static PixelFormat2 FromIndex(int index)
    {
        // Any index outside 0 to 21 throws InvalidOperationException before the array is touched.
        if (index < 0 || index >= formatsByIndex.Length)
        {
            throw new InvalidOperationException();
        }

        return formatsByIndex[index];
    }

}
