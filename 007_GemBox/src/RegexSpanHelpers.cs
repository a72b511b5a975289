/*
 * Regex helpers that take spans. The IsMatch overloads copy the span to a string first. The
 * enumeration overloads pass the span and a Regex to CharUtilities.EnumerateMatches, getting the
 * Regex from RegexCache.GetOrAdd when given only a pattern, or a pattern with options and a
 * timeout.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Text.RegularExpressions;

[ExcludeFromCodeCoverage]
[DebuggerNonUserCode]
static class RegexSpanHelpers
{
	public static bool IsMatchSpan(ReadOnlySpan<char> input, string pattern, RegexOptions options, TimeSpan matchTimeout) => Regex.IsMatch(input.ToString(), pattern, options, matchTimeout);
	public static bool IsMatchSpan(ReadOnlySpan<char> input, string pattern, RegexOptions options) => Regex.IsMatch(input.ToString(), pattern, options);
	public static bool IsMatchSpan(ReadOnlySpan<char> input, string pattern) => Regex.IsMatch(input.ToString(), pattern);

	public static ValueMatchEnumerator EnumerateMatchesSpan(ReadOnlySpan<char> input, string pattern) => CharUtilities.EnumerateMatches(RegexCache.GetOrAdd(pattern), input);

	public static ValueMatchEnumerator EnumerateMatchesSpan(ReadOnlySpan<char> input, string pattern, RegexOptions options, TimeSpan matchTimeout) => CharUtilities.EnumerateMatches(RegexCache.GetOrAdd(pattern, options, matchTimeout), input);
	/// <summary>
	/// Unlike the other two enumeration overloads, this one builds a new Regex on every call
	/// instead of going through RegexCache.
	/// </summary>
	public static ValueMatchEnumerator EnumerateMatchesSpan(ReadOnlySpan<char> input, string pattern, RegexOptions options) => CharUtilities.EnumerateMatches(new Regex(pattern, options), input);
}
