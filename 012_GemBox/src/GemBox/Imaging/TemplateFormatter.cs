/*
 * Finds and removes one placeholder key in a text and returns that key with its mapped value. The
 * constructor turns the value map into a case-insensitive lookup, which also holds forms with a
 * space removed and forms with an optional suffix. It then builds a right-to-left regex whose
 * alternatives come from the lookup keys. ReplaceFirst rewrites at most one match, and an optional
 * filter decides whether to accept it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace GemBox.Imaging;

internal sealed partial class TemplateFormatter
{
	private sealed partial class PlaceholderReplacer<T0> : ReplacerBase where T0 : struct, IEquatable<T0>
	{
		private readonly Dictionary<string, T0> lookup;

		/// <summary>
		/// Set only when every input value is equal. Each match then gets this value without a
		/// lookup.
		/// </summary>
		private readonly T0? commonValue;

		/// <summary>
		/// True when a suffix is given or any key has a space. Matched text then goes through
		/// WhitespacePattern before the lookup.
		/// </summary>
		private readonly bool normalizeSeparators;

		private readonly bool keepSeparators;

		private readonly Regex pattern;

		public PlaceholderReplacer(IDictionary<string, T0> values, string? suffix = null, bool? enableAbbrAndPluralValues = false, bool? enableCaseInsensitiveMatch = null)
		{
			commonValue = FindCommonValue(values.Values);
			lookup = BuildLookup(values, suffix, out normalizeSeparators);
			// A null flag falls through: the abbreviation flag is tried first, then the case flag,
			// then false.
			keepSeparators = enableAbbrAndPluralValues ?? enableCaseInsensitiveMatch ?? false;
			// RightToLeft makes the single replacement in ReplaceFirst hit the last match in the
			// text.
			pattern = new Regex(StringTable.GetString(-1673230721) + (enableAbbrAndPluralValues == true ? StringTable.GetString(-1673193359) : (enableAbbrAndPluralValues == false ? StringTable.GetString(-1673193428) : (StringTable.GetString(-1673193390) + StringTable.GetString(-1673193400) + StringTable.GetString(-1673193351)))) + StringTable.GetString(-1673230729) + StringTable.GetString(-1673193059) + string.Join(StringTable.GetString(-1673232332), lookup.Keys.Select((string x) => StringTable.GetString(-1673230721) + x.Replace(StringTable.GetString(-1673208585), StringTable.GetString(-1673193428)) + StringTable.GetString(-1673230729))) + StringTable.GetString(-1673230729) + StringTable.GetString(-1673230721) + ((enableCaseInsensitiveMatch == true) ? StringTable.GetString(-1673193372) : (enableCaseInsensitiveMatch == false ? StringTable.GetString(-1673193428) : (StringTable.GetString(-1673193362) + StringTable.GetString(-1673193400) + StringTable.GetString(-1673193351)))) + StringTable.GetString(-1673230729), RegexOptions.IgnoreCase | RegexOptions.ExplicitCapture | RegexOptions.RightToLeft | RegexOptions.CultureInvariant);
		}

		public KeyValuePair<string, T0> ReplaceFirst(ref string text, EntryFilter? isValid)
		{
			KeyValuePair<string, T0> keyValue = default(KeyValuePair<string, T0>);
			// The original length, used to tell whether a match ends the text.
			int length = text.Length;
			text = pattern.Replace(text, delegate(Match m)
			{
				string key = (normalizeSeparators ? WhitespacePattern.Replace(m.Groups[StringTable.GetString(-1673174873)].Value, StringTable.GetString(-1673208585)) : m.Groups[StringTable.GetString(-1673174873)].Value);
				T0 value;
				T0? value2;
				// With a common value, any key gets that value, even an unknown one. Otherwise
				// TryGetValue leaves default for a missing key.
				if (!((value2 = commonValue) is T0 val))
				{
					lookup.TryGetValue(key, out value);
				}
				else
				{
					value = val;
				}
				keyValue = new KeyValuePair<string, T0>(key, value);
				// With no filter, every match is accepted. The filter gets the pair by ref and can
				// change it.
				if (isValid?.Invoke(ref keyValue) ?? true)
				{
					// An accepted match at either edge, or any match when keepSeparators is set,
					// is removed entirely. An inner match becomes the string-table entry that
					// BuildLookup puts between a key and its suffix.
					return (keepSeparators || m.Index == 0 || m.Index + m.Length == length) ? string.Empty : StringTable.GetString(-1673208585);
				}
				// A rejected match keeps its text, and the result goes back to default.
				keyValue = default(KeyValuePair<string, T0>);
				return m.Value;
			}, 1);
			return keyValue;
		}

		/// <summary>
		/// Values 3, 3, 3 give 3, and 3, 4 give null at the first mismatch. An empty sequence also
		/// gives null.
		/// </summary>
		private static T0? FindCommonValue(IEnumerable<T0> values)
		{
			T0? result = null;
			using IEnumerator<T0> enumerator = values.GetEnumerator();
			while (enumerator.MoveNext())
			{
				T0 current = enumerator.Current;
				if (!result.HasValue)
				{
					result = current;
				}
				else if (!current.Equals(result.Value))
				{
					result = null;
					break;
				}
			}
			return result;
		}

		private static Dictionary<string, T0> BuildLookup(IEnumerable<KeyValuePair<string, T0>> values, string? suffix, out bool isSpaceMatch)
		{
			isSpaceMatch = suffix != null;
			Dictionary<string, T0> dictionary = new Dictionary<string, T0>(StringComparer.InvariantCultureIgnoreCase);
			foreach (KeyValuePair<string, T0> value in values)
			{
				// Only the first space is removed, so "a b c" is also stored as "ab c".
				int num = value.Key.IndexOf(' ');
				if (num >= 0)
				{
					isSpaceMatch = true;
					string text = value.Key.Remove(num, 1);
					// Add throws on a duplicate key, compared without case. For example, keys "ab"
					// and "a b" together throw.
					dictionary.Add(text, value.Value);
					if (suffix != null)
					{
						dictionary.Add(text + suffix, value.Value);
						dictionary.Add(text + StringTable.GetString(-1673208585) + suffix, value.Value);
					}
				}
				dictionary.Add(value.Key, value.Value);
				if (suffix != null)
				{
					dictionary.Add(value.Key + suffix, value.Value);
					dictionary.Add(value.Key + StringTable.GetString(-1673208585) + suffix, value.Value);
				}
			}
			return dictionary;
		}
	}
}
