/*
 * Holds the parameters for one content read: the owning PdfStream, the underlying stream, a start
 * offset, and a slice count and slice size. The constructor sets them once and each has a getter.
 */
using System.IO;

internal sealed class ContentRequest
{
	private readonly PdfStream owner;
	private readonly Stream baseStream;
	private readonly long offset;
	private readonly int sliceCount;
	private readonly int sliceSize;

	public ContentRequest(PdfStream owner, Stream stream, long offset, int sliceCount, int sliceSize)
	{
		this.owner = owner;
		this.baseStream = stream;
		this.offset = offset;
		this.sliceCount = sliceCount;
		this.sliceSize = sliceSize;
	}

	public PdfStream Owner()
	{
		return owner;
	}

	public Stream BaseStream()
	{
		return baseStream;
	}

	public long Offset()
	{
		return offset;
	}

	public int SliceCount()
	{
		return sliceCount;
	}

	public int SliceSize()
	{
		return sliceSize;
	}
}
