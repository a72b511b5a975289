/// <summary>
/// Thin wrappers over DateTimeOffset.TryParse and TryParseExact that give string and span inputs
/// matching signatures. Each returns the framework result unchanged: false on input that does not
/// parse, with result set to its default value, rather than throwing.
/// </summary>
[System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
[System.Diagnostics.DebuggerNonUserCode]
internal static class DateTimeOffsetParser
{
    public static bool TryParse(string input, System.IFormatProvider formatProvider, out System.DateTimeOffset result)
    {
        return System.DateTimeOffset.TryParse(input, formatProvider, System.Globalization.DateTimeStyles.None, out result);
    }

    /// <summary>
    /// The span goes through ToString and then the string overload with DateTimeStyles.None, so
    /// this overload allocates a string and parses exactly like the first one.
    /// </summary>
    public static bool TryParse(System.ReadOnlySpan<char> input, System.IFormatProvider formatProvider, out System.DateTimeOffset result)
    {
        return System.DateTimeOffset.TryParse(input.ToString(), formatProvider, System.Globalization.DateTimeStyles.None, out result);
    }

    /// <summary>
    /// With no format provider, the framework parses using the current culture's conventions.
    /// </summary>
    public static bool TryParse(System.ReadOnlySpan<char> input, out System.DateTimeOffset result)
    {
        return System.DateTimeOffset.TryParse(input, out result);
    }

    public static bool TryParse(System.ReadOnlySpan<char> input, System.IFormatProvider formatProvider, System.Globalization.DateTimeStyles styles, out System.DateTimeOffset result)
    {
        return System.DateTimeOffset.TryParse(input, formatProvider, styles, out result);
    }

    public static bool TryParseExact(System.ReadOnlySpan<char> input, string format, System.IFormatProvider formatProvider, System.Globalization.DateTimeStyles styles, out System.DateTimeOffset result)
    {
        // The format string is wrapped with AsSpan so that this overload and the next share the
        // same span-based framework call.
        return System.DateTimeOffset.TryParseExact(input, System.MemoryExtensions.AsSpan(format), formatProvider, styles, out result);
    }

    public static bool TryParseExact(System.ReadOnlySpan<char> input, System.ReadOnlySpan<char> format, System.IFormatProvider formatProvider, System.Globalization.DateTimeStyles styles, out System.DateTimeOffset result)
    {
        return System.DateTimeOffset.TryParseExact(input, format, formatProvider, styles, out result);
    }
}
