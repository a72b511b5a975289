/*
 * Wraps the FontGlyphData array taken from a FieldDescriptor for count and index access, and loads
 * from a named table of a FontFile2, returning null when that table cannot be opened.
 */
using System;

internal sealed class ArchiveItemList : ReservedBase, ISubtableLookup
{
	private readonly FontGlyphData[] atrg;

	public ArchiveItemList(FieldDescriptor descriptor) => atrg = descriptor.GetItems();

	public int GetCount() => atrg.Length;

	public FontGlyphData GetEntry(int index) =>
		atrg[index];

	public static ArchiveItemList? LoadFromArchive(FontFile2 part)
	{
		if (!part.TryOpenTable(ResourceStrings.ResolveString(1898416350),
				out var stream))
			return null;

		using (stream)
			return LoadFromArchive(stream);
	}

	public static ArchiveItemList LoadFromArchive(ByteReader stream) =>
		throw new NotSupportedException(ResourceStrings.ResolveString(1898416337));
}
