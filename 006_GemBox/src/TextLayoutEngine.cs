/*
 * Lays out a table one page at a time, carrying progress between pages in a TablePageState. On the
 * first call the state is null, so LayoutTable works out column widths and total height once and
 * builds the starting state. FillPage then copies source rows into a new fragment until the page
 * height runs out, a row overflows, or a row that must not split stops it. It returns a new state
 * that records where the next page resumes, the last placed row and the collected repeated header
 * rows. ArrangeContent feeds the previous page's state back in, and ArrangeItems positions the
 * fragment at the bounds computed there.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Lays out a table on a page and continues it on the following pages.
/// </summary>
internal sealed partial class TextLayoutEngine : LayoutEngineBase<TableElement, TableLayoutResult, TablePageState>
{
	/// <inheritdoc />
	public override global::LayoutState CreateStyle()
	{
		var style = new global::LayoutState();
		// The style is fixed: not breakable, not kept with next, and no spacing before or after.
		style.IsBreakable = false;
		style.KeepWithNext = false;
		style.SpaceBefore = (Length)0d;
		style.SpaceAfter = (Length)0d;
		return style;
	}

	/// <inheritdoc />
	public override void ArrangeContent(LayoutBounds bounds, TablePageState state)
	{
		// A null state means this is the table's first page; otherwise it is the state returned
		// for the previous page, and filling resumes from it.
		SetResult(LayoutTable(Element, bounds, IsAtPageTop, state, new MeasureContext(Resources, Settings, Context)));
	}

	/// <inheritdoc />
	public override void ArrangeItems()
	{
		// Reads the bounds and fragment stored by ArrangeContent, so ArrangeContent must have set
		// Result first.
		TableFragment.Arrange(Result.PageState.Fragment, (double)Result.State.Bounds.X, (double)Result.State.Bounds.Y, new MeasureContext(Resources, Settings, Context), Context);
	}

	private static TableLayoutResult LayoutTable(TableElement table, LayoutBounds bounds, bool isAtTop, TablePageState state, MeasureContext measure)
	{
		double minWidth, maxWidth;

		// Column widths and the measured height are computed only on the first page; later pages
		// reuse them through the state.
		if (state == null)
		{
			CalculateColumns(table, (double)bounds.Width, measure, out minWidth, out maxWidth);
			table.MeasuredHeight = MeasureHeight(table, measure);
			state = new TablePageState(minWidth, maxWidth, table);
		}

		// Headers are allowed on the first try; FillPage drops them itself when they do not fit.
		TablePageState page = FillPage(state, (double)bounds.Height, true, isAtTop, measure);
		TableBase fragment = page.Fragment;
		fragment.IsFinal = true;

		// Containment is tested on the grandparent node, the same node GetAvailableWidth inspects.
		double x = GetOffset(fragment, (double)bounds.X, (double)bounds.Width, IsInsideCell(table.Parent.Parent));

		var result = new TableLayoutResult(page);
		// Keep-with-next applies only to a fragment that is not a continuation, and is taken from
		// its first row's format.
		result.State.KeepWithNext = !fragment.IsContinued && fragment.Rows.First.Format.KeepWithNext;
		// An empty fragment gets zero height, so a table that places no rows on this page takes no
		// vertical space.
		result.State.Bounds = new LayoutRect((Length)x, bounds.Y, (Length)fragment.Width, (Length)(fragment.Rows.IsEmpty ? 0d : fragment.Height));
		return result;
	}

	private static TablePageState FillPage(TablePageState state, double height, bool addHeaders, bool isAtTop, MeasureContext measure)
	{
		var scope = new LayoutState();
		scope.RemainingHeight = height;

		// Kept so a retry without headers can start again from the full page height.
		double originalHeight = scope.RemainingHeight;
		// NextRow stays null until a page has been filled, so null marks the first page and
		// filling starts at the first source row.
		bool isFirstPage = state.NextRow == null;
		bool isFinished = false;
		bool overflow = false;
		bool cantSplit = false;

		scope.Fragment = new TableFragment(state.Table);
		TableRow row = isFirstPage ? state.Table.Rows.First : state.NextRow;
		// Top spacing is taken off once per page, before any row.
		scope.RemainingHeight -= scope.Fragment.GetSpacing(Side.Top);

		while (true)
		{
			var item = new ItemState();
			item.Scope = scope;
			item.Row = scope.Fragment.ImportRow(row);

			if (addHeaders && item.Row.IsFirst)
			{
				// When the first row placed in the fragment is itself a repeated header, copied
				// headers would duplicate it, so none are added.
				if (item.Row.Format.IsRepeatedHeader)
				{
					addHeaders = false;
				}
				else
				{
					if (state.HeaderRows.Count <= 0)
						addHeaders = false;

					double headerHeight = state.HeaderHeight;

					// Adds only the header spacing that the row's own offset does not already
					// cover: for example, HeaderSpacing 6 and offset 2 add 4, while offset 8 adds
					// nothing.
					if (scope.Fragment.HasHeader)
						headerHeight += Math.Max(state.HeaderSpacing - item.Row.Offset, 0d);

					// If the headers would fill the page, they are dropped rather than leaving no
					// room for rows.
					if (headerHeight >= scope.RemainingHeight)
						addHeaders = false;
					else
						scope.RemainingHeight -= headerHeight;
				}
			}

			// This first check uses the row's height before its cells are laid out; on failure
			// FitRow has already removed the row from the fragment.
			if (!FitRow(item.Row, scope.RemainingHeight, state.CanShrinkRows, isAtTop))
			{
				overflow = true;
				break;
			}

			item.NeedsRelayout = false;
			ArrangeCells(row, item.Row, state.PreviousRow, state.ContinuesMerge, isAtTop, measure, item.IsSkipped, item.GetAvailableHeight);

			double rowHeight = item.Row.Height;

			// A row that must not split is kept whole. If any cell's merge origin has content, the
			// loop stops here. When every cell that starts in this row is blank, the row is
			// removed and counted as overflow; otherwise it stays and the page ends with cantSplit
			// set.
			if (item.Row.Format.CantSplit)
			{
				if (item.Row.Cells.Any(cell => !cell.MergeOrigin.Layout.IsEmpty))
				{
					var startingCells = Enumerables.Filter<TableCell>(item.Row.Cells, cell => cell.RowOffset == 0);

					if (Enumerables.All<TableCell>(startingCells, cell => cell.Layout.IsBlank))
					{
						overflow = true;
						scope.Fragment.RemoveLastRow();
						break;
					}

					cantSplit = true;
					break;
				}
			}
			else if (!FitRow(item.Row, scope.RemainingHeight, state.CanShrinkRows, isAtTop, rowHeight))
			{
				overflow = true;
				break;
			}

			if (!item.Row.IsFirst)
				item.Row.Previous.HasNext = true;

			// NeedsRelayout is reset before the first pass, so it is true only if something set it
			// during that pass. The second pass skips unmerged cells, blank cells that start here
			// and horizontal cells, so it lays out only merged cells with vertical text.
			if (item.NeedsRelayout)
			{
				ArrangeCells(row, item.Row, state.PreviousRow, state.ContinuesMerge, isAtTop, measure,
					cell => !cell.IsMerged || (cell.RowOffset == 0 && cell.Layout.IsBlank) || cell.MergeOrigin.Format.TextDirection == TextDirection.Horizontal,
					item.GetRelayoutHeight);
			}

			// Reaching the last source row finishes the table; its height is not subtracted
			// because nothing follows.
			if (row.IsLast)
			{
				isFinished = true;
				break;
			}

			row = row.Next;
			scope.RemainingHeight -= rowHeight;

			if (scope.RemainingHeight <= 0d)
				break;

			// Only the first row on a page counts as at the top, which is what lets FitRow shrink
			// it.
			isAtTop = false;
		}

		if (scope.Fragment.Rows.IsEmpty)
		{
			// No row fitted after space was reserved for headers, so the page is retried once
			// without headers at the full height; passing false prevents further recursion.
			if (addHeaders && state.HeaderRows.Count > 0)
				return FillPage(state, originalHeight, false, isAtTop, measure);
		}
		else
		{
			// When the loop ended on overflow or a full page, the last placed row is row.Previous.
			// On overflow, row is the rejected row; on a full page, it has already moved on.
			// Otherwise row is the last placed row.
			CompleteMergedCells(overflow || scope.RemainingHeight <= 0d ? row.Previous : row, scope.Fragment.Rows.Last, state.PreviousRow, state.ContinuesMerge, measure);

			// Header rows are collected before the stored headers are imported, so the copies
			// added here are not collected again.
			var headers = new List<TableRow>(Enumerables.Filter<TableRow>(scope.Fragment.Rows, r => r.Format.IsRepeatedHeader));

			if (addHeaders)
			{
				if (scope.Fragment.HasHeader)
					scope.Fragment.Rows.First.HasNext = false;

				scope.Fragment.ImportRows(state.HeaderRows);
			}

			state.HeaderRows.AddRange(headers);
		}

		// The previous row becomes the last placed row, or stays as it was if nothing was placed;
		// row is where the next page resumes.
		return new TablePageState(state, isFirstPage, isFinished,
			scope.Fragment.Rows.IsEmpty ? state.PreviousRow : scope.Fragment.Rows.Last,
			row, overflow, cantSplit, scope.Fragment);
	}

	/// <summary>
	/// The bottom spacing is reserved before comparing. A first row on the page may be forced to an
	/// exact height that fills what remains: available 100, bottom 4 and extra 6 give 90. If that
	/// height is not positive, or shrinking is not allowed, the row is removed and false is
	/// returned.
	/// </summary>
	private static bool FitRow(TableRow row, double availableHeight, bool canShrink, bool isAtTop, double rowHeight)
	{
		TableBase table = row.Table;

		if (availableHeight - table.GetSpacing(Side.Bottom) < rowHeight)
		{
			if (row.IsFirst && (canShrink || isAtTop))
			{
				double exactHeight = availableHeight - table.GetSpacing(Side.Bottom) - row.ExtraHeight;

				if (exactHeight > 0d)
				{
					row.Format = row.Format.WithHeight(new RowHeight(exactHeight, HeightRule.Exact));
					return true;
				}
			}

			table.RemoveLastRow();
			return false;
		}

		return true;
	}

	private static bool FitRow(TableRow row, double availableHeight, bool canShrink, bool isAtTop)
	{
		// Checks against the row's current height.
		return FitRow(row, availableHeight, canShrink, isAtTop, row.Height);
	}

	/// <summary>
	/// Content width is the cell width less left and right padding. A negative row index, or index
	/// 0 when a merge continues from the previous page, means the merge began earlier. Such a cell
	/// resumes the previous page's content from its continuation and drops its merge on this page.
	/// Other cells measure the origin's content from the start.
	/// </summary>
	private static ContentLayout LayoutCell(TableCell source, TableCell target, double availableHeight, TableRow previousRow, bool continuesMerge, bool isAtTop, MeasureContext measure)
	{
		TableBase table = target.Table;
		TableRow row = table.Rows[target.Row.Index + target.RowOffset];
		var size = new MeasureSize(target.Width - (target.GetPadding(Side.Left) + target.GetPadding(Side.Right)), availableHeight);
		int rowIndex = row.Index + source.RowOffset;

		if (rowIndex < 0 || rowIndex == 0 && continuesMerge)
		{
			var previous = (ContentLayout)previousRow.Cells[target.Column.Index].MergeOrigin.Layout;

			if (previous.IsEmpty)
				return ContentLayout.Empty;

			target.Format = target.Format.WithMerge(MergeKind.None);
			return new ContentLayout(previous.Content, measure.Measure(previous.Content, size, previous.Continuation, isAtTop));
		}

		TableCell origin = source.MergeOrigin;
		CellFormat format = target.Format;

		// Unwrapped text gets unbounded space; vertical text swaps width and height, and it is
		// always measured as if at the top.
		if (format.NoWrap)
			size = new MeasureSize(double.MaxValue, double.MaxValue);

		if (format.TextDirection != TextDirection.Horizontal)
			size = new MeasureSize(size.Height, size.Width);

		var layout = new ContentLayout(origin.Layout.Content,
			measure.Measure(origin.Layout.Content, size, null, isAtTop || format.TextDirection != TextDirection.Horizontal));

		if (format.NoWrap && !layout.IsBlank)
		{
			// Unwrapped items are widened to their content width, since unbounded measuring gives
			// no usable box width.
			foreach (LayoutItem item in layout.Items)
				item.State.Bounds.Width = (Length)item.Content.Width;
		}

		return layout;
	}

	private static void ArrangeCells(TableRow source, TableRow target, TableRow previousRow, bool continuesMerge, bool isAtTop, MeasureContext measure,
		Selector<TableCell, bool> isSkipped, Selector<TableCell, double> getAvailableHeight)
	{
		TableBase table = target.Table;

		foreach (TableCell cell in source.Cells)
		{
			if (!isSkipped(cell))
			{
				// The offset is how many rows back the merge origin lies, capped at the target
				// index so it never reaches above the fragment's first row. For example, RowOffset
				// -3 on target row 1 gives 1, which puts the cell in row 0. A positive RowOffset
				// gives 0.
				int offset = Math.Min(target.Index, cell.RowOffset > 0 ? 0 : -cell.RowOffset);
				TableCell targetCell = table.GetCell(target.Index - offset, cell.Column.Index);
				table.MergeCell(targetCell, cell.MergeOrigin.MergeSpan, offset);
				targetCell.Layout = LayoutCell(cell, targetCell, getAvailableHeight(targetCell), previousRow, continuesMerge, isAtTop, measure);
			}
		}
	}

	private static void CompleteMergedCells(TableRow source, TableRow target, TableRow previousRow, bool continuesMerge, MeasureContext measure)
	{
		var scope = new ScopeState();
		scope.Row = target;

		// Only cells that continue a merge from an earlier row and have a non-negative span are
		// laid out again, into the fragment's last row and never as at the top.
		ArrangeCells(source, scope.Row, previousRow, continuesMerge, false, measure,
			cell => cell.RowOffset == 0 || cell.MergeSpan < 0, scope.GetAvailableHeight);
	}

	private static double MeasureHeight(TableElement table, MeasureContext measure)
	{
		var wrapper = new ElementWrapper(table);
		var root = new ContentRoot();
		root.AvailableHeight = table.MeasuredHeight;
		((ElementHost<LayoutNode>)wrapper).Attach(root);

		// The table is measured in a wrapper root with unbounded height, and the result's height
		// is returned.
		var layout = new ContentLayout(wrapper, measure.Measure(wrapper, double.MaxValue));
		return layout.Height;
	}

	private static void CalculateColumns(TableElement table, double width, MeasureContext measure, out double minWidth, out double maxWidth)
	{
		var converter = new ConverterState();
		converter.Measure = measure;

		// AutoFit measures cell content; otherwise only each cell's preferred width is used.
		Converter<TableCell, WidthRange> getWidthRange = table.Format.AutoFit
			? new Converter<TableCell, WidthRange>(converter.GetWidthRange)
			: new Converter<TableCell, WidthRange>(GetPreferredWidthRange);

		double availableWidth = GetAvailableWidth(table, width);
		double[] widths = ColumnWidthCalculator.Calculate(table, availableWidth, getWidthRange, out minWidth, out maxWidth);

		for (int index = 0; index < table.Columns.Count; index++)
		{
			TableColumn column = table.Columns[index];
			column.Definition.Width = widths[index];
		}

		if (table.ColumnWidthsCallback != null)
			table.ColumnWidthsCallback(widths);

		// Spacing and a positive indent are added to the min and max widths, while a negative
		// indent is ignored: spacing 2 and 2 with indent 10 adds 14.
		double extra = table.GetSpacing(Side.Left) + table.GetSpacing(Side.Right) + (table.Format.Indent > 0d ? table.Format.Indent : 0d);
		minWidth += extra;
		maxWidth += extra;
	}

	private static WidthRange GetPreferredWidthRange(TableCell cell)
	{
		double padding = cell.GetPadding(Side.Left) + cell.GetPadding(Side.Right);
		PreferredWidth preferredWidth = cell.Format.PreferredWidth;

		// Percent, point and auto widths are supported; any other type throws.
		switch (preferredWidth.Type)
		{
			case WidthType.Percent:
				return WidthRange.Create(padding, 0d, 0d, cell.Format.PreferredWidth.Value);
			case WidthType.Point:
				return WidthRange.Create(padding, 0d, cell.Format.PreferredWidth.Value);
			case WidthType.Auto:
				return new WidthRange(padding, 0d, 0d, double.NaN, true, true);
			default:
				throw new NotSupportedException();
		}
	}

	private static WidthRange MeasureWidthRange(TableCell cell, MeasureContext measure)
	{
		double padding = cell.GetPadding(Side.Left) + cell.GetPadding(Side.Right);
		double minWidth, maxWidth;

		// For vertical text, the content's height stands in for width: min comes from an unbounded
		// measure and max from the row's available height.
		if (cell.Format.TextDirection == TextDirection.Horizontal)
		{
			measure.GetMinMaxWidth(cell.Layout.Content, out minWidth, out maxWidth);
		}
		else
		{
			minWidth = new ContentLayout(cell.Layout.Content, measure.Measure(cell.Layout.Content, double.MaxValue)).Height;
			maxWidth = new ContentLayout(cell.Layout.Content, measure.Measure(cell.Layout.Content, cell.Row.AvailableHeight)).Height;
		}

		minWidth += padding;
		maxWidth += padding;
		// A point preferred width replaces the max, but never below the min: min 30 with 20 points
		// gives max 30.
		maxWidth = Math.Max(minWidth, cell.Format.PreferredWidth.Type == WidthType.Point ? cell.Format.PreferredWidth.Value : maxWidth);

		PreferredWidth preferredWidth = cell.Format.PreferredWidth;
		double percent = preferredWidth.Type == WidthType.Percent ? cell.Format.PreferredWidth.Value : double.NaN;

		// A cell that cannot wrap has one fixed width.
		if (!cell.Format.AllowsWrapping)
			minWidth = maxWidth;

		return new WidthRange(padding, minWidth, maxWidth, percent, cell.Format.PreferredWidth.Type == WidthType.Auto, true);
	}

	private static double GetAvailableWidth(TableBase table, double width)
	{
		LayoutNode parent = table.Parent.Parent;
		var cellContent = parent as TableCellContent;

		if (cellContent == null)
		{
			var section = parent as SectionContent;

			if (section != null)
			{
				// An auto-width table in a section whose root inherits width walks up to the
				// enclosing cell's content, if there is one.
				if (table.Format.PreferredWidth.Type == WidthType.Auto && ((ContentRoot)section.Parent.Parent).Settings.InheritsWidth)
					cellContent = section.Parent.Parent.Parent.Parent as TableCellContent;
			}
		}

		if (cellContent != null)
		{
			double? narrowest = GetNarrowestColumn(cellContent.Grid);

			// The width is clamped to the narrowest grid column of the enclosing cell.
			if (narrowest.HasValue && narrowest.Value < width)
				width = narrowest.Value;
		}

		// Inside a cell the table may extend over its outsets; elsewhere its side spacing is taken
		// off.
		if (IsInsideCell(parent))
			width += table.GetOutset(Side.Left) + table.GetOutset(Side.Right);
		else
			width -= table.GetSpacing(Side.Left) + table.GetSpacing(Side.Right);

		return width;
	}

	/// <summary>
	/// Returns null when the grid has no column list. An empty list gives double.MaxValue, which
	/// the check in GetAvailableWidth then ignores.
	/// </summary>
	private static double? GetNarrowestColumn(GridDefinition grid)
	{
		if (grid.Columns != null)
		{
			double narrowest = double.MaxValue;

			foreach (GridColumn column in grid.Columns)
			{
				if ((double)column.Width < narrowest)
					narrowest = (double)column.Width;
			}

			return narrowest;
		}

		return null;
	}

	private static bool IsInsideCell(LayoutNode node)
	{
		return node is TableCellContent || node is TextBoxContent;
	}

	private static double GetOffset(TableBase table, double x, double width, bool insideCell)
	{
		switch (table.Format.Alignment)
		{
			case TextAlignment.Center:
			case TextAlignment.Justify:
				// Justify is centred like Center: x 50, width 400 and table 300 give 100.
				return x + (width - table.Width) / 2d;
			case TextAlignment.Left:
				// Inside a cell, a left-aligned table is pulled left by its outset and spacing,
				// and a right-aligned table is pushed right by the same amounts. Other alignments
				// throw.
				return x + table.Format.Indent + (insideCell ? -(table.GetOutset(Side.Left) + table.GetSpacing(Side.Left)) : 0d);
			case TextAlignment.Right:
				return x + width - table.Width + (insideCell ? table.GetOutset(Side.Right) + table.GetSpacing(Side.Right) : 0d);
			default:
				throw new NotSupportedException();
		}
	}
}
