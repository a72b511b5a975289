/*
 * Maps each built-in pivot style enum value to its text name and back. The forward table comes
 * from the enum's descriptions, and the reverse table inverts it and ignores case, so a name in
 * any casing resolves to the same value.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GemBox.Spreadsheet.PivotTables
{
	static class BuiltInPivotStyles
	{
		public static string FromBuiltInName(BuiltInPivotStyleName builtInName)
		{
			// Throws KeyNotFoundException for an enum value that has no entry in the forward
			// table.
			return fromBuiltInNames[builtInName];
		}

		public static bool TryToBuiltInName(string name, out BuiltInPivotStyleName builtInName)
		{
			// Null is swapped for an empty string because a dictionary lookup with a null key
			// throws ArgumentNullException; on a miss the method returns false and the out value
			// is default.
			return toBuiltInNames.TryGetValue(name ?? string.Empty, out builtInName);
		}

		public static bool IsBuiltInName(string name)
		{
			return name is not null && toBuiltInNames.ContainsKey(name);
		}

		/// <summary>
		/// Field initializers run in the order they are written, so this table must come before
		/// toBuiltInNames, which reads it.
		/// </summary>
		private static readonly IDictionary<BuiltInPivotStyleName, string> fromBuiltInNames = EnumHelper.ToDescriptionDictionary<BuiltInPivotStyleName>(true);
		/// <summary>
		/// Built with OrdinalIgnoreCase, so two descriptions that differ only in case would make
		/// ToDictionary throw during type initialization.
		/// </summary>
		private static readonly IDictionary<string, BuiltInPivotStyleName> toBuiltInNames = fromBuiltInNames.ToDictionary(pair => pair.Value, pair => pair.Key, StringComparer.OrdinalIgnoreCase);
	}
}
