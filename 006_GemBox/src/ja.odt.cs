/// <summary>
/// Holds a text label, an enabled flag fixed at construction, a kind, and references to a parent
/// node and a next node, which callers set directly with no consistency or cycle checks. ToString
/// returns the label. Each Accept overload passes this node to a different visitor method, so the
/// visitor chooses what to do per node type.
/// </summary>
internal sealed class LabeledNode : NodeBase {
    private bool isEnabled;
    private string label;
    private LabeledNode parent;
    private LabeledNode nextNode;
    private NodeKind kind;

    public LabeledNode(string label, bool enabled) {
        this.label = label;
        this.SetEnabled(enabled);
    }
    public bool IsEnabled() {
        return isEnabled;
    }
    private void SetEnabled(bool value) {
        isEnabled = value;
    }
    public string GetLabel() {
        return label;
    }
    public void SetLabel(string value) {
        label = value;
    }
    public override string ToString() {
        return GetLabel();
    }
    public static bool IsStandaloneLetter(string text, int index) {
        // True when the character at index is in the Unicode OtherLetter category and the helper
        // check on the same position fails; text must be non-null and index within range, or the
        // indexer throws.
        return char.GetUnicodeCategory(text[index]) == System.Globalization.UnicodeCategory.OtherLetter && !TextHelper.anjm(text, index);
    }
    public LabeledNode GetParent() {
        return parent;
    }
    public void SetParent(LabeledNode value) {
        parent = value;
    }
    public LabeledNode GetNextNode() {
        return nextNode;
    }
    public void SetNextNode(LabeledNode value) {
        nextNode = value;
    }
    public NodeKind GetKind() {
        return kind;
    }
    public void SetKind(NodeKind value) {
        kind = value;
    }
    public override INodeVisitor.jr Accept2(INodeVisitor visitor) {
        return visitor.jao(this);
    }
    public override void Accept(INodeVisitor visitor, VisitContext context) {
        visitor.jae(context, this);
    }
    public override double Accept(INodeVisitor visitor) {
        return visitor.jad(this);
    }
    public override bool Accept(IQueryVisitor visitor) {
        return visitor.ammq(this);
    }
}
