/*
 * Thin wrappers over DateTimeOffset.TryParse and TryParseExact, giving each overload a distinct
 * name. Each method passes its arguments straight through and returns the framework's result
 * unchanged.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;

[ExcludeFromCodeCoverage]
[DebuggerNonUserCode]
internal static class DateTimeOffsetParser
{
    /// <inheritdoc cref="DateTimeOffset.TryParse(string?, IFormatProvider?, DateTimeStyles, out DateTimeOffset)"/>
    public static bool TryParseText(string s, IFormatProvider provider, out DateTimeOffset result)
    {
        return DateTimeOffset.TryParse(s, provider, DateTimeStyles.None, out result);
    }

    /// <inheritdoc cref="DateTimeOffset.TryParse(string?, IFormatProvider?, DateTimeStyles, out DateTimeOffset)"/>
    public static bool TryParseSpan(ReadOnlySpan<char> s, IFormatProvider provider, out DateTimeOffset result)
    {
        // The span is copied to a string to use the string overload. Like TryParseText, it uses
        // DateTimeStyles.None.
        return DateTimeOffset.TryParse(s.ToString(), provider, DateTimeStyles.None, out result);
    }

    /// <inheritdoc cref="DateTimeOffset.TryParse(ReadOnlySpan{char}, out DateTimeOffset)"/>
    public static bool TryParseSpanDefault(ReadOnlySpan<char> s, out DateTimeOffset result)
    {
        // Takes neither a provider nor styles, so the framework uses the current culture and
        // default styles.
        return DateTimeOffset.TryParse(s, out result);
    }

    /// <inheritdoc cref="DateTimeOffset.TryParse(ReadOnlySpan{char}, IFormatProvider?, DateTimeStyles, out DateTimeOffset)"/>
    public static bool TryParseSpanWithStyles(ReadOnlySpan<char> s, IFormatProvider provider, DateTimeStyles styles, out DateTimeOffset result)
    {
        return DateTimeOffset.TryParse(s, provider, styles, out result);
    }

    /// <inheritdoc cref="DateTimeOffset.TryParseExact(ReadOnlySpan{char}, string, IFormatProvider?, DateTimeStyles, out DateTimeOffset)"/>
    public static bool TryParseExactText(ReadOnlySpan<char> s, string format, IFormatProvider provider, DateTimeStyles style, out DateTimeOffset result)
    {
        // The format string is turned into a span to use the span-based TryParseExact overload.
        return DateTimeOffset.TryParseExact(s, format.AsSpan(), provider, style, out result);
    }

    /// <inheritdoc cref="DateTimeOffset.TryParseExact(ReadOnlySpan{char}, ReadOnlySpan{char}, IFormatProvider?, DateTimeStyles, out DateTimeOffset)"/>
    public static bool TryParseExactSpan(ReadOnlySpan<char> s, ReadOnlySpan<char> format, IFormatProvider provider, DateTimeStyles style, out DateTimeOffset result)
    {
        return DateTimeOffset.TryParseExact(s, format, provider, style, out result);
    }
}
