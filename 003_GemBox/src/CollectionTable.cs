/*
 * Loads a font table, located by a StringTable label, into an array of glyph blobs that callers
 * read by count and index. The reader-based Open records where the table starts. It then requires
 * the first header byte to be major version 1 and hands parsing to GlyphCollectionParser. Any
 * other version throws NotSupportedException.
 */
using System;

internal sealed class CollectionTable : TableBase, IIndexedItemProvider
{
	private readonly GlyphBlob[] memoryBuffer;

	public CollectionTable(GlyphCollectionData data)
	{
		this.memoryBuffer = data.GetGlyphs();
	}

	public int GetCount()
	{
		return this.memoryBuffer.Length;
	}

	public GlyphBlob GetItem(int memoryBufferIndex)
	{
		return this.memoryBuffer[memoryBufferIndex];
	}

	public static CollectionTable Open(OpenTypeReader fontReader)
	{
		ByteReader tableReader;
		// A font without the table yields null rather than an exception. The table reader is
		// disposed as soon as parsing returns.
		if (!fontReader.TryGetTableReader(StringTable.GetLabel(-535601596), out tableReader))
			return null;

		using (tableReader)
		{
			return Open(tableReader);
		}
	}

	public static CollectionTable Open(ByteReader reader)
	{
		long tableOffset = reader.BaseStream().Position;

		var header = reader.ReadBytesUpTo(4);
		var majorVersion = header[0];
		if (majorVersion == 1)
		{
			var parser = new GlyphCollectionParser();
			return new CollectionTable(parser.Parse(reader, tableOffset));
		}

		throw new NotSupportedException();
	}
}
