/*
 * Wrappers that parse 16-bit integers from strings, char spans and byte spans by turning each into
 * a string and calling short.TryParse. Byte input is decoded as UTF-8 first. Overloads without a
 * style use NumberStyles.Integer, which allows surrounding white space and a leading sign.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Text;

[ExcludeFromCodeCoverage]
[DebuggerNonUserCode]
internal static class Int16Parser
{
    public static bool TryParseInt16(string value, IFormatProvider provider, out short result)
    {
        // Values out of range, such as "40000" or "-32769", return false with result 0.
        return short.TryParse(value, NumberStyles.Integer, provider, out result);
    }

    public static bool TryParseInt16(ReadOnlySpan<byte> value, IFormatProvider provider, out short result)
    {
        // Invalid UTF-8 decodes to replacement characters, which make the parse fail rather than
        // throw.
        return short.TryParse(Encoding.UTF8.GetString(value.ToArray()), NumberStyles.Integer, provider, out result);
    }

    public static bool TryParseInt16(ReadOnlySpan<char> value, out short result)
    {
        // This overload parses with the current culture.
        return short.TryParse(value.ToString(), out result);
    }

    public static bool TryParseInt16(ReadOnlySpan<char> value, IFormatProvider provider, out short result)
    {
        return short.TryParse(value.ToString(), NumberStyles.Integer, provider, out result);
    }

    public static bool TryParseInt16(ReadOnlySpan<byte> value, NumberStyles style, IFormatProvider provider, out short result)
    {
        return short.TryParse(Encoding.UTF8.GetString(value.ToArray()), style, provider, out result);
    }

    public static bool TryParseInt16(ReadOnlySpan<byte> value, out short result)
    {
        // A null provider also means the current culture.
        return short.TryParse(Encoding.UTF8.GetString(value.ToArray()), NumberStyles.Integer, null, out result);
    }

    public static bool TryParseInt16(ReadOnlySpan<char> value, NumberStyles style, IFormatProvider provider, out short result)
    {
        return short.TryParse(value.ToString(), style, provider, out result);
    }
}
