#nullable disable

using System.Diagnostics;

internal struct IndentPair
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int? leftMargin;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int? rightMargin;

    public int? GetLeftMargin()
        => leftMargin;

    public void SetLeftMargin(int? value)
    {
        // Null clears the margin; a non-null value is checked by the MustBeGreaterThanOrEqualTo guard against 0.
        if (value.HasValue)
            Guard.MustBeGreaterThanOrEqualTo(value.Value, 0, ResourceStrings.GetString(-1865155650));

        leftMargin = value;
    }

    public readonly int? GetRightMargin()
        => rightMargin;

    public void SetRightMargin(int? value)
    {
        // The right margin uses the ccmo guard rather than MustBeGreaterThanOrEqualTo.
        if (value.HasValue)
            Guard.ccmo(value.Value, 0, ResourceStrings.GetString(-1865155681));

        rightMargin = value;
    }
}
