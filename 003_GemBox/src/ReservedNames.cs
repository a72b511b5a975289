/*
 * Holds two fixed lists of names from the string table, exposed as IEnumerable over arrays.
 */
using System.Collections.Generic;

internal static class ReservedNames
{
	public static readonly IEnumerable<string> PrimaryNames = new[] { StringTable.GetLabel(-535589410), StringTable.GetLabel(-535589425) };

	public static readonly IEnumerable<string> SecondaryNames = new[] { StringTable.GetLabel(-535589391), StringTable.GetLabel(-535589397),
		StringTable.GetLabel(-535589402) };
}
