/*
 * Holds one parsed glyph per glyph index and loads glyph data on demand, passing this collection
 * to each glyph's Load.
 */
using System.IO;

internal sealed class FontTableCollection : TableBase
{
	private readonly ParsedGlyph[] tableReaders;

	public FontTableCollection(ParsedGlyph[] tableReaderPerFontIndex)
	{
		this.tableReaders = tableReaderPerFontIndex;
	}

	public int GetTableCount()
	{
		return this.tableReaders.Length;
	}

	GlyphData TableBase.GetGlyphData(int index)
	{
		return this.tableReaders[index].Load(this);
	}

	/// <summary>
	/// offsets has one more entry than there are glyphs, with glyph i spanning offsets[i] to
	/// offsets[i+1]. Equal neighbours mark an empty glyph, which gets the shared fallback built
	/// from headerMap; for example, offsets {0, 0, 12} gives glyph 0 the fallback and parses glyph
	/// 1 at offset 0. Woff2 data ignores offsets and is read by PackedTableReader.
	/// </summary>
	public static FontTableCollection Create(ByteReader reader, FontFileFormat format, uint[] offsets, in BoundingBox headerMap)
	{
		FallbackGlyph fallback = new FallbackGlyph(headerMap);
		int num = offsets.Length - 1;
		ParsedGlyph[] array = new ParsedGlyph[num];
		if (format == FontFileFormat.Woff2)
		{
			return new FontTableCollection(PackedTableReader.ReadGlyphs(reader, fallback));
		}
		for (int i = 0; i < num; i++)
		{
			if (offsets[i] == offsets[i + 1])
			{
				array[i] = fallback;
			}
			else
			{
				reader.Seek((long)((ulong)offsets[i]), SeekOrigin.Begin);
				array[i] = ParsedGlyph.Parse(reader);
			}
		}
		return new FontTableCollection(array);
	}
}
