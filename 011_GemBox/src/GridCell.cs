/*
 * Models one cell of a table grid, located by two indices: its position's ancm() and its sheet's
 * GetIndex(). The grid indexer takes them in that order, so Top and Bottom move the first index
 * and Left and Right move the second. Per-cell values (border, alignment, pen, offsets) are read
 * from and written to the cellData object. Borders are resolved in layers: GetConnector picks the
 * pen's own border or a column fallback; GetSite chooses between that border alone, the stronger
 * of two touching borders, or the neighbour's border; and GetRouteMap caches the six results. A
 * negative offset links a cell to another cell through GetOffsetCell, and the side logic uses that
 * link to drop borders.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Numerics;

internal sealed partial class GridCell : GridNodeBase
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly CellData cellData;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private BorderCollection routeMap;
	/// <summary>
	/// Supplies the first grid index through ancm() and, through anck(), the grid this cell belongs
	/// to.
	/// </summary>
	private Column position;
	/// <summary>
	/// Supplies the second grid index through GetIndex() and the IsFirst/IsLast edge tests used for
	/// left and right neighbours.
	/// </summary>
	private LayoutItem2 sheet;
	/// <summary>
	/// Private; instances are made through Create.
	/// </summary>
	private GridCell(Column column, LayoutItem2 item, CellData data) : base()
	{
		this.SetPosition(column);
		this.SetSheet(item);
		this.cellData = data;
	}
	public Column GetPosition() { return this.position; }
	private void SetPosition(Column value) { this.position = value; }
	public LayoutItem2 GetSheet() { return this.sheet; }
	private void SetSheet(LayoutItem2 value) { this.sheet = value; }
	public Border2 GetBorder() { return this.cellData.btjq(); }
	public void SetBorder(Border2 value) { this.cellData.btjr(value); }
	public int GetColumnOffset() { return this.cellData.btji(); }
	public int GetRowOffset() { return this.cellData.btjk(); }
	/// <summary>
	/// Checks the GetColumnOffset() entries of Rows() that follow this cell's sheet index, and
	/// stops at the first whose AllChildrenValid() is false. With index 2 and offset 3 it checks
	/// Rows()[3], [4] and [5]. An offset of zero or less runs no iteration and yields true.
	/// </summary>
	public bool HasUniformRow()
	{
		int index = this.GetSheet().GetIndex() + 1;
		for (int end = index + this.GetColumnOffset(); index < end; index++)
		{
			if (!this.GetGrid().Rows()[index].AllChildrenValid())
			{
				return false;
			}
		}
		return true;
	}
	public Alignment2 GetAlignment() { return this.cellData.btjm(); }
	/// <summary>
	/// A null alignment is stored as Alignment2.brhp instead.
	/// </summary>
	public void SetAlignment(Alignment2 value) { this.cellData.btjn((Alignment2)((value) ?? Alignment2.brhp)); }
	public CellBorder GetPen() { return this.cellData.btjo(); }
	/// <summary>
	/// Passing the pen already held does nothing. Any other value goes through the grid's
	/// Transform, and that result is stored rather than the argument.
	/// </summary>
	public void SetPen(CellBorder value)
	{
		if (!object.ReferenceEquals(this.GetPen(),value))
		{
			this.cellData.btjp(this.GetGrid().Transform(value));
		}
	}
	/// <summary>
	/// Returns the cell one step away on the given side, or null when this cell lies on that edge
	/// (IsFirst/IsLast for left and right, andt()/andu() for top and bottom). Any other Side value
	/// throws NotSupportedException.
	/// </summary>
	public GridCell GetNeighbor(Side side)
	{
		switch (side)
		{
			case Side.Left:
			{
				if (!this.GetSheet().IsFirst())
				{
					return this.GetGrid()[this.GetPosition().ancm(),this.GetSheet().GetIndex() - 1];
				}
				return null;
			}
			case Side.Right:
			{
				if (!this.GetSheet().IsLast())
				{
					return this.GetGrid()[this.GetPosition().ancm(),this.GetSheet().GetIndex() + 1];
				}
				return null;
			}
			case Side.Top:
			{
				if (!this.GetPosition().andt())
				{
					return this.GetGrid()[this.GetPosition().ancm() - 1,this.GetSheet().GetIndex()];
				}
				return null;
			}
			case Side.Bottom:
			{
				if (!this.GetPosition().andu())
				{
					return this.GetGrid()[this.GetPosition().ancm() + 1,this.GetSheet().GetIndex()];
				}
				return null;
			}
			default:
			{
				throw new NotSupportedException();
			}
		}
	}
	/// <summary>
	/// Sums the sheet GetSize() of each cell that anym(Side.Top) yields. The selector delegate is
	/// created on first use and kept in SelectorCache.HeightSelector for later calls.
	/// </summary>
	public double GetTotalHeight() { return System.Linq.Enumerable.Sum<GridCell>(this.anym(Side.Top),(GridCell.SelectorCache.HeightSelector ?? (GridCell.SelectorCache.HeightSelector = new System.Func<GridCell,double>(GridCell.SelectorCache.Instance.GetSheetWidth)))); }
	/// <summary>
	/// Same summation over anym(Side.Left), adding each cell's position andf().
	/// </summary>
	public double GetTotalWidth() { return System.Linq.Enumerable.Sum<GridCell>(this.anym(Side.Left),(GridCell cell) => cell.GetPosition().andf()); }
	/// <summary>
	/// Swaps Left and Right when mirrored is true; Top, Bottom and any other side pass through
	/// unchanged.
	/// </summary>
	private static Side MirrorSide(Side side, bool mirrored)
	{
		switch (side)
		{
			case Side.Left:
			{
				if (!mirrored)
				{
					return Side.Left;
				}
				return Side.Right;
			}
			case Side.Right:
			{
				if (!mirrored)
				{
					return Side.Right;
				}
				return Side.Left;
			}
			default:
			{
				return side;
			}
		}
	}
	/// <summary>
	/// Returns the pen's border for the line unless that border reports wrc(); in that case it uses
	/// the column's andi() result for the same line, as PreferSet decides.
	/// </summary>
	public Border GetConnector(BorderLine line)
	{
		switch (line)
		{
			case BorderLine.Left:
			{
				Border border = this.GetPen().GetBorder(line);
				Column column = this.GetPosition();
				BorderLine edge = line;
				bool? outer;
				// The flag handed to the column is true only when the sheet index equals
				// ancq().bpvp(); otherwise it is null.
				if (this.GetSheet().GetIndex() != this.GetPosition().ancq().bpvp())
				{
					bool? none = default(bool?);
					outer = none;
				}
				else
					outer = new bool?(true);
				return PreferSet(border,column.andi(edge,outer));
			}
			case BorderLine.Right:
			{
				Border border = this.GetPen().GetBorder(line);
				Column column = this.GetPosition();
				BorderLine edge = line;
				bool? outer;
				// Counts from the far end: with 5 rows and bpvr() of 0, only sheet index 4 gets
				// false, and every other index passes null.
				if (this.GetSheet().GetIndex() != this.GetGrid().Rows().Count - 1 - this.GetPosition().ancq().bpvr())
				{
					bool? none = default(bool?);
					outer = none;
				}
				else
					outer = new bool?(false);
				return PreferSet(border,column.andi(edge,outer));
			}
			case BorderLine.Top:
			case BorderLine.Bottom:
			case BorderLine.DiagonalUp:
			case BorderLine.DiagonalDown:
			{
				// Top, bottom and both diagonals always pass null for the flag.
				return PreferSet(this.GetPen().GetBorder(line),this.GetPosition().andi(line,(bool?)null));
			}
			default:
			{
				throw new NotSupportedException();
			}
		}
	}
	public Border GetConnector(Side side)
	{
		// Maps the side to its BorderLine through SideValues.ToSide and reuses the overload above.
		return this.GetConnector(SideValues.ToSide(side));
	}
	/// <summary>
	/// The four sides come from GetSite, so they follow the fixed-grid and layout rules; the
	/// diagonals use GetConnector directly and never consult neighbours.
	/// </summary>
	public BorderCollection GetRouteMap()
	{
		if (this.routeMap == null)
		{
			GridCell cell = this;
			BorderCollection borders = new BorderCollection();
			borders.SetLeft(cell.GetSite(Side.Left));
			borders.SetRight(cell.GetSite(Side.Right));
			borders.SetTop(cell.GetSite(Side.Top));
			borders.SetBottom(cell.GetSite(Side.Bottom));
			borders.SetDiagonalDownBorder(cell.GetConnector(BorderLine.DiagonalDown));
			borders.SetDiagonalUpBorder(cell.GetConnector(BorderLine.DiagonalUp));
			cell.routeMap = borders;
		}
		return this.routeMap;
	}
	/// <summary>
	/// Three regimes apply. A grid without fixed size uses only this cell's connector. A fixed grid
	/// whose layout ayjm() is false takes the stronger of the two touching borders. Otherwise
	/// GetSharedSite decides which of the two cells supplies the border.
	/// </summary>
	public Border GetSite(Side side)
	{
		if (!this.IsFixedGrid())
		{
			return this.GetConnector(side);
		}
		if (!this.GetGrid().GetLayoutInfo().ayjm())
		{
			return this.GetStrongestSite(side);
		}
		return this.GetSharedSite(side);
	}
	/// <summary>
	/// Border.wqt marks a side this cell does not draw. Left and Top return it for a negative
	/// column or row offset respectively; Right and Bottom return it unless the offset cell's
	/// offset is the exact negation of this cell's.
	/// </summary>
	private Border GetSharedSite(Side side)
	{
		switch (side)
		{
			case Side.Left:
			{
				if (this.GetColumnOffset() < 0)
				{
					return Border.wqt;
				}
				if (!this.GetSheet().IsFirst())
				{
					GridCell neighbor = this.GetGrid()[this.GetPosition().ancm(),this.GetSheet().GetIndex() - 1];
					// A left neighbour with a negative row offset leaves the edge to this cell's
					// own connector; otherwise the neighbour's right connector is used.
					if (neighbor.GetRowOffset() < 0)
					{
						return this.GetConnector(side);
					}
					return neighbor.GetConnector(Side.Right);
				}
				return this.GetConnector(side);
			}
			case Side.Right:
			{
				// With column offset 2 and row offset 0 the cell is not offset, so GetOffsetCell
				// returns itself and 2 != -2 gives wqt. With offset 0 the test is 0 == 0 and the
				// side is resolved. A cell with offset -2 passes only if the cell two to its left
				// has offset 2.
				if (this.GetOffsetCell().GetColumnOffset() != -this.GetColumnOffset())
				{
					return Border.wqt;
				}
				// The right neighbour's left connector is used only when that neighbour exists and
				// this cell's row offset is non-zero.
				if (!this.GetSheet().IsLast() && this.GetRowOffset() != 0)
				{
					return this.GetGrid()[this.GetPosition().ancm(),this.GetSheet().GetIndex() + 1].GetConnector(Side.Left);
				}
				return this.GetConnector(side);
			}
			case Side.Top:
			{
				if (this.GetRowOffset() < 0)
				{
					return Border.wqt;
				}
				if (!this.GetPosition().andt())
				{
					GridCell neighbor = this.GetGrid()[this.GetPosition().ancm() - 1,this.GetSheet().GetIndex()];
					// Mirrors the left case: a neighbour above with a negative column offset
					// leaves the edge to this cell.
					if (neighbor.GetColumnOffset() < 0)
					{
						return this.GetConnector(side);
					}
					return neighbor.GetConnector(Side.Bottom);
				}
				return this.GetConnector(side);
			}
			case Side.Bottom:
			{
				if (this.GetOffsetCell().GetRowOffset() != -this.GetRowOffset())
				{
					return Border.wqt;
				}
				// The lower neighbour's top connector is used only when that neighbour exists and
				// this cell's column offset is non-zero.
				if (!this.GetPosition().andu() && this.GetColumnOffset() != 0)
				{
					return this.GetGrid()[this.GetPosition().ancm() + 1,this.GetSheet().GetIndex()].GetConnector(Side.Top);
				}
				return this.GetConnector(side);
			}
			default:
			{
				throw new NotSupportedException();
			}
		}
	}
	/// <summary>
	/// Applies the same wqt rules as GetSharedSite, then returns the larger of the two borders that
	/// meet on the edge. At a grid edge, Border.wqs is compared in place of a neighbour's border.
	/// </summary>
	private Border GetStrongestSite(Side side)
	{
		switch (side)
		{
			case Side.Left:
			{
				if (this.GetColumnOffset() < 0)
				{
					return Border.wqt;
				}
				// Max keeps its first argument on ties, so on left and top the neighbour's border
				// wins equal comparisons, while on right and bottom this cell's own border wins.
				return Max((this.GetSheet().IsFirst() ? Border.wqs : this.GetGrid()[this.GetPosition().ancm(),this.GetSheet().GetIndex() - 1].GetConnector(Side.Right)),this.GetConnector(side));
			}
			case Side.Right:
			{
				if (this.GetOffsetCell().GetColumnOffset() != -this.GetColumnOffset())
				{
					return Border.wqt;
				}
				return Max(this.GetConnector(side),(this.GetSheet().IsLast() ? Border.wqs : this.GetGrid()[this.GetPosition().ancm(),this.GetSheet().GetIndex() + 1].GetConnector(Side.Left)));
			}
			case Side.Top:
			{
				if (this.GetRowOffset() < 0)
				{
					return Border.wqt;
				}
				return Max((this.GetPosition().andt() ? Border.wqs : this.GetGrid()[this.GetPosition().ancm() - 1,this.GetSheet().GetIndex()].GetConnector(Side.Bottom)),this.GetConnector(side));
			}
			case Side.Bottom:
			{
				if (this.GetOffsetCell().GetRowOffset() != -this.GetRowOffset())
				{
					return Border.wqt;
				}
				return Max(this.GetConnector(side),(this.GetPosition().andu() ? Border.wqs : this.GetGrid()[this.GetPosition().ancm() + 1,this.GetSheet().GetIndex()].GetConnector(Side.Top)));
			}
			default:
			{
				throw new NotSupportedException();
			}
		}
	}
	/// <summary>
	/// Uses the pen's GetKind() metrics when they have a value, else the layout's ayiy() set, and
	/// indexes the chosen set by side.
	/// </summary>
	public double GetMetric(Side side)
	{
		System.Nullable<GridMetrics> metrics = this.GetPen().GetKind();
		return (metrics ?? this.GetGrid().GetLayoutInfo().ayiy())[side];
	}
	private static Border PreferSet(Border first, Border fallback)
	{
		if (!first.wrc())
		{
			return first;
		}
		return fallback;
	}
	/// <summary>
	/// Returns second only when first compares strictly lower, so equal borders yield first.
	/// </summary>
	private static Border Max(Border first, Border second)
	{
		if (first.CompareTo(second) < 0)
		{
			return second;
		}
		return first;
	}
	internal static GridCell Create(Column column, LayoutItem2 item, CellData data) { return new GridCell(column,item,data); }
	/// <summary>
	/// True when either offset is negative, which is when GetOffsetCell leaves this cell.
	/// </summary>
	public bool IsOffset()
	{
		return this.GetColumnOffset() < 0 || this.GetRowOffset() < 0;
	}
	/// <summary>
	/// True for any non-zero offset, positive or negative, which is broader than IsOffset.
	/// </summary>
	public bool IsMoved()
	{
		if (this.GetColumnOffset() == 0)
		{
			return this.GetRowOffset() != 0;
		}
		return true;
	}
	/// <summary>
	/// Adds the row offset to ancm() and the column offset to the sheet index: at ancm 5, index 3,
	/// with offsets -2 and 0, it returns grid[3, 3]. A cell that is not offset returns itself.
	/// </summary>
	public GridCell GetOffsetCell()
	{
		if (!this.IsOffset())
		{
			return this;
		}
		return this.GetGrid()[this.GetPosition().ancm() + this.GetRowOffset(),this.GetSheet().GetIndex() + this.GetColumnOffset()];
	}
	/// <summary>
	/// A negative column offset gives false. Otherwise a zero row offset gives true and a positive
	/// one gives false. A negative row offset gives true only when the target cell's row offset is
	/// its exact negation, for example -1 against 1.
	/// </summary>
	public bool IsOutward()
	{
		if (this.GetColumnOffset() >= 0)
		{
			if (this.GetRowOffset() != 0)
			{
				if (this.GetRowOffset() < 0)
				{
					return this.GetOffsetCell().GetRowOffset() == -this.GetRowOffset();
				}
				return false;
			}
			return true;
		}
		return false;
	}
	public TableGrid GetGrid() { return this.GetPosition().anck(); }
	public bool IsFixedGrid() { return this.GetGrid().HasFixedSize(); }
	private double GetFixedSize() { return this.GetGrid().GetFixedSize(); }
	/// <summary>
	/// Returns the site that the neighbour on side has on neighborSide, or Border.wqs when no
	/// neighbour exists.
	/// </summary>
	public Border __n50a9b21ccda6af11eea77374(Side side, Side neighborSide)
	{
		GridCell neighbor = this.GetNeighbor(side);
		if (neighbor != null)
		{
			return neighbor.GetSite(neighborSide);
		}
		return Border.wqs;
	}
	/// <summary>
	/// Cells are equal when both indices match and both belong to the same grid instance.
	/// </summary>
	private bool EqualsCore(GridCell other) { return this.GetPosition().ancm() == other.GetPosition().ancm() && this.GetSheet().GetIndex() == other.GetSheet().GetIndex() && object.ReferenceEquals(this.GetGrid(),other.GetGrid()); }
	public override bool Equals(object obj)
	{
		if (!object.ReferenceEquals(this,obj))
		{
			GridCell other = (obj) as GridCell;
			if (other != null)
			{
				return this.EqualsCore(other);
			}
			return false;
		}
		return true;
	}
	/// <summary>
	/// Hashes only the two indices; since equal cells also share a grid, this stays consistent with
	/// Equals.
	/// </summary>
	public override int GetHashCode() { return System.HashCode.Combine<int,int>(this.GetPosition().ancm(),this.GetSheet().GetIndex()); }
	/// <summary>
	/// Keeps a side in a field so its methods can serve as per-cell selectors: half of the site's
	/// wrf(), or the connector's full wrf().
	/// </summary>
	private sealed class HalfSiteHelper
	{
		public Side direction;
		public HalfSiteHelper() : base()
		{
		}
		internal double GetHalfSite(GridCell cell) { return cell.GetSite(this.direction).wrf() / 2d; }
		internal double GetSiteDistance(GridCell cell) { return cell.GetConnector(this.direction).wrf(); }
	}
	/// <summary>
	/// Holds selectors for half of the left and right site values, swapping the two sides through
	/// MirrorSide when mirror is set.
	/// </summary>
	private sealed class MirroredHalfHelper
	{
		public bool mirror;
		public MirroredHalfHelper() : base()
		{
		}
		internal double GetMirroredLeftHalf(GridCell cell) { return cell.GetSite(GridCell.MirrorSide(Side.Left,this.mirror)).wrf() / 2d; }
		internal double GetMirroredRightHalf(GridCell cell) { return cell.GetSite(GridCell.MirrorSide(Side.Right,this.mirror)).wrf() / 2d; }
		internal double GetLeftHalf(GridCell cell) { return cell.GetSite(GridCell.MirrorSide(Side.Left,this.mirror)).wrf() / 2d; }
		internal double GetRightHalf(GridCell cell) { return cell.GetSite(GridCell.MirrorSide(Side.Right,this.mirror)).wrf() / 2d; }
	}
	/// <summary>
	/// Holds static delegate slots and a shared Instance that serves as their target;
	/// GetTotalHeight fills HeightSelector on first use and reuses it afterwards.
	/// </summary>
	[Serializable]
	private sealed class SelectorCache
	{
		public static System.Func<GridCell,double> HeightSelector;
		public static System.Func<GridCell,double> WidthSelector;
		public static System.Func<GridCell,double> TopSelector;
		public static System.Func<GridCell,double> LeftSelector;
		public static readonly GridCell.SelectorCache Instance = new GridCell.SelectorCache();
		public SelectorCache() : base()
		{
		}
		internal double GetSheetWidth(GridCell cell) { return cell.GetSheet().GetSize(); }
		internal double GetTopDistance(GridCell cell) { return cell.GetSite(Side.Top).wrf(); }
		internal double GetTopExtent(GridCell cell) { return cell.GetSite(Side.Top).wrf(); }
	}
}
