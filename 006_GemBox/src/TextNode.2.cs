/// <summary>
/// Stores the constructor's string for GetText, hands both visitor calls to the visitor's ajac
/// overloads, measures as zero, and accepts any selector.
/// </summary>
internal sealed class TextNode : Node2 {
    public TextNode(string text) {
        awjc = text;
    }
    public string GetText() {
        return awjc;
    }
    public override VisitResult Accept(IVisitor visitor) {
        return visitor.ajac(this);
    }
    public override void Accept(IVisitor visitor, VisitContext context) {
        visitor.ajac(context, this);
    }
    public override double Measure(IVisitor visitor) {
        return 0d;
    }
    /// <summary>
    /// Ignores the selector and returns true, so no selector test rejects a text node.
    /// </summary>
    public override bool Accept(ISelector selector) {
        return true;
    }
}
