/*
 * A quad-tree node that links to a parent and up to four children. `Subdivide` may run once per
 * node: it records the two source elements, creates four children that point back to this node,
 * runs `OnSubdivided`, and returns the first child.
 */
using System;

internal sealed class QuadTreeNode : TreeNodeBase
{
    private QuadTreeNode parent;
    private QuadTreeNode firstChild;
    private QuadTreeNode secondChild;
    private QuadTreeNode thirdChild;
    private QuadTreeNode fourthChild;

    public SurfaceBase firstSource;
    public SurfaceBase secondSource;
    public int depth;

    public QuadTreeNode()
    {
    }

    public QuadTreeNode(int idxAnn, int p0, int p1, int p2, int p3, Element3[] annPts, Element3[] bMod)
        : base(idxAnn, p0, p1, p2, p3, annPts, bMod)
    {
    }

    public override TreeNodeBase GetParent()
    {
        return parent;
    }

    public override TreeNodeBase GetFirstChild()
    {
        return firstChild;
    }

    public override TreeNodeBase GetSecondChild()
    {
        return secondChild;
    }

    public override TreeNodeBase GetThirdChild()
    {
        return thirdChild;
    }

    public override TreeNodeBase GetFourthChild()
    {
        return fourthChild;
    }

    public override Element3 GetFirstSource()
    {
        return firstSource;
    }

    public override Element3 GetSecondSource()
    {
        return secondSource;
    }

    protected internal override TreeNodeBase Subdivide(Element3 first, Element3 second)
    {
        // A second subdivision of the same node throws `ArgumentException`.
        if (subdivided)
            throw new System.ArgumentException();
        else
            subdivided = true;

        // Both sources must be `SurfaceBase` instances; any other `Element3` makes the cast throw.
        firstSource = (SurfaceBase)first;
        secondSource = (SurfaceBase)second;

        firstChild = new QuadTreeNode();
        thirdChild = new QuadTreeNode();
        secondChild = new QuadTreeNode();
        fourthChild = new QuadTreeNode();

        firstChild.parent = this;
        secondChild.parent = this;
        thirdChild.parent = this;
        fourthChild.parent = this;

        OnSubdivided();

        // The first child is returned so the caller can continue from there.
        return firstChild;
    }
}
