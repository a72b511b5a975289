/*
 * Reads the sections of a compact font: name, top dictionary, string table, font-select data,
 * per-font dictionaries, glyph programs and the charset that names glyphs. Each section is found
 * either by following the previous one in the stream or by seeking to fontOffset plus an offset
 * recorded while parsing the top dictionary. Dictionaries arrive from ReadDictionary as
 * operand/operator items and are matched by operator name. String IDs resolve through
 * LookupString, which tries the standard strings first and then the font's own table. Glyphs get
 * their subroutine tables here, and their identifiers and names from the charset afterwards.
 */
using System;
using System.Collections.Generic;

internal sealed partial class CompactFontReader
{
	private string ReadName(BigEndianReader reader)
	{
		IndexRange[] ranges;
		if (!TryReadIndex(reader, out ranges)) {
			throw new InvalidRecordException(StringResources.GetString(1104346074));
		}
		// Only the first entry is used; End holds the item's byte length as built by TryReadIndex,
		// and reading continues from where TryReadIndex left the stream.
		IndexRange range = ranges[0];
		return reader.ReadString(range.End, encoding);
	}

	private List<DictionaryItem> ReadTopDictionary(BigEndianReader reader)
	{
		IndexRange[] ranges;
		if (!TryReadIndex(reader, out ranges)) {
			throw new InvalidRecordException(StringResources.GetString(1104346111));
		}
		// The first entry's length bounds how many bytes ReadDictionary consumes.
		return ReadDictionary(reader, ranges[0].End);
	}

	private string[] ReadStrings(BigEndianReader reader)
	{
		int index, length;
		string[] strings;
		IndexRange[] ranges;
		if (!TryReadIndex(reader, out ranges)) {
			// An absent string table is not an error; LookupString then resolves only standard IDs
			// and uses its fallback text for the rest.
			return Array.Empty<string>();
		}
		strings = new string[ranges.Length];
		Span<byte> slice;
		string[] result;
		Span<byte> buffer;
		// Short strings are read into a slice of one pooled buffer, requested with 512, so no byte
		// array is allocated per string; a 20-byte string uses a 20-byte slice, while a 600-byte
		// string goes through reader.ReadString.
		PooledBuffer4<byte> pooled = new PooledBuffer4<byte>(512);
		try {
			buffer = pooled.GetSpan();
			for (index = 0; index < ranges.Length; index++) {
				length = ranges[index].End;
				if (length < buffer.Length) {
					slice = buffer.Slice(0, length);
					// A short read means the string data runs past the end of the stream.
					if (reader.GetStream().Read(slice) != length) {
						throw new InvalidRecordException(StringResources.GetString(1104345884));
					}
					strings[index] = encoding.GetString(slice);
				} else {
					strings[index] = reader.ReadString(length, encoding);
				}
			}
			result = strings;
		} finally {
			// Returned in finally so that an exception partway through the loop still releases the
			// pooled buffer.
			pooled.Dispose();
		}
		return result;
	}

	/// <summary>
	/// IDs below StandardStrings.GetCount() come from the built-in table, the next strings.Length
	/// IDs index the font's own table, and anything else yields a resource prefix followed by the
	/// ID. If GetCount() returned 10 and the font had 3 strings, ID 10 maps to strings[0], 12 maps
	/// to strings[2], and 13 falls back.
	/// </summary>
	private string LookupString(int id, string[] strings)
	{
		if (id >= 0 && id <= StandardStrings.GetCount() - 1) {
			return StandardStrings.GetString(id);
		}
		if (id >= StandardStrings.GetCount() && id - StandardStrings.GetCount() < strings.Length) {
			return strings[id - StandardStrings.GetCount()];
		}
		return StringResources.GetString(1104345907) + id.ToString();
	}

	/// <summary>
	/// Items whose operator has no name are skipped. Matched items either set a TopDictionary
	/// property, with string-valued ones going through LookupString, or fill the reader fields
	/// charStringsOffset, charsetOffset, encodingOffset, privateSize and privateOffset that later
	/// reads seek by. Operand values are cast to int wherever an ID or offset is needed. If an
	/// operator repeats, the later value overwrites the earlier one.
	/// </summary>
	private TopDictionary ParseTopDictionary(List<DictionaryItem> items, string[] strings)
	{
		string name;
		TopDictionary result = new TopDictionary();
		foreach (DictionaryItem item in items) {
			name = item.GetOperator().GetName();
			if (name == null) {
				continue;
			}
			if (name == StringResources.GetString(1104347111)) {
				result.SetVersion(LookupString((int)item.GetOperands()[0].GetValue(), strings));
			} else if (name == StringResources.GetString(1104346901)) {
				result.SetNotice(LookupString((int)item.GetOperands()[0].GetValue(), strings));
			} else if (name == StringResources.GetString(1104346904)) {
				result.SetCopyright(LookupString((int)item.GetOperands()[0].GetValue(), strings));
			} else if (name == StringResources.GetString(1104346888)) {
				result.SetFullName(LookupString((int)item.GetOperands()[0].GetValue(), strings));
			} else if (name == StringResources.GetString(1104346937)) {
				result.SetFamilyName(LookupString((int)item.GetOperands()[0].GetValue(), strings));
			} else if (name == StringResources.GetString(1104346920)) {
				result.SetWeight(LookupString((int)item.GetOperands()[0].GetValue(), strings));
			} else if (name == StringResources.GetString(1104347002)) {
				result.SetUnderlinePosition(item.GetOperands()[0].GetValue());
			} else if (name == StringResources.GetString(1104346258)) {
				result.SetUnderlineThickness(item.GetOperands()[0].GetValue());
			} else if (name == StringResources.GetString(1104346352)) {
				result.Bounds = new double[] { item.GetOperands()[0].GetValue(), item.GetOperands()[1].GetValue(), item.GetOperands()[2].GetValue(), item.GetOperands()[3].GetValue() };
			} else if (name == StringResources.GetString(1104346171)) {
				charStringsOffset = (int)item.GetOperands()[0].GetValue();
			} else if (name == StringResources.GetString(1104346116)) {
				charsetOffset = (int)item.GetOperands()[0].GetValue();
			} else if (name == StringResources.GetString(1104346122)) {
				encodingOffset = (int)item.GetOperands()[0].GetValue();
			} else if (name == StringResources.GetString(1104346197)) {
				privateSize = (int)item.GetOperands()[0].GetValue();
				privateOffset = (int)item.GetOperands()[1].GetValue();
			} else if (name == StringResources.GetString(1104346511)) {
				// This item switches the configuration on and supplies three string IDs, for
				// title, label and description.
				result.Configuration.SetActive(true);
				result.Configuration.SetTitle(LookupString((int)item.GetOperands()[0].GetValue(), strings));
				result.Configuration.SetLabel(LookupString((int)item.GetOperands()[1].GetValue(), strings));
				result.Configuration.SetDescription(LookupString((int)item.GetOperands()[2].GetValue(), strings));
			} else if (name == StringResources.GetString(1104346545)) {
				result.Configuration.SetZoom(item.GetOperands()[0].GetValue());
			} else if (name == StringResources.GetString(1104346612)) {
				// ReadFontSelect uses Width as its format-0 entry count and Height as its offset
				// from fontOffset; ReadFontDictionaries uses OffsetX the same way.
				result.Configuration.SetWidth((int)item.GetOperands()[0].GetValue());
			} else if (name == StringResources.GetString(1104346393)) {
				result.Configuration.SetHeight((int)item.GetOperands()[0].GetValue());
			} else if (name == StringResources.GetString(1104346603)) {
				result.Configuration.SetOffsetX((int)item.GetOperands()[0].GetValue());
			}
		}
		return result;
	}

	/// <summary>
	/// Read from the current position, right after the string table, without a seek.
	/// </summary>
	private byte[][] ReadGlobalSubroutines(BigEndianReader reader)
	{
		return ReadIndexData(reader);
	}

	private byte[][] ReadLocalSubroutines(BigEndianReader reader)
	{
		return ReadIndexData(reader);
	}

	private void ReadEncoding(BigEndianReader reader)
	{
		// Format 0 consumes a count and that many bytes, format 1 consumes one byte, and any other
		// format byte is passed over without error.
		if (encodingOffset != -1) {
			switch (reader.ReadByte()) {
				case 0:
					ReadEncodingFormat0(reader);
					break;
				case 1:
					ReadEncodingFormat1(reader);
					break;
			}
		}
	}

	private void ReadCharset(BigEndianReader reader, string[] strings, FillSource[] glyphs)
	{
		// Offset 0 means no stored charset, so glyph i gets identifier i and the string for ID i.
		// No branch ever touches glyph 0.
		if (charsetOffset == 0) {
			for (int index = 1; index < glyphs.Length; index++) {
				glyphs[index].SetIdentifier(index);
				glyphs[index].Name = LookupString(index, strings);
			}
			return;
		}
		reader.GetStream().Position = fontOffset + charsetOffset;
		// The first byte at the charset offset selects the layout; unknown formats throw.
		switch (reader.ReadByte()) {
			case 0:
				ReadCharsetFormat0(reader, strings, glyphs);
				return;
			case 1:
				ReadCharsetFormat1(reader, strings, glyphs);
				return;
			case 2:
				ReadCharsetFormat2(reader, strings, glyphs);
				return;
			default:
				throw new NotSupportedException();
		}
	}

	/// <summary>
	/// One 16-bit ID per glyph from glyph 1 on, so the table holds glyphs.Length - 1 entries.
	/// </summary>
	private void ReadCharsetFormat0(BigEndianReader reader, string[] strings, FillSource[] glyphs)
	{
		for (int index = 1; index < glyphs.Length; index++) {
			ref FillSource glyph = ref glyphs[index];
			ushort id = reader.ReadUInt16();
			glyph.SetIdentifier(id);
			glyph.Name = LookupString(id, strings);
		}
	}

	/// <summary>
	/// Each range is a first ID and a one-byte count of additional glyphs, so it covers count + 1
	/// glyphs with consecutive IDs. For example, ID 100 with count 2 assigns IDs 100, 101 and 102
	/// to glyphs 1 to 3. The inner loop also stops at the last glyph, so an overlong range cannot
	/// index past the array.
	/// </summary>
	private void ReadCharsetFormat1(BigEndianReader reader, string[] strings, FillSource[] glyphs)
	{
		int index = 1;
		while (index < glyphs.Length) {
			int id = reader.ReadUInt16();
			int remaining = reader.ReadByte() + 1;
			do {
				ref FillSource glyph = ref glyphs[index];
				glyph.SetIdentifier(id);
				glyph.Name = LookupString(id, strings);
				remaining--;
				index++;
				id++;
			} while (remaining > 0 && index < glyphs.Length);
		}
	}

	private void ReadCharsetFormat2(BigEndianReader reader, string[] strings, FillSource[] glyphs)
	{
		int index = 1;
		while (index < glyphs.Length) {
			int id = reader.ReadUInt16();
			// Same as format 1 except that the count is 16 bits, so one range can cover up to
			// 65536 glyphs.
			int remaining = reader.ReadUInt16() + 1;
			do {
				ref FillSource glyph = ref glyphs[index];
				glyph.SetIdentifier(id);
				glyph.Name = LookupString(id, strings);
				remaining--;
				index++;
				id++;
			} while (remaining > 0 && index < glyphs.Length);
		}
	}

	/// <summary>
	/// Height 0 means there is no font-select data. Format 0 stores one font index byte per glyph,
	/// Width of them, in Lookup. Format 3 stores count pairs of a 16-bit value and a byte, then one
	/// closing 16-bit value; that closing value is kept in the extra last entry with 0 as its byte,
	/// which is why entries has count + 1 slots. Any other format throws.
	/// </summary>
	private void ReadFontSelect(BigEndianReader reader, ConfigurationSnapshot configuration)
	{
		if (configuration.GetHeight() == 0) {
			return;
		}
		reader.GetStream().Position = fontOffset + configuration.GetHeight();
		switch (reader.ReadByte()) {
			case 0:
				configuration.SetOffsetY(0);
				for (int index = 0; index < configuration.GetWidth(); index++) {
					configuration.Lookup[index] = reader.ReadByte();
				}
				return;
			case 3:
				{
					configuration.SetOffsetY(3);
					int index;
					ushort count = reader.ReadUInt16();
					EntryRecord[] entries = new EntryRecord[count + 1];
					configuration.SetOffsetY(3);
					configuration.Entries = entries;
					for (index = 0; index < count; index++) {
						entries[index] = new EntryRecord(reader.ReadUInt16(), reader.ReadByte());
					}
					entries[count] = new EntryRecord(reader.ReadUInt16(), 0);
					return;
				}
			default:
				throw new NotSupportedException(StringResources.GetString(1104345893));
		}
	}

	/// <summary>
	/// OffsetX 0 means there are no font dictionaries. The first pass parses every dictionary in
	/// the index back to back, keeping a name ID and a size/offset pair for each. The second pass
	/// seeks to each dictionary's private block; when it finds the subroutine operator, it reads
	/// that dictionary's local subroutines. The two passes are separate because the second pass
	/// seeks away from the index data that the first pass reads sequentially.
	/// </summary>
	private FontDictionary[] ReadFontDictionaries(BigEndianReader reader, ConfigurationSnapshot configuration)
	{
		if (configuration.GetOffsetX() == 0) {
			return Array.Empty<FontDictionary>();
		}
		reader.GetStream().Position = fontOffset + configuration.GetOffsetX();
		string name;
		int index;
		FontDictionary[] dictionaries;
		int dictionaryPrivateOffset, dictionaryPrivateSize, nameId;
		List<DictionaryItem> privateItems;
		IndexRange[] ranges;
		if (!TryReadIndex(reader, out ranges)) {
			return Array.Empty<FontDictionary>();
		}
		dictionaries = new FontDictionary[ranges.Length];
		for (index = 0; index < dictionaries.Length; index++) {
			List<DictionaryItem> items = ReadDictionary(reader, ranges[index].End);
			// Reset for each dictionary so that a missing operator yields 0 rather than the
			// previous dictionary's value.
			dictionaryPrivateOffset = 0;
			dictionaryPrivateSize = 0;
			nameId = 0;
			foreach (DictionaryItem item in items) {
				name = item.GetOperator().GetName();
				if (name == StringResources.GetString(1104346382)) {
					nameId = (int)item.GetOperands()[0].GetValue();
				} else if (name == StringResources.GetString(1104346197)) {
					dictionaryPrivateSize = (int)item.GetOperands()[0].GetValue();
					dictionaryPrivateOffset = (int)item.GetOperands()[1].GetValue();
				}
			}
			dictionaries[index] = new FontDictionary(nameId, dictionaryPrivateSize, dictionaryPrivateOffset);
		}
		foreach (FontDictionary dictionary in dictionaries) {
			reader.GetStream().Position = fontOffset + dictionary.GetPrivateOffset();
			privateItems = ReadDictionary(reader, dictionary.GetPrivateSize());
			if (privateItems.Count > 0) {
				foreach (DictionaryItem item in privateItems) {
					name = item.GetOperator().GetName();
					if (name == StringResources.GetString(1104345659)) {
						int subroutinesOffset = (int)item.GetOperands()[0].GetValue();
						// The subroutine offset is relative to the start of the private block, not
						// to fontOffset alone.
						reader.GetStream().Position = fontOffset + dictionary.GetPrivateOffset() + subroutinesOffset;
						dictionary.Subroutines = ReadIndexData(reader);
					}
				}
			}
		}
		return dictionaries;
	}

	/// <summary>
	/// The number of entries in the charstring index defines the glyph count. Each glyph gets the
	/// global subroutines, a local subroutine table, the private dictionary's nominal width (0 if
	/// there is none) and its raw program bytes. When font-select data exists, the local table
	/// comes from the font dictionary selected for that glyph instead of from the private
	/// dictionary.
	/// </summary>
	private FillSource[] ReadGlyphs(BigEndianReader reader, TopDictionary topDictionary, byte[][] globalSubroutines, FontDictionary[] fontDictionaries, PrivateDictionary privateDictionary)
	{
		reader.GetStream().Position = fontOffset + charStringsOffset;
		int index, count;
		FillSource[] glyphs;
		byte[][] localSubroutines;
		IndexRange[] ranges;
		if (!TryReadIndex(reader, out ranges)) {
			throw new InvalidRecordException(StringResources.GetString(1104345975));
		}
		count = ranges.Length;
		glyphs = new FillSource[count];
		localSubroutines = privateDictionary?.GetSubroutines();
		bool hasFontSelect;
		IndexRange range;
		byte[] data;
		FontSelector selector = new FontSelector(topDictionary.Configuration);
		// Either format-3 entries or a nonzero font-select offset turns on per-glyph selection;
		// below, entries take priority over Lookup.
		hasFontSelect = topDictionary.Configuration.Entries.Length != 0 || topDictionary.Configuration.GetHeight() != 0;
		for (index = 0; index < count; index++) {
			range = ranges[index];
			data = reader.ReadBytes(range.End);
			if (hasFontSelect) {
				int fontIndex;
				if (topDictionary.Configuration.Entries.Length != 0) {
					selector.Select((ushort)index);
					fontIndex = selector.GetFontIndex();
				} else {
					fontIndex = topDictionary.Configuration.Lookup[index];
				}
				// A font index outside fontDictionaries, including any index when that array is
				// empty, is rejected as a malformed record.
				if (fontIndex < 0 || fontIndex >= fontDictionaries.Length) {
					throw new InvalidRecordException(StringResources.GetString(1104345975));
				}
				localSubroutines = fontDictionaries[fontIndex].Subroutines;
			}
			// A missing local table becomes an empty array, so FillSource always receives non-null
			// subroutine tables.
			glyphs[index] = new FillSource((ushort)index, globalSubroutines, localSubroutines ?? Array.Empty<byte[]>(), privateDictionary?.GetNominalWidth() ?? 0, data);
		}
		return glyphs;
	}

	/// <summary>
	/// Consumes the code count and that many code bytes without keeping them.
	/// </summary>
	private void ReadEncodingFormat0(BigEndianReader reader)
	{
		int count = reader.ReadByte();
		reader.ReadBytes(count);
	}

	private void ReadEncodingFormat1(BigEndianReader reader)
	{
		reader.ReadByte();
	}
}
