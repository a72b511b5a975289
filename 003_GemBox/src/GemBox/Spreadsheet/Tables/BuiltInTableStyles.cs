/*
 * Maps built-in table style enum values to their description strings and back. The reverse lookup
 * ignores case, so a style name in any casing resolves to the same enum value.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GemBox.Spreadsheet.Tables
{
	internal static class BuiltInTableStyles
	{
		private static readonly IDictionary<BuiltInTableStyleName, string> fromBuiltInNames = EnumHelper.ToDescriptionDictionary<BuiltInTableStyleName>(true);

		private static readonly IDictionary<string, BuiltInTableStyleName> toBuiltInNames = fromBuiltInNames.ToDictionary(pair => pair.Value, pair => pair.Key, StringComparer.OrdinalIgnoreCase);

		public static string FromBuiltInName(BuiltInTableStyleName builtInName)
		{
			return fromBuiltInNames[builtInName];
		}

		public static bool TryToBuiltInName(string name, out BuiltInTableStyleName builtInName)
		{
			// Null is looked up as an empty key because Dictionary lookups throw on a null key.
			return toBuiltInNames.TryGetValue(name ?? string.Empty, out builtInName);
		}

		public static bool IsBuiltInName(string name)
		{
			return name != null && toBuiltInNames.ContainsKey(name);
		}
	}
}
