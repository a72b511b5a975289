/*
 * Reads a header at a given position: a primary-table offset, a count, and that many entries, each
 * a 32-bit value followed by a 16-bit value. It then reads the optional primary table and one
 * RawIfdValue per entry, and keeps them together with the owning FourCharCode.
 */
using System.Diagnostics;
using System.IO;

sealed class FontSubtableSet
{
	private readonly struct TableEntry
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly uint offset;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly ushort length;

		public TableEntry(uint offset, ushort length)
		{
			this.offset = offset;
			this.length = length;
		}

		public uint GetOffset() => offset;
		public ushort GetLength() => length;
	}

	private readonly FourCharCode owner;

	private readonly RawIfdValue primaryTable;
	private readonly RawIfdValue[] subtables;

	private FontSubtableSet(RawIfdValue[] subtables, RawIfdValue primaryTable, FourCharCode owner)
	{
		this.subtables = subtables;
		this.primaryTable = primaryTable;
		this.owner = owner;
	}

	public FourCharCode GetOwner() =>
		owner;

	public RawIfdValue PrimaryTable =>
		primaryTable;

	public RawIfdValue[] GetSubtables() =>
		subtables;

	public static FontSubtableSet Read(FourCharCode owner, ByteReader reader, long offset)
	{
		reader.lag(offset, SeekOrigin.Begin);

		ushort primaryOffset = reader.las();
		ushort count = reader.lar();

		// All entries are read first, while the reader sits just past the header, because each
		// table read below takes an explicit position.
		var entries = new TableEntry[count];
		for (int i = 0; i < entries.Length; i++)
		{
			uint entryOffset = reader.laz();
			ushort entryLength = reader.las();
			entries[i] = new (entryOffset, entryLength);
		}

		RawIfdValue primary = null;
		// A zero primary offset means there is no primary table, and PrimaryTable stays null. A
		// count of zero yields an empty subtable array.
		if (primaryOffset > 0)
			primary = RawIfdValue.Read(0, reader, offset + primaryOffset);

		var tables = new RawIfdValue[count];
		for (int i = 0; i < tables.Length; i++)
		{
			TableEntry entry = entries[i];
			tables[i] = RawIfdValue.Read(entry.GetOffset(), reader, offset + entry.GetLength());
		}

		return new (tables, primary, owner);
	}
}
