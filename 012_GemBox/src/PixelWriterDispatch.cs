/*
 * Routes PBM pixel data to a row writer chosen by color type and sample size; the static
 * constructor sets the sample bounds to 0 and 255.
 */
using System;
using System.Numerics;
using System.Runtime.CompilerServices;

internal sealed partial class PixelWriterDispatch
{
	static PixelWriterDispatch()
	{
		MaxSample = new PixelValueB(byte.MaxValue);
		MinSample = new PixelValueB(0);
	}

	public static void WritePixels<TPixel>(RenderContext context, RowAccessor<TPixel> rows, ByteSource source, PbmColorType colorType, SampleSize sampleSize) where TPixel : unmanaged, IElement<TPixel>
	{
		if (colorType == PbmColorType.Grayscale)
		{
			if (sampleSize == SampleSize.Byte)
			{
				WriteGrayscaleBytes(context, rows, source);
			}
			else
			{
				// Any sample size other than Byte takes the wide path.
				WriteGrayscaleWide(context, rows, source);
			}
		}
		else if (colorType == PbmColorType.Rgb)
		{
			if (sampleSize == SampleSize.Byte)
			{
				WriteRgbBytes(context, rows, source);
			}
			else
			{
				WriteRgbWide(context, rows, source);
			}
		}
		else
		{
			// Any color type other than grayscale or RGB goes to the generic writer.
			WriteGeneric(context, rows, source);
		}
	}
}
