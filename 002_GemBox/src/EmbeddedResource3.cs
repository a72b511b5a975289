
internal sealed class EmbeddedResource3
{
    private readonly string key;
    private readonly string label;
    private readonly byte[] data;
    private readonly ContentDescriptor[] glyphs;

    public EmbeddedResource3(string key, string label, byte[] data, ContentDescriptor[] glyphs)
    {
        this.key = key;
        this.label = label;
        this.data = data;
        this.glyphs = glyphs;
    }

    public string GetKey()
    {
        return key;
    }

    public string GetLabel()
    {
        return label;
    }

    public byte[] GetData()
    {
        return data;
    }

    public ContentDescriptor[] GetGlyphs()
    {
        return glyphs;
    }
}
