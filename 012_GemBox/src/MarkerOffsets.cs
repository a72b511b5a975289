/*
 * Holds two fixed index constants, 0 and 2, hidden from the debugger view.
 */
using System.Diagnostics;

internal struct MarkerOffsets
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public static readonly int BaseIndex = 0;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public static readonly int DataIndex = 2;
}
