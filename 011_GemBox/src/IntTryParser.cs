/*
 * Wraps int.TryParse for string, char-span and UTF-8 byte-span input, with or without explicit
 * number styles and a format provider.
 */
#nullable disable

using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;

[ExcludeFromCodeCoverage]
[DebuggerNonUserCode]
internal static class IntTryParser
{
	public static bool TryParse(
		string s,
		IFormatProvider provider,
		out int result)
	{
		return int.TryParse(
			s,
			System.Globalization.NumberStyles.Integer,
			provider,
			out result);
	}

	public static bool TryParse(
		System.ReadOnlySpan<byte> utf8Text,
		IFormatProvider provider,
		out int result)
	{
		// UTF-8 input is first copied to an array and decoded to a string, so invalid byte
		// sequences become replacement characters and the parse then fails.
		return int.TryParse(
			System.Text.Encoding.UTF8.GetString(utf8Text.ToArray()),
			System.Globalization.NumberStyles.Integer,
			provider,
			out result);
	}

	/// <summary>
	/// Uses the int.TryParse defaults, which are NumberStyles.Integer and the current culture.
	/// </summary>
	public static bool TryParse(
		ReadOnlySpan<char> s,
		out int result)
	{
		return int.TryParse(
			s,
			out result);
	}

	public static bool TryParse(
		ReadOnlySpan<char> s,
		IFormatProvider provider,
		out int result)
	{
		// Converts the span to a string before parsing, which allocates a copy.
		return int.TryParse(
			s.ToString(),
			System.Globalization.NumberStyles.Integer,
			provider,
			out result);
	}

	public static bool TryParse(
		ReadOnlySpan<byte> utf8Text,
		System.Globalization.NumberStyles styles,
		IFormatProvider provider,
		out int result)
	{
		return int.TryParse(
			System.Text.Encoding.UTF8.GetString(utf8Text.ToArray()),
			styles,
			provider,
			out result);
	}

	public static bool TryParse(
		ReadOnlySpan<byte> utf8Text,
		out int result)
	{
		// Passes a null provider, which int.TryParse treats as the current culture.
		return TryParse(
			System.Text.Encoding.UTF8.GetString(utf8Text.ToArray()),
			null,
			out result);
	}

	public static bool TryParse(
		System.ReadOnlySpan<char> s,
		System.Globalization.NumberStyles styles,
		IFormatProvider provider,
		out int result)
	{
		return int.TryParse(
			s,
			styles,
			provider,
			out result);
	}
}
