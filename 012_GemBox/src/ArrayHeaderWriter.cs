/*
 * Holds the five header fields that precede an OpenType-style table directory: a tag, a table
 * count and the three binary-search helper values. Create reads the helper values from a cursor,
 * and WriteTo writes all five fields back in the same order, so a header read and then written
 * keeps its layout.
 */
using System;
using System.Diagnostics;

internal readonly struct ArrayHeaderWriter
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal readonly uint Tag;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal readonly ushort NumTables;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal readonly ushort SearchRange;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal readonly ushort EntrySelector;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal readonly ushort RangeShift;

	private ArrayHeaderWriter(uint tag, ushort numTables, ushort searchRange, ushort entrySelector, ushort rangeShift)
	{
		Tag = tag;
		NumTables = numTables;
		SearchRange = searchRange;
		EntrySelector = entrySelector;
		RangeShift = rangeShift;
	}

	/// <summary>
	/// The cursor must sit on the three 16-bit helper fields. C# evaluates arguments left to right,
	/// so the first read becomes SearchRange, then EntrySelector, then RangeShift.
	/// </summary>
	internal static ArrayHeaderWriter Create(uint tag, ushort numTables, BinaryCursor cursor)
	{
		return new ArrayHeaderWriter(tag, numTables, cursor.ReadUInt16(), cursor.ReadUInt16(), cursor.ReadUInt16());
	}

	internal void WriteTo(ValueAccessor writer)
	{
		writer.Write(Tag);
		writer.Write(NumTables);
		writer.Write(SearchRange);
		writer.Write(EntrySelector);
		writer.Write(RangeShift);
	}

	/// <summary>
	/// Tag is cast to TagName for display, and the five values fill a resource format string; a
	/// null provider means the current culture is used.
	/// </summary>
	public override string ToString()
	{
		return string.Format((IFormatProvider)null, StringResources.GetString(1104278645), new object[5]
		{
			(TagName)Tag,
			NumTables,
			SearchRange,
			EntrySelector,
			RangeShift
		});
	}

	/// <summary>
	/// Finds the largest power of two not above numTables. For example, 10 tables stop at power 3
	/// (8 ≤ 10), giving searchRange 128 and entrySelector 3. Zero tables match no power and give 0
	/// and 0.
	/// </summary>
	private static ushort ComputeSearchRange(ushort numTables, out ushort searchRange, out ushort entrySelector)
	{
		for (int power = 16; power >= 0; power--)
		{
			int value = 1 << power;
			if (value <= numTables)
			{
				searchRange = (ushort)(value << 4);
				entrySelector = (ushort)power;
				return searchRange;
			}
		}
		searchRange = 0;
		entrySelector = 0;
		return searchRange;
	}
}
