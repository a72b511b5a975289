/*
 * Decodes packed PixelFormat3 values. The low byte holds bits per pixel, the second byte holds a
 * colour-space kind stored plus one, and the third byte holds flag bits. The accessors shift and
 * mask those bytes. ComputeStride turns a width into a byte count from the bit depth, and
 * FromIndex maps a small integer code to a format through a fixed table.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;

internal static class PixelFormatExtensions
{
    public static int GetBitsPerPixel(this PixelFormat3 format)
    {
        return (int)format & 255;
    }

    public static ColorSpaceKind2 GetPixelKind(this PixelFormat3 format)
    {
        // The stored byte is one above the enum value, so a byte of 1 yields kind 0 and a byte of
        // 0 yields -1.
        return (ColorSpaceKind2)((((int)format >> 8 & 255) - 1));
    }

    public static ColorSpaceKind2 GetColorSpace(this PixelFormat3 format)
    {
        ColorSpaceKind2 result = format.GetPixelKind();
        // Indexed formats report Rgb as their colour space; every other kind passes through
        // unchanged.
        if (result == ColorSpaceKind2.Indexed)
        {
            return ColorSpaceKind2.Rgb;
        }
        return result;
    }

    public static bool IsPalettized(this PixelFormat3 format)
    {
        return (format.GetFlags() & PixelFlags.Palettized) != 0;
    }

    public static bool HasAlpha(this PixelFormat3 format)
    {
        return (format.GetFlags() & PixelFlags.HasAlpha) != 0;
    }

    public static bool Has16BitChannels(this PixelFormat3 format)
    {
        return (format.GetFlags() & PixelFlags.Has16BitChannels) != 0;
    }

    /// <summary>
    /// Rounds the bit count up to whole bytes. Example: 1 bit per pixel at width 10 gives (10 + 7)
    /// / 8 = 2 bytes, and 24 bits at width 3 gives 9.
    /// </summary>
    public static int ComputeStride(int bitsPerPixel, int width)
    {
        return (bitsPerPixel * width + 7) / 8;
    }

    public static int ComputeStride(this PixelFormat3 format, int width)
    {
        return PixelFormatExtensions.ComputeStride(format.GetBitsPerPixel(), width);
    }

    private static PixelFlags GetFlags(this PixelFormat3 format)
    {
        return (PixelFlags)((int)format >> 16 & 255);
    }

    /// <summary>
    /// Valid indices are 0 to 21; anything else throws InvalidOperationException.
    /// </summary>
    public static PixelFormat3 FromIndex(int index)
    {
        if (index < 0 || index >= PixelFormatExtensions.formatsByIndex.Length)
        {
            throw new InvalidOperationException();
        }
        return PixelFormatExtensions.formatsByIndex[index];
    }

    /// <summary>
    /// Several indices share a format; for example, indices 2 to 5 all give Rgb24.
    /// </summary>
    private static readonly PixelFormat3[] formatsByIndex = new PixelFormat3[]
    {
        PixelFormat3.Default,
        PixelFormat3.Rgb48,
        PixelFormat3.Rgb24,
        PixelFormat3.Rgb24,
        PixelFormat3.Rgb24,
        PixelFormat3.Rgb24,
        PixelFormat3.Bgra32,
        PixelFormat3.BlackWhite,
        PixelFormat3.Cmyk32,
        PixelFormat3.Gray16,
        PixelFormat3.Gray2,
        PixelFormat3.Gray16,
        PixelFormat3.Gray4,
        PixelFormat3.Gray8,
        PixelFormat3.Pbgra32,
        PixelFormat3.Prgba64,
        PixelFormat3.Prgba64,
        PixelFormat3.Rgb48,
        PixelFormat3.Rgb24,
        PixelFormat3.Rgb48,
        PixelFormat3.Rgba64,
        PixelFormat3.Rgba64
    };
}
