/*
 * A read-only pair of 16-bit values, read from the stream in the order low then high.
 */
using System.Diagnostics;

internal readonly struct UnitRange
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly ushort low;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly ushort high;
	public UnitRange(ByteReader stream, long size)
	{
		low = stream.ReadUShort();
		high = stream.ReadUShort();
	}
	public ushort GetLow()
	{
		return low;
	}
	public ushort GetHigh()
	{
		return high;
	}
}
