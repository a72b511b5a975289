/*
 * Holds the five fields of a font file's table directory header and writes them back in the order
 * they are stored. Create expects the caller to have already read the version and the table count,
 * and it reads the remaining three 16-bit fields from the reader. Write emits one 32-bit value and
 * four 16-bit values, 12 bytes in all. ToString formats the fields through a resource format
 * string and shows Version as a FontTag.
 */
using System;
using System.Diagnostics;

internal readonly struct FontDirectoryHeader
{
	private FontDirectoryHeader(uint version, ushort numTables, ushort searchRange, ushort entrySelector, ushort rangeShift)
	{
		this.Version = version;
		this.NumTables = numTables;
		this.SearchRange = searchRange;
		this.EntrySelector = entrySelector;
		this.RangeShift = rangeShift;
	}

	internal static FontDirectoryHeader Create(uint version, ushort numTables, FieldReader reader)
	{
		// The three trailing fields are taken from the reader as stored and are not recomputed
		// from numTables.
		return new FontDirectoryHeader(version, numTables, reader.ReadUInt16(), reader.ReadUInt16(), reader.ReadUInt16());
	}

	internal void Write(PackedWriter writer)
	{
		writer.WriteUInt32AsInt32(this.Version);
		writer.WriteUInt16(this.NumTables);
		writer.WriteUInt16(this.SearchRange);
		writer.WriteUInt16(this.EntrySelector);
		writer.WriteUInt16(this.RangeShift);
	}

	public override string ToString()
	{
		return string.Format(null, ResourceStrings.ResolveString(1898185248), new object[]
		{
			(FontTag)this.Version,
			this.NumTables,
			this.SearchRange,
			this.EntrySelector,
			this.RangeShift
		});
	}

	private static ushort ComputeSearchRange(ushort numTables, out ushort searchRange, out ushort entrySelector)
	{
		for (int i = 16; i >= 0; i--)
		{
			int power = 1 << i;
			if (power <= (int)numTables)
			{
				searchRange = (ushort)(power << 4);
				entrySelector = (ushort)i;
				return searchRange;
			}
		}
		searchRange = 0;
		entrySelector = 0;
		return searchRange;
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal readonly uint Version;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal readonly ushort NumTables;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal readonly ushort SearchRange;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal readonly ushort EntrySelector;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal readonly ushort RangeShift;
}
