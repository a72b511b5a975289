/*
 * A cursor over 16-bit little-endian words: Value combines bytes[index] (low) and bytes[index + 1]
 * (high), so {0x34, 0x12} reads 0x1234, and the setter keeps only the low 16 bits.
 */
using System;
using System.Diagnostics;
using System.Globalization;

internal struct LittleEndianCursor : IByteCursor
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly byte[] bytes;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int index;

	// Constructors
	internal LittleEndianCursor(byte[] aBytes, int aIndex = 0)
	{
		bytes = aBytes;
		index = aIndex;
	}

	// Properties (per object)
	public int Value
	{
		get
		{
			return bytes[index + 1] << 8 | bytes[index];
		}
		set
		{
			bytes[index] = (byte)(value);
			bytes[index + 1] = (byte)(value >> 8);
		}
	}

	// Methods (per object)
	public void Advance()
	{
		// Steps one 16-bit word; no bounds check happens until Value is accessed.
		index += 2;
	}

	public void Previous()
	{
		index -= 2;
	}

	public override string ToString()
	{
		return String.Format(CultureInfo.InvariantCulture, ResourceStrings.GetString(-1864925323), Value, BinaryFormatting.qnm(bytes[index + 1], 8) + ResourceStrings.GetString(-1865222804) + BinaryFormatting.qnm(bytes[index], 8));
	}
}
