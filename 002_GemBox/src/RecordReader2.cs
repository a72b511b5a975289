/*
 * Reads one lookup subtable at an absolute position and picks the reader from the subtable's
 * leading format number.
 */
#nullable enable

#region Using Directives

using System.IO;

#endregion

internal static class RecordReader2
{
	internal static LookupSubtable ReadRecordAt(ByteReader reader, long startPosition, ParseContext2 context)
	{
		reader.Seek(startPosition, SeekOrigin.Begin);

		var format = reader.ReadUInt16();
		// Formats other than 1 and 2 yield an EmptySubtable instead of failing.
		LookupSubtable subtable = format switch
		{
			1 => Format1Subtable.Read(reader, startPosition, context),
			2 => GlyphReplacer.Read(reader, startPosition, context),
			_ => new EmptySubtable(),
		};

		return subtable;
	}
}
