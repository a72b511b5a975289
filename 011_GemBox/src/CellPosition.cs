using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

/// <summary>
/// Row and column are stored as short, so positions above 32767 cannot be represented.
/// </summary>
internal readonly struct CellPosition
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly short row;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly short column;

	public CellPosition(short row, short column)
	{
		this.row = row;
		this.column = column;
	}

	public short GetRow() => this.row;
	public short GetColumn() => this.column;
}
