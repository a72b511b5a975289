/*
 * Maps code points to glyph ids through inclusive code ranges, each assigning consecutive glyphs
 * from its start glyph. ReadFrom parses the ranges once and yields one map per record, all sharing
 * the same segment array.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

internal sealed class SegmentedGlyphMap : GlyphMap
{
	internal readonly struct MapSegment
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public readonly uint StartCode;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public readonly uint EndCode;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public readonly uint StartGlyph;

		public MapSegment(uint startCode, uint endCode, uint startGlyph)
		{
			StartCode = startCode;
			EndCode = endCode;
			StartGlyph = startGlyph;
		}

		/// <summary>
		/// Reads three 32-bit values in field order, so each segment takes 12 bytes.
		/// </summary>
		public static MapSegment Read(ByteReader reader)
		{
			uint startCode = reader.ReadUInt32();
			uint endCode = reader.ReadUInt32();
			uint startGlyph = reader.ReadUInt32();
			return new MapSegment(startCode, endCode, startGlyph);
		}
	}

	private readonly MapSegment[] segments;

	private readonly uint language;

	public SegmentedGlyphMap(uint language, CharacterTable table, ushort encodingId, MapSegment[] segments)
		: base(table, encodingId, 4)
	{
		this.language = language;
		this.segments = segments;
	}

	public MapSegment[] GetSegments()
	{
		return segments;
	}

	public uint GetLanguage()
	{
		return language;
	}

	public override bool TryGetGlyph(CodePoint codePoint, out ushort glyph)
	{
		long code = codePoint.GetValue();
		MapSegment[] array = GetSegments();
		for (int i = 0; i < array.Length; i++)
		{
			MapSegment segment = array[i];
			// Linear scan where the first containing segment wins; for example, segment 65..90
			// with StartGlyph 10 maps code 67 to 12, and the cast keeps only the low 16 bits.
			if (code >= segment.StartCode && code <= segment.EndCode)
			{
				glyph = (ushort)((code - segment.StartCode) + segment.StartGlyph);
				return true;
			}
		}
		glyph = 0;
		return false;
	}

	public override IEnumerable<int> EnumerateCodes()
	{
		// Each segment contributes EndCode - StartCode + 1 codes starting at StartCode.
		return GetSegments().SelectMany((MapSegment segment) => Enumerable.Range((int)segment.StartCode, (int)segment.EndCode - (int)segment.StartCode + 1));
	}

	public static IEnumerable<SegmentedGlyphMap> ReadFrom(IEnumerable<SegmentRecord> records, ByteReader reader)
	{
		// These two header values are read and discarded to reach the language field.
		reader.ReadUInt16();
		reader.ReadUInt32();
		uint language = reader.ReadUInt32();
		uint count = reader.ReadUInt32();
		List<MapSegment> segmentList = new List<MapSegment>();
		// Being an iterator, this reading starts only on enumeration, and each new enumeration
		// reads again from the reader's current position.
		for (uint i = 0; i < count; i++)
		{
			segmentList.Add(MapSegment.Read(reader));
		}
		MapSegment[] segments = segmentList.ToArray();
		IEnumerator<SegmentRecord> enumerator = records.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				SegmentRecord current = enumerator.Current;
				yield return new SegmentedGlyphMap(language, current.GetTable(), current.GetEncodingId(), segments);
			}
		}
		finally
		{
			if (enumerator != null)
			{
				enumerator.Dispose();
			}
		}
	}
}
