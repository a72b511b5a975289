/*
 * Exposes the fill sources of a compact font bundle as an indexed record collection. Open looks up
 * a named table and returns null when it is absent. Read checks a version byte, then hands the
 * reader and the table's starting position to CompactFontReader.
 */
using System;

internal sealed class FontFileCollection : ResourceBase, IRecordCollection
{
	private readonly FillSource[] sources;

	public FontFileCollection(Bundle bundle)
	{
		sources = bundle.GetItems();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int GetCount()
	{
		return sources.Length;
	}

	public FillSource GetItem(int index)
	{
		return sources[index];
	}

	public static FontFileCollection Open(FontReader reader)
	{
		// A missing table is not an error here, so callers must handle a null result.
		if (!reader.TryOpenTable(StringResources.GetString(1104345719), out var table))
		{
			return null;
		}
		using (table)
		{
			return Read(table);
		}
	}

	public static FontFileCollection Read(BigEndianReader reader)
	{
		// Captured before the header is read, so the font reader gets the table's start and not
		// the position after the header.
		long position = reader.GetStream().Position;
		byte[] header = reader.ReadBytes(4);
		byte version = header[0];
		_ = header[1];
		_ = header[2];
		_ = header[3];
		// Only version 1 is accepted; header bytes 1 to 3 are read but ignored.
		if (version != 1)
		{
			throw new NotSupportedException();
		}
		CompactFontReader fontReader = new CompactFontReader();
		return new FontFileCollection(fontReader.ReadFont(reader, position));
	}
}
