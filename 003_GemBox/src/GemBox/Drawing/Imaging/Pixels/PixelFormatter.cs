// PixelFormatter, which no file declares, in the shape its callers use (the ToString of the pixel structs in
// src/GemBox/Drawing/Imaging/Pixels): ToBinString(value, bits) gives the value's binary digits, padded with zeros to bits.
using System;

namespace GemBox.Drawing.Imaging.Pixels
{
	internal static class PixelFormatter
	{
		public static string ToBinString(int value, int bits) => Convert.ToString(value, 2).PadLeft(bits, '0');
	}
}
