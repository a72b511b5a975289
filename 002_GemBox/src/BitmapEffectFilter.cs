/*
 * Applies a chain of per-pixel color and alpha effects to 32-bit BGRA pixel buffers. The
 * constructor reads each setting of a BitmapEffects object, skips any setting left at its neutral
 * value, and builds an array of IColorEffect instances in a fixed order, with the optional color
 * key always last. ProcessPixels walks the buffer four bytes at a time and maps each channel to
 * [0,1]. It then runs every effect in array order on the same four doubles and writes the results
 * back as bytes. Because each effect sees the output of the ones before it, the build order
 * decides the result.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using GemBox.Drawing.Imaging;

#pragma warning disable 1591 // XML comments
#pragma warning disable 1570, 1587 // XML comments

internal sealed class BitmapEffectFilter : PixelConverter2
{
	/// <summary>
	/// Built once in the constructor and only read afterwards. An empty array still round-trips
	/// every channel, because k/255*255 + 0.5 truncates back to k.
	/// </summary>
	private readonly IColorEffect[] effects;

	public BitmapEffectFilter(BitmapEffects bitmapEffects, int? colorToTransparentColor)
	{
		var effects = new List<IColorEffect>(8);

		// Color replacement is added first, so it compares against the raw pixel values. Both
		// sides are byte/255 doubles, which is why exact == matching can succeed there.
		if (bitmapEffects.ClrReplColor1.GetValueOrDefault() != 0 || bitmapEffects.ClrReplColor2.GetValueOrDefault() != 0)
			effects.Add(new ColorReplaceEffect(bitmapEffects.ClrReplColor1.GetValueOrDefault(),
				bitmapEffects.ClrReplColor2.GetValueOrDefault()));

		if (bitmapEffects.ClrChangeBrightness.GetValueOrDefault() != 0 || bitmapEffects.ClrChangeContrast.GetValueOrDefault() != 0)
			effects.Add(new BrightnessContrastEffect(bitmapEffects.ClrChangeBrightness.GetValueOrDefault(),
				bitmapEffects.ClrChangeContrast.GetValueOrDefault()));

		if (bitmapEffects.HslHue.GetValueOrDefault() != 0 || bitmapEffects.HslSaturation.GetValueOrDefault() != 0 || bitmapEffects.HslLuminance.GetValueOrDefault() != 0)
			effects.Add(new HslEffect(bitmapEffects.HslHue.GetValueOrDefault(),
				bitmapEffects.HslSaturation.GetValueOrDefault(), bitmapEffects.HslLuminance.GetValueOrDefault()));

		if (bitmapEffects.TintHue.GetValueOrDefault() != 0 || bitmapEffects.TintSaturation.GetValueOrDefault() != 0)
			effects.Add(new TintEffect(bitmapEffects.TintHue.GetValueOrDefault(),
				bitmapEffects.TintSaturation.GetValueOrDefault()));

		if (bitmapEffects.LumContrast.GetValueOrDefault() != 0 || bitmapEffects.LumBrightness.GetValueOrDefault() != 0)
			effects.Add(new LuminanceContrastEffect(bitmapEffects.LumBrightness.GetValueOrDefault(),
				bitmapEffects.LumContrast.GetValueOrDefault()));

		if (bitmapEffects.Grayscl == true)
			effects.Add(GrayscaleEffect.Instance);

		if (bitmapEffects.DuotoneColor1.GetValueOrDefault() != 0 || bitmapEffects.DuotoneColor2.GetValueOrDefault() != 0)
			effects.Add(new DuotoneEffect(bitmapEffects.DuotoneColor1.GetValueOrDefault(),
				bitmapEffects.DuotoneColor2.GetValueOrDefault()));

		// BiLevelThreshold treats 128 rather than 0 as neutral, so an unset or 128 threshold adds
		// no effect. AlphaMod, AlphaRepl and AlphaModFix likewise treat 1 as neutral.
		if (bitmapEffects.BiLevelThreshold.GetValueOrDefault(128) != 128)
			effects.Add(new BiLevelEffect(bitmapEffects.BiLevelThreshold.GetValueOrDefault(128)));

		if (bitmapEffects.FillOverlayColor.GetValueOrDefault() != 0)
			effects.Add(new FillOverlayEffect(bitmapEffects.FillOverlayColor.GetValueOrDefault()));

		if (bitmapEffects.AlphaMod.GetValueOrDefault(1) != 1)
			effects.Add(new AlphaModEffect(bitmapEffects.AlphaMod.GetValueOrDefault(1)));

		if (bitmapEffects.AlphaRepl.GetValueOrDefault(1) != 1)
			effects.Add(new AlphaReplaceEffect(bitmapEffects.AlphaRepl.GetValueOrDefault(1)));

		if (bitmapEffects.AlphaCeiling == true)
			effects.Add(AlphaCeilingEffect.Instance);

		if (bitmapEffects.AlphaFloor == true)
			effects.Add(AlphaFloorEffect.Instance);

		if (bitmapEffects.AlphaInv == true)
			effects.Add(AlphaInvertEffect.Instance);

		if (bitmapEffects.AlphaBiLevelThreshold.GetValueOrDefault() != 0)
			effects.Add(new AlphaBiLevelEffect(bitmapEffects.AlphaBiLevelThreshold!.Value));

		if (bitmapEffects.AlphaModFix.GetValueOrDefault(1) != 1)
			effects.Add(new AlphaModFixEffect(bitmapEffects.AlphaModFix.GetValueOrDefault(1)));

		// Added after every other effect, so the key is compared with the color left by all
		// earlier effects, not with the source pixel.
		if (colorToTransparentColor != null)
			effects.Add(new ColorKeyEffect(colorToTransparentColor!.Value));

		this.effects = effects.ToArray();
	}

	/// <summary>
	/// Bgra32 matches the byte order ProcessPixels reads: blue at offset, then green, red and
	/// alpha.
	/// </summary>
	public override PixelFormat3 GetPixelFormat() => PixelFormat3.Bgra32;

	protected override int GetBitsPerPixel() => 32;

	/// <summary>
	/// Treats the buffer as width*height contiguous 4-byte pixels starting at offset, with no row
	/// padding. The buffer must hold at least offset + 4*width*height bytes, or indexing throws.
	/// </summary>
	public override void ProcessPixels(byte[] pixels, int offset, int width, int height)
	{
		int i, effectCount = effects.Length;

		// 4 bytes per pixel.
		for (i = 0; i < width * height; i++)
		{
			// Map in range [0,1].
			double b = (double)pixels[offset] / 255;
			double g = (double)pixels[offset + 1] / 255;
			double r = (double)pixels[offset + 2] / 255;
			double a = (double)pixels[offset + 3] / 255;

			// Apply all effects.
			for (int e = 0; e < effectCount; e++)
				effects[e].Apply(ref b, ref g, ref r, ref a);

			// Remap to range [0,255].
			pixels[offset] = (byte)ColorComponentRange.aofn.aofr((int)(b * 255d + 0.5d));
			// Effects may push values outside [0,1]. Each channel is scaled back, rounded half up
			// by adding 0.5 before the int cast, and passed through ColorComponentRange.aofn.aofr
			// before the byte cast.
			pixels[offset + 1] = (byte)ColorComponentRange.aofn.aofr((int)(g * 255d + 0.5d));
			pixels[offset + 2] = (byte)ColorComponentRange.aofn.aofr((int)(r * 255d + 0.5d));
			pixels[offset + 3] = (byte)ColorComponentRange.aofn.aofr((int)(a * 255d + 0.5d));

			offset += 4;
		}
	}

	/// <summary>
	/// Multiplies alpha by a fixed factor; a factor of 0.5 turns alpha 0.8 into 0.4.
	/// </summary>
	private sealed class AlphaModEffect : IColorEffect
	{
		private readonly double alpha;

		public AlphaModEffect(double alpha)
		{
			this.alpha = alpha;
		}

		public void Apply(ref double b, ref double g, ref double r, ref double a)
		{
			a *= alpha;
		}
	}

	/// <summary>
	/// Sets alpha to the fixed value, whatever it was before.
	/// </summary>
	private sealed class AlphaReplaceEffect : IColorEffect
	{
		private readonly double alpha;

		public AlphaReplaceEffect(double alpha)
		{
			this.alpha = alpha;
		}

		public void Apply(ref double b, ref double g, ref double r, ref double a)
		{
			a = alpha;
		}
	}

	private sealed class BrightnessContrastEffect : IColorEffect
	{
		private readonly double colorBrightness;
		private readonly double colorContrast;

		public BrightnessContrastEffect(int colorBrightness, int colorContrast)
		{
			// Both inputs are in units of 1/100000: brightness 20000 becomes an offset of 0.2, and
			// contrast 50000 becomes a slope of 1 + 0.5 = 1.5.
			this.colorBrightness = colorBrightness / 100_000d;
			this.colorContrast = 1 + (colorContrast / 100_000d);
		}

		public void Apply(ref double b, ref double g, ref double r, ref double a)
		{
			// Scales each color channel about mid-gray 0.5, then shifts it. With the numbers
			// above, r = 0.6 gives (0.1 * 1.5) + 0.5 + 0.2 = 0.85. Alpha is left as is.
			r = ((r - 0.5d) * colorContrast) + 0.5d + colorBrightness;
			g = ((g - 0.5d) * colorContrast) + 0.5d + colorBrightness;
			b = ((b - 0.5d) * colorContrast) + 0.5d + colorBrightness;
		}
	}

	private sealed class ColorReplaceEffect : IColorEffect
	{
		private readonly double replColorA;
		private readonly double replColorB;
		private readonly double replColorG;
		private readonly double replColorR;
		private readonly double replNewColorA;
		private readonly double replNewColorB;
		private readonly double replNewColorG;
		private readonly double replNewColorR;

		public ColorReplaceEffect(int color1, int color2)
		{
			// Colors are packed with blue in the low byte, then green, red and alpha in the top
			// byte. Masking with 255 after the shift keeps each byte right even for negative ints;
			// for example, 0x80FF0000 unpacks to a = 128/255, r = 1 and g = b = 0.
			replColorB = (color1 & 255) / 255d;
			replColorG = ((color1 >> 8) & 255) / 255d;
			replColorR = ((color1 >> 16) & 255) / 255d;
			replColorA = ((color1 >> 24) & 255) / 255d;

			replNewColorB = (color2 & 255) / 255d;
			replNewColorG = ((color2 >> 8) & 255) / 255d;
			replNewColorR = ((color2 >> 16) & 255) / 255d;
			replNewColorA = ((color2 >> 24) & 255) / 255d;
		}

		public void Apply(ref double b, ref double g, ref double r, ref double a)
		{
			// Replaces the color only on an exact match of all four channels, alpha included.
			if (r == replColorR && g == replColorG && b == replColorB && a == replColorA)
			{
				r = replNewColorR;
				g = replNewColorG;
				b = replNewColorB;
				a = replNewColorA;
			}
		}
	}

	private sealed class FillOverlayEffect : IColorEffect
	{
		private readonly double replColorA;
		private readonly double replColorB;
		private readonly double replColorG;
		private readonly double replColorR;
		private readonly double replColorAlpha;
		private readonly double oneMinusReplColorAlpha;

		public FillOverlayEffect(int overlayColor)
		{
			replColorB = (overlayColor & 255) / 255d;
			replColorG = ((overlayColor >> 8) & 255) / 255d;
			replColorR = ((overlayColor >> 16) & 255) / 255d;
			replColorA = ((overlayColor >> 24) & 255) / 255d;
			replColorAlpha = replColorA;
			oneMinusReplColorAlpha = 1 - replColorAlpha;
		}

		public void Apply(ref double b, ref double g, ref double r, ref double a)
		{
			// Blends linearly toward the overlay color, weighted by the overlay's own alpha, and
			// blends alpha the same way. Overlay alpha 0.25 gives r = 0.75*r + 0.25*overlayR,
			// while overlay alpha 0 leaves the pixel unchanged.
			r = (r * oneMinusReplColorAlpha) + (replColorR * replColorAlpha);
			g = (g * oneMinusReplColorAlpha) + (replColorG * replColorAlpha);
			b = (b * oneMinusReplColorAlpha) + (replColorB * replColorAlpha);
			a = (a * oneMinusReplColorAlpha) + (replColorA * replColorAlpha);
		}
	}

	private sealed class HslEffect : IColorEffect
	{
		private readonly double hue;
		private readonly double lumMulitplier;
		private readonly double sat;

		public HslEffect(int hue, int sat, int lum)
		{
			// Hue turns into degrees by dividing by 60000, so 5400000 is 90 degrees. Saturation
			// becomes a multiplier (-50000 gives 0.5), and luminance becomes an additive offset
			// (10000 gives +0.1).
			this.hue = hue / 60_000d;
			this.sat = 1 + (sat / 100_000d);
			lumMulitplier = lum / 100_000d;
		}

		public void Apply(ref double b, ref double g, ref double r, ref double a)
		{
			RgbToHsl(r, g, b,
				out double hue, out double sat, out double lum);

			// Apply effect.
			hue += this.hue;
			// A single wrap brings the sum back into [0,360) only when the sum lies between -360
			// and 720.
			if (hue < 0)
				hue += 360;

			if (hue >= 360)
				hue -= 360;

			// Saturation and luminance are clamped to [0,1] so that HslToRgb receives in-range
			// values.
			sat = Math.Max(0, Math.Min(1, sat * this.sat));

			lum = Math.Max(0, Math.Min(1, lum + lumMulitplier));

			HslToRgb(hue, sat, lum,
				out r, out g, out b);
		}

		/// <summary>
		/// Zero saturation gives pure gray at the luminance. Otherwise temp2 is the upper and temp1
		/// the lower channel level, and each channel samples the hue ramp 120 degrees apart. For
		/// lum 0.5, sat 1 and hue 30, temp2 is 1 and temp1 is 0, so r = 1 (at 150), g = 0.5 (at 30)
		/// and b = 0 (-90 wraps to 270).
		/// </summary>
		private static void HslToRgb(double hue, double sat, double lum, out double r, out double g, out double b)
		{
			if (sat == 0)
			{
				r = g = b = lum;
				return;
			}

			double temp2 = lum < 0.5 ? lum * (1 + sat) : lum + sat - (lum * sat);
			double temp1 = (2 * lum) - temp2;
			r = hueToRgb(temp1, temp2, hue + 120);
			g = hueToRgb(temp1, temp2, hue);
			b = hueToRgb(temp1, temp2, hue - 120);
		}

		/// <summary>
		/// A piecewise ramp over the hue circle: it rises from temp1 to temp2 over 0–60, stays at
		/// temp2 up to 180, falls back over 180–240, and stays at temp1 from 240 on.
		/// </summary>
		private static double hueToRgb(double temp1, double temp2, double hue)
		{
			if (hue < 0)
				hue += 360;

			if (hue >= 360)
				hue -= 360;

			if (hue < 60)
				return temp1 + ((temp2 - temp1) * hue / 60d);

			if (hue < 180)
				return temp2;

			if (hue < 240)
				return temp1 + ((temp2 - temp1) * (240 - hue) / 60d);

			return temp1;
		}

		/// <summary>
		/// For inputs in [0,1], returns hue in degrees in [0,360) and saturation and luminance in
		/// [0,1]. For r = 1, g = 0.5, b = 0: cmax 1, cmin 0, lum 0.5, sat 1, and hue (0.5/1)/6*360
		/// = 30, which is the reverse of the HslToRgb example.
		/// </summary>
		private static void RgbToHsl(double r, double g, double b, out double hue, out double sat, out double lum)
		{
			double cmax = Math.Max(r, Math.Max(g, b)),
				cmin = Math.Min(r, Math.Min(g, b)),
				delta = cmax - cmin;
			lum = (cmax + cmin) / 2;
			// Gray has no hue; returning here also avoids dividing by a zero delta.
			if (delta == 0)
			{
				hue = 0;
				sat = 0;
				return;
			}

			sat = lum > 0.5 ? delta / (2 - cmax - cmin) : delta / (cmax + cmin);
			// Adding 6 when g < b keeps the red-sector hue non-negative before it is scaled to
			// degrees.
			if (cmax == r)
				hue = ((g - b) / delta) + (g < b ? 6 : 0);
			else if (cmax == g)
				hue = ((b - r) / delta) + 2;
			else
				hue = ((r - g) / delta) + 4;

			hue /= 6;
			hue *= 360;
		}
	}

	private sealed class GrayscaleEffect : IColorEffect
	{
		public static readonly GrayscaleEffect Instance = new GrayscaleEffect();

		private GrayscaleEffect()
		{
		}

		public void Apply(ref double b, ref double g, ref double r, ref double a)
		{
			// Uses the Rec. 601 luma weights, which sum to 1, so white stays white; alpha is kept.
			double gray = (r * 0.299) + (g * 0.587) + (b * 0.114);
			r = gray;
			g = gray;
			b = gray;
		}
	}

	private sealed class LuminanceContrastEffect : IColorEffect
	{
		private readonly double contrast0;
		private readonly double contrast1;

		public LuminanceContrastEffect(double brightness, double contrast)
		{
			double tmp = contrast + 1d;
			// Contrast below 0 gives a slope of 1 + contrast, which is under 1. Contrast of 0 or
			// above gives a slope of 1 / (1 - contrast), so 0.5 doubles the slope. Half the
			// brightness is added before scaling about 0.5 and half after.
			contrast0 = tmp < 1 ? tmp : 1 / (2 - tmp);
			contrast1 = brightness / 2d;
		}

		public void Apply(ref double b, ref double g, ref double r, ref double a)
		{
			r = (contrast0 * ((r + contrast1) - 0.5d)) + 0.5d + contrast1;
			g = (contrast0 * ((g + contrast1) - 0.5d)) + 0.5d + contrast1;
			b = (contrast0 * ((b + contrast1) - 0.5d)) + 0.5d + contrast1;
		}
	}

	private sealed class BiLevelEffect : IColorEffect
	{
		private readonly double useForWhiteThreshold;

		public BiLevelEffect(byte threshold)
		{
			useForWhiteThreshold = threshold / 255d;
		}

		public void Apply(ref double b, ref double g, ref double r, ref double a)
		{
			double gray = (r * 0.299) + (g * 0.587) + (b * 0.114);
			// The threshold byte 128 becomes 128/255. A pixel turns white only when its luma is
			// strictly above the threshold, otherwise black; alpha is kept.
			r = g = b = gray > useForWhiteThreshold ? 1 : 0;
		}
	}

	private sealed class AlphaBiLevelEffect : IColorEffect
	{
		private readonly double useForTransparentThreshold;

		public AlphaBiLevelEffect(byte threshold)
		{
			useForTransparentThreshold = threshold / 255d;
		}

		public void Apply(ref double b, ref double g, ref double r, ref double a)
		{
			// Alpha strictly above the threshold becomes fully opaque; anything else becomes fully
			// transparent.
			a = a > useForTransparentThreshold ? 1 : 0;
		}
	}

	private sealed class AlphaCeilingEffect : IColorEffect
	{
		public static readonly AlphaCeilingEffect Instance = new AlphaCeilingEffect();

		private AlphaCeilingEffect()
		{
		}

		public void Apply(ref double b, ref double g, ref double r, ref double a)
		{
			// Any alpha above 0 becomes fully opaque.
			if (a > 0)
				a = 1;
		}
	}

	private sealed class AlphaFloorEffect : IColorEffect
	{
		public static readonly AlphaFloorEffect Instance = new AlphaFloorEffect();

		private AlphaFloorEffect()
		{
		}

		public void Apply(ref double b, ref double g, ref double r, ref double a)
		{
			// Anything not fully opaque becomes fully transparent.
			if (a < 1)
				a = 0;
		}
	}

	private sealed class AlphaInvertEffect : IColorEffect
	{
		public static readonly AlphaInvertEffect Instance = new AlphaInvertEffect();

		private AlphaInvertEffect()
		{
		}

		public void Apply(ref double b, ref double g, ref double r, ref double a)
		{
			a = 1 - a;
		}
	}

	private sealed class AlphaModFixEffect : IColorEffect
	{
		private readonly double multiplier;

		public AlphaModFixEffect(double amount)
		{
			multiplier = amount;
		}

		public void Apply(ref double b, ref double g, ref double r, ref double a)
		{
			a *= multiplier;
		}
	}

	/// <summary>
	/// Makes the same HSL round trip as HslEffect but only shifts hue and scales saturation,
	/// leaving luminance alone. Hue is a fraction of a turn (0.25 becomes 90 degrees), and
	/// saturation becomes 1 + sat, so -1 turns every pixel gray.
	/// </summary>
	private sealed class TintEffect : IColorEffect
	{
		private readonly double hue;
		private readonly double sat;

		public TintEffect(double hue, double sat)
		{
			this.hue = hue * 360;
			this.sat = 1 + sat;
		}

		public void Apply(ref double b, ref double g, ref double r, ref double a)
		{
			RgbToHsl(r, g, b,
				out double hue, out double sat, out double lum);

			// Apply effect.
			hue += this.hue;
			if (hue < 0)
				hue += 360;

			if (hue >= 360)
				hue -= 360;

			sat = Math.Max(0, Math.Min(1, sat * this.sat));

			HslToRgb(hue, sat, lum,
				out r, out g, out b);
		}

		private static void HslToRgb(double hue, double sat, double lum, out double r, out double g, out double b)
		{
			if (sat == 0)
			{
				r = g = b = lum;
				return;
			}

			double temp2 = lum < 0.5 ? lum * (1 + sat) : lum + sat - (lum * sat);
			double temp1 = (2 * lum) - temp2;
			r = hueToRgb(temp1, temp2, hue + 120);
			g = hueToRgb(temp1, temp2, hue);
			b = hueToRgb(temp1, temp2, hue - 120);
		}

		private static double hueToRgb(double temp1, double temp2, double hue)
		{
			if (hue < 0)
				hue += 360;

			if (hue >= 360)
				hue -= 360;

			if (hue < 60)
				return temp1 + ((temp2 - temp1) * hue / 60d);

			if (hue < 180)
				return temp2;

			if (hue < 240)
				return temp1 + ((temp2 - temp1) * (240 - hue) / 60d);

			return temp1;
		}

		private static void RgbToHsl(double r, double g, double b, out double hue, out double sat, out double lum)
		{
			double cmax = Math.Max(r, Math.Max(g, b)),
				cmin = Math.Min(r, Math.Min(g, b)),
				delta = cmax - cmin;
			lum = (cmax + cmin) / 2;
			if (delta == 0)
			{
				hue = 0;
				sat = 0;
				return;
			}

			sat = lum > 0.5 ? delta / (2 - cmax - cmin) : delta / (cmax + cmin);
			if (cmax == r)
				hue = ((g - b) / delta) + (g < b ? 6 : 0);
			else if (cmax == g)
				hue = ((b - r) / delta) + 2;
			else
				hue = ((r - g) / delta) + 4;

			hue /= 6;
			hue *= 360;
		}
	}

	private sealed class ColorKeyEffect : IColorEffect
	{
		private readonly double colorTransparentRed;
		private readonly double colorTransparentGreen;
		private readonly double colorTransparentBlue;
		private readonly double colorTransparentAlpha;

		public ColorKeyEffect(int color)
		{
			colorTransparentBlue = (color & 255) / 255d;
			colorTransparentGreen = ((color >> 8) & 255) / 255d;
			colorTransparentRed = ((color >> 16) & 255) / 255d;
			colorTransparentAlpha = ((color >> 24) & 255) / 255d;
		}

		public void Apply(ref double b, ref double g, ref double r, ref double a)
		{
			// Uses exact double comparison, so it matches only when earlier effects left the
			// channels exactly at the key's byte/255 values. A match clears alpha and keeps the
			// color.
			if (r == colorTransparentRed && g == colorTransparentGreen && b == colorTransparentBlue &&
				a == colorTransparentAlpha)
				a = 0;
		}
	}

	private sealed class DuotoneEffect : IColorEffect
	{
		private readonly double colorAlpha;
		private readonly double colorBlue;
		private readonly double colorGreen;
		private readonly double colorRed;
		private readonly double secondaryColorAlpha;
		private readonly double secondaryColorBlue;
		private readonly double secondaryColorGreen;
		private readonly double secondaryColorRed;

		public DuotoneEffect(int color1, int color2)
		{
			colorBlue = (color1 & 255) / 255d;
			colorGreen = ((color1 >> 8) & 255) / 255d;
			colorRed = ((color1 >> 16) & 255) / 255d;
			colorAlpha = ((color1 >> 24) & 255) / 255d;

			secondaryColorBlue = (color2 & 255) / 255d;
			secondaryColorGreen = ((color2 >> 8) & 255) / 255d;
			secondaryColorRed = ((color2 >> 16) & 255) / 255d;
			secondaryColorAlpha = ((color2 >> 24) & 255) / 255d;
		}

		public void Apply(ref double b, ref double g, ref double r, ref double a)
		{
			// Maps luma onto a gradient between the two colors: luma 0 gives color1, luma 1 gives
			// color2, and luma 0.25 gives 0.75*color1 + 0.25*color2 for every channel, alpha
			// included.
			double gray = (r * 0.299) + (g * 0.587) + (b * 0.114);
			double grayInv = 1 - gray;

			r = (colorRed * grayInv) + (secondaryColorRed * gray);
			g = (colorGreen * grayInv) + (secondaryColorGreen * gray);
			b = (colorBlue * grayInv) + (secondaryColorBlue * gray);
			a = (colorAlpha * grayInv) + (secondaryColorAlpha * gray);
		}
	}

	/// <summary>
	/// Each effect edits the four channels in place; they enter the first effect as doubles in
	/// [0,1].
	/// </summary>
	private interface IColorEffect
	{
		void Apply(ref double b, ref double g, ref double r, ref double a);
	}
}
