/*
 * Overloads that wrap int.TryParse for strings, char spans and UTF-8 byte spans; spans are first
 * copied into a string, byte spans being decoded as UTF-8, and each overload returns false with
 * result 0 on text that int.TryParse rejects.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Text;

[ExcludeFromCodeCoverage]
[DebuggerNonUserCode]
internal static class IntParser
{
	public static bool TryParseInt(string text, IFormatProvider provider, out int result)
	{
		return int.TryParse(text, NumberStyles.Integer, provider, out result);
	}

	public static bool TryParseInt(ReadOnlySpan<byte> utf8Text, IFormatProvider provider, out int result)
	{
		// Invalid UTF-8 bytes decode to U+FFFD, which makes the parse fail rather than throw.
		return int.TryParse(Encoding.UTF8.GetString(utf8Text.ToArray()), NumberStyles.Integer, provider, out result);
	}

	public static bool TryParseInt(ReadOnlySpan<char> text, out int result)
	{
		// Without a provider, the string overload uses NumberStyles.Integer and the current
		// culture.
		return int.TryParse(text.ToString(), out result);
	}

	public static bool TryParseInt(ReadOnlySpan<char> text, IFormatProvider provider, out int result)
	{
		return int.TryParse(text.ToString(), NumberStyles.Integer, provider, out result);
	}

	public static bool TryParseInt(ReadOnlySpan<byte> utf8Text, NumberStyles style, IFormatProvider provider, out int result)
	{
		return int.TryParse(Encoding.UTF8.GetString(utf8Text.ToArray()), style, provider, out result);
	}

	public static bool TryParseInt(ReadOnlySpan<byte> utf8Text, out int result)
	{
		// A null provider also means the current culture.
		return int.TryParse(Encoding.UTF8.GetString(utf8Text.ToArray()), NumberStyles.Integer, null, out result);
	}

	public static bool TryParseInt(ReadOnlySpan<char> text, NumberStyles style, IFormatProvider provider, out int result)
	{
		return int.TryParse(text.ToString(), style, provider, out result);
	}
}
