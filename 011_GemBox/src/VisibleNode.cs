internal sealed partial class VisibleNode : rj {
    public VisibleNode(bqf entry) {
        rjl = entry;
    }

    public bqf Content() {
        return rjl;
    }

    public bool IsVisible() {
        return rjm;
    }
    public void IsVisible(bool value) {
        rjm = value;
    }

    public override ccj.ccn Accept(ccj visitor) {
        return visitor.vcd(this);
    }

    public override void Accept(ccj visitor, LayoutContext animation) {
        visitor.vcb(animation, this);
    }

    /// <summary>
    /// Like ValueNode, it reports zero size and matches no validator.
    /// </summary>
    public override double Measure(ccj calculator) {
        return 0d;
    }

    public override bool Matches(bfe validator) {
        return false;
    }
}
