/*
 * Wraps byte.TryParse so a value given as a string, a char span or UTF-8 bytes can be parsed;
 * spans are first copied into strings and UTF-8 input is decoded with Encoding.UTF8. Overloads
 * without a style use NumberStyles.Integer, which allows surrounding whitespace and a leading
 * sign, so "255" gives 255 while "256" or "-1" return false.
 */
using System;
using System.Text;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;

[DebuggerNonUserCode]
[ExcludeFromCodeCoverage]
internal static class ByteParser
{
	public static bool TryParseByte(string value, IFormatProvider provider, out byte result)
	{
		return byte.TryParse(value, NumberStyles.Integer, provider, out result);
	}

	public static bool TryParseByte(ReadOnlySpan<byte> utf8Text, IFormatProvider provider, out byte result)
	{
		return byte.TryParse(Encoding.UTF8.GetString(utf8Text.ToArray()), NumberStyles.Integer, provider, out result);
	}

	public static bool TryParseByte(ReadOnlySpan<char> text, out byte result)
	{
		return byte.TryParse(text.ToString(), out result);
	}

	public static bool TryParseByte(ReadOnlySpan<char> text, IFormatProvider provider, out byte result)
	{
		return byte.TryParse(text.ToString(), NumberStyles.Integer, provider, out result);
	}

	public static bool TryParseByte(ReadOnlySpan<byte> utf8Text, NumberStyles style, IFormatProvider provider, out byte result)
	{
		return byte.TryParse(Encoding.UTF8.GetString(utf8Text.ToArray()), style, provider, out result);
	}

	/// <summary>
	/// Passes a null provider, so byte.TryParse uses the current culture.
	/// </summary>
	public static bool TryParseByte(ReadOnlySpan<byte> utf8Text, out byte result)
	{
		return byte.TryParse(Encoding.UTF8.GetString(utf8Text.ToArray()), NumberStyles.Integer, null, out result);
	}

	public static bool TryParseByte(ReadOnlySpan<char> text, NumberStyles style, IFormatProvider provider, out byte result)
	{
		return byte.TryParse(text.ToString(), style, provider, out result);
	}
}
