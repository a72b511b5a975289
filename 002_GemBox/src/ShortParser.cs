/*
 * Overloads that parse 16-bit integers from strings, char spans or UTF-8 bytes, all through
 * short.TryParse. Byte input is first decoded to a string with UTF-8. The char-span overload that
 * takes a provider but no style turns its span into a string first. Where no style is passed,
 * integer style is used.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Text;

[ExcludeFromCodeCoverage]
[DebuggerNonUserCode]
internal static class ShortParser
{
    public static bool TryParseShort(string value, IFormatProvider provider, out short result)
    {
        return short.TryParse(value, NumberStyles.Integer, provider, out result);
    }

    public static bool TryParseShort(ReadOnlySpan<byte> utf8Value, IFormatProvider provider, out short result)
    {
        // Each call copies the bytes into an array and builds a string. Invalid UTF-8 turns into
        // replacement characters, which then fail to parse.
        return short.TryParse(Encoding.UTF8.GetString(utf8Value.ToArray()), NumberStyles.Integer, provider, out result);
    }

    public static bool TryParseShort(ReadOnlySpan<char> value, out short result)
    {
        // No provider is passed here, so the current culture applies. Out-of-range text such as
        // "40000" returns false with result 0.
        return short.TryParse(value, out result);
    }

    public static bool TryParseShort(ReadOnlySpan<char> value, IFormatProvider provider, out short result)
    {
        return short.TryParse(value.ToString(), NumberStyles.Integer, provider, out result);
    }

    public static bool TryParseShort(ReadOnlySpan<byte> utf8Value, NumberStyles style, IFormatProvider provider, out short result)
    {
        return short.TryParse(Encoding.UTF8.GetString(utf8Value.ToArray()), style, provider, out result);
    }

    public static bool TryParseShort(ReadOnlySpan<byte> utf8Value, out short result)
    {
        // A null provider also means the current culture is used.
        return short.TryParse(Encoding.UTF8.GetString(utf8Value.ToArray()), NumberStyles.Integer, null, out result);
    }

    public static bool TryParseShort(ReadOnlySpan<char> value, NumberStyles style, IFormatProvider provider, out short result)
    {
        return short.TryParse(value, style, provider, out result);
    }
}
