/// <summary>
/// Span-based Regex helpers: the IsMatch overloads copy the span into a new string and call the
/// static Regex.IsMatch, while the EnumerateMatches overloads obtain a Regex and pass it with the
/// span to StringExtensions.cvkr.
/// </summary>
[System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
[System.Diagnostics.DebuggerNonUserCode]
internal static class RegexHelpers
{
	public static bool IsMatch(System.ReadOnlySpan<char> input, string pattern, System.Text.RegularExpressions.RegexOptions options, System.TimeSpan matchTimeout)
	{
		return System.Text.RegularExpressions.Regex.IsMatch(input.ToString(), pattern, options, matchTimeout);
	}

	public static bool IsMatch(System.ReadOnlySpan<char> input, string pattern, System.Text.RegularExpressions.RegexOptions options)
	{
		return System.Text.RegularExpressions.Regex.IsMatch(input.ToString(), pattern, options);
	}

	public static bool IsMatch(System.ReadOnlySpan<char> input, string pattern)
	{
		return System.Text.RegularExpressions.Regex.IsMatch(input.ToString(), pattern);
	}

	public static System.Text.RegularExpressions.ValueMatchEnumerator EnumerateMatches(System.ReadOnlySpan<char> input, string pattern)
	{
		// The pattern-only and the options-with-timeout overloads reuse instances from
		// RegexCache.GetOrAdd.
		return StringExtensions.cvkr(System.Text.RegularExpressions.RegexCache.GetOrAdd(pattern), input);
	}

	public static System.Text.RegularExpressions.ValueMatchEnumerator EnumerateMatches(System.ReadOnlySpan<char> input, string pattern, System.Text.RegularExpressions.RegexOptions options, System.TimeSpan matchTimeout)
	{
		return StringExtensions.cvkr(System.Text.RegularExpressions.RegexCache.GetOrAdd(pattern, options, matchTimeout), input);
	}

	public static System.Text.RegularExpressions.ValueMatchEnumerator EnumerateMatches(System.ReadOnlySpan<char> input, string pattern, System.Text.RegularExpressions.RegexOptions options)
	{
		// This overload constructs and parses a new Regex on every call instead of using the
		// cache.
		return StringExtensions.cvkr(new System.Text.RegularExpressions.Regex(pattern, options), input);
	}
}
