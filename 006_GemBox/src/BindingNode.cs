internal sealed partial class BindingNode : Node
{
    /// <summary>
    /// Options defaults to null and is handed to SetOptions only after the three references are
    /// stored.
    /// </summary>
    public BindingNode(Source source, Scope scope, Context context, Options options = null)
    {
        m_source = source;
        m_scope = scope;
        m_context = context;
        SetOptions(options);
    }

    /// <summary>
    /// Returns the Source passed to the constructor.
    /// </summary>
    public Source GetTarget() { return m_source; }
    public Scope GetScope() { return m_scope; }
    public Context GetContext() { return m_context; }

    public bool IsEnabled() { return m_enabled; }
    public void SetEnabled(bool value) { m_enabled = value; }

    public override void AcceptWith(Visitor visitor, VisitState state) { visitor.Visit(state, this); }
    public override Visitor.Result Accept(Visitor visitor) { return visitor.Visit(this); }
    /// <summary>
    /// Always contributes zero to a measurement, whatever the visitor.
    /// </summary>
    public override double Measure(Visitor visitor) { return 0; }
    /// <summary>
    /// Returns false for any leaf node passed in.
    /// </summary>
    public override bool CanVisit(LeafNode node) { return false; }
}
