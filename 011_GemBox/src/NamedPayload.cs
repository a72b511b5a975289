/// <summary>
/// Immutable holder of a name, a path, a byte payload and a DataItem array, set once by the
/// constructor and returned by getters. The arrays are stored and returned as the same objects, so
/// their contents can still change.
/// </summary>
internal sealed class NamedPayload
{
    public NamedPayload(string name, string path, byte[] payload, DataItem[] items)
    {
        this.name = name;
        this.path = path;
        this.payload = payload;
        this.items = items;
    }
    private readonly string name;
    private readonly string path;
    private readonly byte[] payload;
    private readonly DataItem[] items;
    public string GetName()
    {
        return this.name;
    }
    public string GetPath()
    {
        return this.path;
    }
    public byte[] GetPayload()
    {
        return this.payload;
    }
    public DataItem[] GetItems()
    {
        return this.items;
    }
}
