internal abstract partial class NodeBase : GenericBase<NodeBase> {
    private protected NodeBase() {
    }

    /// <summary>
    /// Returns the link assigned through the setter below; it stays null until that setter is
    /// called.
    /// </summary>
    public NodeLink RootHandle() {
        return rootHandle;
    }

    [System.Runtime.CompilerServices.SpecialName()]
    private protected sealed override ParentRef GetParentRef() {
        return rootHandle;
    }

    /// <summary>
    /// The parent reference and the link source are the same object, so replacing the root handle
    /// moves both.
    /// </summary>
    private protected sealed override LinkBase<NodeBase> LinkSource => rootHandle;

    internal void RootHandle(NodeLink link) {
        rootHandle = link;
    }
}
