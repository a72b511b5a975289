/*
 * A cursor over 2-bit fields packed four to a byte, read from the high bits down. bitIndex steps
 * 6, 4, 2, 0 and then moves to bit 6 of the next byte. Because it is a struct, a copy keeps its
 * own position but writes into the same buffer.
 */
using System.Diagnostics;
using System.Globalization;
using System.Runtime.CompilerServices;

internal struct BitCursor : IBitSource, IBitCursor
{
	internal BitCursor(byte[] buffer, int bufferOffset = 0, int bitIndex = 6)
	{
		this.buffer = buffer;
		this.bufferOffset = bufferOffset;
		this.bitIndex = bitIndex;
	}

	[SpecialName]
	public int CurrentValue()
	{
		// Example: byte 0xB4 at bitIndex 6 gives (0xB4 >> 6) & 3 = 2.
		return this.buffer[this.bufferOffset] >> this.bitIndex & 3;
	}

	[SpecialName]
	public void __nf8a40c1ddfe5a0a0bcdd77ec(int value)
	{
		// Clears the two bits under the cursor before ORing value in, so the byte's other fields
		// keep their contents.
		int mask = 3 << this.bitIndex;
		int updated = (int)this.buffer[this.bufferOffset] & ~mask;
		if (value != 0)
		{
			updated |= value << this.bitIndex;
		}
		this.buffer[this.bufferOffset] = (byte)updated;
	}

	public void FillRemaining(int value)
	{
		// Writes value into each remaining field of the current byte and stops at the next byte's
		// start. A cursor already at a byte start writes nothing.
		while (this.bitIndex != 6)
		{
			this.__nf8a40c1ddfe5a0a0bcdd77ec(value);
			this.__n3514b085300ceab15a0e8b09();
		}
	}

	public void __n3514b085300ceab15a0e8b09()
	{
		if (this.bitIndex == 0)
		{
			this.bufferOffset++;
			this.bitIndex = 6;
			return;
		}
		this.bitIndex -= 2;
	}

	public void Retreat()
	{
		if (this.bitIndex == 6)
		{
			this.bufferOffset--;
			this.bitIndex = 0;
			return;
		}
		this.bitIndex += 2;
	}

	/// <summary>
	/// Unlike advancing, a cursor already at a byte start stays where it is.
	/// </summary>
	public void AlignToNextByte()
	{
		if (this.bitIndex != 6)
		{
			this.bufferOffset++;
			this.bitIndex = 6;
		}
	}

	public override string ToString()
	{
		return string.Format(CultureInfo.InvariantCulture, ResourceStrings.ResolveString(1898293742), new object[]
		{
			this.CurrentValue(),
			BinaryFormat.ToBinaryString(this.CurrentValue(), 2)
		});
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly byte[] buffer;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int bufferOffset;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int bitIndex;
}
