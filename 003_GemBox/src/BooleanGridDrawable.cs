/*
 * Draws a grid of one-unit cells, painting each with the on brush where the bool mask is true and
 * with the off brush where it is false. The mask is indexed [row, column], so its first dimension
 * gives the height and its second the width, and Size reports both. Draw walks rows, then columns,
 * and asks GetCellBrush for each cell. Equality and the string form use only the index and the two
 * dimensions.
 */
using System;
using System.Diagnostics;
using GemBox.Spreadsheet;

/// <summary>
/// Represents a drawable grid whose cells are filled with one of two brushes.
/// </summary>
internal sealed class BooleanGridDrawable : DrawableElement
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)] private readonly int index;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)] private readonly int width;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)] private readonly int height;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)] private readonly object dataKey;
	/// <summary>
	/// Indexed [row, column]. The constructor stores the caller's array by plain assignment, and
	/// Draw reads it when it runs.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)] private readonly bool[,] mask;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)] private readonly Brush3 onBrush;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)] private readonly Brush3 offBrush;

	public BooleanGridDrawable(object dataKey, int index, bool[,] mask, Brush3 onBrush, Brush3 offBrush)
	{
		this.dataKey = dataKey;
		// A mask of 3 rows and 5 columns gives width 5 and height 3.
		width = mask.GetLength(1);
		height = mask.GetLength(0);
		this.index = index;
		this.mask = mask;
		this.onBrush = onBrush;
		this.offBrush = offBrush;
	}

	public int GetIndex() => index;

	public int GetWidth() => width;

	public int GetHeight() => height;

	public override object DataKey => dataKey;

	public override bool IsDrawable => true;

	public override ImageSize Size => new ImageSize(GetWidth(), GetHeight());

	public bool[,] GetMask() => mask;

	public Brush3 GetOnBrush() => onBrush;

	public Brush3 GetOffBrush() => offBrush;

	public override void Draw(DrawingContext2 context)
	{
		for (int row = 0; row < GetHeight(); row++)
			for (int column = 0; column < GetWidth(); column++)
				context.DrawRectangle(GetCellBrush(column, row), default(Pen), new ClipRegion(column, row, 1, 1));
	}

	public override bool Equals(DrawableElement other)
	{
		// Two grids with the same index and size compare equal even when their masks or brushes
		// differ.
		if (!base.Equals(other) || other is not BooleanGridDrawable grid)
			return false;

		return GetIndex() == grid.GetIndex() &&
				GetWidth() == grid.GetWidth() &&
				GetHeight() == grid.GetHeight();
	}

	/// <summary>
	/// Takes the column before the row, the reverse of the mask's own [row, column] order.
	/// </summary>
	public Brush3 GetCellBrush(int column, int row)
	{
		if (!GetMask()[row, column])
			return GetOffBrush();

		return GetOnBrush();
	}

	public override string ToString(string format, IFormatProvider provider) => string.Format(provider, "item: {0} width: {1} height: {2}", GetIndex(), GetWidth(), GetHeight());
}
