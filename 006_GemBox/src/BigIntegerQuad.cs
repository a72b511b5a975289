/// <summary>
/// Holds two numerator and denominator pairs of BigInteger values, and Combine multiplies across
/// them: left 2/3 and right 5/7 give 5·2 + 7·3 = 31.
/// </summary>
internal struct BigIntegerQuad
{
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	public System.Numerics.BigInteger LeftNumerator;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	public System.Numerics.BigInteger LeftDenominator;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	public System.Numerics.BigInteger RightNumerator;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	public System.Numerics.BigInteger RightDenominator;

	public System.Numerics.BigInteger Combine()
	{
		return RightNumerator * LeftNumerator + RightDenominator * LeftDenominator;
	}
}
