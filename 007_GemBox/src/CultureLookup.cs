/*
 * Builds two static lookup tables, one keyed by lowercased culture name and one by LCID, once in
 * the type initializer, from every culture the runtime lists plus a few fetched by LCID. Every
 * public lookup reads only these tables, so results stay fixed for the process lifetime.
 * GetCultures filters the name table by culture type, adding or dropping fixed name lists.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

static class CultureLookup
{
	public static readonly bool UsesInvariantOnly;

	private static readonly Dictionary<string, CultureInfo> culturesByName;

	private static readonly Dictionary<int, CultureInfo> culturesByLcid;

	public static readonly CultureInfo DefaultCulture;

	private static readonly string[] emptyNameList = new string[1] { string.Empty };

	private static readonly string[] excludedInstalledNames = new string[2] { StringPool.GetString(-1530280728), StringPool.GetString(-1530280707) };

	static CultureLookup()
	{
		culturesByName = new Dictionary<string, CultureInfo>();
		culturesByLcid = new Dictionary<int, CultureInfo>();
		// The extra cultures come after the runtime list, so a name or LCID already taken keeps
		// its earlier entry in the name table.
		foreach (CultureInfo culture in CultureInfo.GetCultures(CultureTypes.AllCultures).Concat(GetCulturesByLcid(new int[3] { 3098, 2074, 1034 })))
		{
			string name = culture.Name;
			name = name.ToLowerInvariant();
			CharUtilities.TryAdd(culturesByName, name, culture);
			int lcid = culture.LCID;
			// When an LCID is taken twice, the entry is replaced by whatever GetCultureInfo
			// returns for that LCID, not by the first culture seen.
			if (lcid != 4096 && !CharUtilities.TryAdd(culturesByLcid, lcid, culture))
			{
				TryGetCulture(lcid, out var byLcid);
				culturesByLcid[lcid] = byLcid;
			}
		}
		// One entry in each table means only a single culture was listed; the invariant culture is
		// then also registered under an extra name and LCID so lookups for them still succeed.
		if (culturesByName.Count == 1 && culturesByLcid.Count == 1)
		{
			UsesInvariantOnly = true;
			CultureInfo invariantCulture = CultureInfo.InvariantCulture;
			culturesByName.Add(StringPool.GetString(-1530280718), invariantCulture);
			culturesByLcid.Add(1033, invariantCulture);
		}
		DefaultCulture = FindByName(StringPool.GetString(-1530280698));
	}

	public static CultureInfo FindByName(string name)
	{
		// Matching ignores case because keys are stored lowercased; a null name throws here.
		if (culturesByName.TryGetValue(name.ToLowerInvariant(), out var value))
		{
			return value;
		}
		return null;
	}

	public static CultureInfo FindByLcid(int lcid)
	{
		if (culturesByLcid.TryGetValue(lcid, out var value))
		{
			return value;
		}
		return null;
	}

	/// <summary>
	/// For example "ab-CD" with no exact match retries "ab"; only the text before the first hyphen
	/// is tried, and null is returned if that also misses.
	/// </summary>
	public static CultureInfo FindByPrefix(string name)
	{
		CultureInfo cultureInfo = FindByName(name);
		if (cultureInfo == null)
		{
			for (int i = 0; i < name.Length; i++)
			{
				if ('-' == name[i])
				{
					cultureInfo = FindByName(name.Substring(0, i));
					break;
				}
			}
		}
		return cultureInfo;
	}

	public static IEnumerable<CultureInfo> GetCultures(CultureTypes types)
	{
		switch (types)
		{
		case CultureTypes.NeutralCultures:
			// Neutral results start with the culture stored under the empty name, if any; specific
			// results exclude it.
			return FilterCultures(CultureTypes.NeutralCultures, emptyNameList);
		case CultureTypes.SpecificCultures:
			return FilterCultures(CultureTypes.SpecificCultures, null, emptyNameList);
		case CultureTypes.InstalledWin32Cultures:
			return FilterCultures(CultureTypes.InstalledWin32Cultures, null, excludedInstalledNames);
		case CultureTypes.AllCultures:
			// Returns the live value collection of the name table, not a copy.
			return culturesByName.Values;
		case CultureTypes.UserCustomCulture:
			return Array.Empty<CultureInfo>();
		default:
			return FilterCultures(types);
		}
	}

	internal static bool TryGetCulture(string name, out CultureInfo culture)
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

	private static bool TryGetCulture(int lcid, out CultureInfo culture)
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

	private static IEnumerable<CultureInfo> GetCulturesByLcid(int[] lcids)
	{
		foreach (int lcid in lcids)
		{
			if (TryGetCulture(lcid, out var culture))
			{
				yield return culture;
			}
		}
	}

	/// <summary>
	/// Runs lazily: included names come first, then every table entry sharing any flag with types
	/// and not in the excluded list.
	/// </summary>
	private static IEnumerable<CultureInfo> FilterCultures(CultureTypes types, string[] includedNames = null, string[] excludedNames = null)
	{
		if (includedNames != null)
		{
			foreach (string name in includedNames)
			{
				CultureInfo culture = FindByName(name);
				if (culture != null)
				{
					yield return culture;
				}
			}
		}
		foreach (CultureInfo value in culturesByName.Values)
		{
			if ((value.CultureTypes & types) != 0 && (excludedNames == null || !CharUtilities.Contains<string>((ReadOnlySpan<string>)excludedNames, value.Name)))
			{
				yield return value;
			}
		}
	}
}
