/*
 * Finds a character with a string comparison by searching for it as a one-character string, so the
 * culture and case rules of comparisonType apply; returns -1 when it is absent.
 */
using System;
using System.Runtime.CompilerServices;

internal static class StringExtensions
{
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static int IndexOfChar(this string text, char value, StringComparison comparisonType)
    {
        return text.IndexOf(value.ToString(), comparisonType);
    }
}
