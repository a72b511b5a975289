/// <summary>
/// Wraps a ScopeOwner as a visitable node and climbs a chain of bgib or bgid links to the nearest
/// EnclosingTarget.
/// </summary>
internal sealed class AncestorLocator : VisitableNode<NodeVisitor> {
    internal AncestorLocator(ScopeOwner a) {
        rzy = a;
    }
    public ScopeOwner Source() => rzy;

    private protected override ScopeHandle ToScopeHandle() => (ScopeHandle)(object)Source();
    private protected override void AcceptVisitor(NodeVisitor a) => a.kye(this);
    /// <summary>
    /// Passes a typed null so the visitor's AncestorLocator overload of kye is still chosen.
    /// </summary>
    private protected override void AcceptNullVisitor(NodeVisitor a) => a.kye(default(AncestorLocator));

    public EnclosingTarget FindEnclosingViaLink() {
        NodeVisitor a = bgib;
        var b = (object)a as EnclosingTarget;
        // Each link that is not an EnclosingTarget must be a ScopeOwner, or the cast throws; a
        // null link ends the walk and returns null.
        for (; a is object && b is null; a = ((ScopeOwner)(object)a).__nd01c46a2b0bc8210a152be74().bgib, b = (object)a as EnclosingTarget)
            ;
        return b;
    }
    public EnclosingTarget FindEnclosingViaAltLink() {
        NodeVisitor a = bgid;
        var b = (object)a as EnclosingTarget;
        // Same walk as above, but it follows bgid links.
        for (; a is object && b is null; a = ((ScopeOwner)(object)a).__nd01c46a2b0bc8210a152be74().bgid, b = (object)a as EnclosingTarget)
            ;
        return b;
    }
}
