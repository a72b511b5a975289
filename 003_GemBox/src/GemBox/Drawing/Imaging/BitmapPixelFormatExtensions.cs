/*
 * Unpacks the fields packed into a BitmapPixelFormat value: bits 0–7 hold bits per pixel, bits
 * 8–15 hold the color space stored one higher than its ColorSpaceType value, and bits 16–23 hold
 * option flags. Stride rounds a row up to whole bytes; for example, 24 bits at width 3 gives (72 +
 * 7) / 8 = 9, and 1 bit at width 10 gives 2.
 */
namespace GemBox.Drawing.Imaging
{
	internal static class BitmapPixelFormatExtensions
	{
		public static int GetBitsPerPixel(this BitmapPixelFormat pixelFormat) => (int)pixelFormat & 0xFF;

		public static ColorSpaceType GetColorSpaceType(this BitmapPixelFormat pixelFormat) => (ColorSpaceType)((((int)pixelFormat >> 8) & 0xFF) - 1);

		public static ColorSpaceType GetUnderlyingColorSpaceType(this BitmapPixelFormat pixelFormat)
		{
			var colorSpaceType = pixelFormat.GetColorSpaceType();

			// Indexed pixels reference palette entries, so this reports them as RGB.
			if (colorSpaceType == ColorSpaceType.Indexed)
				return ColorSpaceType.Rgb;

			return colorSpaceType;
		}

		public static bool IsPalettized(this BitmapPixelFormat pixelFormat) => (pixelFormat.GetOptions() & BitmapPixelFormatOptions.Palettized) != 0;

		public static bool HasAlpha(this BitmapPixelFormat pixelFormat) => (pixelFormat.GetOptions() & BitmapPixelFormatOptions.HasAlpha) != 0;

		public static bool Has16BitChannels(this BitmapPixelFormat pixelFormat) => (pixelFormat.GetOptions() & BitmapPixelFormatOptions.Has16BitChannels) != 0;

		public static int GetStride(int bitsPerPixel, int width) => (bitsPerPixel * width + 7) / 8;

		public static int GetStride(this BitmapPixelFormat pixelFormat, int width) => GetStride(pixelFormat.GetBitsPerPixel(), width);

		private static BitmapPixelFormatOptions GetOptions(this BitmapPixelFormat pixelFormat) => (BitmapPixelFormatOptions)(((int)pixelFormat >> 16) & 0xFF);
	}
}
