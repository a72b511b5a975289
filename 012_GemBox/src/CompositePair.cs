/*
 * Joins two child groups in sequence and works out the first and last positions of the pair, with
 * IsLeaf marking a group that can be passed over. Reset links each last position of the first
 * child to every first position of the second.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;

internal sealed class CompositePair : ExpressionBase, IGroupNode, GraphNode, IEnumerable<GraphNode>, System.Collections.IEnumerable
{
    public CompositePair(IGroupNode first, IGroupNode second) : base()
    {
        GetChildren().Add((GraphNode)first);
        GetChildren().Add((GraphNode)second);
    }

    public IGroupNode GetFirst() => (IGroupNode)base[0];

    public IGroupNode GetSecond() => (IGroupNode)base[1];

    [SpecialName]
    public override bool IsLeaf() => GetFirst().IsLeaf() && GetSecond().IsLeaf();

    [SpecialName]
    public HashSet<GraphNode> GetFirstPositions()
    {
        // First positions come from the first child, plus the second child's when the first one
        // can be passed over.
        HashSet<GraphNode> hashSet = GetFirst().GetFirstPositions();
        if (GetFirst().IsLeaf())
        {
            hashSet = DataOps.Union(hashSet, GetSecond().GetFirstPositions());
        }

        return hashSet;
    }

    [SpecialName]
    public HashSet<GraphNode> GetLastPositions()
    {
        // Mirrors GetFirstPositions: last positions come from the second child, plus the first
        // child's when the second can be passed over.
        HashSet<GraphNode> hashSet = GetSecond().GetLastPositions();
        if (GetSecond().IsLeaf())
        {
            hashSet = DataOps.Union(hashSet, GetFirst().GetLastPositions());
        }

        return hashSet;
    }

    public override void Reset()
    {
        base.Reset();
        // The base reset runs first, and then the second child's first positions are merged into
        // the descendant set of each last position of the first child.
        foreach (GraphNode item in GetFirst().GetLastPositions())
        {
            DataOps.UnionInto(item.GetDescendants(), GetSecond().GetFirstPositions());
        }
    }

    /// <summary>
    /// Both children are cloned, so the copy shares no nodes with the original.
    /// </summary>
    public override GraphNode Clone() => new CompositePair((IGroupNode)GetFirst().Clone(), (IGroupNode)GetSecond().Clone());
}
