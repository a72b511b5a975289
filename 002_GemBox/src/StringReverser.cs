/*
 * Reverses the characters of every match of a pattern inside a string, leaving the rest in place,
 * and tests whether the first non-whitespace character matches that pattern.
 */
using System;
using System.Text.RegularExpressions;

static class StringReverser
{
    private static readonly Regex RegexReverse = new Regex(ResourceStrings.ResolveString(1898114043), RegexOptions.Compiled | RegexOptions.CultureInvariant);

    public static string ReverseMatches(string text)
    {
        return RegexReverse.Replace(text, match =>
        {
            char[] charArray = match.Value.ToCharArray();
            Array.Reverse(charArray);
            return new string(charArray);
        });
    }

    public static bool StartsWithPatternChar(string text)
    {
        int index = 0;
        for (; index < text.Length && char.IsWhiteSpace(text[index]); index++)
            ;

        if (index == text.Length)
            return false;

        // Only one character is tested; empty or all-whitespace text gives false.
        return RegexReverse.IsMatch(text.Substring(index, 1));
    }
}
