/// <summary>
/// Splits a double's IEEE 754 bit pattern into a left-aligned significand and an unbiased binary
/// exponent. ToNumber passes the pair to DecimalFloat.Decode.
/// </summary>
internal sealed class FloatDecomposition
{
	private static readonly ps MantissaMask = new ps(4503599627370495L);

	private static readonly ps HiddenBit = new ps(4503599627370496L);

	private ps significand;

	private int exponent;

	private static ps ToSignificand(long bits)
	{
		// Keeps the 52 fraction bits, adds the implicit bit 52 and shifts left by 11 so that bit
		// lands on bit 63. For 1.0 (exponent field 1023, fraction 0) this gives 2^63 with exponent
		// 0.
		return (new ps(bits) & MantissaMask | HiddenBit) << 11;
	}

	public static FloatDecomposition FromBits(long bits, int exponent)
	{
		return new FloatDecomposition(FloatDecomposition.ToSignificand(bits), exponent);
	}

	public DecimalFloat ToNumber()
	{
		return DecimalFloat.Decode(significand, exponent);
	}

	public int Exponent()
	{
		return exponent;
	}

	public ps Mantissa()
	{
		return significand;
	}

	public FloatDecomposition(long bits)
	{
		int num = (int)(uint)(bits >> 52);
		// An exponent field of zero marks a subnormal, which has no implicit bit. The fraction is
		// shifted by 64 − qjh() instead of 11, and the exponent starts from 1 − 1023 and is
		// lowered by the extra shift.
		if (num == 0)
		{
			ps ps = new ps(bits) & MantissaMask;
			int shift = 64 - ps.qjh();
			significand = ps << shift;
			exponent = 1 - 1023 - (shift - 11);
		}
		else
		{
			ps ps2 = FloatDecomposition.ToSignificand(bits);
			significand = ps2;
			exponent = (num & 2047) - 1023;
		}
	}

	public FloatDecomposition(ps significand, int exponent)
	{
		if (significand.qjh() != 64)
		{
			throw new global::System.ArgumentException(StringTable.GetLabel(-535810493));
		}
		this.significand = significand;
		this.exponent = exponent;
	}
}
