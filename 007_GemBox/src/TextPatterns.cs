/*
 * Runs one compiled, culture-invariant regular expression, loaded from a pooled string, over text.
 * ReverseMatches writes every match back to front, and StartsWithMatch tests only the first
 * non-blank character.
 */
using System;
using System.Text.RegularExpressions;

internal static class TextPatterns
{
    [Serializable]
    private sealed class MatchReverser
    {
        public static readonly MatchReverser Instance = new MatchReverser();

        public static MatchEvaluator CachedEvaluator;

        public MatchReverser()
        {
        }

        internal string ReverseMatch(Match match)
        {
            char[] chars = match.Value.ToCharArray();
            Array.Reverse(chars);
            return new string(chars);
        }

    }

    private static readonly Regex pattern = new Regex(StringPool.GetString(-1530347191), RegexOptions.Compiled | RegexOptions.CultureInvariant);

    public static string ReverseMatches(string text)
    {
        // The evaluator is created on first use and reused on later calls.
        return TextPatterns.pattern.Replace(text, TextPatterns.MatchReverser.CachedEvaluator ?? (TextPatterns.MatchReverser.CachedEvaluator = new MatchEvaluator(TextPatterns.MatchReverser.Instance.ReverseMatch)));
    }

    public static bool StartsWithMatch(string text)
    {
        int index = 0;
        while (index < text.Length && char.IsWhiteSpace(text[index]))
        {
            index++;
        }
        if (index == text.Length)
        {
            return false;
        }
        // Only a one-character substring is tested; for example, "  ab" checks "a". Empty or
        // all-whitespace text has already returned false before this point.
        return TextPatterns.pattern.IsMatch(text.Substring(index, 1));
    }

}
