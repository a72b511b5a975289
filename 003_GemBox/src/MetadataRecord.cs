/// <summary>
/// Record with a type name and one group of fields, filled by one of four factory methods.
/// CreateNamed sets only the name, CreateIndexed sets the value, indices and path, and
/// CreateFormatted sets the format and label; each of these three takes its type name from a fixed
/// StringTable label. CreateBinary takes the type name from the caller and stores the data. Fields
/// the chosen factory does not set stay null, so GetTypeName tells a reader which getters hold
/// values. The setters are private, so nothing changes after creation except through the arrays,
/// which the getters return without copying.
/// </summary>
internal sealed class MetadataRecord
{
    private readonly string typeName;
    private string name;
    private string value;
    private int[] indices;
    private string path;
    private string format;
    private string label;
    private byte[] data;

    private MetadataRecord(string typeName)
    {
        this.typeName = typeName;
    }

    public string GetTypeName() 
        => typeName;

    public string GetName() 
        => name;

    private void SetName(string value)
    {
        name = value;
    }

    public string GetValue() 
        => value;

    private void SetValue(string value)
    {
        this.value = value;
    }

    public int[] GetIndices() 
        => indices;

    private void SetIndices(int[] value)
    {
        indices = value;
    }

    public string GetPath() 
        => path;

    private void SetPath(string value)
    {
        path = value;
    }

    public string GetFormat() 
        => format;

    private void SetFormat(string value)
    {
        format = value;
    }

    public string GetLabel() 
        => label;

    private void SetLabel(string value)
    {
        label = value;
    }

    public byte[] GetData()
        => data;

    private void SetData(byte[] value)
    {
        data = value;
    }

    /// <summary>
    /// Passes the name through unchecked; a null name is stored as null.
    /// </summary>
    public static MetadataRecord CreateNamed(string name)
    {
        MetadataRecord record = new MetadataRecord(StringTable.GetLabel(-535783838));
        record.SetName(name);

        return record;
    }

    public static MetadataRecord CreateIndexed(
        string value, int[] indices, string path)
    {
        MetadataRecord record = new MetadataRecord(StringTable.GetLabel(-535783038));
        record.SetValue(value);
        record.SetIndices(indices);
        record.SetPath(path);

        return record;
    }

    public static MetadataRecord CreateFormatted(string format, string label)
    {
        MetadataRecord record = new MetadataRecord(StringTable.GetLabel(-535783006));
        record.SetFormat(format);
        record.SetLabel(label);

        return record;
    }

    /// <summary>
    /// Keeps the caller's array itself, so later changes to that array show through GetData.
    /// </summary>
    public static MetadataRecord CreateBinary(string typeName, byte[] data)
    {
        MetadataRecord record = new MetadataRecord(typeName);
        record.SetData(data);

        return record;
    }
}
