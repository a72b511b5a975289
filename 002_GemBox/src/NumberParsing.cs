/*
 * Thin wrappers over int.TryParse that accept strings, char spans or UTF-8 byte spans. Byte input
 * is first decoded into a string with Encoding.UTF8, so invalid bytes become replacement
 * characters and the parse returns false.
 */
using System;

[System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
[System.Diagnostics.DebuggerNonUserCode]
internal static class NumberParsing
{
    public static bool TryParseInteger(string text, IFormatProvider provider, out int result) {
        return int.TryParse(text, global::System.Globalization.NumberStyles.Integer, provider, out result);
    }

    public static bool TryParseInteger(ReadOnlySpan<byte> bytes, IFormatProvider provider, out int result) {
        return int.TryParse(global::System.Text.Encoding.UTF8.GetString(bytes.ToArray()), global::System.Globalization.NumberStyles.Integer, provider, out result);
    }

    /// <summary>
    /// The span overload without a provider parses with NumberStyles.Integer and the current
    /// culture.
    /// </summary>
    public static bool TryParseInteger(ReadOnlySpan<char> text, out int result) {
        return int.TryParse(text, out result);
    }

    /// <summary>
    /// Converts the span to a string first, which allocates, unlike the styles overload below.
    /// </summary>
    public static bool TryParseInteger(ReadOnlySpan<char> text, IFormatProvider provider, out int result) {
        return int.TryParse(text.ToString(), global::System.Globalization.NumberStyles.Integer, provider, out result);
    }

    public static bool TryParseInteger(ReadOnlySpan<byte> bytes, global::System.Globalization.NumberStyles styles, IFormatProvider provider, out int result) {
        return int.TryParse(global::System.Text.Encoding.UTF8.GetString(bytes.ToArray()), styles, provider, out result);
    }

    /// <summary>
    /// A null provider makes int.TryParse use the current culture; for example, the bytes of " 42"
    /// decode to " 42" and parse as 42, because Integer allows surrounding white space.
    /// </summary>
    public static bool TryParseInteger(ReadOnlySpan<byte> bytes, out int result) {
        return int.TryParse(global::System.Text.Encoding.UTF8.GetString(bytes.ToArray()), global::System.Globalization.NumberStyles.Integer, null, out result);
    }

    public static bool TryParseInteger(ReadOnlySpan<char> text, global::System.Globalization.NumberStyles styles, IFormatProvider provider, out int result) {
        return int.TryParse(text, styles, provider, out result);
    }
}
