/// <summary>
/// Mutable holder of an image reader, an index and a count, with plain getters and setters. Nothing
/// ties the index to the count, and a new instance starts with a null reader and zeros.
/// </summary>
internal sealed class PageState : jsm
{
    private IImageReader context;
    private int index;
    private int count;

    public PageState()
    {
    }

    public IImageReader GetContext()
    {
        return this.context;
    }

    public void SetContext(IImageReader value)
    {
        this.context = value;
    }

    public int GetIndex()
    {
        return this.index;
    }

    public void SetIndex(int value)
    {
        this.index = value;
    }

    public int GetCount()
    {
        return this.count;
    }

    public void SetCount(int value)
    {
        this.count = value;
    }
}
