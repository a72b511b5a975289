/*
 * Represents an elliptic-curve point as affine x and y with its curve context, using (0, 0) as the
 * identity, and adds points modulo the curve's aitg value. Points compare and hash by coordinates
 * alone, and ToEncodedString writes a compressed or uncompressed string form.
 */
using System;
using System.Diagnostics;
using System.Numerics;
using System.Text;

internal readonly struct PrivateKeyParams : IEquatable<PrivateKeyParams>
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public readonly BigInteger xCoord;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public readonly BigInteger yCoord;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public readonly CryptoContext curve;

    public PrivateKeyParams(BigInteger x, BigInteger y, CryptoContext param)
    {
        xCoord = x;
        yCoord = y;
        curve = param;
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static PrivateKeyParams infinity = new(BigInteger.Zero, BigInteger.Zero, null);

    public bool IsOnCurve()
    {
        return curve.IsOnCurve(in this);
    }

    public static PrivateKeyParams operator +(in PrivateKeyParams first, in PrivateKeyParams second)
    {
        // Adding the identity returns the other operand unchanged, including its curve.
        if (first.IsIdentity())
            return second;

        if (second.IsIdentity())
            return first;

        var param = first.curve;
        BigInteger p = param.aitg;

        BigInteger lambda;

        var deltaY = second.yCoord - first.yCoord;
        var deltaX = second.xCoord - first.xCoord;

        // Same x with a different y means the points are negatives of each other, so the sum is
        // the identity.
        if (deltaX.IsZero && !deltaY.IsZero)
            return GetInfinity();

        // Equal points use the tangent slope (3x² + a) / 2y, with a taken from aite; distinct
        // points use the chord slope Δy / Δx. The denominator goes through BigIntMath.odp with p,
        // and the product through odo.
        var slope = deltaX.IsZero
            ? BigIntMath.odo(((BigInteger)3 * first.xCoord * first.xCoord + param.aite) * BigIntMath.odp(2 * first.yCoord, p), p)
            : BigIntMath.odo(deltaY * BigIntMath.odp(deltaX, p), p);

        // lambda holds the new x, s² − x1 − x2, and the new y is s(x1 − x3) − y1; both are reduced
        // with odo and returned with the first point's curve.
        lambda = slope * slope - first.xCoord - second.xCoord;

        var bigInt = slope * (first.xCoord - lambda) - first.yCoord;

        return new PrivateKeyParams(BigIntMath.odo(lambda, p), BigIntMath.odo(bigInt, p), param);
    }

    /// <summary>
    /// Equality and the hash ignore the curve.
    /// </summary>
    public static bool operator ==(in PrivateKeyParams lhs, in PrivateKeyParams rhs)
    {
        return lhs.xCoord == rhs.xCoord && lhs.yCoord == rhs.yCoord;
    }

    public static bool operator !=(in PrivateKeyParams lhs, in PrivateKeyParams rhs)
    {
        return lhs.xCoord != rhs.xCoord || lhs.yCoord != rhs.yCoord;
    }

    public override int GetHashCode()
    {
        // XOR of the coordinate hashes, so points equal under == also hash equally.
        return xCoord.GetHashCode() ^ yCoord.GetHashCode();
    }

    public override bool Equals(object? obj)
    {
        if (obj is PrivateKeyParams p)
            return xCoord == p.xCoord && yCoord == p.yCoord;

        return false;
    }

    public bool Equals(PrivateKeyParams p)
    {
        return xCoord == p.xCoord && yCoord == p.yCoord;
    }

    public string ToEncodedString(bool compress)
    {
        // The identity is handled first, so curve, which is null on the shared identity point, is
        // not read.
        if (IsIdentity())
            return StringResources.GetString(1104311927);

        long fieldSize = curve.aitm;

        if (compress)
        {
            StringBuilder result = new();

            // The compressed form keeps only x, with one of two prefixes chosen by whether y is
            // even.
            if (yCoord.IsEven)
                result.Append(StringResources.GetString(1104263223));
            else
                result.Append(StringResources.GetString(1104263230));

            result.Append(BigIntMath.ody(xCoord, fieldSize));
            return result.ToString();
        }

        return StringResources.GetString(1104263201) + BigIntMath.ody(xCoord, fieldSize) + BigIntMath.ody(yCoord, fieldSize);
    }

    public bool IsIdentity()
    {
        return xCoord.IsZero && yCoord.IsZero;
    }

    public override string ToString()
    {
        return StringResources.GetString(1104261132) + BigIntMath.ody(xCoord, curve.aitm) + StringResources.GetString(1104261169) + BigIntMath.ody(yCoord, curve.aitm) + StringResources.GetString(1104295728);
    }

    public static ref PrivateKeyParams GetInfinity()
    {
        return ref infinity;
    }
}
