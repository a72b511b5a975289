/// <summary>
/// Wraps exactly one child graph node under a label and passes entry and exit node sets through to
/// that child. The constructor casts the child to GraphNode, so any other IGroupNode throws. Link
/// runs the base linking first. Then, for two label values, it adds every entry node to each exit
/// node's successors, which closes a loop around the child. Clone deep-copies the child and keeps
/// the label.
/// </summary>
internal sealed class NodeGroup : ExpressionBase, IGroupNode {
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly string label;
	
	public NodeGroup(IGroupNode child, string label) {
		GetChildren().Add((GraphNode)child);
		this.label = label;
	}
	
	public IGroupNode GetFirstChild() {
		return (IGroupNode)this[0];
	}
	
	public string GetLabel() {
		return label;
	}
	
	public override bool IsSpecialLabel() {
		var current = GetLabel();
		return current == StringResources.GetString(1104308528) || current == StringResources.GetString(1104308536);
	}
	
	public System.Collections.Generic.HashSet<GraphNode> GetEntryNodes() {
		return GetFirstChild().GetEntryNodes();
	}
	
	public System.Collections.Generic.HashSet<GraphNode> GetExitNodes() {
		return GetFirstChild().GetExitNodes();
	}
	
	public override void Link() {
		base.Link();
		
		var current = GetLabel();
		if (current == StringResources.GetString(1104308528) || current == StringResources.GetString(1104337221)) {
			foreach (var exitNode in GetExitNodes())
				DataOps.AddAll(exitNode.GetSuccessors(), GetEntryNodes());
		}
	}
	
	public override GraphNode Clone() {
		return new NodeGroup((IGroupNode)GetFirstChild().Clone(), GetLabel());
	}
}
