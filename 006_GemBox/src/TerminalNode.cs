internal sealed partial class TerminalNode : Node2
{
    /// <summary>
    /// Stores the scope, origin and destination as given, then passes d, which may be null, to yht.
    /// </summary>
    public TerminalNode(Scope a, Origin b, Destination c, Options d = null)
    {
        this.context = a;
        this.origin = b;
        this.destination = c;
        this.yht(d);
    }
    public Scope GetScope()
    {
        return context;
    }
    public Origin GetOrigin()
    {
        return origin;
    }
    public Destination GetDestination()
    {
        return destination;
    }

    public bool IsFlagged()
    {
        return flagged;
    }

    public void SetFlagged(bool a)
    {
        flagged = a;
    }

    /// <summary>
    /// Double dispatch: the visitor's badx overload for this node type runs, and its result is
    /// returned.
    /// </summary>
    public override IVisitor.heg Accept(IVisitor a)
    {
        return a.badx(this);
    }

    /// <summary>
    /// The same dispatch, with b passed through and no result.
    /// </summary>
    public override void Accept(IVisitor a, VisitArgs b)
    {
        a.badx(b, this);
    }

    /// <summary>
    /// Always 0, whatever the visitor.
    /// </summary>
    public override double Evaluate(IVisitor a)
    {
        return 0;
    }

    /// <summary>
    /// Always false, whatever the visitor.
    /// </summary>
    public override bool Matches(ILeafVisitor a)
    {
        return false;
    }
}
