/// <summary>
/// Holds a node's enabled flag, label and optional link to another node, plus two element
/// collections that are each built around this node. Code that asks for a host mode always gets the
/// element mode, and the interface's Elements property hands out the same list as GetElements.
/// </summary>
internal sealed class ElementHostNode : HostBase, IElementProvider, IHostModeSource {
    private readonly ElementList elements;
    private readonly ElementSource secondaryElements;
    private bool isEnabledFlag;
    private string label;
    private ElementHostNode linked;
    /// <summary>
    /// Initializes a new instance of the <see cref="ElementHostNode"/> class.
    /// </summary>
    public ElementHostNode() {
        // Both collections are given this node while it is still being constructed.
        this.elements = new ElementList(this);
        this.secondaryElements = new ElementSource(this);
    }
    public ElementList GetElements() {
        return this.elements;
    }
    public ElementSource GetSecondaryElements() {
        return this.secondaryElements;
    }
    public bool IsEnabled() {
        return this.isEnabledFlag;
    }
    public void SetEnabled(bool a) {
        this.isEnabledFlag = a;
    }
    public string GetLabel() {
        return this.label;
    }
    public void SetLabel(string a) {
        this.label = a;
    }

    public ElementHostNode Linked {
        get { return this.linked; }
        // Any node, null included, is stored unchanged.
        set { this.linked = value; }
    }

    ElementList IElementProvider.Elements {
        get { return GetElements(); }
    }

    /// <summary>
    /// The result is fixed and does not depend on the node's state.
    /// </summary>
    HostMode IHostModeSource.GetHostMode() {
        return HostModes.Element;
    }
}
