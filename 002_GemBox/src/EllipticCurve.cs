/*
 * Holds the parameters of a curve in short Weierstrass form y² = x³ + ax + b and builds points and
 * keys on it. The constructor derives bit and byte lengths and a singularity flag. ParsePoint
 * decodes string forms into CurvePoint values, using CreatePointFromX for the two x-only forms,
 * and the key factories wrap a scalar in a Sampler bound to this curve. TruncateHash cuts input to
 * the subgroup order's bit length, and four preset factories build fixed curves that
 * FindPresetCurve selects by name.
 */
using System;
using System.Collections.Generic;
using System.Numerics;

internal sealed class EllipticCurve
{
    public readonly   string              Name;
    public readonly   BigInteger          CoefficientA, CoefficientB, FieldOrder, SubgroupOrder, Cofactor;
    public readonly   CurvePoint          Generator;
    public readonly   bool                IsSingular;
    public readonly   long                FieldBitLength;
    public readonly   long                FieldByteLength;
    public readonly   long                OrderBitLength;

    public EllipticCurve(string var0, BigInteger var1, BigInteger var2, BigInteger var3, BigInteger var4, BigInteger var5, BigInteger var6, BigInteger var7)
    {
        Name = var0;
        CoefficientA = var1;
        CoefficientB = var2;
        FieldOrder = var3;
        SubgroupOrder = var4;
        Cofactor = var5;
        Generator = CreatePoint(var6, var7);
        // OrderBitLength is the cap TruncateHash uses for how many input bits are kept.
        OrderBitLength = BigIntegerBytes.igk(SubgroupOrder);
        FieldBitLength = BigIntegerBytes.igk(FieldOrder);
        // Rounds bits up to whole bytes: a 256-bit field gives 32 bytes, and a 521-bit field gives
        // (521 + 7) >> 3 = 66.
        FieldByteLength = (FieldBitLength + 7) >> 3;
        // A zero discriminant 4a³ + 27b² modulo FieldOrder marks the curve singular; the flag is
        // only stored, and nothing here rejects such a curve.
        IsSingular = ((4 * CoefficientA * CoefficientA * CoefficientA + 27 * CoefficientB * CoefficientB) % FieldOrder == 0);
    }

    public bool IsOnCurve(in CurvePoint var0)
    {
        // When lkq() holds, the point is accepted without the equation test.
        if (var0.lkq()) return true;
        BigInteger lhs = var0.lkl * var0.lkl;
        // The two sides are the curve equation in terms of lkl and lkk; neither is reduced here,
        // and igh compares them with FieldOrder.
        BigInteger rhs = var0.lkk * var0.lkk * var0.lkk + CoefficientA * var0.lkk + CoefficientB;

        return BigIntegerBytes.igh(lhs, rhs, FieldOrder);
    }


    public CurvePoint CreatePoint(BigInteger var0, BigInteger var1)
    {
        return new CurvePoint(var0, var1, this);
    }


    /// <summary>
    /// The flag var1 selects an odd y value when true and an even y value when false.
    /// </summary>
    public CurvePoint CreatePointFromX(BigInteger var0, bool var1)
    {
        // ign receives the right-hand side x³ + ax + b and FieldOrder, and its result is taken as
        // one y value; the other is FieldOrder minus it.
        BigInteger ap = BigIntegerBytes.ign(var0 * var0 * var0 + CoefficientA * var0 + CoefficientB, FieldOrder);
        // Example with FieldOrder 23: if ign gives 4 and var1 is true, 4 is even, so y becomes 19,
        // which is odd. A result of 0 stays 0, because (23 - 0) % 23 is 0.
        if (ap.IsEven == var1)
            ap = (FieldOrder - ap) % FieldOrder;
        return CreatePoint(var0, ap);
    }


    public CurvePoint ParsePoint(string var0)
    {
        // The exact match is tested before the three prefix branches and returns a new
        // CurvePoint.lkr(); any other input throws FormatException.
        if (var0 == ResourceStrings.ResolveString(1898382798))
        {
            return CurvePoint.lkr();
        }
        else if (var0.StartsWith(ResourceStrings.ResolveString(1898180202), StringComparison.Ordinal))
        {
            BigInteger x = BigIntegerBytes.igs(var0.Substring(2));
            return CreatePointFromX(x, false);
        }
        else if (var0.StartsWith(ResourceStrings.ResolveString(1898180195), StringComparison.Ordinal))
        {
            BigInteger x = BigIntegerBytes.igs(var0.Substring(2));
            return CreatePointFromX(x, true);
        }
        else if (var0.StartsWith(ResourceStrings.ResolveString(1898180244), StringComparison.Ordinal))
        {
            // The first coordinate spans 2 · FieldByteLength characters after the two-character
            // prefix and the second is the rest; with 32 bytes that is characters 2 to 65, then 66
            // onward. A string that is too short makes Substring throw
            // ArgumentOutOfRangeException.
            int l = (int) FieldByteLength * 2;
            BigInteger x = BigIntegerBytes.igs(var0.Substring(2, l));
            BigInteger y = BigIntegerBytes.igs(var0.Substring(l + 2));
            return CreatePoint(x, y);
        }
        else
        {
            throw new FormatException();
        }
    }


    public Sampler GenerateKey()
    {
        return Sampler.FromDomain(this);
    }


    public Sampler CreateKey(string var0)
    {
        return Sampler.FromText(var0, this);
    }


    public Sampler CreateKey(byte[] var0)
    {
        return new Sampler(BigIntegerBytes.igl(var0), this);
    }


    public Sampler CreateKey(BigInteger var0)
    {
        return new Sampler(var0, this);
    }


    public ValueWrapper ParseEncodedPoint(string var0)
    {
        CurvePoint aq = ParsePoint(var0);

        return new ValueWrapper(aq);
    }



    public BigInteger TruncateHash(byte[] var0)
    {
        return TruncateHash(var0, BigIntegerBytes.igl(var0));
    }

    public BigInteger TruncateHash(BigInteger var0)
    {
        // Going back to bytes makes the bit count come from the byte length igm produces, not from
        // the value's own bit length.
        byte[] b = BigIntegerBytes.igm(var0);
        return TruncateHash(b, var0);
    }


    /// <summary>
    /// When the input has more bits than the order, the value is shifted right to keep only its
    /// leftmost OrderBitLength bits; for example a 512-bit input with a 256-bit order is shifted by
    /// 256. Shorter inputs are returned unchanged.
    /// </summary>
    private BigInteger TruncateHash(byte[] var0, BigInteger var1)
    {
        // Length is counted in whole bytes, so leading zero bytes still count: a 33-byte input
        // with a 256-bit order is shifted right by 8.
        long lo = OrderBitLength;
        int mul = var0.Length * 8;
        long d = mul - lo;

        if (d > 0)
            var1 >>= (int) d;

        return var1;
    }
    

    public static EllipticCurve CreatePresetCurveA()
    {
        // Each preset fills the eight fields of a FontDescriptorRecord from resource strings and
        // converts the record. The last field uses the same resource id in all four presets, and
        // every call builds a new curve.
        FontDescriptorRecord record = default(FontDescriptorRecord);
        record.name = ResourceStrings.ResolveString(1898180237);
        record.ascent = ResourceStrings.ResolveString(1898180285);
        record.descent = ResourceStrings.ResolveString(1898180342);
        record.capHeight = ResourceStrings.ResolveString(1898180328);
        record.italicAngle = ResourceStrings.ResolveString(1898180322);
        record.stemVertical = ResourceStrings.ResolveString(1898180443);
        record.stemHorizontal = ResourceStrings.ResolveString(1898180492);
        record.bbox = ResourceStrings.ResolveString(1898180549);
        return record.ToFontDescriptor();
    }

    public static EllipticCurve CreatePresetCurveB()
    {
        FontDescriptorRecord record = default(FontDescriptorRecord);
        record.name = ResourceStrings.ResolveString(1898180607);
        record.ascent = ResourceStrings.ResolveString(1898180591);
        record.descent = ResourceStrings.ResolveString(1898179637);
        record.capHeight = ResourceStrings.ResolveString(1898179651);
        record.italicAngle = ResourceStrings.ResolveString(1898179796);
        record.stemVertical = ResourceStrings.ResolveString(1898179885);
        record.stemHorizontal = ResourceStrings.ResolveString(1898179974);
        record.bbox = ResourceStrings.ResolveString(1898180549);
        return record.ToFontDescriptor();
    }

    public static EllipticCurve CreatePresetCurveC()
    {
        FontDescriptorRecord record = default(FontDescriptorRecord);
        record.name = ResourceStrings.ResolveString(1898180093);
        record.ascent = ResourceStrings.ResolveString(1898180077);
        record.descent = ResourceStrings.ResolveString(1898177111);
        record.capHeight = ResourceStrings.ResolveString(1898177209);
        record.italicAngle = ResourceStrings.ResolveString(1898177326);
        record.stemVertical = ResourceStrings.ResolveString(1898177443);
        record.stemHorizontal = ResourceStrings.ResolveString(1898176592);
        record.bbox = ResourceStrings.ResolveString(1898180549);
        return record.ToFontDescriptor();
    }

    public static EllipticCurve CreatePresetCurveD()
    {
        FontDescriptorRecord record = default(FontDescriptorRecord);
        record.name = ResourceStrings.ResolveString(1898176692);
        record.ascent = ResourceStrings.ResolveString(1898176683);
        record.descent = ResourceStrings.ResolveString(1898176796);
        record.capHeight = ResourceStrings.ResolveString(1898176853);
        record.italicAngle = ResourceStrings.ResolveString(1898176910);
        record.stemVertical = ResourceStrings.ResolveString(1898176967);
        record.stemHorizontal = ResourceStrings.ResolveString(1898178104);
        record.bbox = ResourceStrings.ResolveString(1898180549);
        return record.ToFontDescriptor();
    }



    public static EllipticCurve FindPresetCurve(string var0)
    {
        // Compares ordinally against the same resource ids the presets put in their first field;
        // an unknown name returns null instead of throwing.
        if (var0 == ResourceStrings.ResolveString(1898180237))
            return CreatePresetCurveA();
        else if (var0 == ResourceStrings.ResolveString(1898180607))
            return CreatePresetCurveB();
        else if (var0 == ResourceStrings.ResolveString(1898180093))
            return CreatePresetCurveC();
        else if (var0 == ResourceStrings.ResolveString(1898176692))
            return CreatePresetCurveD();
        else
            return null;
    }

    public static IEnumerable<EllipticCurve> EnumeratePresetCurves()
    {
        // Yields lazily in the fixed order A to D, so each enumeration builds four new curves.
        yield return CreatePresetCurveA();
        yield return CreatePresetCurveB();
        yield return CreatePresetCurveC();
        yield return CreatePresetCurveD();
    }
}
