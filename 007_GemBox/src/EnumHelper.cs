/*
 * Generic wrappers over System.Enum for defined-value checks, value lists, names and parsing. The
 * span overloads convert to a string first. The Parse methods throw ArgumentException for names
 * they cannot match, while the TryParse methods return false instead.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;

[ExcludeFromCodeCoverage, DebuggerNonUserCode]
static class EnumHelper
{
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static bool IsValidValue<TEnum>(TEnum value) where TEnum : struct, Enum
    {
        return Enum.IsDefined(typeof(TEnum), value);
    }

    public static TEnum[] GetAllValues<TEnum>() where TEnum : struct, Enum
    {
        // Enum.GetValues returns a non-generic Array, so copying it into a TEnum[] gives a typed
        // result in the same order.
        var values = Enum.GetValues(typeof(TEnum));
        var copy = new TEnum[values.Length];
        Array.Copy(values, copy, values.Length);
        return copy;
    }

    public static string[] GetEnumNames<TEnum>() where TEnum : struct, Enum
    {
        return Enum.GetNames(typeof(TEnum));
    }

    public static TEnum ParseEnum<TEnum>(string value) where TEnum : struct, Enum
    {
        // Numeric strings such as "5" parse successfully even when no member has that value.
        return (TEnum)Enum.Parse(typeof(TEnum), value);
    }

    public static TEnum ParseEnum<TEnum>(string value, bool ignoreCase) where TEnum : struct, Enum
    {
        return (TEnum)Enum.Parse(typeof(TEnum), value, ignoreCase);
    }

    public static TEnum ParseEnum<TEnum>(ReadOnlySpan<char> value) where TEnum : struct, Enum
    {
        return (TEnum)Enum.Parse(typeof(TEnum), value.ToString());
    }

    public static TEnum ParseEnum<TEnum>(ReadOnlySpan<char> value, bool ignoreCase) where TEnum : struct, Enum
    {
        return (TEnum)Enum.Parse(typeof(TEnum), value.ToString(), ignoreCase);
    }

    /// <summary>
    /// Matching is case-sensitive, and on failure result is default(TEnum).
    /// </summary>
    public static bool TryParseEnum<TEnum>(ReadOnlySpan<char> value, out TEnum result) where TEnum : struct, Enum
    {
        return Enum.TryParse(value.ToString(), out result);
    }

    public static bool TryParseEnum<TEnum>(ReadOnlySpan<char> value, bool ignoreCase, out TEnum result) where TEnum : struct, Enum
    {
        return Enum.TryParse(value.ToString(), ignoreCase, out result);
    }
}
