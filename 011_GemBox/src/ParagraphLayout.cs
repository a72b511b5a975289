/*
 * Lays out one paragraph-level table box (a LayoutBox of columns and cells) inside an anchor
 * rectangle, then renders it. Layout walks the box's columns top-down through LayoutColumns, which
 * spends the anchor height column by column and returns a LineLayout recording where the next line
 * must resume. Layout then asks the layouter's target to place the resulting extent, sliding it
 * down or sideways past annotations, and re-runs itself with a shortened anchor when it had to
 * move or shrink. The outcome is stored with SetResult, and ApplyArrangement reads it back, so
 * Layout must run before ApplyArrangement.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;

#pragma warning disable 618, 649, 693, 1570, 1591, 1592, 1734, 8981
internal sealed partial class ParagraphLayout : LayoutBase<LayoutBox, ChangeAnalyzer, LineLayout>
{
	/// <summary>
	/// Annotation collection handed to every ColumnLayouter this instance creates; set by the
	/// AttachContainer overloads and may stay null if neither is called.
	/// </summary>
	private AnnotationCollection container;

	public ParagraphLayout()
	{
	}

	/// <summary>
	/// Returns a fresh state with every flag cleared and opacity and rotation at zero.
	/// </summary>
	[SpecialName]
	public override AnimationState CreateDefaultOptions()
	{
		AnimationState state = new AnimationState();
		state.SetIsLocked(false);
		state.SetIsVisible(false);
		state.SetOpacity(0);
		state.SetRotation(0);
		return state;
	}

	protected override void AttachContainer(AnnotationCollection collection)
	{
		container = collection;
	}

	/// <summary>
	/// The explicit collection wins; the fallback is used only when collection is null.
	/// </summary>
	protected override void AttachContainerWithFallback(AnnotationCollection fallback, AnnotationCollection collection)
	{
		container = collection ?? fallback;
	}

	/// <summary>
	/// A new ColumnLayouter is built on each call, so the only state carried between calls is the
	/// container field and whatever `previous` holds; retried always starts false here.
	/// </summary>
	public override void Layout(Anchor anchor, LineLayout previous)
	{
		SetResult(Layout(GetSource(), anchor, IsForced, previous, new ColumnLayouter(GetDocument(), GetOptions(), container, false), false));
	}

	/// <summary>
	/// Reads the result stored by Layout and renders its grid at the anchor's left and top, using
	/// the anchor width.
	/// </summary>
	public override void ApplyArrangement(RenderTarget target)
	{
		SegmentCollection.Render(target, GetResult().GetSecondary().GetGrid(), GetResult().GetMetrics().GetAnchor().GetLeft(), GetResult().GetMetrics().GetAnchor().GetTop(), GetResult().GetMetrics().GetAnchor().GetWidth(), new ColumnLayouter(GetDocument(), GetOptions(), container, false));
	}

	/// <summary>
	/// Lays out one line of columns and finds a free spot for it. With no `previous`, column widths
	/// and frame spacing are measured first. When the placement loop moved or shrank the extent,
	/// the method calls itself with retried set and an anchor that starts at the new Y.
	/// </summary>
	private static ChangeAnalyzer Layout(LayoutBox box, Anchor anchor, bool forceFit, LineLayout previous, ColumnLayouter layouter, bool retried)
	{
		bool canMove = false;
		double? newX = null;
		Bounds3 obstacle = default;
		FitState fit = new FitState();
		// A continuation line resumes from the column recorded by the previous line; a first line
		// starts at the box's first column.
		Column startColumn = previous?.GetStartColumn() ?? box.Columns().First();
		if (previous == null)
		{
			// Measuring widths happens only on the first line, because MeasureColumns writes row
			// widths into the box that later lines reuse.
			MeasureColumns(box, anchor.GetWidth(), layouter, out double minWidth, out double maxWidth);
			box.SetSpacing(MeasureFrameHeight(box, layouter));
			previous = new LineLayout(minWidth, maxWidth, box, forceFit);
		}
		LineLayout line = LayoutColumns(previous, anchor.GetHeight(), true, forceFit, layouter);
		TableGrid grid = line.GetGrid();
		grid.SetHidden(true);
		double left = GetHorizontalOffset(grid, anchor.GetLeft(), anchor.GetWidth(), UsesOuterMargins((ChainedNode)(object)box.GetOwner().GetSource()));
		// Copies each laid-out column's height into the matching box column, offset by where this
		// line started. Example: startIndex 4 and 3 grid columns fill box columns 4 to 6. The
		// callback receives every box column's height only once the line is complete.
		if (box.GetOnArranged() != null)
		{
			int startIndex = box.Columns().IndexOf(startColumn);
			for (int index = 0; index < grid.Columns().Count; index++)
			{
				box.Columns()[index + startIndex].SetMeasuredHeight(grid.Columns()[index].GetHeight());
			}
			if (line.IsComplete())
			{
				double[] heights = new double[box.Columns().Count];
				for (int index = 0; index < box.Columns().Count; index++)
				{
					heights[index] = box.Columns()[index].GetMeasuredHeight();
				}
				box.GetOnArranged().Invoke(heights);
			}
		}
		// A grid with no columns gets zero height, even if its side sizes are not zero.
		fit.extent = new Bounds3(left, anchor.GetTop(), grid.GetWidth(), grid.Columns().Count == 0 ? 0 : grid.GetHeight());
		bool unobstructed = true;
		bool shrunk = false;
		bool moveAside = false;
		double extraHeight = 0;
		while (true)
		{
			// A null target or a successful TryPlace (any result but false) ends the search with
			// the current extent.
			if (layouter.GetTarget()?.TryPlace(in fit.extent, false, out newX, out canMove, out obstacle) != false)
			{
				break;
			}
			unobstructed = false;
			// When the target reports the extent cannot be moved, the loop stops and the X it
			// returned is applied below.
			if (!canMove)
			{
				moveAside = true;
				break;
			}
			// When the obstacle starts below the extent's top and the first column cannot split,
			// or the gap exceeds that column's height, the loop stops and the line is redone in
			// the shorter space. The branch is skipped on a retried pass and when the anchor
			// height is not below that limit.
			if (!retried && anchor.GetHeight() < 8.988465674311579E+307 && obstacle.GetTop() > fit.extent.GetTop())
			{
				if (grid.Columns()[0].GetSpec().CannotSplit() || obstacle.GetTop() - fit.extent.GetTop() > grid.Columns()[0].GetHeight())
				{
					shrunk = true;
					extraHeight = Math.Min(extraHeight, obstacle.GetTop() - fit.extent.GetBottom());
					break;
				}
			}
			// Obstacles are the target's entries plus, for a chart host, its primary and secondary
			// item lists.
			IEnumerable<Annotation4> annotations = layouter.GetTarget().GetEntries();
			ChartHost chart = layouter.GetTarget() as ChartHost;
			if (chart != null)
			{
				annotations = annotations.Concat(((AnnotationCollection)chart.GetPrimaryItems()).GetEntries()).Concat(((AnnotationCollection)chart.GetSecondaryItems()).GetEntries());
			}
			// Sorting by bottom, descending, lets FirstOrDefault pick the lowest-reaching
			// annotation among those that begin above the extent's Y.
			IOrderedEnumerable<Annotation4> byBottom = annotations.OrderByDescending(LayoutPredicates.orderByValue ?? (LayoutPredicates.orderByValue = new Func<Annotation4, double>(LayoutPredicates.Instance.GetCellKey)));
			if (fit.hasCellAfterStart == null)
			{
				// The delegate is bound to this FitState, so it reads fit.extent as the loop
				// changes it rather than a copy.
				fit.hasCellAfterStart = new Func<Annotation4, bool>(fit.StartsBeforeExtent);
			}
			Annotation4 blocking = byBottom.FirstOrDefault(fit.hasCellAfterStart);
			double? blockingBottom = blocking?.GetBounds().GetBottom();
			// Jumps just below that annotation. Example: extent Y 100, annotation top 90 and
			// bottom 140, so the new Y is 140.01.
			if (blockingBottom > fit.extent.GetY())
			{
				fit.extent.SetY(blockingBottom.Value + 0.01);
			}
			else
			{
				// Otherwise finds the nearest annotation top strictly below the current Y, with
				// the tops sorted ascending.
				IOrderedEnumerable<double> tops = annotations.Select(item => item.GetBounds().GetTop()).OrderBy(LayoutPredicates.identityDouble ?? (LayoutPredicates.identityDouble = new Func<double, double>(LayoutPredicates.Instance.Identity)));
				if (fit.hasPositionAfterStart == null)
				{
					fit.hasPositionAfterStart = new Func<double, bool>(fit.IsAfterExtent);
				}
				double nextTop = tops.FirstOrDefault(fit.hasPositionAfterStart);
				// FirstOrDefault yields 0 when no top lies below, and a top of exactly 0 is
				// treated the same way: the extent steps down 10 units.
				if (nextTop == 0)
				{
					fit.extent.SetY(fit.extent.GetY() + 10);
				}
				else
				{
					// A gap of 12 or less is too small to use, so the extent steps down 10.
					// Example: Y 100 and next top 150 give 49.99 of room; the height shrinks to
					// that and the loop tries placing again.
					double available = nextTop - fit.extent.GetY() - 0.01;
					if (available <= 12)
					{
						fit.extent.SetY(fit.extent.GetY() + 10);
					}
					else
					{
						extraHeight += nextTop - anchor.GetTop() - anchor.GetHeight() - 0.01;
						fit.extent.SetHeight(available);
						shrunk = true;
					}
				}
			}
		}
		if (moveAside)
		{
			// newX comes from the last TryPlace call, the one that set canMove to false.
			fit.extent.SetX(newX.Value);
		}
		// A retry happens only after an obstruction, when the extent is more than 1 unit shorter
		// than the anchor and was shrunk or now runs past the anchor's bottom. Example: anchor top
		// 0, height 500, extent Y 120, extraHeight 0 gives a new anchor at top 120 with height
		// 380.
		if (!unobstructed && fit.extent.GetHeight() + 1 < anchor.GetHeight())
		{
			if (shrunk || fit.extent.GetY() + fit.extent.GetHeight() > anchor.GetTop() + anchor.GetHeight())
			{
				return Layout(box, new Bounds2(anchor.GetLeft(), fit.extent.GetY(), anchor.GetWidth(), anchor.GetHeight() - fit.extent.GetY() + anchor.GetTop() + extraHeight), forceFit, previous, layouter, true);
			}
		}

		ChangeAnalyzer result = new ChangeAnalyzer(line);
		// Visible only for a non-empty grid that is all header columns or whose first non-header
		// column keeps with next; the All test short-circuits first, so First is never reached
		// without a non-header column.
		result.GetMetrics().SetIsVisible(!grid.IsEmpty() && (grid.Columns().All(item => item.GetSpec().IsHeader()) || grid.Columns().First(LayoutPredicates.hasNoContent ?? (LayoutPredicates.hasNoContent = new Func<Column, bool>(LayoutPredicates.Instance.IsNotEmpty))).GetSpec().KeepsWithNext()));
		result.GetMetrics().SetAnchor(new Bounds2(fit.extent.GetX(), fit.extent.GetY(), fit.extent.GetWidth(), fit.extent.GetHeight()));
		return result;
	}

	/// <summary>
	/// Fills one line with consecutive columns while vertical space remains; remainingWidth holds
	/// the available height passed in. Stops at overflow, at a column that must break before, at
	/// the box's last column, or when the space is used up. Returns a LineLayout with the resume
	/// column, the overflow and partial flags, and the built grid.
	/// </summary>
	private static LineLayout LayoutColumns(LineLayout previous, double available, bool includeHeaders, bool forceFit, ColumnLayouter layouter)
	{
		CellState cellState;
		LineState state = new LineState();
		state.forceFit = forceFit;
		state.line = previous;
		state.remainingWidth = available;
		double height;
		double initialAvailable = state.remainingWidth;
		bool fromStart = state.line.GetStartColumn() == null;
		bool reachedEnd = false;
		bool overflowed = false;
		bool partial = false;
		bool initialForceFit = state.forceFit;
		state.segments = new SegmentCollection(state.line.GetSource());
		Column column = fromStart ? state.line.GetSource().Columns().First() : state.line.GetStartColumn();
		// The grid's top side (border and spacing) is charged before any column is placed.
		state.remainingWidth -= state.segments.GetSideSize(Side.Top, true);
		FormulaContext context = layouter.GetMetrics().GetContext();
		ChartHost chart = context.FindChart(context.GetCurrentId());
		// Baseline of the chart's extent; growth during layout is later charged against the
		// remaining space.
		double chartExtent = chart == null ? 0 : chart.GetExtent();
		while (true)
		{
			cellState = new CellState();
			cellState.parent = state;
			cellState.cell = state.segments.AddLinkedColumn(column);
			cellState.cell.SetFormat(column.GetFormat());
			// Decides once per line, on its first column, whether header columns repeat. A header
			// column itself, or a previous grid made only of headers, turns repetition off;
			// otherwise the header height is reserved only if it is smaller than the space left.
			if (includeHeaders && cellState.cell.IsFirst())
			{
				TableGrid previousGrid = state.line.GetGrid();
				if (cellState.cell.GetSpec().IsHeader() || (previousGrid != null && previousGrid.Columns().All(LayoutPredicates.isEmptyLine ?? (LayoutPredicates.isEmptyLine = new Func<Column, bool>(LayoutPredicates.Instance.IsEmpty)))))
				{
					includeHeaders = false;
				}
				else
				{
					if (state.line.GetHeaderColumns().Count <= 0)
					{
						includeHeaders = false;
					}
					double headerHeight = state.line.GetHeaderHeight();
					if (state.segments.HasFixedSize())
					{
						// For a fixed-size grid the header's extra spacing counts too. Example:
						// header spacing 6 and cell spacing 4 add 2; a smaller header spacing adds
						// 0.
						headerHeight += Math.Max(state.line.GetHeaderSpacing() - cellState.cell.GetSpacing(), 0);
					}
					if (headerHeight >= state.remainingWidth)
					{
						includeHeaders = false;
					}
					else
					{
						state.remainingWidth -= headerHeight;
					}
				}
			}
			// On failure TryFit has already taken the column off the grid, so no RemoveLastColumn
			// call follows.
			if (!TryFit(cellState.cell, state.remainingWidth, state.line.AllowsShrink(), state.forceFit))
			{
				overflowed = true;
				break;
			}
			// A break-before column is kept only as the line's first column, and then only when
			// shrinking or forced fitting is allowed.
			if (column.GetSpec().BreaksBefore() && (!cellState.cell.IsFirst() || (!state.line.AllowsShrink() && !state.forceFit)))
			{
				overflowed = true;
				state.segments.RemoveLastColumn();
				break;
			}
			cellState.wrapped = false;
			// A column becomes the last of the line when a keep-together source is being
			// force-fitted, or when it cannot split, unless one of its cells begins with a marker
			// item.
			cellState.isLastCell = state.forceFit && state.line.GetSource().KeepsTogether();
			if (!cellState.isLastCell && cellState.cell.GetSpec().CannotSplit())
			{
				cellState.isLastCell = true;
				ReadOnlyCollection<GridCell> cells = column.GetCells();
				if (cells.Count > 0 && cells.Any(LayoutPredicates.hasMarkerFirst ?? (LayoutPredicates.hasMarkerFirst = new Func<GridCell, bool>(LayoutPredicates.Instance.HasMarkerFirst))))
				{
					cellState.isLastCell = false;
				}
			}
			// KeepsCell sets wrapped on cellState while LayoutCells runs, which drives the
			// deferred pass later.
			Func<GridCell, bool> keepsCell = new Func<GridCell, bool>(cellState.KeepsCell);
			cellState.measure = new Func<GridCell, double>(cellState.MeasureAvailable);
			LayoutCells(column, cellState.cell, state.line.GetLastColumn(), state.line.IsContinuation(), state.forceFit, layouter, keepsCell, cellState.measure);
			// When the chart grew during the pass, the cells are laid out again with each measure
			// reduced by that growth, with the chart in measuring mode.
			cellState.delta = (chart?.GetExtent() ?? 0) - chartExtent;
			if (cellState.delta > 0)
			{
				chart.SetMeasuring(true);
				LayoutCells(column, cellState.cell, state.line.GetLastColumn(), state.line.IsContinuation(), state.forceFit, layouter, keepsCell, new Func<GridCell, double>(cellState.MeasureDelta));
				chart.SetMeasuring(false);
			}
			height = cellState.cell.GetHeight();
			// For a last column, the line ends here whenever any cell's offset cell has no
			// overflow. Its content is then removed if empty, kept as overflowed if it cannot be
			// refitted, removed if unforced and splittable, or otherwise kept as partial.
			if (cellState.isLastCell)
			{
				if (cellState.cell.GetCells().Any(item => !item.GetOffsetCell().GetAlignment().HasOverflow()))
				{
					if (cellState.cell.GetCells().Where(item => item.GetRowOffset() == 0).All(LayoutPredicates.hasNoMeasure ?? (LayoutPredicates.hasNoMeasure = new Func<GridCell, bool>(LayoutPredicates.Instance.HasNoMeasure))))
					{
						overflowed = true;
						state.segments.RemoveLastColumn();
					}
					else if (!cellState.cell.GetSpec().CannotSplit()
						&& cellState.cell.GetCells().Where(LayoutPredicates.isZeroIndex ?? (LayoutPredicates.isZeroIndex = new Func<GridCell, bool>(LayoutPredicates.Instance.IsZeroIndex))).All(LayoutPredicates.lacksSpace ?? (LayoutPredicates.lacksSpace = new Func<GridCell, bool>(LayoutPredicates.Instance.LacksSpace)))
						&& !TryFit(cellState.cell, state.remainingWidth, state.line.AllowsShrink(), state.forceFit, height))
					{
						overflowed = true;
					}
					else if (!state.forceFit && (!cellState.cell.GetSpec().CannotSplit() || cellState.cell.GetCells().Any(LayoutPredicates.isSpacelessOrPlaceholder ?? (LayoutPredicates.isSpacelessOrPlaceholder = new Func<GridCell, bool>(LayoutPredicates.Instance.IsSpaceless)))))
					{
						overflowed = true;
						state.segments.RemoveLastColumn();
					}
					else
					{
						partial = true;
					}
					if (cellState.wrapped && state.segments.Columns().Contains(cellState.cell))
					{
						LayoutDeferredCells(column, cellState.cell, state.line.GetLastColumn(), state.line.IsContinuation(), state.forceFit, layouter);
					}
					break;
				}
			}
			else if (fromStart)
			{
				// First-line columns must fit at their full height plus the bottom side; when one
				// does not, trailing spans are trimmed and the resume column steps back once per
				// trimmed column.
				if (!FitsHeight(cellState.cell, state.remainingWidth, height))
				{
					overflowed = true;
					state.segments.RemoveLastColumn();
					int trimmed = state.segments.TrimTrailingSpans();
					for (int index = 0; index < trimmed; index++)
					{
						column = column.Previous();
					}
					break;
				}
			}
			else if (!TryFit(cellState.cell, state.remainingWidth, state.line.AllowsShrink(), state.forceFit, height))
			{
				overflowed = true;
				int trimmed = state.segments.TrimTrailingSpans();
				for (int index = 0; index < trimmed; index++)
				{
					column = column.Previous();
				}
				break;
			}
			if (!cellState.cell.IsFirst())
			{
				// Marks the preceding column as linked to this one once a second column joins the
				// line.
				cellState.cell.Previous().SetLinked(true);
			}
			if (cellState.wrapped)
			{
				LayoutDeferredCells(column, cellState.cell, state.line.GetLastColumn(), state.line.IsContinuation(), state.forceFit, layouter);
			}
			if (column.IsLast())
			{
				reachedEnd = true;
				break;
			}
			column = column.Next();
			// Chart growth since the last column uses up space, and the baseline moves so growth
			// is not counted twice.
			if (chart != null)
			{
				double growth = chart.GetExtent() - chartExtent;
				if (growth > 0)
				{
					state.remainingWidth -= growth;
				}
				chartExtent = chart.GetExtent();
			}
			state.remainingWidth -= height;
			if (state.remainingWidth <= 0)
			{
				break;
			}
			// Forced fitting applies only to the line's first column.
			state.forceFit = false;
		}

		if (state.segments.Columns().Count == 0)
		{
			// When nothing fit while headers were reserved, the line is redone without headers
			// over the original space.
			if (includeHeaders && state.line.GetHeaderColumns().Count > 0)
			{
				return LayoutColumns(state.line, initialAvailable, false, state.forceFit, layouter);
			}
		}
		else
		{
			OverflowState overflow = new OverflowState();
			// Trailing cells go on the previous source column when the loop stopped on overflow or
			// lack of room, since the current column did not make it onto the line.
			LayoutTrailingCells(!column.IsFirst() && (overflowed || state.remainingWidth <= 0) ? column.Previous() : column, state.segments.Columns().Last(), state.line.GetLastColumn(), state.line.IsContinuation(), layouter);
			overflow.overflow = new List<Column>(state.segments.Columns().Where(item => item.GetSpec().IsHeader()));
			// When the line ended early and a non-header column is present, trailing
			// keep-with-next columns are dropped. A force-fitted line always keeps its last
			// column.
			if (!reachedEnd && state.segments.Columns().Any(overflow.IsOverflowing))
			{
				while (state.segments.Columns().Count > 0 && state.segments.Columns().Last().GetSpec().KeepsWithNext() && (state.segments.Columns().Count > 1 || !initialForceFit))
				{
					state.segments.RemoveLastColumn();
					// A partial last column keeps the resume position the first time, since that
					// column still has content left; then partial clears.
					if (!partial)
					{
						column = column.Previous();
					}
					overflowed = true;
					partial = false;
				}
			}
			if (includeHeaders)
			{
				if (state.segments.HasFixedSize())
				{
					// The first column of a fixed-size grid is unlinked before the repeated
					// headers are added.
					state.segments.Columns().First().SetLinked(false);
				}
				state.segments.AddColumns(state.line.GetHeaderColumns());
			}
			// Header columns laid out on this line join the header list that later lines repeat.
			state.line.GetHeaderColumns().AddRange(overflow.overflow);
		}
		// A line holding only one header column before the end is dropped, so a header is not left
		// alone at a line's end; it also leaves the header list.
		if (!reachedEnd && state.segments.Columns().Count == 1 && state.segments.Columns()[0].GetSpec().IsHeader() && !initialForceFit)
		{
			state.line.GetHeaderColumns().Remove(state.segments.Columns()[0]);
			state.segments.RemoveLastColumn();
			column = column.Previous();
		}
		return new LineLayout(state.line, fromStart, reachedEnd, state.segments.Columns().Count == 0 ? state.line.GetLastColumn() : state.segments.Columns().Last(), column, overflowed, partial, state.forceFit, (TableGrid)state.segments);
	}

	/// <summary>
	/// Example: available 100 and bottom side 5 let a column of height up to 95 fit.
	/// </summary>
	private static bool FitsHeight(Column column, double available, double height)
	{
		return available - column.GetGrid().GetSideSize(Side.Bottom, true) >= height;
	}

	/// <summary>
	/// When a column is too tall and is the line's first, it is shrunk to fit the space left: to
	/// that room as an auto height, or to an exact zero height when both flags are set. Example:
	/// available 100, bottom 5, padding 3 give room 92. Any other failure removes the grid's last
	/// column and returns false.
	/// </summary>
	private static bool TryFit(Column column, double available, bool allowShrink, bool forceFit, double height)
	{
		TableGrid grid = column.GetGrid();
		if (available - grid.GetSideSize(Side.Bottom, true) < height)
		{
			if (column.IsFirst() && (allowShrink || forceFit))
			{
				double room = available - grid.GetSideSize(Side.Bottom, true) - column.GetPadding();
				if (room > 0)
				{
					column.SetSpec(column.GetSpec().WithHeight(new LengthSpec(room, LengthKind.Auto)));
					return true;
				}
				if (allowShrink && forceFit)
				{
					column.SetSpec(column.GetSpec().WithHeight(new LengthSpec(0, LengthKind.Exact)));
					return true;
				}
			}
			grid.RemoveLastColumn();
			return false;
		}
		return true;
	}

	private static bool TryFit(Column column, double available, bool allowShrink, bool forceFit)
	{
		return TryFit(column, available, allowShrink, forceFit, column.GetHeight());
	}

	/// <summary>
	/// Subtracts both side margins from the cell's total height, clamped at zero. Example: total 50
	/// with margins 4 and 6 gives 40.
	/// </summary>
	private static double GetInnerWidth(GridCell cell, out double leftMargin, out double rightMargin)
	{
		leftMargin = cell.GetMargin(Side.Left);
		rightMargin = cell.GetMargin(Side.Right);
		return Math.Max(cell.GetTotalHeight() - (leftMargin + rightMargin), 0);
	}

	/// <summary>
	/// True only for a cell spanning rows whose spanned columns all have exact heights and whose
	/// first item is an ElementItem starting with an inactive BreakRule. A negative offset first
	/// moves to the offset cell.
	/// </summary>
	private static bool HasFixedHeightBreak(GridCell cell)
	{
		if (cell.GetRowOffset() == 0)
		{
			return false;
		}
		if (cell.GetRowOffset() < 0)
		{
			cell = cell.GetOffsetCell();
		}
		for (int offset = cell.GetRowOffset(); offset >= 0; offset--)
		{
			if (cell.GetGrid().Columns()[cell.GetPosition().GetIndex() + offset].GetSpec().GetHeightSpec().GetKind() != LengthKind.Exact)
			{
				return false;
			}
		}

		if (cell.GetAlignment().GetItems().Count == 0)
		{
			return false;
		}

		ElementItem item = cell.GetAlignment().GetItems().FirstItem as ElementItem;
		if (item == null)
		{
			return false;
		}
		if (item.Elements.GetCount() != 0)
		{
			BreakRule rule = item.Elements.FirstElement as BreakRule;
			if (rule != null && !rule.IsActive())
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Copies each source cell into the target column's grid and lays out its content with the
	/// space that `measure` gives. Cells for which `skip` returns true only get their border, and a
	/// span when they are same-row continuations with no items.
	/// </summary>
	private static void LayoutCells(Column source, Column target, Column last, bool continuation, bool forceFit, ColumnLayouter layouter, Func<GridCell, bool> skip, Func<GridCell, double> measure)
	{
		GridCell targetCell;
		int rowOffset;
		TableGrid grid = target.GetGrid();
		foreach (GridCell cell in source.GetCells())
		{
			// A row offset of -k maps to k rows above the target, clamped to the target's index.
			// Example: target index 3 with offset -2 gives row 1; offset -5 gives row 0.
			rowOffset = Math.Min(target.GetIndex(), cell.GetRowOffset() > 0 ? 0 : (-cell.GetRowOffset()));
			targetCell = grid[target.GetIndex() - rowOffset, cell.GetSheet().GetIndex()];
			if (!cell.IsOffset())
			{
				targetCell.SetBorder(cell.GetBorder());
			}
			if (skip(cell))
			{
				if (cell.GetAlignment().GetItems() == null && cell.GetColumnOffset() > 0 && cell.GetRowOffset() == 0)
				{
					grid.SetSpan(targetCell, cell.GetOffsetCell().GetColumnOffset(), rowOffset);
				}
			}
			else
			{
				rowOffset = Math.Min(target.GetIndex(), cell.GetRowOffset() > 0 ? 0 : (-cell.GetRowOffset()));
				targetCell = grid[target.GetIndex() - rowOffset, cell.GetSheet().GetIndex()];
				grid.SetSpan(targetCell, cell.GetOffsetCell().GetColumnOffset(), rowOffset);
				// Anchored annotations of the cell being laid out leave the target's entries first
				// and are added back as positioned afterwards, so no old copies stay in the
				// entries.
				if (targetCell.GetAlignment().HasConstraints() && layouter.GetTarget() != null)
				{
					foreach (Annotation4 annotation in ((ItemBox)targetCell.GetAlignment()).GetAnnotations().GetEntries())
					{
						if (annotation.IsAnchored())
						{
							layouter.GetTarget().GetEntries().Remove(annotation);
						}
					}
				}
				targetCell.SetAlignment(LayoutCell(cell, targetCell, measure(targetCell), last, continuation, forceFit, layouter));
				if (targetCell.GetAlignment().HasConstraints() && layouter.GetTarget() != null)
				{
					foreach (Annotation4 annotation in ((ItemBox)targetCell.GetAlignment()).GetAnnotations().GetEntries())
					{
						if (annotation.IsAnchored())
						{
							annotation.SetPositioned(true);
							layouter.GetTarget().GetEntries().Add(annotation);
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Skips cells with zero row offset or negative column offset, so only cells with a non-zero
	/// row offset get laid out into the line's last column.
	/// </summary>
	private static void LayoutTrailingCells(Column source, Column target, Column last, bool continuation, ColumnLayouter layouter)
	{
		TrailingOffsetCalc calc = new TrailingOffsetCalc();
		calc.anchor = target;
		LayoutCells(source, calc.anchor, last, continuation, false, layouter, LayoutPredicates.isPlaceholderCell ?? (LayoutPredicates.isPlaceholderCell = new Func<GridCell, bool>(LayoutPredicates.Instance.IsPlaceholder)), new Func<GridCell, double>(calc.GetOffset));
	}

	/// <summary>
	/// Lays out only the outward, non left-to-right cells that KeepsCell deferred during the main
	/// pass.
	/// </summary>
	private static void LayoutDeferredCells(Column source, Column target, Column last, bool continuation, bool forceFit, ColumnLayouter layouter)
	{
		CellOffsetCalc calc = new CellOffsetCalc();
		calc.anchor = target;
		LayoutCells(source, calc.anchor, last, continuation, forceFit, layouter, LayoutPredicates.isLeftToRightCell ?? (LayoutPredicates.isLeftToRightCell = new Func<GridCell, bool>(LayoutPredicates.Instance.IsLeftToRight)), new Func<GridCell, double>(calc.GetOffset));
	}

	/// <summary>
	/// Wraps the box's frame in a single ElementItem and measures it with unlimited width; the
	/// height becomes the box spacing.
	/// </summary>
	private static double MeasureFrameHeight(LayoutBox box, ColumnLayouter layouter)
	{
		ItemList3 items = new ItemList3(box);
		ElementItem frame = new ElementItem();
		frame.SetFrame(box.GetFrame());
		items.Add(frame);
		return Measurer.Fit(items, layouter.Measure(items, double.MaxValue, (AnnotationCollection)null), null).GetHeight();
	}

	/// <summary>
	/// Works out the width of each row from the cells, writes the widths into the row definitions
	/// and reports them. The box's left and right side sizes, plus any positive indent, are added
	/// to the min and max. Example: sides 5 and 5 with indent 10 add 20; a negative indent adds
	/// nothing.
	/// </summary>
	private static void MeasureColumns(LayoutBox box, double availableWidth, ColumnLayouter layouter, out double minWidth, out double maxWidth)
	{
		CellSizer sizer = new CellSizer();
		sizer.options = layouter;
		Converter<GridCell, MeasurementRange> converter;
		// Without auto-fit, ranges come only from each cell's width spec, and that delegate is
		// stateless, so it is cached in a static field. Auto-fit measures content through a
		// per-call CellSizer.
		if (!box.GetLayoutInfo().UsesAutoFit())
		{
			converter = ConverterCache.cachedConverter;
			if (converter == null)
			{
				converter = new Converter<GridCell, MeasurementRange>(GetCellWidthRange);
				ConverterCache.cachedConverter = converter;
			}
		}
		else
		{
			converter = new Converter<GridCell, MeasurementRange>(sizer.GetSizeConstraint);
		}
		double width = GetAvailableWidth(box, availableWidth);
		double[] widths = TrackSizeCalculator.MeasureTrackSizes(box, width, converter, out minWidth, out maxWidth);
		for (int index = 0; index < box.Rows().Count; index++)
		{
			box.Rows()[index].GetDefinition().SetWidth(widths[index]);
		}
		box.GetOnMeasured()?.Invoke(widths);
		double sides = box.GetSideSize(Side.Left, false) + box.GetSideSize(Side.Right, false) + ((box.GetLayoutInfo().GetIndent() > 0) ? box.GetLayoutInfo().GetIndent() : 0);
		minWidth += sides;
		maxWidth += sides;
	}

	/// <summary>
	/// Builds a width range from the spec alone, with margins counted. Modes other than percent,
	/// point and auto throw.
	/// </summary>
	private static MeasurementRange GetCellWidthRange(GridCell cell)
	{
		double margins = cell.GetMargin(Side.Left) + cell.GetMargin(Side.Right);
		switch (cell.GetPen().GetWidthSpec().GetMode())
		{
			case MeasureMode.Percent:
				return MeasurementRange.CreateWithRatio(margins, 0, 0, cell.GetPen().GetWidthSpec().GetValue());
			case MeasureMode.Point:
				return MeasurementRange.Create(margins, 0, cell.GetPen().GetWidthSpec().GetValue());
			case MeasureMode.Auto:
				return new MeasurementRange(margins, 0, 0, double.NaN, true, true);
			default:
				throw new NotSupportedException(StringTable.GetString(-1060879373));
		}
	}

	/// <summary>
	/// Measures content to get a cell's min and max width. With no items, only the spec is used.
	/// Left-to-right content gets its min and max from MeasureRange; otherwise the height of the
	/// content laid out at unlimited width is the min and at the cell's available width is the max.
	/// </summary>
	private static MeasurementRange MeasureCellWidthRange(GridCell cell, ColumnLayouter layouter)
	{
		CurveSegment2 segment;
		double minWidth, maxWidth;
		AlignmentKind spec;
		double leftMargin = cell.GetMargin(Side.Left);
		double rightMargin = cell.GetMargin(Side.Right);
		double margins = leftMargin + rightMargin;
		if (cell.GetAlignment().GetItems() == null)
		{
			AlignmentKind widthSpec = cell.GetPen().GetWidthSpec();
			switch (widthSpec.GetMode())
			{
				case MeasureMode.Point:
					return new MeasurementRange(margins, margins, widthSpec.GetValue(), double.NaN, false, true);
				case MeasureMode.Percent:
					return new MeasurementRange(margins, margins, margins, widthSpec.GetValue(), false, true);
				default:
					return new MeasurementRange(margins, margins, margins, double.NaN, true, false);
			}
		}
		if (cell.GetPen().GetDirection() == Brush4.LeftToRight)
		{
			segment = cell.GetAlignment().HasConstraints() ? new CurveSegment2(double.MaxValue, leftMargin, rightMargin) : null;
			layouter.MeasureRange(cell.GetAlignment().GetItems(), double.MaxValue, (AnnotationCollection)segment, out minWidth, out maxWidth, out bool _);
		}
		else
		{
			segment = cell.GetAlignment().HasConstraints() ? new CurveSegment2(double.MaxValue, leftMargin, rightMargin) : null;
			minWidth = Measurer.Fit(cell.GetAlignment().GetItems(), layouter.Measure(cell.GetAlignment().GetItems(), double.MaxValue, (AnnotationCollection)segment), segment).GetHeight();
			segment = cell.GetAlignment().HasConstraints() ? new CurveSegment2(cell.GetPosition().GetAvailableWidth(), 0, 0) : null;
			maxWidth = Measurer.Fit(cell.GetAlignment().GetItems(), layouter.Measure(cell.GetAlignment().GetItems(), cell.GetPosition().GetAvailableWidth(), (AnnotationCollection)segment), segment).GetHeight();
		}
		minWidth += margins;
		maxWidth += margins;
		spec = cell.GetPen().GetWidthSpec();
		// A point width replaces the measured max but never goes below the min. Example: min 40,
		// measured max 90 and point 60 give max 60.
		double preferred = spec.GetMode() == MeasureMode.Point ? cell.GetPen().GetWidthSpec().GetValue() : maxWidth;
		maxWidth = Math.Max(minWidth, preferred);
		spec = cell.GetPen().GetWidthSpec();
		double ratio = spec.GetMode() == MeasureMode.Percent ? cell.GetPen().GetWidthSpec().GetValue() : double.NaN;
		if (!cell.GetPen().IsWrapping())
		{
			// Non-wrapping content cannot get narrower than its preferred width.
			minWidth = maxWidth;
		}
		minWidth = ApplyNestedWidth(cell, minWidth);
		spec = cell.GetPen().GetWidthSpec();
		return new MeasurementRange(margins, minWidth, maxWidth, ratio, spec.GetMode() == MeasureMode.Auto, true);
	}

	private static double ApplyNestedWidth(GridCell cell, double width)
	{
		// A lone nested box raises the min to its preferred width.
		if (cell.GetAlignment().GetItems().Count == 1)
		{
			LayoutBox nested = cell.GetAlignment().GetItems().FirstItem as LayoutBox;
			if (nested != null)
			{
				return Math.Max(width, nested.GetLayoutInfo().GetPreferredWidth().GetValue());
			}
		}
		return width;
	}

	/// <summary>
	/// The width is capped to the narrowest column spec of the enclosing container block. That
	/// block is found directly, or, for a reference with a default width mode, through the floating
	/// item that hosts it. Outer margins then widen the result, or the grid's own sides narrow it.
	/// </summary>
	private static double GetAvailableWidth(TableGrid grid, double width)
	{
		ElementSource source = grid.GetOwner().GetSource();
		ContainerBlock container = source as ContainerBlock;
		if (container == null)
		{
			Reference2 reference = source as Reference2;
			if (reference != null && grid.GetLayoutInfo().GetPreferredWidth().GetMode() == default(MeasureMode))
			{
				ElementItem item = reference.GetHost().GetElement() as ElementItem;
				if (item != null && item.GetFormat().IsFloating())
				{
					container = item.GetOwner().GetSource() as ContainerBlock;
				}
			}
		}
		if (container != null)
		{
			double? minimum = GetMinimumColumnWidth(container.GetState());
			if (minimum.HasValue && minimum.Value < width)
			{
				width = minimum.Value;
			}
		}
		if (UsesOuterMargins((ChainedNode)(object)source))
		{
			width += grid.GetSideMargin(Side.Left) + grid.GetSideMargin(Side.Right);
		}
		else
		{
			width -= grid.GetSideSize(Side.Left, false) + grid.GetSideSize(Side.Right, false);
		}
		return width;
	}

	private static double? GetMinimumColumnWidth(RenderState state)
	{
		if (state.GetItems() != null)
		{
			double minimum = double.MaxValue;
			foreach (ColumnSpec spec in state.GetItems())
			{
				if (spec.GetWidth() < minimum)
				{
					minimum = spec.GetWidth();
				}
			}
			return minimum;
		}
		return default(double?);
	}

	/// <summary>
	/// Returns the grid's left edge for its alignment. Centered and justified grids split the slack
	/// evenly. Example: left 10, width 500, grid 300 give 110. Left and right read the right or
	/// left side when right-to-left and adjust for outer margins. Any other alignment throws.
	/// </summary>
	private static double GetHorizontalOffset(TableGrid grid, double left, double width, bool outerMargins)
	{
		double inner, outer;
		switch (grid.GetLayoutInfo().GetAlignment())
		{
			case TextAlignment2.Center:
			case TextAlignment2.Justify:
				return left + (width - grid.GetWidth()) / 2;
			case TextAlignment2.Left:
				if (grid.GetLayoutInfo().IsRightToLeft())
				{
					inner = grid.GetSideSize(Side.Right, false);
					outer = grid.GetSideSize(Side.Right, true);
					return left + outer - inner - (outerMargins ? grid.GetSideMargin(Side.Right) + inner : 0);
				}
				inner = grid.GetSideSize(Side.Left, false);
				outer = grid.GetSideSize(Side.Left, true);
				return left + grid.GetLayoutInfo().GetIndent() + inner - outer + (outerMargins ? -(grid.GetSideMargin(Side.Left) + inner) : 0);
			case TextAlignment2.Right:
				if (grid.GetLayoutInfo().IsRightToLeft())
				{
					inner = grid.GetSideSize(Side.Left, false);
					outer = grid.GetSideSize(Side.Left, true);
					return left + width - grid.GetWidth() - grid.GetLayoutInfo().GetIndent() + outer - inner - (outerMargins ? -(grid.GetSideMargin(Side.Left) + inner) : 0);
				}
				inner = grid.GetSideSize(Side.Right, false);
				outer = grid.GetSideSize(Side.Right, true);
				return left + width - grid.GetWidth() + inner - outer + (outerMargins ? grid.GetSideMargin(Side.Right) + inner : 0);
			default:
				throw new NotSupportedException(StringTable.GetString(-1060879576));
		}
	}

	/// <summary>
	/// Mutable state shared by one LayoutColumns call and the CellState objects it creates;
	/// remainingWidth holds the vertical space still free.
	/// </summary>
	private sealed class LineState
	{
		public bool forceFit;

		public LineLayout line;

		public double remainingWidth;

		public SegmentCollection segments;

		public LineState()
		{
		}
	}

	private sealed partial class CellState
	{
		public bool wrapped;

		public bool isLastCell;

		public Column cell;

		public Func<GridCell, double> measure;

		public double delta;

		public LineState parent;

		public CellState()
		{
		}

		/// <summary>
		/// Skips inward cells and empty same-row cells. It also skips and flags as wrapped any cell
		/// whose offset cell is not left-to-right, so LayoutDeferredCells handles it later.
		/// </summary>
		internal bool KeepsCell(GridCell gridCell)
		{
			if (!gridCell.IsOutward() || (gridCell.GetRowOffset() == 0 && gridCell.GetAlignment().IsEmpty()))
			{
				return true;
			}
			if (gridCell.GetOffsetCell().GetPen().GetDirection() != Brush4.LeftToRight)
			{
				wrapped = true;
				return true;
			}
			return false;
		}

		/// <summary>
		/// Wraps the current measure and takes off the chart growth found after the first pass.
		/// </summary>
		internal double MeasureDelta(GridCell gridCell)
		{
			return measure(gridCell) - delta;
		}
	}

	/// <summary>
	/// Holds the layouter so content measuring can serve as a Converter delegate.
	/// </summary>
	private sealed class CellSizer
	{
		public ColumnLayouter options;

		public CellSizer()
		{
		}

		internal MeasurementRange GetSizeConstraint(GridCell cell)
		{
			return MeasureCellWidthRange(cell, options);
		}
	}

	/// <summary>
	/// overflow starts as the line's header columns.
	/// </summary>
	private sealed class OverflowState
	{
		public List<Column> overflow;

		public OverflowState()
		{
		}

		/// <summary>
		/// A column counts as overflowing when its index is at least the number of header columns
		/// and it does not keep with next.
		/// </summary>
		internal bool IsOverflowing(Column column)
		{
			return column.GetIndex() >= overflow.Count && !column.GetSpec().KeepsWithNext();
		}
	}

	private sealed class CellOffsetCalc
	{
		public Column anchor;

		public CellOffsetCalc()
		{
		}

		/// <summary>
		/// Space for a deferred cell: total width less its position offset and the anchor column's
		/// padding. Example: 200, offset 30, padding 5 give 165.
		/// </summary>
		internal double GetOffset(GridCell cell)
		{
			return cell.GetTotalWidth() - (cell.GetPosition().GetOffset() + anchor.GetPadding());
		}
	}

	private sealed class TrailingOffsetCalc
	{
		public Column anchor;

		public TrailingOffsetCalc()
		{
		}

		/// <summary>
		/// Same formula as CellOffsetCalc, used for trailing cells.
		/// </summary>
		internal double GetOffset(GridCell cell)
		{
			return cell.GetTotalWidth() - (cell.GetPosition().GetOffset() + anchor.GetPadding());
		}
	}

	/// <summary>
	/// Stateless predicates and selectors. The static delegate fields are filled on first use by
	/// call sites through `??` and then reused.
	/// </summary>
	[Serializable]
	private sealed class LayoutPredicates
	{
		public static Func<Annotation4, double> orderByValue;

		public static Func<Annotation4, double> valueSelector;

		public static Func<double, double> identityDouble;

		public static Func<Column, bool> nonNullFilter;

		public static Func<Column, bool> hasNoContent;

		public static Func<Column, bool> isEmptyLine;

		public static Func<GridCell, bool> hasMarkerFirst;

		public static Func<Column, double> getHeight;

		public static Func<GridCell, bool> isNotPlaceholder;

		public static Func<GridCell, bool> isSpaceless;

		public static Func<GridCell, bool> hasNoMeasure;

		public static Func<GridCell, bool> isZeroIndex;

		public static Func<GridCell, bool> lacksSpace;

		public static Func<GridCell, bool> isSpacelessOrPlaceholder;

		public static Func<Column, bool> isPlaceholderLine;

		public static Func<GridCell, bool> isPlaceholderCell;

		public static Func<GridCell, bool> isLeftToRightCell;

		public static readonly LayoutPredicates Instance = new();

		public LayoutPredicates()
		{
		}

		internal double GetCellKey(Annotation4 annotation)
		{
			return annotation.GetBounds().GetBottom();
		}

		internal double Identity(double value)
		{
			return value;
		}

		internal bool IsNotEmpty(Column column)
		{
			// Despite the name, true for any column that is not a header.
			return !column.GetSpec().IsHeader();
		}

		internal bool IsEmpty(Column column)
		{
			// True for header columns.
			return column.GetSpec().IsHeader();
		}

		internal bool HasMarkerFirst(GridCell cell)
		{
			// True when the cell's first item is an ElementItem whose format has a marker; null
			// alignments or items give false.
			ItemList3 items = cell?.GetAlignment()?.GetItems();
			if (items != null && items.Count > 0 && items[0] is ElementItem item)
			{
				return item.GetFormat().HasMarker();
			}
			return false;
		}

		internal double GetLineHeight(Column column)
		{
			return column.GetHeight();
		}

		internal bool HasNoMeasure(GridCell cell)
		{
			return cell.GetAlignment().IsEmpty();
		}

		internal bool IsZeroIndex(GridCell cell)
		{
			return cell.GetRowOffset() == 0;
		}

		internal bool LacksSpace(GridCell cell)
		{
			return !cell.GetAlignment().IsSplittable();
		}

		internal bool IsSpaceless(GridCell cell)
		{
			// True when the offset cell's content neither overflows nor can be split.
			return !cell.GetOffsetCell().GetAlignment().HasOverflow() && !cell.GetOffsetCell().GetAlignment().IsSplittable();
		}

		internal bool IsPlaceholder(GridCell cell)
		{
			return cell.GetRowOffset() == 0 || cell.GetColumnOffset() < 0;
		}

		internal bool IsLeftToRight(GridCell cell)
		{
			if (cell.IsOutward() && (cell.GetRowOffset() != 0 || !cell.GetAlignment().IsEmpty()))
			{
				return cell.GetOffsetCell().GetPen().GetDirection() == Brush4.LeftToRight;
			}
			return true;
		}
	}

	/// <summary>
	/// Placement state for one Layout call; the loop changes extent in place, and the cached
	/// delegates read it live.
	/// </summary>
	private sealed class FitState
	{
		public Bounds3 extent;

		public Func<Annotation4, bool> hasCellAfterStart;

		public Func<double, bool> hasPositionAfterStart;

		public FitState()
		{
		}

		/// <summary>
		/// True for annotations starting above the extent's current Y.
		/// </summary>
		internal bool StartsBeforeExtent(Annotation4 annotation)
		{
			return annotation.GetBounds().GetTop() < extent.GetY();
		}

		/// <summary>
		/// True for positions strictly below the extent's current Y.
		/// </summary>
		internal bool IsAfterExtent(double value)
		{
			return value > extent.GetY();
		}
	}

	/// <summary>
	/// Caches the spec-only width converter across calls to MeasureColumns.
	/// </summary>
	private static class ConverterCache
	{
		public static Converter<GridCell, MeasurementRange> cachedConverter;
	}
}
