/*
 * Lays out a table inside a given rectangle, one segment of rows per call. On the first call (null
 * state) it measures each column's width range and stores the resulting widths. It then places
 * rows against the remaining height until a row does not fit, the height runs out, or the last row
 * is placed. The returned state records the row to resume from, so a later call continues where
 * this one stopped. Header rows can be reserved at the top of each segment and are prepended to
 * continuation segments.
 */
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Lays out the rows and columns of a table within the available space.
/// </summary>
internal sealed partial class InlineLayoutAlgorithm : StageBase<ct, qm, bcr>
{
	public InlineLayoutAlgorithm()
	{
	}

	public override StageSnapshot CreateOptions()
	{
		StageSnapshot snapshot = new StageSnapshot();
		snapshot.fwj(false);
		snapshot.fwi(false);
		snapshot.fwm(0d);
		snapshot.fwn(0d);
		return snapshot;
	}

	/// <summary>
	/// Passes the incoming state through unchanged, so LayoutTable measures columns only when it is
	/// null and otherwise resumes from the saved row.
	/// </summary>
	public override void ArrangeContent(LineRect rect, bcr state)
	{
		gha(LayoutTable(ggx(), rect, eob, state, new agx(eoi(), eoh(), eof())));
	}

	public override void RefreshLayout()
	{
		// The call to avb.knp is skipped only when every grid row meets the first cached predicate
		// and at least one lzj item meets the second. Otherwise the grid is processed again using
		// the current box values.
		if (ggz().lzl().mad().oka().All(DelegateCache.ghg.ghs))
		{
			if (ggz().lzj().oka().Any(DelegateCache.ghg.ght))
			{
				return;
			}
		}
		avb.knp(ggz().lzl().mad(), ggz().knj().fwq().__nd28f4f8e71088feccad4fe54(), ggz().knj().fwq().__nf77d4a49cf85d4e4c9f49dba(), ggz().knj().fwq().__n411fc7ed5c47cd271a7ad43b(), new agx(eoi(), eoh(), eof()), eof());
	}

	private static qm LayoutTable(ct table, LineRect rect, bool repeatHeader, bcr state, agx context)
	{
		c grid;
		int index;
		bcr result;
		double[] heights;
		double left;
		// A null state marks the first segment. Column measurement and the empty-table height run
		// only here, and their results are kept in the new state for later segments.
		if (state == null)
		{
			double minWidth, maxWidth;
			MeasureColumns(table, rect.__n411fc7ed5c47cd271a7ad43b(), context, out minWidth, out maxWidth);
			table.bzs(MeasureEmptyHeight(table, context));
			state = new bcr(minWidth, maxWidth, table);
		}
		// The literal true turns on header repetition for this pass, and this method's
		// repeatHeader argument is passed in as LayoutRows' isFirst.
		result = LayoutRows(state, rect.__n18a3d1c8163197ad9aa59d1c(), true, repeatHeader, context);
		grid = result.mad();
		grid.okb(true);
		left = GetAlignedLeft(grid, rect.__nd28f4f8e71088feccad4fe54(), rect.__n411fc7ed5c47cd271a7ad43b(), IsCellContainer(table.oij().oij()));
		// The heights callback gets one entry per placed grid row, and only when the result flag
		// is set and a callback exists.
		if (result.__n95adc32f790ee1ce47f45c83() && table.bzu() != null)
		{
			heights = new double[grid.oka().Count];
			for (index = 0; index < grid.oka().Count; index++)
			{
				heights[index] = grid.oka()[index].dkm();
			}
			table.bzu().Invoke(heights);
		}
		qm layout = new qm(result);
		layout.knj().fwi(!grid.oki() && (grid.oka().All(DelegateCache.ghg.ghu) || grid.oka().First(DelegateCache.ghg.ghv).dke().fpe()));
		// The box height is zero when no rows were placed. Otherwise it is the grid's okf value.
		layout.knj().fwi(new Box(left, rect.__nf77d4a49cf85d4e4c9f49dba(), grid.oke(), !grid.oka().Any() ? 0d : grid.okf()));
		return layout;
	}

	private static bcr LayoutRows(bcr state, double availableHeight, bool repeatHeader, bool isFirst, agx context)
	{
		SegmentState segment;
		RunState run = new RunState();
		run.gij = availableHeight;
		lg row;
		bool isCut, isDropped;
		double headerHeight;
		bool reachedEnd;
		ResultCollector collector;
		bool startsFresh;
		double rowHeight;
		double initialHeight = run.gij;
		// Without a resume row the pass starts at the first row of lzx. Otherwise it continues
		// from the saved row.
		startsFresh = state.lzz() == null;
		reachedEnd = false;
		isCut = false;
		isDropped = false;
		bool wasFirst = isFirst;
		run.gik = new avb(state.lzx());
		row = startsFresh ? state.lzx().oka().First() : state.lzz();
		// Reserves the grid's top edge before any rows are placed.
		run.gij = run.gij - run.gik.__n86c9dfc583db6eaeb121c780(bn.Top);
		while (true)
		{
			segment = new SegmentState();
			segment.gif = run;
			segment.gie = segment.gif.gik.okb(row);
			// For a header row when repetition is on, its height is reserved once. If it cannot
			// fit, repetition is switched off for this pass. Example: remaining 100, mae 20, okj
			// true, maf 30, dkh 25 gives a header of 25 and leaves 75.
			if (repeatHeader && segment.gie.dkp())
			{
				if (segment.gie.dke().fpb())
				{
					repeatHeader = false;
				}
				else
				{
					if (state.mac().Count <= 0)
					{
						repeatHeader = false;
					}
					headerHeight = state.mae();
					if (segment.gif.gik.okj())
					{
						headerHeight += Math.Max(state.maf() - segment.gie.dkh(), 0d);
					}
					if (headerHeight >= segment.gif.gij)
					{
						repeatHeader = false;
					}
					else
					{
						segment.gif.gij = segment.gif.gij - headerHeight;
					}
				}
			}
			// This first check uses the row height known before its cells are laid out.
			if (!FitsRow(segment.gie, segment.gif.gij, state.maa(), isFirst))
			{
				isCut = true;
				break;
			}
			segment.gic = false;
			// gid holds when fpc is set, or when this is row index 0 and either maa or mab holds.
			segment.gid = segment.gie.dke().fpc() || segment.gie.dkc() == 0 && (state.maa() || state.mab());
			LayoutCells(row, segment.gie, state.lzy(), state.mab(), isFirst, context, segment.gig, segment.gih);
			rowHeight = segment.gie.dkm();
			if (segment.gid)
			{
				// After layout, if every cell matching ght also matches ghu, the row is removed
				// and the pass is cut. Any other match keeps the row but marks it dropped.
				if (segment.gie.dkd().Any(DelegateCache.ghg.ghs))
				{
					if (segment.gie.dkd().Where(DelegateCache.ghg.ght).All(DelegateCache.ghg.ghu))
					{
						isCut = true;
						segment.gif.gik.okl();
						break;
					}
					isDropped = true;
					break;
				}
			}
			else if (!FitsRow(segment.gie, segment.gif.gij, state.maa(), isFirst, rowHeight))
			{
				isCut = true;
				break;
			}
			if (!segment.gie.dkp())
			{
				segment.gie.dkr().dkb(true);
			}
			if (segment.gic)
			{
				LayoutCells(row, segment.gie, state.lzy(), state.mab(), isFirst, context, DelegateCache.ghg.ghv, segment.gii);
			}
			if (row.dkq())
			{
				reachedEnd = true;
				break;
			}
			row = row.dks();
			// The row's height is deducted only after advancing. A remaining height of zero or
			// less ends the pass, and every row after the first is laid out with isFirst false.
			segment.gif.gij = segment.gif.gij - rowHeight;
			if (segment.gif.gij <= 0d)
			{
				break;
			}
			isFirst = false;
		}
		if (!run.gik.oka().Any())
		{
			// If nothing was placed but headers were being repeated, the pass retries from the
			// full initial height with repetition off.
			if (repeatHeader && state.mac().Count > 0)
			{
				return LayoutRows(state, initialHeight, false, isFirst, context);
			}
		}
		else
		{
			collector = new ResultCollector();
			// The final cell pass uses the previous row when the pass was cut or the height ran
			// out on a non-header row. Otherwise it uses the current row.
			FinishRow(!row.dkp() && (isCut || run.gij <= 0d) ? row.dkr() : row, run.gik.oka().Last(), state.lzy(), state.mab(), context);
			collector.gil = new List<lg>(run.gik.oka().Where(DelegateCache.ghg.ghx));
			if (!reachedEnd && run.gik.oka().Any(collector.gim))
			{
				// Removes trailing rows with fpe set whose first cell has kzu 0. It keeps one row
				// when this is the first segment. Each removal steps the resume row back, unless
				// the last row was dropped.
				while (run.gik.oka().Count > 0 && run.gik.oka().Last().dke().fpe() && run.gik.oka().Last().dkd().First().kzu() == 0 && (run.gik.oka().Count > 1 || !wasFirst))
				{
					run.gik.okl();
					if (!isDropped)
					{
						row = row.dkr();
					}
					isCut = true;
					isDropped = false;
				}
			}
			// In a continuation segment, the stored header rows are inserted through okb, after
			// clearing the flag on the first row if okj holds.
			if (repeatHeader)
			{
				if (run.gik.okj())
				{
					run.gik.oka().First().dkb(false);
				}
				run.gik.okb(state.mac());
			}
			// The gil rows were collected before trimming. They are added to mac so later segments
			// can repeat them.
			state.mac().AddRange(collector.gil);
		}
		// When no rows were placed, the last-row slot falls back to state.lzy().
		return new bcr(state, startsFresh, reachedEnd, !run.gik.oka().Any() ? state.lzy() : run.gik.oka().Last(), row, isCut, isDropped, run.gik);
	}

	private static bool FitsRow(lg row, double available, bool allowShrink, bool isFirst, double rowHeight)
	{
		c grid = row.dkb();
		// The row fails when its height exceeds the space left after the grid's bottom edge. A
		// header row may instead shrink to an exact height, but only if shrinking is allowed or it
		// is the first row. Example: available 50, bottom 5, dkk 10 gives exact 35. Otherwise okl
		// is called on the grid before returning false.
		if (available - grid.__n86c9dfc583db6eaeb121c780(bn.Bottom) < rowHeight)
		{
			if (row.dkp() && (allowShrink || isFirst))
			{
				double height = available - grid.__n86c9dfc583db6eaeb121c780(bn.Bottom) - row.dkk();
				if (height > 0d)
				{
					row.dkb(row.dke().fpb(new ake(height, acy.Exact)));
					return true;
				}
			}
			grid.okl();
			return false;
		}
		return true;
	}

	private static bool FitsRow(lg row, double available, bool allowShrink, bool isFirst)
	{
		return FitsRow(row, available, allowShrink, isFirst, row.dkm());
	}

	private static agk LayoutCell(axn source, axn target, double height, lg lastRow, bool continued, bool isFirst, agx context)
	{
		lg row = target.laf().oka()[target.kzr().dkc() + target.kzu()];
		agk content;
		ajo format;
		axn origin;
		agk measured;
		int offset;
		// Width excludes the cell's left and right kzt values and never drops below zero.
		hd size = new hd(Math.Max(target.kzy() - (target.kzt(bn.Left) + target.kzt(bn.Right)), 0d), height);
		offset = row.dkc() + source.kzu();
		// A negative offset, or offset zero in a continued segment, reuses the content of the same
		// column's cell in lastRow. If that content's flag is set, agk.hpn is returned.
		if (offset < 0 || (offset == 0 && continued))
		{
			content = (agk)lastRow.dkd()[target.kzs().gvo()].lad().kzw();
			if (content.__ne0a4cb2e786018dbd0db4b4f())
			{
				return agk.hpn;
			}
			target.kzr(target.kzx().iid(asg.None));
			return new agk(content.__nf6e50f74024c7ee5ebb8da24(), context.hsi(content.__nf6e50f74024c7ee5ebb8da24(), size, content.hpr(), isFirst));
		}
		origin = source.lad();
		format = target.kzx();
		// With iik set, the measuring size is unbounded in both directions. Each measured item's
		// width is then reset to its own knl().jey().
		if (format.iik())
		{
			size = new hd(double.MaxValue, double.MaxValue);
		}
		// For a nonzero iih the size is rebuilt from ctr and ctq before measuring.
		if (format.iih() != 0)
		{
			size = new hd(size.ctr(), size.ctq());
		}
		if (HasExactFloat(origin))
		{
			isFirst = true;
		}
		measured = new agk(origin.kzw().__nf6e50f74024c7ee5ebb8da24(), context.hsi(origin.kzw().__nf6e50f74024c7ee5ebb8da24(), size, (auz)null, isFirst || format.iih() != 0));
		if (format.iik() && !measured.__n9f7fcb39b800896f23a8100d())
		{
			foreach (auz item in measured.hpq())
			{
				item.knj().fwq().__n411fc7ed5c47cd271a7ad43b(item.knl().jey());
			}
		}
		return measured;
	}

	private static bool HasExactFloat(axn cell)
	{
		// Returns false when kzu is 0. A negative kzu moves to the origin cell first.
		if (cell.kzu() == 0)
		{
			return false;
		}
		if (cell.kzu() < 0)
		{
			cell = cell.lad();
		}
		adm paragraph;
		FloatItem item;
		// Every row from the cell's own row through kzu rows beyond it must have an Exact height
		// rule.
		for (int index = cell.kzu(); index >= 0; index--)
		{
			if (cell.laf().oka()[cell.kzr().dkc() + index].dke().fpa().ioo() != acy.Exact)
			{
				return false;
			}
		}
		if (cell.kzw().__nf6e50f74024c7ee5ebb8da24().oja() == 0)
		{
			return false;
		}
		paragraph = cell.kzw().__nf6e50f74024c7ee5ebb8da24()[0] as adm;
		if (paragraph == null)
		{
			return false;
		}
		// True only when the first content element is a paragraph whose first inline is a
		// FloatItem with hct false.
		if (paragraph.hak().oja() != 0)
		{
			item = paragraph.hak()[0] as FloatItem;
			if (item != null && !item.hct())
			{
				return true;
			}
		}
		return false;
	}

	private static void LayoutCells(lg sourceRow, lg row, lg lastRow, bool continued, bool isFirst, agx context, Func<axn, bool> skip, Func<axn, double> heightOf)
	{
		axn cell;
		int span;
		c grid = row.dkb();
		foreach (axn source in sourceRow.dkd())
		{
			// Skipped cells with null content, positive kzt and kzu 0 still register their span,
			// but are not laid out.
			if (skip(source))
			{
				if (source.kzw().__nf6e50f74024c7ee5ebb8da24() == null && source.kzt() > 0 && source.kzu() == 0)
				{
					span = Math.Min(row.dkc(), source.kzu() > 0 ? 0 : -source.kzu());
					cell = grid[row.dkc() - span, source.kzs().gvo()];
					grid.okb(cell, source.lad().kzt(), span);
				}
			}
			else
			{
				// span is the upward reach of a spanned cell, capped at the row index. Example:
				// row 3 with kzu -2 gives span 2, so the cell at row 1 is used.
				span = Math.Min(row.dkc(), source.kzu() > 0 ? 0 : -source.kzu());
				cell = grid[row.dkc() - span, source.kzs().gvo()];
				grid.okb(cell, source.lad().kzt(), span);
				cell.kzr(LayoutCell(source, cell, heightOf(cell), lastRow, continued, isFirst, context));
			}
		}
	}

	private static void FinishRow(lg sourceRow, lg row, lg lastRow, bool continued, agx context)
	{
		LayoutClosure closure = new LayoutClosure();
		closure.ghy = row;
		// Runs a second cell pass that skips cells matching ghx, taking heights from the closure
		// that holds the target row.
		LayoutCells(sourceRow, closure.ghy, lastRow, continued, false, context, DelegateCache.ghg.ghx, closure.ghz);
	}

	/// <summary>
	/// Measures a one-paragraph content built from table.bzs() at unlimited width, and returns the
	/// measured value.
	/// </summary>
	private static double MeasureEmptyHeight(ct table, agx context)
	{
		tl content = new tl(table);
		adm paragraph = new adm();
		paragraph.hai(table.bzs());
		content.oiz(paragraph);
		return new agk(content, context.hsi(content, double.MaxValue)).__n8b05e721133341024ce874fc();
	}

	private static void MeasureColumns(ct table, double availableWidth, agx context, out double minWidth, out double maxWidth)
	{
		int index;
		ChartClosure closure = new ChartClosure();
		closure.gia = context;
		double[] widths;
		double padding;
		// When lij is set, widths come from measuring cell content. Otherwise they come only from
		// each cell's width spec.
		Converter<axn, aor> measure = table.__n73563fcd9929ca834b97e258().lij() ? new Converter<axn, aor>(closure.gib) : new Converter<axn, aor>(GetDefaultWidthRange);
		double width = GetAvailableWidth(table, availableWidth);
		widths = hn.cvb(table, width, measure, out minWidth, out maxWidth);
		for (index = 0; index < table.okc().Count; index++)
		{
			table.okc()[index].gvq().jzy(widths[index]);
		}
		table.bzt()?.Invoke(widths);
		// The table's left and right edges, plus lim when positive, are added to both totals.
		// Example: min 120, max 300, edges 5 each, lim 10 gives 140 and 320.
		padding = table.__n86c9dfc583db6eaeb121c780(bn.Left) + table.__n86c9dfc583db6eaeb121c780(bn.Right) + (table.__n73563fcd9929ca834b97e258().lim() > 0d ? table.__n73563fcd9929ca834b97e258().lim() : 0d);
		minWidth = minWidth + padding;
		maxWidth = maxWidth + padding;
	}

	private static aor GetDefaultWidthRange(axn cell)
	{
		double padding = cell.kzt(bn.Left) + cell.kzt(bn.Right);
		switch (cell.kzx().iif().lli())
		{
			case dz.Percent:
				return aor.jiq(padding, 0d, 0d, cell.kzx().iif().llh());
			case dz.Absolute:
				return aor.jiq(padding, 0d, cell.kzx().iif().llh());
			case dz.Auto:
				return new aor(padding, 0d, 0d, double.NaN, true, true);
			default:
				// Width kinds other than percent, absolute or auto are rejected.
				throw new NotSupportedException();
		}
	}

	private static aor MeasureCellWidth(axn cell, agx context)
	{
		double padding = cell.kzt(bn.Left) + cell.kzt(bn.Right);
		double minWidth, maxWidth;
		aze width;
		double percent;
		// A cell with null content gets a range built from its padding and width spec alone.
		if (cell.kzw().__nf6e50f74024c7ee5ebb8da24() == null)
		{
			aze spec = cell.kzx().iif();
			switch (spec.lli())
			{
				case dz.Absolute:
					return new aor(padding, padding, spec.llh(), double.NaN, false, true);
				case dz.Percent:
					return new aor(padding, padding, padding, spec.llh(), false, true);
				default:
					return new aor(padding, padding, padding, double.NaN, true, false);
			}
		}
		// With a nonzero iih, the minimum comes from measuring at unlimited width and the maximum
		// from measuring at the row's dkl value.
		if (cell.kzx().iih() == 0)
		{
			context.hsi(cell.kzw().__nf6e50f74024c7ee5ebb8da24(), double.MaxValue, out minWidth, out maxWidth);
		}
		else
		{
			minWidth = new agk(cell.kzw().__nf6e50f74024c7ee5ebb8da24(), context.hsi(cell.kzw().__nf6e50f74024c7ee5ebb8da24(), double.MaxValue)).__n8b05e721133341024ce874fc();
			maxWidth = new agk(cell.kzw().__nf6e50f74024c7ee5ebb8da24(), context.hsi(cell.kzw().__nf6e50f74024c7ee5ebb8da24(), cell.kzr().dkl())).__n8b05e721133341024ce874fc();
		}
		minWidth += padding;
		maxWidth += padding;
		width = cell.kzx().iif();
		// An absolute width replaces the measured maximum, but the maximum never falls below the
		// minimum. Example: padding 4, measured 20 and 60, absolute 50 gives 24 and 50.
		maxWidth = Math.Max(minWidth, width.lli() != dz.Absolute ? maxWidth : width.llh());
		percent = width.lli() != dz.Percent ? double.NaN : width.llh();
		// When iij is false, the minimum is raised to the maximum.
		if (!cell.kzx().iij())
		{
			minWidth = maxWidth;
		}
		minWidth = GetNestedMinWidth(cell, minWidth);
		return new aor(padding, minWidth, maxWidth, percent, width.lli() == dz.Auto, true);
	}

	private static double GetNestedMinWidth(axn cell, double minWidth)
	{
		// A cell holding exactly one nested table has its minimum raised to that table's lik
		// width.
		if (cell.kzw().__nf6e50f74024c7ee5ebb8da24().oja() == 1)
		{
			ct table = cell.kzw().__nf6e50f74024c7ee5ebb8da24()[0] as ct;
			if (table != null)
			{
				return Math.Max(minWidth, table.__n73563fcd9929ca834b97e258().lik().llh());
			}
		}
		return minWidth;
	}

	private static double GetAvailableWidth(c grid, double width)
	{
		a parent = grid.oij().oij();
		wp owner = parent as wp;
		if (owner == null)
		{
			jq container = parent as jq;
			if (container != null)
			{
				// An auto-width table inside a jq container looks four levels up for a wp owner,
				// but only when the paragraph's dsq holds.
				if (grid.__n73563fcd9929ca834b97e258().lik().lli() == dz.Auto && ((adm)container.oij().oij()).haj().dsq())
				{
					owner = container.oij().oij().oij().oij() as wp;
				}
			}
		}
		if (owner != null)
		{
			// The width is capped at the owner's narrowest column.
			double? limit = GetMinColumnWidth(owner.ftw());
			if (limit.HasValue && limit.Value < width)
			{
				width = limit.Value;
			}
		}
		// Inside a cell container the grid's 95ff6 edges are added. Otherwise its 86c9 edges are
		// subtracted.
		if (IsCellContainer(parent))
		{
			width += grid.__n95ff6f1ff5ad0537bf751a35(bn.Left) + grid.__n95ff6f1ff5ad0537bf751a35(bn.Right);
		}
		else
		{
			width -= grid.__n86c9dfc583db6eaeb121c780(bn.Left) + grid.__n86c9dfc583db6eaeb121c780(bn.Right);
		}
		return width;
	}

	private static double? GetMinColumnWidth(akr columns)
	{
		if (columns.ita() != null)
		{
			// A non-null but empty column list yields double.MaxValue, which never lowers the
			// width.
			double min = double.MaxValue;
			foreach (wb column in columns.ita())
			{
				if (column.frv() < min)
				{
					min = column.frv();
				}
			}
			return min;
		}
		return null;
	}

	private static bool IsCellContainer(a element)
	{
		// Elements with dey 15 are never treated as containers.
		if (element.oik().dey() == 15)
		{
			return false;
		}
		return element is wp || element is ard;
	}

	private static double GetAlignedLeft(c grid, double left, double width, bool includeMargins)
	{
		switch (grid.__n73563fcd9929ca834b97e258().lil())
		{
			case asf.Center:
			case asf.Distributed:
				// Example: left 10, width 200, grid 100 centers the table at 60.
				return left + (width - grid.oke()) / 2d;
			case asf.Left:
				// With lio set, left and right alignment are mirrored, using the opposite side's
				// edges.
				if (grid.__n73563fcd9929ca834b97e258().lio())
				{
					return left - (includeMargins ? grid.__n95ff6f1ff5ad0537bf751a35(bn.Right) + grid.__n86c9dfc583db6eaeb121c780(bn.Right) : 0d);
				}
				return left + grid.__n73563fcd9929ca834b97e258().lim() + (includeMargins ? -(grid.__n95ff6f1ff5ad0537bf751a35(bn.Left) + grid.__n86c9dfc583db6eaeb121c780(bn.Left)) : 0d);
			case asf.Right:
				if (grid.__n73563fcd9929ca834b97e258().lio())
				{
					return left + width - grid.oke() - grid.__n73563fcd9929ca834b97e258().lim() - (includeMargins ? -(grid.__n95ff6f1ff5ad0537bf751a35(bn.Left) + grid.__n86c9dfc583db6eaeb121c780(bn.Left)) : 0d);
				}
				return left + width - grid.oke() + (includeMargins ? grid.__n95ff6f1ff5ad0537bf751a35(bn.Right) + grid.__n86c9dfc583db6eaeb121c780(bn.Right) : 0d);
			default:
				throw new NotSupportedException();
		}
	}

	[Serializable]
	private sealed partial class DelegateCache
	{
		static DelegateCache()
		{
			ghg = new DelegateCache();
		}

		public DelegateCache()
		{
		}
	}

	private sealed partial class LayoutClosure
	{
		public LayoutClosure()
		{
		}
	}

	private sealed partial class ChartClosure
	{
		public ChartClosure()
		{
		}
	}

	private sealed partial class SegmentState
	{
		public SegmentState()
		{
		}
	}

	private sealed partial class RunState
	{
		public RunState()
		{
		}
	}

	private sealed partial class ResultCollector
	{
		public ResultCollector()
		{
		}
	}
}
