/*
 * Enumerable, indexable node with a visited-node set for traversal, a read-only check and child
 * creation.
 */
using System.Collections.Generic;

internal interface INode : IEnumerable<INode>
{
	HashSet<INode> GetVisitedNodes();

	bool IsReadOnly();

	int Count();

	INode this[int index] { get; set; }

	void VisitChildren();

	INode CreateNode();
}
