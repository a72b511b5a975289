/*
 * Column and row counts stored by the base under EAcs; equality is the base's.
 */
using System;

internal sealed class GridSize : CurveSetBase, IEquatable<GridSize>
{
	public GridSize(int columns, int rows)
		: base(IccTagType2.EAcs, columns, rows)
	{
	}

	public bool Equals(GridSize other)
	{
		return base.Equals(other);
	}
}
