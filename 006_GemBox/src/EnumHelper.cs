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
        // Copies the untyped array into a typed one so callers get TEnum[] without casts.
        var array = Enum.GetValues(typeof(TEnum));
        var array2 = new TEnum[array.Length];
        Array.Copy(array, array2, array.Length);

        return array2;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static bool IsDefinedValue<TEnum>(TEnum a)
        where TEnum : struct, Enum
    {
        return Enum.IsDefined(typeof(TEnum), a);
    }

    public static string[] GetNames<TEnum>()
        where TEnum : struct, Enum
    {
        return Enum.GetNames(typeof(TEnum));
    }

    /// <summary>
    /// The span is turned into a string because the target framework has no span overloads for enum
    /// parsing.
    /// </summary>
    public static bool TryParseEnum<TEnum>(ReadOnlySpan<char> a, out TEnum b)
        where TEnum : struct, Enum
    {
        return Enum.TryParse(a.ToString(), out b);
    }

    public static TEnum ParseEnum<TEnum>(string a)
        where TEnum : struct, Enum
    {
        return (TEnum)Enum.Parse(typeof(TEnum), a);
    }

    /// <summary>
    /// The flag is passed straight to Enum.Parse as its ignore-case argument.
    /// </summary>
    public static TEnum ParseEnumIgnoreCase<TEnum>(string a, bool b)
        where TEnum : struct, Enum
    {
        return (TEnum)Enum.Parse(typeof(TEnum), a, b);
    }

    public static TEnum ParseEnumSpan<TEnum>(ReadOnlySpan<char> a)
        where TEnum : struct, Enum
    {
        return (TEnum)Enum.Parse(typeof(TEnum), a.ToString());
    }

    public static TEnum ParseEnumSpanIgnoreCase<TEnum>(ReadOnlySpan<char> a, bool b)
        where TEnum : struct, Enum
    {
        return (TEnum)Enum.Parse(typeof(TEnum), a.ToString(), b);
    }

    public static bool TryParseEnumIgnoreCase<TEnum>(ReadOnlySpan<char> a, bool b, out TEnum c)
        where TEnum : struct, Enum
    {
        return Enum.TryParse(a.ToString(), b, out c);
    }
}
