/*
 * Seeks to offset, reads a ushort count, then builds that many GlyphTableReader entries from the
 * same reader, passing kind and offset to each.
 */
using System.IO;

#region SectionTable

internal sealed class SectionTable
{
	private readonly GlyphTableReader[] sections;

	public SectionTable(BigEndianReader reader, ushort kind, long offset)
	{
		reader.anfo(offset, SeekOrigin.Begin);
		ushort count = reader.anfz();
		sections = new GlyphTableReader[count];
		for (int i = 0; i < count; i++)
			GetSections()[i] = new GlyphTableReader(reader, kind, offset);
	}

	public GlyphTableReader[] GetSections()
	{
		return sections;
	}
}

#endregion
