/*
 * Chooses the decoding stream for an image compression format. Every decoder receives the base
 * stream, header, current page and page count.
 */
using System.IO;

internal static class DecoderFactory
{
	/// <summary>
	/// Only Deflate and Lzw receive pagesPerRow, and only Deflate receives parser.
	/// </summary>
	public static EncoderBase CreateDecoder(ImageFormat type, Stream baseStream, MemoryPool header, int currentPage, int numPages, jp parser, ImagePlacement pagesPerRow)
	{
		switch (type)
		{
			// Jpeg always gets ImagePlacement.None, whatever pagesPerRow holds.
			case ImageFormat.Jpeg: return new cot(baseStream, header, currentPage, numPages, ImagePlacement.None);
			case ImageFormat.PackBits:
				return new PackBitsStream(baseStream, header, currentPage, numPages);

			case ImageFormat.Deflate:
				return new jfm(baseStream, header, currentPage, numPages, pagesPerRow, parser);

			case ImageFormat.Lzw:
				return new LzwDecodingStream(baseStream, header, currentPage, numPages, pagesPerRow);
			case ImageFormat.CcittGroup3Fax:
				// Group 3 fax and Ccitt1D share doi and differ only in the boolean, which is false
				// here and true for 1D.
				return new doi(baseStream, header, currentPage, numPages, false);

			case ImageFormat.CcittGroup4Fax:
				return new Group4FaxStream(baseStream, header, currentPage, numPages);

			case ImageFormat.Ccitt1D:
				return new doi(baseStream, header, currentPage, numPages, true);

			// These five formats all fall through to the same hjh stream.
			case ImageFormat.OldDeflate:
			case ImageFormat.OldJpeg:
			case ImageFormat.None:
			case ImageFormat.ItuTRecT82:
			case ImageFormat.ItuTRecT43:
				return new hjh(baseStream, header, currentPage, numPages);

			default:
				// Any other format throws an exception built from the format's name.
				throw ExceptionThrower.uad(type.ToString());
		}
	}
}
