/*
 * Parses a binary record into a table directory and a palette table, checks three header values
 * against tags built from resolved strings, and can write both parts back to a stream or build a
 * SignerSetBase from selected tables. Static helpers read big-endian integers (or, on request,
 * reversed byte order), strings and fixed-size groups from byte arrays, write integers low byte
 * first, and format padded hex strings and hex dumps. Alongside sit a context type built on a
 * default brush and resample settings, a reflection helper that creates the single concrete
 * implementation of a type in this assembly, and a PDF array wrapper that converts between bool
 * values and PdfBoolean objects.
 */
using System;
using System.Buffers;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;

using GemBox.Pdf;
using GemBox.Pdf.Objects;

#nullable enable

internal abstract class BinaryRecordBase
{
	private static readonly string NewLine = Environment.NewLine;
	/// <summary>
	/// Each tag is a resolved string packed by EncodeTag into an int in the same byte order
	/// ReadInt32 produces, so header values and palette-table keys can be compared directly;
	/// Initialize and BuildResult use them.
	/// </summary>
	public static readonly int SignatureTag01     = BinaryRecordBase.EncodeTag(ResourceStrings.ResolveString(1898406499));
	public static readonly int SignatureTag02     = BinaryRecordBase.EncodeTag(ResourceStrings.ResolveString(1898383337));
	public static readonly int SignatureTag03     = BinaryRecordBase.EncodeTag(ResourceStrings.ResolveString(1898382364));
	public static readonly int SignatureTag04     = BinaryRecordBase.EncodeTag(ResourceStrings.ResolveString(1898382359));
	public static readonly int SignatureTag05     = BinaryRecordBase.EncodeTag(ResourceStrings.ResolveString(1898382346));
	public static readonly int SignatureTag06     = BinaryRecordBase.EncodeTag(ResourceStrings.ResolveString(1898382397));
	public static readonly int SignatureTag07     = BinaryRecordBase.EncodeTag(ResourceStrings.ResolveString(1898382384));
	public static readonly int SignatureTag08     = BinaryRecordBase.EncodeTag(ResourceStrings.ResolveString(1898382379));
	public static readonly int SignatureTag09     = BinaryRecordBase.EncodeTag(ResourceStrings.ResolveString(1898382430));
	public static readonly int SignatureTag10     = BinaryRecordBase.EncodeTag(ResourceStrings.ResolveString(1898382417));
	public static readonly int SignatureTag11     = BinaryRecordBase.EncodeTag(ResourceStrings.ResolveString(1898382404));
	public static readonly int SignatureTag12     = BinaryRecordBase.EncodeTag(ResourceStrings.ResolveString(1898382463));
	public static readonly int SignatureTag13     = BinaryRecordBase.EncodeTag(ResourceStrings.ResolveString(1898382450));
	public static readonly int SignatureTag14     = BinaryRecordBase.EncodeTag(ResourceStrings.ResolveString(1898382437));
	public static readonly int SignatureTag15     = BinaryRecordBase.EncodeTag(ResourceStrings.ResolveString(1898419006));
	public static readonly int SignatureTag16     = BinaryRecordBase.EncodeTag(ResourceStrings.ResolveString(1898382488));
	public static readonly int SignatureTag17     = BinaryRecordBase.EncodeTag(ResourceStrings.ResolveString(1898382483));
	/// <summary>
	/// Set by Initialize from the same input buffer as paletteTable; every header accessor and
	/// ToString rely on it.
	/// </summary>
	private TableDirectory tableDirectory;
	private PaletteTable2 paletteTable;
	/// <summary>
	/// Raw bytes that were passed to Initialize, kept as given.
	/// </summary>
	private byte[] profileData;
	/// <summary>
	/// Set only by the reader constructor; the byte-array constructor leaves it unassigned.
	/// </summary>
	private Arguments metadata;

	/// <summary>
	/// Parameterless construction always throws, so instances come only from the reader or
	/// byte-array constructors.
	/// </summary>
	private BinaryRecordBase()
	{
		throw new ParseFailureException(ResourceStrings.ResolveString(1898383319));
	}

	/// <summary>
	/// Copies the reader's metadata, takes the bytes from GetIccProfile and parses them; an invalid
	/// header makes Initialize throw, so no half-built instance escapes.
	/// </summary>
	protected internal BinaryRecordBase(PngReaderJp2 reader)
	{
		metadata = reader.Metadata;
		profileData = reader.GetIccProfile();
		Initialize(profileData);
	}

	protected BinaryRecordBase(byte[] data)
	{
		profileData = data;
		Initialize(data);
	}

	/// <summary>
	/// The header accessors below are thin pass-throughs to the matching tableDirectory members and
	/// are usable only after Initialize has assigned tableDirectory.
	/// </summary>
	private int GetHeaderValue01()
	{
		return tableDirectory.HeaderValue01;
	}

	private void SetHeaderValue01(int value)
	{
		tableDirectory.HeaderValue01 = value;
	}

	private int GetHeaderValue02()
	{
		return tableDirectory.HeaderValue02;
	}

	private void SetHeaderValue02(int value)
	{
		tableDirectory.HeaderValue02 = value;
	}

	private int GetHeaderValue03()
	{
		return tableDirectory.HeaderValue03;
	}

	private void SetHeaderValue03(int value)
	{
		tableDirectory.HeaderValue03 = value;
	}

	private int GetHeaderValue04()
	{
		return tableDirectory.HeaderValue04;
	}

	private void SetHeaderValue04(int value)
	{
		tableDirectory.HeaderValue04 = value;
	}

	private int GetHeaderValue05()
	{
		return tableDirectory.HeaderValue05;
	}

	private void SetHeaderValue05(int value)
	{
		tableDirectory.HeaderValue05 = value;
	}

	private int GetHeaderValue06()
	{
		return tableDirectory.HeaderValue06;
	}

	private void SetHeaderValue06(int value)
	{
		tableDirectory.HeaderValue06 = value;
	}

	private int GetHeaderValue07()
	{
		return tableDirectory.HeaderValue07;
	}

	private void SetHeaderValue07(int value)
	{
		tableDirectory.HeaderValue07 = value;
	}

	private int GetHeaderValue08()
	{
		return tableDirectory.HeaderValue08;
	}

	private void SetHeaderValue08(int value)
	{
		tableDirectory.HeaderValue08 = value;
	}

	private int GetHeaderValue09()
	{
		return tableDirectory.HeaderValue09;
	}

	private void SetHeaderValue09(int value)
	{
		tableDirectory.HeaderValue09 = value;
	}

	private int GetHeaderValue10()
	{
		return tableDirectory.HeaderValue10;
	}

	private void SetHeaderValue10(int value)
	{
		tableDirectory.HeaderValue10 = value;
	}

	private int GetHeaderValue11()
	{
		return tableDirectory.HeaderValue11;
	}

	private void SetHeaderValue11(int value)
	{
		tableDirectory.HeaderValue11 = value;
	}

	private int GetHeaderValue12()
	{
		return tableDirectory.HeaderValue12;
	}

	private void SetHeaderValue12(int value)
	{
		tableDirectory.HeaderValue12 = value;
	}

	private int GetHeaderValue13()
	{
		return tableDirectory.HeaderValue13;
	}

	private void SetHeaderValue13(int value)
	{
		tableDirectory.HeaderValue13 = value;
	}

	private int GetHeaderValue14()
	{
		return tableDirectory.HeaderValue14;
	}

	private void SetHeaderValue14(int value)
	{
		tableDirectory.HeaderValue14 = value;
	}

	private FourByteTag GetHeaderTag()
	{
		return tableDirectory.HeaderTag;
	}

	private void SetHeaderTag(FourByteTag value)
	{
		tableDirectory.HeaderTag = value;
	}

	private void SetHeaderVector(FixedVector3 value)
	{
		tableDirectory.HeaderVector = value;
	}

	private void SetHeaderSextet(ShortSextet value)
	{
		tableDirectory.HeaderSextet = value;
	}

	/// <summary>
	/// Virtual, and WriteTo reaches the directory through this call, so an override also changes
	/// what gets written.
	/// </summary>
	public virtual TableDirectory GetTableDirectory()
	{
		return tableDirectory;
	}

	public virtual PaletteTable2 GetPaletteTable()
	{
		return paletteTable;
	}

	/// <summary>
	/// Interprets the first four bytes of the converted text as a big-endian int, the same layout
	/// the signature tags use.
	/// </summary>
	public static int ParseTag(string text)
	{
		return BinaryRecordBase.ReadInt32(Parsing.ToBytes(text), 0);
	}

	/// <summary>
	/// Reads three consecutive big-endian ints, 12 bytes in total, starting at dataOffset.
	/// </summary>
	public static FixedVector3 ReadIntTriple(byte[] data, int dataOffset)
	{
		int rValue = BinaryRecordBase.ReadInt32(data, dataOffset);
		int gValue = BinaryRecordBase.ReadInt32(data, dataOffset + 4);
		int bValue = BinaryRecordBase.ReadInt32(data, dataOffset + 8);
		return new FixedVector3(rValue, gValue, bValue);
	}

	/// <summary>
	/// Copies four bytes in stream order without combining them into a number.
	/// </summary>
	public static FourByteTag ReadByteQuad(byte[] data, int dataOffset)
	{
		byte byte0 = data[dataOffset];
		byte byte1 = data[dataOffset + 1];
		byte byte2 = data[dataOffset + 2];
		byte byte3 = data[dataOffset + 3];
		return new FourByteTag(byte0, byte1, byte2, byte3);
	}

	/// <summary>
	/// Reads six consecutive big-endian shorts, 12 bytes in total.
	/// </summary>
	public static ShortSextet ReadShortSextet(byte[] data, int dataOffset)
	{
		short value0 = BinaryRecordBase.ReadInt16(data, dataOffset);
		short value1 = BinaryRecordBase.ReadInt16(data, dataOffset + 2);
		short value2 = BinaryRecordBase.ReadInt16(data, dataOffset + 4);
		short value3 = BinaryRecordBase.ReadInt16(data, dataOffset + 6);
		short value4 = BinaryRecordBase.ReadInt16(data, dataOffset + 8);
		short value5 = BinaryRecordBase.ReadInt16(data, dataOffset + 10);
		return new ShortSextet(value0, value1, value2, value3, value4, value5);
	}

	/// <summary>
	/// With switchByteOrder the bytes are copied from the end backwards: offset 10, length 3 reads
	/// indexes 12, 11, 10 in that order.
	/// </summary>
	public static string ReadString(byte[] data, int dataOffset, int length, bool switchByteOrder)
	{
		byte[] byteArray = new byte[length];
		int byteIndexer      = switchByteOrder ? (-1) : (1);
		int startIndex   = switchByteOrder ? (dataOffset + length - 1) : (dataOffset);
		int index        = startIndex;
		for (int i = 0; i < length; i ++)
		{
			byteArray[i] = data[index];
			index        += byteIndexer;
		}

		return new string(Parsing.ToChars(byteArray));
	}

	/// <summary>
	/// Opposite sense from the two-argument overload: false reads big-endian and true reads
	/// little-endian, so bytes 0x12 0x34 give 0x1234 or 0x3412.
	/// </summary>
	public static short ReadInt16(byte[] data, int dataOffset, bool switchByteOrder)
	{
		int lowByte  = data[dataOffset] & 0xff;
		int highByte = data[dataOffset + 1] & 0xff;
		return (short)(switchByteOrder ? ((highByte << 8) | lowByte) : ((lowByte << 8) | highByte));
	}

	/// <summary>
	/// Big-endian: bytes 0xFF 0xFE give 0xFFFE, which the cast to short turns into -2.
	/// </summary>
	public static short ReadInt16(byte[] data, int dataOffset)
	{
		int highByte = data[dataOffset] & 0xff;
		int lowByte  = data[dataOffset + 1] & 0xff;
		return (short)((highByte << 8) | lowByte);
	}

	public static byte[] Int32ToBytes(int intValue)
	{
		return BinaryRecordBase.Int32ToBytes(intValue, new byte[4]);
	}

	/// <summary>
	/// Writes the low byte first, the reverse of ReadInt32: 0x01020304 becomes 04 03 02 01. Only
	/// the first four slots are written, and a null buffer is replaced by a new one.
	/// </summary>
	public static byte[] Int32ToBytes(int intValue, byte[]? buffer)
	{
		buffer ??= new byte[4];
		for (int i = 0; i < 4; i ++)
		{
			buffer[i] =  (byte)intValue;
			intValue  >>= 8;
		}

		return buffer;
	}

	public static byte[] Int64ToBytes(long intValue)
	{
		return BinaryRecordBase.Int64ToBytes(intValue, new byte[8]);
	}

	/// <summary>
	/// Same low-byte-first layout over eight bytes; only slots 0 to 7 of the buffer are touched.
	/// </summary>
	public static byte[] Int64ToBytes(long intValue, byte[]? buffer)
	{
		buffer ??= new byte[8];
		for (int i = 0; i < 8; i ++)
		{
			buffer[i] =  (byte)intValue;
			intValue  >>= 8;
		}

		return buffer;
	}

	/// <summary>
	/// Masking each word to 16 bits stops a negative short from sign-extending over the other half.
	/// For bytes 01 02 03 04, false gives 0x01020304 and true gives 0x04030201, because the word
	/// order is swapped as well.
	/// </summary>
	public static int ReadInt32(byte[] data, int dataOffset, bool switchByteOrder)
	{
		int firstWord  = BinaryRecordBase.ReadInt16(data, dataOffset, switchByteOrder) & 0xffff;
		int secondWord = BinaryRecordBase.ReadInt16(data, dataOffset + 2, switchByteOrder) & 0xffff;
		return switchByteOrder ? ((secondWord << 16) | firstWord) : ((firstWord << 16) | secondWord);
	}

	/// <summary>
	/// Big-endian; the masks stop the sign of the second short from filling the upper 16 bits when
	/// the two halves are ORed.
	/// </summary>
	public static int ReadInt32(byte[] data, int dataOffset)
	{
		int highByte = BinaryRecordBase.ReadInt16(data, dataOffset) & unchecked((int)(0xffff));
		int lowByte  = BinaryRecordBase.ReadInt16(data, dataOffset + 2) & unchecked((int)(0xffff));
		return (highByte << 16) | lowByte;
	}

	/// <summary>
	/// Masking to 32 bits keeps a negative low half from overwriting the high half after the shift.
	/// </summary>
	public static long ReadBigEndianInt64(byte[] data, int dataOffset)
	{
		long highByte = BinaryRecordBase.ReadInt32(data, dataOffset) & 0xffffffffL;
		long lowByte  = BinaryRecordBase.ReadInt32(data, dataOffset + 4) & 0xffffffffL;
		return (highByte << 32) | lowByte;
	}

	/// <summary>
	/// Both parts are parsed from the whole buffer. A header value equal to SignatureTag04 is
	/// reported with code 2 but still accepted; otherwise header value 6 must equal tag 01, value 3
	/// must equal tag 03 or 04, and value 5 must equal tag 07, or PdfFormatException is thrown.
	/// </summary>
	private void Initialize(byte[] inputBuffer)
	{
		tableDirectory = new TableDirectory(inputBuffer);
		paletteTable = PaletteTable2.Parse(inputBuffer);
		if (GetHeaderValue03() == SignatureTag04)
		{
			string s = ResourceStrings.ResolveString(1898382470);
			ServiceLocator.GetCurrent().Report(2, s);
		}

		if (GetHeaderValue06() != SignatureTag01 || ((GetHeaderValue03() != SignatureTag03 && GetHeaderValue03() != SignatureTag04) ||
		                                       GetHeaderValue05() != SignatureTag07))
		{
			throw new PdfFormatException();
		}
	}

	/// <summary>
	/// Joins the directory and palette-table text, indents it through PngReaderJp2.IndentLines, and
	/// closes the result with a bracket.
	/// </summary>
	public override string ToString()
	{
		StringBuilder stringBuilder = new StringBuilder(ResourceStrings.ResolveString(1898382761));
		StringBuilder stringContent = new StringBuilder();
		stringContent.Append(NewLine).Append(tableDirectory);
		stringContent.Append(NewLine).Append(NewLine).Append(paletteTable);
		stringBuilder.Append(PngReaderJp2.IndentLines(ResourceStrings.ResolveString(1898386660), stringContent) ?? String.Empty);
		return stringBuilder.Append(']').ToString();
	}

	/// <summary>
	/// Values below 0x10 get a resolved prefix, and the result is then cut to its last two
	/// characters.
	/// </summary>
	public static string ToHex(byte value)
	{
		string hexValueString = (value >= 0 && value < 0x10 ?  ResourceStrings.ResolveString(1898413152) : String.Empty) + Convert.ToString((int)value, 16);
		if (hexValueString.Length > 2)
		{
			hexValueString = hexValueString.Substring(hexValueString.Length - 2);
		}

		return hexValueString;
	}

	/// <summary>
	/// Pads by range with resolved prefixes, then keeps the last four characters; a negative value
	/// such as -1 is formatted as the int ffffffff and trimmed to ffff.
	/// </summary>
	public static string ToHex(short value)
	{
		string hexValueString;
		if (value >= 0 && value < 0x0010)
		{
			hexValueString = ResourceStrings.ResolveString(1898382804) + Convert.ToString((int)value, 16);
		}
		else if (value >= 0 && value < 0x0100)
		{
			hexValueString = ResourceStrings.ResolveString(1898382798) + Convert.ToString((int)value, 16);
		}
		else if (value >= 0 && value < 0x1000)
		{
			hexValueString = ResourceStrings.ResolveString(1898413152) + Convert.ToString((int)value, 16);
		}
		else
		{
			hexValueString = Convert.ToString((int)value, 16) ?? String.Empty;
		}

		if (hexValueString.Length > 4)
		{
			hexValueString = hexValueString.Substring(hexValueString.Length - 4);
		}

		return hexValueString;
	}

	/// <summary>
	/// Chooses a prefix by the number of hex digits the value needs, so the prefix plus the digits
	/// form a fixed-width string; negative values already produce eight digits, and the final trim
	/// keeps at most eight characters.
	/// </summary>
	public static string ToHex(int value)
	{
		string hexValueString;
		if (value >= 0 && value < 0x00000010)
		{
			hexValueString = ResourceStrings.ResolveString(1898382791) + Convert.ToString(value, 16);
		}
		else if (value >= 0 && value < 0x00000100)
		{
			hexValueString = ResourceStrings.ResolveString(1898382837) + Convert.ToString(value, 16);
		}
		else if (value >= 0 && value < 0x00001000)
		{
			hexValueString = ResourceStrings.ResolveString(1898382826) + Convert.ToString(value, 16);
		}
		else if (value >= 0 && value < 0x00010000)
		{
			hexValueString = ResourceStrings.ResolveString(1898396190) + Convert.ToString(value, 16);
		}
		else if (value >= 0 && value < 0x00100000)
		{
			hexValueString = ResourceStrings.ResolveString(1898382804) + Convert.ToString(value, 16);
		}
		else if (value >= 0 && value < 0x01000000)
		{
			hexValueString = ResourceStrings.ResolveString(1898382798) + Convert.ToString(value, 16);
		}
		else if (value >= 0 && value < 0x10000000)
		{
			hexValueString = ResourceStrings.ResolveString(1898413152) + Convert.ToString(value, 16);
		}
		else
		{
			hexValueString = Convert.ToString(value, 16) ?? String.Empty;
		}

		if (hexValueString.Length > 8)
		{
			hexValueString = hexValueString.Substring(hexValueString.Length - 8);
		}

		return hexValueString;
	}

	/// <summary>
	/// Emits one line per full 16 bytes, then always one trailing line for the remainder, even when
	/// it is empty. For 20 bytes that is a line at offset 0 and a line at offset 10 holding four
	/// bytes plus twelve fillers; empty input yields only that trailing line.
	/// </summary>
	public static string FormatHexDump(byte[] imageBytes)
	{
		int wrLength     = 16;
		int numLine      = imageBytes.Length / wrLength;
		int lastLineSize = imageBytes.Length % wrLength;
		var byteToBeWr   = new byte[8];
		var strBuf       = new StringBuilder();
		StringBuilder line;
		StringBuilder ascii;
		StringBuilder pos;
		byte[] offsetDigits;
		int plusPos;
		int dataIndex = 0;
		int lineIndex;
		for (lineIndex = 0; lineIndex < numLine; lineIndex++)
		{
			line  = new StringBuilder();
			ascii = new StringBuilder();
			for (int j = 0; j < 8; j++)
			{
				byteToBeWr[j] = 0;
			}

			// The offset is written as hex into the right end of an eight-slot buffer, with the
			// unused leading slots left as zero bytes.
			offsetDigits = Encoding.UTF8.GetBytes(Convert.ToString(lineIndex * 16, 16));
			plusPos      = byteToBeWr.Length - offsetDigits.Length;
			for (int k = 0; k < offsetDigits.Length; k++)
			{
				byteToBeWr[plusPos] = offsetDigits[k];
				plusPos++;
			}

			pos = new StringBuilder(new string(Parsing.ToChars(byteToBeWr)));
			for (int i = 0; i < wrLength; i++)
			{
				byte byteToConvert = imageBytes[dataIndex++];
				// dataIndex has already advanced, so the separator follows every second byte of
				// the line.
				line.Append(ToHex(byteToConvert)).Append(dataIndex % 2 == 0 ? ResourceStrings.ResolveString(1898437289) : String.Empty);
				char character = (char)byteToConvert;
				// Only letters, '$' and '_' appear in the text column; every other byte is shown
				// as '.'.
				if (char.IsLetter(character) || character == '$' || character == '_')
				{
					ascii.Append(character);
				}
				else
				{
					ascii.Append('.');
				}
			}

			strBuf.Append(pos).Append(ResourceStrings.ResolveString(1898396177)).Append(line).Append(ResourceStrings.ResolveString(1898396164)).Append(ascii).Append(NewLine);
		}

		// Trailing line for the remaining imageBytes.Length % 16 bytes; lineIndex now equals
		// numLine, so its offset continues directly from the last full line.
		line  = new StringBuilder();
		ascii = new StringBuilder();
		for (int j = 0; j < 8; j++)
		{
			byteToBeWr[j] = 0;
		}

		offsetDigits = Encoding.UTF8.GetBytes(Convert.ToString(lineIndex * 16, 16));
		plusPos      = byteToBeWr.Length - offsetDigits.Length;
		for (int k = 0; k < offsetDigits.Length; k++)
		{
			byteToBeWr[plusPos] = offsetDigits[k];
			plusPos++;
		}

		pos = new StringBuilder(Encoding.UTF8.GetString(byteToBeWr, 0, byteToBeWr.Length));
		for (int i = 0; i < lastLineSize; i++)
		{
			byte byteToConvert = imageBytes[dataIndex++];
			line.Append(ToHex(byteToConvert)).Append(dataIndex % 2 == 0 ? ResourceStrings.ResolveString(1898437289) : String.Empty);
			char character = (char)byteToConvert;
			if (char.IsLetter(character) || character == '$' || character == '_')
			{
				ascii.Append(character);
			}
			else
			{
				ascii.Append('.');
			}
		}

		// Pads the hex column out to sixteen positions so the text column lines up with the full
		// lines above.
		for (int i = lastLineSize; i < 16; i++)
		{
			line.Append(ResourceStrings.ResolveString(1898386660)).Append(i % 2 == 0 ? ResourceStrings.ResolveString(1898437289) : String.Empty);
		}

		strBuf.Append(pos).Append(ResourceStrings.ResolveString(1898396177)).Append(line).Append(ResourceStrings.ResolveString(1898396164)).Append(ascii).Append(NewLine);
		return strBuf.ToString();
	}

	/// <summary>
	/// A table stored under SignatureTag08 wins on its own. Otherwise a non-null table under
	/// SignatureTag12 selects the six-part form, which also reads tags 13, 14, 9, 10 and 11. If
	/// neither is present, PdfFormatException is thrown.
	/// </summary>
	public virtual SignerSetBase BuildResult()
	{
		if (paletteTable.TryGetValue(SignatureTag08, out var record))
		{
			return SignerSetBase.Create((GlyphIndexTable)(object)record);
		}

		var firstTable = (GlyphIndexTable)(object)paletteTable[SignatureTag12];
		if (firstTable != null)
		{
			var secondTable = (GlyphIndexTable)(object)paletteTable[SignatureTag13];
			var thirdTable = (GlyphIndexTable)(object)paletteTable[SignatureTag14];
			var firstRecord = (FixedPointRecord)(object)paletteTable[SignatureTag09];
			var secondRecord = (FixedPointRecord)(object)paletteTable[SignatureTag10];
			var thirdRecord = (FixedPointRecord)(object)paletteTable[SignatureTag11];
			return SignerSetBase.Create(firstTable, secondTable, thirdTable, firstRecord, secondRecord,
				thirdRecord);
		}

		throw new PdfFormatException(ResourceStrings.ResolveString(1898396222));
	}

	/// <summary>
	/// Writes the directory before the palette table, both through the virtual getters.
	/// </summary>
	public virtual void WriteTo(Stream sourceStream)
	{
		GetTableDirectory().WriteTo(sourceStream);
		GetPaletteTable().WriteTo(sourceStream);
	}

	/// <summary>
	/// Reversing the bytes before BitConverter.ToInt32 puts the first byte into the high-order
	/// position on a little-endian platform: 01 02 03 04 becomes 0x01020304, matching ReadInt32.
	/// Input shorter than four UTF-8 bytes makes BitConverter throw, and longer input keeps only
	/// its last four bytes.
	/// </summary>
	private static int EncodeTag(string keyString)
	{
		byte[] byteArray = Encoding.UTF8.GetBytes(keyString);
		Array.Reverse(byteArray);
		return BitConverter.ToInt32(byteArray, 0);
	}

	private sealed
	class TagNameTable : Dictionary<int, string>
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static Dictionary<int, string> names;

		/// <summary>
		/// names must be created before the Add calls below, because Add writes straight into it.
		/// </summary>
		static TagNameTable()
		{
			names = new Dictionary<int, string>();
			BinaryRecordBase.TagNameTable.Add(1651532643, ResourceStrings.ResolveString(1898385130));
			BinaryRecordBase.TagNameTable.Add(1919251299, ResourceStrings.ResolveString(1898385167));
			BinaryRecordBase.TagNameTable.Add(1667523942, ResourceStrings.ResolveString(1898385196));
			BinaryRecordBase.TagNameTable.Add(1668246642, ResourceStrings.ResolveString(1898385233));
			BinaryRecordBase.TagNameTable.Add(1668112752, ResourceStrings.ResolveString(1898385264));
			BinaryRecordBase.TagNameTable.Add(1785737827, ResourceStrings.ResolveString(1898385300));
			BinaryRecordBase.TagNameTable.Add(1919251300, ResourceStrings.ResolveString(1898385332));
			BinaryRecordBase.TagNameTable.Add(1718909296, ResourceStrings.ResolveString(1898385361));
			BinaryRecordBase.TagNameTable.Add(1768449138, ResourceStrings.ResolveString(1898385405));
			BinaryRecordBase.TagNameTable.Add(1685074537, ResourceStrings.ResolveString(1898385380));
			BinaryRecordBase.TagNameTable.Add(1785737832, ResourceStrings.ResolveString(1898384388));
			BinaryRecordBase.TagNameTable.Add(1783636000, ResourceStrings.ResolveString(1898384433));
			BinaryRecordBase.TagNameTable.Add(1885564018, ResourceStrings.ResolveString(1898384473));
			BinaryRecordBase.TagNameTable.Add(1919251232, ResourceStrings.ResolveString(1898384459));
			BinaryRecordBase.TagNameTable.Add(1970433056, ResourceStrings.ResolveString(1898384496));
			BinaryRecordBase.TagNameTable.Add(1970628964, ResourceStrings.ResolveString(1898384486));
			BinaryRecordBase.TagNameTable.Add(1969843814, ResourceStrings.ResolveString(1898384533));
			BinaryRecordBase.TagNameTable.Add(1969451892, ResourceStrings.ResolveString(1898384513));
			BinaryRecordBase.TagNameTable.Add(2020437024, ResourceStrings.ResolveString(1898384557));
		}

		public TagNameTable()
		{
		}

		/// <summary>
		/// Hides the inherited instance Add and stores into the shared static map, so entries are
		/// class-wide and a repeated key overwrites the earlier name.
		/// </summary>
		public static new void Add(int key, string value)
		{
			names[key] = value;
		}

		/// <summary>
		/// Unknown keys make the dictionary indexer throw KeyNotFoundException.
		/// </summary>
		public static string Lookup(int key)
		{
			return names[key];
		}

		/// <summary>
		/// Keys 1 and 2 have their own names; every other key, including 0 and negatives, gets the
		/// default name.
		/// </summary>
		public static string GetKindName(int key)
		{
			switch (key)
			{
				case 1:
					return ResourceStrings.ResolveString(1898383248);
				case 2:
					return ResourceStrings.ResolveString(1898383219);
				default:
					return ResourceStrings.ResolveString(1898383285);
			}
		}
	}
}

#nullable disable

internal sealed class DefaultContext2 : DocumentBase
{
	/// <summary>
	/// Chains to the settings constructor with a fresh ResampleSettings, so both paths pass
	/// Brush2.Default to the base.
	/// </summary>
	public DefaultContext2()
		: this(new ResampleSettings())
	{
	}

	public DefaultContext2(ResampleSettings task)
		: base(Brush2.Default, task)
	{
	}
}

internal static class TypeActivator
{
	/// <summary>
	/// Scans this assembly for exactly one non-abstract type assignable to T and creates it with
	/// its parameterless constructor. No match, several matches or a failing constructor all end in
	/// the catch and return default.
	/// </summary>
	internal static T CreateSingle<T>()
	{
		try
		{
			return (T) Activator.CreateInstance(AssemblyTypes.GetTypes(GetAssembly()).
				Single(static type => (type.IsSubclassOf(typeof(T)) || typeof(T).IsAssignableFrom(type)) &&
				                      !type.IsAbstract));
		}
		catch (Exception)
		{
			return default;
		}
	}

	private static Assembly GetAssembly()
	{
		return typeof(TypeActivator).Assembly;
	}

	/// <summary>
	/// Same filter as CreateSingle, but a type whose check throws is skipped instead of failing the
	/// whole scan; the query is deferred until enumerated.
	/// </summary>
	private static IEnumerable<Type> FindTypes<T>(Assembly assembly)
	{
		return AssemblyTypes.GetTypes(assembly).Where(static type =>
		{
			try
			{
				return (type.IsSubclassOf(typeof(T)) || typeof(T).IsAssignableFrom(type)) &&
				       !type.IsAbstract;
			}
			catch
			{
				return false;
			}
		});
	}

	/// <summary>
	/// Instances whose construction throws become default entries. With zero or one entry the
	/// result is that entry or default; with more, exactly one must report IsValid, otherwise
	/// Single throws.
	/// </summary>
	private static T SelectSingle<T>(IEnumerable<Type> types) where T : IValidatable
	{
		var list = types.Select<Type, T>(static type =>
		{
			try
			{
				return (T) Activator.CreateInstance(type);
			}
			catch
			{
				return default;
			}
		}).ToList();
		if (list.Count <= 1)
		{
			return list.SingleOrDefault();
		}

		return list.Single(static custom => custom.IsValid());
	}
}
#nullable enable

internal sealed class PdfBooleanArray : PdfCollection<bool>
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal static readonly ArrayElementInfo DefaultElementInfo;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal readonly PdfArray array;

	/// <summary>
	/// Registers a factory so existing PdfArray objects can be wrapped through the private
	/// constructor with the default element info.
	/// </summary>
	static PdfBooleanArray()
	{
		DefaultElementInfo = new ArrayElementInfo(PdfObjectType2.Boolean, 0, PdfRequirement.Required, default(PdfRequirement?));
		PdfBasicCollection.RegisterFactory(PdfObjectFactory.ForArray<PdfBooleanArray>(source => new PdfBooleanArray(source, null)));
	}

	/// <summary>
	/// Setting State links the raw array back to this wrapper; properties falls back to
	/// DefaultElementInfo when null.
	/// </summary>
	private PdfBooleanArray(PdfArray source, ArrayElementInfo? properties = null)
		: base(properties ?? (DefaultElementInfo))
	{
		array = source;
		array.State = this;
	}

	public PdfBooleanArray()
		: this(PdfArray.Create(), null)
	{
	}

	/// <summary>
	/// Null stays null and an existing PdfBooleanArray is returned as the same instance; any other
	/// list is copied element by element into a new PdfArray sized to its count.
	/// </summary>
	public static PdfBooleanArray? FromList(IList<bool>? items)
	{
		if (items == null)
		{
			return null;
		}

		if (items is PdfBooleanArray booleanArray)
		{
			return booleanArray;
		}

		var result = PdfArray.Create(items.Count);
		for (int i = 0; i < items.Count; i++)
		{
			result.Add(PdfBoolean.FromBool(items[i]));
		}

		return new PdfBooleanArray(result, null);
	}

	internal sealed override PdfBasicCollection Source => array;

	internal sealed override PdfArray GetArray()
	{
		return array;
	}

	/// <summary>
	/// The direct cast means an element that is not a PdfBoolean throws InvalidCastException.
	/// </summary>
	private protected sealed override bool ReadItem(PdfBasicObject source)
	{
		return ((PdfBoolean)source).Value;
	}

	private protected sealed override PdfBasicObject CreateItem(bool value)
	{
		return PdfBoolean.FromBool(value);
	}
}
