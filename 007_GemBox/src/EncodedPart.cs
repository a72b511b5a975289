/// <summary>
/// Holds a part's name, content ID, raw bytes and child TaggedValue array, each set once by the
/// constructor and returned by its getter as the same reference, so the arrays are not copied.
/// </summary>
internal sealed class EncodedPart
{
    private readonly string _name;
    private readonly string _contentId;
    private readonly byte[] _data;
    private readonly TaggedValue[] _children;

    public EncodedPart(string name, string contentId, byte[] data, TaggedValue[] children)
    {
        _name = name;
        _contentId = contentId;
        _data = data;
        _children = children;
    }

    public string GetName()
    {
	    return _name;
    }

    public string GetContentId()
    {
	    return _contentId;
    }

    public byte[] GetData()
    {
	    return _data;
    }

    public TaggedValue[] GetChildren()
    {
	    return _children;
    }
}
