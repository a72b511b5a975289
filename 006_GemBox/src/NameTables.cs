/// <summary>
/// Builds Table once in the static constructor by passing two resource-string pairs to ccji and
/// taking the result of ccjk.
/// </summary>
static class NameTables
{
    public static readonly NameTableBuilder Table;

    static NameTables ()
    {
        var builder = new NameTableBuilder ();

        builder.ccji (ResourceStrings.GetString(-1865305205), ResourceStrings.GetString(-1865216642));
        builder.ccji (ResourceStrings.GetString(-1865305120), ResourceStrings.GetString(-1865305152));
        Table = builder.ccjk ();
    }
}
