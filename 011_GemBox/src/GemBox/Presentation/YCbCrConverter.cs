/*
 * Converts colours between YCbCr, with components on a 0–255 scale and chroma centred on 128, and
 * RGB on a 0–1 scale. It uses the full-range BT.601 coefficients, scaling by 255 in each
 * direction. For example, Y 128 with Cb and Cr at 128 gives r = g = b = 128, or about 0.502.
 */
using System;
using System.Numerics;
using System.Runtime.CompilerServices;

namespace GemBox.Presentation
{
	internal sealed class YCbCrConverter
	{
		private static readonly Vector3 multiplier = new Vector3(255);

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public RgbColor YCbCrToRgb(in YCbCrColor color)
		{
			float y = color.Y;
			float cb = color.Cb - 128;
			float cr = color.Cr - 128;

			// Rounding happens on the 0–255 scale before dividing by 255, so RGB results are
			// multiples of 1/255.
			float r = MathF.Round(y + 1.402f * cr, MidpointRounding.AwayFromZero);
			float g = MathF.Round(y - 0.344136f * cb - 0.714136f * cr, MidpointRounding.AwayFromZero);
			float b = MathF.Round(y + 1.772f * cb, MidpointRounding.AwayFromZero);

			return new RgbColor(new Vector3(r, g, b) / multiplier);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public YCbCrColor RgbToYCbCr(in RgbColor color)
		{
			Vector3 c = color.ToVector3() * multiplier;
			float r = c.X;
			float g = c.Y;
			float b = c.Z;

			float y = 0.299f * r + 0.587f * g + 0.114f * b;
			float cb = 128 + (-0.168736f * r - 0.331264f * g + 0.5f * b);
			float cr = 128 + (0.5f * r - 0.418688f * g - 0.081312f * b);

			return new YCbCrColor(y, cb, cr);
		}
	}
}
