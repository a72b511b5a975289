/// <summary>
/// Immutable point on an elliptic curve over a prime field, where zero coordinates with a null
/// curve stand for the point at infinity. The + operator applies the chord-and-tangent rule modulo
/// the prime from the left operand's curve, with infinity as the identity. Equality and hashing use
/// only X and Y, never Curve. Encode and ToString pad each coordinate as hex to the byte length
/// taken from Curve.csv.
/// </summary>
internal readonly struct CurvePoint : System.IEquatable<CurvePoint>
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public readonly System.Numerics.BigInteger X;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public readonly System.Numerics.BigInteger Y;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public readonly EllipticCurve Curve;
    public CurvePoint(System.Numerics.BigInteger x, System.Numerics.BigInteger y, EllipticCurve curve)
    {
        X = x;
        Y = y;
        Curve = curve;
    }
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private static CurvePoint infinity = new CurvePoint(System.Numerics.BigInteger.Zero, System.Numerics.BigInteger.Zero, null);
    public bool IsOnCurve()
    {
        return Curve.csx(in this);
    }
    public static CurvePoint operator +(in CurvePoint left, in CurvePoint right)
    {
        if (left.IsInfinity())
        {
            return right;
        }
        if (right.IsInfinity())
        {
            return left;
        }
        System.Numerics.BigInteger prime;
        // The prime and the coefficient come from the left operand's curve only; the right
        // operand's Curve is not read.
        EllipticCurve curve = left.Curve;
        prime = curve.csp;
        System.Numerics.BigInteger x;
        System.Numerics.BigInteger deltaY = right.Y - left.Y;
        System.Numerics.BigInteger deltaX = right.X - left.X;
        // Same X with different Y means right is the negation of left, so the sum is the point at
        // infinity.
        if (deltaX.IsZero && !deltaY.IsZero)
        {
            return GetInfinityRef();
        }
        // Equal points take the tangent slope (3x² + csn)/(2y), and distinct X values take the
        // chord slope Δy/Δx, each division done by multiplying by a modular inverse. Example with
        // p = 17 and csn = 2: doubling (5, 1) gives 77 · 9 mod 17 = 13.
        System.Numerics.BigInteger slope = deltaX.IsZero ? BigIntegerMath.Mod((3 * left.X * left.X + curve.csn) * BigIntegerMath.ModInverse(2 * left.Y, prime), prime) : BigIntegerMath.Mod(deltaY * BigIntegerMath.ModInverse(deltaX, prime), prime);
        x = slope * slope - left.X - right.X;
        System.Numerics.BigInteger y = slope * (left.X - x) - left.Y;
        // Results are reduced only here; the example continues with x = 169 − 10 = 159 → 6 and y =
        // 13 · (5 − 6) − 1 = −14 → 3, giving (6, 3).
        return new CurvePoint(BigIntegerMath.Mod(x, prime), BigIntegerMath.Mod(y, prime), curve);
    }
    /// <summary>
    /// Points on different curves with the same coordinates compare equal.
    /// </summary>
    public static bool operator ==(in CurvePoint left, in CurvePoint right)
    {
        return left.X == right.X && left.Y == right.Y;
    }
    public static bool operator !=(in CurvePoint left, in CurvePoint right)
    {
        return left.X != right.X || left.Y != right.Y;
    }
    public override int GetHashCode()
    {
        // XOR of the coordinate hashes matches the coordinate-only equality, so equal points hash
        // alike.
        return X.GetHashCode() ^ Y.GetHashCode();
    }
    public override bool Equals(object obj)
    {
        if (obj is CurvePoint other)
        {
            return X == other.X && Y == other.Y;
        }
        return false;
    }
    public bool Equals(CurvePoint other)
    {
        return X == other.X && Y == other.Y;
    }
    /// <summary>
    /// Infinity returns a fixed pooled string. The compressed form keeps only X behind a prefix
    /// chosen by the parity of Y, which is enough to pick Y back out of its two roots. The
    /// uncompressed form puts its own prefix before X and then Y.
    /// </summary>
    public string Encode(bool compressed)
    {
        if (IsInfinity())
        {
            return StringPool.GetString(-1530324618);
        }
        long length = Curve.csv;
        if (compressed)
        {
            System.Text.StringBuilder builder = new System.Text.StringBuilder();
            if (Y.IsEven)
            {
                builder.Append(StringPool.GetString(-1530324593));
            }
            else
            {
                builder.Append(StringPool.GetString(-1530324608));
            }
            builder.Append(BigIntegerMath.ToPaddedHex(X, length));
            return builder.ToString();
        }
        return StringPool.GetString(-1530324583) + BigIntegerMath.ToPaddedHex(X, length) + BigIntegerMath.ToPaddedHex(Y, length);
    }
    public bool IsInfinity()
    {
        if (X.IsZero)
        {
            return Y.IsZero;
        }
        return false;
    }
    public override string ToString()
    {
        return StringPool.GetString(-1530338954) + BigIntegerMath.ToPaddedHex(X, Curve.csv) + StringPool.GetString(-1530338935) + BigIntegerMath.ToPaddedHex(Y, Curve.csv) + StringPool.GetString(-1530320669);
    }
    /// <summary>
    /// Returns a reference to the shared static field, not a copy.
    /// </summary>
    public static ref CurvePoint GetInfinityRef()
    {
        return ref infinity;
    }
}
