/*
 * Immutable value holding three 16-bit indices, which the getters return unchanged in constructor
 * order. As ushort, each index ranges from 0 to 65535.
 */
using System.Diagnostics;

internal readonly struct TriangleIndices
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly ushort first;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly ushort second;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly ushort third;

	public TriangleIndices(ushort first, ushort second, ushort third)
	{
		this.first = first;
		this.second = second;
		this.third = third;
	}

	public ushort GetFirstIndex()
	{
		return first;
	}

	public ushort GetSecondIndex()
	{
		return second;
	}

	public ushort GetThirdIndex()
	{
		return third;
	}
}
