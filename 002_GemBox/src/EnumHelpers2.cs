/*
 * Generic pass-throughs to System.Enum for listing, checking and parsing values of any enum type.
 * Each method calls the matching Enum API directly, so its results and exceptions are exactly
 * those of that API.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;

[ExcludeFromCodeCoverage]
[DebuggerNonUserCode]
internal static class EnumHelpers2
{
    public static TEnum[] GetValues<TEnum>() where TEnum : struct, Enum
    {
        return Enum.GetValues<TEnum>();
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static bool IsValid<TEnum>(TEnum value) where TEnum : struct, Enum
    {
        // Enum.IsDefined matches declared values only, so a combination of flags that is not
        // itself declared returns false.
        return Enum.IsDefined(value);
    }

    public static string[] GetNames<TEnum>() where TEnum : struct, Enum
    {
        return Enum.GetNames<TEnum>();
    }

    public static TEnum ParseEnum<TEnum>(string value) where TEnum : struct, Enum
    {
        // Throws ArgumentException when the text is neither a declared name nor a number; a
        // numeric string parses even when no member has that value.
        return Enum.Parse<TEnum>(value);
    }

    public static TEnum ParseEnum<TEnum>(string value, bool ignoreCase) where TEnum : struct, Enum
    {
        return Enum.Parse<TEnum>(value, ignoreCase);
    }

    public static TEnum ParseEnum<TEnum>(ReadOnlySpan<char> value) where TEnum : struct, Enum
    {
        return Enum.Parse<TEnum>(value);
    }

    public static TEnum ParseEnum<TEnum>(ReadOnlySpan<char> value, bool ignoreCase) where TEnum : struct, Enum
    {
        return Enum.Parse<TEnum>(value, ignoreCase);
    }

    public static bool TryParseEnum<TEnum>(ReadOnlySpan<char> value, out TEnum result) where TEnum : struct, Enum
    {
        return Enum.TryParse(value, out result);
    }

    public static bool TryParseEnum<TEnum>(ReadOnlySpan<char> value, bool ignoreCase, out TEnum result) where TEnum : struct, Enum
    {
        return Enum.TryParse(value, ignoreCase, out result);
    }
}
