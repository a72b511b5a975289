/*
 * Immutable JPEG box header: offset, size field, kind and extended length. ComputeBounds turns
 * these into a payload position; ToString adds the size only when positive.
 */
using System.Globalization;
using System.IO;

internal readonly struct ChunkHeader2
{
	private readonly long offset;

	private readonly int size;

	private readonly JpegBoxType kind;

	private readonly long length;

	public ChunkHeader2(long offset, int size, JpegBoxType kind, long length)
	{
		this.offset = offset;
		this.size = size;
		this.kind = kind;
		this.length = length;
	}

	public long Offset()
	{
		return offset;
	}

	public int Size()
	{
		return size;
	}

	public JpegBoxType Kind()
	{
		return kind;
	}

	public long Length()
	{
		return length;
	}

	/// <summary>
	/// Size 0 means the payload runs to the end of the stream. Size 1 means a 16-byte header with
	/// the real size in Length. Any other size is the whole box, so the 8-byte header is
	/// subtracted. For example, read 100, offset 20, size 50 gives start 128 and length 42.
	/// </summary>
	public void ComputeBounds(long headerHasBeenRead, Stream stream, out long dataStart, out long dataLength)
	{
		switch (Size())
		{
		case 0:
			dataStart = headerHasBeenRead + Offset() + 8;
			dataLength = stream.Length - dataStart;
			break;
		case 1:
			dataStart = headerHasBeenRead + Offset() + 16;
			dataLength = Length() - 16;
			break;
		default:
			dataStart = headerHasBeenRead + Offset() + 8;
			dataLength = Size() - 8;
			break;
		}
	}

	public override string ToString()
	{
		string text = Kind().ToString() + StringTable.GetLabel(-535657552) + EnumHelper.GetDescription<JpegBoxType>(Kind()) + StringTable.GetLabel(-535621368);
		if (Size() > 0)
		{
			text = text + StringTable.GetLabel(-535358140) + Size().ToString(CultureInfo.InvariantCulture);
		}
		return text;
	}
}
