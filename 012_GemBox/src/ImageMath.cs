using System;
using System.Buffers;
using System.Collections.Generic;
using System.Diagnostics;
using System.Numerics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

internal static class ImageMath {
private static readonly PixelFormat2[] Formats = new PixelFormat2[] { PixelFormat2.Default, PixelFormat2.Rgb48, PixelFormat2.Rgb24, PixelFormat2.Rgb24, PixelFormat2.Rgb24, PixelFormat2.Rgb24, PixelFormat2.Bgra32, PixelFormat2.BlackWhite, PixelFormat2.Cmyk32, PixelFormat2.Gray16, PixelFormat2.Gray2, PixelFormat2.Gray16, PixelFormat2.Gray4, PixelFormat2.Gray8, PixelFormat2.Pbgra32, PixelFormat2.Prgba64, PixelFormat2.Prgba64, PixelFormat2.Rgb48, PixelFormat2.Rgb24, PixelFormat2.Rgb48, PixelFormat2.Rgba64, PixelFormat2.Rgba64 };
/// <summary>
/// The format value packs bits per pixel in bits 0–7, colour type plus one in bits 8–15 and flags
/// in bits 16–23.
/// </summary>
public static int GetBitsPerPixel(this PixelFormat2 format) => (int)format & 255;
/// <summary>
/// The colour type is stored offset by one, so a zero byte maps to -1.
/// </summary>
public static ColorSpace GetColorType(this PixelFormat2 format) => (ColorSpace)((((int)format >> 8) & 255) - 1);
public static ColorSpace GetBaseColorType(this PixelFormat2 format) {
ColorSpace colorType = GetColorType(format);
if (colorType == ColorSpace.Indexed) return ColorSpace.Rgb;
return colorType;
}
public static bool IsPalettized(this PixelFormat2 format) => (GetFlags(format) & PixelFormatFlags.Palettized) != 0;
public static bool HasAlpha(this PixelFormat2 format) => (GetFlags(format) & PixelFormatFlags.HasAlpha) != 0;
public static bool Has16BitChannels(this PixelFormat2 format) => (GetFlags(format) & PixelFormatFlags.Has16BitChannels) != 0;
/// <summary>
/// The stride rounds up to whole bytes. At 1 bit per pixel and width 10, it is (10 + 7) / 8 = 2.
/// </summary>
public static int GetStride(int bitsPerPixel, int width) => (bitsPerPixel * width + 7) / 8;
public static int GetStride(this PixelFormat2 format, int width) => GetStride(GetBitsPerPixel(format), width);
private static PixelFormatFlags GetFlags(this PixelFormat2 format) => (PixelFormatFlags)(((int)format >> 16) & 255);
public static PixelFormat2 GetFormat(int index) {
if (index < 0 || index >= Formats.Length) throw new InvalidOperationException();
return Formats[index];
}
}
