/// <summary>
/// Mutable node with element ids, position, weight, ordering values, parent, sibling and child
/// links, layout data and metadata for a tree of label layout entries.
/// </summary>
internal sealed class PointRef
{
public ElementId StartId, EndId;
public long Position;
public double Weight;
public int Index,Level,Order;
public LabelLayoutNode Node;
public PointRef Previous,Parent,Next;
public PointRef FirstChild,LastChild;
public LayoutData Layout;
public NodeMetadata Metadata;
internal bool IsVisited;
internal PageSide Side;
public PointRef(){}
}
