/*
 * Parses and holds one binary record. A constructor gets the bytes, and ReadHeader parses a
 * RecordHeader3 and a RecordIndex from them. It then throws DataFormatError unless three header
 * fields match tags built in the static constructor. ToTag packs strings into ints to make these
 * tags, and some of them are also keys into the index that GetBorders reads. The static Read
 * helpers decode big-endian values by default, with explicit-endian variants, while ToBytes32 and
 * ToBytes64 write least significant byte first. WriteTo emits the header and then the index, and
 * the Format and HexDump helpers turn values and byte arrays into hex text.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;

internal abstract class RecordBase2
{
	#region Static Fields

	private static readonly string NEWLINE = Environment.NewLine;

	/// <summary>
	/// Computed once in the static constructor. ReadHeader compares header fields with TypeTag01,
	/// 03, 04 and 07, and GetBorders uses 08 through 14 as index keys.
	/// </summary>
	public static readonly int TypeTag01;
	public static readonly int TypeTag02;
	public static readonly int TypeTag03;
	public static readonly int TypeTag04;
	public static readonly int TypeTag05;
	public static readonly int TypeTag06;
	public static readonly int TypeTag07;
	public static readonly int TypeTag08;
	public static readonly int TypeTag09;
	public static readonly int TypeTag10;
	public static readonly int TypeTag11;
	public static readonly int TypeTag12;
	public static readonly int TypeTag13;
	public static readonly int TypeTag14;
	public static readonly int TypeTag15;
	public static readonly int TypeTag16;
	public static readonly int TypeTag17;

	#endregion

	#region Class Fields

	/// <summary>
	/// Both are set by ReadHeader from the same byte array, and both usable constructors call
	/// ReadHeader.
	/// </summary>
	private RecordHeader3 header;
	private RecordIndex index;
	/// <summary>
	/// Kept as given: the byte-array constructor stores the caller's array itself, not a copy.
	/// </summary>
	private byte[] data;

	#endregion

	#region Support Fields

	/// <summary>
	/// Set only by the ContentReader constructor; the byte-array constructor leaves it null.
	/// </summary>
	private ConfigContext config;

	#endregion

	#region Constructors

	/// <summary>
	/// Always throws, so a record can only be built from a reader or a byte array.
	/// </summary>
	private RecordBase2() => throw new UnsupportedOperationError(ResourceStrings.GetString(-1865166912));

	protected internal RecordBase2(ContentReader reader)
	{
		config = reader.Config;
		// The reader is drained into one array before any parsing, and ReadHeader then works only
		// on that array.
		data = reader.ReadAllBytes();
		ReadHeader(data);
	}

	protected RecordBase2(byte[] bytes)
	{
		data = bytes;
		ReadHeader(bytes);
	}

	static RecordBase2()
	{
		// These run before any instance exists, so the comparisons in ReadHeader always see
		// computed tags.
		TypeTag01 = ToTag(ResourceStrings.GetString(-1865157388));
		TypeTag02 = ToTag(ResourceStrings.GetString(-1865167338));
		TypeTag03 = ToTag(ResourceStrings.GetString(-1865167333));
		TypeTag04 = ToTag(ResourceStrings.GetString(-1865167360));
		TypeTag05 = ToTag(ResourceStrings.GetString(-1865167243));
		TypeTag06 = ToTag(ResourceStrings.GetString(-1865167238));
		TypeTag07 = ToTag(ResourceStrings.GetString(-1865167249));
		TypeTag08 = ToTag(ResourceStrings.GetString(-1865167276));
		TypeTag09 = ToTag(ResourceStrings.GetString(-1865167271));
		TypeTag10 = ToTag(ResourceStrings.GetString(-1865167282));
		TypeTag11 = ToTag(ResourceStrings.GetString(-1865167181));
		TypeTag12 = ToTag(ResourceStrings.GetString(-1865167176));
		TypeTag13 = ToTag(ResourceStrings.GetString(-1865167187));
		TypeTag14 = ToTag(ResourceStrings.GetString(-1865167214));
		TypeTag15 = ToTag(ResourceStrings.GetString(-1865262826));
		TypeTag16 = ToTag(ResourceStrings.GetString(-1865167225));
		TypeTag17 = ToTag(ResourceStrings.GetString(-1865167220));
	}

	#endregion

	#region Header members

	/// <summary>
	/// Each get/set pair below reads or writes one field of the header parsed in ReadHeader.
	/// Changes land in the stored header, so a later WriteTo writes them, unless GetHeader is
	/// overridden.
	/// </summary>
	private int GetField01() => header.Field01;

	private void SetField01(int value)
	{
		header.Field01 = value;
	}

	private int GetField02() => header.Field02;

	private void SetField02(int value)
	{
		header.Field02 = value;
	}

	private int GetField03() => header.Field03;

	private void SetField03(int value)
	{
		header.Field03 = value;
	}

	private int GetField04() => header.Field04;

	private void SetField04(int value)
	{
		header.Field04 = value;
	}

	private int GetField05() => header.Field05;

	private void SetField05(int value)
	{
		header.Field05 = value;
	}

	private int GetField06() => header.Field06;

	private void SetField06(int value)
	{
		header.Field06 = value;
	}

	private int GetField07() => header.Field07;

	private void SetField07(int value)
	{
		header.Field07 = value;
	}

	private int GetField08() => header.Field08;

	private void SetField08(int value)
	{
		header.Field08 = value;
	}

	private int GetField09() => header.Field09;

	private void SetField09(int value)
	{
		header.Field09 = value;
	}

	private int GetField10() => header.Field10;

	private void SetField10(int value)
	{
		header.Field10 = value;
	}

	private int GetField11() => header.Field11;

	private void SetField11(int value)
	{
		header.Field11 = value;
	}

	private int GetField12() => header.Field12;

	private void SetField12(int value)
	{
		header.Field12 = value;
	}

	private int GetField13() => header.Field13;

	private void SetField13(int value)
	{
		header.Field13 = value;
	}

	private int GetField14() => header.Field14;

	private void SetField14(int value)
	{
		header.Field14 = value;
	}

	private VersionBytes GetVersion() => header.Version;

	private void SetVersion(VersionBytes value)
	{
		header.Version = value;
	}

	private void SetStamp(PackedValue value)
	{
		header.Stamp = value;
	}

	private void SetBounds(ShortSextet value)
	{
		header.Bounds = value;
	}

	#endregion

	#region Accessors

	/// <summary>
	/// Virtual; WriteTo calls these instead of the fields, so an override changes what gets
	/// written.
	/// </summary>
	public virtual RecordHeader3 GetHeader() => header;

	public virtual RecordIndex GetIndex() => index;

	#endregion

	#region Reading members

	/// <summary>
	/// Takes the first four bytes that ByteText.ToBytes gives for the text and reads them
	/// big-endian.
	/// </summary>
	public static int HashString(string text) => ReadInt32(ByteText.ToBytes(text), 0);

	/// <summary>
	/// Reads three big-endian ints at offset, offset+4 and offset+8, 12 bytes in all.
	/// </summary>
	public static PackedValue ReadStamp(byte[] buffer, int offset)
	{
		int first = ReadInt32(buffer, offset);
		int second = ReadInt32(buffer, offset + 4);
		int third = ReadInt32(buffer, offset + 8);
		return new PackedValue(first, second, third);
	}

	public static VersionBytes ReadFlags(byte[] buffer, int offset)
	{
		// Four raw bytes in order; offset is a local copy, so the caller's value is unchanged.
		byte first = buffer[offset++];
		byte second = buffer[offset++];
		byte third = buffer[offset++];
		byte fourth = buffer[offset];
		return new VersionBytes(first, second, third, fourth);
	}

	public static ShortSextet ReadBounds(byte[] buffer, int offset)
	{
		short first = ReadInt16(buffer, offset);
		// Each offset += 2 advances before its read, so the six shorts come from offset, +2, +4,
		// +6, +8 and +10.
		short second = ReadInt16(buffer, offset += 2);
		short third = ReadInt16(buffer, offset += 2);
		short fourth = ReadInt16(buffer, offset += 2);
		short fifth = ReadInt16(buffer, offset += 2);
		short sixth = ReadInt16(buffer, offset += 2);
		return new ShortSextet(first, second, third, fourth, fifth, sixth);
	}

	public static string ReadText(byte[] buffer, int offset, int length, bool reversed)
	{
		byte[] bytes = new byte[length];
		int step = reversed ? -1 : 1;
		int i = 0;
		// Reversed copies run backwards from the last byte: offset 10 and length 3 read bytes 12,
		// 11, 10 in that order. A length of 0 gives an empty string.
		int position = reversed ? (offset + length - 1) : offset;
		for (; i < length; ++i)
		{
			bytes[i] = buffer[position];
			position += step;
		}

		return new string(ByteText.ToChars(bytes));
	}

	public static short ReadInt16Endian(byte[] buffer, int offset, bool littleEndian)
	{
		int low = buffer[offset];
		int high = buffer[++offset];
		// With bytes 0x12 0x34, littleEndian gives 0x3412 and otherwise 0x1234; the short cast
		// wraps, so 0xFF 0xFF gives -1.
		return (short)((littleEndian) ? ((high << 8) | low) : ((low << 8) | high));
	}

	/// <summary>
	/// Always big-endian: the byte at offset is the high byte.
	/// </summary>
	public static short ReadInt16(byte[] buffer, int offset)
	{
		int high = buffer[offset];
		int low = buffer[++offset];
		return (short)((high << 8) | low);
	}

	public static byte[] ToBytes32(int value)
	{ return ToBytes32(value, new byte[4]); }

	/// <summary>
	/// A null buffer is replaced by a new 4-byte array; a given buffer has only its first four
	/// bytes written. Least significant byte first: 0x01020304 becomes 04 03 02 01.
	/// </summary>
	public static byte[] ToBytes32(int value, byte[] buffer)
	{
		if (buffer == null)
			buffer = new byte[4];

		for (int i = 0; i < 4; i++)
		{
			buffer[i] = (byte)value;
			value >>= 8;
		}

		return buffer;
	}

	public static byte[] ToBytes64(long value)
	{ return ToBytes64(value, new byte[8]); }

	/// <summary>
	/// Same scheme as ToBytes32 over eight bytes, least significant first.
	/// </summary>
	public static byte[] ToBytes64(long value, byte[] buffer)
	{
		if (buffer == null)
			buffer = new byte[8];

		for (int i = 0; i < 8; i++)
		{
			buffer[i] = (byte)value;
			value >>= 8;
		}

		return buffer;
	}

	public static int ReadInt32Endian(byte[] buffer, int offset, bool littleEndian)
	{
		// Masking with 65535 drops each short's sign extension, which would otherwise fill the
		// upper bits when ORed. Little-endian bytes 01 02 03 04 give halves 0x0201 and 0x0403,
		// combined as 0x04030201.
		int first = ReadInt16Endian(buffer, offset, littleEndian) & 65535;
		int second = ReadInt16Endian(buffer, offset += 2, littleEndian) & 65535;
		return (!littleEndian) ? ((first << 16) | second) : ((second << 16) | first);
	}

	/// <summary>
	/// Big-endian: bytes 01 02 03 04 give 0x01020304.
	/// </summary>
	public static int ReadInt32(byte[] buffer, int offset)
	{
		int high = ReadInt16(buffer, offset) & 65535;
		int low = ReadInt16(buffer, offset += 2) & 65535;
		return (high << 16) | low;
	}

	public static long ReadInt64(byte[] buffer, int offset)
	{
		// The mask keeps a negative low word from sign-extending over the high 32 bits when ORed.
		long high = ReadInt32(buffer, offset) & 4294967295L;
		long low = ReadInt32(buffer, offset += 4) & 4294967295L;
		return (high << 32) | low;
	}

	private void ReadHeader(byte[] bytes)
	{
		header = new RecordHeader3(bytes);
		index = RecordIndex.Parse(bytes);
		// A Field03 equal to TypeTag04 is accepted but logged first as a level-2 warning.
		if (GetField03() == TypeTag04)
		{
			string warning = ResourceStrings.GetString(-1865167119);

			Diagnostics2.GetInstance().Log(2, warning);
		}

		// Valid only when Field06 is TypeTag01, Field05 is TypeTag07 and Field03 is TypeTag03 or
		// TypeTag04; anything else throws DataFormatError.
		if (GetField06() != TypeTag01 || (GetField03() != TypeTag03 && GetField03() != TypeTag04) || GetField05() != TypeTag07)
			throw new DataFormatError();
	}

	#endregion

	#region Object members

	public override string ToString()
	{
		var result = new StringBuilder(ResourceStrings.GetString(-1865167402));
		var body = new StringBuilder();
		// Header and index are each placed on their own lines inside the block, and the closing
		// bracket is appended after it.
		body.Append(NEWLINE).Append(header);
		body.Append(NEWLINE).Append(NEWLINE).Append(index);
		result.Append(ContentReader.FormatBlock(ResourceStrings.GetString(-1865163501), body));
		return result.Append(']').ToString();
	}

	#endregion

	#region Formatting members

	public static string FormatByteHex(byte value)
	{
		// For values below 16, Convert.ToString gives one hex digit, so a resource string is put
		// in front. Anything longer than two characters keeps only its last two.
		var text = (value < 16 ? ResourceStrings.GetString(-1865221961) : string.Empty) + Convert.ToString(value, 16);
		if (text.Length > 2)
			text = text.Substring(text.Length - 2);

		return text;
	}

	public static string FormatShortHex(short value)
	{
		string text;
		// The branches group values by hex digit count (1, 2, 3, or 4 and more), each with its own
		// prefix. A negative short comes out of Convert.ToString as four two's-complement digits,
		// so -1 gives ffff. The result keeps at most its last four characters.
		if (value >= 0 && value < 16)
			text = ResourceStrings.GetString(-1865239765) + Convert.ToString(value, 16);
		else if (value >= 0 && value < 256)
			text = ResourceStrings.GetString(-1865220398) + Convert.ToString(value, 16);
		else if (value >= 0 && value < 4096)
			text = ResourceStrings.GetString(-1865221961) + Convert.ToString(value, 16);
		else
			text = Convert.ToString(value, 16) ?? string.Empty;

		if (text.Length > 4)
			text = text.Substring(text.Length - 4);

		return text;
	}

	public static string FormatIntHex(int value)
	{
		string text;
		// Same scheme for ints, with one branch per digit count up to seven. Negative values
		// become eight two's-complement digits, so -1 gives ffffffff. Output is trimmed to the
		// last eight characters.
		if (value >= 0 && value < 16)
			text = ResourceStrings.GetString(-1865167421) + Convert.ToString(value, 16);
		else if (value >= 0 && value < 256)
			text = ResourceStrings.GetString(-1865167819) + Convert.ToString(value, 16);
		else if (value >= 0 && value < 4096)
			text = ResourceStrings.GetString(-1865167816) + Convert.ToString(value, 16);
		else if (value >= 0 && value < 65536)
			text = ResourceStrings.GetString(-1865167828) + Convert.ToString(value, 16);
		else if (value >= 0 && value < 1048576)
			text = ResourceStrings.GetString(-1865239765) + Convert.ToString(value, 16);
		else if (value >= 0 && value < 16777216)
			text = ResourceStrings.GetString(-1865220398) + Convert.ToString(value, 16);
		else if (value >= 0 && value < 268435456)
			text = ResourceStrings.GetString(-1865221961) + Convert.ToString(value, 16);
		else
			text = Convert.ToString(value, 16) ?? string.Empty;

		if (text.Length > 8)
			text = text.Substring(text.Length - 8);

		return text;
	}

	public static string HexDump(byte[] bytes)
	{
		const int bytesPerRow = 16;
		var result = new StringBuilder();
		// Each row holds 16 bytes; full rows are written first, then the partial last row.
		int fullRows = bytes.Length / bytesPerRow;
		int remainder = bytes.Length % bytesPerRow;
		var offsetBytes = new byte[8];
		int position = 0;
		int row = 0;

		for (; row < fullRows; row++)
		{
			var hex = new StringBuilder();
			var text = new StringBuilder();
			WriteRowOffset(offsetBytes, row);
			var offset = new StringBuilder(new string(ByteText.ToChars(offsetBytes)));

			for (int column = 0; column < bytesPerRow; column++)
				AppendDumpByte(hex, text, bytes[position++], position);

			result.Append(offset).Append(ResourceStrings.GetString(-1865167855)).Append(hex).Append(ResourceStrings.GetString(-1865167866)).Append(text).Append(NEWLINE);
		}

		// This last row is written even when the length is an exact multiple of 16; then it holds
		// only padding.
		var lastHex = new StringBuilder();
		var lastText = new StringBuilder();
		WriteRowOffset(offsetBytes, row);
		var lastOffset = new StringBuilder(Encoding.UTF8.GetString(offsetBytes, 0, offsetBytes.Length));

		for (int column = 0; column < remainder; column++)
			AppendDumpByte(lastHex, lastText, bytes[position++], position);

		// Missing columns are filled so the text part of the last row lines up with the rows above
		// it.
		for (int column = remainder; column < bytesPerRow; column++)
			lastHex.Append(ResourceStrings.GetString(-1865163501)).Append(column % 2 == 0 ? ResourceStrings.GetString(-1865220374) : string.Empty);

		result.Append(lastOffset).Append(ResourceStrings.GetString(-1865167855)).Append(lastHex).Append(ResourceStrings.GetString(-1865167866)).Append(lastText).Append(NEWLINE);
		return result.ToString();
	}

	private static void WriteRowOffset(byte[] buffer, int row)
	{
		// The buffer is shared across rows, so it is cleared first; a shorter offset must not keep
		// digits from an earlier row.
		Array.Clear(buffer, 0, buffer.Length);
		byte[] digits = Encoding.UTF8.GetBytes(Convert.ToString(row * 16, 16));
		// The hex offset is right-aligned in the 8-byte buffer with zero bytes before it: row 3
		// gives 48, written as "30" in the last two bytes.
		Array.Copy(digits, 0, buffer, buffer.Length - digits.Length, digits.Length);
	}

	private static void AppendDumpByte(StringBuilder hex, StringBuilder text, byte value, int position)
	{
		hex.Append(FormatByteHex(value)).Append(position % 2 == 0 ? ResourceStrings.GetString(-1865220374) : string.Empty);

		// The byte is widened to a char directly. Letters, '$' and '_' are shown as themselves,
		// and everything else becomes '.'.
		char character = (char)value;
		if (char.IsLetter(character) || character == '$' || character == '_')
			text.Append(character);
		else
			text.Append('.');
	}

	public virtual Element5 GetBorders()
	{
		// A single TypeTag08 entry is enough on its own. Otherwise the three-side form needs a
		// non-null TypeTag12 entry, along with entries 13, 14 and colours 09 to 11.
		if (index.TryGetValue(TypeTag08, out BinaryRecord record))
			return Element5.Create((BorderSide)record);

		var first = (BorderSide)index[TypeTag12];
		if (first != null)
		{
			var second = (BorderSide)index[TypeTag13];
			var third = (BorderSide)index[TypeTag14];
			var firstColor = (ColorValue3)index[TypeTag09];
			var secondColor = (ColorValue3)index[TypeTag10];
			var thirdColor = (ColorValue3)index[TypeTag11];
			return Element5.Create(first, second, third, firstColor, secondColor, thirdColor);
		}

		// Reached when neither form is present.
		throw new DataFormatError(ResourceStrings.GetString(-1865167860));
	}

	#endregion

	#region Writable members

	public virtual void WriteTo(Stream stream)
	{
		// The header is written before the index.
		GetHeader().WriteTo(stream);
		GetIndex().WriteTo(stream);
	}

	#endregion

	#region Tag members

	private static int ToTag(string text)
	{ var bytes = Encoding.UTF8.GetBytes(text); Array.Reverse(bytes); return BitConverter.ToInt32(bytes, 0); }

	#endregion

	#region Class NameTable2

	/// <summary>
	/// A static table from integer keys to display names, plus a label helper. The entries live in
	/// the static names field, not in the dictionary the class derives from, so a new instance
	/// starts empty.
	/// </summary>
	private sealed class NameTable2 : Dictionary<int, string>
	{
		#region Static Fields

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static Dictionary<int, string> names;
		#endregion

		#region Static Constructors

		static NameTable2()
		{
			names = new Dictionary<int, string>();
			// AddName sets entries through the indexer, so a repeated key overwrites its earlier
			// name instead of throwing.
			AddName(1651532643, ResourceStrings.GetString(-1865165035));
			AddName(1919251299, ResourceStrings.GetString(-1865165048));
			AddName(1667523942, ResourceStrings.GetString(-1865164949));
			AddName(1668246642, ResourceStrings.GetString(-1865164978));
			AddName(1668112752, ResourceStrings.GetString(-1865164881));
			AddName(1785737827, ResourceStrings.GetString(-1865164925));
			AddName(1919251300, ResourceStrings.GetString(-1865164829));
			AddName(1718909296, ResourceStrings.GetString(-1865164850));
			AddName(1768449138, ResourceStrings.GetString(-1865165254));
			AddName(1685074537, ResourceStrings.GetString(-1865165293));
			AddName(1785737832, ResourceStrings.GetString(-1865165197));
			AddName(1783636000, ResourceStrings.GetString(-1865165202));
			AddName(1885564018, ResourceStrings.GetString(-1865165242));
			AddName(1919251232, ResourceStrings.GetString(-1865165132));
			AddName(1970433056, ResourceStrings.GetString(-1865165137));
			AddName(1970628964, ResourceStrings.GetString(-1865165167));
			AddName(1969843814, ResourceStrings.GetString(-1865165182));
			AddName(1969451892, ResourceStrings.GetString(-1865165058));
			AddName(2020437024, ResourceStrings.GetString(-1865165078));
		}

		#endregion

		#region Instance Constructors

		public NameTable2()
		{ }
		#endregion

		#region Lookup members

		public static void AddName(int key, string name)
		{ names[key] = name; }

		/// <summary>
		/// Uses the Dictionary indexer, so an unknown key throws KeyNotFoundException.
		/// </summary>
		public static string LookupName(int key)
		{ return names[key]; }

		public static string GetLabel(int kind)
		{
			// Kinds 1 and 2 have their own labels; every other value, including 0 and negatives,
			// gets the default label.
			switch (kind)
			{
				case 1:
					return ResourceStrings.GetString(-1865166961);

				case 2:
					return ResourceStrings.GetString(-1865166932);

				default:
					return ResourceStrings.GetString(-1865166878);
			}
		}
		#endregion
	}
	#endregion
}
