/*
 * Parses a record from a byte buffer: two 32-bit keys and a 32-bit entry count, then that many
 * 16-bit entries read as unsigned values. Static helpers convert between integers and fractional
 * scales.
 */
using System;
using System.Text;

internal sealed class GlyphIndexTable : TaggedRecord
{
	public int FirstKey;

	public int LastKey;

	public int EntryCount;

	public int[] EntryOffsets;

	protected internal GlyphIndexTable(int length, byte[] buffer, int offset, int dataOffset)
		: base(length, buffer, offset, offset + 8)
	{
		FirstKey = BinaryRecordBase.ReadInt32(buffer, offset);
		LastKey = BinaryRecordBase.ReadInt32(buffer, offset + 4);
		EntryCount = BinaryRecordBase.ReadInt32(buffer, offset + 8);
		// The limit is computed in long so a huge count cannot overflow int; for example, offset 0
		// with 10 entries needs 12 + 20 = 32 bytes.
		if (EntryCount < 0 || (long)offset + 12 + (long)EntryCount * 2 > buffer.Length)
		{
			throw new ArgumentOutOfRangeException(nameof(buffer));
		}
		EntryOffsets = new int[EntryCount];
		for (int i = 0; i < EntryCount; i++)
		{
			// Masking with 0xFFFF turns the signed 16-bit read into 0 to 65535, so a stored -1
			// becomes 65535.
			EntryOffsets[i] = BinaryRecordBase.ReadInt16(buffer, offset + 12 + i * 2) & 0xFFFF;
		}
	}

	public override string ToString()
	{
		return new StringBuilder(ResourceStrings.ResolveString(1898434001)).Append(base.ToString()).Append(ResourceStrings.ResolveString(1898396690))
			.Append(Convert.ToString(EntryCount))
			.Append(ResourceStrings.ResolveString(1898396733) + Convert.ToString(EntryOffsets.Length) + ResourceStrings.ResolveString(1898396719))
			.Append(']')
			.ToString();
	}

	public static double ToUnitFraction(int value)
	{
		return value / 65535.0;
	}

	public static short ToShortScaled(double value)
	{
		// Rounds half up, then the short cast wraps: 1.0 gives 65535, stored as -1, which a 0xFFFF
		// mask turns back into 65535.
		return (short)Math.Floor(value * 65535.0 + 0.5);
	}

	public static double FromFixedPoint(int value)
	{
		// Treats the value as fixed point with 8 fractional bits, so 384 gives 1.5.
		return (double)value / 256.0;
	}

	public int GetEntry(int index)
	{
		return EntryOffsets[index];
	}
}
