internal static class BitWriter
{
	public static void SetBits(System.Span<byte> buffer, int bitIndex, uint count, byte value)
	{
		int bit = bitIndex % 8;
		int byteIndex = bitIndex / 8;
		// start is byteIndex + bit, not bitIndex, but only end - start (which equals count)
		// controls how many bits are visited.
		int start = byteIndex + bit;
		int end = (int)(start + count);
		// A value of 1 sets the bits, and any other value clears them.
		if (value == 1)
		{
			for (int i = start; i < end; i++)
			{
				SetBit(buffer, byteIndex, bit);
				bit++;
				if (bit >= 8)
				{
					bit = 0;
					byteIndex++;
				}
			}
			return;
		}
		for (int i = start; i < end; i++)
		{
			ClearBit(buffer, byteIndex, bit);
			bit++;
			if (bit >= 8)
			{
				bit = 0;
				byteIndex++;
			}
		}
	}

	public static void SetBit(System.Span<byte> buffer, int byteIndex, int bit)
	{
		ref byte target = ref buffer[byteIndex];
		// Bit 0 is the most significant bit of the byte, for example bit 2 has mask 0x20.
		target = (byte)(target | (byte)(1 << 7 - bit));
	}

	public static void ClearBit(System.Span<byte> buffer, int byteIndex, int bit)
	{
		buffer[byteIndex] = (byte)(buffer[byteIndex] & ~(1 << 7 - bit));
	}
}
