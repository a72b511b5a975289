internal abstract partial class ValidatedValueBase : Node
{
    protected ValidatedValueBase()
    {
    }

    static ValidatedValueBase()
    {
        // The first entry is string.Empty, so an empty mode passes validation alongside the four
        // values supplied by bih.ucr.
        AllowedValues = new string[]
        {
            string.Empty,
            bih.ucr(-340728202),
            bih.ucr(-340728198),
            bih.ucr(-340728178),
            bih.ucr(-340728163)
        };
    }

    static bool IsAllowedValue(string input)
    {
        // IndexOf compares with string equality, which is exact and case-sensitive; -1 means no
        // entry matched.
        return System.Array.IndexOf<string>(AllowedValues, input) >= 0;
    }

    public string GetMode()
    {
        return this.wnk;
    }

    public void SetMode(string value)
    {
        // A value not found in AllowedValues throws before assignment, so wnk keeps its previous
        // mode.
        if (ValidatedValueBase.IsAllowedValue(value))
        {
            this.wnk = value;
            return;
        }
        throw new System.ArgumentException(string.Format(bih.ucr(-340728148), value));
    }

    public string GetTitle()
    {
        return this.wnl;
    }

    public void SetTitle(string value)
    {
        // Unlike SetMode, any title is stored without checking.
        this.wnl = value;
    }

    /// <summary>
    /// These overrides are sealed, so subclasses cannot change how this node is passed to the
    /// visitor or filter.
    /// </summary>
    public override sealed Visitor.esx AcceptStructure(Visitor visitor)
    {
        return visitor.amtt(this);
    }

    public override sealed void AcceptWriter(Visitor visitor, VisitState state)
    {
        visitor.amtr(state, this);
    }

    public override sealed double AcceptMeasure(Visitor visitor)
    {
        return visitor.amtu(this);
    }

    public override sealed bool AcceptFilter(LeafNode filter)
    {
        return filter.aofp(this);
    }
}
