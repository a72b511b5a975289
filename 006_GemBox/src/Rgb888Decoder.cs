/*
 * Converts three-byte pixels row by row into the target buffer, handing each row's bytes and the
 * pixel format to dux's aswd.
 */
using System;

internal sealed class Rgb888Decoder<TSourcePixel> : PixelSourceBase<TSourcePixel> where TSourcePixel : unmanaged, IItemKey<TSourcePixel>
{
	private readonly fex pixelFormat;

	public Rgb888Decoder(fex pixelFormat)
	{
		this.pixelFormat = pixelFormat;
	}

	public override void DecodePixels(ReadOnlySpan<byte> inBuffer, cqm<TSourcePixel> pixelBufferAccessor, int xIndex, int yIndex, int xLength, int yLength)
	{
		// Rows are read back to back with no padding: a width of 10 advances offset by 30 bytes
		// per row.
		int offset = 0;

		for (int y = yIndex; y < yIndex + yLength; y++)
		{
			var pixelRow = pixelBufferAccessor.akry(y).Slice(xIndex, xLength);

			int length = pixelRow.Length * 3;
			dux<TSourcePixel>.cxtp.aswd(pixelFormat, inBuffer.Slice(offset, length), pixelRow, pixelRow.Length);
			offset += length;
		}
	}
}
