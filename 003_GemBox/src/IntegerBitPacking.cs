/// <summary>
/// Static bit helpers. CombineShortsToInt joins four elements big-endian, so {1, 2, 3, 4} gives
/// 0x01020304, and CombineTwoShorts joins two. The 64-bit methods wrap &lt;&lt; and &gt;&gt;.
/// ShiftByteSelect shifts left when direction is 0 and right otherwise, then keeps the low 8 bits.
/// </summary>
internal sealed class IntegerBitPacking
{
	public IntegerBitPacking()
	{
	}

	public static int CombineShortsToInt(short[] values)
	{
		return values[0] << 24 | values[1] << 16 | values[2] << 8 | values[3];
	}

	public static int CombineTwoShorts(short[] values)
	{
		return values[0] << 8 | values[1];
	}

	public static long ShiftLeft64(long value, int count)
	{
		return value << count;
	}

	public static long ShiftRight64(long value, int count)
	{
		return value >> count;
	}

	public static int ShiftByteSelect(int value, int count, int direction)
	{
		if (direction == 0)
		{
			value <<= count;
		}
		else
		{
			value >>= count;
		}
		return value & 255;
	}

	public static int CombineShortsToInt(byte[] values)
	{
		return values[0] << 24 | values[1] << 16 | values[2] << 8 | values[3];
	}
}
