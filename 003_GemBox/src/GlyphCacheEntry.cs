/*
 * A cache slot that pairs a glyph table header with a dictionary of glyph records keyed by a
 * 64-bit value. Create builds the header from the raw table fields and starts with an empty
 * dictionary.
 */
using System.Collections.Generic;

internal sealed class GlyphCacheEntry : SourceWrapper2
{
	internal readonly GlyphTableHeader Header;

	internal readonly IDictionary<ulong, BinaryRecord2> Glyphs;

	private GlyphCacheEntry(StreamSource2 source, GlyphTableHeader header, IDictionary<ulong, BinaryRecord2> glyphs)
		: base(source)
	{
		Header = header;
		Glyphs = glyphs;
	}

	internal static GlyphCacheEntry Create(StreamSource2 source, uint tag, ushort first, ushort second, uint offset, RecordReader reader)
	{
		return new GlyphCacheEntry(source, GlyphTableHeader.Create(tag, first, second, offset, reader), new Dictionary<ulong, BinaryRecord2>());
	}
}
