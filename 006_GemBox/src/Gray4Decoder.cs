/*
 * Decodes 4-bit gray samples packed two per byte, high nibble first. Each sample is inverted, so
 * nibble 0 becomes white. PixelDecoderFactory picks this decoder for WhiteIsZero4.
 */
using System;

internal sealed class Gray4Decoder<TSourcePixel> : PixelSourceBase<TSourcePixel> where TSourcePixel : unmanaged, IItemKey<TSourcePixel>
{
	public override void DecodePixels(ReadOnlySpan<byte> inBuffer, cqm<TSourcePixel> pixelBufferAccessor, int xIndex, int yIndex, int xLength, int yLength)
	{
		var pixel = default(TSourcePixel);
		var gray = default(dtf);

		int offset = 0;
		bool hasOddColumn = (xLength & 1) == 1;
		int lastColumn = xIndex + xLength - 1;

		for (int y = yIndex; y < yIndex + yLength; y++)
		{
			for (int x = xIndex; x < lastColumn; x += 2)
			{
				byte packed = inBuffer[offset++];

				// Takes 15 minus the nibble and multiplies by 0x11, which gives the 0–255 range
				// reversed: nibble 0 gives 255, nibble 5 gives 170.
				gray.__ne6098b39c24b6ef9f788ae1c((byte)((15 - (packed >> 4)) * 0x11));
				pixel.__nb10efb70298594f85cad8efb(gray);
				pixelBufferAccessor[x, y] = pixel;

				gray.__ne6098b39c24b6ef9f788ae1c((byte)((15 - (packed & 0x0F)) * 0x11));
				pixel.__nb10efb70298594f85cad8efb(gray);
				pixelBufferAccessor[x + 1, y] = pixel;
			}

			// An odd width ends each row with one byte whose low nibble is dropped.
			if (hasOddColumn)
			{
				byte packed = inBuffer[offset++];

				gray.__ne6098b39c24b6ef9f788ae1c((byte)((15 - (packed >> 4)) * 0x11));
				pixel.__nb10efb70298594f85cad8efb(gray);
				pixelBufferAccessor[lastColumn, y] = pixel;
			}
		}
	}
}
