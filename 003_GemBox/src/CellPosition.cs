/*
 * Immutable row and column pair used as a value key: equality compares both coordinates and the
 * hash packs the column into the row's high bits, so positions work in hash-based collections.
 */
using System;

internal struct CellPosition : IEquatable<CellPosition>
{
	private readonly int row;
	private readonly int column;

	internal CellPosition(int row, int column)
	{
		this.row = row;
		this.column = column;
	}

	public static readonly CellPosition Empty = new CellPosition(0, 0);

	public readonly int GetRow() => row;

	public readonly int GetColumn() => column;

	public bool Equals(CellPosition other)
	{
		return GetRow() == other.GetRow() && GetColumn() == other.GetColumn();
	}

	public override bool Equals(object obj)
	{
		if (obj is CellPosition other)
			return Equals(other);
		return false;
	}

	public override int GetHashCode()
	{
		// The column is shifted less the larger it is (by 23, 19 or 15 bits), so it keeps more of
		// its bits; for row 5 and column 3 the hash is 5 | (3 << 23) = 25165829, and any overlap
		// with large rows only makes unequal positions share a hash.
		int hash = GetRow();
		if (GetColumn() <= 255)
			hash |= GetColumn() << 23;
		else if (GetColumn() <= 4095)
			hash |= GetColumn() << 19;
		else
			hash |= GetColumn() << 15;
		return hash;
	}

	public override string ToString()
	{
		return FormatHelper.FormatText(StringTable.GetLabel(-535548754), new object[] { GetRow(), GetColumn() });
	}

	public static bool operator ==(CellPosition left, CellPosition right) => left.Equals(right);

	public static bool operator !=(CellPosition left, CellPosition right) => !(left == right);
}
