/*
 * Extension helpers that pick one culture-keyed string from a sequence, or turn such a sequence
 * into a sorted dictionary. When CultureNames.CompatibilityAtV2022 is set, both pickers look only
 * for the entry whose key is the very instance CultureNames.OldBuggedCultureInfo. The dictionary
 * builders map null keys to a fallback, keep the first value among keys that compare equal, and
 * return a shared empty map for a null sequence.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;

internal static class CultureHelper
{
	public static KeyValuePair<CultureInfo, string> SelectEnglishCulture(this IEnumerable<KeyValuePair<CultureInfo, string>> self)
	{
		// This stays the default pair with a null key when self is null or nothing matches.
		var invariant = new KeyValuePair<CultureInfo, string>();

		if (self is not null)
		{
			if (CultureNames.CompatibilityAtV2022)
			{
				foreach (var x in self)
				{
					if (ReferenceEquals(x.Key, CultureNames.OldBuggedCultureInfo))
					{
						invariant = x;
						break;
					}
				}
			}
			else
			{
				foreach (var x in self)
				{
					var culture = x.Key;
					// The low 10 bits of an LCID hold the primary language, which is 0x09 for
					// English. en-US is returned at once. Otherwise the lowest English LCID is
					// kept, so en-GB (0x0809) beats en-AU (0x0C09).
					if (culture is not null && (culture.LCID & 0x3FF) == 0x09 /* English */)
					{
						if (culture.LCID == 0x0409 /* en-US */)
						{
							invariant = x;
							break;
						}
						if (invariant.Key is null || invariant.Key.LCID > culture.LCID)
						{
							invariant = x;
						}
					}
				}
			}
		}

		return invariant;
	}

	public static KeyValuePair<CultureInfo, string> SelectCultureEntry(this IEnumerable<KeyValuePair<CultureInfo, string>> self, bool orFirst, bool preferInvariant)
	{
		var invariant = new KeyValuePair<CultureInfo, string>();
		CultureInfo culture;
		var best = new KeyValuePair<CultureInfo, string>();

		if (self is not null)
		{
			if (CultureNames.CompatibilityAtV2022)
			{
				foreach (var x in self)
				{
					if (ReferenceEquals(x.Key, CultureNames.OldBuggedCultureInfo))
					{
						invariant = x;
						break;
					}
				}
			}
			else
			{
				foreach (var x in self)
				{
					culture = x.Key;
					if (culture is not null)
					{
						// Only the first en-US entry is kept as the preferred entry, while best
						// tracks the highest LCID seen.
						if (culture.LCID == 0x0409 /* en-US */ && invariant.Key is null)
						{
							invariant = x;
						}
						if (best.Key is null || best.Key.LCID < culture.LCID)
						{
							best = x;
						}
					}
					else if (orFirst)
					{
						// A null key with orFirst clears both picks and stops, so the method
						// returns the default pair.
						invariant = default;
						best = default;
						break;
					}
				}
			}
		}

		// With preferInvariant, en-US is returned if it was seen, otherwise the highest LCID.
		// Without it, the highest LCID wins and en-US is only a fallback, which in compatibility
		// mode is the matched instance.
		if (preferInvariant)
		{
			if (invariant.Key is null)
			{
				return best;
			}
			return invariant;
		}

		if (best.Key is null)
		{
			return invariant;
		}

		return best;
	}

	public static IDictionary<CultureInfo, string> ToCultureDictionary(this IEnumerable<KeyValuePair<CultureInfo, string>> self)
	{
		if (self is not null)
		{
			var newItems = new SortedDictionary<CultureInfo, string>(OrdinalCultureNameComparer.Instance);

			foreach (var item in self)
			{
				// Null keys fall back to the installed UI culture, or to the invariant culture if
				// that is null.
				var cultureInfo = item.Key ?? CultureInfo.InstalledUICulture ?? CultureInfo.InvariantCulture;
				if (!newItems.ContainsKey(cultureInfo))
				{
					newItems.Add(cultureInfo, item.Value);
				}
			}

			return newItems;
		}

		return EmptyMap<CultureInfo, string>.Instance;
	}

	public static IDictionary<ColorSpec, string> ToNeutralCultureDictionary(this IEnumerable<KeyValuePair<CultureInfo, string>> self)
	{
		if (self is not null)
		{
			var newItems = new SortedDictionary<ColorSpec, string>(NeutralCultureKeyComparer.Instance);
			ColorSpec invariant = null;

			foreach (var item in self)
			{
				var cultureInfoName = item.Key?.Name;
				// All null-named keys share one invariant ColorSpec, created lazily. Other keys
				// use the two-letter code of the culture name.
				var newKey = cultureInfoName is null ? invariant ??= ColorSpec.Invariant() : ColorSpec.TwoLetterIsoCode(cultureInfoName);

				if (!newItems.ContainsKey(newKey))
				{
					newItems.Add(newKey, item.Value);
				}
			}

			return newItems;
		}

		return EmptyMap<ColorSpec, string>.Instance;
	}

	private sealed class OrdinalCultureNameComparer : IComparer<CultureInfo>
	{
		private OrdinalCultureNameComparer()
		{
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public static readonly OrdinalCultureNameComparer Instance = new();

		public int Compare(CultureInfo x, CultureInfo y)
		{
			// Orders by culture name ordinally, and a null culture sorts before any name.
			return StringComparer.Ordinal.Compare(x is not null ? x.ToString() : null, y is not null ? y.ToString() : null);
		}
	}

	private sealed class NeutralCultureKeyComparer : IComparer<ColorSpec>
	{
		private NeutralCultureKeyComparer()
		{
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public static readonly NeutralCultureKeyComparer Instance = new();

		public int Compare(ColorSpec x, ColorSpec y)
		{
			// Keys are equal when their two-letter codes match ordinally, so such duplicates keep
			// only their first value.
			return StringComparer.Ordinal.Compare(x?.TwoLetterIsoCode(), y?.TwoLetterIsoCode());
		}
	}
}
