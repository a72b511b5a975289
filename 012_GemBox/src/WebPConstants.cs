/*
 * Overloads that parse an int from a string, a char span or a UTF-8 byte span. Byte spans are
 * copied and decoded to a string first. Most overloads default to NumberStyles.Integer, which
 * allows surrounding whitespace and a leading sign. A null provider means the current culture.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;

[ExcludeFromCodeCoverage]
[DebuggerNonUserCode]
internal static class WebPConstants
{
	public static bool TryParseInt(string s, IFormatProvider provider, out int result)
	{
		return int.TryParse(s, NumberStyles.Integer, provider, out result);
	}

	public static bool TryParseInt(ReadOnlySpan<byte> s, IFormatProvider provider, out int result)
	{
		return int.TryParse(System.Text.Encoding.UTF8.GetString(s.ToArray()), NumberStyles.Integer, provider, out result);
	}

	public static bool TryParseInt(ReadOnlySpan<char> s, out int result)
	{
		// Without a provider or style, this uses int.TryParse's own defaults for spans.
		return int.TryParse(s, out result);
	}

	public static bool TryParseInt(ReadOnlySpan<char> s, IFormatProvider provider, out int result)
	{
		return int.TryParse(s.ToString(), NumberStyles.Integer, provider, out result);
	}

	public static bool TryParseInt(ReadOnlySpan<byte> s, NumberStyles style, IFormatProvider provider, out int result)
	{
		return int.TryParse(System.Text.Encoding.UTF8.GetString(s.ToArray()), style, provider, out result);
	}

	public static bool TryParseInt(ReadOnlySpan<byte> s, out int result)
	{
		// Passes null as the provider, so the current culture's number format applies.
		return int.TryParse(System.Text.Encoding.UTF8.GetString(s.ToArray()), NumberStyles.Integer, null, out result);
	}

	public static bool TryParseInt(ReadOnlySpan<char> s, NumberStyles style, IFormatProvider provider, out int result)
	{
		return int.TryParse(s, style, provider, out result);
	}
}
