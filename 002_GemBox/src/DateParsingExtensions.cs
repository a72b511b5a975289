/*
 * Thin wrappers over DateTime.TryParse and DateTime.TryParseExact. They return false instead of
 * throwing when parsing fails, and each one fixes a different combination of span or string input,
 * provider and styles.
 */
using System;

using System.Diagnostics.CodeAnalysis;

using System.Globalization;

using System.Diagnostics;

/// <summary>Provides DateTime utility methods.</summary>
[ExcludeFromCodeCoverage, DebuggerNonUserCode]
internal static class DateParsingExtensions
{
	public static bool TryParseDate(string value, IFormatProvider provider, out DateTime result)
	{
		return DateTime.TryParse(value, provider, DateTimeStyles.None, out result);
	}

	public static bool TryParseDateSpan(ReadOnlySpan<char> value, IFormatProvider provider, out DateTime result)
	{
		// The span is copied into a new string so the string overload with DateTimeStyles.None can
		// be used.
		return DateTime.TryParse(value.ToString(), provider, DateTimeStyles.None, out result);
	}

	public static bool TryParseDateSpanDefault(ReadOnlySpan<char> value, out DateTime result)
	{
		// With no provider given, DateTime uses the current culture and default styles.
		return DateTime.TryParse(value, out result);
	}

	public static bool TryParseDateWithStyles(ReadOnlySpan<char> value, IFormatProvider provider, DateTimeStyles styles, out DateTime result)
	{
		return DateTime.TryParse(value, provider, styles, out result);
	}

	public static bool TryParseExactDate(ReadOnlySpan<char> value, string format, IFormatProvider provider, DateTimeStyles styles, out DateTime result)
	{
		// Converts the string format to a span so the span-based TryParseExact overload handles
		// both exact-parse variants.
		return DateTime.TryParseExact(value, format.AsSpan(), provider, styles, out result);
	}

	public static bool TryParseExactDateSpan(ReadOnlySpan<char> value, ReadOnlySpan<char> format, IFormatProvider provider, DateTimeStyles styles, out DateTime result)
	{
		return DateTime.TryParseExact(value, format, provider, styles, out result);
	}
}
