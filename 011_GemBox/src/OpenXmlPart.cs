/*
 * A named range of sibling nodes from a start node to an end node, both included. Its bounds
 * combine the bounds of each ShapeElement in the range.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

internal sealed class NodeRange : Element8
{
	private readonly string name;
	private readonly Element6 startNode;
	private readonly Element6 endNode;

	public NodeRange(Element6 startNode, Element6 endNode, string name)
	{
		this.startNode = startNode;
		this.endNode = endNode;
		this.name = name;
	}

	internal string GetName() => this.name;
	internal Element6 GetStartNode() => this.startNode;
	internal Element6 GetEndNode() => this.endNode;

	public Bounds4 GetBounds() => Bounds4.Combine(this.EnumerateNodes().OfType<ShapeElement>().Select(shape => shape.GetBounds()));

	private IEnumerable<CloneResult> EnumerateNodes()
	{
		// When start and end are the same node it is yielded once.
		yield return this.GetStartNode();
		if (this.GetStartNode() == this.GetEndNode())
			yield break;

		// Follows next-sibling links. If the end node is never reached, the walk stops after the
		// last sibling, and the end node is still yielded.
		for (var node = this.GetStartNode().GetNextSibling(); node != this.GetEndNode(); node = node.GetNextSibling())
		{
			if (node == null)
				break;

			yield return node;
		}

		yield return this.GetEndNode();
	}

	public override string ToString() => this.GetName();
}
