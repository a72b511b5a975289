/*
 * Immutable triple of ints compared component by component.
 */
using System;
using System.Diagnostics;

internal readonly struct IntTriple : IEquatable<IntTriple>
{
	public IntTriple(int x, int y, int z)
	{
		this.x = x;
		this.y = y;
		this.z = z;
	}

	public int GetX()
	{
		return this.x;
	}

	public int GetY()
	{
		return this.y;
	}

	public int GetZ()
	{
		return this.z;
	}

	public bool Equals(IntTriple other)
	{
		// Equal only when all three components match.
		return this.GetX() == other.GetX() && this.GetY() == other.GetY() && this.GetZ() == other.GetZ();
	}

	public override string ToString()
	{
		// Components are joined with no separator, so (1, 2, 3) gives "123".
		return string.Join(string.Empty, new object[]
		{
			this.GetX(),
			this.GetY(),
			this.GetZ()
		});
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly int x;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly int y;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly int z;
}
