/*
 * Groups working buffers inline in one unsafe struct, so a single value holds three 256-byte
 * arrays, 18 ulongs and 19 ints without separate heap allocations.
 */
using System.Diagnostics;

/// <summary>
/// Holds fixed-size working buffers.
/// </summary>
internal unsafe struct ProcessorBuffers {

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public fixed byte ByteBufferA[256];

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public fixed ulong ULongBuffer[18];

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public fixed int IntBuffer[19];

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public fixed byte ByteBufferB[256];

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public fixed byte ByteBufferC[256];
}
