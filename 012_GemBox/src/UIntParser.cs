/*
 * Overloads of uint.TryParse for strings, char spans and UTF-8 byte spans. The byte forms copy the
 * bytes to an array and decode them into a string before parsing; invalid UTF-8 becomes U+FFFD, so
 * parsing fails. Unless a style is given, NumberStyles.Integer is used. Failure returns false with
 * result 0.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;

[ExcludeFromCodeCoverage]
[DebuggerNonUserCode]
internal static class UIntParser
{
	public static bool TryParseUInt(
		string text,
		IFormatProvider provider,
		out uint result)
	{
		return uint.TryParse(text, NumberStyles.Integer, provider, out result);
	}

	public static bool TryParseUInt(
		ReadOnlySpan<byte> utf8Text,
		IFormatProvider provider,
		out uint result)
	{
		return uint.TryParse(System.Text.Encoding.UTF8.GetString(utf8Text.ToArray()), NumberStyles.Integer, provider, out result);
	}

	public static bool TryParseUInt(
		ReadOnlySpan<char> text,
		out uint result)
	{
		// The span-only overload uses uint.TryParse's own defaults, which means integer style and
		// the current culture.
		return uint.TryParse(text, out result);
	}

	public static bool TryParseUInt(
		ReadOnlySpan<char> text,
		IFormatProvider provider,
		out uint result)
	{
		// Copies the span into a string first, unlike the overloads that pass the span on
		// directly.
		return uint.TryParse(text.ToString(), NumberStyles.Integer, provider, out result);
	}

	public static bool TryParseUInt(
		ReadOnlySpan<byte> utf8Text,
		NumberStyles style,
		IFormatProvider provider,
		out uint result)
	{
		return uint.TryParse(System.Text.Encoding.UTF8.GetString(utf8Text.ToArray()), style, provider, out result);
	}

	public static bool TryParseUInt(
		ReadOnlySpan<byte> utf8Text,
		out uint result)
	{
		// A null provider makes uint.TryParse use the current culture.
		return uint.TryParse(System.Text.Encoding.UTF8.GetString(utf8Text.ToArray()), NumberStyles.Integer, null!, out result);
	}

	public static bool TryParseUInt(
		ReadOnlySpan<char> text,
		NumberStyles style,
		IFormatProvider provider,
		out uint result)
	{
		return uint.TryParse(text, style, provider, out result);
	}
}
