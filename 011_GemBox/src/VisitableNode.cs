internal sealed partial class VisitableNode : NodeBase {
    /// <summary>
    /// Stores the three parts as given, with no null checks, and hands the optional d, null by
    /// default, to ackv.
    /// </summary>
    public VisitableNode(axk a, eoq b, cvq c, ud d = null) {
        agfl = a;
        agfm = b;
        agfn = c;
        ackv(d);
    }
    public axk GetPrimary() {
        return agfl;
    }
    public eoq GetSecondary() {
        return agfm;
    }
    public cvq GetTertiary() {
        return agfn;
    }
    public bool GetFlag() {
        return agfo;
    }
    public void SetFlag(bool a) {
        agfo = a;
    }
    /// <summary>
    /// Double dispatch: the visitor's fvs overload for this node type does the work and supplies
    /// the result.
    /// </summary>
    public override aj.an AcceptVisitor(aj a) {
        return a.fvs(this);
    }
    public override void AcceptVisitorWith(aj a, eyt b) {
        a.fvs(b, this);
    }
    /// <summary>
    /// Always 0, whatever the visitor.
    /// </summary>
    public override double GetScore(aj a) {
        return 0;
    }
    /// <summary>
    /// Rejects every filter; the argument is ignored.
    /// </summary>
    public override bool AcceptFilter(bpo a) {
        return false;
    }
}
