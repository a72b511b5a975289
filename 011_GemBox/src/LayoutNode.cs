/*
 * Mutable node with sibling links, a payload and a depth; Children stays null until it is
 * assigned.
 */
using System.Collections.Generic;

internal sealed class LayoutNode {
	public LayoutNode Previous;
	public LayoutNode Next;
	public BrushValue Payload;
	public int Depth;
	public List<LayoutNode> Children;
	public LayoutNode(BrushValue payload) => Payload = payload;
}
