/*
 * Applies two regular-expression replacements in turn, both of which write the same replacement
 * string.
 */
using System.Text.RegularExpressions;

internal static class TextNormalizer
{
	public static string Normalize(string text)
	{
		text = Regex.Replace(text, StringPool.GetString(-1530280069), StringPool.GetString(-1530280047));
		return Regex.Replace(text, StringPool.GetString(-1530280029), StringPool.GetString(-1530280047));
	}
}
