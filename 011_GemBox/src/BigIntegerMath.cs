/*
 * Static helpers for arbitrary-precision modular arithmetic, conversions between BigInteger and
 * byte, hex or Base64 forms, and random values below a limit. ModInverse runs ExtendedGcd on the
 * reduced value and folds the first Bezout coefficient back into range with Mod. ModSqrt builds
 * its exponent with ModDivide and hands it to BigInteger.ModPow. The byte helpers reverse between
 * BigInteger's little-endian two's-complement layout and most-significant-first order.
 */
using System;
using System.Globalization;
using System.Numerics;
using System.Security.Cryptography;
using System.Text;

internal static class BigIntegerMath {
	/// <summary>
	/// C# % keeps the dividend's sign, so a negative value is reduced by its magnitude and
	/// subtracted from the modulus. For example, Mod(-7, 5) gives 7 % 5 = 2, then 5 - 2 = 3. The
	/// outer % covers exact multiples: Mod(-10, 5) gives 5 - 0 = 5, then 5 % 5 = 0.
	/// </summary>
	public static BigInteger Mod(BigInteger value, BigInteger modulus) {
		if (value < 0) {
			return (modulus - -value % modulus) % modulus;
		}
		return value % modulus;
	}
	public static BigInteger ModInverse(BigInteger value, BigInteger modulus) {
		// When gcd(value, modulus) is 1, the first coefficient x satisfies value*x ≡ 1. For
		// example, value 3 and modulus 7 give x = -2 (3*-2 + 7*1 = 1), and Mod turns that into 5,
		// since 3*5 = 15 ≡ 1 mod 7.
		return Mod(ExtendedGcd(Mod(value, modulus), modulus).firstFactor, modulus);
	}
	public static bool ModEquals(BigInteger left, BigInteger right, BigInteger modulus) {
		return left % modulus == right % modulus;
	}
	public static BigInteger ModMultiply(BigInteger left, BigInteger right, BigInteger modulus) {
		return left * right % modulus;
	}
	public static BigInteger ModDivide(BigInteger left, BigInteger right, BigInteger modulus) {
		// This is a truncating integer quotient followed by a remainder, not multiplication by a
		// modular inverse.
		return left / right % modulus;
	}
	/// <summary>
	/// Starts from the full width of ToByteArray, including any sign byte, and subtracts one for
	/// each leading zero bit until the first set bit. For example, 255 is stored as [0xFF, 0x00],
	/// so 16 bits minus 8 zeros gives 8. Zero yields [0x00] and returns 0.
	/// </summary>
	public static long BitLength(BigInteger value) {
		int bits, byteIndex, bitIndex;
		byte[] bytes = value.ToByteArray();
		byte current;
		bits = bytes.Length * 8;
		for (byteIndex = bytes.Length - 1; byteIndex >= 0; --byteIndex) {
			current = bytes[byteIndex];
			for (bitIndex = 7; bitIndex >= 0; bitIndex--) {
				if ((current & 1 << bitIndex) != 0) {
					return bits;
				}
				--bits;
			}
		}
		return bits;
	}
	/// <summary>
	/// The first input byte becomes the most significant. The extra trailing zero byte in the
	/// reversed array keeps a high top bit from being read as a sign, so the result is never
	/// negative. For example, [0x01, 0x00] gives 256.
	/// </summary>
	public static BigInteger FromLittleEndianBytes(byte[] bytes) {
		int length = bytes.Length;
		byte[] reversed = new byte[length + 1];
		for (int i = 0; i < length; ++i) {
			reversed[i] = bytes[length - i - 1];
		}
		return new BigInteger(reversed);
	}
	/// <summary>
	/// Keeps any sign byte that ToByteArray adds, so 255 becomes [0x00, 0xFF].
	/// </summary>
	public static byte[] ToBigEndianBytes(BigInteger value) {
		byte[] bytes = value.ToByteArray();
		int length = bytes.Length;
		byte[] reversed = new byte[length];
		for (int i = 0; i < length; ++i) {
			reversed[i] = bytes[length - i - 1];
		}
		return reversed;
	}
	public static BigInteger ModSqrt(BigInteger value, BigInteger modulus) {
		// The exponent (modulus + 1) / 4 gives a square root of a quadratic residue when the
		// modulus is a prime congruent to 3 mod 4.
		BigInteger exponent = ModDivide(modulus + 1, 4, modulus);
		return BigInteger.ModPow(value, exponent, modulus);
	}
	/// <summary>
	/// Fills as many random bytes as the limit occupies, reads them as a signed value, and lets Mod
	/// fold that into [0, limit).
	/// </summary>
	public static BigInteger RandomBelow(BigInteger limit) {
		RandomNumberGenerator generator = RandomNumberGenerator.Create();
		byte[] bytes = new byte[limit.ToByteArray().Length];
		generator.GetBytes(bytes);
		return Mod(new BigInteger(bytes), limit);
	}
	/// <summary>
	/// Walks byte positions from byteCount - 1 down to 0, writing the high nibble then the low
	/// nibble, so the most significant byte comes first. Positions past the value's own bytes get
	/// the table filler, and bytes at or above byteCount are dropped.
	/// </summary>
	public static string ToHexPadded(BigInteger value, long byteCount) {
		long i;
		StringBuilder builder = new StringBuilder((int) byteCount * 2, (int) byteCount * 2);
		byte[] bytes = value.ToByteArray();
		byte current;
		int length = bytes.Length;
		for (i = byteCount - 1; i >= 0; --i) {
			if (i < length) {
				current = bytes[i];
				builder.Append(StringTable.bvwc(-1060926478)[current >> 4]);
				builder.Append(StringTable.bvwc(-1060926478)[current & 0xF]);
			} else {
				builder.Append(StringTable.bvwc(-1060764457));
			}
		}
		return builder.ToString();
	}
	/// <summary>
	/// Left-pads with zero bytes up to byteCount, then encodes only the last byteCount bytes. This
	/// drops extra leading bytes such as a sign byte.
	/// </summary>
	public static string ToBase64Padded(BigInteger value, long byteCount) {
		byte[] bytes = ToBigEndianBytes(value);
		if (bytes.Length < byteCount) {
			byte[] padded = new byte[byteCount];
			Array.Copy(bytes, 0, padded, byteCount - bytes.Length, bytes.Length);
			bytes = padded;
		}
		return Base64Codec.bjoy(bytes, bytes.Length - byteCount, byteCount);
	}
	public static BigInteger FromBase64(string text) {
		// Decoded bytes go through FromLittleEndianBytes, so the first byte is most significant
		// and the result is non-negative.
		BigInteger result = FromLittleEndianBytes(Base64Codec.bjox(text));
		return result;
	}
	public static BigInteger ParseHex(string text) {
		// A two-character prefix is swapped for one table string; otherwise another table string
		// is prepended. The text is then parsed as hex with the invariant culture.
		if (text.StartsWith(StringTable.bvwc(-1060926503), System.StringComparison.Ordinal)) {
			text = StringTable.bvwc(-1060742271) + text.Substring(2);
		} else {
			text = StringTable.bvwc(-1060764457) + text;
		}
		return BigInteger.Parse(text, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
	}
	/// <summary>
	/// Iterative extended Euclid. It returns the inputs in the third and fourth factors and
	/// coefficients x, y in the first and second, with left*x + right*y = gcd. For example, (3, 7)
	/// ends with x = -2, y = 1. A right of 0 skips the loop and gives x = 1, y = 0.
	/// </summary>
	public static BigMatrixPair ExtendedGcd(BigInteger left, BigInteger right) {
		BigInteger x = BigInteger.One;
		BigInteger y = BigInteger.Zero;
		BigInteger nextX = BigInteger.Zero;
		BigInteger nextY = BigInteger.One;
		BigInteger dividend = left;
		BigInteger remainder;
		for (BigInteger divisor = right; divisor != 0; divisor = remainder) {
			BigInteger quotient = BigInteger.DivRem(dividend, divisor, out remainder);
			BigInteger newX = x - quotient * nextX;
			BigInteger newY = y - quotient * nextY;
			x = nextX;
			nextX = newX;
			y = nextY;
			nextY = newY;
			dividend = divisor;
		}
		return new BigMatrixPair {
			thirdFactor = left,
			fourthFactor = right,
			firstFactor = x,
			secondFactor = y
		};
	}
}
