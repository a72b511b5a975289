/*
 * Decodes 4-bit samples into the pixels of a rectangle. Each byte packs two samples, high nibble
 * first, and each sample is scaled to 8 bits, so 0 stays 0 and 15 becomes 255. PixelDecoderFactory
 * picks this decoder for BlackIsZero4.
 */
using System;

internal sealed class BlackIs4BitDecoder<TSourcePixel> : PixelSourceBase<TSourcePixel> where TSourcePixel : unmanaged, IItemKey<TSourcePixel>
{
	public override void DecodePixels(ReadOnlySpan<byte> inBuffer, cqm<TSourcePixel> pixelBufferAccessor, int xIndex, int yIndex, int xLength, int yLength)
	{
		int x, y;
		var pixel = new TSourcePixel();

		int offset = 0;
		var pixelRgb24 = default(dtf);
		// An odd width leaves one sample in each row's last byte. Its low nibble is skipped, so
		// every row starts on a fresh byte.
		bool odd = (xLength & 1) == 1;

		for (y = yIndex; y < yIndex + yLength; y++)
		{
			for (x = xIndex; x < xIndex + xLength - 1; x += 2)
			{
				byte combinedSamples = inBuffer[offset++];

				byte sample;

				// Multiplying by 0x11 copies the nibble into both halves of the byte: 0xA becomes
				// 0xAA, which is 170.
				sample = (byte)(((combinedSamples & 0xF0) >> 4) * 0x11);
				pixelRgb24.__ne6098b39c24b6ef9f788ae1c(sample);
				pixel.__nb10efb70298594f85cad8efb(pixelRgb24);
				pixelBufferAccessor[x, y] = pixel;

				sample = (byte)((combinedSamples & 0x0F) * 0x11);
				pixelRgb24.__ne6098b39c24b6ef9f788ae1c(sample);
				pixel.__nb10efb70298594f85cad8efb(pixelRgb24);
				pixelBufferAccessor[x + 1, y] = pixel;
			}

			if (odd)
			{
				byte sample = (byte)(((inBuffer[offset++] & 0xF0) >> 4) * 0x11);
				pixelRgb24.__ne6098b39c24b6ef9f788ae1c(sample);
				pixel.__nb10efb70298594f85cad8efb(pixelRgb24);
				pixelBufferAccessor[xIndex + xLength - 1, y] = pixel;
			}
		}
	}
}
