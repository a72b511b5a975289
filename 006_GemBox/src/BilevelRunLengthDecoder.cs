/*
 * Fills a bit-packed row buffer from the items of a Jpeg2000Reader. Each item writes aqpv() bits,
 * set to bibi when aqpt() is true and to bibj otherwise, and the photometric mode swaps those two
 * values. When the pixel count reaches apmm(), the reader is reinitialized and the bit position is
 * padded to a byte boundary; going past apmm() throws.
 */
using System;

internal sealed partial class BilevelRunLengthDecoder : BilevelDecoderBase
{
	public BilevelRunLengthDecoder(MemoryPool memoryPool, DecoderSettings settings, int width, int height, PhotometricMode photometricMode)
		: base(memoryPool, width, height, ImagePlacement.None)
	{
		bibk = settings;
		bool whiteIsZero = photometricMode == PhotometricMode.WhiteIsZero;
		bibi = (byte)((!whiteIsZero) ? 1 : 0);
		bibj = (byte)(whiteIsZero ? 1 : 0);
	}

	private DecoderSettings GetSettings()
	{
		return bibk;
	}

	protected override void DecodeRow(ByteReader byteReader, int startLine, int lineCount, Span<byte> row)
	{
		using Jpeg2000Reader decoder = new Jpeg2000Reader(byteReader, GetSettings(), startLine, apmq());
		row.Clear();
		uint bitPosition = 0u;
		uint rowPixels = 0u;
		while (decoder.HasMoreItems())
		{
			decoder.aqpx();
			if (decoder.aqpv() > 0)
			{
				if (decoder.aqpt())
				{
					BitWriter.WriteBits(row, (int)bitPosition, decoder.aqpv(), bibi);
				}
				else
				{
					BitWriter.WriteBits(row, (int)bitPosition, decoder.aqpv(), bibj);
				}
				bitPosition += decoder.aqpv();
				rowPixels += decoder.aqpv();
			}
			if (rowPixels == apmm())
			{
				decoder.Reinitialize();
				rowPixels = 0u;
				// Example: bitPosition 13 gives 8 - 5 = 3 zero bits, reaching 16; an already
				// aligned position gives 8, which the check below skips.
				uint padding = 0x8u - (bitPosition & 7u);
				if (padding != 8)
				{
					BitWriter.WriteBits(row, (int)bitPosition, padding, 0);
					bitPosition += padding;
				}
			}
			if (rowPixels > apmm())
			{
				ExceptionThrower.uab(ResourceStrings.GetString(-1865279303));
			}
		}
	}

	protected override void OnCompleted(bool completed)
	{
	}
}
