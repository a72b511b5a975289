/*
 * Builds a shared OidMap of six string pairs once, in the static constructor, and publishes the
 * built result as Mappings.
 */
using System.Numerics;

internal static class NameTables
{
	public static readonly OidMap Mappings;

	static NameTables()
	{
		var map = new OidMap();
		map.Add(ResourceStrings.ResolveString(1898327336), ResourceStrings.ResolveString(1898327467));
		map.Add(ResourceStrings.ResolveString(1898329402), ResourceStrings.ResolveString(1898327501));
		map.Add(ResourceStrings.ResolveString(1898329379), ResourceStrings.ResolveString(1898327535));
		map.Add(ResourceStrings.ResolveString(1898327352), ResourceStrings.ResolveString(1898327522));
		map.Add(ResourceStrings.ResolveString(1898327376), ResourceStrings.ResolveString(1898324486));
		map.Add(ResourceStrings.ResolveString(1898327413), ResourceStrings.ResolveString(1898324531));
		// Mappings receives the result of Build rather than the map being filled, so only the
		// finished table is exposed.
		Mappings = map.Build();
	}
}
