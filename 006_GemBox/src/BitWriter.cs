using System;
using System.Collections.Generic;

internal static class BitWriter
{
	/// <summary>
	/// Writes count bits of one value, most significant bit first within each byte. A value of 1
	/// sets the bit, and any other value clears it.
	/// </summary>
	public static void WriteBits(System.Span<byte> buffer, int bitOffset, uint count, byte value)
	{
		int bit = bitOffset % 8;
		int index = bitOffset / 8;
		int start = index + bit;
		int i;
		// The loop runs count times. The index and bit passed on advance on their own, moving to
		// the next byte after bit 7.
		for (i = start; i < start + (int)count; i++)
		{
			if (value == 1)
			{
				SetBit(buffer, index, bit);
			}
			else
			{
				ClearBit(buffer, index, bit);
			}
			bit++;
			if (bit >= 8)
			{
				bit = 0;
				index++;
			}
		}
	}
	public static void SetBit(System.Span<byte> buffer, int index, int bit)
	{
		ref byte target = ref buffer[index];
		// Bit 0 is the high bit of the byte (0x80), and bit 7 is the low bit.
		target = (byte)(target | (byte)(1 << 7 - bit));
	}
	public static void ClearBit(System.Span<byte> buffer, int index, int bit)
	{
		buffer[index] = (byte)(buffer[index] & ~(1 << 7 - bit));
	}
}
