/// <summary>
/// Sets, clears and tests single bits of an int with the mask 1 &lt;&lt; bit; for example
/// WithBitOn(4, 0) gives 5 and WithBitOff(5, 2) gives 1.
/// </summary>
internal static class BitOps
{
	public static int SetBit(int value, bool on, int bit)
	{
		if (!on)
			return WithBitOff(value, bit);
		return WithBitOn(value, bit);
	}

	public static int SetBit(int value, int on, int bit)
	{
		// Any nonzero on counts as set, so SetBit(v, 2, b) turns bit b on.
		return SetBit(value, on != 0, bit);
	}

	public static int WithBitOn(int value, int bit)
	{
		return value | 1 << bit;
	}

	public static int WithBitOff(int value, int bit)
	{
		return value & ~(1 << bit);
	}

	public static bool IsBitSet(int value, int bit)
	{
		return (value & 1 << bit) != 0;
	}
}
