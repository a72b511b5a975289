/*
 * Immutable elliptic-curve point that serializes X followed by Y, each fitted to one fixed byte
 * width taken from the curve, and can render those bytes as hex.
 */
using System.Diagnostics;
using System.Numerics;
using System.Security.Cryptography;

internal readonly struct EncodedPoint
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public readonly BigInteger X;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public readonly BigInteger Y;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public readonly EllipticCurve Curve;

    public EncodedPoint(BigInteger x, BigInteger y, EllipticCurve curve)
    {
        X = x;
        Y = y;
        Curve = curve;
    }

    public byte[] ToFixedBytes()
    {
        // Rounds Curve.csw up to a multiple of 8 and divides by 8: csw 256 gives 32 bytes per
        // coordinate and a 64-byte array, and csw 521 gives 66 and 132.
        long num = (Curve.csw + 7) / 8;
        byte[] array = new byte[num * 2];
        byte[] array2 = BigIntegerMath.ToBigEndianBytes(X);
        byte[] array3 = BigIntegerMath.ToBigEndianBytes(Y);
        // Takes the trailing bytes of each coordinate. A coordinate shorter than the width gives a
        // negative offset and is left-padded with zeros.
        long num2 = array2.Length - num;
        long num3 = array3.Length - num;
        // Both halves are filled in one pass, with Y starting at index num. For example, a 31-byte
        // X with width 32 has offset -1, so array[0] is 0 and X fills array[1] through array[31].
        for (int i = 0; i < num; i++)
        {
            array[i] = num2 + i >= 0 ? array2[num2 + i] : (byte)0;
            array[i + num] = num3 + i >= 0 ? array3[num3 + i] : (byte)0;
        }
        return array;
    }

    /// <summary>
    /// Hex of all 2 × width bytes, padding included.
    /// </summary>
    public string ToHexString()
    {
        return HexExtensions.ToHexString(ToFixedBytes());
    }
}
