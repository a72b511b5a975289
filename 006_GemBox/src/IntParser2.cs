/*
 * Every overload forwards to int.TryParse on a string: byte spans are decoded as UTF-8 through a
 * new array and string, and char spans are turned into a string. Without explicit styles,
 * NumberStyles.Integer applies, which allows surrounding whitespace and a leading sign; a null
 * provider means the current culture. On bad or overflowing input the result is false and value is
 * 0. So the UTF-8 bytes of " -42 " give true and -42, while "2147483648" gives false.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Text;

[ExcludeFromCodeCoverage]
[DebuggerNonUserCode]
internal static class IntParser2
{
    public static bool TryParseInt(string text, IFormatProvider provider, out int value)
    {
        return int.TryParse(text, NumberStyles.Integer, provider, out value);
    }

    public static bool TryParseInt(ReadOnlySpan<byte> span, IFormatProvider provider, out int value)
    {
        return int.TryParse(Encoding.UTF8.GetString(span.ToArray()), NumberStyles.Integer, provider, out value);
    }

    public static bool TryParseInt(ReadOnlySpan<char> span, out int value)
    {
        return int.TryParse(span.ToString(), out value);
    }

    public static bool TryParseInt(ReadOnlySpan<char> span, IFormatProvider provider, out int value)
    {
        return int.TryParse(span.ToString(), NumberStyles.Integer, provider, out value);
    }

    public static bool TryParseInt(ReadOnlySpan<byte> span, NumberStyles styles, IFormatProvider provider, out int value)
    {
        return int.TryParse(Encoding.UTF8.GetString(span.ToArray()), styles, provider, out value);
    }

    public static bool TryParseInt(ReadOnlySpan<byte> span, out int value)
    {
        return int.TryParse(Encoding.UTF8.GetString(span.ToArray()), NumberStyles.Integer, null, out value);
    }

    public static bool TryParseInt(ReadOnlySpan<char> span, NumberStyles styles, IFormatProvider provider, out int value)
    {
        return int.TryParse(span.ToString(), styles, provider, out value);
    }
}
