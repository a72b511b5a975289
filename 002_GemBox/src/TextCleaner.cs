/*
 * Runs two regular-expression replacements in turn, with patterns and replacement text taken from
 * resources. Both steps use the same replacement string.
 */
using System;

internal static class TextCleaner
{
    public static string CleanText(string text)
    {
        text = System.Text.RegularExpressions.Regex.Replace(text, ResourceStrings.ResolveString(1898306505), ResourceStrings.ResolveString(1898306535));
        return System.Text.RegularExpressions.Regex.Replace(text, ResourceStrings.ResolveString(1898305553), ResourceStrings.ResolveString(1898306535));
    }
}
