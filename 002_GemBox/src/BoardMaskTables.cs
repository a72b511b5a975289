/*
 * Static lookup tables that map pattern kinds to names and to 8 by 8 boolean masks, and map names
 * back to kinds.
 */
using System.Collections.Generic;

internal static class BoardMaskTables
{
	private static readonly Dictionary<PatternKind, string> names;
	private static readonly Dictionary<string, PatternKind> kindsByName;
	private static readonly Dictionary<PatternKind, PatternKind> aliases;
	private static readonly Dictionary<PatternKind, bool[,]> masks;

	private static Dictionary<PatternKind, bool[,]> BuildMasks(Dictionary<PatternKind, string> layouts)
	{
		Dictionary<PatternKind, bool[,]> result = new Dictionary<PatternKind, bool[,]>();
		foreach (KeyValuePair<PatternKind, string> layout in layouts)
		{
			// Strips two resolved substrings from each layout, then reads the first 64 characters
			// row by row, so character 10 lands in mask[1, 2]. 'W' gives true, and a layout left
			// shorter than 64 characters throws.
			string cells = layout.Value
				.Replace(ResourceStrings.ResolveString(1898182037), string.Empty)
				.Replace(ResourceStrings.ResolveString(1898437200), string.Empty);
			bool[,] mask = new bool[8, 8];
			for (int i = 0; i < 64; i++)
			{
				mask[i / 8, i % 8] = cells[i] == 'W';
			}
			result.Add(layout.Key, mask);
		}
		return result;
	}

	public static bool[,] GetMask(PatternKind? kind)
	{
		if (!kind.HasValue)
		{
			return null;
		}

		if (!masks.TryGetValue(kind.Value, out bool[,] mask))
		{
			return null;
		}
		return mask;
	}

	/// <summary>
	/// Null, empty and unknown names all map to PatternKind.Clear rather than throwing.
	/// </summary>
	public static PatternKind ParsePiece(string name)
	{
		if (string.IsNullOrEmpty(name))
		{
			return PatternKind.Clear;
		}

		if (kindsByName.TryGetValue(name, out PatternKind kind))
		{
			return kind;
		}
		return PatternKind.Clear;
	}

	/// <summary>
	/// One alias step is applied before the name lookup; kinds with no name get a fixed fallback
	/// string.
	/// </summary>
	public static string GetName(PatternKind kind)
	{
		if (aliases.TryGetValue(kind, out PatternKind alias))
		{
			kind = alias;
		}

		if (names.TryGetValue(kind, out string name))
		{
			return name;
		}
		return ResourceStrings.ResolveString(1898182029);
	}
}
