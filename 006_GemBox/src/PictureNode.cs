/// <summary>
/// Adds an image reader, an orientation and a start/end index pair as plain get/set state on top of
/// ParseState2. Nothing here checks that the start comes before the end or that any value has been
/// set.
/// </summary>
internal sealed class PictureNode : ParseState2
{
    private IImageReader sourceNode;
    private Orientation3 targetNode;
    private int startIndex;
    private int endIndex;

    public PictureNode()
    {
    }

    public IImageReader GetSourceNode()
    {
        return this.sourceNode;
    }

    public void SetSourceNode(IImageReader taArgs)
    {
        this.sourceNode = taArgs;
    }

    public Orientation3 GetTargetNode()
    {
        return this.targetNode;
    }

    public void SetTargetNode(Orientation3 args)
    {
        this.targetNode = args;
    }

    public int GetStartIndex()
    {
        return this.startIndex;
    }

    public void SetStartIndex(int idx)
    {
        this.startIndex = idx;
    }

    public int GetEndIndex()
    {
        return this.endIndex;
    }

    public void SetEndIndex(int cnt)
    {
        this.endIndex = cnt;
    }
}
