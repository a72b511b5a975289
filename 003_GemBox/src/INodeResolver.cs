/// <summary>
/// Binary tree node with left and right ClipRegion children, two weights and a parent link, plus
/// lookup of a DrawItem by containment test or by node search.
/// </summary>
internal interface INodeResolver
{
    ClipRegion GetLeftChild();
    void SetLeftChild(ClipRegion region);
    ClipRegion GetRightChild();
    void SetRightChild(ClipRegion region);
    double GetWeight();
    double GetSecondaryWeight();
    bool Contains(DrawItem item);
    ClipRegion FindNode(DrawItem item);
    INodeResolver GetParent();
}
