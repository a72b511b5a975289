/*
 * Parses a 16-byte little-endian header at the given offset: an int32 type, an int16 version at
 * +4, int16 flags at +6 and an int64 size at +8.
 */
using System.Runtime.Versioning;

#nullable enable

internal sealed class RecordHeader3
{
	private int type;

	private short version;

	private short flags;

	private long size;

	public RecordHeader3(byte[] data, int offset)
	{
		type = LittleEndianHelper.ReadInt32(data, offset);
		version = LittleEndianHelper.ReadInt16(data, offset + 4);
		flags = LittleEndianHelper.ReadInt16(data, offset + 6);
		size = LittleEndianHelper.ReadInt64(data, offset + 8);
	}
}
