/*
 * Parses a byte from a string, a char span or a UTF-8 byte span by turning the input into a string
 * and calling byte.TryParse. Overloads without a style use NumberStyles.Integer, which allows
 * white space around the number and a leading sign. So " 42 " gives 42, while "256" or "abc"
 * returns false with result 0.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Text;

[ExcludeFromCodeCoverage]
[DebuggerNonUserCode]
internal static class ByteParser
{
	public static bool TryParseByte(string str, IFormatProvider provider, out byte result)
	{
		return byte.TryParse(str, NumberStyles.Integer, provider, out result);
	}

	public static bool TryParseByte(ReadOnlySpan<byte> bytes, IFormatProvider provider, out byte result)
	{
		// The bytes are decoded as UTF-8 first; invalid sequences become U+FFFD, which makes the
		// parse fail.
		return byte.TryParse(Encoding.UTF8.GetString(bytes.ToArray()), NumberStyles.Integer, provider, out result);
	}

	public static bool TryParseByte(ReadOnlySpan<char> chars, out byte result)
	{
		return byte.TryParse(chars.ToString(), out result);
	}

	public static bool TryParseByte(ReadOnlySpan<char> chars, IFormatProvider provider, out byte result)
	{
		return byte.TryParse(chars.ToString(), NumberStyles.Integer, provider, out result);
	}

	public static bool TryParseByte(ReadOnlySpan<byte> bytes, NumberStyles style, IFormatProvider provider, out byte result)
	{
		return byte.TryParse(Encoding.UTF8.GetString(bytes.ToArray()), style, provider, out result);
	}

	public static bool TryParseByte(ReadOnlySpan<byte> bytes, out byte result)
	{
		return byte.TryParse(Encoding.UTF8.GetString(bytes.ToArray()), NumberStyles.Integer, null, out result);
	}

	public static bool TryParseByte(ReadOnlySpan<char> chars, NumberStyles style, IFormatProvider provider, out byte result)
	{
		return byte.TryParse(chars.ToString(), style, provider, out result);
	}
}
