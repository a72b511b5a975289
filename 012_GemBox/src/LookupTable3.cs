/*
 * Wraps a ushort array; a copy of the struct shares the same array.
 */
using System.Diagnostics;

internal struct LookupTable3
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public ushort[] Entries;
}
