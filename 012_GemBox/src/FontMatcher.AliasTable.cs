/*
 * Finds and removes one alias from a string. The constructor expands a dictionary of alias keys
 * into a case-insensitive lookup and compiles one right-to-left regex that matches any of those
 * keys between configurable boundary groups. ReplaceFirst runs that regex once, and the nested
 * ReplaceContext evaluator resolves the matched text to a value, asks an optional filter, and
 * chooses what replaces the match. Lookup, NormalizeSpaces, CommonValue and SuppressSeparator are
 * set in the constructor and read by the evaluator.
 */
using System;
using System.Collections.Generic;

internal sealed partial class FontMatcher
{
	private sealed partial class AliasTable<TSet> : ReplacerBase where TSet : struct, IEquatable<TSet>
	{
		public AliasTable(IDictionary<string, TSet> options, string suffixText = null, bool? suppressWrapCheck = false, bool? suppressForWholeTheStringCheck = null)
		{
			// Computed from the unexpanded option values; when it is non-null, the evaluator never
			// consults Lookup.
			CommonValue = GetCommonValue(options.Values);
			// NormalizeSpaces comes out true when suffixText is given or any key contains a space,
			// and then matched text goes through WordPattern before lookup.
			Lookup = BuildLookup(options, suffixText, out NormalizeSpaces);
			// With the default false for suppressWrapCheck this is false; only an explicit null
			// falls back to the second flag, which itself defaults to false.
			SuppressSeparator = suppressWrapCheck ?? suppressForWholeTheStringCheck.GetValueOrDefault();
			// Generate a pattern that will match anything in the dictionary.
			string charBeforeKey;
			// Each boundary flag has three states (false, null, true), and each state selects
			// different resource fragments for the group before the keys; the group after the keys
			// is built the same way from the second flag.
			if (!suppressWrapCheck.GetValueOrDefault())
				charBeforeKey = suppressWrapCheck == false
					? StringResources.GetString(1104280708)
					: string.Concat(StringResources.GetString(1104280758), StringResources.GetString(1104280760), StringResources.GetString(1104337221));
			else
				charBeforeKey = StringResources.GetString(1104280747);

			string charBeforeKeyGroup = string.Concat(StringResources.GetString(1104285370), charBeforeKey, StringResources.GetString(1104334907));

			string charAfterKey;
			if (!suppressForWholeTheStringCheck.GetValueOrDefault())
				charAfterKey = suppressForWholeTheStringCheck == false
					? StringResources.GetString(1104280708)
					: string.Concat(StringResources.GetString(1104280786), StringResources.GetString(1104280760), StringResources.GetString(1104337221));
			else
				charAfterKey = StringResources.GetString(1104280772);

			string charAfterKeyGroup = string.Concat(StringResources.GetString(1104285370), charAfterKey, StringResources.GetString(1104334907));

			var keyExpressions = new string[Lookup.Count];
			int index = 0;
			// Keys come from the expanded Lookup, so suffixed and space-free variants are matched
			// too, and the alternatives follow dictionary enumeration order.
			foreach (string key in Lookup.Keys)
				keyExpressions[index++] = string.Concat(StringResources.GetString(1104285370), key.Replace(StringResources.GetString(1104334584), StringResources.GetString(1104280708)), StringResources.GetString(1104334907));

			string subAfterKey = string.Concat(StringResources.GetString(1104280783), string.Join(StringResources.GetString(1104349666), keyExpressions), StringResources.GetString(1104334907));

			string pattern = charBeforeKeyGroup
				+ subAfterKey
				+ charAfterKeyGroup;

			// RightToLeft makes the single replacement in ReplaceFirst hit the rightmost match;
			// ExplicitCapture keeps only named groups, which EvaluateMatch reads by name.
			Pattern = new System.Text.RegularExpressions.Regex(
				pattern,
				System.Text.RegularExpressions.RegexOptions.IgnoreCase
				| System.Text.RegularExpressions.RegexOptions.ExplicitCapture
				| System.Text.RegularExpressions.RegexOptions.RightToLeft
				| System.Text.RegularExpressions.RegexOptions.CultureInvariant
			);
		}

		public KeyValuePair<string, TSet> ReplaceFirst(ref string text, AliasFilter check)
		{
			var match = new ReplaceContext();
			match.Table = this;
			match.Filter = check;
			match.Result = default(KeyValuePair<string, TSet>);
			// Saved before replacing so the evaluator can tell whether a match ends at the end of
			// the original text.
			match.TextLength = text.Length;

			// Count 1 limits this to one match; if nothing matches, text is unchanged and Result
			// stays default.
			text = Pattern.Replace(text, match.EvaluateMatch, 1);

			return match.Result;
		}

		/// <summary>
		/// Returns the shared value when every value is equal, or null when any differs or the
		/// sequence is empty; for example X, X gives X, while X, Y gives null.
		/// </summary>
		private static TSet? GetCommonValue(IEnumerable<TSet> values)
		{
			TSet? valuesStartValue = null;

			foreach (var option in values)
			{
				if (!valuesStartValue.HasValue)
					valuesStartValue = option;
				else if (option.Equals(valuesStartValue.Value) != true)
				{
					valuesStartValue = null;
					break;
				}
			}

			return valuesStartValue;
		}

		private static Dictionary<string, TSet> BuildLookup(IEnumerable<KeyValuePair<string, TSet>> options, string suffixText, out bool isSuffixCaseSensitive)
		{
			isSuffixCaseSensitive = suffixText != null;
			var result = new Dictionary<string, TSet>(System.StringComparer.InvariantCultureIgnoreCase);

			foreach (var option in options)
			{
				// If a space exists in the key, then also add a key without it.

				var doesKeyContainSpaces = (option.Key.IndexOf(' ') >= 0);
				if (doesKeyContainSpaces)
				{
					isSuffixCaseSensitive = true;
					// Only the first space is removed, so "a b c" also yields "ab c".
					var keyWithoutSpaces = option.Key.Remove(option.Key.IndexOf(' '), 1);
					// Add throws if the key already exists under the case-insensitive comparer,
					// e.g. two options differing only in case, or a spaced key whose space-free
					// form is also an option.
					result.Add(keyWithoutSpaces, option.Value);
					if (suffixText != null)
					{
						result.Add(keyWithoutSpaces + suffixText, option.Value);
						result.Add(keyWithoutSpaces + StringResources.GetString(1104334584) + suffixText, option.Value);
					}
				}

				result.Add(option.Key, option.Value);
				if (suffixText != null)
				{
					result.Add(option.Key + suffixText, option.Value);
					result.Add(option.Key + StringResources.GetString(1104334584) + suffixText, option.Value);
				}
			}

			return result;
		}

		internal sealed partial class ReplaceContext
		{
			internal string EvaluateMatch(System.Text.RegularExpressions.Match match)
			{
				var matchText = Table.NormalizeSpaces
					? ReplacerBase.WordPattern.Replace(match.Groups[StringResources.GetString(1104320761)].Value, StringResources.GetString(1104334584))
					: match.Groups[StringResources.GetString(1104320761)].Value;

				TSet value;
				// If matchText is not in Lookup, TryGetValue leaves value at default(TSet).
				if (Table.CommonValue != null)
					value = Table.CommonValue.Value;
				else
					Table.Lookup.TryGetValue(matchText, out value);

				Result = new KeyValuePair<string, TSet>(matchText, value);

				// The filter gets Result by reference and may change it. An accepted match is
				// replaced by nothing when SuppressSeparator is set or the match touches either
				// end of the text, and by a resource string otherwise.
				if (Filter == null || Filter(ref Result))
					return Table.SuppressSeparator || (match.Index == 0) || (match.Index + match.Length == TextLength) ? string.Empty : StringResources.GetString(1104334584);

				// Rejected: clear Result and return the original match text so the string is
				// unchanged.
				Result = default(KeyValuePair<string, TSet>);

				return match.Value;
			}
		}
	}
}
