#pragma warning disable

using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Text;

[ExcludeFromCodeCoverage]
[DebuggerNonUserCode]
internal static class UShortParser
{
    public static bool TryParse(string s, IFormatProvider provider, out ushort result)
        => ushort.TryParse(s, NumberStyles.Integer, provider, out result);

    /// <summary>
    /// The UTF-8 overloads copy the bytes to an array and decode them into a string before parsing.
    /// </summary>
    public static bool TryParse(ReadOnlySpan<byte> utf8Text, IFormatProvider provider, out ushort result)
        => ushort.TryParse(Encoding.UTF8.GetString(utf8Text.ToArray()), NumberStyles.Integer, provider, out result);

    /// <summary>
    /// Uses the framework's default style and the current culture.
    /// </summary>
    public static bool TryParse(ReadOnlySpan<char> s, out ushort result)
        => ushort.TryParse(s, out result);

    public static bool TryParse(ReadOnlySpan<char> s, IFormatProvider provider, out ushort result)
        => ushort.TryParse(s.ToString(), NumberStyles.Integer, provider, out result);

    public static bool TryParse(ReadOnlySpan<byte> utf8Text, NumberStyles style, IFormatProvider provider, out ushort result)
        => ushort.TryParse(Encoding.UTF8.GetString(utf8Text.ToArray()), style, provider, out result);

    /// <summary>
    /// A null provider makes ushort.TryParse fall back to the current culture.
    /// </summary>
    public static bool TryParse(ReadOnlySpan<byte> utf8Text, out ushort result)
        => ushort.TryParse(Encoding.UTF8.GetString(utf8Text.ToArray()), NumberStyles.Integer, null, out result);

    public static bool TryParse(ReadOnlySpan<char> s, NumberStyles style, IFormatProvider provider, out ushort result)
        => ushort.TryParse(s, style, provider, out result);
}
