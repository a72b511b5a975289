/*
 * Fills image rows by tiling a 2D pattern matrix. For each scanline position, coverage is scaled
 * by opacity and clamped to 0–1. The color is taken from the pattern at (x+i) mod columns and y
 * mod rows. The result is then blended into the destination row. Amount and color spans come from
 * one row buffer sized to the source width.
 */
using System;

internal sealed partial class MaskedProcessor : Equatable
{
	private sealed class TiledRenderer<TPixel> : BrushRendererBase<TPixel> where TPixel : unmanaged, IPixel<TPixel>
	{
		private readonly Matrix2<TPixel> pattern;
		private readonly RowBuffer<TPixel> rowCache;
		private bool disposed;

		public TiledRenderer(ImageCache cache, EncoderOptions2 options, ImageSource4<TPixel> source, in Matrix2<TPixel> pattern) : base(cache, options, source)
		{
			this.pattern = pattern;
			rowCache = new RowBuffer<TPixel>(cache.GetOptions(), source.GetWidth(), false);
		}

		internal TPixel GetTexel(int x, int y)
		{
			// A column count of 4 maps x = 10 to column 2. Coordinates must be non-negative,
			// because C# % keeps the sign of a negative input.
			x %= pattern.Columns;
			y %= pattern.Rows;
			return pattern[y, x];
		}

		public override void Render(Span<float> scanline, int x, int y)
		{
			int patternY = y % pattern.Rows;
			Span<float> amounts = rowCache.GetAmounts().Slice(0, scanline.Length);
			Span<TPixel> colors = rowCache.GetColors().Slice(0, scanline.Length);

			for (int i = 0; i < scanline.Length; i++)
			{
				amounts[i] = SpanExtensions.Clamp(scanline[i] * GetOptions().GetOpacity(), 0f, 1f);
				int patternX = (x + i) % pattern.Columns;
				colors[i] = pattern[patternY, patternX];
			}

			// The row must have scanline.Length pixels from x onward, or Slice throws.
			Span<TPixel> destination = Source.PixelBuffer.GetRowSpan(y).Slice(x, scanline.Length);
			Blender.Blend(GetCache(), destination, destination, colors, amounts);
		}

		protected override void ReleaseResources(bool disposing)
		{
			if (disposed)
				return;

			// The base resources are released first, then the row buffer; the disposed flag makes
			// repeated calls do nothing.
			base.ReleaseResources(disposing);
			if (disposing)
				rowCache.Dispose();

			disposed = true;
		}
	}
}
