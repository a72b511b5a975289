using System;

[System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
[System.Diagnostics.DebuggerNonUserCode]
internal static class SByteParser
{
    /// <summary>
    /// Every overload returns false instead of throwing when the text is not an integer or falls
    /// outside -128..127.
    /// </summary>
    public static bool TryParseSByte(string? s, System.IFormatProvider? provider, out sbyte result)
    {
        // Parse the string as integer, but ensure that value is within sbyte range.
        return sbyte.TryParse(s, System.Globalization.NumberStyles.Integer, provider, out result);
    }

    public static bool TryParseSByte(ReadOnlySpan<byte> utf8Text, System.IFormatProvider? provider, out sbyte result)
    {
        // Parse the string as integer, but ensure that value is within sbyte range.
        return sbyte.TryParse(System.Text.Encoding.UTF8.GetString(utf8Text.ToArray()),
            System.Globalization.NumberStyles.Integer, provider, out result);
    }

    /// <summary>
    /// Uses the current culture and default integer style.
    /// </summary>
    public static bool TryParseSByte(ReadOnlySpan<char> s, out sbyte result)
    {
        // Parse the span as integer and ensure it is within sbyte range.
        return sbyte.TryParse(s, out result);
    }

    public static bool TryParseSByte(ReadOnlySpan<char> s, System.IFormatProvider? provider, out sbyte result)
    {
        // Parse the string as integer, but ensure that value is within sbyte range.
        return sbyte.TryParse(s.ToString(), System.Globalization.NumberStyles.Integer, provider, out result);
    }

    public static bool TryParseSByte(ReadOnlySpan<byte> utf8Text, System.Globalization.NumberStyles style,
        System.IFormatProvider? provider, out sbyte result)
    {
        // Parse the string as integer, but ensure that value is within sbyte range.
        return sbyte.TryParse(System.Text.Encoding.UTF8.GetString(utf8Text.ToArray()), style, provider, out result);
    }

    public static bool TryParseSByte(ReadOnlySpan<byte> utf8Text, out sbyte result)
    {
        // Parse the string as integer, but ensure that value is within sbyte range.
        return sbyte.TryParse(System.Text.Encoding.UTF8.GetString(utf8Text.ToArray()),
            System.Globalization.NumberStyles.Integer, default, out result);
    }

    public static bool TryParseSByte(ReadOnlySpan<char> s, System.Globalization.NumberStyles style,
        System.IFormatProvider? provider, out sbyte result)
    {
        // Parse the span as integer, but ensure that value is within sbyte range.
        return sbyte.TryParse(s, style, provider, out result);
    }
}
