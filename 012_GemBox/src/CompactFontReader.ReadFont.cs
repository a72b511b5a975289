/*
 * Parses one font that starts at a given byte offset into a Bundle holding its name, top
 * dictionary and glyphs. The name, top dictionary, string and global subroutine tables are read
 * back to back from the current stream position, so their order is fixed. Parsing the top
 * dictionary fills the offset fields that every later step seeks by.
 */
using System.Collections.Generic;
using System.Text;

internal sealed partial class CompactFontReader
{
	private static readonly Encoding encoding = Encoding.GetEncoding(StringResources.GetString(1104346027));

	private readonly StringBuilder numberBuilder = new StringBuilder();
	private long fontOffset;
	private int charStringsOffset;
	private int charsetOffset;
	/// <summary>
	/// -1 means the top dictionary gave no encoding offset, and ReadEncoding then reads nothing.
	/// </summary>
	private int encodingOffset = -1;
	private int privateOffset;
	private int privateSize;

	public Bundle ReadFont(BigEndianReader reader, long offset)
	{
		fontOffset = offset;
		string name = ReadName(reader);
		TopDictionary topDictionary;
		string[] strings;
		FillSource[] glyphs;
		List<DictionaryItem> topItems = ReadTopDictionary(reader);
		strings = ReadStrings(reader);
		topDictionary = ParseTopDictionary(topItems, strings);
		byte[][] globalSubroutines = ReadGlobalSubroutines(reader);
		ReadFontSelect(reader, topDictionary.Configuration);
		FontDictionary[] fontDictionaries = ReadFontDictionaries(reader, topDictionary.Configuration);
		PrivateDictionary privateDictionary = ReadPrivateDictionary(reader);
		glyphs = ReadGlyphs(reader, topDictionary, globalSubroutines, fontDictionaries, privateDictionary);
		ReadCharset(reader, strings, glyphs);
		ReadEncoding(reader);
		return new Bundle(name, topDictionary, glyphs);
	}
}
