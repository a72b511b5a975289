/*
 * Parsing helpers that copy span input into strings and pass it to Guid.TryParse or
 * Guid.TryParseExact. The provider arguments are accepted but not passed on.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;

[ExcludeFromCodeCoverage]
[DebuggerNonUserCode]
internal static class GuidParser
{
    public static bool TryParseGuid(string input, IFormatProvider provider, out Guid result)
    {
        return Guid.TryParse(input, out result);
    }

    public static bool TryParseGuidExact(ReadOnlySpan<char> input, ReadOnlySpan<char> format, out Guid result)
    {
        // Format is a Guid specifier such as "D" or "N". Input that does not match it returns
        // false with Guid.Empty.
        return Guid.TryParseExact(input.ToString(), format.ToString(), out result);
    }

    public static bool TryParseGuid(ReadOnlySpan<char> input, IFormatProvider provider, out Guid result)
    {
        return Guid.TryParse(input.ToString(), out result);
    }

    public static bool TryParseGuid(ReadOnlySpan<char> input, out Guid result)
    {
        return Guid.TryParse(input.ToString(), out result);
    }
}
