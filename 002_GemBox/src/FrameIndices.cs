/*
 * Holds two shared read-only integers, zero and two, hidden from the debugger view.
 */
using System.Diagnostics;

#nullable disable

internal struct FrameIndices
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public static readonly int ZeroIndex = 0;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public static readonly int TwoIndex = 2;
}
