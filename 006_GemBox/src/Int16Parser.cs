/*
 * Wraps short.TryParse so a value given as a string, a char span or UTF-8 bytes can be parsed;
 * spans are copied into strings and bytes are decoded with Encoding.UTF8 first. Overloads without
 * a style use NumberStyles.Integer, which accepts surrounding whitespace and a leading sign, so
 * "-32768" parses while "32768" or "1.5" return false.
 */
using System;
using System.Text;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;

[DebuggerNonUserCode]
[ExcludeFromCodeCoverage]
internal static class Int16Parser
{
	public static bool TryParseInt16(string value, IFormatProvider provider, out short result)
	{
		return short.TryParse(value, NumberStyles.Integer, provider, out result);
	}

	public static bool TryParseInt16(ReadOnlySpan<byte> utf8Text, IFormatProvider provider, out short result)
	{
		return short.TryParse(Encoding.UTF8.GetString(utf8Text.ToArray()), NumberStyles.Integer, provider, out result);
	}

	/// <summary>
	/// Uses the plain TryParse overload, so the current culture applies.
	/// </summary>
	public static bool TryParseInt16(ReadOnlySpan<char> text, out short result)
	{
		return short.TryParse(text.ToString(), out result);
	}

	public static bool TryParseInt16(ReadOnlySpan<char> text, IFormatProvider provider, out short result)
	{
		return short.TryParse(text.ToString(), NumberStyles.Integer, provider, out result);
	}

	public static bool TryParseInt16(ReadOnlySpan<byte> utf8Text, NumberStyles style, IFormatProvider provider, out short result)
	{
		return short.TryParse(Encoding.UTF8.GetString(utf8Text.ToArray()), style, provider, out result);
	}

	public static bool TryParseInt16(ReadOnlySpan<byte> utf8Text, out short result)
	{
		return short.TryParse(Encoding.UTF8.GetString(utf8Text.ToArray()), NumberStyles.Integer, null, out result);
	}

	public static bool TryParseInt16(ReadOnlySpan<char> text, NumberStyles style, IFormatProvider provider, out short result)
	{
		return short.TryParse(text.ToString(), style, provider, out result);
	}
}
