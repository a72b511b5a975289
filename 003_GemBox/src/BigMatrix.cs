/*
 * Holds two BigInteger values, each with its own scale; Combine returns their weighted sum, e.g.
 * 2·3 + 4·5 = 26.
 */
using System.Numerics;

internal struct BigMatrix
{
	public BigInteger scaleA;

	public BigInteger scaleB;

	public BigInteger valueA;

	public BigInteger valueB;

	public BigInteger Combine()
	{
		return valueA * scaleA + valueB * scaleB;
	}
}
