/*
 * Matches values against a wildcard pattern. The pattern is escaped with Regex.Escape, its escaped
 * sequences are replaced through string-table labels, and the result is wrapped in further labels.
 * Matching ignores case and is culture-invariant, and HasWildcards detects '*' or '?'.
 */
using System.Text.RegularExpressions;

sealed class WildcardMatcher {
	Regex regex;

	public WildcardMatcher(string pattern) {
		string pattern0 = WildcardToRegex(pattern);
		regex = new Regex(StringTable.GetLabel(-535360041) + pattern0 + StringTable.GetLabel(-535711338), RegexOptions.CultureInvariant | RegexOptions.IgnoreCase);
	}

	public static string WildcardToRegex(string text) => Regex.Escape(text).Replace(StringTable.GetLabel(-535525654), StringTable.GetLabel(-535694273)).Replace(StringTable.GetLabel(-535525661), StringTable.GetLabel(-535607933)).Replace(StringTable.GetLabel(-535525860), StringTable.GetLabel(-535525654)).Replace(StringTable.GetLabel(-535525866), StringTable.GetLabel(-535525661)).Replace(StringTable.GetLabel(-535525873), StringTable.GetLabel(-535525832));

	/// <summary>
	/// Non-string values, null included, never match.
	/// </summary>
	public bool IsMatch(object value) => value is string text && IsMatch(text);

	public bool IsMatch(string value) => regex.IsMatch(value);

	public static bool HasWildcards(string text) => StringHelper.cuzv(text, '?') || StringHelper.cuzv(text, '*');
}
