/*
 * Thin wrappers that route span and string inputs to DateTime.TryParse and TryParseExact. The span
 * overloads convert to a string first, which allocates. A failed parse returns false and sets
 * result to the default DateTime.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;

[ExcludeFromCodeCoverage, DebuggerNonUserCode]
static class DateTimeParsing
{
    /// <summary>
    /// DateTimeStyles.None leaves the Kind unspecified when the text has no zone information.
    /// </summary>
    public static bool TryParseDate(string s, IFormatProvider provider, out DateTime result)
    {
        return DateTime.TryParse(s, provider, DateTimeStyles.None, out result);
    }

    public static bool TryParseDate(ReadOnlySpan<char> s, IFormatProvider provider, out DateTime result)
    {
        return DateTime.TryParse(s.ToString(), provider, DateTimeStyles.None, out result);
    }

    /// <summary>
    /// A null provider makes DateTime use the current culture.
    /// </summary>
    public static bool TryParseDate(ReadOnlySpan<char> s, out DateTime result)
    {
        return DateTime.TryParse(s.ToString(), null, DateTimeStyles.None, out result);
    }

    public static bool TryParseDate(ReadOnlySpan<char> s, IFormatProvider provider, DateTimeStyles styles, out DateTime result)
    {
        return DateTime.TryParse(s.ToString(), provider, styles, out result);
    }

    /// <summary>
    /// The text must match the format exactly, apart from any whitespace that style permits.
    /// </summary>
    public static bool TryParseDateExact(ReadOnlySpan<char> s, string format, IFormatProvider provider, DateTimeStyles style, out DateTime result)
    {
        return DateTime.TryParseExact(s.ToString(), format, provider, style, out result);
    }

    public static bool TryParseDateExact(ReadOnlySpan<char> s, ReadOnlySpan<char> format, IFormatProvider provider, DateTimeStyles style, out DateTime result)
    {
        return DateTime.TryParseExact(s.ToString(), format.ToString(), provider, style, out result);
    }
}
