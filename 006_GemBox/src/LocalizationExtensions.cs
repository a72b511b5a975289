/*
 * Extension helpers that either pick one entry from a set of culture-tagged strings or copy the
 * set into a sorted dictionary. When LanguageMapper.crab is set, both pick methods match the
 * single culture crae exactly; otherwise they search by Windows LCID. The dictionary builders
 * order keys by ordinal comparison of culture names, keep the first value for a repeated key, and
 * return a shared empty dictionary for null input.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;

internal static class LocalizationExtensions
{
	private sealed class CultureInfoComparer : IComparer<CultureInfo>
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public static readonly CultureInfoComparer Instance = new CultureInfoComparer();

		private CultureInfoComparer()
		{
		}

		/// <summary>
		/// Orders by each culture's ToString text; under ordinal comparison a null culture sorts
		/// before any non-null one.
		/// </summary>
		public int Compare(CultureInfo x, CultureInfo y)
		{
			return StringComparer.Ordinal.Compare(x?.ToString(), y?.ToString());
		}
	}

	private sealed class CultureKeyComparer : IComparer<CultureKey>
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public static readonly CultureKeyComparer Instance = new CultureKeyComparer();

		private CultureKeyComparer()
		{
		}

		public int Compare(CultureKey x, CultureKey y)
		{
			return StringComparer.Ordinal.Compare(x?.cbzl(), y?.cbzl());
		}
	}

	public static KeyValuePair<CultureInfo, string> FindEnglishEntry(this IEnumerable<KeyValuePair<CultureInfo, string>> entries)
	{
		KeyValuePair<CultureInfo, string> result = default(KeyValuePair<CultureInfo, string>);
		if (entries == null)
		{
			return result;
		}
		if (LanguageMapper.crab)
		{
			foreach (KeyValuePair<CultureInfo, string> item in entries)
			{
				// CultureInfo does not overload ==, so this is a reference match against crae.
				if (item.Key == LanguageMapper.crae)
				{
					result = item;
					break;
				}
			}
			return result;
		}
		foreach (KeyValuePair<CultureInfo, string> item2 in entries)
		{
			// The low ten bits of an LCID hold the primary language, and 9 is English. en-US
			// (1033) is taken at once; otherwise the lowest English LCID is kept, e.g. 2057 over
			// 3081.
			if (item2.Key != null && (item2.Key.LCID & 0x3FF) == 9)
			{
				if (item2.Key.LCID == 1033)
				{
					result = item2;
					break;
				}
				if (result.Key == null || result.Key.LCID > item2.Key.LCID)
				{
					result = item2;
				}
			}
		}
		return result;
	}

	public static KeyValuePair<CultureInfo, string> FindPreferredEntry(this IEnumerable<KeyValuePair<CultureInfo, string>> entries, bool clearOnMissingCulture, bool preferEnglish)
	{
		KeyValuePair<CultureInfo, string> result = default(KeyValuePair<CultureInfo, string>);
		KeyValuePair<CultureInfo, string> result2 = default(KeyValuePair<CultureInfo, string>);
		if (entries != null)
		{
			if (LanguageMapper.crab)
			{
				foreach (KeyValuePair<CultureInfo, string> item in entries)
				{
					if (item.Key == LanguageMapper.crae)
					{
						result = item;
						break;
					}
				}
			}
			else
			{
				foreach (KeyValuePair<CultureInfo, string> item2 in entries)
				{
					CultureInfo key = item2.Key;
					if (key != null)
					{
						if (key.LCID == 1033 && result.Key == null)
						{
							result = item2;
						}
						// result holds the first en-US entry and result2 the entry with the
						// highest LCID; on a tie the earlier entry stays.
						if (result2.Key == null || result2.Key.LCID < key.LCID)
						{
							result2 = item2;
						}
					}
					else if (clearOnMissingCulture)
					{
						// When clearOnMissingCulture is set, a null culture discards both picks
						// and ends the scan, so the default pair is returned.
						result = default(KeyValuePair<CultureInfo, string>);
						result2 = default(KeyValuePair<CultureInfo, string>);
						break;
					}
				}
			}
		}
		if (preferEnglish)
		{
			if (result.Key != null)
			{
				return result;
			}
			return result2;
		}
		// Without preferEnglish the highest LCID wins; result is reached only when result2 is
		// empty, and in the LCID path that means both are empty.
		if (result2.Key != null)
		{
			return result2;
		}
		return result;
	}

	public static IDictionary<CultureInfo, string> ToCultureDictionary(this IEnumerable<KeyValuePair<CultureInfo, string>> entries)
	{
		if (entries != null)
		{
			SortedDictionary<CultureInfo, string> sortedDictionary = new SortedDictionary<CultureInfo, string>(CultureInfoComparer.Instance);
			foreach (KeyValuePair<CultureInfo, string> item in entries)
			{
				// A null key falls back to the installed UI culture, then to the invariant
				// culture.
				CultureInfo key = item.Key ?? CultureInfo.InstalledUICulture ?? CultureInfo.InvariantCulture;
				if (!sortedDictionary.ContainsKey(key))
				{
					sortedDictionary.Add(key, item.Value);
				}
			}
			return sortedDictionary;
		}
		return EmptyDictionaries<CultureInfo, string>.apiy;
	}

	public static IDictionary<CultureKey, string> ToCultureKeyDictionary(this IEnumerable<KeyValuePair<CultureInfo, string>> entries)
	{
		if (entries != null)
		{
			SortedDictionary<CultureKey, string> sortedDictionary = new SortedDictionary<CultureKey, string>(CultureKeyComparer.Instance);
			CultureKey defaultKey = null;
			foreach (KeyValuePair<CultureInfo, string> item in entries)
			{
				CultureInfo culture = item.Key;
				// All null cultures share one key from cbzk, created on first need, so only the
				// first null-culture value is kept.
				CultureKey cultureKey = ((culture == null) ? (defaultKey ?? (defaultKey = CultureKey.cbzk())) : CultureKey.cbzn(culture.Name));
				CultureKey dictionaryKey = cultureKey;
				if (!sortedDictionary.ContainsKey(dictionaryKey))
				{
					sortedDictionary.Add(dictionaryKey, item.Value);
				}
			}
			return sortedDictionary;
		}
		return EmptyDictionaries<CultureKey, string>.apiy;
	}
}
