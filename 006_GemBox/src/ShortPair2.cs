/*
 * Holds a signed and an unsigned 16-bit field, both hidden from debugger views.
 */
using System.Diagnostics;

internal struct ShortPair2
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public short SignedValue;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public ushort UnsignedValue;
}
