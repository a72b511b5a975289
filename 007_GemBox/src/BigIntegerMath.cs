using System;
using System.IO;
using System.Runtime.InteropServices;
internal static class BigIntegerMath
{
	/// <summary>
	/// C# % keeps the sign of the dividend, so negative values are folded into the range [0,
	/// modulus). Example: Mod(-7, 5) = (5 - 7 % 5) % 5 = (5 - 2) % 5 = 3. The outer % maps an exact
	/// multiple to 0 rather than to modulus.
	/// </summary>
	public static System.Numerics.BigInteger Mod(System.Numerics.BigInteger value, System.Numerics.BigInteger modulus)
	{
		if (value < 0L)
		{
			return (modulus - -value % modulus) % modulus;
		}
		return value % modulus;
	}
	/// <summary>
	/// Takes the first Bezout coefficient of gcd(value mod m, m) and reduces it into [0, m).
	/// Example: ModInverse(3, 7) gives coefficient -2, and Mod(-2, 7) = 5, since 3*5 = 15 ≡ 1 (mod
	/// 7). The result is an inverse only when the gcd is 1.
	/// </summary>
	public static System.Numerics.BigInteger ModInverse(System.Numerics.BigInteger value, System.Numerics.BigInteger modulus)
	{
		return BigIntegerMath.Mod(BigIntegerMath.ExtendedGcd(BigIntegerMath.Mod(value, modulus), modulus).FirstLeft, modulus);
	}
	public static bool ModEquals(System.Numerics.BigInteger left, System.Numerics.BigInteger right, System.Numerics.BigInteger modulus)
	{
		// Both remainders take the sign of their operand, so a negative and a positive value that
		// agree mod m can still compare unequal.
		return left % modulus == right % modulus;
	}
	public static System.Numerics.BigInteger ModMultiply(System.Numerics.BigInteger left, System.Numerics.BigInteger right, System.Numerics.BigInteger modulus)
	{
		return left * right % modulus;
	}
	public static System.Numerics.BigInteger ModDivide(System.Numerics.BigInteger left, System.Numerics.BigInteger right, System.Numerics.BigInteger modulus)
	{
		// This is integer division followed by reduction, not multiplication by a modular inverse.
		return left / right % modulus;
	}
	/// <summary>
	/// Counts the bits up to and including the highest set bit of the two's-complement bytes.
	/// Example: 255 serializes as FF 00, 16 bits, and the scan skips the 8 zero bits of the sign
	/// byte to give 8. Zero gives 0.
	/// </summary>
	public static long BitLength(System.Numerics.BigInteger value)
	{
		byte[] bytes = value.ToByteArray();
		int bits = bytes.Length * 8;
		for (int byteIndex = bytes.Length - 1; byteIndex >= 0; byteIndex--)
		{
			byte current = bytes[byteIndex];
			for (int bitIndex = 7; bitIndex >= 0; bitIndex--)
			{
				if ((current & 1 << bitIndex) != 0)
				{
					return (long)bits;
				}
				bits--;
			}
		}
		return (long)bits;
	}
	/// <summary>
	/// ToByteArray order is little-endian two's complement. The extra trailing zero byte makes the
	/// most significant byte positive, so input is always read as unsigned. Example: {0x80} becomes
	/// 128, not -128.
	/// </summary>
	public static System.Numerics.BigInteger FromBigEndianBytes(byte[] bytes)
	{
		int length = bytes.Length;
		byte[] reversed = new byte[length + 1];
		for (int i = 0; i < length; i++)
		{
			reversed[i] = bytes[length - i - 1];
		}
		return new System.Numerics.BigInteger(reversed);
	}
	/// <summary>
	/// The output can keep a leading 0x00 sign byte. Example: 128 gives {0x00, 0x80}.
	/// </summary>
	public static byte[] ToBigEndianBytes(System.Numerics.BigInteger value)
	{
		byte[] bytes = value.ToByteArray();
		int length = bytes.Length;
		byte[] reversed = new byte[length];
		for (int i = 0; i < length; i++)
		{
			reversed[i] = bytes[length - i - 1];
		}
		return reversed;
	}
	/// <summary>
	/// Raises value to the power (p+1)/4 mod p. This gives a square root when p ≡ 3 (mod 4) and
	/// value is a quadratic residue. Example: p = 7, value 2 gives exponent 2 and 4^2 = 16 ≡ 2.
	/// </summary>
	public static System.Numerics.BigInteger ModSqrt(System.Numerics.BigInteger value, System.Numerics.BigInteger modulus)
	{
		System.Numerics.BigInteger exponent = BigIntegerMath.ModDivide(modulus + 1, 4, modulus);
		return System.Numerics.BigInteger.ModPow(value, exponent, modulus);
	}
	/// <summary>
	/// Random bytes are read as a signed value and then folded into [0, limit) by Mod, so the
	/// result is always non-negative when limit is positive.
	/// </summary>
	public static System.Numerics.BigInteger RandomBelow(System.Numerics.BigInteger limit)
	{
		System.Security.Cryptography.RandomNumberGenerator random = System.Security.Cryptography.RandomNumberGenerator.Create();
		byte[] bytes = new byte[limit.ToByteArray().Length];
		random.GetBytes(bytes);
		return BigIntegerMath.Mod(new System.Numerics.BigInteger(bytes), limit);
	}
	/// <summary>
	/// Emits exactly length bytes as hex, most significant byte first. Positions past the byte
	/// array are filled with the padding string, and extra high bytes of the value are dropped.
	/// </summary>
	public static string ToPaddedHex(System.Numerics.BigInteger value, long length)
	{
		System.Text.StringBuilder builder = new System.Text.StringBuilder((int)length * 2, (int)length * 2);
		byte[] bytes = value.ToByteArray();
		byte current;
		int count = bytes.Length;
		for (long index = length - 1L; index >= 0L; index -= 1L)
		{
			if (index < (long)count)
			{
				current = bytes[index];
				builder.Append(StringPool.GetString(-1530324625)[(int)(current >> 4)]);
				builder.Append(StringPool.GetString(-1530324625)[(int)(current & 15)]);
			}
			else
			{
				builder.Append(StringPool.GetString(-1530324618));
			}
		}
		return builder.ToString();
	}
	/// <summary>
	/// Keeps only the last length big-endian bytes. This drops a leading sign byte; if bytes.Length
	/// &lt; length the offset becomes negative and the encoder throws.
	/// </summary>
	public static string ToBase64Url(System.Numerics.BigInteger value, long length)
	{
		byte[] bytes = BigIntegerMath.ToBigEndianBytes(value);
		return Base64UrlCodec.EncodeBase64Url(bytes, (long)bytes.Length - length, length);
	}
	public static System.Numerics.BigInteger FromBase64Url(string text)
	{
		return BigIntegerMath.FromBigEndianBytes(Base64UrlCodec.DecodeBase64Url(text));
	}
	public static System.Numerics.BigInteger ParseHex(string text)
	{
		if (text.StartsWith(StringPool.GetString(-1530327679), System.StringComparison.Ordinal))
		{
			text = StringPool.GetString(-1530326830) + text.Substring(2);
		}
		else
		{
			text = StringPool.GetString(-1530324618) + text;
		}
		return System.Numerics.BigInteger.Parse(text, System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture);
	}
	/// <summary>
	/// Iterative extended Euclid: on exit left*FirstLeft + right*FirstRight = gcd(left, right). The
	/// original inputs are kept in the result alongside the coefficients.
	/// </summary>
	public static BigDotPair ExtendedGcd(System.Numerics.BigInteger left, System.Numerics.BigInteger right)
	{
		System.Numerics.BigInteger leftCoefficient = System.Numerics.BigInteger.One;
		System.Numerics.BigInteger rightCoefficient = System.Numerics.BigInteger.Zero;
		System.Numerics.BigInteger nextLeftCoefficient = System.Numerics.BigInteger.Zero;
		System.Numerics.BigInteger nextRightCoefficient = System.Numerics.BigInteger.One;
		System.Numerics.BigInteger dividend = left;
		System.Numerics.BigInteger divisor = right;
		while (divisor != 0)
		{
			System.Numerics.BigInteger remainder;
			System.Numerics.BigInteger quotient = System.Numerics.BigInteger.DivRem(dividend, divisor, out remainder);
			System.Numerics.BigInteger newLeftCoefficient = leftCoefficient - quotient * nextLeftCoefficient;
			System.Numerics.BigInteger newRightCoefficient = rightCoefficient - quotient * nextRightCoefficient;
			leftCoefficient = nextLeftCoefficient;
			nextLeftCoefficient = newLeftCoefficient;
			rightCoefficient = nextRightCoefficient;
			nextRightCoefficient = newRightCoefficient;
			dividend = divisor;
			divisor = remainder;
		}
		return new BigDotPair
		{
			SecondLeft = left,
			SecondRight = right,
			FirstLeft = leftCoefficient,
			FirstRight = rightCoefficient
		};
	}
}
