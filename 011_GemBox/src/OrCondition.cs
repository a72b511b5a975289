/*
 * Logical OR node that stores its two operands as items 0 and 1 of the collection. It is read-only
 * when either operand is, and its dependencies and outputs are the unions of both operands' sets.
 */
using System.Collections;
using System.Collections.Generic;

internal sealed class OrCondition : NodeCollection, IExpression, INode, IEnumerable<INode>, IEnumerable {

	public OrCondition(IExpression first, IExpression second) {
		GetItems().Add((INode)first);
		GetItems().Add((INode)second);
	}

	public IExpression First() => (IExpression)this[0];

	public IExpression Second() => (IExpression)this[1];

	public override bool IsReadOnly() => First().IsReadOnly() || Second().IsReadOnly();

	public HashSet<INode> GetDependencies() => SetOperations.Union(First().GetDependencies(), Second().GetDependencies());

	public HashSet<INode> GetOutputs() => SetOperations.Union(First().GetOutputs(), Second().GetOutputs());

	/// <summary>
	/// Deep copy: each operand builds its own new node, and the OR node is rebuilt around the two
	/// copies.
	/// </summary>
	public override INode CreateNode() => new OrCondition((IExpression)First().CreateNode(), (IExpression)Second().CreateNode());
}
