/// <summary>
/// A mutable holder for a name and a fill value, plus an item array fixed at construction.
/// </summary>
internal sealed class NamedItemGroup2
{
    private string name;
    private DocumentInfo fill;
    private readonly Element4[] items;
    public NamedItemGroup2(string name, DocumentInfo fill, Element4[] items)
    {
        this.SetName(name);
        this.SetFill(fill);
        // The array reference is kept as given, so GetItems returns the caller's own array.
        this.items = items;
    }
    public string GetName()
    {
        return name;
    }
    public void SetName(string value)
    {
        name = value;
    }
    public DocumentInfo GetFill()
    {
        return fill;
    }
    public void SetFill(DocumentInfo value)
    {
        fill = value;
    }
    public Element4[] GetItems()
    {
        return items;
    }
}
