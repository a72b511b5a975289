/*
 * Adapts span input to Regex APIs. The IsMatch overloads copy the span into a new string and call
 * the static Regex.IsMatch with the same arguments. The EnumerateMatches overloads pass the span
 * and a Regex instance to MatchEnumeration.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Text.RegularExpressions;

[ExcludeFromCodeCoverage, DebuggerNonUserCode]
internal static class RegexHelpers
{
	public static bool IsMatch(ReadOnlySpan<char> span, string pattern, RegexOptions options, TimeSpan matchTimeout) =>
		Regex.IsMatch(span.ToString(), pattern, options, matchTimeout);

	public static bool IsMatch(ReadOnlySpan<char> span, string pattern, RegexOptions options) =>
		Regex.IsMatch(span.ToString(), pattern, options);

	public static bool IsMatch(ReadOnlySpan<char> span, string pattern) =>
		Regex.IsMatch(span.ToString(), pattern);

	/// <summary>
	/// Obtains the Regex through RegexCache.GetOrAdd with only the pattern, so no options or
	/// timeout are specified.
	/// </summary>
	public static ValueMatchEnumerator EnumerateMatches(ReadOnlySpan<char> span, string pattern) =>
		MatchEnumeration.EnumerateMatches(RegexCache.GetOrAdd(pattern), span);

	public static ValueMatchEnumerator EnumerateMatches(ReadOnlySpan<char> span, string pattern, RegexOptions options, TimeSpan matchTimeout) =>
		MatchEnumeration.EnumerateMatches(RegexCache.GetOrAdd(pattern, options, matchTimeout), span);

	/// <summary>
	/// Unlike the other two EnumerateMatches overloads, this one constructs a new Regex on every
	/// call instead of going through RegexCache.
	/// </summary>
	public static ValueMatchEnumerator EnumerateMatches(ReadOnlySpan<char> span, string pattern, RegexOptions options) =>
		MatchEnumeration.EnumerateMatches(new Regex(pattern, options), span);
}
