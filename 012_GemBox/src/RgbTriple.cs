/*
 * Three public bytes laid out in Red, Green, Blue order and hidden from debugger variable views.
 */
using System.Diagnostics;

internal struct RgbTriple
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public byte Red;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public byte Green;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public byte Blue;
}
