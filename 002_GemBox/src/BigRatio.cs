/*
 * Stores two numerator and denominator pairs; Combine multiplies each pair and adds the products,
 * e.g. 2·3 + 4·5 = 26.
 */
using System.Buffers;
using System.Numerics;

internal struct BigRatio
{
    public BigInteger FirstDenominator;
    public BigInteger SecondDenominator;
    public BigInteger FirstNumerator;
    public BigInteger SecondNumerator;

    public BigInteger Combine() => FirstNumerator * FirstDenominator + SecondNumerator * SecondDenominator;
}
