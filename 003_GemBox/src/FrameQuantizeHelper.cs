/*
 * Converts a region of a pixel image into a frame of palette indexes through a struct quantizer
 * passed by reference. Quantize combines the requested bounds with the source's bruu() value into
 * a region of interest, sizes the new frame from that region, and calls QuantizeCore. QuantizeCore
 * either maps each pixel itself or, when the quantizer has a ditherer, hands the whole region to
 * the ditherer, which then works on a disposable copy of the source.
 */
using System;
using System.Runtime.CompilerServices;

internal static class FrameQuantizeHelper
{
	public static void ThrowIfEmpty<TPixel>(in ReadOnlyMemory<TPixel> palette) where TPixel : unmanaged, IPixel<TPixel>
	{
		// Only a default memory throws; the check compares with default, not by length.
		if (palette.Equals(default(ReadOnlyMemory<TPixel>)))
		{
			throw new InvalidOperationException(StringTable.GetLabel(-535572554));
		}
	}

	public static PixelFrame2<TPixel> Quantize<TFrameQuantizer, TPixel>(ref TFrameQuantizer quantizer, PixelImage<TPixel> source, RenderOptions bounds) where TFrameQuantizer : struct, IFrameQuantizer<TPixel> where TPixel : unmanaged, IPixel<TPixel>
	{
		Guard.NotNull(source, StringTable.GetLabel(-535614444));
		RenderOptions interest = RenderOptions.asxa(source.bruu(), bounds);
		PixelFrame2<TPixel> destination = new PixelFrame2<TPixel>(quantizer.denq, interest.aswl(), interest.aswn(), quantizer.__n5487d3ee81baf463a9942f6b());
		if (quantizer.denr.bthv() == null)
		{
			QuantizeCore(ref quantizer, source, destination, interest);
		}
		else
		{
			// The ditherer gets a clone, so whatever it does to pixels stays off the caller's
			// image; the clone is disposed once the frame is filled.
			using (PixelImage<TPixel> clone = source.cags())
			{
				QuantizeCore(ref quantizer, clone, destination, interest);
			}
		}

		return destination;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	private static void QuantizeCore<TFrameQuantizer, TPixel>(ref TFrameQuantizer quantizer, PixelImage<TPixel> source, PixelFrame2<TPixel> destination, RenderOptions interest) where TFrameQuantizer : struct, IFrameQuantizer<TPixel> where TPixel : unmanaged, IPixel<TPixel>
	{
		int y, x;
		DitherStrategy ditherer = quantizer.denr.bthv();
		PixelBuffer2<TPixel> pixels = source.dejs;
		if (ditherer == null)
		{
			int top = interest.aswu();
			int left = interest.aswx();
			// Each index lands at (x - aswx(), y - aswu()) in the frame.
			for (y = interest.aswj(); y < top + interest.aswn(); y++)
			{
				System.Span<TPixel> sourceRow = pixels.cfkg(y);
				System.Span<byte> destinationRow = destination.bajx(y - top);
				for (x = interest.aswx(); x < interest.aswv(); x++)
				{
					TPixel transformed;
					destinationRow[x - left] = Unsafe.AsRef(ref quantizer).__n7fd824954b19c3d913c0981e(sourceRow[x], out transformed);
				}
			}

			return;
		}

		ditherer.__n64640472dd3cccc42ebcb040(ref quantizer, source, destination, interest);
	}
}
