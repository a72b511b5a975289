/*
 * Builds a font table directory from a reader: it reads the header, then tableCount table records.
 * The record whose primary value equals a fixed tag is set aside, and the rest are kept in their
 * original order. The record dictionary is the source's Glyphs when the source is a
 * GlyphCacheEntry, and a new empty dictionary otherwise.
 */
using System;
using System.Collections.Generic;

internal sealed partial class FontTableDirectory : SourceWrapper2
{
	internal static FontTableDirectory Create(StreamSource2 source, uint sfntVersion, ushort tableCount, RecordReader reader)
	{
		ClassId header = ClassId.Create(sfntVersion, tableCount, reader);
		// num stays -1 unless a record matches. If several match, the last one wins and only it is
		// removed. Example: five records with a match at index 2 leave four records, and the
		// removed one becomes the signature table. With no match, that field stays
		// default(AnchorKey).
		int num = -1;
		uint num2 = 1146308935U;
		AnchorKey[] array = new AnchorKey[(int)tableCount];
		for (int i = 0; i < array.Length; i++)
		{
			AnchorKey record = AnchorKey.FromReader(reader);
			if (record.primary == num2)
			{
				num = i;
			}
			array[i] = record;
		}
		AnchorKey existing = default(AnchorKey);
		if (num >= 0)
		{
			existing = array[num];
			for (int j = num + 1; j < array.Length; j++)
			{
				array[j - 1] = array[j];
			}
			Array.Resize<AnchorKey>(ref array, array.Length - 1);
		}
		GlyphCacheEntry glyphCache = source as GlyphCacheEntry;
		IDictionary<ulong, BinaryRecord2> cache = (glyphCache != null) ? glyphCache.Glyphs : new Dictionary<ulong, BinaryRecord2>();
		return new FontTableDirectory(source, header, array, existing, cache);
	}

	internal readonly ClassId header;

	internal readonly AnchorKey[] tables;

	internal readonly AnchorKey signatureTable;

	internal readonly IDictionary<ulong, BinaryRecord2> records;
}
