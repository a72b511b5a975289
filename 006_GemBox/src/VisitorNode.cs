/// <summary>
/// Holds the scope, type reference and label given at construction plus a settable flag, hands
/// itself to a visitor's amir overloads, and always reports zero weight and no match.
/// </summary>
internal sealed class VisitorNode : BaseNode {
    public VisitorNode(ScopeInfo scope, TypeInfoRef typeInfo, NodeLabel label, NodeOptions options = null) {
        muh = scope;
        mui = typeInfo;
        muj = label;
        // The options argument may be omitted, so zil can receive null; it runs after the three
        // fields are assigned.
        zil(options);
    }
    public ScopeInfo GetScope() {
        return muh;
    }
    public TypeInfoRef GetTypeInfo() {
        return mui;
    }
    public NodeLabel GetLabel() {
        return muj;
    }
    public bool IsFlagged() {
        return muk;
    }
    public void SetFlagged(bool flagged) {
        muk = flagged;
    }
    public override IVisitor.VisitResult Accept(IVisitor visitor) {
        return visitor.amir(this);
    }
    public override void AcceptWithContext(IVisitor visitor, IWriter writer) {
        visitor.amir(writer, this);
    }
    /// <summary>
    /// The visitor argument is ignored.
    /// </summary>
    public override double GetWeight(IVisitor visitor) {
        return 0d;
    }
    public override bool Matches(IMatcher matcher) {
        return false;
    }
}
