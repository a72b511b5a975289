/// <summary>
/// Gives span-based TryParse and TryParseExact overloads for DateTimeOffset by turning each span
/// into a string and calling the string-based framework method, so every span call allocates a copy
/// of its text. Overloads without a styles argument pass DateTimeStyles.None. All of them return
/// false instead of throwing when the text does not parse, and result is then the default
/// DateTimeOffset.
/// </summary>
[System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
[System.Diagnostics.DebuggerNonUserCode]
internal static class DateTimeOffsetParser
{
    public static bool TryParse(string input, System.IFormatProvider provider, out System.DateTimeOffset result)
    {
        return System.DateTimeOffset.TryParse(input, provider, System.Globalization.DateTimeStyles.None, out result);
    }

    public static bool TryParse(System.ReadOnlySpan<char> input, System.IFormatProvider provider, out System.DateTimeOffset result)
    {
        return System.DateTimeOffset.TryParse(input.ToString(), provider, System.Globalization.DateTimeStyles.None, out result);
    }

    public static bool TryParse(System.ReadOnlySpan<char> input, out System.DateTimeOffset result)
    {
        // A null provider makes the framework use the current culture, so the same text can parse
        // differently, or fail, on machines with other culture settings.
        return System.DateTimeOffset.TryParse(input.ToString(), null, System.Globalization.DateTimeStyles.None, out result);
    }

    public static bool TryParse(System.ReadOnlySpan<char> input, System.IFormatProvider provider, System.Globalization.DateTimeStyles styles, out System.DateTimeOffset result)
    {
        return System.DateTimeOffset.TryParse(input.ToString(), provider, styles, out result);
    }

    public static bool TryParseExact(System.ReadOnlySpan<char> input, string format, System.IFormatProvider provider, System.Globalization.DateTimeStyles styles, out System.DateTimeOffset result)
    {
        return System.DateTimeOffset.TryParseExact(input.ToString(), format, provider, styles, out result);
    }

    public static bool TryParseExact(System.ReadOnlySpan<char> input, System.ReadOnlySpan<char> format, System.IFormatProvider provider, System.Globalization.DateTimeStyles styles, out System.DateTimeOffset result)
    {
        return System.DateTimeOffset.TryParseExact(input.ToString(), format.ToString(), provider, styles, out result);
    }
}
