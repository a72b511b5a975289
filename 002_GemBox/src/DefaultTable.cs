/// <summary>
/// Builds a shared OidMap once in the static constructor, from three added string pairs plus one
/// chained pair, and exposes the result as Table.
/// </summary>
internal static class DefaultTable
{ 
	public static readonly OidMap Table;
	static DefaultTable()
	{
		OidMap map = new OidMap();
		map.Add(ResourceStrings.ResolveString(1898331329), ResourceStrings.ResolveString(1898331364));
		map.Add(ResourceStrings.ResolveString(1898331422), ResourceStrings.ResolveString(1898331398));
		map.Add(ResourceStrings.ResolveString(1898331448), ResourceStrings.ResolveString(1898331424));
		Table = map.AddChained(ResourceStrings.ResolveString(1898331476), ResourceStrings.ResolveString(1898331448)).Build();
	}
}
