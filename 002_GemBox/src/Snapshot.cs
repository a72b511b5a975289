/// <summary>
/// Frame state with an index, a depth and a GIF disposal method; Clone copies all three fields into
/// a new instance.
/// </summary>
internal sealed class Snapshot : CloneableBase
{
    private int index;
    private int depth;
    private GifDisposalMethod tag;

    public Snapshot()
    {
    }

    private Snapshot(Snapshot other)
    {
        SetIndex(other.GetIndex());
        SetDepth(other.GetDepth());
        SetTag(other.GetTag());
    }

    public int GetIndex() => index;

    public void SetIndex(int value)
    {
        index = value;
    }

    public int GetDepth() => depth;

    public void SetDepth(int value)
    {
        depth = value;
    }

    public GifDisposalMethod GetTag() => tag;

    public void SetTag(GifDisposalMethod value)
    {
        tag = value;
    }

    public CloneableBase Clone() => new Snapshot(this);
}
