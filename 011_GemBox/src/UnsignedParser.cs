/*
 * Overloads of TryParseUInt64 that all forward to ulong.TryParse, returning false instead of
 * throwing on bad text. UTF-8 byte spans are first decoded into a string. Overloads without a
 * style use NumberStyles.Integer, which allows surrounding white space and a leading sign.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Text;
[ExcludeFromCodeCoverage]
[System.Diagnostics.DebuggerNonUserCode]
internal static class UnsignedParser
{
    public static bool TryParseUInt64(string s, IFormatProvider provider, out ulong result)
    {
        return ulong.TryParse(s, NumberStyles.Integer, provider, out result);
    }
    /// <summary>
    /// The bytes are copied to an array and decoded as UTF-8. Invalid sequences become replacement
    /// characters, which then fail the parse.
    /// </summary>
    public static bool TryParseUInt64(ReadOnlySpan<byte> utf8Text, IFormatProvider provider, out ulong result)
    {
        return ulong.TryParse(Encoding.UTF8.GetString(utf8Text.ToArray()), NumberStyles.Integer, provider, out result);
    }
    /// <summary>
    /// Uses the runtime's defaults: integer style and the current culture.
    /// </summary>
    public static bool TryParseUInt64(ReadOnlySpan<char> s, out ulong result)
    {
        return ulong.TryParse(s, out result);
    }
    public static bool TryParseUInt64(ReadOnlySpan<char> s, IFormatProvider provider, out ulong result)
    {
        return ulong.TryParse(s.ToString(), NumberStyles.Integer, provider, out result);
    }
    public static bool TryParseUInt64(ReadOnlySpan<byte> utf8Text, NumberStyles style, IFormatProvider? provider, out ulong result)
    {
        return ulong.TryParse(Encoding.UTF8.GetString(utf8Text.ToArray()), style, provider, out result);
    }
    /// <summary>
    /// A null provider makes ulong.TryParse use the current culture.
    /// </summary>
    public static bool TryParseUInt64(ReadOnlySpan<byte> utf8Text, out ulong result)
    {
        return ulong.TryParse(Encoding.UTF8.GetString(utf8Text.ToArray()), NumberStyles.Integer, null, out result);
    }
    public static bool TryParseUInt64(ReadOnlySpan<char> s, NumberStyles style, IFormatProvider? provider, out ulong result)
    {
        return ulong.TryParse(s, style, provider, out result);
    }
}
