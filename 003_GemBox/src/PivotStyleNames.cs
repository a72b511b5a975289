/*
 * Maps built-in pivot style values to their names and back, using one dictionary for each
 * direction.
 */
using GemBox.Spreadsheet.PivotTables;
using System.Collections.Generic;

internal static class PivotStyleNames
{
	private static readonly Dictionary<BuiltInPivotStyleName, string> namesByStyle;
	private static readonly Dictionary<string, BuiltInPivotStyleName> stylesByName;

	public static string GetStyleName(BuiltInPivotStyleName style)
	{
		return namesByStyle[style];
	}

	public static bool TryGetStyle(string name, out BuiltInPivotStyleName style)
	{
		// A null name is looked up as the empty string, because Dictionary keys cannot be null.
		return stylesByName.TryGetValue(name ?? string.Empty, out style);
	}

	public static bool ContainsStyleName(string name)
	{
		return name != null && stylesByName.ContainsKey(name);
	}
}
