/*
 * Turns each pixel of a region into one of two colors by comparing it with the mean of a square
 * window around it. Window totals come from an integral image, so each window costs four reads
 * however large it is. The outer filter keeps a PixelFilter, and the nested state struct carries
 * what a per-row pass needs. That pass writes its results back into the same pixel view it reads
 * from.
 */
using System;
using System.Runtime.CompilerServices;

internal sealed class AdaptiveThresholdFilter<TPixel> : PixelOperationBase<TPixel>
	where TPixel : unmanaged, IPixel<TPixel>
{
	private PixelFilter filter;

	public AdaptiveThresholdFilter(ComputeStream stream, PixelFilter filter, PixelImage<TPixel> source, PixelBounds bounds)
		: base(stream, source, bounds)
	{
		this.filter = filter;
	}

	private readonly struct AdaptiveThresholdState : IPixelOperation
	{
		private readonly PixelBounds bounds;
		private readonly PixelMemoryView<TPixel> pixels;
		private readonly PixelMemoryView<ulong> integralImage;
		private readonly TPixel lightColor;
		private readonly TPixel darkColor;
		private readonly float threshold;
		private readonly int startX;
		private readonly int endX;
		private readonly int startY;
		private readonly byte radius;

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public AdaptiveThresholdState(PixelBounds bounds, PixelMemoryView<TPixel> pixels, PixelMemoryView<ulong> integralImage, TPixel lightColor, TPixel darkColor, float threshold, byte radius, int startX, int endX, int startY)
		{
			this.bounds = bounds;
			this.pixels = pixels;
			this.integralImage = integralImage;
			this.lightColor = lightColor;
			this.darkColor = darkColor;
			this.threshold = threshold;
			this.startX = startX;
			this.endX = endX;
			this.startY = startY;
			this.radius = radius;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public void ProcessColumn(int y)
		{
			ColorAccumulator accumulator = default;
			Span<TPixel> row = this.pixels.GetRow(y);

			for (int x = this.startX; x < this.endX; x++)
			{
				TPixel pixel = row[x];
				pixel.ToAccumulator(ref accumulator);

				// Window corners are taken relative to the region origin and clamped to the
				// region, so pixels near an edge get a smaller window. With radius 2 and x at the
				// region's left edge, x1 = max(-1, 0) = 0 and x2 = min(3, width - 1).
				int x1 = Math.Max(x - this.startX - this.radius + 1, 0);
				int x2 = Math.Min(x - this.startX + this.radius + 1, this.bounds.GetWidth() - 1);
				int y1 = Math.Max(y - this.startY - this.radius + 1, 0);
				int y2 = Math.Min(y - this.startY + this.radius + 1, this.bounds.GetHeight() - 1);

				// The pixel count of the window comes from the corner differences; corners (0,0)
				// and (3,3) give 3 * 3 = 9.
				uint count = (uint)((x2 - x1) * (y2 - y1));
				// This is a summed-area lookup: the bottom-right total, minus the two outer
				// strips, plus the top-left block that was subtracted twice. The result is clamped
				// to long.MaxValue so the signed conversion cannot wrap.
				long sum = (long)Math.Min(this.integralImage[x2, y2] - this.integralImage[x1, y2] - this.integralImage[x2, y1] + this.integralImage[x1, y1], (ulong)long.MaxValue);

				// Multiplying the accumulated red + green + blue by the count tests value <= mean
				// * threshold without a division. With count 9, total 900 and threshold 0.85, a
				// channel sum of 85 or less goes dark, since 85 * 9 = 765 = 900 * 0.85.
				if ((accumulator.Red + accumulator.Green + accumulator.Blue) * (long)count <= sum * this.threshold)
					this.pixels[x, y] = this.darkColor;
				else
					this.pixels[x, y] = this.lightColor;
			}
		}
	}
}
