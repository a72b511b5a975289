/*
 * An ExpressionException that also carries a label string, stored at construction and returned
 * unchanged by GetLabel.
 */
using System.Diagnostics;

#pragma warning disable

internal sealed class LabeledText : ExpressionException
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly string label;

    public LabeledText(string message, string label) : base(message)
    {
        this.label = label;
    }

    // Property getters
    public string GetLabel()
    {
        return this.label;
    }
}
