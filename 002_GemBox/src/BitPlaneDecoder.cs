/*
 * Decodes packed RGB samples into an image buffer region, scaling each channel to the 0–1 range.
 * The constructor derives per-channel bit widths and maximum values from the color depth.
 * DecodeColorBits then walks the region row by row, reading red, green and blue bit fields in that
 * order for each pixel through a single BitReader.
 */
using System;
using System.Numerics;

internal sealed class BitPlaneDecoder<T> : PixelDecoderBase<T> where T : unmanaged, IPixel<T>
{
	private readonly Int32 _redScale;
	private readonly Int32 _greenScale;
	private readonly Int32 _blueScale;

	private readonly Single _redMaxValue;
	private readonly Single _greenMaxValue;
	private readonly Single _blueMaxValue;

	public BitPlaneDecoder(ColorDepthInfo pixelRepresentation)
	{
		_redScale = pixelRepresentation.BitsPerRedSample;
		_greenScale = pixelRepresentation.BitsPerGreenSample;
		_blueScale = pixelRepresentation.BitsPerBlueSample;

		// The maximum is 2^bits − 1, so a 5-bit channel gives 31; a raw 31 maps to 1.0 and a raw
		// 15 to about 0.48.
		_redMaxValue = (1 << _redScale) - 1f;
		_greenMaxValue = (1 << _greenScale) - 1f;
		_blueMaxValue = (1 << _blueScale) - 1f;
	}

	public override void DecodeColorBits(ReadOnlySpan<Byte> encodedPixels, ImageBuffer<T> pixels, Int32 x, Int32 y, Int32 width, Int32 height)
	{
		Single red, green, blue;
		T pixel = default;
		Span<T> pixelRow = null;

		// One reader spans all rows, so the bit position carries from pixel to pixel within a row.
		BitReader bitReader = new BitReader(encodedPixels);

		for (Int32 eH = y; eH < y + height; eH++)
		{
			pixelRow = pixels.GetArea(eH);
			Span<T> pixelRowDestination = pixelRow.Slice(x, width);

			for (Int32 eW = 0; eW < pixelRowDestination.Length; eW++)
			{
				red = bitReader.ReadBits((UInt32)_redScale) / _redMaxValue;
				green = bitReader.ReadBits((UInt32)_greenScale) / _greenMaxValue;
				blue = bitReader.ReadBits((UInt32)_blueScale) / _blueMaxValue;

				// Alpha is always written as fully opaque, since the encoding holds only three
				// channels.
				pixel.FromVector4(new Vector4(red, green, blue, 1.0f));
				pixelRowDestination[eW] = pixel;
			}

			// Runs once after each row's last pixel, before the next row starts reading.
			bitReader.SkipBits();
		}
	}
}
