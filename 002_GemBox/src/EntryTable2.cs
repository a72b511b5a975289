/*
 * Loads a table of FontGlyphData entries from a font. If the font lacks the table named by the
 * resource string, Open returns null, and the reader is disposed once parsing ends. Only version
 * 1, the first of the four header bytes, is parsed, through MetadataReader.qam from the saved
 * start position. Any other version throws NotSupportedException.
 */
using System;

internal sealed class EntryTable2 : ReservedBase, fnt
{
	private readonly FontGlyphData[] entries;
	public EntryTable2(FieldDescriptor a)
	{
		entries = a.GetItems();
	}
	public FontGlyphData GetEntry(int a)
	{
		return entries[a];
	}
	[System.Runtime.CompilerServices.SpecialName]
	public int Count()
	{
		return entries.Length;
	}
	public static EntryTable2 Open(FontFile2 a)
	{
		ByteReader reader;
		if (!a.TryOpenTable(ResourceStrings.ResolveString(1898416299), out reader))
		{
			return null;
		}
		using (reader)
		{
			return Open(reader);
		}
	}
	public static EntryTable2 Open(ByteReader a)
	{
		var num = a.laf().Position;
		var array = a.lbb(4);
		var version = array[0];
		if (version == 1)
		{
			var metadataReader = new MetadataReader();
			var descriptor = metadataReader.qam(a, num);
			return new EntryTable2(descriptor);
		}
		throw new NotSupportedException();
	}
}
