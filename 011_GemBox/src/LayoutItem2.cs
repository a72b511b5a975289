/*
 * Represents one row of a TableGrid, identified by its owner and row index. Its cells form a live
 * view that reads owner[column, index] on every access, so the view follows any change to the
 * index. The left and right offsets are cached lazily and are cleared when the expanded flag
 * flips. RemoveFromOwner renumbers the rows after this one and then detaches it.
 */
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;

internal sealed partial class LayoutItem2
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private bool? allChildrenValid;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly LazyCache<double> left;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly LazyCache<double> right;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private bool expanded;

	private TableGrid owner;
	private int index;
	private ReadOnlyCollection<GridCell> children;
	private DocumentViewState layoutInfo;

	private LayoutItem2(TableGrid owner, int index)
	{
		SetOwner(owner);
		SetIndex(index);
		// The cell count is the owner's current column count, read on every access.
		SetChildren(new ReadOnlyCollection<GridCell>(new DelegateReadOnlyList<GridCell>(i => GetOwner()[i, GetIndex()], () => GetOwner().Columns().Count)));
		SetLayoutInfo(new DocumentViewState());
		left = new LazyCache<double>(() => GetSideOffset(Side.Left), () => IsExpanded());
		right = new LazyCache<double>(() => GetSideOffset(Side.Right), () => IsExpanded());
	}

	public TableGrid GetOwner() => owner;

	private void SetOwner(TableGrid value) => owner = value;

	public int GetIndex() => index;

	private void SetIndex(int value) => index = value;

	public ReadOnlyCollection<GridCell> GetChildren() => children;

	private void SetChildren(ReadOnlyCollection<GridCell> value) => children = value;

	public DocumentViewState GetLayoutInfo() => layoutInfo;

	public void SetLayoutInfo(DocumentViewState value) => layoutInfo = value;

	public bool IsExpanded() => expanded;

	public void SetExpanded(bool value)
	{
		// The offsets depend on the expanded state, so both caches are cleared only when the state
		// actually changes.
		if (expanded != value)
		{
			left.Reset();
			right.Reset();
		}
		expanded = value;
	}

	public double GetLeft() => left.GetValue();

	public double GetRight() => right.GetValue();

	public double GetSize() => GetLayoutInfo().GetZoom();

	public bool AllChildrenValid()
	{
		// Computed on the first call and reused afterwards. The result is true when every cell has
		// default alignment or is offset, and also true for a row with no cells.
		if (!allChildrenValid.HasValue)
			allChildrenValid = GetChildren().All(cell => cell.GetAlignment().IsDefault() || cell.IsOffset());
		return allChildrenValid.Value;
	}

	internal static LayoutItem2 Create(TableGrid owner, int index) => new LayoutItem2(owner, index);

	/// <summary>
	/// Expects the item to still sit at its index in the owner's rows. Every later row moves down
	/// by one: removing row 2 of five turns rows 3 and 4 into 2 and 3. The item then gets a null
	/// owner and index -1.
	/// </summary>
	internal static void RemoveFromOwner(LayoutItem2 item)
	{
		var rows = item.GetOwner().Rows();
		for (int i = item.GetIndex() + 1; i < rows.Count; i++)
		{
			var row = rows[i];
			row.SetIndex(row.GetIndex() - 1);
		}
		item.SetOwner(null);
		item.SetIndex(-1);
	}

	public bool IsFirst() => GetIndex() == 0;

	/// <summary>
	/// Compares against the current row count, so the row must still have an owner.
	/// </summary>
	public bool IsLast() => GetIndex() == GetOwner().Rows().Count - 1;
}
