/// <summary>
/// Joins two graphs in sequence, left then right, and derives the pair's sets from theirs. The
/// constructor stores them as children 0 and 1, which GetLeft and GetRight read back with casts.
/// The pair is a leaf only when both sides are. The true set takes in the right side's set only
/// when the left is a leaf, and the last set does the reverse. Validate links the two halves by
/// giving every node in the left's last set the right's whole true set as children.
/// </summary>
internal sealed class GraphBuilder : NodeGroup, Graph, INode2, System.Collections.Generic.IEnumerable<INode2>
{
	public GraphBuilder(Graph code1, Graph code2)
	{
		this.GetChildren2().Add((INode2)code1);
		this.GetChildren2().Add((INode2)code2);
	}
	public Graph GetLeft()
	{
		return (Graph)this[0];
	}
	public Graph GetRight()
	{
		return (Graph)this[1];
	}
	[System.Runtime.CompilerServices.SpecialName]
	public override bool IsLeaf()
	{
		return this.GetLeft().IsLeaf() && this.GetRight().IsLeaf();
	}
	[System.Runtime.CompilerServices.SpecialName]
	public System.Collections.Generic.HashSet<INode2> GetTrueSet()
	{
		var result = this.GetLeft().GetTrueSet();
		if (this.GetLeft().IsLeaf())
		{
			result = SetHelper.Union(result, this.GetRight().GetTrueSet());
		}
		return result;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public System.Collections.Generic.HashSet<INode2> GetLastSet()
	{
		var result = this.GetRight().GetLastSet();
		if (this.GetRight().IsLeaf())
		{
			result = SetHelper.Union(result, this.GetLeft().GetLastSet());
		}
		return result;
	}
	public override void Validate()
	{
		base.Validate();
		// Runs after the base validation; the result lands in the children of the left side's last
		// nodes, not in this node.
		foreach (var node in this.GetLeft().GetLastSet())
		{
			SetHelper.AddAll(node.GetChildren(), this.GetRight().GetTrueSet());
		}
	}
	public override INode2 GetParent()
	{
		// Builds a new pair from each side's parent; both parents must cast to Graph or this
		// throws.
		return new GraphBuilder((Graph)this.GetLeft().GetParent(), (Graph)this.GetRight().GetParent());
	}
}
internal readonly struct CodestreamSegment
{
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly long objectNumber;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly MarkerCode container;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly int generation;
	public CodestreamSegment(long start, MarkerCode coordinates, int spanLength)
	{
		this.objectNumber = start;
		this.container = coordinates;
		this.generation = spanLength;
	}
	public long ObjectNumber()
	{
		return this.objectNumber;
	}
	public MarkerCode Container()
	{
		return this.container;
	}
	public int Generation()
	{
		return this.generation;
	}
	public override string ToString()
	{
		var result = this.Container().ToString() + ResourceStrings.GetString(-1865205970) + BitOps.ToInteger<MarkerCode>(this.Container()) + ResourceStrings.GetString(-1865221033);
		// The suffix is added only when the generation is positive and is formatted with the
		// invariant culture so it does not vary by locale.
		if (this.Generation() > 0)
		{
			result += ResourceStrings.GetString(-1864927155)
	+ this.Generation().ToString((System.IFormatProvider)System.Globalization.CultureInfo.InvariantCulture);
		}
		return result;
	}
}
