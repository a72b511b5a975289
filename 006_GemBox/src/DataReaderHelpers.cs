/// <summary>
/// Static helpers for legacy data: length-prefixed string readers over streams and byte arrays,
/// bit-mask field extraction, small array and bit conversions, and diagnostic text formatting. The
/// XML pair works together: NormalizeMarkup rewrites markup by plain string replacement, and
/// RemoveMarkerNodes binds its two prefixes to the same strings NormalizeMarkup substitutes in. The
/// readers keep no state and advance the stream by what they consume.
/// </summary>
internal sealed class DataReaderHelpers
{
	/// <summary>
	/// Serializes the node, rewrites it with NormalizeMarkup and reparses it with no resolver, so
	/// external references are not fetched. The caller's variable then holds the root element of
	/// the new document, not a node of the old one.
	/// </summary>
	public static void ReloadXmlNode(ref System.Xml.XmlNode node)
	{
		string oldValue = NormalizeMarkup(node.OuterXml);
		System.Xml.XmlDocument xmlDocument = new System.Xml.XmlDocument();
		xmlDocument.XmlResolver = null;
		xmlDocument.LoadXml(oldValue);
		node = xmlDocument.DocumentElement;
	}

	public static string NormalizeMarkup(string markup)
	{
		return markup.Replace(ResourceStrings.GetString(-1865214232), ResourceStrings.GetString(-1865214678)).Replace(ResourceStrings.GetString(-1865214610), ResourceStrings.GetString(-1865214549));
	}

	/// <summary>
	/// Runs two XPath queries with the prefixes bound above and detaches every matched node from
	/// its parent.
	/// </summary>
	public static void RemoveMarkerNodes(System.Xml.XmlNode node)
	{
		System.Xml.XmlNamespaceManager xmlNamespaceManager = new System.Xml.XmlNamespaceManager(new System.Xml.NameTable());
		xmlNamespaceManager.AddNamespace(ResourceStrings.GetString(-1865222754), ResourceStrings.GetString(-1865214678));
		xmlNamespaceManager.AddNamespace(ResourceStrings.GetString(-1865225343), ResourceStrings.GetString(-1865214549));
		System.Xml.XmlNodeList xmlNodeList = node.SelectNodes(ResourceStrings.GetString(-1865214486), xmlNamespaceManager);
		System.Xml.XmlNode xmlNode = default(System.Xml.XmlNode);
		System.Xml.XmlNode xmlNode2;
		for (int i = 0; i < xmlNodeList.Count; ++i)
		{
			xmlNode = xmlNodeList[i];
			xmlNode2 = xmlNode.ParentNode;
			xmlNode2.RemoveChild(xmlNode);
		}
		xmlNodeList = node.SelectNodes(ResourceStrings.GetString(-1865214503), xmlNamespaceManager);
		xmlNode = default(System.Xml.XmlNode);
		for (int j = 0; j < xmlNodeList.Count; ++j)
		{
			xmlNode = xmlNodeList[j];
			xmlNode2 = xmlNode.ParentNode;
			xmlNode2.RemoveChild(xmlNode);
		}
	}

	/// <summary>
	/// A single length byte counts UTF-16 characters, so a count of 3 reads 6 bytes, and the string
	/// holds at most 255 characters.
	/// </summary>
	public static string ReadByteLengthUnicodeString(System.IO.Stream stream)
	{
		byte[] lengthBytes = new byte[1];
		stream.Read(lengthBytes, 0, lengthBytes.Length);
		byte[] textBytes = new byte[2 * lengthBytes[0]];
		stream.Read(textBytes, 0, textBytes.Length);
		return System.Text.Encoding.Unicode.GetString(textBytes);
	}

	public static string ReadInt32LengthUnicodeString(System.IO.Stream stream)
	{
		byte[] lengthBytes = new byte[4];
		stream.Read(lengthBytes, 0, lengthBytes.Length);
		// The count is widened to long before it is doubled, so a huge prefix cannot overflow
		// before EnsureAvailable checks it.
		long byteCount = (long)System.BitConverter.ToInt32(lengthBytes, 0) * 2;
		EnsureAvailable(stream, byteCount);
		byte[] textBytes = new byte[(int)byteCount];
		stream.Read(textBytes, 0, textBytes.Length);
		// The final two bytes, one character, are left out: a count of 4 reads 8 bytes and returns
		// 3 characters.
		return System.Text.Encoding.Unicode.GetString(textBytes, 0, textBytes.Length - 2);
	}

	/// <summary>
	/// Rejects negative counts and counts above int.MaxValue. On seekable streams only, it also
	/// rejects counts larger than the bytes left.
	/// </summary>
	private static void EnsureAvailable(System.IO.Stream stream, long byteCount)
	{
		if (byteCount < 0 || byteCount > int.MaxValue || (stream.CanSeek && byteCount > stream.Length - stream.Position))
		{
			throw new System.IO.InvalidDataException();
		}
	}

	public static string ReadAsciiString(System.IO.Stream stream)
	{
		byte[] lengthBytes = new byte[4];
		stream.Read(lengthBytes, 0, lengthBytes.Length);
		int length = System.BitConverter.ToInt32(lengthBytes, 0);
		// The length includes a trailing byte that is dropped, so length 5 gives 4 characters; a
		// zero or negative length returns null.
		if (length > 0)
		{
			EnsureAvailable(stream, length);
			byte[] textBytes = new byte[length];
			stream.Read(textBytes, 0, textBytes.Length);
			return System.Text.Encoding.ASCII.GetString(textBytes, 0, textBytes.Length - 1);
		}
		return null;
	}

	public static string ReadUInt16StringAt(byte[] data, int offset)
	{
		// The two bytes at offset hold the character count and the text follows them; Array.Copy
		// throws if the text runs past the array.
		byte[] textBytes = new byte[System.BitConverter.ToUInt16(data, offset) * 2];
		System.Array.Copy(data, offset + 2, textBytes, 0, textBytes.Length);
		return System.Text.Encoding.Unicode.GetString(textBytes);
	}

	public static string ReadUInt16LengthUnicodeString(System.IO.Stream stream)
	{
		byte[] lengthBytes = new byte[2];
		stream.Read(lengthBytes, 0, lengthBytes.Length);
		byte[] textBytes = new byte[System.BitConverter.ToUInt16(lengthBytes, 0) * 2];
		stream.Read(textBytes, 0, textBytes.Length);
		return System.Text.Encoding.Unicode.GetString(textBytes);
	}

	public static string ReadStringWithPadding(System.IO.Stream stream)
	{
		string result = ReadUInt16LengthUnicodeString(stream);
		byte[] padding = new byte[2];
		// These two bytes are consumed and discarded, leaving the stream just past them.
		stream.Read(padding, 0, padding.Length);
		return result;
	}

	public static string ReadMixedEncodedString(System.IO.Stream stream)
	{
		byte[] lengthBytes = new byte[1];
		stream.Read(lengthBytes, 0, lengthBytes.Length);
		byte[] flagBytes = new byte[1];
		stream.Read(flagBytes, 0, flagBytes.Length);
		// The length byte counts characters. It is doubled only for UTF-16; the code page 1252
		// branch reads one byte per character.
		int byteCount = lengthBytes[0];
		// The flag byte is read as signed; a negative flag marks single-byte text, any other
		// value UTF-16.
		if ((sbyte)flagBytes[0] >= 0)
		{
			byteCount *= 2;
		}
		byte[] textBytes = new byte[byteCount];
		stream.Read(textBytes, 0, textBytes.Length);
		if ((sbyte)flagBytes[0] >= 0)
		{
			return System.Text.Encoding.Unicode.GetString(textBytes);
		}
		return System.Text.Encoding.GetEncoding(1252).GetString(textBytes);
	}

	public static int SumBytes(byte[] data)
	{
		int sum = 0;
		foreach (byte b in data)
		{
			sum += b;
		}
		return sum;
	}

	public static bool HasAllFlags(int value, int flags)
	{
		return (value & flags) == flags;
	}

	public static bool HasAllFlags(uint value, uint flags)
	{
		return (value & flags) == flags;
	}

	public static byte ExtractMaskedByte(uint value, uint mask)
	{
		// Keeps the masked bits, then shifts until the mask's lowest set bit reaches bit 0: value
		// 0xABCD with mask 0x0F00 gives 0x0B. Convert.ToByte throws OverflowException above 255.
		value &= mask;
		while ((mask & 1) != 1)
		{
			value >>= 1;
			mask >>= 1;
		}
		return System.Convert.ToByte(value);
	}

	public static int ExtractMaskedValue(int value, int mask)
	{
		int result = value & mask;
		// BitArray walks the mask from bit 0 upward, and the result shifts once per clear bit
		// before the first set one, so mask 0x30 shifts four times. Int shifts keep the sign.
		System.Collections.BitArray bitArray = new System.Collections.BitArray(new int[1] { mask });
		foreach (bool item in bitArray)
		{
			if (item)
			{
				break;
			}
			result >>= 1;
		}
		return result;
	}

	public static int ExtractMaskedInt(int value, int mask)
	{
		// Same alignment on int without a range check: value 0x1234 with mask 0xF0 gives 3.
		value &= mask;
		while ((mask & 1) != 1)
		{
			value >>= 1;
			mask >>= 1;
		}
		return value;
	}

	public static uint ExtractMaskedUInt(uint value, uint mask)
	{
		value &= mask;
		while ((mask & 1) != 1)
		{
			value >>= 1;
			mask >>= 1;
		}
		return value;
	}

	public static ushort ExtractMaskedUShort(uint value, uint mask)
	{
		return System.Convert.ToUInt16(ExtractMaskedUInt(value, mask));
	}

	public static bool IsOne(int value)
	{
		if (value == 1)
		{
			return true;
		}
		return false;
	}

	public static bool IsOne(byte value)
	{
		if (value == 1)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Only the source length is used; the returned array is new and all zero.
	/// </summary>
	public static char[] CreateZeroedChars(char[] source)
	{
		char[] array = new char[source.Length];
		for (int i = 0; i < source.Length; i++)
		{
			array[i] = System.Convert.ToChar(0);
		}
		return array;
	}

	public static int[] CreateZeroedInts(int[] source)
	{
		int[] array = new int[source.Length];
		for (int i = 0; i < source.Length; i++)
		{
			array[i] = 0;
		}
		return array;
	}

	public static short[] CreateZeroedShorts(ushort[] source)
	{
		short[] array = new short[source.Length];
		for (int i = 0; i < source.Length; i++)
		{
			array[i] = 0;
		}
		return array;
	}

	public static uint ToUInt32(System.Collections.BitArray bits)
	{
		double sum = 0.0;
		for (int i = 0; i < bits.Count; i++)
		{
			if (bits[i])
			{
				// Bit i adds 2 to the power i, so bits true, false, true give 5; the sum is built
				// as a double and then cast.
				sum += System.Math.Pow(2.0, i);
			}
		}
		return (uint)sum;
	}

	public static System.Collections.BitArray CopyBitRange(System.Collections.BitArray bits, int start, int count)
	{
		bool[] values = new bool[count];
		int index = 0;
		// Copies bits start through start+count-1 into a new array indexed from 0; for example,
		// start 4 and count 3 copy bits 4, 5 and 6.
		for (int i = start; i < count + start; i++)
		{
			values[index] = bits[i];
			index++;
		}
		return new System.Collections.BitArray(values);
	}

	public static string FormatHexDump(byte[] data)
	{
		int bytesPerLine = 16;
		string text = string.Format(System.Globalization.CultureInfo.InvariantCulture, ResourceStrings.GetString(-1865214924), 0);
		int lineByteCount = 0;
		for (int i = 0; i < data.Length; i++)
		{
			// Every 16 bytes a new line begins with its first byte's offset, so 20 bytes give
			// lines at 0 and 16; empty data still yields the offset-0 header.
			if (lineByteCount == bytesPerLine)
			{
				lineByteCount = 0;
				text = text + System.Environment.NewLine + string.Format(System.Globalization.CultureInfo.InvariantCulture, ResourceStrings.GetString(-1865214924), i);
			}
			text += string.Format(System.Globalization.CultureInfo.InvariantCulture, ResourceStrings.GetString(-1865214941), data[i]);
			lineByteCount++;
		}
		return text;
	}

	public static string ToQuotedLiteral(string value)
	{
		System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder(ResourceStrings.GetString(-1865220860));
		for (int i = 0; i < value.Length; i++)
		{
			char c = value[i];
			switch (c)
			{
			case '\r':
				stringBuilder.Append(ResourceStrings.GetString(-1865214956));
				continue;
			case '\n':
				stringBuilder.Append(ResourceStrings.GetString(-1865214949));
				continue;
			case '\v':
				stringBuilder.Append(ResourceStrings.GetString(-1865214974));
				continue;
			}
			// Other control characters are written by numeric code through the format string, and
			// the result ends with a double quote.
			if (char.IsControl(c))
			{
				stringBuilder.AppendFormat(ResourceStrings.GetString(-1865214967), (int)c);
			}
			else
			{
				stringBuilder.Append(c);
			}
		}
		stringBuilder.Append('"');
		return stringBuilder.ToString();
	}

	public static string StripControlChars(string value)
	{
		System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
		for (int i = 0; i < value.Length; i++)
		{
			char c = value[i];
			// Drops only U+0000 to U+001F; unlike char.IsControl in ToQuotedLiteral, it keeps DEL
			// and U+0080 to U+009F.
			if (c >= ' ')
			{
				stringBuilder.Append(c);
			}
		}
		return stringBuilder.ToString();
	}
}
