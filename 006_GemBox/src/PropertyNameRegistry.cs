/*
 * Holds a fixed set of eight names read from resource strings and passed, with this class's type,
 * to XmlNameTableExtensions.ToNameList; the result is built once during static initialization.
 */
using System.Collections.Generic;

internal static class PropertyNameRegistry
{
	public static readonly IEnumerable<string> PropertyNames =
		XmlNameTableExtensions.ToNameList(typeof(PropertyNameRegistry), new string[]
		{
			ResourceStrings.GetString(-1865215965),
			ResourceStrings.GetString(-1865215940),
			ResourceStrings.GetString(-1865214161),
			ResourceStrings.GetString(-1865214191),
			ResourceStrings.GetString(-1865083122),
			ResourceStrings.GetString(-1865214096),
			ResourceStrings.GetString(-1865214036),
			ResourceStrings.GetString(-1865214050)
		});
}
