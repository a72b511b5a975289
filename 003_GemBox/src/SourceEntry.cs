/// <summary>
/// Holds a parent serializable plus a key and title, all set by the constructor, and a mutable flag
/// that starts false; note that the constructor takes title before key.
/// </summary>
internal sealed class SourceEntry
{
    private IStreamSerializable parent;
    private readonly string key;
    private readonly string title;
    private bool flagged;

    public SourceEntry(IStreamSerializable parent, string title, string key)
    {
        SetParent(parent);
        this.title = title;
        this.key = key;
    }

    public IStreamSerializable GetParent()
    {
        return parent;
    }

    /// <summary>
    /// The setter is private, so the parent can only be set through the constructor.
    /// </summary>
    private void SetParent(IStreamSerializable value)
    {
        parent = value;
    }

    public string GetKey()
    {
        return key;
    }

    public string GetTitle()
    {
        return title;
    }

    public bool IsFlagged()
    {
        return flagged;
    }

    public void SetFlagged(bool value)
    {
        flagged = value;
    }
}
