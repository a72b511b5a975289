/// <summary>
/// Plain field holder with no behavior, linking a list node, bounds and items to neighbouring
/// PathData and child layout nodes.
/// </summary>
internal sealed class PathData
{
    public ListNode Node;
    public int Index;
    public ItemList Items = new(0);
    public iit Data;
    public BoundingBox2 Bounds;
    public bool IsLeaf;
    public PathData Previous, Next;
    public System.Collections.Generic.List<int> Values;
    public LayoutNode2 Left, Right;
}
