/*
 * Applies a chain of per-pixel color and alpha effects, in place, to a buffer of 32-bit pixels
 * stored as blue, green, red, alpha bytes. The constructor turns each effect setting that differs
 * from its neutral value into an IPixelEffect object and stores them in an array whose order is
 * the order they are applied. ProcessPixels converts each pixel's bytes to doubles in 0..1 and
 * passes them by reference through every effect in turn. It then rounds the results back to bytes.
 * The effects only read their own readonly fields, so the filter does not change between calls and
 * can process many buffers.
 */
using System;
using System.Collections.Generic;

internal sealed class BitmapEffectFilter : Adjustment
{
	/// <summary>
	/// Built once in the constructor; the array order fixes the order of application, so for
	/// example ColorReplace always sees the unmodified pixel and ColorKeyTransparency sees the
	/// pixel after every other effect.
	/// </summary>
	private readonly BitmapEffectFilter.IPixelEffect[] effects;

	public BitmapEffectFilter(GemBox.Drawing.Imaging.BitmapEffects effects, int? transparentColor)
	{
		// Every check below treats a missing setting as its neutral value (0, false, 128 for the
		// bi-level threshold, 1.0 for the alpha factors), so unset options add no effect and cost
		// nothing per pixel.
		List<BitmapEffectFilter.IPixelEffect> list = new List<BitmapEffectFilter.IPixelEffect>(8);
		if ((effects.ClrReplColor1.GetValueOrDefault() != 0 || effects.ClrReplColor2.GetValueOrDefault() != 0))
		{
			list.Add(new BitmapEffectFilter.ColorReplace(effects.ClrReplColor1.GetValueOrDefault(), effects.ClrReplColor2.GetValueOrDefault()));
		}
		if ((effects.ClrChangeBrightness.GetValueOrDefault() != 0 || effects.ClrChangeContrast.GetValueOrDefault() != 0))
		{
			list.Add(new BitmapEffectFilter.BrightnessContrast(effects.ClrChangeBrightness.GetValueOrDefault(), effects.ClrChangeContrast.GetValueOrDefault()));
		}
		if ((effects.HslHue.GetValueOrDefault() != 0 || (effects.HslSaturation.GetValueOrDefault() != 0 || effects.HslLuminance.GetValueOrDefault() != 0)))
		{
			list.Add(new BitmapEffectFilter.HslAdjust(effects.HslHue.GetValueOrDefault(), effects.HslSaturation.GetValueOrDefault(), effects.HslLuminance.GetValueOrDefault()));
		}
		if ((effects.TintHue.GetValueOrDefault() != 0.0 || effects.TintSaturation.GetValueOrDefault() != 0.0))
		{
			list.Add(new BitmapEffectFilter.TintHue((double)effects.TintHue.GetValueOrDefault(), (double)effects.TintSaturation.GetValueOrDefault()));
		}
		if ((effects.LumContrast.GetValueOrDefault() != 0.0 || effects.LumBrightness.GetValueOrDefault() != 0.0))
		{
			list.Add(new BitmapEffectFilter.LuminanceContrast((double)effects.LumBrightness.GetValueOrDefault(), (double)effects.LumContrast.GetValueOrDefault()));
		}
		if (effects.Grayscl.GetValueOrDefault())
		{
			list.Add(BitmapEffectFilter.Grayscale.Instance);
		}
		if ((effects.DuotoneColor1.GetValueOrDefault() != 0 || effects.DuotoneColor2.GetValueOrDefault() != 0))
		{
			list.Add(new BitmapEffectFilter.Duotone(effects.DuotoneColor1.GetValueOrDefault(), effects.DuotoneColor2.GetValueOrDefault()));
		}
		// 128 is the neutral threshold here, so a stored value of exactly 128 adds no effect.
		if (effects.BiLevelThreshold.GetValueOrDefault(128) != 128)
		{
			list.Add(new BitmapEffectFilter.BiLevelThreshold(effects.BiLevelThreshold.GetValueOrDefault(128)));
		}
		if (effects.FillOverlayColor.GetValueOrDefault() != 0)
		{
			list.Add(new BitmapEffectFilter.FillOverlay(effects.FillOverlayColor.GetValueOrDefault()));
		}
		if (effects.AlphaMod.GetValueOrDefault(1.0) != 1.0)
		{
			list.Add(new BitmapEffectFilter.AlphaModulate(effects.AlphaMod.GetValueOrDefault(1.0)));
		}
		if (effects.AlphaRepl.GetValueOrDefault(1.0) != 1.0)
		{
			list.Add(new BitmapEffectFilter.AlphaReplace(effects.AlphaRepl.GetValueOrDefault(1.0)));
		}
		if (effects.AlphaCeiling.GetValueOrDefault())
		{
			list.Add(BitmapEffectFilter.AlphaCeiling.Instance);
		}
		if (effects.AlphaFloor.GetValueOrDefault())
		{
			list.Add(BitmapEffectFilter.AlphaFloor.Instance);
		}
		if (effects.AlphaInv.GetValueOrDefault())
		{
			list.Add(BitmapEffectFilter.AlphaInvert.Instance);
		}
		if (effects.AlphaBiLevelThreshold.GetValueOrDefault() != 0)
		{
			list.Add(new BitmapEffectFilter.AlphaBiLevel(effects.AlphaBiLevelThreshold.Value));
		}
		if (effects.AlphaModFix.GetValueOrDefault(1.0) != 1.0)
		{
			list.Add(new BitmapEffectFilter.AlphaScale(effects.AlphaModFix.GetValueOrDefault(1.0)));
		}
		// Added last so the color key is compared against the pixel as it looks after all other
		// effects have run.
		if (transparentColor != null)
		{
			list.Add(new BitmapEffectFilter.ColorKeyTransparency(transparentColor.Value));
		}
		this.effects = list.ToArray();
	}

	public override PixelFormat2 GetPixelFormat()
	{
		return PixelFormat2.Bgra32;
	}

	protected override int GetBitsPerPixel()
	{
		return 32;
	}

	/// <summary>
	/// Expects width * height pixels packed at 4 bytes each with no row padding, starting at
	/// offset; offset is advanced by 4 per pixel rather than per row.
	/// </summary>
	public override void ProcessPixels(byte[] buffer, int offset, int width, int height)
	{
		int effectCount = this.effects.Length;
		int pixel = 0;
		int pixelCount = width * height;
		while (pixel < pixelCount)
		{
			// Channels are normalized to 0..1; with no effects, byte b becomes b/255 and then
			// (int)(b + 0.5) = b, so pixels round-trip unchanged.
			double blue = (double)buffer[offset] / 255.0;
			double green = (double)buffer[offset + 1] / 255.0;
			double red = (double)buffer[offset + 2] / 255.0;
			double alpha = (double)buffer[offset + 3] / 255.0;
			// Intermediate values are not clamped between effects, so a later effect may receive
			// values below 0 or above 1 from an earlier one.
			for (int j = 0; j < effectCount; j++)
			{
				this.effects[j].Apply(ref blue, ref green, ref red, ref alpha);
			}
			// Adding 0.5 before the int cast rounds non-negative values to the nearest byte; for
			// example 0.5 * 255 + 0.5 = 128.0 gives 128.
			buffer[offset] = (byte)SampleRange.ColorMath.ClampToByte((int)(blue * 255.0 + 0.5));
			buffer[offset + 1] = (byte)SampleRange.ColorMath.ClampToByte((int)(green * 255.0 + 0.5));
			buffer[offset + 2] = (byte)SampleRange.ColorMath.ClampToByte((int)(red * 255.0 + 0.5));
			buffer[offset + 3] = (byte)SampleRange.ColorMath.ClampToByte((int)(alpha * 255.0 + 0.5));
			pixel++;
			offset += 4;
		}
	}

	/// <summary>
	/// Makes a pixel fully transparent when all four of its channels exactly match the key color,
	/// leaving its color channels untouched.
	/// </summary>
	private sealed class ColorKeyTransparency : BitmapEffectFilter.IPixelEffect
	{
		private readonly double keyBlue;

		private readonly double keyGreen;

		private readonly double keyRed;

		private readonly double keyAlpha;

		/// <summary>
		/// The int packs blue in bits 0-7, green in 8-15, red in 16-23 and alpha in 24-31, matching
		/// the buffer's byte order for one pixel.
		/// </summary>
		public ColorKeyTransparency(int color)
		{
			this.keyBlue = (double)(color & 255) / 255.0;
			this.keyGreen = (double)(color >> 8 & 255) / 255.0;
			this.keyRed = (double)(color >> 16 & 255) / 255.0;
			this.keyAlpha = (double)(color >> 24 & 255) / 255.0;
		}

		public void Apply(ref double blue, ref double green, ref double red, ref double alpha)
		{
			// Exact double equality works because both sides are computed as byte / 255.0; any
			// earlier effect that shifts a channel even slightly prevents the match.
			if (blue == this.keyBlue && green == this.keyGreen && red == this.keyRed && alpha == this.keyAlpha)
			{
				alpha = 0.0;
			}
		}
	}

	private sealed class AlphaReplace : BitmapEffectFilter.IPixelEffect
	{
		private readonly double value;

		public AlphaReplace(double value)
		{
			this.value = value;
		}

		public void Apply(ref double blue, ref double green, ref double red, ref double alpha)
		{
			alpha = this.value;
		}
	}

	/// <summary>
	/// Single shared instance with no state; any alpha above zero becomes fully opaque, while
	/// exactly zero stays transparent.
	/// </summary>
	private sealed class AlphaCeiling : BitmapEffectFilter.IPixelEffect
	{
		private AlphaCeiling()
		{
		}

		public void Apply(ref double blue, ref double green, ref double red, ref double alpha)
		{
			if (alpha > 0.0)
			{
				alpha = 1.0;
			}
		}

		public static readonly BitmapEffectFilter.AlphaCeiling Instance = new BitmapEffectFilter.AlphaCeiling();
	}

	/// <summary>
	/// Single shared instance; any alpha below 1.0 becomes 0, so only fully opaque pixels keep
	/// their alpha.
	/// </summary>
	private sealed class AlphaFloor : BitmapEffectFilter.IPixelEffect
	{
		private AlphaFloor()
		{
		}

		public void Apply(ref double blue, ref double green, ref double red, ref double alpha)
		{
			if (alpha < 1.0)
			{
				alpha = 0.0;
			}
		}

		public static readonly BitmapEffectFilter.AlphaFloor Instance = new BitmapEffectFilter.AlphaFloor();
	}

	/// <summary>
	/// Replaces all three color channels with a weighted luminance (0.299 red, 0.587 green, 0.114
	/// blue); alpha is left as is.
	/// </summary>
	private sealed class Grayscale : BitmapEffectFilter.IPixelEffect
	{
		private Grayscale()
		{
		}

		public void Apply(ref double blue, ref double green, ref double red, ref double alpha)
		{
			double luminance = red * 0.299 + green * 0.587 + blue * 0.114;
			blue = luminance;
			green = luminance;
			red = luminance;
		}

		public static readonly BitmapEffectFilter.Grayscale Instance = new BitmapEffectFilter.Grayscale();
	}

	/// <summary>
	/// Shifts hue, scales saturation and offsets lightness by converting to HSL and back; the
	/// inputs are integer settings scaled down in the constructor.
	/// </summary>
	private sealed class HslAdjust : BitmapEffectFilter.IPixelEffect
	{
		private readonly double hueShift;

		private readonly double saturationScale;

		private readonly double luminanceOffset;

		public HslAdjust(int hue, int saturation, int luminance)
		{
			// Hue is in 1/60000 of a degree, so 5400000 shifts by 90 degrees; saturation 50000
			// gives a scale of 1.5 and luminance 25000 adds 0.25 to lightness.
			this.hueShift = (double)hue / 60000.0;
			this.saturationScale = 1.0 + (double)saturation / 100000.0;
			this.luminanceOffset = (double)luminance / 100000.0;
		}

		public void Apply(ref double blue, ref double green, ref double red, ref double alpha)
		{
			double hue;
			double saturation;
			double lightness;
			HslAdjust.RgbToHsl(red, green, blue, out hue, out saturation, out lightness);
			hue += this.hueShift;
			// One wrap in each direction keeps the hue in 0..360 as long as the shift lies within
			// plus or minus 360 degrees.
			if (hue < 0.0)
			{
				hue += 360.0;
			}
			if (hue >= 360.0)
			{
				hue -= 360.0;
			}
			// Saturation and lightness are clamped to 0..1 here, unlike the RGB values, which are
			// passed on unclamped.
			saturation = Math.Max(0.0, Math.Min(1.0, saturation * this.saturationScale));
			lightness = Math.Max(0.0, Math.Min(1.0, lightness + this.luminanceOffset));
			HslAdjust.HslToRgb(hue, saturation, lightness, out red, out green, out blue);
		}

		/// <summary>
		/// Returns hue in degrees 0..360 and saturation and lightness in 0..1; for pure red
		/// (1,0,0): max 1, min 0, lightness 0.5, saturation 1, hue 0; for pure green the branch
		/// adds 2, giving 2/6*360 = 120.
		/// </summary>
		private static void RgbToHsl(double red, double green, double blue, out double hue, out double saturation, out double lightness)
		{
			double max = Math.Max(red, Math.Max(green, blue));
			double min = Math.Min(red, Math.Min(green, blue));
			double delta = max - min;
			lightness = (max + min) / 2.0;
			// Equal channels mean a gray with no defined hue, so hue and saturation are set to 0
			// and the division by delta below is avoided.
			if (delta == 0.0)
			{
				hue = 0.0;
				saturation = 0.0;
				return;
			}
			saturation = ((lightness > 0.5) ? (delta / (2.0 - max - min)) : (delta / (max + min)));
			if (max == red)
			{
				// Adding 6 when green is below blue keeps the red-sector hue non-negative before
				// scaling, so magenta-ish colors land near 360 instead of below 0.
				hue = (green - blue) / delta + (double)((green < blue) ? 6 : 0);
			}
			else if (max == green)
			{
				hue = (blue - red) / delta + 2.0;
			}
			else
			{
				hue = (red - green) / delta + 4.0;
			}
			hue /= 6.0;
			hue *= 360.0;
		}

		/// <summary>
		/// Zero saturation is a gray, so all channels equal the lightness; otherwise upper and
		/// lower are the channel extremes, and each channel samples the hue curve offset by +120, 0
		/// or -120 degrees.
		/// </summary>
		private static void HslToRgb(double hue, double saturation, double lightness, out double red, out double green, out double blue)
		{
			if (saturation == 0.0)
			{
				red = (green = (blue = lightness));
				return;
			}
			double upper = (lightness < 0.5) ? (lightness * (1.0 + saturation)) : (lightness + saturation - lightness * saturation);
			double lower = 2.0 * lightness - upper;
			red = HslAdjust.HueToChannel(lower, upper, hue + 120.0);
			green = HslAdjust.HueToChannel(lower, upper, hue);
			blue = HslAdjust.HueToChannel(lower, upper, hue - 120.0);
		}

		/// <summary>
		/// Piecewise curve over one turn: rises from lower to upper over 0..60, stays at upper to
		/// 180, falls back over 180..240 and stays at lower to 360; for hue 0, red samples 120
		/// (upper) while green and blue get lower, giving pure red.
		/// </summary>
		private static double HueToChannel(double lower, double upper, double hue)
		{
			if (hue < 0.0)
			{
				hue += 360.0;
			}
			if (hue >= 360.0)
			{
				hue -= 360.0;
			}
			if (hue < 60.0)
			{
				return lower + (upper - lower) * hue / 60.0;
			}
			if (hue < 180.0)
			{
				return upper;
			}
			if (hue < 240.0)
			{
				return lower + (upper - lower) * (240.0 - hue) / 60.0;
			}
			return lower;
		}
	}

	/// <summary>
	/// Settings are in 1/100000 units: brightness 20000 adds 0.2, and contrast 50000 gives a factor
	/// of 1.5 that stretches values away from mid-gray 0.5.
	/// </summary>
	private sealed class BrightnessContrast : BitmapEffectFilter.IPixelEffect
	{
		private readonly double brightness;

		private readonly double contrast;

		public BrightnessContrast(int brightness, int contrast)
		{
			this.brightness = (double)brightness / 100000.0;
			this.contrast = 1.0 + (double)contrast / 100000.0;
		}

		/// <summary>
		/// Example with both settings above: 0.8 becomes (0.3 * 1.5) + 0.5 + 0.2 = 1.15, which
		/// stays above 1 until the final byte conversion.
		/// </summary>
		public void Apply(ref double blue, ref double green, ref double red, ref double alpha)
		{
			blue = (blue - 0.5) * this.contrast + 0.5 + this.brightness;
			green = (green - 0.5) * this.contrast + 0.5 + this.brightness;
			red = (red - 0.5) * this.contrast + 0.5 + this.brightness;
		}
	}

	/// <summary>
	/// Contrast and brightness given as fractions; contrast below 0 flattens values toward
	/// mid-gray, and contrast above 0 steepens them.
	/// </summary>
	private sealed class LuminanceContrast : BitmapEffectFilter.IPixelEffect
	{
		private readonly double slope;

		private readonly double halfBrightness;

		public LuminanceContrast(double brightness, double contrast)
		{
			double factor = contrast + 1.0;
			// Contrast -0.5 gives factor 0.5 and slope 0.5; contrast 0.5 gives factor 1.5 and
			// slope 1 / (2 - 1.5) = 2.
			this.slope = ((factor < 1.0) ? factor : (1.0 / (2.0 - factor)));
			this.halfBrightness = brightness / 2.0;
		}

		/// <summary>
		/// Half the brightness is added before scaling and half after; with slope 2 and brightness
		/// 0.2, a value of 0.5 becomes 2 * 0.1 + 0.6 = 0.8.
		/// </summary>
		public void Apply(ref double blue, ref double green, ref double red, ref double alpha)
		{
			blue = this.slope * (blue + this.halfBrightness - 0.5) + 0.5 + this.halfBrightness;
			green = this.slope * (green + this.halfBrightness - 0.5) + 0.5 + this.halfBrightness;
			red = this.slope * (red + this.halfBrightness - 0.5) + 0.5 + this.halfBrightness;
		}
	}

	/// <summary>
	/// Forces alpha to fully opaque when it is strictly above the threshold and fully transparent
	/// otherwise, so an alpha equal to the threshold becomes 0.
	/// </summary>
	private sealed class AlphaBiLevel : BitmapEffectFilter.IPixelEffect
	{
		private readonly double threshold;

		public AlphaBiLevel(byte threshold)
		{
			this.threshold = (double)threshold / 255.0;
		}

		public void Apply(ref double blue, ref double green, ref double red, ref double alpha)
		{
			alpha = ((alpha > this.threshold) ? 1.0 : 0.0);
		}
	}

	/// <summary>
	/// Multiplies alpha by a factor; results above 1 are not limited until the final byte
	/// conversion.
	/// </summary>
	private sealed class AlphaModulate : BitmapEffectFilter.IPixelEffect
	{
		private readonly double factor;

		public AlphaModulate(double factor)
		{
			this.factor = factor;
		}

		public void Apply(ref double blue, ref double green, ref double red, ref double alpha)
		{
			alpha *= this.factor;
		}
	}

	/// <summary>
	/// Turns each pixel black or white by comparing its weighted luminance with threshold / 255;
	/// 128 maps to about 0.502, and a luminance equal to the threshold becomes black.
	/// </summary>
	private sealed class BiLevelThreshold : BitmapEffectFilter.IPixelEffect
	{
		private readonly double threshold;

		public BiLevelThreshold(byte threshold)
		{
			this.threshold = (double)threshold / 255.0;
		}

		public void Apply(ref double blue, ref double green, ref double red, ref double alpha)
		{
			double level = ((red * 0.299 + green * 0.587 + blue * 0.114 > this.threshold) ? 1.0 : 0.0);
			blue = level;
			green = level;
			red = level;
		}
	}

	/// <summary>
	/// Multiplies alpha by a fixed factor, like AlphaModulate; it has its own setting and runs
	/// later in the chain.
	/// </summary>
	private sealed class AlphaScale : BitmapEffectFilter.IPixelEffect
	{
		private readonly double factor;

		public AlphaScale(double factor)
		{
			this.factor = factor;
		}

		public void Apply(ref double blue, ref double green, ref double red, ref double alpha)
		{
			alpha *= this.factor;
		}
	}

	/// <summary>
	/// Maps luminance onto a gradient between two colors: luminance 0 yields the dark color, 1 the
	/// light one, and alpha is blended the same way as the color channels.
	/// </summary>
	private sealed class Duotone : BitmapEffectFilter.IPixelEffect
	{
		private readonly double darkBlue;

		private readonly double darkGreen;

		private readonly double darkRed;

		private readonly double darkAlpha;

		private readonly double lightBlue;

		private readonly double lightGreen;

		private readonly double lightRed;

		private readonly double lightAlpha;

		public Duotone(int darkColor, int lightColor)
		{
			this.darkBlue = (double)(darkColor & 255) / 255.0;
			this.darkGreen = (double)(darkColor >> 8 & 255) / 255.0;
			this.darkRed = (double)(darkColor >> 16 & 255) / 255.0;
			this.darkAlpha = (double)(darkColor >> 24 & 255) / 255.0;
			this.lightBlue = (double)(lightColor & 255) / 255.0;
			this.lightGreen = (double)(lightColor >> 8 & 255) / 255.0;
			this.lightRed = (double)(lightColor >> 16 & 255) / 255.0;
			this.lightAlpha = (double)(lightColor >> 24 & 255) / 255.0;
		}

		public void Apply(ref double blue, ref double green, ref double red, ref double alpha)
		{
			// Example: luminance 0.25 gives 75 percent of each dark channel plus 25 percent of the
			// matching light channel.
			double luminance = red * 0.299 + green * 0.587 + blue * 0.114;
			double inverse = 1.0 - luminance;
			blue = this.darkBlue * inverse + this.lightBlue * luminance;
			green = this.darkGreen * inverse + this.lightGreen * luminance;
			red = this.darkRed * inverse + this.lightRed * luminance;
			alpha = this.darkAlpha * inverse + this.lightAlpha * luminance;
		}
	}

	/// <summary>
	/// Single shared instance that flips alpha, so opaque becomes transparent and 0.3 becomes 0.7.
	/// </summary>
	private sealed class AlphaInvert : BitmapEffectFilter.IPixelEffect
	{
		private AlphaInvert()
		{
		}

		public void Apply(ref double blue, ref double green, ref double red, ref double alpha)
		{
			alpha = 1.0 - alpha;
		}

		public static readonly BitmapEffectFilter.AlphaInvert Instance = new BitmapEffectFilter.AlphaInvert();
	}

	/// <summary>
	/// Same HSL round trip as HslAdjust without a lightness change; the settings here are
	/// fractions, so hue 0.25 shifts by 90 degrees and saturation 0.5 scales by 1.5.
	/// </summary>
	private sealed class TintHue : BitmapEffectFilter.IPixelEffect
	{
		private readonly double hueShift;

		private readonly double saturationScale;

		public TintHue(double hue, double saturation)
		{
			this.hueShift = hue * 360.0;
			this.saturationScale = 1.0 + saturation;
		}

		public void Apply(ref double blue, ref double green, ref double red, ref double alpha)
		{
			double hue;
			double saturation;
			double lightness;
			// Uses its own copies of the HSL helpers, which compute the same results as those in
			// HslAdjust.
			TintHue.RgbToHsl(red, green, blue, out hue, out saturation, out lightness);
			hue += this.hueShift;
			if (hue < 0.0)
			{
				hue += 360.0;
			}
			if (hue >= 360.0)
			{
				hue -= 360.0;
			}
			saturation = Math.Max(0.0, Math.Min(1.0, saturation * this.saturationScale));
			TintHue.HslToRgb(hue, saturation, lightness, out red, out green, out blue);
		}

		private static void RgbToHsl(double red, double green, double blue, out double hue, out double saturation, out double lightness)
		{
			double max = Math.Max(red, Math.Max(green, blue));
			double min = Math.Min(red, Math.Min(green, blue));
			double delta = max - min;
			lightness = (max + min) / 2.0;
			if (delta == 0.0)
			{
				hue = 0.0;
				saturation = 0.0;
				return;
			}
			saturation = ((lightness > 0.5) ? (delta / (2.0 - max - min)) : (delta / (max + min)));
			if (max == red)
			{
				hue = (green - blue) / delta + (double)((green < blue) ? 6 : 0);
			}
			else if (max == green)
			{
				hue = (blue - red) / delta + 2.0;
			}
			else
			{
				hue = (red - green) / delta + 4.0;
			}
			hue /= 6.0;
			hue *= 360.0;
		}

		private static void HslToRgb(double hue, double saturation, double lightness, out double red, out double green, out double blue)
		{
			if (saturation == 0.0)
			{
				red = (green = (blue = lightness));
				return;
			}
			double upper = (lightness < 0.5) ? (lightness * (1.0 + saturation)) : (lightness + saturation - lightness * saturation);
			double lower = 2.0 * lightness - upper;
			red = TintHue.HueToChannel(lower, upper, hue + 120.0);
			green = TintHue.HueToChannel(lower, upper, hue);
			blue = TintHue.HueToChannel(lower, upper, hue - 120.0);
		}

		private static double HueToChannel(double lower, double upper, double hue)
		{
			if (hue < 0.0)
			{
				hue += 360.0;
			}
			if (hue >= 360.0)
			{
				hue -= 360.0;
			}
			if (hue < 60.0)
			{
				return lower + (upper - lower) * hue / 60.0;
			}
			if (hue < 180.0)
			{
				return upper;
			}
			if (hue < 240.0)
			{
				return lower + (upper - lower) * (240.0 - hue) / 60.0;
			}
			return lower;
		}
	}

	/// <summary>
	/// Replaces one exact BGRA color with another; it is first in the chain, so it compares the
	/// original pixel bytes.
	/// </summary>
	private sealed class ColorReplace : BitmapEffectFilter.IPixelEffect
	{
		private readonly double fromBlue;

		private readonly double fromGreen;

		private readonly double fromRed;

		private readonly double fromAlpha;

		private readonly double toBlue;

		private readonly double toGreen;

		private readonly double toRed;

		private readonly double toAlpha;

		public ColorReplace(int fromColor, int toColor)
		{
			this.fromBlue = (double)(fromColor & 255) / 255.0;
			this.fromGreen = (double)(fromColor >> 8 & 255) / 255.0;
			this.fromRed = (double)(fromColor >> 16 & 255) / 255.0;
			this.fromAlpha = (double)(fromColor >> 24 & 255) / 255.0;
			this.toBlue = (double)(toColor & 255) / 255.0;
			this.toGreen = (double)(toColor >> 8 & 255) / 255.0;
			this.toRed = (double)(toColor >> 16 & 255) / 255.0;
			this.toAlpha = (double)(toColor >> 24 & 255) / 255.0;
		}

		public void Apply(ref double blue, ref double green, ref double red, ref double alpha)
		{
			// Exact equality on values derived as byte / 255.0, so only a pixel whose four bytes
			// all equal the source color is replaced.
			if (blue == this.fromBlue && green == this.fromGreen && red == this.fromRed && alpha == this.fromAlpha)
			{
				blue = this.toBlue;
				green = this.toGreen;
				red = this.toRed;
				alpha = this.toAlpha;
			}
		}
	}

	/// <summary>
	/// Blends every pixel toward a fill color, using the fill's own alpha as the weight.
	/// </summary>
	private sealed class FillOverlay : BitmapEffectFilter.IPixelEffect
	{
		private readonly double blue;

		private readonly double green;

		private readonly double red;

		private readonly double alpha;

		private readonly double weight;

		private readonly double inverseWeight;

		public FillOverlay(int color)
		{
			this.blue = (double)(color & 255) / 255.0;
			this.green = (double)(color >> 8 & 255) / 255.0;
			this.red = (double)(color >> 16 & 255) / 255.0;
			this.alpha = (double)(color >> 24 & 255) / 255.0;
			// A fill alpha of 0 gives weight 0 and leaves pixels unchanged; an alpha of 255
			// replaces every channel, alpha included, with the fill.
			this.weight = this.alpha;
			this.inverseWeight = 1.0 - this.weight;
		}

		public void Apply(ref double blue, ref double green, ref double red, ref double alpha)
		{
			blue = blue * this.inverseWeight + this.blue * this.weight;
			green = green * this.inverseWeight + this.green * this.weight;
			red = red * this.inverseWeight + this.red * this.weight;
			alpha = alpha * this.inverseWeight + this.alpha * this.weight;
		}
	}

	/// <summary>
	/// Each effect reads and rewrites the normalized channels of one pixel in place through ref
	/// parameters.
	/// </summary>
	private interface IPixelEffect
	{
		void Apply(ref double blue, ref double green, ref double red, ref double alpha);
	}
}
