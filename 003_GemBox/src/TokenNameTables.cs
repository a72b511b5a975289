/// <summary>
/// Builds a six-pair label lookup once in the static constructor, adding each pair to a builder and
/// publishing only the built result, so readers see the complete map on first use of the type.
/// </summary>
static class TokenNameTables
{
    public static readonly LookupBuilder TokenNameMap;

    static TokenNameTables()
    {
        LookupBuilder local = new LookupBuilder();
        local.Add(StringTable.GetLabel(-535780877), StringTable.GetLabel(-535781002));
        local.Add(StringTable.GetLabel(-535782094), StringTable.GetLabel(-535781232));
        local.Add(StringTable.GetLabel(-535782053), StringTable.GetLabel(-535781198));
        local.Add(StringTable.GetLabel(-535780925), StringTable.GetLabel(-535781203));
        local.Add(StringTable.GetLabel(-535781093), StringTable.GetLabel(-535781175));
        local.Add(StringTable.GetLabel(-535781064), StringTable.GetLabel(-535781122));
        TokenNameMap = local.Build();
    }
}
