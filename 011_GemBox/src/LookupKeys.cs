/// <summary>
/// Holds two lookup strings that are fetched once from the shared string table, when the type is
/// first used.
/// </summary>
static class LookupKeys
{
    public static readonly string PrimaryKey;
    public static readonly string SecondaryKey;
    static LookupKeys()
    {
        PrimaryKey = StringTable.bvwc(-1060889439);
        SecondaryKey = StringTable.bvwc(-1060889365);
    }
}
