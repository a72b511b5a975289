internal sealed partial class NamedStringTable : StringTable
{
    public NamedStringTable(string name)
    {
        // Stores the name as given; null is not rejected here.
        this.name = name;
    }
}
