/*
 * Mutable struct that pairs an Argument anchor with a float scale, with both fields hidden from
 * debugger views.
 */
using System.Diagnostics;

internal struct Placement2
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public Argument Anchor;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public float Scale;
}
