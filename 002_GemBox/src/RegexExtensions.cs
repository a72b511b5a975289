/*
 * Span-taking Regex helpers: IsMatch copies the span into a string and calls the static
 * Regex.IsMatch, while EnumerateMatches hands ValueMatches.ahhk a Regex taken from RegexCache or
 * built anew.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Text.RegularExpressions;

[ExcludeFromCodeCoverage]
[DebuggerNonUserCode]
internal static class RegexExtensions
{
    public static bool IsMatch(ReadOnlySpan<char> input, string pattern, RegexOptions options, TimeSpan matchTimeout)
    {
        // Each call allocates a string copy of the span.
        return Regex.IsMatch(input.ToString(), pattern, options, matchTimeout);
    }

    public static bool IsMatch(ReadOnlySpan<char> input, string pattern, RegexOptions options)
    {
        return Regex.IsMatch(input.ToString(), pattern, options);
    }

    public static bool IsMatch(ReadOnlySpan<char> input, string pattern)
    {
        return Regex.IsMatch(input.ToString(), pattern);
    }

    public static ValueMatchEnumerator EnumerateMatches(ReadOnlySpan<char> input, string pattern)
    {
        return ValueMatches.ahhk(RegexCache.GetOrAdd(pattern), input);
    }

    public static ValueMatchEnumerator EnumerateMatches(ReadOnlySpan<char> input, string pattern, RegexOptions options, TimeSpan matchTimeout)
    {
        return ValueMatches.ahhk(RegexCache.GetOrAdd(pattern, options, matchTimeout), input);
    }

    public static ValueMatchEnumerator EnumerateMatches(ReadOnlySpan<char> input, string pattern, RegexOptions options)
    {
        // Builds a new Regex on every call instead of going through RegexCache.
        return ValueMatches.ahhk(new Regex(pattern, options), input);
    }
}
