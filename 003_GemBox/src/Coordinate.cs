/*
 * Immutable pair of integers. ToString prints both values in invariant culture between labels from
 * StringTable, so the text does not change with the current culture's number format.
 */
using System.Globalization;

internal readonly struct Coordinate
{
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly int x;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly int y;

	internal Coordinate(int x, int y)
	{
		this.x = x;
		this.y = y;
	}

	public int GetX()
	{
		return x;
	}

	public int GetY()
	{
		return y;
	}

	public override string ToString()
	{
		return StringTable.GetLabel(-535621360) + GetX().ToString(CultureInfo.InvariantCulture) + StringTable.GetLabel(-535625524) + GetY().ToString(CultureInfo.InvariantCulture) + StringTable.GetLabel(-535621368);
	}
}
