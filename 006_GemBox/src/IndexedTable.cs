/*
 * Holds id ranges that each select a run of points in one shared array, read from a big-endian
 * font table. ReadFrom opens the table by tag and parses the header, then the range list, then the
 * point list, each at its stored offset; GetEntrySpan later finds a range by id and returns its
 * points.
 */
using System;
using System.IO;

internal sealed class IndexedTable : IBinaryLoadable
{
	private readonly IndexRange[] ranges;
	private readonly WmfPoint[] points;

	public IndexedTable(IndexRange[] ranges, WmfPoint[] points)
	{
		this.ranges = ranges;
		this.points = points;
	}

	public static IndexedTable ReadFrom(IFontSource source)
	{
		// Returns null when the source has no such table; the reader is disposed once parsing
		// ends.
		if (!source.TryOpenTable(ResourceStrings.GetString(-1865270866), out BigEndianReader reader))
		{
			return null;
		}

		using (reader)
		{
			return ReadFrom(reader);
		}
	}

	internal Span<WmfPoint> GetEntrySpan(ushort id)
	{
		foreach (IndexRange range in this.ranges)
		{
			if (range.GetId() == id)
			{
				// The span views the stored array, so writes through it change the table; range
				// (id 5, start 2, length 3) gives points 2 to 4.
				return this.points.AsSpan().Slice((int)range.GetStart(), (int)range.GetLength());
			}
		}

		return Span<WmfPoint>.Empty;
	}

	public static IndexedTable ReadFrom(BigEndianReader reader)
	{
		// The first header field is read and discarded.
		reader.ReadEnumUInt16();
		ushort rangeCount = reader.ReadEnumUInt16();
		uint rangesOffset = reader.ReadUInt32Value();
		uint pointsOffset = reader.ReadUInt32Value();
		ushort pointCount = reader.ReadEnumUInt16();

		reader.SeekTo(rangesOffset, SeekOrigin.Begin);
		var ranges = new IndexRange[rangeCount];
		var points = new WmfPoint[pointCount];

		for (int i = 0; i < rangeCount; i++)
		{
			ushort id = reader.ReadEnumUInt16();
			ushort start = reader.ReadEnumUInt16();
			ushort length = reader.ReadEnumUInt16();
			ranges[i] = new IndexRange(id, start, length);
		}

		reader.SeekTo(pointsOffset, SeekOrigin.Begin);
		for (int i = 0; i < pointCount; i++)
		{
			ushort x = reader.ReadEnumUInt16();
			ushort y = reader.ReadEnumUInt16();
			points[i] = new WmfPoint(x, y);
		}

		return new IndexedTable(ranges, points);
	}
}
