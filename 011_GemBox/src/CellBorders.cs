/// <summary>
/// Extends the base border collection with two extra sides, Horizontal and Vertical, which live in
/// this class's own fields instead of the base storage. The indexer sends those two sides to the
/// fields and every other side to the base indexer. EnumerateSides reports all eight sides in one
/// fixed order, so anything walking the sides sees the inner lines last.
/// </summary>
internal sealed class CellBorders : BorderCollection {
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private Border horizontalBorder;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private Border verticalBorder;

	public Border GetHorizontalBorder()
	{
		return horizontalBorder;
	}

	public void SetHorizontalBorder(Border value)
	{
		horizontalBorder = value;
	}

	public Border GetVerticalBorder()
	{
		return verticalBorder;
	}

	public void SetVerticalBorder(Border value)
	{
		verticalBorder = value;
	}

	/// <summary>
	/// The order is the four edges, then the two diagonals, then the two inner lines, and
	/// EnumerateSides hands it out as is.
	/// </summary>
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private static readonly BorderLine[] sides = new BorderLine[8]
	{
		BorderLine.Left,
		BorderLine.Top,
		BorderLine.Right,
		BorderLine.Bottom,
		BorderLine.DiagonalDown,
		BorderLine.DiagonalUp,
		BorderLine.Horizontal,
		BorderLine.Vertical
	};

	[System.Runtime.CompilerServices.SpecialName]
	protected override System.Collections.Generic.IEnumerable<BorderLine> EnumerateSides()
	{
		return sides;
	}

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	public override Border this[BorderLine side]
	{
		get
		{
			// Horizontal and Vertical are read from this class's fields; any other value,
			// including one outside the eight listed sides, goes to the base indexer.
			return side switch
			{
				BorderLine.Horizontal => GetHorizontalBorder(), 
				BorderLine.Vertical => GetVerticalBorder(), 
				_ => base[side], 
			};
		}
		set
		{
			// The setter mirrors the getter, so a value set for Horizontal or Vertical is read
			// back only through this override.
			switch (side)
			{
			case BorderLine.Horizontal:
				SetHorizontalBorder(value);
				break;
			case BorderLine.Vertical:
				SetVerticalBorder(value);
				break;
			default:
				base[side] = value;
				break;
			}
		}
	}
}
