/*
 * Gives sbyte.TryParse overloads for string, char span and UTF-8 byte span input. The byte
 * overloads decode to a string first, which allocates an array and a string on each call. Where a
 * provider is given without a style, NumberStyles.Integer is used. The overloads without a
 * provider use sbyte.TryParse's default culture and style.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Text;

[ExcludeFromCodeCoverage]
[DebuggerNonUserCode]
internal static class SByteParser
{
	public static bool TryParseSByte(string text, IFormatProvider provider, out sbyte result)
	{
		return sbyte.TryParse(text, NumberStyles.Integer, provider, out result);
	}
	public static bool TryParseSByte(ReadOnlySpan<byte> utf8Text, IFormatProvider provider, out sbyte result)
	{
		// Encoding.UTF8 replaces invalid byte sequences with a replacement character, so bad input
		// makes the parse return false instead of throwing. Out-of-range text such as "200" also
		// gives false, with result set to 0.
		return sbyte.TryParse(Encoding.UTF8.GetString(utf8Text.ToArray()), NumberStyles.Integer, provider, out result);
	}
	public static bool TryParseSByte(ReadOnlySpan<char> text, out sbyte result)
	{
		return sbyte.TryParse(text, out result);
	}
	public static bool TryParseSByte(ReadOnlySpan<char> text, IFormatProvider provider, out sbyte result)
	{
		return sbyte.TryParse(text.ToString(), NumberStyles.Integer, provider, out result);
	}
	public static bool TryParseSByte(ReadOnlySpan<byte> utf8Text, NumberStyles style, IFormatProvider provider, out sbyte result)
	{
		return sbyte.TryParse(Encoding.UTF8.GetString(utf8Text.ToArray()), style, provider, out result);
	}
	public static bool TryParseSByte(ReadOnlySpan<byte> utf8Text, out sbyte result)
	{
		return sbyte.TryParse(Encoding.UTF8.GetString(utf8Text.ToArray()), out result);
	}
	public static bool TryParseSByte(ReadOnlySpan<char> text, NumberStyles style, IFormatProvider provider, out sbyte result)
	{
		return sbyte.TryParse(text, style, provider, out result);
	}
}
