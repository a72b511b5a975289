/// <summary>
/// A mutable node with parent and next links, label endpoints, bounds and layout data; its element
/// list starts empty and its index list starts null.
/// </summary>
internal sealed class LabelLayoutNode {
    public int index;
    public LabelLayoutNode parent;
    public PointRef startLabel;
    public PointRef endLabel;
    public ReferenceItem bounds;

    public LayoutAttributes attributes;
    public RingContext layout;

    public ElementList2 elements = new ElementList2(0);

    public bool processed;
    public System.Collections.Generic.List<int> indices;
    public LabelLayoutNode next;
}
