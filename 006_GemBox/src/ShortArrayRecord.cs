/*
 * Holds a version and an array of unsigned 16-bit entries read through a BigEndianReader. Read
 * seeks to an absolute offset, then reads the version, a count and that many entries.
 */
using System.IO;
internal sealed class ShortArrayRecord
{
	private ushort version;

	private ushort[] entries;

	public ushort GetVersion()
	{
		return version;
	}

	internal void SetVersion(ushort value)
	{
		version = value;
	}

	public ushort[] GetEntries()
	{
		return entries;
	}

	internal void SetEntries(ushort[] value)
	{
		entries = value;
	}

	/// <summary>
	/// Reading order must match the stored layout: version, then count, then entries. The count is
	/// not stored, so it survives only as the array's length.
	/// </summary>
	public static ShortArrayRecord Read(BigEndianReader reader, long offset)
	{
		reader.SeekTo(offset, SeekOrigin.Begin);
		ShortArrayRecord record = new ShortArrayRecord();
		record.SetVersion(reader.ReadEnumUInt16());
		ushort count = reader.ReadEnumUInt16();
		record.SetEntries(reader.ReadUInt16Array(count));
		return record;
	}
}
