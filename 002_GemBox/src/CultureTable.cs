/*
 * Builds two culture lookup tables once, in the static constructor: one keyed by lower-cased
 * culture name and one keyed by LCID. Both are filled from every culture the runtime reports,
 * followed by a few cultures fetched by LCID. The public lookups read only these tables and return
 * null on a miss. GetCultures filters the name table by culture type, except for AllCultures and
 * UserCustomCulture. When the runtime reports a single culture, the invariant culture is also
 * registered under one extra name and LCID 0x409, and IsInvariantFallback is set.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;

internal static class CultureTable
{
	public static readonly bool IsInvariantFallback;
	private static readonly Dictionary<string, CultureInfo> culturesByName; // names
	private static readonly Dictionary<int, CultureInfo> culturesByLcid; // LCIDs
	public static readonly CultureInfo DefaultCulture;
	private static readonly string[] emptyNames = { string.Empty };
	private static readonly string[] excludedWin32Names = {
		ResourceStrings.ResolveString(1898305886),
		ResourceStrings.ResolveString(1898305875)
	};

	static CultureTable()
	{
		culturesByName = new Dictionary<string, CultureInfo>();
		culturesByLcid = new Dictionary<int, CultureInfo>();

		// Make sure that when multiple cultures have the same LCID, LCID is mapped to the 'specific' culture.
		// For example, 'de' and 'de-DE' may have the same LCID, but mapping is intended for the 'de-DE' culture.
		foreach (var culture in CultureInfo.GetCultures(CultureTypes.AllCultures).Concat(CultureTable.GetCulturesByLcids([ 3098, 2074, 1034 ])))
		{
			var name = culture.Name;
			name = name.ToLowerInvariant();
			// TryAdd keeps the first culture seen for each lower-cased name. A later culture with
			// the same name, such as one of the cultures appended by LCID, is ignored.
			culturesByName.TryAdd(name, culture);

			var lcid = culture.LCID;
			// Cultures with LCID 0x1000 are never put in the LCID table. On a duplicate LCID, the
			// entry is replaced by whatever the runtime resolves for that LCID.
			if ((lcid != 0x1000) && !culturesByLcid.TryAdd(lcid, culture))
			{
				// Null should pass so lcid → null mapping is established.
				TryGetCultureByLcid(lcid, out CultureInfo otherCulture);
				// If the runtime lookup fails, the value stored is null, so GetCultureByLcid
				// returns null for that LCID just as it does for an absent one.
				culturesByLcid[lcid] = otherCulture;
			}
		}

		// To support invariant culture, on devices which don't have it, define the custom culture.

		if ((culturesByName.Count == 1) && (culturesByLcid.Count == 1))
		{
			IsInvariantFallback = true;
			var culture = CultureInfo.InvariantCulture;
			culturesByName.Add(ResourceStrings.ResolveString(1898305856), culture);
			culturesByLcid.Add(0x409, culture);
		}

		// GetCultureByName returns null on a miss, so DefaultCulture is null if this name is not
		// in the table.
		DefaultCulture = GetCultureByName(ResourceStrings.ResolveString(1898305908));

		return;
	}

	/// <summary>
	/// The key is lower-cased the same way as during table construction, so "DE-de" and "de-DE"
	/// find the same entry. A null name throws before the lookup.
	/// </summary>
	public static CultureInfo GetCultureByName([DisallowNull] string name) => culturesByName.TryGetValue(name.ToLowerInvariant(), out CultureInfo culture) ? culture : null;

	public static CultureInfo GetCultureByLcid(int lcid) => culturesByLcid.TryGetValue(lcid, out CultureInfo culture) ? culture : null;

	/// <summary>
	/// Falls back to the part before the first hyphen. For example, an unknown "xx-YY-zz" leads to
	/// a lookup of "xx". The result is null if that also fails or if the name has no hyphen.
	/// </summary>
	public static CultureInfo GetCultureOrNeutral(string name)
	{
		var culture = CultureTable.GetCultureByName(name);

		if (culture is null)
		{
			for (int i = 0; i < name.Length; i++)
			{
				if (name[i] == '-')
				{
					culture = CultureTable.GetCultureByName(name[..i]);
					break;
				}
			}
		}

		return culture;
	}

	/// <summary>
	/// Neutral yields the empty-name culture first and then every neutral culture. Specific
	/// excludes the empty name. InstalledWin32Cultures excludes two fixed names. Any other mask is
	/// matched bitwise.
	/// </summary>
	public static IEnumerable<CultureInfo> GetCultures(CultureTypes types) => types switch
	{
		CultureTypes.NeutralCultures => CultureTable.FilterCultures(CultureTypes.NeutralCultures, CultureTable.emptyNames, null),
		CultureTypes.SpecificCultures => CultureTable.FilterCultures(CultureTypes.SpecificCultures, null, CultureTable.emptyNames),
		CultureTypes.InstalledWin32Cultures => CultureTable.FilterCultures(CultureTypes.InstalledWin32Cultures, null, CultureTable.excludedWin32Names),
		CultureTypes.AllCultures => culturesByName.Values,
		CultureTypes.UserCustomCulture => [],
		_ => CultureTable.FilterCultures(types, null, null)
	};

	/// <summary>
	/// Queries the runtime directly rather than the table, converting CultureNotFoundException into
	/// a false result.
	/// </summary>
	internal static bool TryGetCultureByName([DisallowNull] string name, [NotNullWhen(true)] out CultureInfo culture)
	{
		try
		{
			culture = CultureInfo.GetCultureInfo(name);
			return true;
		}
		catch (CultureNotFoundException)
		{
			culture = null;
			return false;
		}
	}

	private static bool TryGetCultureByLcid(Int32 lcid, [NotNullWhen(true)] out CultureInfo culture)
	{
		try
		{
			culture = CultureInfo.GetCultureInfo(lcid);
			return true;
		}
		catch (CultureNotFoundException)
		{
			culture = null;
			return false;
		}
	}

	private static IEnumerable<CultureInfo> GetCulturesByLcids(Int32[] lcids)
	{
		foreach (var lcid in lcids)
		{
			if (CultureTable.TryGetCultureByLcid(lcid, out CultureInfo culture))
			{
				yield return culture;
			}
		}
	}

	/// <summary>
	/// Runs lazily when enumerated. Cultures in namesOnly come first, found by table lookup. Then
	/// every table culture whose types overlap the mask is yielded. The namesExcept check compares
	/// the culture's Name as it is, not lower-cased.
	/// </summary>
	private static IEnumerable<CultureInfo> FilterCultures(CultureTypes types, string[] namesOnly, string[] namesExcept)
	{
		if (namesOnly is not null)
		{
			// Look up and yield by dictionary lookup.
			foreach (var name in namesOnly)
			{
				if (CultureTable.GetCultureByName(name) is CultureInfo culture)
				{
					yield return culture;
				}
			}
		}

		// Iterate and check for mask and text contents.
		foreach (var culture in culturesByName.Values)
		{
			if (((culture.CultureTypes & types) != 0) && ((namesExcept is null) || !namesExcept.Contains(culture.Name)))
			{
				yield return culture;
			}
		}
	}
}
