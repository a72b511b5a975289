/*
 * Maps entry names to a replacement name and a requiresRsid flag, built once in the static
 * constructor from resource strings. TryGetName looks a key up and reports both parts.
 * ContainsName answers a different question: whether a string occurs among the replacement names.
 * Several entry names can share one replacement through the array overload of Add, so the map can
 * hold more keys than distinct values.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

internal static class KeywordTable
{
	#region Fields

	/// <summary>
	/// Keyed by entry name with ordinal, case-sensitive comparison. Each value pairs the
	/// replacement name with the requiresRsid flag.
	/// </summary>
	private static readonly Dictionary<string, KeywordInfo> entryNameMap;
	#endregion

	#region Constructors

	/// <summary>
	/// Runs once, before the first use of the class. Dictionary.Add throws on a duplicate key, so
	/// repeating an entry name in any call here fails the type initializer. Every later use of
	/// KeywordTable then throws TypeInitializationException.
	/// </summary>
	static KeywordTable()
	{
		var map = new Dictionary<string, KeywordInfo>(StringComparer.Ordinal);

		// In each call the first string becomes the stored replacement name and the boolean its
		// flag. The string or strings after the flag become lookup keys.
		map.Add(ResourceStrings.GetString(-1865049016), false, ResourceStrings.GetString(-1865349521));
		map.Add(ResourceStrings.GetString(-1865048838), false, ResourceStrings.GetString(-1865349557));
		map.Add(ResourceStrings.GetString(-1865051348), false, ResourceStrings.GetString(-1865349549));
		map.Add(ResourceStrings.GetString(-1865051291), false, ResourceStrings.GetString(-1865349561));
		// An array argument maps each of its keys to one shared KeywordInfo, so looking up any of
		// them returns the same name and flag.
		map.Add(ResourceStrings.GetString(-1865388238), true, new[] { ResourceStrings.GetString(-1865349469), ResourceStrings.GetString(-1865349464) });
		map.Add(ResourceStrings.GetString(-1865023457), false, ResourceStrings.GetString(-1865051202));
		map.Add(ResourceStrings.GetString(-1865051230), false, ResourceStrings.GetString(-1865051177));
		map.Add(ResourceStrings.GetString(-1865051173), false, ResourceStrings.GetString(-1865051626));
		map.Add(ResourceStrings.GetString(-1865051622), false, ResourceStrings.GetString(-1865051566));
		map.Add(ResourceStrings.GetString(-1865051578), false, ResourceStrings.GetString(-1865051494));
		map.Add(ResourceStrings.GetString(-1865389871), true, new[] { ResourceStrings.GetString(-1865051506), ResourceStrings.GetString(-1865051405) });
		map.Add(ResourceStrings.GetString(-1865051400), false, ResourceStrings.GetString(-1865051864));
		map.Add(ResourceStrings.GetString(-1865051876), false, ResourceStrings.GetString(-1865051840));
		map.Add(ResourceStrings.GetString(-1865051724), false, ResourceStrings.GetString(-1865051673));
		map.Add(ResourceStrings.GetString(-1865051669), false, ResourceStrings.GetString(-1865052118));
		map.Add(ResourceStrings.GetString(-1865052130), false, ResourceStrings.GetString(-1865052079));
		map.Add(ResourceStrings.GetString(-1865052091), false, ResourceStrings.GetString(-1865052025));
		// Three keys here all resolve to the same replacement name and flag.
		map.Add(ResourceStrings.GetString(-1865388247), true, new[] { ResourceStrings.GetString(-1865052021), ResourceStrings.GetString(-1865051920), ResourceStrings.GetString(-1865051931) });
		map.Add(ResourceStrings.GetString(-1864920139), false, ResourceStrings.GetString(-1864909211));
		map.Add(ResourceStrings.GetString(-1865051926), true, ResourceStrings.GetString(-1865051959));
		map.Add(ResourceStrings.GetString(-1865050306), true, ResourceStrings.GetString(-1865050338));
		map.Add(ResourceStrings.GetString(-1864960169), false, ResourceStrings.GetString(-1865349385));
		map.Add(ResourceStrings.GetString(-1865050365), false, ResourceStrings.GetString(-1865050276));
		map.Add(ResourceStrings.GetString(-1865050303), false, ResourceStrings.GetString(-1865050212));
		map.Add(ResourceStrings.GetString(-1865050239), false, ResourceStrings.GetString(-1865050173));
		map.Add(ResourceStrings.GetString(-1865050168), false, ResourceStrings.GetString(-1865050622));
		map.Add(ResourceStrings.GetString(-1865050505), false, ResourceStrings.GetString(-1865050552));
		map.Add(ResourceStrings.GetString(-1864894859), true, ResourceStrings.GetString(-1865349407));
		map.Add(ResourceStrings.GetString(-1865050435), true, ResourceStrings.GetString(-1865050474));
		map.Add(ResourceStrings.GetString(-1865050470), true, ResourceStrings.GetString(-1865050369));
		map.Add(ResourceStrings.GetString(-1865294847), true, ResourceStrings.GetString(-1865349418));
		map.Add(ResourceStrings.GetString(-1865050397), true, new[] { ResourceStrings.GetString(-1865349475), ResourceStrings.GetString(-1865349441) });
		map.Add(ResourceStrings.GetString(-1865050413), true, ResourceStrings.GetString(-1865349380));
		map.Add(ResourceStrings.GetString(-1864972934), true, ResourceStrings.GetString(-1865349413));
		map.Add(ResourceStrings.GetString(-1865050428), true, ResourceStrings.GetString(-1865050827));
		map.Add(ResourceStrings.GetString(-1865050822), true, ResourceStrings.GetString(-1865050854));
		map.Add(ResourceStrings.GetString(-1865276043), false, ResourceStrings.GetString(-1864909200));
		map.Add(ResourceStrings.GetString(-1865273945), false, new[] { ResourceStrings.GetString(-1864909244), ResourceStrings.GetString(-1864909288) });
		map.Add(ResourceStrings.GetString(-1865275222), false, ResourceStrings.GetString(-1864909217));
		map.Add(ResourceStrings.GetString(-1865272275), true, ResourceStrings.GetString(-1864909206));
		map.Add(ResourceStrings.GetString(-1865278036), false, new[] { ResourceStrings.GetString(-1864909239), ResourceStrings.GetString(-1864909300) });
		map.Add(ResourceStrings.GetString(-1864923485), false, ResourceStrings.GetString(-1864909122));
		map.Add(ResourceStrings.GetString(-1865050865), true, ResourceStrings.GetString(-1865050754));
		map.Add(ResourceStrings.GetString(-1865294793), true, ResourceStrings.GetString(-1864909149));
		map.Add(ResourceStrings.GetString(-1865388501), true, ResourceStrings.GetString(-1864909144));
		map.Add(ResourceStrings.GetString(-1865050781), false, ResourceStrings.GetString(-1865050798));
		map.Add(ResourceStrings.GetString(-1865050809), true, ResourceStrings.GetString(-1865050697));
		map.Add(ResourceStrings.GetString(-1865050692), true, ResourceStrings.GetString(-1865050709));
		map.Add(ResourceStrings.GetString(-1865050736), false, ResourceStrings.GetString(-1865050752));
		map.Add(ResourceStrings.GetString(-1865050635), true, ResourceStrings.GetString(-1865050652));
		map.Add(ResourceStrings.GetString(-1865050647), false, ResourceStrings.GetString(-1865050664));
		map.Add(ResourceStrings.GetString(-1865050675), false, ResourceStrings.GetString(-1865051075));
		map.Add(ResourceStrings.GetString(-1865051102), false, ResourceStrings.GetString(-1865051108));
		map.Add(ResourceStrings.GetString(-1865051135), false, ResourceStrings.GetString(-1865051023));
		map.Add(ResourceStrings.GetString(-1865051034), false, ResourceStrings.GetString(-1865051050));
		map.Add(ResourceStrings.GetString(-1865347289), true, new[] { ResourceStrings.GetString(-1865349502), ResourceStrings.GetString(-1865349440), ResourceStrings.GetString(-1865051045) });

		// The field is assigned only after every entry has been added, so no lookup can see a
		// partly filled map.
		entryNameMap = map;
	}
	#endregion

	#region Methods

	/// <summary>
	/// Scans every value and compares names with ordinal string equality, so its cost grows with
	/// the table size. Keys are never consulted: a string present only as an entry name returns
	/// false.
	/// </summary>
	public static bool ContainsName(string entryName)
	{
		// Copied into a local that the lambda below captures.
		var entryNameToRemove = entryName;

		return entryNameMap.Any(c => c.Value.Name == entryNameToRemove);
	}

	/// <summary>
	/// A null entryName makes Dictionary.TryGetValue throw ArgumentNullException rather than return
	/// false.
	/// </summary>
	public static bool TryGetName(string entryName, out string newEntryName, out bool requiresRsid)
	{
		if (entryNameMap.TryGetValue(entryName, out var result))
		{
			newEntryName = result.Name;
			requiresRsid = result.Flag;
			return true;
		}
		else
		{
			// On a miss the name is null and requiresRsid is reported as true, not false, so
			// callers that ignore the return value still see the flag set.
			newEntryName = null;
			requiresRsid = true;
			return false;
		}
	}

	/// <summary>
	/// The argument order is value first and key last: name and requiresRsid form the stored value
	/// under key entryName.
	/// </summary>
	static void Add(this Dictionary<string, KeywordInfo> map, string name, bool requiresRsid, string entryName) =>
		map.Add(entryName, new KeywordInfo(name, requiresRsid));

	/// <summary>
	/// Builds one KeywordInfo and adds it under every key in entryNames. A duplicate key throws
	/// partway through the loop, after the earlier keys of the same call were added.
	/// </summary>
	static void Add(this Dictionary<string, KeywordInfo> map, string name, bool requiresRsid, string[] entryNames)
	{
		var value = new KeywordInfo(name, requiresRsid);

		foreach (var entryName in entryNames)
		{
			map.Add(entryName, value);
		}
	}

	[Conditional("DEBUG")]
	static void MakeSureOfficialEntryNameIsValid(string entryName) { }
	#endregion

	#region Nested types

	/// <summary>
	/// Immutable pair of replacement name and flag; being a struct, it is copied by value out of
	/// the dictionary.
	/// </summary>
	private readonly struct KeywordInfo
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public readonly string Name;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public readonly bool Flag;

		public KeywordInfo(string name, bool flag)
		{
			this.Name = name;
			this.Flag = flag;
		}
	}

	private sealed class TextHolder
	{
		public string Text;
	}
	#endregion
}
