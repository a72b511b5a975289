/*
 * Reads unsigned values bit by bit from a byte span, taking the most significant bit of each byte
 * first. It tracks a byte index and a bit index from 0 to 7, and AlignToByte moves to the next
 * whole byte.
 */
using System;
using System.Diagnostics;

internal ref struct BitReader3
{
	public BitReader3(ReadOnlySpan<byte> bits)
	{
		this.bits = bits;
		this.bytePosition = 0;
		this.bitPosition = 0;
	}

	/// <summary>
	/// Example: with a first byte of 0xB0, ReadBits(3) yields binary 101 = 5 and leaves bitPosition
	/// at 3. Only the last 32 bits read survive in the int result.
	/// </summary>
	public int ReadBits(uint count)
	{
		int result = 0;
		for (uint i = 0u; i < count; i++)
		{
			int bit = (this.bits[this.bytePosition] >> (7 - this.bitPosition)) & 1;
			result = (result << 1) | bit;
			this.bitPosition++;
			if (this.bitPosition == 8)
			{
				this.bitPosition = 0;
				this.bytePosition++;
			}
		}
		return result;
	}

	public void AlignToByte()
	{
		if (this.bitPosition > 0)
		{
			this.bitPosition = 0;
			this.bytePosition++;
		}
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly ReadOnlySpan<byte> bits;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int bytePosition;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int bitPosition;
}
