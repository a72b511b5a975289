/*
 * An exception of the record-format kind that also carries a label string, which GetLabel returns
 * exactly as given.
 */
using System.Diagnostics;

internal sealed class LabeledText: RecordFormatException
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    readonly string label;

    public LabeledText(string message, string label)
        : base(message)
    {
        this.label = label;
    }

    public string GetLabel()
    {
        return label;
    }
}
