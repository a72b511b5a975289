/// <summary>
/// Stateless source of two fixed StringTable labels, the static name lists StaticNames.bpvy and
/// bpvz, and a new ListItem per CreateItem call. GetInstance shares one instance, though the public
/// constructor allows more.
/// </summary>
internal sealed class DefaultGroup : IKeyedSource<ListItem>, IStringList
{
    public DefaultGroup()
    {
    }

    private static readonly DefaultGroup instance = new DefaultGroup();
    public static DefaultGroup GetInstance() { return instance; }

    public string GetLabel()
    {
        return StringTable.GetLabel(-535586308);
    }

    public string GetTitle()
    {
        return StringTable.GetLabel(-535586314);
    }

    public System.Collections.Generic.IEnumerable<string> GetPrimaryNames()
    {
        return StaticNames.bpvy;
    }

    public System.Collections.Generic.IEnumerable<string> GetSecondaryNames()
    {
        return StaticNames.bpvz;
    }

    public ListItem CreateItem()
    {
        return new ListItem();
    }
}
