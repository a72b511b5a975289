/*
 * Models one item at an index in a LayoutContainer, with cells read through that container at the
 * item's current index. Six measurements are kept in conditional caches. All six report stale
 * while the cacheInvalid flag is set, and changing the flag resets them. Border lookup tries the
 * item's own border group first and then the section's. Detach and IncrementIndex keep indices in
 * step with the section's item list, which IsFirst, IsLast, GetPrevious and GetNext read.
 */
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;

internal sealed partial class LayoutItem
{
	private IValueProvider container;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly ConditionalCache<double> topExtent;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly ConditionalCache<double> bottomExtent;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly ConditionalCache<double> topSpacing;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly ConditionalCache<double> bottomSpacing;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly ConditionalCache<double> leftExtent;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly ConditionalCache<double> totalExtent;

	/// <summary>
	/// While true, every cache reports stale and recomputes its value on each read.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private bool cacheInvalid;

	private LayoutContainer section;

	private int index;

	private ReadOnlyCollection<Cell> cells;

	private CellStyle style;

	private BorderGroup borders;

	private LayoutItem parent;

	private double offset;

	private LayoutItem(LayoutContainer a, int b)
	{
		SetSection(a);
		SetIndex(b);
		// The collection is built from GetCell and GetCellCount, which read the section at the
		// item's current index.
		SetCells(new ReadOnlyCollection<Cell>(new inu<Cell>(GetCell, GetCellCount)));
		SetStyle(new CellStyle());
		SetBorders(new BorderGroup());

		topExtent = new ConditionalCache<double>(CalculateTopExtent, IsTopExtentStale);
		bottomExtent = new ConditionalCache<double>(CalculateBottomExtent, IsBottomExtentStale);
		// Top spacing comes from tjr(Side.Top) in a lambda, and bottom spacing from the same
		// method with Side.Bottom.
		topSpacing = new ConditionalCache<double>(() =>
		{
			return tjr(Side.Top);
		}, IsTopSpacingStale);
		bottomSpacing = new ConditionalCache<double>(CalculateBottomSpacing, IsBottomSpacingStale);
		leftExtent = new ConditionalCache<double>(tjs, IsLeftExtentStale);
		totalExtent = new ConditionalCache<double>(CalculateTotalExtent, IsTotalExtentStale);
	}

	public LayoutContainer GetSection()
	{
		return section;
	}

	private void SetSection(LayoutContainer a)
	{
		section = a;
	}

	public int GetIndex()
	{
		return index;
	}

	private void SetIndex(int a)
	{
		index = a;
	}

	public ReadOnlyCollection<Cell> GetCells()
	{
		return cells;
	}

	private void SetCells(ReadOnlyCollection<Cell> a)
	{
		cells = a;
	}

	public CellStyle GetStyle()
	{
		return style;
	}

	public void SetStyle(CellStyle a)
	{
		style = a;
	}

	public BorderGroup GetBorders()
	{
		return borders;
	}

	public void SetBorders(BorderGroup a)
	{
		borders = a;
	}

	public LayoutItem Parent
	{
		get
		{
			return parent;
		}
		set
		{
			parent = value;
		}
	}

	public IValueProvider GetContainer()
	{
		return container;
	}

	public void SetContainer(IValueProvider a)
	{
		container = a;
	}

	public bool IsCacheInvalid()
	{
		return cacheInvalid;
	}

	public void SetCacheInvalid(bool a)
	{
		// The caches are reset only when the flag actually changes. Setting true while already
		// true keeps any cached values.
		if (cacheInvalid != a)
		{
			topExtent.Reset();
			bottomExtent.Reset();
			topSpacing.Reset();
			bottomSpacing.Reset();
			leftExtent.Reset();
			totalExtent.Reset();
		}

		cacheInvalid = a;
	}

	public double GetTopExtent()
	{
		return topExtent.GetValue();
	}

	public double GetBottomExtent()
	{
		return bottomExtent.GetValue();
	}

	public double GetTopSpacing()
	{
		return topSpacing.GetValue();
	}

	public double GetBottomSpacing()
	{
		return bottomSpacing.GetValue();
	}

	public double GetLeftExtent()
	{
		return leftExtent.GetValue();
	}

	public double GetTotalExtent()
	{
		return totalExtent.GetValue();
	}

	public double GetOffset()
	{
		return offset;
	}

	public void SetOffset(double a)
	{
		offset = a;
	}

	/// <summary>
	/// Each side first asks the item's border group. The section's group is used when pfh() is true
	/// on that result, or on the default value left when the item has none. For left and right,
	/// outer borders are chosen only when the section uses them and isStart is true or false
	/// respectively. A null isStart picks byrw. Top and bottom choose outer borders for the first
	/// and last item, otherwise byru.
	/// </summary>
	public BorderLine GetBorderForEdge(BorderSide3 side, bool? isStart)
	{
		var d2 = default(BorderLine);

		var d3 = GetSection().__n3f4b9ff407b7d0976b12b381().chlv();
		var d4 = GetBorders().btml();

		switch (side)
		{
			case BorderSide3.Left:
				
				if (d4 != null)
				{
					d2 = UsesOuterBorders() && isStart == true ? d4.armk() : d4.byrw();
				}
				if (d2.pfh())
				{
					d2 = UsesOuterBorders() && isStart == true ? d3.armk() : d3.byrw();
				}
				
				break;
			case BorderSide3.Right:
				
				if (d4 != null)
				{
					d2 = UsesOuterBorders() && isStart == false ? d4.armm() : d4.byrw();
				}
				if (d2.pfh())
				{
					d2 = UsesOuterBorders() && isStart == false ? d3.armm() : d3.byrw();
				}
				
				break;
			case BorderSide3.Top:
				
				if (d4 != null)
				{
					d2 = UsesOuterBorders() && IsFirst() ? d4.armo() : d4.byru();
				}
				if (d2.pfh())
				{
					d2 = UsesOuterBorders() && IsFirst() ? d3.armo() : d3.byru();
				}
				
				break;
			case BorderSide3.Bottom:
				
				if (d4 != null)
				{
					d2 = UsesOuterBorders() && IsLast() ? d4.armq() : d4.byru();
				}
				if (d2.pfh())
				{
					d2 = UsesOuterBorders() && IsLast() ? d3.armq() : d3.byru();
				}
				
				break;
			// Diagonals index both groups directly by side, with no outer-border choice.
			case BorderSide3.DiagonalUp:
			case BorderSide3.DiagonalDown:
				
				if (d4 != null)
				{
					d2 = d4[side];
				}
				if (d2.pfh())
				{
					d2 = d3[side];
				}
				
				break;
			default:
				
				// Any other side value throws NotSupportedException.
				throw new NotSupportedException();
		}

		return d2;
	}

	private static double GetCellContentExtent(Cell a)
	{
		// Zero is returned only when bsll().bgby() holds and the content is empty. Otherwise the
		// content's own value is returned.
		if (a.bsll().bgby() && IsContentEmpty(a.bslj()))
			return 0;

		return a.bslj().__n1436947845479ea5a069846f();
	}

	private static bool IsContentEmpty(CellContent a)
	{
		// Content counts as empty when its flag is set or it has no elements. It also counts as
		// empty when its single element is a LayoutItem2 whose cckl() is 0.
		if (a.__n53388879f4e8448bbcb9e663() || a.__n2733221af4f2660cc32054c8().Count == 0)
			return true;

		if (a.__n2733221af4f2660cc32054c8().Count == 1 && a.__n2733221af4f2660cc32054c8().cyhk is LayoutItem2 d)
			return d.Elements.cckl() == 0;

		return false;
	}

	private double CalculateTotalExtent()
	{
		// Reads through the caches, so top 2, left 10 and bottom 3 give 15.
		return GetTopSpacing() + GetLeftExtent() + GetBottomSpacing();
	}

	internal static LayoutItem Create(LayoutContainer a, int b)
	{
		return new LayoutItem(a, b);
	}

	/// <summary>
	/// Shifts every later item down by one and then marks this item detached with a null section
	/// and index -1. Detaching index 1 of four items renumbers the items at 2 and 3 to 1 and 2.
	/// </summary>
	internal static void Detach(LayoutItem a)
	{
		var items = a.GetSection().cwxm();
		for (int i = a.GetIndex() + 1; i < items.Count; i++)
		{
			var h = items[i];
			var c = h.GetIndex() - 1;
			h.SetIndex(c);
		}

		a.SetSection(null);
		a.SetIndex(-1);
	}

	/// <summary>
	/// Moves the item one slot later, the opposite of the shift Detach applies to later items.
	/// </summary>
	internal static void IncrementIndex(LayoutItem a)
	{
		var c = a;
		var newIndex = c.GetIndex() + 1;
		c.SetIndex(newIndex);
	}

	public bool IsFirst()
	{
		return GetIndex() == 0;
	}

	public bool IsLast()
	{
		// Depends on the section's current item count, so it changes as items are added or
		// detached.
		return GetIndex() == GetSection().cwxm().Count - 1;
	}

	public LayoutItem GetPrevious()
	{
		if (!IsFirst())
			return GetSection().cwxm()[GetIndex() - 1];

		return null;
	}

	public LayoutItem GetNext()
	{
		if (!IsLast())
			return GetSection().cwxm()[GetIndex() + 1];

		return null;
	}

	private bool UsesOuterBorders()
	{
		return GetSection().cwxx();
	}

	private double GetSectionSpacing()
	{
		return GetSection().cwxy();
	}

	private Cell GetCell(int a)
	{
		// Row is this item's index and column is the requested cell position.
		return GetSection()[GetIndex(), a];
	}

	private int GetCellCount()
	{
		return GetSection().cwxo().Count;
	}

	private double CalculateTopExtent()
	{
		const Side side = Side.Top;
		return tjq(side);
	}

	private bool IsTopExtentStale()
	{
		return IsCacheInvalid();
	}

	private double CalculateBottomExtent()
	{
		const Side side = Side.Bottom;
		return tjq(side);
	}

	private bool IsBottomExtentStale()
	{
		return IsCacheInvalid();
	}

	private bool IsTopSpacingStale()
	{
		return IsCacheInvalid();
	}

	private double CalculateBottomSpacing()
	{
		const Side side = Side.Bottom;
		return tjr(side);
	}

	private bool IsBottomSpacingStale()
	{
		return IsCacheInvalid();
	}

	private bool IsLeftExtentStale()
	{
		return IsCacheInvalid();
	}

	private bool IsTotalExtentStale()
	{
		return IsCacheInvalid();
	}
}
