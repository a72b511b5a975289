/*
 * Keeps a group name plus two sets of nodes, its members and its observers. IExpression callers
 * reach the sets through the explicit interface methods, which hand out the live sets rather than
 * copies.
 */
using System.Collections.Generic;

internal sealed class NamedNodeGroup(string name) : NodeCollection, IExpression, INode
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly string groupName = name;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly HashSet<INode> members = new HashSet<INode>();

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly HashSet<INode> observers = new HashSet<INode>();

    public string GetGroupName() => this.groupName;

    HashSet<INode> IExpression.GetMembers()
    {
        return this.members;
    }

    HashSet<INode> IExpression.GetObservers()
    {
        return this.observers;
    }

    /// <summary>
    /// The new group has the same name but empty member and observer sets, so nothing from this
    /// instance's sets carries over.
    /// </summary>
    public override INode CreateNode() // === Clone.
    {
        return new NamedNodeGroup(this.GetGroupName());
    }
}
