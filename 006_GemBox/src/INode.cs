/// <summary>
/// Base node with a settable string label; subclasses must supply an Archive renderer and a copy of
/// themselves.
/// </summary>
internal abstract class INode
{
    private string label;

    public abstract IVisitorItem CreateRenderer(Archive archive);

    public abstract INode CreateCopy();

    protected INode()
    {
    }

    public string GetLabel()
    {
        return label;
    }

    public void SetLabel(string value)
    {
        label = value;
    }
}
