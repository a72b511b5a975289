/*
 * Turns a segment of one pixel row into a two-color mask. PixelFilter holds the row source, a
 * column offset, the two colors, a byte threshold and a mode. Apply converts the segment into a
 * caller-supplied RgbPixel buffer and computes one measure per pixel for the mode. It writes
 * matchColor where the measure reaches the threshold and otherColor everywhere else.
 */
using System;
using System.Runtime.CompilerServices;

internal sealed class ColorFilter<TPixel> : FilterBase<TPixel> where TPixel : unmanaged, IElement<TPixel>
{
	private readonly FilterSettings settings;

	public ColorFilter(FilterContext context, FilterSettings settings, FrameState<TPixel> state, FilterOptions options)
		: base(context, state, options)
	{
		this.settings = settings;
	}

	private readonly struct PixelFilter
	{
		private readonly int offset;
		private readonly PixelRowSource<TPixel> rows;
		private readonly TPixel matchColor;
		private readonly TPixel otherColor;
		private readonly byte threshold;
		private readonly ColorFilterMode mode;
		private readonly FilterContext context;

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public PixelFilter(int offset, PixelRowSource<TPixel> rows, TPixel matchColor, TPixel otherColor, byte threshold, ColorFilterMode mode, FilterContext context)
		{
			this.offset = offset;
			this.rows = rows;
			this.matchColor = matchColor;
			this.otherColor = otherColor;
			this.threshold = threshold;
			this.mode = mode;
			this.context = context;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public void Apply(int row, Span<RgbPixel> buffer)
		{
			// The slice starts at offset and takes buffer's length, so the buffer decides how many
			// pixels are filtered. A segment that runs past the end of the row makes Slice throw.
			Span<TPixel> pixels = this.rows.xuu(row).Slice(this.offset, buffer.Length);
			// This call must come before the switch, because every mode loop reads buffer and then
			// overwrites pixels in place.
			TransformDispatcher<TPixel>.cgan.__n8d68f37dbfaf009c41503f8a(this.context, pixels, buffer);

			// There is no default case, so any other mode value writes no pixels.
			switch (this.mode)
			{
				case ColorFilterMode.Luminance:
				{
					for (int i = 0; i < pixels.Length; i++)
					{
						RgbPixel rgb = buffer[i];
						byte luminance = PixelMath.ayis(rgb.aynv, rgb.aynw, rgb.aynx);
						// The comparison uses >=, so a threshold of 0 sends every pixel to
						// matchColor.
						pixels[i] = luminance >= this.threshold ? this.matchColor : this.otherColor;
					}
					break;
				}

				case ColorFilterMode.Saturation:
				{
					// Maps the byte onto the 0–1 saturation scale. For example, threshold 128
					// gives a limit of about 0.502, and (200,100,100), whose saturation is about
					// 0.476, gets otherColor.
					float limit = this.threshold / 255f;
					for (int i = 0; i < pixels.Length; i++)
						pixels[i] = GetSaturation(buffer[i]) >= limit ? this.matchColor : this.otherColor;
					break;
				}

				case ColorFilterMode.MaxChroma:
				{
					// The distance reaches at most about 128, so threshold 255 gives a limit of
					// 127.5. A gray pixel measures about 0.5, so thresholds 0 and 1 match every
					// gray.
					float limit = this.threshold / 2f;
					for (int i = 0; i < pixels.Length; i++)
						pixels[i] = GetChromaDistance(buffer[i]) >= limit ? this.matchColor : this.otherColor;
					break;
				}
			}
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		private static float GetSaturation(RgbPixel pixel)
		{
			float red = pixel.aynv / 255f;
			float green = pixel.aynw / 255f;
			float blue = pixel.aynx / 255f;

			float max = MathF.Max(red, MathF.Max(green, blue));
			float min = MathF.Min(red, MathF.Min(green, blue));
			float delta = max - min;

			// Gray pixels, black included, return 0 here. For black this also avoids dividing by
			// max + min = 0.
			if (MathF.Abs(delta) < MathConstants.unv)
				return 0f;

			// This is HSL saturation. For example, (255,0,0) has lightness 0.5, so the result is 1
			// / (1 + 0) = 1.
			if ((max + min) / 2f <= 0.5f)
				return delta / (max + min);

			return delta / (2f - max - min);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		private static float GetChromaDistance(RgbPixel pixel)
		{
			float red = pixel.aynv;
			float green = pixel.aynw;
			float blue = pixel.aynx;

			// Cb and Cr use the JFIF full-range formulas, with aynv, aynw and aynx taken as R, G
			// and B. Any gray input gives Cb = Cr = 128.
			float cb = 128f + (-0.168736f * red - 0.331264f * green + 0.5f * blue);
			float cr = 128f + (0.5f * red - 0.418688f * green - 0.081312f * blue);

			return MathF.Max(MathF.Abs(cb - 127.5f), MathF.Abs(cr - 127.5f));
		}
	}
}
