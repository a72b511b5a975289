/*
 * Reads a stream as TIFF, all through ImageReaderBase.
 */
using System.IO;

internal sealed class StubTiffReader : ImageReaderBase
{
	public StubTiffReader(Stream stream) : base(stream, ImageFormat2.Tiff)
	{
	}
}
