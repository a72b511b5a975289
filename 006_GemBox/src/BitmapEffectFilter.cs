/*
 * Applies a chain of per-pixel colour and alpha adjustments to a decoded 32-bit BGRA raster. The
 * constructor turns a BitmapEffects set, plus an optional colour key, into a fixed array of
 * IPixelEffect objects. It adds an effect only when that effect's parameter differs from its
 * neutral value, and it always follows the order written below rather than the order the source
 * gave. ProcessPixels converts each pixel to four doubles in 0–1, passes them by reference through
 * every effect in that array, and writes the rounded bytes back in place. The array is built once
 * and only read afterwards.
 */
using System;
using System.Collections.Generic;
using GemBox.Drawing.Imaging;

internal sealed class BitmapEffectFilter : DecodeHints
{
	/// <summary>
	/// Effects in application order. Each pixel visits them front to back, so an effect sees the
	/// output of the ones before it. The array is empty when no parameter differs from neutral, and
	/// then pixels only make the byte-to-double round trip.
	/// </summary>
	private readonly IPixelEffect[] effects;

	/// <summary>
	/// Each nullable parameter falls back to its neutral value through ??: 0 for colours and
	/// offsets, 1 for alpha multipliers and replacement, and 128 for the bi-level threshold. A
	/// missing value and an explicit neutral value therefore both skip the effect. For example,
	/// AlphaMod of 1 adds nothing, while 0.5 adds an AlphaModEffect that halves every alpha.
	/// </summary>
	public BitmapEffectFilter(BitmapEffects bitmapEffects, int? blipAlphaTransparency)
	{
		// Colour replacement is added first, so its exact equality test runs on each pixel's
		// unmodified byte/255 values.
		var effectList = new List<IPixelEffect>(8);

		// Clrrepl
		if ((bitmapEffects.ClrReplColor1 ?? 0) != 0 || (bitmapEffects.ClrReplColor2 ?? 0) != 0)
			effectList.Add(new ColorReplaceEffect(bitmapEffects.ClrReplColor1 ?? 0, bitmapEffects.ClrReplColor2 ?? 0));

		// Clrchg
		if ((bitmapEffects.ClrChangeBrightness ?? 0) != 0 || (bitmapEffects.ClrChangeContrast ?? 0) != 0)
			effectList.Add(new BrightnessContrastEffect(bitmapEffects.ClrChangeBrightness ?? 0, bitmapEffects.ClrChangeContrast ?? 0));

		// Hsl
		if ((bitmapEffects.HslHue ?? 0) != 0 || (bitmapEffects.HslSaturation ?? 0) != 0 || (bitmapEffects.HslLuminance ?? 0) != 0)
			effectList.Add(new HslAdjustment(bitmapEffects.HslHue ?? 0, bitmapEffects.HslSaturation ?? 0, bitmapEffects.HslLuminance ?? 0));

		// Tint
		if ((bitmapEffects.TintHue ?? 0) != 0 || (bitmapEffects.TintSaturation ?? 0) != 0)
			effectList.Add(new TintEffect(bitmapEffects.TintHue ?? 0, bitmapEffects.TintSaturation ?? 0));

		// Lum
		if ((bitmapEffects.LumContrast ?? 0) != 0 || (bitmapEffects.LumBrightness ?? 0) != 0)
			effectList.Add(new LuminanceEffect(bitmapEffects.LumBrightness ?? 0, bitmapEffects.LumContrast ?? 0));

		// Grayscl
		if (bitmapEffects.Grayscl == true)
			effectList.Add(GrayscaleEffect.Instance);

		// Duotone
		if ((bitmapEffects.DuotoneColor1 ?? 0) != 0 || (bitmapEffects.DuotoneColor2 ?? 0) != 0)
			effectList.Add(new DuotoneEffect(bitmapEffects.DuotoneColor1 ?? 0, bitmapEffects.DuotoneColor2 ?? 0));

		// Blip.BiLevel
		if ((bitmapEffects.BiLevelThreshold ?? 128) != 128)
			effectList.Add(new BiLevelEffect(bitmapEffects.BiLevelThreshold ?? 128));

		// Blip.FillOverlay
		if ((bitmapEffects.FillOverlayColor ?? 0) != 0)
			effectList.Add(new FillOverlayEffect(bitmapEffects.FillOverlayColor ?? 0));

		// Blip.alphaMod
		if ((bitmapEffects.AlphaMod ?? 1) != 1)
			effectList.Add(new AlphaModEffect(bitmapEffects.AlphaMod ?? 1));

		// Blip.alphaRepl
		if ((bitmapEffects.AlphaRepl ?? 1) != 1)
			effectList.Add(new AlphaReplaceEffect(bitmapEffects.AlphaRepl ?? 1));

		// Blip.alphaCeiling
		if (bitmapEffects.AlphaCeiling == true)
			effectList.Add(AlphaCeilingEffect.Instance);

		// Blip.alphaFloor
		if (bitmapEffects.AlphaFloor == true)
			effectList.Add(AlphaFloorEffect.Instance);

		// Blip.AlphaInv
		if (bitmapEffects.AlphaInv == true)
			effectList.Add(AlphaInverseEffect.Instance);

		// Blip.alphaBiLevel
		if ((bitmapEffects.AlphaBiLevelThreshold ?? 0) != 0)
			effectList.Add(new AlphaThreshold(bitmapEffects.AlphaBiLevelThreshold.Value));

		// Blip.alphaModFix
		if ((bitmapEffects.AlphaModFix ?? 1) != 1)
			effectList.Add(new AlphaModFixEffect(bitmapEffects.AlphaModFix ?? 1));

		// The colour key is added last, so it compares the pixel as changed by every earlier
		// effect. It tests all four channels, alpha included, so it only hits when those effects
		// left each channel exactly at the key's byte/255 value.
		if (blipAlphaTransparency.HasValue)
			effectList.Add(new ColorKeyEffect(blipAlphaTransparency.Value));

		// Fixed-length array read by index in the per-pixel loop.
		effects = effectList.ToArray();
	}

	/// <summary>
	/// Asks the DecodeHints base for Bgra32 data. ProcessPixels reads bytes 0–3 of each pixel as
	/// blue, green, red and alpha, so this format must match that layout.
	/// </summary>
	public override DecodeOptions PixelFormat
	{
		get { return DecodeOptions.Bgra32; }
	}

	/// <summary>
	/// 32 bits matches the 4-byte step of rasterDataIndex in ProcessPixels.
	/// </summary>
	protected override int BitsPerPixel
	{
		get { return 32; }
	}

	/// <summary>
	/// Pixels are treated as contiguous: the loop walks width*height pixels from startIndex in
	/// 4-byte steps with no row padding. rasterData must therefore hold at least startIndex +
	/// width*height*4 bytes. A zero width or height processes nothing.
	/// </summary>
	public override void ProcessPixels(byte[] rasterData, int startIndex, int width, int height)
	{
		// http://download.microsoft.com/download/D/3/3/D334A189-E51F-40F4-AF7F-05B3C2B1F44D/%5BMS-ODRAW%5D.pdf

		var effectCount = effects.Length;

		for (int pixelCount = 0, rasterDataIndex = startIndex, rasterDataLength = width * height;
			pixelCount < rasterDataLength;
			pixelCount++, rasterDataIndex += 4)
		{
			// Each byte becomes a fraction; for example, 128 gives about 0.502. Effects may push
			// these fractions outside 0–1, since nothing clamps them between effects.
			var b = rasterData[rasterDataIndex + 0] / 255.0;
			var g = rasterData[rasterDataIndex + 1] / 255.0;
			var r = rasterData[rasterDataIndex + 2] / 255.0;
			var a = rasterData[rasterDataIndex + 3] / 255.0;

			// All effects edit the same four locals in array order. Afterwards each channel is
			// scaled by 255 and has 0.5 added before the int cast, which rounds non-negative
			// values to nearest: 0.502 × 255 + 0.5 = 128.51 gives 128. The result then passes
			// through dqd.arwg.arwk before the byte cast.
			for (int i = 0; i < effectCount; i++)
				effects[i].Apply(ref b, ref g, ref r, ref a);

			// Revert from 0-1 range to 0-255 range.
			rasterData[rasterDataIndex + 0] = (byte) dqd.arwg.arwk((int) (b * 255 + 0.5));
			rasterData[rasterDataIndex + 1] = (byte) dqd.arwg.arwk((int) (g * 255 + 0.5));
			rasterData[rasterDataIndex + 2] = (byte) dqd.arwg.arwk((int) (r * 255 + 0.5));
			rasterData[rasterDataIndex + 3] = (byte) dqd.arwg.arwk((int) (a * 255 + 0.5));
		}
	}

	/// <summary>
	/// Shifts hue, scales saturation and offsets lightness in HSL space, leaving alpha alone. For
	/// example, hue 1800000, saturation 50000 and luminance -20000 give a 30° shift, a ×1.5
	/// saturation factor and a -0.2 lightness offset.
	/// </summary>
	private sealed class HslAdjustment : IPixelEffect
	{
		/// <summary>
		/// Units = 1/60000ths of a degree.
		/// </summary>
		private readonly double hue;

		// https://msdn.microsoft.com/en-us/library/office/cc812465.aspx
		// 50% == 1.5
		// 100% == 2
		private readonly double saturation;

		/// <summary>
		/// Units = 1/100,000.
		/// </summary>
		private readonly double luminance;

		public HslAdjustment(int hue, int saturation, int luminance)
		{
			// "When this attribute is omitted, it is considered to have a value of zero"
			this.hue = (double) hue / 60000;
			// Saturation becomes a multiplier around 1. A value of 0 keeps saturation unchanged,
			// and -100000 gives a factor of 0, which fully desaturates.
			this.saturation = 1 + (double) saturation / 100000;
			this.luminance = (double) luminance / 100000;
		}

		/// <summary>
		/// Converts to HSL with hue in degrees, adjusts it, then converts back. r, g and b are
		/// overwritten; a is untouched.
		/// </summary>
		public void Apply(ref double b, ref double g, ref double r, ref double a)
		{
			RGBtoHSL(r, g, b, out double h, out double s, out double l);

			//// Change the HUE by "hue"
			h += hue;
			// A single addition or subtraction of 360 wraps the sum; for example, 350° + 30° =
			// 380° becomes 20°.
			if (h < 0)
				h += 360;
			if (h >= 360)
				h -= 360;

			// Change the HSL "saturation" of the image
			s = Math.Max(0, Math.Min(1, s * saturation));

			// Change the image Luminosity by "luminance"
			l = Math.Max(0, Math.Min(1, l + luminance));

			//// Convert back to RGB and output it
			HSLtoRGB(h, s, l, out r, out g, out b);
		}

		/// <summary>
		/// Converts an RGB color value to HSL.
		/// Conversion formula adapted from http://en.wikipedia.org/wiki/HSL_color_space.
		/// </summary>
		/// <param name="r">Red color value.</param>
		/// <param name="g">Green color value.</param>
		/// <param name="b">Blue color value.</param>
		/// <param name="h">Hue color value.</param>
		/// <param name="s">Saturation color value.</param>
		/// <param name="l">Luminance color value.</param>
		private static void RGBtoHSL(double r, double g, double b, out double h, out double s, out double l)
		{
			// Lightness is the midpoint of the largest and smallest channels, and c is the chroma.
			// For pure red (1,0,0): max is 1, min is 0, c is 1, l is 0.5, s = 1/(1+0) = 1, and hue
			// is (0-0)/1 = 0°.
			var max = Math.Max(r, Math.Max(g, b));
			var min = Math.Min(r, Math.Min(g, b));
			var c = max - min;

			l = (max + min) / 2;

			// Grey pixels have no chroma, so returning hue and saturation of 0 avoids dividing by
			// c.
			if (c == 0)
			{
				// Achromatic.
				h = 0;
				s = 0;
			}
			else
			{
				// Chromatic.
				s = l > 0.5 ? c / (2 - max - min) : c / (max + min);
				// The sector offset depends on which channel is largest. Adding 6 when g < b keeps
				// red-sector hues non-negative: (1,0,0.5) gives -0.5 + 6 = 5.5, which becomes
				// 330°.
				if (max == r)
					h = (g - b) / c + (g < b ? 6 : 0);
				else if (max == g)
					h = (b - r) / c + 2;
				else
					h = (r - g) / c + 4;

				// Sector units 0–6 become degrees 0–360.
				h /= 6;
				h *= 360;
			}
		}

		/// <summary>
		/// Converts an HSL color value to RGB.
		/// Conversion formula adapted from http://en.wikipedia.org/wiki/HSL_color_space.
		/// </summary>
		/// <param name="h">Hue color value.</param>
		/// <param name="s">Saturation color value.</param>
		/// <param name="l">Luminance color value.</param>
		/// <param name="r">Red color value.</param>
		/// <param name="g">Green color value.</param>
		/// <param name="b">Blue color value.</param>
		private static void HSLtoRGB(double h, double s, double l, out double r, out double g, out double b)
		{
			if (s == 0)
			{
				// Achromatic.
				r = g = b = l;
			}
			else
			{
				// Chromatic.
				var q = l < 0.5 ? l * (1 + s) : l + s - l * s;
				// q and p are the upper and lower channel levels; for l 0.5 and s 1, q is 1 and p
				// is 0. The three channels sample the same hue curve at offsets of +120°, 0° and
				// -120°, so pure red round-trips as (1, 0, 0).
				var p = 2 * l - q;
				r = HueToRGB(p, q, h + 120);
				g = HueToRGB(p, q, h);
				b = HueToRGB(p, q, h - 120);
			}
		}

		/// <summary>
		/// Piecewise hue curve in degrees after one wrap. It rises from p to q over 0–60, holds at
		/// q up to 180, falls back to p by 240, and stays at p after that. For example, p 0, q 1
		/// and hue 30 give 0.5.
		/// </summary>
		private static double HueToRGB(double p, double q, double currentHue)
		{
			if (currentHue < 0) currentHue += 360;
			if (currentHue >= 360) currentHue -= 360;

			if (currentHue < 60)
				return p + (q - p) * currentHue / 60;
			if (currentHue < 180)
				return q;
			if (currentHue < 240)
				return p + (q - p) * (240 - currentHue) / 60;
			return p;
		}
	}

	/// <summary>
	/// Makes alpha fully opaque or fully transparent around a byte threshold. A level of 128 gives
	/// 0.502; an alpha of 128/255 is not greater, so it becomes 0, while 129/255 becomes 1. Colour
	/// channels are unchanged.
	/// </summary>
	private sealed class AlphaThreshold : IPixelEffect
	{
		private readonly double alphaBiLevel;

		public AlphaThreshold(byte alphaBiLevel)
		{
			//0 corresponds to 0 and 255 corresponds to 1.0,
			this.alphaBiLevel = (double) alphaBiLevel / 255;
		}

		public void Apply(ref double b, ref double g, ref double r, ref double a)
		{
			// Use unit value: 0.0 to 1.0.
			a = (a > alphaBiLevel) ? 1 : 0;
		}
	}

	/// <summary>
	/// Maps each pixel's luma onto a line between two packed colours: luma 0 gives c1 and luma 1
	/// gives c2. All four channels, alpha included, are interpolated, so the output alpha ignores
	/// the source alpha.
	/// </summary>
	private sealed class DuotoneEffect : IPixelEffect
	{
		private readonly double blue1;
		private readonly double green1;
		private readonly double red1;
		private readonly double alpha1;
		private readonly double blue2;
		private readonly double green2;
		private readonly double red2;
		private readonly double alpha2;

		public DuotoneEffect(int c1, int c2)
		{
			// Packed colours keep blue in bits 0–7, green in 8–15, red in 16–23 and alpha in
			// 24–31. Masking after >> 24 drops any sign extension, so 0x80FF0000 gives alpha
			// 128/255 and red 1.
			blue1 = (c1 & 0xff) / 255.0;
			green1 = ((c1 >> 8) & 0xff) / 255.0;
			red1 = ((c1 >> 16) & 0xff) / 255.0;
			alpha1 = ((c1 >> 24) & 0xff) / 255.0;

			blue2 = (c2 & 0xff) / 255.0;
			green2 = ((c2 >> 8) & 0xff) / 255.0;
			red2 = ((c2 >> 16) & 0xff) / 255.0;
			alpha2 = ((c2 >> 24) & 0xff) / 255.0;
		}

		public void Apply(ref double b, ref double g, ref double r, ref double a)
		{
			// Rec. 601 luma weights, which sum to 1. Pure green gives 0.587, so its output is
			// 41.3% c1 and 58.7% c2.
			var grayscale = r * 0.299 + g * 0.587 + b * 0.114;
			var v = 1 - grayscale;

			b = blue1 * v + blue2 * grayscale;
			g = green1 * v + green2 * grayscale;
			r = red1 * v + red2 * grayscale;
			a = alpha1 * v + alpha2 * grayscale;
		}
	}

	/// <summary>
	/// Applies a brightness shift and a contrast scale around 0.5 to the colour channels; alpha is
	/// untouched.
	/// </summary>
	private sealed class LuminanceEffect : IPixelEffect
	{
		private readonly double contrastFactor;
		private readonly double brightnessOffset;

		public LuminanceEffect(double lumBri, double lumCon)
		{
			// A negative lumCon scales contrast below 1 directly, while a positive one uses 1/(2 -
			// factor), which grows steeply. lumCon -0.5 gives 0.5 and lumCon 0.5 gives 2.
			double factor = lumCon + 1.0;
			contrastFactor = factor < 1.0 ? factor :
				1.0 / (2.0 - factor);
			// Half the brightness is added before the contrast scale and half after. With lumBri
			// 0.2 and a factor of 2, mid-grey 0.5 becomes 2 × 0.1 + 0.6 = 0.8.
			brightnessOffset = lumBri / 2.0;
		}

		public void Apply(ref double b, ref double g, ref double r, ref double a)
		{
			b = contrastFactor * (b + brightnessOffset - 0.5) + 0.5 + brightnessOffset;
			g = contrastFactor * (g + brightnessOffset - 0.5) + 0.5 + brightnessOffset;
			r = contrastFactor * (r + brightnessOffset - 0.5) + 0.5 + brightnessOffset;
		}
	}

	/// <summary>
	/// Blends a fixed colour over every pixel, using the overlay's own alpha byte as the mix
	/// weight. An overlay alpha of 0x80 mixes about 50.2% overlay with 49.8% source, and alpha is
	/// blended too.
	/// </summary>
	private sealed class FillOverlayEffect : IPixelEffect
	{
		private readonly double overlayB;
		private readonly double overlayG;
		private readonly double overlayR;
		private readonly double overlayA;
		private readonly double opacity;
		private readonly double inverseOpacity;

		public FillOverlayEffect(int c1)
		{
			this.overlayB = (c1 & 0xff) / 255.0;
			this.overlayG = ((c1 >> 8) & 0xff) / 255.0;
			this.overlayR = ((c1 >> 16) & 0xff) / 255.0;
			this.overlayA = ((c1 >> 24) & 0xff) / 255.0;

			this.opacity = this.overlayA;
			this.inverseOpacity = 1.0 - opacity;
		}

		public void Apply(ref double b, ref double g, ref double r, ref double a)
		{
			// "c1 is the overlay color, c2 is e the input color, and c3 is the output color.
			// c3 = c1 × pctA + c2 × (1 - pctA)"
			b = b * inverseOpacity + overlayB * opacity;
			g = g * inverseOpacity + overlayG * opacity;
			r = r * inverseOpacity + overlayR * opacity;
			a = a * inverseOpacity + overlayA * opacity;
		}
	}

	/// <summary>
	/// Anything short of fully opaque becomes fully transparent; only a = 1 survives. It is shared
	/// as one stateless Instance.
	/// </summary>
	private sealed class AlphaFloorEffect : IPixelEffect
	{
		private AlphaFloorEffect() { }

		public static readonly AlphaFloorEffect Instance =
			new AlphaFloorEffect();

		public void Apply(ref double b, ref double g, ref double r, ref double a)
		{
			if (a < 1)
				a = 0;
		}
	}

	/// <summary>
	/// Swaps one exact colour for another, alpha included, using the packed layout read as in
	/// DuotoneEffect. Because it runs first, it compares values computed the same way as the
	/// decoded byte/255, so equal bytes give equal doubles. A pixel that differs in any channel,
	/// even alpha, is left as it is.
	/// </summary>
	private sealed class ColorReplaceEffect : IPixelEffect
	{
		private readonly double r1;
		private readonly double g1;
		private readonly double b1;
		private readonly double a1;
		private readonly double r2;
		private readonly double g2;
		private readonly double b2;
		private readonly double a2;

		public ColorReplaceEffect(int c1, int c2)
		{
			this.b1 = (c1 & 0xff) / 255.0;
			this.g1 = ((c1 >> 8) & 0xff) / 255.0;
			this.r1 = ((c1 >> 16) & 0xff) / 255.0;
			this.a1 = ((c1 >> 24) & 0xff) / 255.0;

			this.b2 = (c2 & 0xff) / 255.0;
			this.g2 = ((c2 >> 8) & 0xff) / 255.0;
			this.r2 = ((c2 >> 16) & 0xff) / 255.0;
			this.a2 = ((c2 >> 24) & 0xff) / 255.0;
		}

		public void Apply(ref double b, ref double g, ref double r, ref double a)
		{
			if (r == this.r1 && g == this.g1 && b == this.b1 && a == this.a1)
			{
				r = this.r2;
				g = this.g2;
				b = this.b2;
				a = this.a2;
			}
		}
	}

	/// <summary>
	/// Overwrites alpha with a fixed value regardless of its input.
	/// </summary>
	private sealed class AlphaReplaceEffect : IPixelEffect
	{
		private readonly double alpha;

		public AlphaReplaceEffect(double alphaRepl)
		{
			this.alpha = alphaRepl;
		}

		public void Apply(ref double b, ref double g, ref double r, ref double a)
		{
			a = this.alpha;
		}
	}

	/// <summary>
	/// Scales each colour channel around 0.5, then shifts it, with inputs in 1/100000 units.
	/// Contrast 50000 and brightness 10000 turn 0.8 into 0.3 × 1.5 + 0.5 + 0.1 = 1.05, which is
	/// left above 1 for later effects and the final byte conversion.
	/// </summary>
	private sealed class BrightnessContrastEffect : IPixelEffect
	{
		private readonly double brightness;
		private readonly double contrast;

		public BrightnessContrastEffect(int brightness, int contrast)
		{
			// "When this attribute is omitted, it is considered to have a value of zero"
			this.brightness = (double) brightness / 100000;
			this.contrast = 1 + (double) contrast / 100000;
		}

		public void Apply(ref double b, ref double g, ref double r, ref double a)
		{
			b = (b - 0.5) * contrast + 0.5 + brightness;
			g = (g - 0.5) * contrast + 0.5 + brightness;
			r = (r - 0.5) * contrast + 0.5 + brightness;
		}
	}

	/// <summary>
	/// Multiplies alpha by a fixed factor; 0.5 halves it.
	/// </summary>
	private sealed class AlphaModEffect : IPixelEffect
	{
		private readonly double alphaMod;

		public AlphaModEffect(double alphaMod)
		{
			this.alphaMod = alphaMod;
		}

		public void Apply(ref double b, ref double g, ref double r, ref double a)
		{
			a = a * alphaMod;
		}
	}

	/// <summary>
	/// Performs the same HSL round trip as HslAdjustment, but without a lightness change and with
	/// inputs used as plain fractions.
	/// </summary>
	private sealed class TintEffect : IPixelEffect
	{
		private readonly double hueShift;
		private readonly double saturationFactor;

		public TintEffect(double tintHue, double tintSaturation)
		{
			// tintHue is a fraction of a full turn, so 0.25 shifts hue by 90°. Since the
			// saturation factor is 1 + tintSaturation, -1 removes all saturation.
			this.hueShift = tintHue * 360; // default is zero

			this.saturationFactor = 1 + tintSaturation; // default is zero
		}

		public void Apply(ref double b, ref double g, ref double r, ref double a)
		{
			RGBtoHSL(r, g, b, out double h, out double s, out double l);

			//// Change the HUE by "hue"
			h += this.hueShift;
			if (h < 0)
				h += 360;
			if (h >= 360)
				h -= 360;

			// Change the HSL "saturation" of the image
			s = Math.Max(0, Math.Min(1, s * this.saturationFactor));

			//// Convert back to RGB and output it
			HSLtoRGB(h, s, l, out r, out g, out b);
		}

		// https://en.wikipedia.org/wiki/HSL_and_HSV#Lightness
		// https://en.wikipedia.org/wiki/HSL_and_HSV#Saturation
		// https://en.wikipedia.org/wiki/HSL_and_HSV

		/// <summary>
		/// Converts an RGB color value to HSL.
		/// Conversion formula adapted from http://en.wikipedia.org/wiki/HSL_color_space.
		/// </summary>
		/// <param name="r">Red color value.</param>
		/// <param name="g">Green color value.</param>
		/// <param name="b">Blue color value.</param>
		/// <param name="h">Hue color value.</param>
		/// <param name="s">Saturation color value.</param>		
		/// <param name="l">Luminance color value.</param>
		private static void RGBtoHSL(double r, double g, double b, out double h, out double s, out double l)
		{
			// This helper and the two below repeat HslAdjustment's conversion line for line. The
			// two effects only agree while both copies stay identical.
			var max = Math.Max(r, Math.Max(g, b));
			var min = Math.Min(r, Math.Min(g, b));
			var c = max - min;

			l = (max + min) / 2;

			if (c == 0)
			{
				// Achromatic.
				h = 0;
				s = 0;
			}
			else
			{
				// Chromatic.
				s = l > 0.5 ? c / (2 - max - min) : c / (max + min);
				if (max == r)
					h = (g - b) / c + (g < b ? 6 : 0);
				else if (max == g)
					h = (b - r) / c + 2;
				else
					h = (r - g) / c + 4;

				h /= 6;
				h *= 360;
			}
		}

		/// <summary>
		/// Converts an HSL color value to RGB.
		/// Conversion formula adapted from http://en.wikipedia.org/wiki/HSL_color_space.
		/// </summary>
		/// <param name="h">Hue color value.</param>
		/// <param name="s">Saturation color value.</param>
		/// <param name="l">Luminance color value.</param>
		/// <param name="r">Red color value.</param>
		/// <param name="g">Green color value.</param>
		/// <param name="b">Blue color value.</param>
		private static void HSLtoRGB(double h, double s, double l, out double r, out double g, out double b)
		{
			if (s == 0)
			{
				// Achromatic.
				r = g = b = l;
			}
			else
			{
				// Chromatic.
				var q = l < 0.5 ? l * (1 + s) : l + s - l * s;
				var p = 2 * l - q;
				r = HueToRGB(p, q, h + 120);
				g = HueToRGB(p, q, h);
				b = HueToRGB(p, q, h - 120);
			}
		}

		private static double HueToRGB(double p, double q, double currentHue)
		{
			if (currentHue < 0) currentHue += 360;
			if (currentHue >= 360) currentHue -= 360;

			if (currentHue < 60)
				return p + (q - p) * currentHue / 60;
			if (currentHue < 180)
				return q;
			if (currentHue < 240)
				return p + (q - p) * (240 - currentHue) / 60;
			return p;
		}
	}

	/// <summary>
	/// Any visible alpha, however small, becomes fully opaque; only a = 0 stays transparent.
	/// </summary>
	private sealed class AlphaCeilingEffect : IPixelEffect
	{
		private AlphaCeilingEffect() { }

		public static readonly AlphaCeilingEffect Instance =
			new AlphaCeilingEffect();

		public void Apply(ref double b, ref double g, ref double r, ref double a)
		{
			if (a > 0)
				a = 1;
		}
	}

	/// <summary>
	/// Replaces each colour channel with its Rec. 601 luma and leaves alpha as it is. The private
	/// constructor keeps it to the single stateless Instance.
	/// </summary>
	private sealed class GrayscaleEffect : IPixelEffect
	{
		private GrayscaleEffect() { }

		public static readonly GrayscaleEffect Instance =
			new GrayscaleEffect();

		public void Apply(ref double b, ref double g, ref double r, ref double a)
		{
			var grayscale = r * 0.299 + g * 0.587 + b * 0.114;

			r = grayscale;
			g = grayscale;
			b = grayscale;
		}
	}

	/// <summary>
	/// Thresholds luma to pure black or white. A threshold of 200 is about 0.784: pure green's luma
	/// of 0.587 becomes 0, and white's 1 stays 1. A luma equal to the threshold gives 0.
	/// </summary>
	private sealed class BiLevelEffect : IPixelEffect
	{
		private readonly double threshold;

		public BiLevelEffect(byte biLevel)
		{
			//0 corresponds to 0 and 255 corresponds to 1.0,
			this.threshold = (double) biLevel / 255;
		}

		public void Apply(ref double b, ref double g, ref double r, ref double a)
		{
			var grayscale = r * 0.299 + g * 0.587 + b * 0.114 > threshold ? 1 : 0;

			r = grayscale;
			g = grayscale;
			b = grayscale;
		}
	}

	/// <summary>
	/// Makes one exact packed colour fully transparent while keeping its colour channels. All four
	/// channels must match, so a pixel whose alpha differs from the key's alpha byte is not keyed.
	/// </summary>
	private sealed class ColorKeyEffect : IPixelEffect
	{
		private readonly double emuR;
		private readonly double emuG;
		private readonly double emuB;
		private readonly double emuA;

		public ColorKeyEffect(int c)
		{
			this.emuB = (c & 0xff) / 255.0;
			this.emuG = ((c >> 8) & 0xff) / 255.0;
			this.emuR = ((c >> 16) & 0xff) / 255.0;
			this.emuA = ((c >> 24) & 0xff) / 255.0;
		}

		public void Apply(ref double b, ref double g, ref double r, ref double a)
		{
			if (r == this.emuR && g == this.emuG && b == this.emuB && a == this.emuA)
			{
				a = 0;
			}
		}
	}

	/// <summary>
	/// Flips alpha so opaque becomes transparent; 0.25 becomes 0.75.
	/// </summary>
	private sealed class AlphaInverseEffect : IPixelEffect
	{
		private AlphaInverseEffect() { }

		public static readonly AlphaInverseEffect Instance =
			new AlphaInverseEffect();

		public void Apply(ref double b, ref double g, ref double r, ref double a)
		{
			a = 1 - a;
		}
	}

	/// <summary>
	/// Multiplies alpha just as AlphaModEffect does. Both can be present, and their factors then
	/// compound: 0.5 and 0.5 leave a quarter.
	/// </summary>
	private sealed class AlphaModFixEffect : IPixelEffect
	{
		private readonly double alphaModFix;

		public AlphaModFixEffect(double alphaModFix)
		{
			this.alphaModFix = alphaModFix;
		}

		public void Apply(ref double b, ref double g, ref double r, ref double a)
		{
			a = a * alphaModFix;
		}
	}

	/// <summary>
	/// Channels are passed by reference in memory order (b, g, r, a), so each effect edits the
	/// pixel in place. Implementations may leave values outside 0–1.
	/// </summary>
	private interface IPixelEffect
	{
		void Apply(ref double b, ref double g, ref double r, ref double a);
	}
}
