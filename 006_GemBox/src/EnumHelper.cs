/*
 * Generic wrappers over System.Enum that take the enum type from TEnum instead of a Type argument.
 * The Parse methods throw on text that matches no member, and the TryParse methods return false
 * instead. The span overloads turn the span into a string before calling the string-based API.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;

[ExcludeFromCodeCoverage]
[DebuggerNonUserCode]
internal static class EnumHelper
{
    public static TEnum[] GetValues<TEnum>()
        where TEnum : struct, Enum
    {
        // Enum.GetValues returns an untyped Array; copying it into a TEnum[] gives the caller a
        // strongly typed array of its own.
        var array = Enum.GetValues(typeof(TEnum));
        var array2 = new TEnum[array.Length];
        Array.Copy(array, array2, array.Length);

        return array2;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static bool IsDefinedValue<TEnum>(TEnum value)
        where TEnum : struct, Enum
    {
        // Checks against declared members only, so a combination of flags that is not itself
        // declared returns false.
        return Enum.IsDefined(typeof(TEnum), value);
    }

    public static string[] GetNames<TEnum>()
        where TEnum : struct, Enum
    {
        return Enum.GetNames(typeof(TEnum));
    }

    public static bool TryParseEnum<TEnum>(ReadOnlySpan<char> text, out TEnum result)
        where TEnum : struct, Enum
    {
        return Enum.TryParse(text.ToString(), out result);
    }

    public static TEnum ParseEnum<TEnum>(string text)
        where TEnum : struct, Enum
    {
        return (TEnum)Enum.Parse(typeof(TEnum), text);
    }

    public static TEnum ParseEnumIgnoreCase<TEnum>(string text, bool ignoreCase)
        where TEnum : struct, Enum
    {
        // With ignoreCase false, this gives the same result as ParseEnum.
        return (TEnum)Enum.Parse(typeof(TEnum), text, ignoreCase);
    }

    public static TEnum ParseEnumSpan<TEnum>(ReadOnlySpan<char> text)
        where TEnum : struct, Enum
    {
        return (TEnum)Enum.Parse(typeof(TEnum), text.ToString());
    }

    public static TEnum ParseEnumSpanIgnoreCase<TEnum>(ReadOnlySpan<char> text, bool ignoreCase)
        where TEnum : struct, Enum
    {
        return (TEnum)Enum.Parse(typeof(TEnum), text.ToString(), ignoreCase);
    }

    public static bool TryParseEnumIgnoreCase<TEnum>(ReadOnlySpan<char> text, bool ignoreCase, out TEnum result)
        where TEnum : struct, Enum
    {
        return Enum.TryParse(text.ToString(), ignoreCase, out result);
    }
}
