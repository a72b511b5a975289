internal abstract partial class OptionNode : rj {
    protected OptionNode() {
    }

    /// <summary>
    /// The first entry is the empty string, so an empty mode is valid; null is not in the list and
    /// is rejected.
    /// </summary>
    static OptionNode() {
        nxa = new string[] { string.Empty, ebf.afmt(-693284149), ebf.afmt(-693284169), ebf.afmt(-693284189), ebf.afmt(-693284204) };
    }

    private static bool IsValidMode(string value) {
        return System.Array.IndexOf<string>(nxa, value) >= 0;
    }

    public string Mode() {
        return nxb;
    }

    /// <summary>
    /// Rejects any value outside the fixed set with ArgumentException and leaves the current mode
    /// unchanged.
    /// </summary>
    public void Mode(string value) {
        if (IsValidMode(value)) {
            nxb = value;
            return;
        }

        throw new System.ArgumentException(string.Format(ebf.afmt(-693284219), value));
    }

    public string Label() {
        return nxc;
    }

    public void Label(string value) {
        nxc = value;
    }

    public object Tag() {
        return nxd;
    }

    public void Tag(object value) {
        nxd = value;
    }

    public sealed override ccj.ccn Accept(ccj visitor) {
        return visitor.vcd(this);
    }

    public sealed override void Accept(ccj visitor, LayoutContext animation) {
        visitor.vcb(animation, this);
    }

    public sealed override double Measure(ccj calculator) {
        return calculator.vce(this);
    }

    public sealed override bool Matches(bfe validator) {
        return validator.qje(this);
    }
}
