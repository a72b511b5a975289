[System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
[System.Diagnostics.DebuggerNonUserCode]
internal static class DateParsing {
    public static bool TryParseDate(string text, System.IFormatProvider provider, out System.DateTime result) {
        return System.DateTime.TryParse(text, provider, System.Globalization.DateTimeStyles.None, out result);
    }
    /// <summary>
    /// Copies the span into a string, because this overload passes a string to DateTime.TryParse.
    /// </summary>
    public static bool TryParseDate(System.ReadOnlySpan<char> text, System.IFormatProvider provider, out System.DateTime result) {
        return System.DateTime.TryParse(text.ToString(), provider, System.Globalization.DateTimeStyles.None, out result);
    }
    public static bool TryParseDate(System.ReadOnlySpan<char> text, out System.DateTime result) {
        return System.DateTime.TryParse(text, out result);
    }
    public static bool TryParseDate(System.ReadOnlySpan<char> text, System.IFormatProvider provider, System.Globalization.DateTimeStyles styles, out System.DateTime result) {
        return System.DateTime.TryParse(text, provider, styles, out result);
    }
    public static bool TryParseExactDate(System.ReadOnlySpan<char> text, string format, System.IFormatProvider provider, System.Globalization.DateTimeStyles styles, out System.DateTime result) {
        return System.DateTime.TryParseExact(text, System.MemoryExtensions.AsSpan(format), provider, styles, out result);
    }
    public static bool TryParseExactDate(System.ReadOnlySpan<char> text, System.ReadOnlySpan<char> format, System.IFormatProvider provider, System.Globalization.DateTimeStyles styles, out System.DateTime result) {
        return System.DateTime.TryParseExact(text, format, provider, styles, out result);
    }
}
