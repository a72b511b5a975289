/*
 * Holds a signed 16-bit First and an unsigned 16-bit Second, both hidden from debugger variable
 * views.
 */
using System.Diagnostics;
using SkiaSharp;

internal struct SizePair
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public short First;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public ushort Second;
}
