/*
 * Smooths a frame with a filter whose weights are all equal. The number of weights comes from the
 * quantizer's maximum colour count. Each ProcessSlices call builds a fresh dlk filter over those
 * weights, runs it on the image and then disposes it.
 */
using System;

namespace GemBox.Spreadsheet.Pdf;

internal sealed class AveragingFilter<TPixel> : frn<TPixel> where TPixel : unmanaged, IPixel<TPixel>
{
	private readonly float[] weights;

	public AveragingFilter(Configuration configuration, QuantizerOptions options, ImageFrame<TPixel> source, RenderOptions renderOptions)
		: base(configuration, source, renderOptions)
	{
		// An odd count centred on one tap, for example 16 maximum colours gives 16 * 2 + 1 = 33
		// weights.
		int length = options.GetMaxColors() * 2 + 1;
		weights = CreateWeights(length);
	}

	public float[] GetWeights()
	{
		// Returns the stored array itself, so a caller that changes it changes every later pass.
		return weights;
	}

	protected override void ProcessSlices(PixelImage<TPixel> image)
	{
		// The finally block disposes the filter even when bcuo throws.
		dlk<TPixel> filter = new dlk<TPixel>(debs, GetWeights(), false, debr, bcum());
		try
		{
			filter.bcuo(image);
		}
		finally
		{
			((IDisposable)filter).Dispose();
		}
	}

	private static float[] CreateWeights(int length)
	{
		float[] array = new float[length];
		// Every weight is 1/length, so together they sum to 1: 33 weights of 1/33 each.
		array.AsSpan().Fill(1f / (float)length);
		return array;
	}
}
