/*
 * Maps each pixel of a source region to a quantizer's palette and writes the result into a new
 * buffer. The buffer is sized to the part of the source that the requested bounds cover. Without a
 * dither, each pixel is quantized on its own; with one, the dither runs over a disposable clone of
 * the source.
 */
using System;
using System.Runtime.CompilerServices;

/// <exclude/>
static class FrameQuantization
{
	public static void EnsureNotEmpty<TPixel>(in ReadOnlyMemory<TPixel> palette) where TPixel : unmanaged, IPixel<TPixel>
	{
		// Throws only when palette equals the default ReadOnlyMemory value.
		if (palette.Equals(default(ReadOnlyMemory<TPixel>)))
			throw new InvalidOperationException(ResourceStrings.GetString(-1865161889));
	}

	public static OwnedBuffer<TPixel> Quantize<TFrameQuantizer, TPixel>(ref TFrameQuantizer quantizer, Chunk<TPixel> source, Context bounds) where TFrameQuantizer : struct, IFrameQuantizer<TPixel> where TPixel : unmanaged, IPixel<TPixel>
	{
		Guard.NotNull(source, ResourceStrings.GetString(-1865252223));

		// Only the part of bounds that lies inside the source is quantized.
		var interest = Context.Intersect(source.GetBounds(), bounds);
		var destination = new OwnedBuffer<TPixel>(quantizer.Configuration, interest.GetWidth(), interest.GetHeight(), quantizer.GetPalette());

		if (quantizer.Options.GetDither() == null)
			QuantizeRows(ref quantizer, source, destination, interest);
		else
		{
			// The dither gets a clone that is disposed afterwards, so any pixel changes it makes
			// never reach source.
			using (var clone = source.Clone())
				QuantizeRows(ref quantizer, clone, destination, interest);
		}

		return destination;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	static void QuantizeRows<TFrameQuantizer, TPixel>(ref TFrameQuantizer quantizer, Chunk<TPixel> source, OwnedBuffer<TPixel> destination, Context interest) where TFrameQuantizer : struct, IFrameQuantizer<TPixel> where TPixel : unmanaged, IPixel<TPixel>
	{
		var dither = quantizer.Options.GetDither();
		var pixels = source.PixelBuffer;

		if (dither == null)
		{
			var top = interest.GetTop();
			var left = interest.GetLeft();

			// Source rows and columns use absolute coordinates; destination ones subtract top and
			// left, so the region's corner lands at (0, 0).
			for (int y = interest.GetY(), x; y < interest.GetY() + interest.GetHeight(); y++)
			{
				var sourceRow = pixels.GetRowSpan(y);
				var destinationRow = destination.GetSpan(y - top);
				for (x = interest.GetLeft(); x < interest.GetRight(); x++)
					destinationRow[x - left] = Unsafe.AsRef(in quantizer).GetQuantizedColor(sourceRow[x], out _);
			}
		}
		else
			dither.ApplyQuantizationDither(ref quantizer, source, destination, interest);
	}
}
