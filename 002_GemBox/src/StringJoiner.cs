/*
 * Thin wrappers over `string.Join` with a char separator; the range overload joins `count` items
 * starting at `startIndex`, and the generic one accepts any enumerable.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;

[ExcludeFromCodeCoverage]
[DebuggerNonUserCode]
internal static class StringJoiner
{
    public static string Join(char separator, string[] values)
    {
        return string.Join(separator, values);
    }

    public static string Join(char separator, object[] values)
    {
        return string.Join(separator, values);
    }

    public static string Join(char separator, string[] values, int startIndex, int count)
    {
        return string.Join(separator, values, startIndex, count);
    }

    public static string Join<T>(char separator, IEnumerable<T> values)
    {
        return string.Join<T>(separator, values);
    }
}
