/*
 * Joins two group nodes as the children of one node that matches when either child matches. Its
 * node sets are the two children's sets combined through DataOps.aeow.
 */
using System.Collections.Generic;

internal sealed class CompositePredicate : ExpressionBase, IGroupNode
{
    public CompositePredicate(IGroupNode gposRule1, IGroupNode gposRule2)
    {
        // Children go in at positions 0 and 1, which First and Second read back, so this order
        // must not change.
        andq().Add((GraphNode)gposRule1);
        andq().Add((GraphNode)gposRule2);
    }

    public IGroupNode First() => (IGroupNode)this[0];

    public IGroupNode Second() => (IGroupNode)this[1];

    /// <summary>
    /// Second is not evaluated when First already matches.
    /// </summary>
    public override bool Matches() => First().Matches() || Second().Matches();

    public HashSet<GraphNode> CollectNodes() => DataOps.aeow(First().CollectNodes(), Second().CollectNodes());

    public HashSet<GraphNode> CollectLinkedNodes() => DataOps.aeow(First().CollectLinkedNodes(), Second().CollectLinkedNodes());

    public override GraphNode CloneTree() => new CompositePredicate((IGroupNode)First().CloneTree(), (IGroupNode)Second().CloneTree());
}
