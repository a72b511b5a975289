/*
 * Parses text to a double by handing a string to double.TryParse: byte spans are decoded as UTF-8,
 * and char spans are converted with ToString. The overloads differ only in whether a style and
 * format provider are passed, with NumberStyles.Float as the default.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;

[ExcludeFromCodeCoverage]
[DebuggerNonUserCode]
internal static class DoubleParser
{
	public static bool TryParseDouble(string text, IFormatProvider provider, out double result)
	{
		return double.TryParse(text, NumberStyles.Float, provider, out result);
	}

	/// <summary>
	/// Invalid UTF-8 bytes decode to replacement characters, so the parse then fails instead of
	/// throwing.
	/// </summary>
	public static bool TryParseDouble(ReadOnlySpan<byte> text, IFormatProvider provider, out double result)
	{
		return double.TryParse(System.Text.Encoding.UTF8.GetString(text.ToArray()), NumberStyles.Float, provider, out result);
	}

	/// <summary>
	/// This overload uses double.TryParse's own default style, which also allows thousands
	/// separators, and the current culture. So "1,000" parses here under a culture using commas for
	/// grouping, but fails in the Float-only overloads.
	/// </summary>
	public static bool TryParseDouble(ReadOnlySpan<char> text, out double result)
	{
		return double.TryParse(text.ToString(), out result);
	}

	public static bool TryParseDouble(ReadOnlySpan<char> text, IFormatProvider provider, out double result)
	{
		return double.TryParse(text.ToString(), NumberStyles.Float, provider, out result);
	}

	public static bool TryParseDouble(ReadOnlySpan<byte> text, NumberStyles styles, IFormatProvider provider, out double result)
	{
		return double.TryParse(System.Text.Encoding.UTF8.GetString(text.ToArray()), styles, provider, out result);
	}

	public static bool TryParseDouble(ReadOnlySpan<byte> text, out double result)
	{
		// A null provider makes TryParse use the current culture.
		return double.TryParse(System.Text.Encoding.UTF8.GetString(text.ToArray()), NumberStyles.Float, null, out result);
	}

	public static bool TryParseDouble(ReadOnlySpan<char> text, NumberStyles styles, IFormatProvider provider, out double result)
	{
		return double.TryParse(text.ToString(), styles, provider, out result);
	}
}
