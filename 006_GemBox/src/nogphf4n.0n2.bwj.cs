/*
 * A graph node identified by a name that keeps its own successor and predecessor sets. The sets
 * are exposed only through the explicit Graph interface, and callers who receive them can change
 * them.
 */
using System.Collections.Generic;
using System.Diagnostics;

internal sealed class NamedNode : NodeGroup, Graph, INode2, IEnumerable<INode2>, System.Collections.IEnumerable
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly string name;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly HashSet<INode2> successors = new HashSet<INode2>();

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly HashSet<INode2> predecessors = new HashSet<INode2>();

	public NamedNode(string name)
	{
		this.name = name;
	}

	public string GetName()
	{
		return name;
	}

	HashSet<INode2> Graph.GetSuccessors()
	{
		return successors;
	}

	HashSet<INode2> Graph.GetPredecessors()
	{
		return predecessors;
	}

	/// <summary>
	/// Returns a new node carrying only this name, with empty edge sets.
	/// </summary>
	public override INode2 GetParent()
	{
		return new NamedNode(this.GetName());
	}
}
