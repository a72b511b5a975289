internal sealed partial class ValueNode : rj {
    /// <summary>
    /// Stores the three references as given; none of them is checked for null.
    /// </summary>
    public ValueNode(dme slide, efv bullet, df bulletPlaceholder) {
        mss = slide;
        mst = bullet;
        msu = bulletPlaceholder;
    }

    public dme Source() {
        return mss;
    }

    public efv Target() {
        return mst;
    }

    public df Options() {
        return msu;
    }

    public bool IsActive() {
        return msv;
    }
    public void IsActive(bool value) {
        msv = value;
    }

    public override ccj.ccn Accept(ccj visitor) {
        return visitor.vcb(this);
    }

    public override void Accept(ccj visitor, LayoutContext animation) {
        visitor.vcb(animation, this);
    }

    /// <summary>
    /// Contributes no size and never matches a validator, so it only carries data through a visit.
    /// </summary>
    public override double Measure(ccj calculator) {
        return 0d;
    }

    public override bool Matches(bfe validator) {
        return false;
    }
}
