internal sealed partial class PixelRowConverter
{
	/// <summary>
	/// Sets the shared maxGray and minGray sources, built from 255 and 0, once before any
	/// conversion runs.
	/// </summary>
	static PixelRowConverter()
	{
		maxGray = new NormalizedVector4SourceF(255);
		minGray = new NormalizedVector4SourceF(0);
	}

	public static void Convert<TPixel>(ExecutionSettings rowBytes, ImageBuffer<TPixel> debugPixels, ByteReader sevenBit, ColorType decodeColorSpace, BitDepth maskBpc)
		where TPixel : unmanaged, IPixel<TPixel>
	{
		// Grayscale and Rgb each pick a routine by whether maskBpc is Byte. Every other color type
		// goes to the indexed routine, whatever maskBpc is.
		if (decodeColorSpace == ColorType.Grayscale)
		{
			if (maskBpc == BitDepth.Byte)
				blackAndWhite<TPixel>(rowBytes, debugPixels, sevenBit);
			else
				blackAndWhiteBit<TPixel>(rowBytes, debugPixels, sevenBit);
		}
		else if (decodeColorSpace == ColorType.Rgb)
		{
			if (maskBpc == BitDepth.Byte)
				colorData<TPixel>(rowBytes, debugPixels, sevenBit);
			else
				colorDataBit<TPixel>(rowBytes, debugPixels, sevenBit);
		}
		else
			colorDataIndexed<TPixel>(rowBytes, debugPixels, sevenBit);
	}
}
