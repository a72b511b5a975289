/*
 * Reads a table made of a 16-bit count followed by that many 16-bit offsets, each measured from
 * the table start, and loads one GlyphRecord2 at each offset; a count of zero gives empty arrays.
 */
using System;
using IO = System.IO;

#nullable enable

internal sealed class GlyphTable
{
	readonly ushort count;
	readonly GlyphRecord2[] items;

	GlyphTable(ushort count, GlyphRecord2[] items)
	{
		this.count = count;
		this.items = items;
	}

	public ushort GetEntryCount()
	{
		return count;
	}

	public GlyphRecord2[] GetEntries()
	{
		return items;
	}

	public static GlyphTable Load(BinaryFontReader reader, long tableOffset)
	{
		reader.Seek(tableOffset, IO::SeekOrigin.Begin);
		ushort count = reader.ReadUInt16();

		SpanBuffer<ushort> offsetArrayRentOwner = new SpanBuffer<ushort>(count);
		try
		{
			Span<ushort> offsetArray = offsetArrayRentOwner.AsSpan();
			reader.ReadUInt16s(offsetArray);

			GlyphRecord2[] items = new GlyphRecord2[count];
			for (int i = 0; i < items.Length; i++)
				items[i] = GlyphRecord2.Read(reader, tableOffset + offsetArray[i]);

			return new GlyphTable(count, items);
		}
		finally
		{
			// Runs even when a record read throws, so the offset buffer is released on every path.
			offsetArrayRentOwner.Release();
		}
	}
}
