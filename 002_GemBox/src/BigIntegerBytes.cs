/*
 * Static BigInteger helpers for modular arithmetic, bit length, byte order and text encoding.
 * ModInverse rests on ExtendedGcd and Mod, and the encoders rest on ToBigEndian and FromBigEndian,
 * which reverse BigInteger's little-endian two's-complement bytes.
 */
using System;
using System.Globalization;
using System.Numerics;
using System.Security.Cryptography;
using System.Text;

internal static class BigIntegerBytes
{
	/// <summary>
	/// Negative values subtract the magnitude's remainder from modulus: Mod(-2, 7) = 7 - 2 = 5.
	/// </summary>
	public static BigInteger Mod(BigInteger value, BigInteger modulus)
	{
		if (value < 0L)
		{
			return modulus - -value % modulus;
		}
		return value % modulus;
	}

	/// <summary>
	/// For 3 mod 7, ExtendedGcd gives x = -2 and Mod turns it into 5, since 3 * 5 = 15 ≡ 1; an
	/// inverse exists only when the gcd is 1.
	/// </summary>
	public static BigInteger ModInverse(BigInteger value, BigInteger modulus)
	{
		return Mod(ExtendedGcd(Mod(value, modulus), modulus).FirstDenominator, modulus);
	}

	public static bool IsCongruent(BigInteger a, BigInteger b, BigInteger modulus)
	{
		return a % modulus == b % modulus;
	}

	public static BigInteger MulMod(BigInteger a, BigInteger b, BigInteger modulus)
	{
		return a * b % modulus;
	}

	public static BigInteger DivMod(BigInteger a, BigInteger b, BigInteger modulus)
	{
		return a / b % modulus;
	}

	/// <summary>
	/// Counts down from the full ToByteArray width to the highest set bit: 5 gives 3, 128 (bytes
	/// 0x80, 0x00) gives 8, and 0 gives 0.
	/// </summary>
	public static long GetBitLength(BigInteger value)
	{
		byte[] bytes = value.ToByteArray();
		int bits = bytes.Length * 8;
		for (int i = bytes.Length - 1; i >= 0; i--)
		{
			byte current = bytes[i];
			for (int bit = 7; bit >= 0; bit--)
			{
				if ((current & 1 << bit) != 0)
				{
					return bits;
				}
				bits--;
			}
		}
		return bits;
	}

	public static BigInteger FromBigEndian(byte[] bytes)
	{
		int length = bytes.Length;
		// The extra zero byte ends up most significant, which keeps the result positive: {0xFF}
		// gives 255.
		byte[] littleEndian = new byte[length + 1];
		for (int i = 0; i < length; i++)
		{
			littleEndian[i] = bytes[length - i - 1];
		}
		return new BigInteger(littleEndian);
	}

	public static byte[] ToBigEndian(BigInteger value)
	{
		byte[] littleEndian = value.ToByteArray();
		int length = littleEndian.Length;
		byte[] bigEndian = new byte[length];
		for (int i = 0; i < length; i++)
		{
			bigEndian[i] = littleEndian[length - i - 1];
		}
		return bigEndian;
	}

	public static BigInteger ModSqrt(BigInteger value, BigInteger modulus)
	{
		// The exponent (modulus + 1) / 4 yields a square root when modulus is a prime ≡ 3 mod 4
		// and value is a quadratic residue.
		BigInteger exponent = DivMod(modulus + 1, 4, modulus);
		return BigInteger.ModPow(value, exponent, modulus);
	}

	public static BigInteger RandomBelow(BigInteger limit)
	{
		RandomNumberGenerator generator = RandomNumberGenerator.Create();
		byte[] bytes = new byte[limit.ToByteArray().Length];
		generator.GetBytes(bytes);
		return Mod(new BigInteger(bytes), limit);
	}

	public static string ToHexString(BigInteger value, long length)
	{
		StringBuilder builder = new StringBuilder((int)length * 2, (int)length * 2);
		byte[] bytes = value.ToByteArray();
		int count = bytes.Length;
		// Byte indexes run from length - 1 downward, so the most significant byte comes first;
		// indexes past the value's own bytes append padding.
		for (long i = length - 1L; i >= 0L; i--)
		{
			if (i < count)
			{
				byte current = bytes[i];
				builder.Append(ResourceStrings.ResolveString(1898180170)[current >> 4]);
				builder.Append(ResourceStrings.ResolveString(1898180170)[current & 15]);
			}
			else
			{
				builder.Append(ResourceStrings.ResolveString(1898382798));
			}
		}
		return builder.ToString();
	}

	public static string ToEncodedBytes(BigInteger value, long length)
	{
		byte[] bytes = ToBigEndian(value);
		// Left-pads with zeros up to length and encodes only the last length bytes, which drops a
		// leading sign byte: 255 with length 1 encodes 0xFF.
		if (bytes.Length < length)
		{
			byte[] padded = new byte[length];
			Array.Copy(bytes, 0L, padded, length - bytes.Length, bytes.Length);
			bytes = padded;
		}
		return Base64Url.EncodeBase64Url(bytes, bytes.Length - length, length);
	}

	public static BigInteger FromEncodedString(string text)
	{
		return FromBigEndian(Base64Url.DecodeBase64Url(text));
	}

	public static BigInteger ParseHex(string text)
	{
		if (text.StartsWith(ResourceStrings.ResolveString(1898180209), StringComparison.Ordinal))
		{
			text = ResourceStrings.ResolveString(1898413152) + text.Substring(2);
		}
		else
		{
			text = ResourceStrings.ResolveString(1898382798) + text;
		}
		return BigInteger.Parse(text, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// Iterative extended Euclid: x and y end as Bezout coefficients with a*x + b*y = gcd(a, b),
	/// and they are returned in the denominator fields.
	/// </summary>
	public static BigRatio ExtendedGcd(BigInteger a, BigInteger b)
	{
		BigInteger x = BigInteger.One;
		BigInteger y = BigInteger.Zero;
		BigInteger nextX = BigInteger.Zero;
		BigInteger nextY = BigInteger.One;
		BigInteger remainder = a;
		BigInteger divisor = b;
		while (divisor != 0L)
		{
			BigInteger quotient = BigInteger.DivRem(remainder, divisor, out BigInteger rest);
			BigInteger tempX = x - quotient * nextX;
			BigInteger tempY = y - quotient * nextY;
			x = nextX;
			nextX = tempX;
			y = nextY;
			nextY = tempY;
			remainder = divisor;
			divisor = rest;
		}
		return new BigRatio { FirstNumerator = a, SecondNumerator = b, FirstDenominator = x, SecondDenominator = y };
	}
}
