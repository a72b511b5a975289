using System.Diagnostics;

/// <summary>
/// Pairs a signed 16-bit X with an unsigned 16-bit Y, both hidden from the debugger.
/// </summary>
internal struct ShortPair
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public short X;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public ushort Y;
}
