/*
 * Reads a header value, then a count-prefixed array of ushort offsets, starting from an absolute
 * reader position.
 */
using System.IO;

internal sealed class OffsetTable2
{
	private ushort headerValue;

	private ushort[] offsets;

	public OffsetTable2()
	{
	}

	public ushort GetHeaderValue()
	{
		return headerValue;
	}

	internal void SetHeaderValue(ushort value)
	{
		headerValue = value;
	}

	public ushort[] GetOffsets()
	{
		return offsets;
	}

	internal void SetOffsets(ushort[] value)
	{
		offsets = value;
	}

	public static OffsetTable2 Read(ByteReader reader, long position)
	{
		// Seeks from the beginning of the stream, so position is absolute rather than relative to
		// the current location.
		reader.lag(position, SeekOrigin.Begin);
		OffsetTable2 table = new OffsetTable2();
		table.SetHeaderValue(reader.lar());
		ushort count = reader.lar();
		table.SetOffsets(reader.lat((int)count));
		return table;
	}
}
