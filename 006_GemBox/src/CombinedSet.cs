/*
 * Treats two Graph nodes as one node by making them its only two children. Each Graph query is
 * answered by asking both children and merging their two answers, either with SetHelper.nbc or
 * with a logical or.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;

internal sealed class CombinedSet : NodeGroup, Graph, INode2, IEnumerable<INode2>, System.Collections.IEnumerable
{
	public CombinedSet(Graph first, Graph second)
	{
		// GetFirst and GetSecond read children by position, so the first graph must be added
		// before the second.
		GetChildren2().Add(first);
		GetChildren2().Add(second);
	}

	public Graph GetFirst()
	{
		return (Graph)this[0];
	}

	public Graph GetSecond()
	{
		return (Graph)this[1];
	}

	[SpecialName]
	public override bool IsLeaf()
	{
		return GetFirst().IsLeaf() || GetSecond().IsLeaf();
	}

	[SpecialName]
	public HashSet<INode2> GetPrimarySet()
	{
		return SetHelper.nbc(GetFirst().GetPrimarySet(), GetSecond().GetPrimarySet());
	}

	[SpecialName]
	public HashSet<INode2> __n969b3a60dec2a7089b7b02f9()
	{
		return SetHelper.nbc(GetFirst().__n969b3a60dec2a7089b7b02f9(), GetSecond().__n969b3a60dec2a7089b7b02f9());
	}

	public override INode2 GetParent()
	{
		// Each parent is cast to Graph, so an InvalidCastException is thrown if either child's
		// parent is not a Graph.
		return new CombinedSet((Graph)GetFirst().GetParent(), (Graph)GetSecond().GetParent());
	}
}
