/*
 * Static BigInteger helpers for modular arithmetic, bit length, byte-order conversion, hex and
 * text encoding, and random values below a bound. ModInverse rests on Mod and ExtendedGcd. The
 * byte helpers reverse BigInteger's little-endian two's-complement arrays so that the most
 * significant byte comes first.
 */
using System;
using System.Numerics;
using System.Security.Cryptography;
using System.Text;
using System.Globalization;

internal static class BigIntMath
{
    /// <summary>
    /// For a negative value and a positive m the result lands in [0, m): Mod(-7, 5) takes 7 % 5 = 2
    /// and returns 5 - 2 = 3, and a zero remainder stays 0 instead of becoming m.
    /// </summary>
    public static BigInteger Mod(BigInteger value, BigInteger m)
    {
        if (value < 0)
        {
            var remainder = (-value) % m;
            return remainder == 0 ? remainder : m - remainder;
        }
        return value % m;
    }

    /// <summary>
    /// ExtendedGcd yields s with s·a + t·m = gcd. For a = 3, m = 7 that s is -2, which Mod turns
    /// into 5, and 3 × 5 = 15 ≡ 1 (mod 7).
    /// </summary>
    public static BigInteger ModInverse(BigInteger a, BigInteger m)
    {
        var inv = BigIntMath.Mod(BigIntMath.ExtendedGcd(BigIntMath.Mod(a, m), m).CoefficientS, m); // inverse of a mod m

        return inv;
    }

    public static bool ModEquals(BigInteger a, BigInteger b, BigInteger m) => a % m == b % m;

    public static BigInteger ModMultiply(BigInteger a, BigInteger b, BigInteger m) => a * b % m;

    public static BigInteger ModDivide(BigInteger a, BigInteger b, BigInteger m) => a / b % m;

    /// <summary>
    /// Scans ToByteArray from its most significant byte down to the highest set bit, lowering
    /// position once per clear bit: 5 gives 3, 128 (bytes 80 00) gives 8, and zero gives 0.
    /// </summary>
    public static long BitLength(BigInteger input)
    {
        int i, j;
        var bytes = input.ToByteArray();
        int position = bytes.Length * 0x8;

        for (i = (bytes.Length - 1); i >= 0; i--)
        {
            byte radix = bytes[i];

            for (j = 7; j >= 0; j--)
            {
                if ((radix & (1 << j)) != 0)
                    return position;

                position--;
            }
        }

        return position;
    }

    /// <summary>
    /// a[0] becomes the most significant byte: {01, 00} is laid out as {00, 01, 00}, which
    /// BigInteger reads as 256.
    /// </summary>
    public static BigInteger FromLittleEndianBytes(byte[] a)
    {
        int length = a.Length;
        byte[] regList = new byte[length + 1]; // +1 keeps the value non-negative

        for (int i = 0; i < length; i++)
        {
            regList[i] = a[length - i - 1];
        }

        return new BigInteger(regList);
    }

    public static byte[] ToLittleEndianBytes(BigInteger input)
    {
        var bitLists = input.ToByteArray();
        var bitLength = bitLists.Length;
        var result = new byte[bitLength];

        for (var i = 0; i < bitLength; i++)
        {
            result[i] = bitLists[bitLength - i - 1];
        }

        return result;
    }

    /// <summary>
    /// For a prime m ≡ 3 (mod 4), a^((m+1)/4) is a square root of a quadratic residue a: with m = 7
    /// and a = 2 the exponent is 2, giving 4, and 4² = 16 ≡ 2.
    /// </summary>
    public static BigInteger SqrtModPrime(BigInteger a, BigInteger m)
    {
        var exponent = BigIntMath.ModDivide(m + BigInteger.One, 0x4, m);
        return BigInteger.ModPow(a, exponent, m);
    }

    public static BigInteger RandomBelow(BigInteger input)
    {
        var rg = RandomNumberGenerator.Create();
        var byteLists = input.ToByteArray();
        var byteRandom = new byte[byteLists.Length];
        rg.GetBytes(byteRandom);

        var random = new BigInteger(byteRandom);
        return BigIntMath.Mod(random, input);
    }

    /// <summary>
    /// Emits bytes from index modulus - 1 down to 0, two digits per byte chosen by high and low
    /// nibble. Indexes past the byte array get the padding text, and bytes at index modulus or
    /// above are not written.
    /// </summary>
    public static string ToHexString(BigInteger input, long modulus)
    {
        int i;
        var result = new StringBuilder((int)modulus * 2, (int)modulus * 2);

        var bitLists = input.ToByteArray();
        var bitLast = (byte)0;

        var intLength = bitLists.Length;
        for (i = (int)modulus - 1; i >= 0; i--)
        {
            if (i < intLength)
            {
                bitLast = bitLists[i];
                result.Append(ResourceStrings.GetString(-1865046084)[bitLast >> 4]);
                result.Append(ResourceStrings.GetString(-1865046084)[bitLast & 0xF]);
            }
            else
            {
                result.Append(ResourceStrings.GetString(-1865220398));
            }
        }

        return result.ToString();
    }

    public static string ToByteSegment(BigInteger input, long modulus)
    {
        var bytes = BigIntMath.ToLittleEndianBytes(input);
        return ByteText.Encode(bytes, bytes.Length - modulus, modulus);
    }

    public static BigInteger FromTextBytes(String input) => BigIntMath.FromLittleEndianBytes(ByteText.Decode(input));

    public static BigInteger ParseHex(String input)
    {
        if (input.StartsWith(ResourceStrings.GetString(-1865335082), StringComparison.Ordinal))
            input = ResourceStrings.GetString(-1865221961) + input.Substring(2);
        else
            input = ResourceStrings.GetString(-1865220398) + input;

        return BigInteger.Parse(input, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Keeps a1·left + a2·right = rem and b1·left + b2·right = b. When b reaches 0, rem is the gcd
    /// and (a1, a2) are its coefficients; for 3 and 7 this gives S = -2, T = 1. The gcd itself is
    /// not returned, and right = 0 gives S = 1, T = 0.
    /// </summary>
    public static EgcdVector ExtendedGcd(BigInteger left, BigInteger right)
    {
        BigInteger quotient, remainder, nextA;
        BigInteger a1 = BigInteger.One, a2 = BigInteger.Zero, b1 = BigInteger.Zero, b2 = BigInteger.One;
        BigInteger rem = left, b = right;

        while (b != 0)
        {
            quotient = BigInteger.DivRem(rem, b, out remainder);

            nextA = a1 - quotient * b1;
            BigInteger nextB = a2 - quotient * b2;

            a1 = b1;
            b1 = nextA;
            a2 = b2;
            b2 = nextB;

            rem = b;
            b = remainder;
        }

        return new EgcdVector { First = left, Second = right, CoefficientS = a1, CoefficientT = a2 };
    }
}
