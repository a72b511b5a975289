/*
 * Stores an option node's selected value, which must belong to a fixed allowed set, alongside a
 * free-text label, and dispatches visitors, writers, measurers and matchers to their handlers for
 * this node.
 */
using System;

// ------------------------------------------------------------------------------------------------------------------------

internal abstract partial class ValueOption : BaseNode
{
    // instance constructors
    protected ValueOption()
    {
    }

    // static constructor
    static ValueOption()
    {
        // The allowed set starts with the empty string; the other entries are decoded constants.
        wet = new[] { string.Empty, StringDecoder.aswg(-1353370705), StringDecoder.aswg(-1353370717), StringDecoder.aswg(-1353370793), StringDecoder.aswg(-1353370812) };
    }

    private static bool IsAllowedValue(string format)
    {
        // Array.IndexOf uses default string equality, so matching is ordinal and case-sensitive.
        return Array.IndexOf(wet, format) >= 0;
    }

    #region Public Methods

    public string GetSelectedValue()
    {
        return weu;
    }

    public void SetSelectedValue(string value)
    {
        // An invalid value throws before assignment, so the previous selection stays intact.
        if (!IsAllowedValue(value))
            throw new ArgumentException(string.Format(StringDecoder.aswg(-1353370763), value));

        weu = value;
    }

    public string GetLabel()
    {
        return wev;
    }

    public void SetLabel(string value)
    {
        // Unlike the selected value, the label is stored without any validation.
        wev = value;
    }

    #endregion

    #region Overrides

    /// <summary>
    /// Sealing these dispatch overrides keeps subclasses on the same handlers.
    /// </summary>
    public sealed override IVisitor.VisitResult AcceptVisitor(IVisitor visitor)
    {
        return visitor.amit(this);
    }

    public sealed override void AcceptWriter(IVisitor visitor, IWriter writer)
    {
        visitor.amir(writer, this);
    }

    public sealed override double AcceptMeasure(IVisitor visitor)
    {
        return visitor.amiu(this);
    }

    public sealed override bool AcceptMatcher(IMatcher matcher)
    {
        return matcher.aomb(this);
    }

    #endregion
}
