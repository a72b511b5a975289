/*
 * Matches strings against a spreadsheet wildcard pattern, over the whole string and ignoring case.
 */
using System;
using System.Text.RegularExpressions;

namespace GemBox.Spreadsheet.CalculationEngine
{
	internal class WildcardStringMatcher
	{
		private Regex wildcardRegex;

		public WildcardStringMatcher(string wildcardString)
		{
			string pattern = Regex.Escape(wildcardString);
			pattern = pattern.Replace("\\*", ".*").Replace("\\?", ".");
			// After escaping, a tilde turns the next * or ? back into a literal, so "a~*b" matches
			// only "a*b". A double tilde "~~" stands for one literal tilde.
			pattern = pattern.Replace("~.*", "\\*").Replace("~.", "\\?").Replace("~~", "~");
			wildcardRegex = new Regex("^" + pattern + "$", RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);
		}

		public bool IsMatch(object obj)
		{
			// Non-string values never match.
			return (obj as string) is string StringValue && IsMatch(StringValue);
		}

		public bool IsMatch(string otherString)
		{
			return wildcardRegex.IsMatch(otherString);
		}

		public static bool IsWildcardString(string str)
		{
			return str.Contains("?") || str.Contains("*");
		}
	}
}
