/*
 * Holds five fixed-size inline arrays, 988 bytes of fields in all, in one unsafe struct, so the
 * storage lives wherever the struct lives.
 */
using System.Diagnostics;

internal unsafe struct FixedBuffers
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public fixed byte Header[256];

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public fixed ulong Payload[18];

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public fixed int Trailer[19];

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public fixed byte Footer[256];

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public fixed byte Padding[256];
}
