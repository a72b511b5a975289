internal sealed partial class TreeNode : NodeBase, INode {
    [System.Runtime.CompilerServices.SpecialName()]
    public NodeLink GetHandle() {
        return nodeHandle;
    }

    /// <summary>
    /// Each node creates a handle that points back to itself, so GetHandle returns non-null from
    /// construction on.
    /// </summary>
    public TreeNode() {
        nodeHandle = new NodeLink(this);
    }

    public NodeKind Kind() {
        return kind;
    }

    public void Kind(NodeKind value) {
        kind = value;
    }

    public bool IsVisible() {
        return visible;
    }

    public void SetVisible(bool value) {
        visible = value;
    }
}
