/*
 * Holds two pairs of big integers and multiplies them as two-element vectors; the fields are
 * public and mutable, and a default instance yields zero.
 */
using System.Diagnostics;
using System.Numerics;

internal struct BigDotPair
{
	/// <summary>
	/// Pairs FirstLeft with SecondLeft and FirstRight with SecondRight: (2,3) and (4,5) give 2·4 +
	/// 3·5 = 23.
	/// </summary>
	public BigInteger ComputeDotProduct()
	{
		return this.SecondLeft * this.FirstLeft + this.SecondRight * this.FirstRight;
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public BigInteger FirstLeft;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public BigInteger FirstRight;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public BigInteger SecondLeft;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public BigInteger SecondRight;
}
