/*
 * Builds, once at type initialization, a name sequence from six StringTable entries tied to the
 * ResourceNames type.
 */
using System.Collections.Generic;

internal static class ResourceNames
{
	public static readonly IEnumerable<string> Names = XmlNameTableExtensions.AsNames(typeof(ResourceNames), new string[]
	{
		StringTable.Get(-1060937127),
		StringTable.Get(-1060936805),
		StringTable.Get(-1060936724),
		StringTable.Get(-1060936709),
		StringTable.Get(-1060936760),
		StringTable.Get(-1060936737),
	});
}
