/*
 * Represents an affine point on an elliptic curve over a prime field, with (0, 0) and no curve
 * standing for the identity. The + operator implements the chord-and-tangent group law using the
 * curve's modulus czsd and coefficient czsb. Format and ToString render the coordinates at the
 * curve's czsj size through krf.cibb.
 */
using System;
using System.Diagnostics;
using System.Numerics;
using System.Text;

internal readonly struct CurvePoint : IEquatable<CurvePoint>
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public readonly BigInteger X;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public readonly BigInteger Y;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public readonly dje_zMFHPQS83GGF4GM6QGDSMZCC9LXSQ8H72D2_ejd Curve;

    public CurvePoint(BigInteger x, BigInteger y, dje_zMFHPQS83GGF4GM6QGDSMZCC9LXSQ8H72D2_ejd curve)
    {
        X = x;
        Y = y;
        Curve = curve;
    }

    /// <summary>
    /// The identity is (0, 0) with a null curve. IsIdentity tests only the coordinates, so any
    /// point at (0, 0) counts as the identity.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static CurvePoint identity = new CurvePoint(BigInteger.Zero, BigInteger.Zero, null);

    public bool IsOnCurve()
    {
        return Curve.czsl(in this);
    }

    public static CurvePoint operator +(in CurvePoint a, in CurvePoint b)
    {
        // The identity is the neutral element, so adding it returns the other operand unchanged.
        if (a.IsIdentity())
        {
            return b;
        }

        if (b.IsIdentity())
        {
            return a;
        }

        BigInteger modulus;
        dje_zMFHPQS83GGF4GM6QGDSMZCC9LXSQ8H72D2_ejd curve;
        BigInteger k;
        BigInteger num;
        BigInteger num2;
        curve = a.Curve;
        modulus = curve.czsd;
        BigInteger numerator = b.Y - a.Y;
        BigInteger denominator = b.X - a.X;
        // Equal x with different y means b is the negation of a, so the sum is the identity.
        if (denominator.IsZero && !numerator.IsZero)
        {
            return GetIdentityRef();
        }

        // With distinct x the slope is (yb - ya)/(xb - xa). With equal x and equal y, which is
        // doubling, it is the tangent slope (3x² + czsb)/(2y). In both cases the division is done
        // as multiplication by cias of the divisor, and the product is reduced with ciar.
        k = (denominator.IsZero ? krf.ciar((3 * a.X * a.X + curve.czsb) * krf.cias(2 * a.Y, modulus), modulus) : krf.ciar(numerator * krf.cias(denominator, modulus), modulus));
        // The new x is k² - xa - xb and the new y is k(xa - x) - ya; both are reduced by ciar
        // before the point is built on a's curve.
        num = k * k - a.X - b.X;
        num2 = k * (a.X - num) - a.Y;
        return new CurvePoint(krf.ciar(num, modulus), krf.ciar(num2, modulus), curve);
    }

    /// <summary>
    /// Equality and the hash look at coordinates only, so points on different
    /// curves compare equal.
    /// </summary>
    public static bool operator ==(in CurvePoint a, in CurvePoint b)
    {
        return a.X == b.X && a.Y == b.Y;
    }

    public static bool operator !=(in CurvePoint a, in CurvePoint b)
    {
        return a.X != b.X || a.Y != b.Y;
    }

    public override int GetHashCode()
    {
        return X.GetHashCode() ^ Y.GetHashCode();
    }

    public override bool Equals(object obj)
    {
        if (obj is CurvePoint other)
        {
            if (X == other.X)
            {
                return Y == other.Y;
            }

            return false;
        }

        return false;
    }

    public bool Equals(CurvePoint other)
    {
        if (X == other.X)
        {
            return Y == other.Y;
        }

        return false;
    }

    public string Format(bool encode)
    {
        if (IsIdentity())
        {
            return StringTable.GetLabel(-535564980);
        }

        long size = Curve.czsj;
        // With encode, only X is written, after a prefix picked by Y's parity. Otherwise a
        // different prefix is followed by both X and Y, each formatted at the curve's czsj size.
        if (encode)
        {
            StringBuilder stringBuilder = new StringBuilder();
            if (Y.IsEven)
            {
                stringBuilder.Append(StringTable.GetLabel(-535365507));
            }
            else
            {
                stringBuilder.Append(StringTable.GetLabel(-535365514));
            }

            stringBuilder.Append(krf.cibb(X, size));
            return stringBuilder.ToString();
        }

        return StringTable.GetLabel(-535365521) + krf.cibb(X, size) + krf.cibb(Y, size);
    }

    public bool IsIdentity()
    {
        if (X.IsZero)
        {
            return Y.IsZero;
        }

        return false;
    }

    public override string ToString()
    {
        long size = Curve.czsj;
        return StringTable.GetLabel(-535494588) + krf.cibb(X, size) + StringTable.GetLabel(-535494529) + krf.cibb(Y, size) + StringTable.GetLabel(-535679801);
    }

    public static ref CurvePoint GetIdentityRef()
    {
        return ref identity;
    }
}
