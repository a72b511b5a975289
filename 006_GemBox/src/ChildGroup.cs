/// <summary>
/// Mirrors an Archive as a node tree: FromGroup walks it via bqnb, turning each Leaf into a node
/// through NodeFactory.bety and each nested Archive into a recursive ChildGroup, while any other
/// item throws. Evaluate evaluates every child, in list order, into the Archive that bqna returns;
/// Clone copies the children deeply.
/// </summary>
internal sealed class ChildGroup : INode
{
	private System.Collections.Generic.IList<INode> children;

	public System.Collections.Generic.IList<INode> GetChildren()
	{
		return children;
	}

	public void SetChildren(System.Collections.Generic.IList<INode> value)
	{
		children = value;
	}

	private void AddChild(IVisitorItem item)
	{
		INode child = item is Leaf leaf ? NodeFactory.bety(leaf) : (item is Archive archive ? FromGroup(archive) : throw new System.InvalidOperationException());
		GetChildren().Add(child);
	}

	public static ChildGroup FromGroup(Archive group)
	{
		ChildGroup childGroup = new ChildGroup();
		childGroup.ablo(group.cdhu());
		// The list must exist before bqnb runs, because each AddChild callback appends to it
		// through GetChildren.
		childGroup.SetChildren(new System.Collections.Generic.List<INode>());
		group.bqnb(childGroup.AddChild, false);
		return childGroup;
	}

	public override IVisitorItem Evaluate(Archive archive)
	{
		Archive result = archive.bqna(abln());
		System.Collections.Generic.IList<INode> collection = GetChildren();
		foreach (INode item in collection)
		{
			item.Evaluate(result);
		}
		return result;
	}

	public override INode Clone()
	{
		ChildGroup childGroup = new ChildGroup();
		childGroup.ablo(abln());
		childGroup.SetChildren(System.Linq.Enumerable.ToList(System.Linq.Enumerable.Select(GetChildren(), (INode o) => o.Clone())));
		return childGroup;
	}
}
