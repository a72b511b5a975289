/*
 * Picks one entry from a sequence of culture/string pairs, or turns the sequence into a dictionary
 * keyed by culture or language tag. Both selection methods first check
 * CultureTable.IsInvariantFallback. When it is set, only an entry whose key equals
 * CultureTable.DefaultCulture can be chosen; otherwise LCIDs decide. The dictionary methods sort
 * keys by an ordinal comparison of the culture name or tag string, map null keys to an installed
 * UI culture or language, and keep the first value seen for each key. A null sequence yields a
 * default pair or a shared empty dictionary.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;

#nullable enable

internal static class CultureDictionaryExtensions
{
	public static KeyValuePair<CultureInfo?, string> SelectDefaultCultureEntry(this IEnumerable<KeyValuePair<CultureInfo?, string>>? cultureStringPairs)
	{
		var englishPair = default(KeyValuePair<CultureInfo?, string>);

		if (cultureStringPairs is not null)
		{
			if (CultureTable.IsInvariantFallback)
			{
				foreach (var pair in cultureStringPairs)
				{
					// In fallback mode a match stops the scan; with no match the result is a
					// default pair whose key is null.
					if (pair.Key == CultureTable.DefaultCulture)
					{
						englishPair = pair;

						break;
					}
				}
			}
			else
			{
				foreach (var pair in cultureStringPairs)
				{
					var cultureInfo = pair.Key;

					// Masking the LCID with 0x3FF keeps the primary language id, and 0x9 is
					// English in the Windows LCID scheme, so only English variants are considered.
					if (cultureInfo is not null && (cultureInfo.LCID & 0x3FF) == 0x9)
					{
						// LCID 1033 (en-US) wins at once and ends the scan.
						if (cultureInfo.LCID == 1033)
						{
							englishPair = pair;

							break;
						}

						// Otherwise the English entry with the lowest LCID is kept; for example,
						// keys 3081 and 2057 end with 2057.
						if (englishPair.Key is null || englishPair.Key.LCID > cultureInfo.LCID)
							englishPair = pair;
					}
				}
			}
		}

		return englishPair;
	}

	public static KeyValuePair<CultureInfo?, string> SelectCultureEntry(this IEnumerable<KeyValuePair<CultureInfo?, string>>? cultureStringPairs, bool noCurrentCulture, bool noNeutralCulture)
	{
		var englishPair = default(KeyValuePair<CultureInfo?, string>);

		var minPair = default(KeyValuePair<CultureInfo?, string>);

		if (cultureStringPairs is not null)
		{
			if (CultureTable.IsInvariantFallback)
			{
				foreach (var pair in cultureStringPairs)
				{
					if (pair.Key == CultureTable.DefaultCulture)
					{
						englishPair = pair;

						break;
					}
				}
			}
			else
			{
				foreach (var pair in cultureStringPairs)
				{
					if (pair.Key is { } currentCulture)
					{
						// Only the first 1033 entry is recorded, because later ones find
						// englishPair.Key already set.
						if (currentCulture.LCID == 1033 && englishPair.Key is null)
							englishPair = pair;

						// minPair is replaced whenever its LCID is smaller than the current one,
						// so it ends holding the entry with the greatest LCID; for example, 1031
						// then 1036 leaves 1036.
						if (minPair.Key is null || minPair.Key.LCID < currentCulture.LCID)
							minPair = pair;
					}
					else if (noCurrentCulture)
					{
						// No point to check more.
						englishPair = default;
						// A null key is skipped unless noCurrentCulture is set, in which case both
						// picks are cleared and the method returns a default pair.
						minPair = default;

						break;
					}
				}
			}
		}

		// Prefer English over 'minPair'.
		if (noNeutralCulture)
			return englishPair.Key is not null ? englishPair : minPair;

		// In fallback mode minPair is never set, so englishPair is returned under either flag.
		return minPair.Key is not null ? minPair : englishPair;
	}

	public static IDictionary<CultureInfo, string> ToCultureDictionary(this IEnumerable<KeyValuePair<CultureInfo?, string>>? cultureStringPairs)
	{
		if (cultureStringPairs is not null)
		{
			var dictionary = new SortedDictionary<CultureInfo, string>(CultureNameComparer.Instance);

			foreach (var pair in cultureStringPairs)
			{
				// Every null key maps to the same culture, so several null-keyed entries collapse
				// into one.
				var culture = pair.Key ?? CultureInfo.InstalledUICulture ?? CultureInfo.InvariantCulture;

				// Checking first keeps the earliest value and stops Add from throwing on a
				// duplicate key.
				if (!dictionary.ContainsKey(culture))
					dictionary.Add(culture, pair.Value);
			}

			return dictionary;
		}
		else
		{
			return DicConstants<CultureInfo, string>.Empty;
		}
	}

	public static IDictionary<LanguageTag, string> ToLanguageTagDictionary(this IEnumerable<KeyValuePair<CultureInfo?, string>>? cultureStringPairs)
	{
		if (cultureStringPairs is not null)
		{
			var dictionary = new SortedDictionary<LanguageTag, string>(LanguageTagComparer.Instance);

			var installedUILang = default(LanguageTag);

			foreach (var pair in cultureStringPairs)
			{
				// The installed UI language is fetched lazily, at most once per call, and reused
				// for every null key.
				var lang = pair.Key is { } culture ? LanguageTag.FromTag(culture.Name) : (installedUILang ??= LanguageTag.GetInstalledUILanguage());

				if (!dictionary.ContainsKey(lang))
					dictionary.Add(lang, pair.Value);
			}

			return dictionary;
		}
		else
		{
			return DicConstants<LanguageTag, string>.Empty;
		}
	}

	private sealed class CultureNameComparer : IComparer<CultureInfo>
	{
		private CultureNameComparer() { }

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public static readonly CultureNameComparer Instance = new();

		/// <summary>
		/// Ordinal comparison of the ToString text; StringComparer.Ordinal orders a null before any
		/// string.
		/// </summary>
		public int Compare(CultureInfo? x, CultureInfo? y) => StringComparer.Ordinal.Compare(x?.ToString(), y?.ToString());
	}

	private sealed class LanguageTagComparer : IComparer<LanguageTag>
	{
		private LanguageTagComparer() { }

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public static readonly LanguageTagComparer Instance = new();

		public int Compare(LanguageTag? x, LanguageTag? y) => StringComparer.Ordinal.Compare(x?.GetTag(), y?.GetTag());
	}
}
