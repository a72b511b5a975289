/*
 * Immutable pair of int positions read through GetStart and GetEnd; the constructor stores both as
 * given, with no check that start does not exceed end.
 */
using System.Diagnostics;

internal struct IndexPair
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly int start;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly int end;

    public IndexPair(int start, int end)
    {
        this.start = start;
        this.end = end;
    }

    public int GetStart()
    {
        return this.start;
    }

    public int GetEnd()
    {
        return this.end;
    }
}
