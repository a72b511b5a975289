/*
 * Holds two fixed name lists, of two and three strings. They are resolved from the resource table
 * when the type is initialised and exposed as IEnumerable<string>.
 */
using System.Collections.Generic;

internal static class NameLists
{
	public static readonly IEnumerable<string> PrimaryNames = new string[2]
	{
		ResourceStrings.ResolveString(1898425771),
		ResourceStrings.ResolveString(1898425819)
	};

	public static readonly IEnumerable<string> SecondaryNames = new string[3]
	{
		ResourceStrings.ResolveString(1898425853),
		ResourceStrings.ResolveString(1898425846),
		ResourceStrings.ResolveString(1898425832)
	};
}
