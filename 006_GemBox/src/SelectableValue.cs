/*
 * Holds a string value limited to a fixed list, plus a free label, and sends each visitor kind to
 * its matching visitor method. SetValue accepts only values found in the list that the static
 * constructor fills, and throws ArgumentException otherwise.
 */
using System;
using System.Globalization;

internal abstract partial class SelectableValue : BaseNode
{
    // Accessors.

    public string GetValue()
    {
        return ybv;
    }

    /// <exception cref="ArgumentException">Invalid value specified.</exception>
    public void SetValue(string value)
    {
        // Matching is exact and case-sensitive, so "pt-br" is rejected even though "pt-BR" is
        // allowed.
        if (IsAllowedValue(value))
        {
            ybv = value;
            return;
        }
        throw new ArgumentException(string.Format(
            CultureInfo.InvariantCulture, ucf.MessageExceptionInvalidValue, value)
        );
    }

    public string GetLabel()
    {
        return ybw;
    }

    /// <summary>
    /// The label is stored without any check, unlike the value.
    /// </summary>
    public void SetLabel(string value)
    {
        ybw = value;
    }

    protected SelectableValue()
    {
    }

    // Methods.

    private static bool IsAllowedValue(string value)
    {
        // The list holds no null, so a null value gives -1 and is rejected.
        return Array.IndexOf(ybu, value) >= 0;
    }

    public sealed override Visitor.VisitResult AcceptBpaVisitor(Visitor visitor)
    {
        return visitor.wai(this);
    }

    public sealed override void AcceptFtxVisitor(Visitor visitor, VisitState state)
    {
        visitor.waf(state, this);
    }

    public sealed override double AcceptNumberVisitor(Visitor visitor)
    {
        return visitor.wak(this);
    }

    public sealed override bool AcceptFkuVisitor(Leaf leaf)
    {
        return leaf.aqlu(this);
    }

    // Initializers.

    static SelectableValue()
    {
        // The static constructor runs before any instance or static member is used, so the list is
        // filled before the first SetValue check.
        ybu = new [] { string.Empty, "pt-BR", "ar-SA", "fa-IR", "id-ID" };
    }
}
