/// <summary>
/// Builds one static OidMap at type initialisation from eight pairs of resource strings and exposes
/// the built result as NameTable.
/// </summary>
internal static class LookupTables {
    public static readonly OidMap NameTable;
    static LookupTables() {
        OidMap map = new OidMap();
        map.Add(ResourceStrings.ResolveString(1898331604), ResourceStrings.ResolveString(1898331647));
        map.Add(ResourceStrings.ResolveString(1898331625), ResourceStrings.ResolveString(1898328588));
        map.Add(ResourceStrings.ResolveString(1898328632), ResourceStrings.ResolveString(1898328611));
        map.Add(ResourceStrings.ResolveString(1898328653), ResourceStrings.ResolveString(1898328688));
        map.Add(ResourceStrings.ResolveString(1898328722), ResourceStrings.ResolveString(1898328755));
        map.Add(ResourceStrings.ResolveString(1898328788), ResourceStrings.ResolveString(1898328821));
        map.Add(ResourceStrings.ResolveString(1898328856), ResourceStrings.ResolveString(1898328889));
        map.Add(ResourceStrings.ResolveString(1898328872), ResourceStrings.ResolveString(1898328905));
        // NameTable is assigned only after every pair is added, so readers see the output of
        // Build, not the map while it is being filled.
        NameTable = map.Build();
    }
}
