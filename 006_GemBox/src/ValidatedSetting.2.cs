internal abstract partial class ValidatedSetting : Node {
    protected ValidatedSetting() {
    }
    static ValidatedSetting() {
        // Fixed table of permitted kinds, built once per type; it includes string.Empty, so an
        // empty kind passes SetKind.
        apdt = new string[]{string.Empty, bjt.twj(681551893), bjt.twj(681552097), bjt.twj(681552125), bjt.twj(681552076)};
    }
    private static bool IsValidKind(string value) {
        // Membership uses default string equality, so a match must be exact and case-sensitive.
        return System.Array.IndexOf<string>(apdt, value) >= 0;
    }
    public string GetKind() {
        return apdu;
    }
    /// <summary>
    /// Only values found in the kinds table are stored; any other value leaves the current kind
    /// unchanged and throws ArgumentException.
    /// </summary>
    public void SetKind(string value) {
        if (IsValidKind(value)) {
            apdu = value;
            return;
        }
        throw new System.ArgumentException(string.Format(System.Globalization.CultureInfo.InvariantCulture, bjt.twj(681552095), new object[]{value}));
    }
    public string GetLabel() {
        return apdv;
    }
    public void SetLabel(string value) {
        apdv = value;
    }
    /// <summary>
    /// Sealed double dispatch: each overload hands this node to its matching visitor or matcher
    /// callback.
    /// </summary>
    public sealed override NodeVisitor.VisitResult Accept(NodeVisitor visitor) {
        return visitor.ampp(this);
    }
    public sealed override void Accept(NodeVisitor visitor, VisitContext context) {
        visitor.ampn(context, this);
    }
    public sealed override double Measure(NodeVisitor visitor) {
        return visitor.ampq(this);
    }
    public sealed override bool Accept(Matcher matcher) {
        return matcher.pwg(this);
    }
}
