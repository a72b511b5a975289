using System;
using System.Buffers;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using GemBox.Spreadsheet;
using GemBox.Spreadsheet.Tables;
using GemBox.Spreadsheet.Vba;
using GemBox.Spreadsheet.CalculationEngine;


internal static class TableStyleNames
{
	private static readonly Dictionary<BuiltInTableStyleName, string> namesByStyle;

	private static readonly Dictionary<string, BuiltInTableStyleName> stylesByName;

	public static string GetStyleName(BuiltInTableStyleName style)
	{
		// Throws KeyNotFoundException for a style that has no entry.
		return namesByStyle[style];
	}

	public static bool TryGetStyleName(string name, out BuiltInTableStyleName style)
	{
		// A null name is looked up as an empty string, so TryGetValue does not throw.
		return stylesByName.TryGetValue(name ?? string.Empty, out style);
	}

	public static bool ContainsStyleName(string name)
	{
		return name != null && stylesByName.ContainsKey(name);
	}
}
