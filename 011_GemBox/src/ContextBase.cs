internal abstract partial class ContextBase : ExprBase {
    /// <summary>
    /// Every context starts with its own fresh Options instance, so Options() returns non-null
    /// unless a caller later sets it to null.
    /// </summary>
    private protected ContextBase() {
        Options(new Options());
    }

    public object Value() {
        return value;
    }

    public void Value(object data) {
        value = data;
    }

    public Inner Inner() {
        return inner;
    }

    public void Inner(Inner data) {
        inner = data;
    }

    public Meta Meta() {
        return meta;
    }

    public void Meta(Meta data) {
        meta = data;
    }

    public bool IsReady() {
        return isReady;
    }

    public void IsReady(bool ready) {
        isReady = ready;
    }

    public Options Options() {
        return options;
    }

    public void Options(Options data) {
        options = data;
    }

    public ShapeNode Source() {
        return source;
    }

    public void Source(ShapeNode node) {
        source = node;
    }

    /// <summary>
    /// HasContent is true exactly when an Inner has been assigned; Value, Meta and Source play no
    /// part in it.
    /// </summary>
    public bool HasInner() {
        return Inner() != null;
    }

    [System.Runtime.CompilerServices.SpecialName()]
    public sealed override bool HasContent() {
        return HasInner();
    }

    /// <summary>
    /// The four overrides are sealed double dispatch: each hands this context to the visitor's
    /// matching overload, so every subclass is laid out, written, measured and checked by the same
    /// visitor code.
    /// </summary>
    public sealed override Visitor.LayoutResult Accept(Visitor visitor) {
        return visitor.Visit(this);
    }

    public sealed override void Accept(Visitor visitor, Writer writer) {
        visitor.Visit(writer, this);
    }

    public sealed override double Measure(Visitor visitor) {
        return visitor.Measure(this);
    }

    public sealed override bool Accept(ExpressionVisitor visitor) {
        return visitor.Visit(this);
    }
}
