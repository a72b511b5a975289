internal sealed partial class VisitableElement : HostWindow
{
    /// <summary>
    /// Stores the three references as given and then passes the options to xog, which receives null
    /// when none are supplied.
    /// </summary>
    public VisitableElement(PrimarySource a, SecondarySource b, ContextHandle c, Options d = null)
    {
        axkb = a;
        axkc = b;
        axkd = c;
        xog(d);
    }

    public PrimarySource GetSource()
    {
        return axkb;
    }

    public SecondarySource GetTarget()
    {
        return axkc;
    }

    public ContextHandle GetContext()
    {
        return axkd;
    }

    public bool IsEnabled()
    {
        return axke;
    }

    public void SetEnabled(bool a)
    {
        axke = a;
    }

    /// <summary>
    /// Double dispatch: the visitor's bbha overload for this element type does the work and
    /// supplies the result.
    /// </summary>
    public override IVisitor.VisitResult Accept(IVisitor a)
    {
        return a.bbha(this);
    }

    public override void Accept(IVisitor a, VisitContext b)
    {
        a.bbha(b, this);
    }

    /// <summary>
    /// Returns zero for every visitor.
    /// </summary>
    public override double GetWeight(IVisitor a)
    {
        return 0.0;
    }

    /// <summary>
    /// Returns false for every matcher, so this element never matches.
    /// </summary>
    public override bool Accept(NodeMatcher a)
    {
        return false;
    }
}
