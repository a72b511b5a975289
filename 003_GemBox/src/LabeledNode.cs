/// <summary>
/// Abstract base holding a settable string label. Subclasses build a SortableItem from
/// CompoundStorage and supply their own Clone.
/// </summary>
internal abstract class LabeledNode
{
    private string label;

    protected LabeledNode() { }

    public string GetLabel()
        => label;
    public void SetLabel(string value)
        => label = value;

    public abstract SortableItem CreateItem(CompoundStorage p0);
    public abstract LabeledNode Clone();
}
