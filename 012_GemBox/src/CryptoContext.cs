/*
 * Holds the parameters of a short Weierstrass curve y² = x³ + ax + b taken modulo p, together with
 * n, h and a generator point, and the constructor derives size fields and a singularity flag from
 * them. Points are built, checked against the equation, and parsed from prefixed strings using
 * these parameters. Keys are EcScalar values bound to this context, and hash values are cut down
 * to the bit length of n. Four factories build named curves from strings looked up by id, and
 * ByName and EnumerateStandardCurves route through those factories.
 */
using System;
using System.Collections.Generic;
using System.Text;

internal sealed class CryptoContext
{
    public readonly string name;

    public readonly System.Numerics.BigInteger p;

    public readonly System.Numerics.BigInteger a;

    public readonly System.Numerics.BigInteger b;

    public readonly System.Numerics.BigInteger n;

    public readonly System.Numerics.BigInteger h;

    public readonly PrivateKeyParams Generator;

    public readonly bool isSingular;

    public readonly long bitSize;

    public readonly long byteSize;

    public readonly long orderBitSize;

    public CryptoContext(string name, System.Numerics.BigInteger a, System.Numerics.BigInteger b, System.Numerics.BigInteger p, System.Numerics.BigInteger n, System.Numerics.BigInteger h, System.Numerics.BigInteger x, System.Numerics.BigInteger y)
    {
        this.name = name;
        this.a = a;
        this.b = b;
        this.p = p;
        this.n = n;
        this.h = h;
        Generator = CreatePoint(x, y);
        orderBitSize = BigIntMath.odt(this.n);
        bitSize = BigIntMath.odt(this.p);
        // Rounds the bit count up to whole bytes, so 256 bits give 32 bytes and 521 bits give 66.
        byteSize = (bitSize + 7) >> 3;
        // The curve discriminant 4a³ + 27b² is zero modulo p exactly when the curve is singular. A
        // negative remainder from BigInteger % is never zero, so the test still holds for negative
        // a.
        isSingular = (4 * this.a * this.a * this.a + 27 * this.b * this.b) % this.p == 0;
    }

    public bool IsOnCurve(in PrivateKeyParams P)
    {
        // Any point for which plb() is true is accepted without evaluating the equation.
        if (P.plb())
        {
            return true;
        }

        // pkv plays the role of x and pkw the role of y. Both sides are left unreduced, and odq
        // compares them using p.
        var lhs = P.pkw * P.pkw;
        var rhs = P.pkv * P.pkv * P.pkv + a * P.pkv + b;
        return BigIntMath.odq(lhs, rhs, p);
    }

    public PrivateKeyParams CreatePoint(System.Numerics.BigInteger x, System.Numerics.BigInteger y) =>
        new PrivateKeyParams(x, y, this);

    public PrivateKeyParams CreatePoint(System.Numerics.BigInteger x, bool isEvenP)
    {
        // odw gives a y for the right-hand side. If y's parity equals isEvenP, y is replaced by
        // the other root p - y, and % p keeps a y of 0 at 0 instead of p. For example, with p 23,
        // y 5 and isEvenP false, y becomes 18.
        var y = BigIntMath.odw(x * x * x + a * x + b, p);
        // ParsePoint passes true for the prefix ToEncodedString writes for an odd y.
        if (y.IsEven == isEvenP)
            y = (p - y) % p;
        return CreatePoint(x, y);
    }

    public PrivateKeyParams ParsePoint(string str)
    {
        // Only an exact match with this resource string yields the plc() point.
        if (str == StringResources.GetString(1104311927))
        {
            return PrivateKeyParams.plc();
        }
        // Both compressed forms drop a two-character prefix and parse the rest as x with oeb. The
        // prefix only selects which y parity CreatePoint keeps.
        if (str.StartsWith(StringResources.GetString(1104263223), StringComparison.Ordinal))
        {
            var x = BigIntMath.oeb(str.Substring(2));
            return CreatePoint(x, false);
        }
        if (str.StartsWith(StringResources.GetString(1104263230), StringComparison.Ordinal))
        {
            var x = BigIntMath.oeb(str.Substring(2));
            return CreatePoint(x, true);
        }
        if (str.StartsWith(StringResources.GetString(1104263201), StringComparison.Ordinal))
        {
            // In the full form x takes exactly byteSize * 2 characters and y takes the rest. For
            // example, byteSize 32 puts x at characters 2 to 65 and y from 66 on.
            var coordStrLength = (int)byteSize * 2;
            var x = BigIntMath.oeb(str.Substring(2, coordStrLength));
            var y = BigIntMath.oeb(str.Substring(coordStrLength + 2));
            return CreatePoint(x, y);
        }
        // Any other string, including an empty one, ends here.
        throw new FormatException();
    }

    #region reg keypair generation

    public EcScalar GenerateKey() => EcScalar.kcq(this);

    public EcScalar ParseKey(string hex) => EcScalar.kcr(hex, this);

    /// <summary>
    /// odu turns the byte array into the scalar before it is bound to this context.
    /// </summary>
    public EcScalar ParseKey(byte[] dArr) => new EcScalar(BigIntMath.odu(dArr), this);

    public EcScalar ParseKey(System.Numerics.BigInteger d) => new EcScalar(d, this);

    #endregion

    #region pub key operations

    public Verifier PointFromString(string pubHex)
    {
        // A FormatException from ParsePoint passes straight through, and no Verifier is created.
        var p = ParsePoint(pubHex);
        return new Verifier(in p);
    }

    #endregion

    #region msg hashing operations

    /// <summary>
    /// The array overload measures the shift from the caller's array length, not from the converted
    /// value.
    /// </summary>
    public System.Numerics.BigInteger TruncateHash(byte[] hashArr) => TruncateHash(hashArr, BigIntMath.odu(hashArr));

    public System.Numerics.BigInteger TruncateHash(System.Numerics.BigInteger hash)
    {
        // Here the shift depends on the length of the array odv produces for this value.
        var h = BigIntMath.odv(hash);
        return TruncateHash(h, hash);
    }

    /// <summary>
    /// diff is the hash length in bits minus the order size in bits, and the value is shifted only
    /// when that is positive, e.g. a 64-byte hash with orderBitSize 256 gives a shift of 256.
    /// </summary>
    private System.Numerics.BigInteger TruncateHash(byte[] hashArr, System.Numerics.BigInteger hash)
    {
        // A diff of zero or less leaves the hash untouched. For example, a 32-byte hash with
        // orderBitSize 256 gives diff 0.
        var diff = hashArr.Length * 8 - orderBitSize;
        if (diff > 0)
            hash >>= (int)diff;

        return hash;
    }

    #endregion

    #region static

    public static CryptoContext CreateStandardCurve1()
    {
        // Each factory fills a fresh CurveParameters field by field and lets nvc build the
        // context. All four share the same string id for nvb.
        var parameters = default(CurveParameters);
        parameters.nuu = StringResources.GetString(1104263208);
        parameters.nuv = StringResources.GetString(1104263256);
        parameters.nuw = StringResources.GetString(1104263555);
        parameters.nux = StringResources.GetString(1104263605);
        parameters.nuy = StringResources.GetString(1104263615);
        parameters.nuz = StringResources.GetString(1104263654);
        parameters.nva = StringResources.GetString(1104263465);
        parameters.nvb = StringResources.GetString(1104262800);
        return parameters.nvc();
    }

    public static CryptoContext CreateStandardCurve2()
    {
        var parameters = default(CurveParameters);
        parameters.nuu = StringResources.GetString(1104262810);
        parameters.nuv = StringResources.GetString(1104262794);
        parameters.nuw = StringResources.GetString(1104262848);
        parameters.nux = StringResources.GetString(1104262686);
        parameters.nuy = StringResources.GetString(1104262753);
        parameters.nuz = StringResources.GetString(1104263112);
        parameters.nva = StringResources.GetString(1104262995);
        parameters.nvb = StringResources.GetString(1104262800);
        return parameters.nvc();
    }

    public static CryptoContext CreateStandardCurve3()
    {
        var parameters = default(CurveParameters);
        parameters.nuu = StringResources.GetString(1104262296);
        parameters.nuv = StringResources.GetString(1104262280);
        parameters.nuw = StringResources.GetString(1104262370);
        parameters.nux = StringResources.GetString(1104262212);
        parameters.nuy = StringResources.GetString(1104262603);
        parameters.nuz = StringResources.GetString(1104262526);
        parameters.nva = StringResources.GetString(1104261869);
        parameters.nvb = StringResources.GetString(1104262800);
        return parameters.nvc();
    }

    public static CryptoContext CreateStandardCurve4()
    {
        var parameters = default(CurveParameters);
        parameters.nuu = StringResources.GetString(1104261697);
        parameters.nuv = StringResources.GetString(1104261750);
        parameters.nuw = StringResources.GetString(1104262073);
        parameters.nux = StringResources.GetString(1104262112);
        parameters.nuy = StringResources.GetString(1104261931);
        parameters.nuz = StringResources.GetString(1104261266);
        parameters.nva = StringResources.GetString(1104261317);
        parameters.nvb = StringResources.GetString(1104262800);
        return parameters.nvc();
    }

    public static CryptoContext ByName(string name)
    {
        // Each name check uses the same id its factory assigns to nuu, so a match builds a new
        // instance each call. Unknown names return null.
        if (name == StringResources.GetString(1104263208))
            return CreateStandardCurve1();
        if (name == StringResources.GetString(1104262810))
            return CreateStandardCurve2();
        if (name == StringResources.GetString(1104262296))
            return CreateStandardCurve3();
        if (name == StringResources.GetString(1104261697))
            return CreateStandardCurve4();

        return null;
    }

    public static IEnumerable<CryptoContext> EnumerateStandardCurves()
    {
        // Curves are created lazily, and every enumeration builds four new instances.
        yield return CreateStandardCurve1();
        yield return CreateStandardCurve2();
        yield return CreateStandardCurve3();
        yield return CreateStandardCurve4();
    }
    #endregion

    public override int GetHashCode()
    {
        // predefined curve name overrides
        if (!String.IsNullOrEmpty(name))
        {
            // A named curve hashes by its name alone. Curves without a name XOR the hashes of
            // their parameters and generator coordinates.
            return name.GetHashCode();
        }

        // use parameters to determine curve
        return p.GetHashCode()
            ^ a.GetHashCode()
            ^ b.GetHashCode()
            ^ Generator.pkv.GetHashCode()
            ^ Generator.pkw.GetHashCode()
            ^ n.GetHashCode()
            ^ h.GetHashCode();
    }
}
