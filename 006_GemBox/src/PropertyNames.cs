/*
 * Holds one static sequence built from eleven resource strings. The strings and this type are
 * handed to XmlNameTableExtensions.ToNameList once, at type initialization, and its result is
 * exposed as Names.
 */
using System.Collections.Generic;

internal static class PropertyNames
{
	public static readonly IEnumerable<string> Names = XmlNameTableExtensions.ToNameList(typeof(PropertyNames), new[]
	{
		ResourceStrings.GetString(-1865215606),
		ResourceStrings.GetString(-1865215576),
		ResourceStrings.GetString(-1865215585),
		ResourceStrings.GetString(-1865215774),
		ResourceStrings.GetString(-1865215789),
		ResourceStrings.GetString(-1865214193),
		ResourceStrings.GetString(-1865214111),
		ResourceStrings.GetString(-1865214116),
		ResourceStrings.GetString(-1865214021),
		ResourceStrings.GetString(-1865264271),
		ResourceStrings.GetString(-1865273197)
	});
}
