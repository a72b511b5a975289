/*
 * Converts between text names and values of T by forwarding to the object
 * LookupTable3<T>.Instance() returns. The Try methods report failure through their return value,
 * the default-taking overloads receive a fallback, and the rest leave failure handling to the
 * table.
 */
#region Usings

using System.Diagnostics.CodeAnalysis;

#endregion

internal static class ValueConverter2
{
    public static bool TryParse<T>(string text, out T value)
    {
        return LookupTable3<T>.Instance().TryGetByName(text, out value);
    }

    public static T Parse<T>(string text, T defaultValue)
    {
        return LookupTable3<T>.Instance().GetValueOrDefault(text, defaultValue);
    }

    public static T Parse<T>(string text)
    {
        return LookupTable3<T>.Instance().ParseName(text);
    }

    public static bool TryFormat<T>(T value, out string text)
    {
        return LookupTable3<T>.Instance().TryGetName(value, out text);
    }

    public static string Format<T>(T value, string defaultText)
    {
        return LookupTable3<T>.Instance().GetNameOrDefault(value, defaultText);
    }

    public static string Format<T>(T value)
    {
        return LookupTable3<T>.Instance().FormatName(value);
    }
}
