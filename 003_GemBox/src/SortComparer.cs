/*
 * IComparer that hands every comparison to Argument.angf, together with the options captured at
 * construction.
 */
using System;

/// <summary>
/// This comparer is used instead of the default one that uses the <see cref="IComparable"/> interface.
/// </summary>
internal sealed class SortComparer : System.Collections.IComparer
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly DataConverterBase options;

    public SortComparer(DataConverterBase comparisonOptions)
    {
        this.options = comparisonOptions;
    }

    public int Compare(object x, object y)
    {
        // The arguments keep their order, so a sort sees exactly the sign that angf returns.
        return Argument.angf(x, y, options);
    }
}
