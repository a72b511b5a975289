/*
 * Struct holding one ushort array, which is null by default; the debugger hides it from browsing.
 */
using System.Diagnostics;

internal struct ShortBuffer2
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public ushort[] Values;
}
