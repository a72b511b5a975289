/*
 * Reads the start of a font resource and decides whether it holds a single font or a collection.
 * Resolve copies the fixed header and the directory after it into a rented buffer, then closes the
 * source stream. It hands a reader positioned inside that buffer to the single-font or collection
 * factory. Any short read or unrecognized leading tag makes it return null.
 */
using System.Collections.Generic;
using System.Diagnostics;

internal sealed class FontNameTableReader : SymbolProvider
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly string[] SupportedNames = new string[]
	{
		StringTable.Get(-1061013892),
		StringTable.Get(-1061013897),
		StringTable.Get(-1061013942),
		StringTable.Get(-1061013923),
	};

	public override IEnumerable<string> GetNames() => SupportedNames;

	public override FontData Resolve(FontSource resourceId)
	{
		FontTag identifier;
		bool isOneFont;
		ushort numTables = 0;
		ushort majorVersion = 0;
		ushort minorVersion = 0;
		uint numFonts = 0;

		using var memory = ValueSlot.Rent();
		memory.Prepare();
		var reader = new StreamValueAccessor(memory);

		// The canonical source is used both to open the stream and in the returned data.
		resourceId = resourceId.GetCanonical();
		using (var resourceStream = resourceId.GetStream())
		{
			// This is 12 bytes: a 4-byte tag, two 16-bit fields and one 4-byte field, which both a
			// single font and a collection begin with.
			const int offsetTableSize = 4 + 2 * 2 + 4;
			memory.SetLength(offsetTableSize);

			if (memory.ReadFrom(resourceStream, offsetTableSize) < offsetTableSize)
				return null;
			memory.SetPosition(0);

			// Extract the header.
			switch (identifier = (FontTag)reader.ReadTag())
			{
			case FontTag._0x00010000:
			case FontTag.OTTO:
			case FontTag.@true:
				isOneFont = true;
				numTables = reader.ReadUInt16();

				const int byteCountPerTableRecord = 4 * 4;
				// Moving to the end makes the next read append after the 12-byte header. Example:
				// 10 tables need 10 × 16 = 160 more bytes, for a 172-byte buffer.
				memory.SetPosition(memory.GetLength());
				var dataSize = numTables * byteCountPerTableRecord;
				memory.SetLength(memory.GetLength() + dataSize);

				if (memory.ReadFrom(resourceStream, dataSize) < dataSize)
					return null;
				memory.SetPosition(6); // Skip past the version tag and the table count.
				break;

			// TrueType Collection, contains multiple fonts bundled together
			case FontTag.ttcf:
				isOneFont = false;
				majorVersion = reader.ReadUInt16();
				minorVersion = reader.ReadUInt16();
				numFonts = reader.ReadTag();

				// There is one 4-byte offset per font, and version 2 adds three more 4-byte
				// fields. So 3 fonts in a version 2 collection need 12 + 12 = 24 bytes.
				var byteCountOfOffsets = SizeCalculator.ToCount(numFonts) * 4;
				if (majorVersion == 2)
					byteCountOfOffsets += 3 * 4; // DSIG information

				memory.SetLength(memory.GetLength() + byteCountOfOffsets);

				if (memory.ReadFrom(resourceStream, byteCountOfOffsets) < byteCountOfOffsets)
					return null;
				memory.SetPosition(12); // Skip past the collection header.
				break;
			default:
				return null;
			}
		}

		// The source stream is already closed here, so the factories read only from the buffered
		// bytes.
		if (isOneFont)
			return new StyleEntry(EncryptionRecipientFactory.Create(resourceId, (uint)identifier, numTables, reader));
		return new FontCollectionData(CmapTable2.Create(resourceId, (uint)identifier, majorVersion, minorVersion, numFonts, reader));
	}
}
