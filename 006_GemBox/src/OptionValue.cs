internal abstract partial class OptionValue : BaseNode {
    protected OptionValue() {
    }
    static OptionValue() {
        // Built once before first use, this fixed set of modes is the only list SetMode accepts,
        // and it includes the empty string.
        agox = new string[]{string.Empty, StringDecoder.advv(-472432886), StringDecoder.advv(-472432866), StringDecoder.advv(-472432878), StringDecoder.advv(-472432861)};
    }
    private static bool IsValidMode(string mode) {
        // Array.IndexOf compares with string equality, so a mode must match an entry exactly,
        // including case; null matches no entry and is rejected.
        return System.Array.IndexOf<string>(agox, mode) >= 0;
    }
    public string GetMode() {
        return agoy;
    }
    public void SetMode(string mode) {
        // A rejected mode throws ArgumentException before any assignment, so the previously stored
        // mode is kept.
        if (IsValidMode(mode)) {
            agoy = mode;
            return;
        }
        throw new System.ArgumentException(string.Format(StringDecoder.advv(-472432848), (object)mode));
    }
    public string GetLabel() {
        return agoz;
    }
    public void SetLabel(string label) {
        agoz = label;
    }
    public object GetPayload() {
        return agpa;
    }
    public void SetPayload(object payload) {
        agpa = payload;
    }
    /// <summary>
    /// Each visiting overload is sealed and hands this node straight to its matching visitor
    /// method, so subclasses cannot change how they are dispatched.
    /// </summary>
    public sealed override NodeVisitor.VisitResult Accept(NodeVisitor visitor) {
        return visitor.aqiy(this);
    }
    public sealed override void Accept(NodeVisitor visitor, VisitContext context) {
        visitor.aqiw(context, this);
    }
    public sealed override double Evaluate(NodeVisitor visitor) {
        return visitor.aqiz(this);
    }
    public sealed override bool Accept(SymbolVisitor visitor) {
        return visitor.zpm(this);
    }
}
