/*
 * Reads properties packed into a PixelFormat2 value. The low byte is the bits per pixel, the next
 * byte is the color space plus one, and bits 16 to 23 hold the ImageFlags tested for palette,
 * alpha and 16-bit channels. GetFormat maps an index to an entry of a fixed table and throws
 * outside it.
 */
using System.Runtime.CompilerServices;

#region Disable warnings

#pragma warning disable 1591 // Comment for missing XML comment.
#pragma warning disable 8618 // Comment for uninitialized property
#pragma warning disable 8632 // Comment for possible extra annotation

#endregion
internal static class PixelFormatExtensions
{
	#region Fields

	private readonly static PixelFormat2[] formats = new[] {
        PixelFormat2.Default, PixelFormat2.Rgb48, PixelFormat2.Rgb24, PixelFormat2.Rgb24, PixelFormat2.Rgb24, PixelFormat2.Rgb24, PixelFormat2.Bgra32, PixelFormat2.BlackWhite, PixelFormat2.Cmyk32, PixelFormat2.Gray16, PixelFormat2.Gray2, PixelFormat2.Gray16, PixelFormat2.Gray4, PixelFormat2.Gray8, PixelFormat2.Pbgra32, PixelFormat2.Prgba64, 
        PixelFormat2.Prgba64, PixelFormat2.Rgb48, PixelFormat2.Rgb24, PixelFormat2.Rgb48, PixelFormat2.Rgba64, PixelFormat2.Rgba64 };
	#endregion
	#region Methods

	public static int GetBitsPerPixel(this PixelFormat2 pixelFormat) => (int)pixelFormat & 0xFF;
	public static ColorSpaceKind GetRawColorSpace(this PixelFormat2 pixelFormat) => (ColorSpaceKind)((byte)((int)pixelFormat >> 8) - 1);
	/// <summary>
	/// Indexed formats report Rgb here, while GetRawColorSpace keeps Indexed.
	/// </summary>
	public static ColorSpaceKind GetColorSpace(this PixelFormat2 pixelFormat) { ColorSpaceKind channelOrderfinal1 = pixelFormat.GetRawColorSpace(); return (channelOrderfinal1 != ColorSpaceKind.Indexed) ? channelOrderfinal1 : ColorSpaceKind.Rgb; }
	public static bool IsPalettized(this PixelFormat2 pixelFormat) => ((GetFlags(pixelFormat) & ImageFlags.Palettized) != 0);
	public static bool HasAlpha(this PixelFormat2 pixelFormat) => ((GetFlags(pixelFormat) & ImageFlags.HasAlpha) != 0);
	public static bool Has16BitChannels(this PixelFormat2 pixelFormat) => ((GetFlags(pixelFormat) & ImageFlags.Has16BitChannels) != 0);
	/// <summary>
	/// Bytes per row, rounded up to a whole byte. For example, width 10 at 1 bit per pixel gives
	/// (10 + 7) / 8 = 2.
	/// </summary>
	public static int GetStride(int width, int bitsPerPixel) => (width * bitsPerPixel + 7) / 8;
	/// <summary>
	/// Only the product of the two arguments is used, so their order here does not change the
	/// result.
	/// </summary>
	public static int GetStride(this PixelFormat2 pixelFormat, int width) => PixelFormatExtensions.GetStride(GetBitsPerPixel(pixelFormat), width);
	private static ImageFlags GetFlags(this PixelFormat2 pixelFormat) => (ImageFlags)((int)pixelFormat >> 16 & 0xFF);

	public static PixelFormat2 GetFormat(int i)
		=> i < 0 || i >= formats.Length ? throw new System.InvalidOperationException() : formats[i];

	#endregion Methods

}
