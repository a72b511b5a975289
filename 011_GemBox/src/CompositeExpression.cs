/// <summary>
/// A binary expression node whose items are the first and second expressions, in constructor order.
/// It is read-only only when both children are. The true set starts from the first child's and adds
/// the second's through SetOperations.bswg only when the first is read-only. The false set does the
/// same from the second child toward the first. VisitChildren, after the base visit, passes each
/// node of the first child's false set to SetOperations.bswh with the second child's true set.
/// CreateNode rebuilds the pair from fresh copies of both children.
/// </summary>
internal sealed class CompositeExpression : NodeCollection, IExpression, INode, System.Collections.Generic.IEnumerable<INode>, System.Collections.IEnumerable
{
	public CompositeExpression(IExpression topLeft, IExpression bottomRight)
	{
		this.GetItems().Add((INode)topLeft);
		this.GetItems().Add((INode)bottomRight);
	}

	public IExpression GetFirst()
	{
		return (IExpression)this[0];
	}

	public IExpression GetSecond()
	{
		return (IExpression)this[1];
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override bool IsReadOnly()
	{
		return this.GetFirst().IsReadOnly() && this.GetSecond().IsReadOnly();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public System.Collections.Generic.HashSet<INode> CollectTrueSet()
	{
		System.Collections.Generic.HashSet<INode> indices = this.GetFirst().CollectTrueSet();
		if (this.GetFirst().IsReadOnly())
		{
			indices = SetOperations.bswg(indices, this.GetSecond().CollectTrueSet());
		}

		return indices;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public System.Collections.Generic.HashSet<INode> CollectFalseSet()
	{
		System.Collections.Generic.HashSet<INode> indices = this.GetSecond().CollectFalseSet();
		if (this.GetSecond().IsReadOnly())
		{
			indices = SetOperations.bswg(indices, this.GetFirst().CollectFalseSet());
		}

		return indices;
	}

	public override void VisitChildren()
	{
		base.VisitChildren();
		foreach (INode index in this.GetFirst().CollectFalseSet())
		{
			SetOperations.bswh(index.__nec989a51958d9da69adab9e5(), this.GetSecond().CollectTrueSet());
		}
	}

	public override INode CreateNode()
	{
		return new CompositeExpression((IExpression)this.GetFirst().CreateNode(), (IExpression)this.GetSecond().CreateNode());
	}
}
