/*
 * An immutable pair of doubles, Start and End, hidden from the debugger's variable view.
 * Difference returns Start minus End, so (2, 5) gives -3.
 */
using System.Diagnostics;

internal readonly struct Interval
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public readonly double Start;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public readonly double End;

    public Interval(double Min, double Max)
    {
        Start = Min;
        End = Max;
    }

    public double Difference() => Start - End;
}
