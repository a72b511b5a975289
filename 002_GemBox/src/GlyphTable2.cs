/// <summary>
/// Reads a structure at a given offset: a 16-bit offset to a CharacterMapBase table, a 16-bit glyph
/// count, and then that many 16-bit glyph offsets, each of which is read into an hgc. The table
/// offset is added to the structure's start, like the glyph offsets. A count of zero yields an
/// empty glyph array, and the pooled offset buffer is disposed in finally even when reading throws.
/// </summary>
internal sealed class GlyphTable2
{
	private hgc[] glyphs;

	private CharacterMapBase outlineTable;

	public hgc[] Glyphs
	{
		get
		{
			return glyphs;
		}
		internal set
		{
			glyphs = value;
		}
	}

	public CharacterMapBase GetOutlineTable()
	{
		return outlineTable;
	}

	internal void SetOutlineTable(CharacterMapBase value)
	{
		outlineTable = value;
	}

	public static GlyphTable2 Read(ByteReader reader, long offset)
	{
		reader.lag(offset, System.IO.SeekOrigin.Begin);
		ushort tableOffset = reader.lar();
		ushort count = reader.lar();
		PooledBuffer3<ushort> buffer = new PooledBuffer3<ushort>(count);
		try
		{
			System.Span<ushort> offsets = buffer.GetSpan();
			reader.lat(offsets);
			GlyphTable2 table = new GlyphTable2();
			table.SetOutlineTable(CharacterMapBase.bdss(reader, offset + tableOffset));
			table.Glyphs = new hgc[count];
			for (int i = 0; i < table.Glyphs.Length; i++)
			{
				// Each glyph offset is relative to the start of this structure.
				table.Glyphs[i] = hgc.bier(reader, offset + offsets[i]);
			}
			return table;
		}
		finally
		{
			buffer.Dispose();
		}
	}
}
