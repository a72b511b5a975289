/*
 * Supplies the low-level readers the font parser builds on: the private dictionary, index tables,
 * dictionary items, and their integer and real operands. TryReadIndex turns an index header into
 * per-item lengths and leaves the stream at the item data, which ReadIndexData and other callers
 * then read sequentially. ReadDictionary reads items until a byte budget is used up; each item is
 * a run of operands ended by an operator byte.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Text;

internal sealed partial class CompactFontReader
{
	/// <summary>
	/// Returns null when the top dictionary gave no private size; ReadGlyphs treats null as no
	/// local subroutines and a nominal width of 0. The subroutine offset is added to the private
	/// block's start.
	/// </summary>
	private PrivateDictionary ReadPrivateDictionary(BigEndianReader reader)
	{
		if (privateSize == 0) {
			return null;
		}
		reader.GetStream().Position = fontOffset + privateOffset;
		string name;
		List<DictionaryItem> items = ReadDictionary(reader, privateSize);
		byte[][] subroutines = Array.Empty<byte[]>();
		int defaultWidth = 0;
		int nominalWidth = 0;
		if (items.Count > 0) {
			int subroutinesOffset;
			foreach (DictionaryItem item in items) {
				name = item.GetOperator().GetName();
				if (name == StringResources.GetString(1104345659)) {
					subroutinesOffset = (int)item.GetOperands()[0].GetValue();
					reader.GetStream().Position = fontOffset + privateOffset + subroutinesOffset;
					subroutines = ReadLocalSubroutines(reader);
				} else if (name == StringResources.GetString(1104345647)) {
					defaultWidth = (int)item.GetOperands()[0].GetValue();
				} else if (name == StringResources.GetString(1104345691)) {
					nominalWidth = (int)item.GetOperands()[0].GetValue();
				}
			}
		}
		return new PrivateDictionary(subroutines, defaultWidth, nominalWidth);
	}

	private byte[][] ReadIndexData(BigEndianReader reader)
	{
		IndexRange[] ranges;
		if (!TryReadIndex(reader, out ranges)) {
			return Array.Empty<byte[]>();
		}
		byte[][] data = new byte[ranges.Length][];
		for (int index = 0; index < data.Length; index++) {
			IndexRange range = ranges[index];
			data[index] = reader.ReadBytes(range.End);
		}
		return data;
	}

	private List<DictionaryItem> ReadDictionary(BigEndianReader reader, int length)
	{
		// Items are read whole, so the loop stops after the first item that ends at or beyond end.
		int end = (int)(reader.GetStream().Position + length);
		List<DictionaryItem> result = new List<DictionaryItem>();
		while (reader.GetStream().Position < end) {
			DictionaryItem item = ReadDictionaryItem(reader);
			result.Add(item);
		}
		return result;
	}

	private DictionaryItem ReadDictionaryItem(BigEndianReader reader)
	{
		List<DictionaryOperand> operands = new List<DictionaryOperand>();
		byte value;
		while (true) {
			value = reader.ReadByte();
			// Bytes 0-21 are operators and end the item. 28 and 29 introduce 16- and 32-bit
			// integers, 30 introduces a packed real, and 32-254 are compact integers. The values
			// 22-27, 31 and 255 throw.
			if (value <= 21) {
				DictionaryOperator op = ReadOperator(reader, value);
				return new DictionaryItem(op, operands.ToArray());
			}
			if (value == 28 || value == 29) {
				int number = ReadInteger(reader, value);
				operands.Add(new DictionaryOperand(number, OperandKind.IntNumber));
			} else if (value == 30) {
				double real = ReadReal(reader);
				operands.Add(new DictionaryOperand(real, OperandKind.RealNumber));
			} else {
				if (value < 32 || value > 254) {
					throw new NotSupportedException(StringResources.GetString(1104345960) + value.ToString());
				}
				int number = ReadInteger(reader, value);
				operands.Add(new DictionaryOperand(number, OperandKind.IntNumber));
			}
		}
	}

	private DictionaryOperator ReadOperator(BigEndianReader reader, byte first)
	{
		byte second = 0;
		// 12 is an escape byte: the byte after it picks the operator, and the pair forms the key.
		if (first == 12) {
			second = reader.ReadByte();
		}
		return DictionaryOperator.Create(first, second);
	}

	/// <summary>
	/// Each byte holds two 4-bit codes, read high then low: 0-9 are digits, 10 is the decimal
	/// point, 11 is 'E', 12 appends a resource string and also starts an exponent, 13 adds nothing,
	/// 14 is a minus sign and 15 ends the number. For example, bytes 0x1A 0x25 0xFF give "1.25". If
	/// an exponent marker was the last thing written, a '0' is appended, so "1E" parses as "1E0".
	/// The shared numberBuilder is cleared first, which avoids allocating a builder per real.
	/// </summary>
	private double ReadReal(BigEndianReader reader)
	{
		StringBuilder builder = numberBuilder;
		builder.Clear();
		bool needsExponentDigit;
		int nibbleIndex;
		bool done = false;
		needsExponentDigit = false;
		int nibble, high, low;
		while (!done) {
			byte value = reader.ReadByte();
			high = value >> 4 & 15;
			low = value & 15;
			nibbleIndex = 0;
			while (!done && nibbleIndex < 2) {
				nibble = nibbleIndex == 0 ? high : low;
				switch (nibble) {
					case 0:
					case 1:
					case 2:
					case 3:
					case 4:
					case 5:
					case 6:
					case 7:
					case 8:
					case 9:
						builder.Append(nibble);
						needsExponentDigit = false;
						break;
					case 10:
						builder.Append('.');
						break;
					case 11:
						builder.Append('E');
						needsExponentDigit = true;
						break;
					case 12:
						builder.Append(StringResources.GetString(1104345226));
						needsExponentDigit = true;
						break;
					case 13:
						break;
					case 14:
						builder.Append('-');
						break;
					case 15:
						done = true;
						break;
					default:
						throw new Exception(StringResources.GetString(1104345277));
				}
				nibbleIndex++;
			}
		}
		if (needsExponentDigit) {
			builder.Append('0');
		}
		// A real that ends at once yields 0 instead of failing the parse.
		if (builder.Length == 0) {
			return 0d;
		}
		double result;
		if (!double.TryParse(builder.ToString(), NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite | NumberStyles.AllowLeadingSign | NumberStyles.AllowTrailingSign | NumberStyles.AllowDecimalPoint | NumberStyles.AllowThousands | NumberStyles.AllowExponent, CultureInfo.InvariantCulture, out result)) {
			throw new NotSupportedException();
		}
		return result;
	}

	/// <summary>
	/// 28 and 29 read signed 16- and 32-bit values. Single bytes map as 139 → 0, 32 → -107 and 246
	/// → 107. Two-byte forms: 247 then 0 → 108; 250 then 255 → 3*256+255+108 = 1131; 251 then 0 →
	/// -108; 254 then 255 → -1131.
	/// </summary>
	private int ReadInteger(BigEndianReader reader, byte first)
	{
		if (first == 28) {
			return reader.ReadInt16();
		}
		if (first == 29) {
			return reader.ReadInt32();
		}
		if (first >= 32 && first <= 246) {
			return first - 139;
		}
		if (first >= 247 && first <= 250) {
			int second = reader.ReadByte();
			return (first - 247) * 256 + second + 108;
		}
		if (first >= 251 && first <= 254) {
			int second = reader.ReadByte();
			return -(first - 251) * 256 - second - 108;
		}
		throw new InvalidRecordException(StringResources.GetString(1104345298) + first.ToString());
	}

	/// <summary>
	/// A count of 0 is an empty index: the method returns false and reads nothing further.
	/// Otherwise count + 1 offsets of offsetSize bytes follow, and each item's length is the
	/// difference between neighbouring offsets, so offsets 1, 4, 4, 9 give lengths 3, 0, 5. Offsets
	/// must be non-negative and non-decreasing, and their total span must fit in the rest of the
	/// stream, or the record is rejected.
	/// </summary>
	private bool TryReadIndex(BigEndianReader reader, [NotNullWhen(true)] out IndexRange[] ranges)
	{
		int index;
		ushort count = reader.ReadUInt16();
		if (count == 0) {
			ranges = null;
			return false;
		}
		int[] offsets;
		int offsetIndex;
		IndexRange[] result;
		int offsetSize = reader.ReadByte();
		offsets = new int[count + 1];
		result = new IndexRange[count];
		for (offsetIndex = 0; offsetIndex <= count; offsetIndex++) {
			offsets[offsetIndex] = reader.ReadOffset(offsetSize);
		}
		long available = reader.GetStream().Length - reader.GetStream().Position;
		for (index = 0; index < count; index++) {
			if (offsets[index] < 0 || offsets[index + 1] < offsets[index]) {
				throw new InvalidRecordException(StringResources.GetString(1104345884));
			}
		}
		if ((long)offsets[count] - offsets[0] > available) {
			throw new InvalidRecordException(StringResources.GetString(1104345884));
		}
		for (index = 0; index < count; index++) {
			result[index] = new IndexRange(offsets[index], offsets[index + 1] - offsets[index]);
		}
		ranges = result;
		return true;
	}
}
