/*
 * Lays out a block of table-like rows into the height a page offers and hands back a segment that
 * records where the next page resumes. On the first call Layout measures column widths and content
 * height and creates the segment. LayoutLines then adds lines to a LineBuilder and takes each
 * line's height from the remaining height until the lines end, the height runs out or a line does
 * not fit. PlaceItems and PlaceItem copy each run into the builder's line and format its content.
 * Lines kept in the segment's repeat list are added again at the end of later segments.
 */
#region Using Directives

using System;
using System.Collections.Generic;

#endregion

internal sealed partial class RowAssembler : LayoutPassBase<LayoutBlock, LayoutResult, LineSegment>
{
	public RowAssembler() : base()
	{
	}

	public override LayoutSettings CreateDefaultSettings()
	{
		LayoutSettings settings = new LayoutSettings();
		settings.dic(false);
		settings.dib(false);
		settings.dif((LayoutUnit)0);
		settings.dig((LayoutUnit)0);
		return settings;
	}

	/// <summary>
	/// Passes the pass's current block, the joq flag and any segment carried over from the previous
	/// call to Layout, with break options built from three values of the pass, and hands the result
	/// to nxv.
	/// </summary>
	public override void ApplyLayout(InlineItem item, LineSegment segment)
	{
		nxv(Layout(nxs(), item, joq, segment, new BreakOptions(jox(), jow(), jou())));
	}

	public override void ReportDimensions()
	{
		LineBuilder.nmp(nxu().hlt().lcs(), (double)nxu().feh().dih().jio(), (double)nxu().feh().dih().jip(), new BreakOptions(jox(), jow(), jou()), jou());
	}

	/// <summary>
	/// Lays out one fragment of the block: it measures the block on the first call, places lines
	/// into the item's jiq height, and positions the box horizontally inside the item's jio/jir
	/// span.
	/// </summary>
	private static LayoutResult Layout(LayoutBlock block, InlineItem item, bool isFirstOnPage, LineSegment segment, BreakOptions options)
	{
		// A null segment means the block has not been laid out yet, so columns and content height
		// are measured only once; later calls reuse the segment they get back.
		if (segment == null)
		{
			double contentWidth, fitWidth;
			MeasureColumns(block, (double)item.jir(), options, out contentWidth, out fitWidth);
			block.hmb(MeasureContentHeight(block, options));
			segment = new LineSegment(contentWidth, fitWidth, block);
		}

		LineSegment arranged = LayoutLines(segment, (double)item.jiq(), true, isFirstOnPage, options);
		BoxBase box = arranged.lcs();
		box.few(true);
		double offset = GetHorizontalOffset(box, (double)item.jio(), (double)item.jir(), IsFlowNode(block.cqg().cqg()));

		// Only when the arranged segment has bvf set and the block has an hmd callback does the
		// callback receive each line's lqg height, in line order.
		if (arranged.bvf() && block.hmd() != null)
		{
			double[] heights = new double[box.fev().Count];
			for (int index = 0; index < box.fev().Count; index++)
			{
				heights[index] = box.fev()[index].lqg();
			}
			block.hmd().Invoke(heights);
		}

		LayoutResult result = new LayoutResult(arranged);
		result.feh().dib(!box.ffh() && box.fev().lyy().lpy().jpr());
		// When the box's line list is empty (lyx), the last spacing value is 0 instead of ffd.
		result.feh().dib(new LayoutSpacing((LayoutUnit)offset, item.jip(), (LayoutUnit)box.ffc(), (LayoutUnit)(box.fev().lyx() ? 0d : box.ffd())));
		return result;
	}

	/// <summary>
	/// state.dye holds the height still free. Each loop pass adds one line to the builder, checks
	/// its height before and after placing runs, and then moves to the next line. The loop stops on
	/// overflow, on the last line (lqk), on content breaking, or when the free height reaches zero.
	/// </summary>
	private static LineSegment LayoutLines(LineSegment segment, double availableHeight, bool repeatHeaders, bool isFirstLine, BreakOptions options)
	{
		LayoutState state = new LayoutState();
		state.dye = availableHeight;
		// Kept so that a retry can start again with the full height.
		double initialHeight = state.dye;
		bool isNewSegment = segment.lco() == null;
		bool isFinished = false;
		bool isOverflow = false;
		bool isBrokenByContent = false;
		bool wasFirstLine = isFirstLine;
		state.dyf = new LineBuilder(segment.lcm());
		// A new segment starts from the first line of lcm's list, and a continued one resumes from
		// the stored lco line.
		LineBox line = isNewSegment ? segment.lcm().fev().lyy() : segment.lco();
		state.dye = state.dye - state.dyf.fez(sd.Top);

		while (true)
		{
			LineContext context = new LineContext();
			context.dya = state;
			context.dxz = state.dyf.few(line);

			// Space for the repeat lines is reserved only on lines flagged lqj. For example, with
			// 100 free, lct 20, ffi true, lcu 15 and lqb 10, 25 is reserved and 75 stays free. If
			// the reserve would take all the free height, repeating is turned off instead.
			if (repeatHeaders && context.dxz.lqj())
			{
				if (context.dxz.lpy().jpo())
				{
					repeatHeaders = false;
				}
				else
				{
					if (segment.lcr().Count <= 0)
						repeatHeaders = false;

					double headerHeight = segment.lct();
					if (state.dyf.ffi())
						headerHeight += Math.Max(segment.lcu() - context.dxz.lqb(), 0d);

					if (headerHeight >= state.dye)
						repeatHeaders = false;
					else
						state.dye = state.dye - headerHeight;
				}
			}

			// This first check uses the line's height before any run is placed, so an oversized
			// line stops the loop early.
			if (!FitsHeight(context.dxz, state.dye, segment.lcp(), isFirstLine))
			{
				isOverflow = true;
				break;
			}

			// dxy is cleared here and read again below: if it is set once placement ends, a second
			// pass runs with the dxs predicate and dyd heights.
			context.dxy = false;
			PlaceItems(line, context.dxz, segment.lcn(), segment.lcq(), isFirstLine, options, context.dyb, context.dyc);
			double lineHeight = context.dxz.lqg();

			// Only lines whose properties report jpp can be broken by their content; other lines
			// are checked again against their measured height.
			if (context.dxz.lpy().jpp())
			{
				if (context.dxz.lpx().lze(DelegateCache.dxi ?? (DelegateCache.dxi = DelegateCache.Instance.dxp)))
				{
					if (adp.jrk<GlyphRun>(adp.jrl<GlyphRun>(context.dxz.lpx(), DelegateCache.dxj ?? (DelegateCache.dxj = DelegateCache.Instance.dxq)), DelegateCache.dxk ?? (DelegateCache.dxk = DelegateCache.Instance.dxr)))
					{
						isOverflow = true;
						state.dyf.ffk();
						break;
					}
					isBrokenByContent = true;
					break;
				}
			}
			else if (!FitsHeight(context.dxz, state.dye, segment.lcp(), isFirstLine, lineHeight))
			{
				isOverflow = true;
				break;
			}

			if (!context.dxz.lqj())
				context.dxz.lql().lpv(true);

			if (context.dxy)
				PlaceItems(line, context.dxz, segment.lcn(), segment.lcq(), isFirstLine, options, DelegateCache.dxl ?? (DelegateCache.dxl = DelegateCache.Instance.dxs), context.dyd);

			if (line.lqk())
			{
				isFinished = true;
				break;
			}

			line = line.lqm();
			// A line's height is subtracted only once it has been accepted, so a rejected line
			// costs nothing.
			state.dye = state.dye - lineHeight;
			if (state.dye <= 0d)
				break;

			isFirstLine = false;
		}

		// If no line fit and repeat lines were reserved, a single retry runs with the initial
		// height and repeating off; the false flag stops further recursion.
		if (state.dyf.fev().lyx())
		{
			if (repeatHeaders && segment.lcr().Count > 0)
				return LayoutLines(segment, initialHeight, false, isFirstLine, options);
		}
		else
		{
			// Trailing runs go into the builder's last line. The source is the line before the
			// current one (lql) when the loop stopped on overflow or on used-up height for a line
			// not flagged lqj.
			PlaceTrailingItems(!line.lqj() && (isOverflow || state.dye <= 0d) ? line.lql() : line, state.dyf.fev().lyz(), segment.lcn(), segment.lcq(), options);
			List<LineBox> repeatLines = new List<LineBox>(adp.jrl<LineBox>(state.dyf.fev(), DelegateCache.dxm ?? (DelegateCache.dxm = DelegateCache.Instance.dxq)));

			if (!isFinished)
			{
				// When unfinished, trailing lines are removed while non-repeat lines remain, the
				// last line reports jpr and its first run has ege 0. A lone line is kept if the
				// segment began on the first line. Each removal marks overflow.
				if (adp.jri<LineBox>(state.dyf.fev().lza(repeatLines.Count, state.dyf.fev().Count - repeatLines.Count), DelegateCache.dxn ?? (DelegateCache.dxn = DelegateCache.Instance.dxr)))
				{
					while (state.dyf.fev().Count - repeatLines.Count > 0
						&& state.dyf.fev().lyz().lpy().jpr()
						&& state.dyf.fev().lyz().lpx().lyy().ege() == 0
						&& (state.dyf.fev().Count - repeatLines.Count > 1 || !wasFirstLine))
					{
						state.dyf.ffk();
						if (!isBrokenByContent)
							line = line.lql();
						isOverflow = true;
						isBrokenByContent = false;
					}
				}
			}

			if (repeatHeaders)
			{
				if (state.dyf.ffi())
					state.dyf.fev().lyy().lpv(false);
				state.dyf.few(segment.lcr());
			}

			// Lines that pass the dxq filter are stored on the segment so that later segments can
			// add them again.
			segment.lcr().AddRange(repeatLines);
		}

		// The previous-line reference is the builder's last line, or the prior segment's lcn when
		// no line was placed.
		return new LineSegment(segment, isNewSegment, isFinished, state.dyf.fev().lyx() ? segment.lcn() : state.dyf.fev().lyz(), line, isOverflow, isBrokenByContent, state.dyf);
	}

	/// <summary>
	/// Compares the free height, less the box's bottom edge, with lineHeight. For example, with 50
	/// free, bottom 5, lqe 10 and lineHeight 60, an lqj line that may be partial is held to exactly
	/// 35. Otherwise the box gets ffk and the check fails.
	/// </summary>
	private static bool FitsHeight(LineBox line, double availableHeight, bool allowPartial, bool isFirstLine, double lineHeight)
	{
		BoxBase box = line.lpv();
		if (availableHeight - box.fez(sd.Bottom) < lineHeight)
		{
			if (line.lqj() && (allowPartial || isFirstLine))
			{
				double remaining = availableHeight - box.fez(sd.Bottom) - line.lqe();
				if (remaining > 0d)
				{
					line.lpv(line.lpy().jpo(new LengthConstraint(remaining, MeasureMode.Exact)));
					return true;
				}
			}
			box.ffk();
			return false;
		}
		return true;
	}

	private static bool FitsHeight(LineBox line, double availableHeight, bool allowPartial, bool isFirstLine)
	{
		return FitsHeight(line, availableHeight, allowPartial, isFirstLine, line.lqg());
	}

	/// <summary>
	/// Works out the run's owner line and its available size, which is width less its left and
	/// right egd (never below 0) by the given height. A negative index, or index 0 on a continued
	/// segment, continues the previous line's run in the same pwz column; otherwise the source
	/// run's own content is formatted.
	/// </summary>
	private static PlacementResult PlaceItem(GlyphRun source, GlyphRun target, double height, LineBox previousLine, bool isContinued, bool isFirstLine, BreakOptions options)
	{
		LineBox ownerLine = target.egp().fev()[target.egb().lpw() + target.ege()];
		aeq available = new aeq(Math.Max(target.egi() - (target.egd(sd.Left) + target.egd(sd.Right)), 0d), height);
		int index = ownerLine.lpw() + source.ege();

		if (index < 0 || (index == 0 && isContinued))
		{
			PlacementResult previous = (PlacementResult)previousLine.lpx()[target.egc().pwz()].egn().egg();
			if (previous.bvo())
				return PlacementResult.jcs;

			target.egb(target.egh().lkw(wn.None));
			return new PlacementResult(previous.bvk(), options.fkd(previous.bvk(), available, previous.jcw(), isFirstLine));
		}

		GlyphRun sourceRun = source.egn();
		als properties = target.egh();
		if (properties.lld())
			available = new aeq(double.MaxValue, double.MaxValue);
		if (properties.lla() != 0)
			available = new aeq(available.jzm(), available.jzl());

		PlacementResult result = new PlacementResult(sourceRun.egg().bvk(), options.fkd(sourceRun.egg().bvk(), available, (lj)null, isFirstLine || properties.lla() != 0));
		if (properties.lld() && !result.bvl())
		{
			foreach (lj item in result.jcv())
			{
				item.feh().dih().jir((LayoutUnit)item.fel().rkf());
			}
		}
		return result;
	}

	/// <summary>
	/// Copies each source run into the target box at row target.lpw() minus offset, in the run's
	/// pwz column. For example, with lpw 3 and ege -2 the offset is 2, giving row 1. When copyOnly
	/// is true, only runs without content, with positive egd and with ege 0 are copied, and they
	/// are not formatted.
	/// </summary>
	private static void PlaceItems(LineBox source, LineBox target, LineBox previousLine, bool isContinued, bool isFirstLine, BreakOptions options, LayoutPredicate<GlyphRun, bool> copyOnly, LayoutPredicate<GlyphRun, double> getHeight)
	{
		BoxBase targetBox = target.lpv();
		foreach (GlyphRun run in source.lpx())
		{
			if (copyOnly.Invoke(run))
			{
				if (run.egg().bvk() == null && run.egd() > 0 && run.ege() == 0)
				{
					int offset = Math.Min(target.lpw(), run.ege() > 0 ? 0 : -run.ege());
					GlyphRun copy = targetBox[target.lpw() - offset, run.egc().pwz()];
					targetBox.few(copy, run.egn().egd(), offset);
				}
			}
			else
			{
				int offset = Math.Min(target.lpw(), run.ege() > 0 ? 0 : -run.ege());
				GlyphRun copy = targetBox[target.lpw() - offset, run.egc().pwz()];
				targetBox.few(copy, run.egn().egd(), offset);
				copy.egb((acg)PlaceItem(run, copy, getHeight.Invoke(copy), previousLine, isContinued, isFirstLine, options));
			}
		}
	}

	/// <summary>
	/// Uses context.dxv as the height source and the dxo predicate, and always places as not the
	/// first line.
	/// </summary>
	private static void PlaceTrailingItems(LineBox source, LineBox target, LineBox previousLine, bool isContinued, BreakOptions options)
	{
		SegmentContext context = new SegmentContext();
		context.dxu = target;
		PlaceItems(source, context.dxu, previousLine, isContinued, false, options, DelegateCache.dxo ?? (DelegateCache.dxo = DelegateCache.Instance.dxt), context.dxv);
	}

	/// <summary>
	/// Wraps the block with its current hmb value and formats it at unbounded height; Layout stores
	/// the returned bvm back through hmb.
	/// </summary>
	private static double MeasureContentHeight(LayoutBlock block, BreakOptions options)
	{
		cr measured = new cr(block);
		biq properties = new biq();
		properties.rah(block.hmb());
		measured.qie(properties);
		return new PlacementResult(measured, options.fkd(measured, double.MaxValue)).bvm();
	}

	/// <summary>
	/// Runs are measured by context.dxx when fky is set and by MeasureFixedRun otherwise. The
	/// widths from bbz.pnl are written to the columns of fex in order, so the array must cover
	/// every column. The left and right edges plus a positive flb are then added to both totals;
	/// for example, 2, 2 and 5 add 9.
	/// </summary>
	private static void MeasureColumns(LayoutBlock block, double width, BreakOptions options, out double contentWidth, out double fitWidth)
	{
		BlockContext context = new BlockContext();
		context.dxw = options;
		Converter<GlyphRun, BoxMetrics> measure = block.fey().fky()
			? new Converter<GlyphRun, BoxMetrics>(context.dxx)
			: new Converter<GlyphRun, BoxMetrics>(MeasureFixedRun);

		double available = GetAvailableWidth(block, width);
		double[] widths = bbz.pnl(block, available, measure, out contentWidth, out fitWidth);
		for (int index = 0; index < block.fex().Count; index++)
		{
			block.fex()[index].pxb().rkj(widths[index]);
		}
		block.hmc()?.Invoke(widths);

		double padding = block.fez(sd.Left) + block.fez(sd.Right) + (block.fey().flb() > 0d ? block.fey().flb() : 0d);
		contentWidth = contentWidth + padding;
		fitWidth = fitWidth + padding;
	}

	/// <summary>
	/// Percent and Absolute widths go through BoxMetrics.hal, while Auto gives a NaN percent with
	/// both flags true. Any other width kind throws.
	/// </summary>
	private static BoxMetrics MeasureFixedRun(GlyphRun run)
	{
		double padding = run.egd(sd.Left) + run.egd(sd.Right);
		StyleValue width = run.egh().lky();
		switch (width.mgr())
		{
			case afc.Percent:
				return BoxMetrics.hal(padding, 0d, 0d, run.egh().lky().mgq());
			case afc.Absolute:
				return BoxMetrics.hal(padding, 0d, run.egh().lky().mgq());
			case afc.Auto:
				return new BoxMetrics(padding, 0d, 0d, double.NaN, true, true);
			default:
				throw new NotSupportedException(abv.jgo(2014395154));
		}
	}

	/// <summary>
	/// A run without content is sized from its style alone. Otherwise, with content 40, fit 60 and
	/// padding 4, the widths become 44 and 64, and an Absolute width of 50 replaces fit by max(44,
	/// 50) = 50. When llc is false, content width becomes equal to fit width.
	/// </summary>
	private static BoxMetrics MeasureRun(GlyphRun run, BreakOptions options)
	{
		double padding = run.egd(sd.Left) + run.egd(sd.Right);
		double contentWidth, fitWidth;

		if (run.egg().bvk() == null)
		{
			StyleValue width = run.egh().lky();
			switch (width.mgr())
			{
				case afc.Absolute:
					return new BoxMetrics(padding, padding, width.mgq(), double.NaN, false, true);
				case afc.Percent:
					return new BoxMetrics(padding, padding, padding, width.mgq(), false, true);
				default:
					return new BoxMetrics(padding, padding, padding, double.NaN, true, false);
			}
		}

		if (run.egh().lla() == 0)
		{
			options.fkd(run.egg().bvk(), out contentWidth, out fitWidth);
		}
		else
		{
			contentWidth = new PlacementResult(run.egg().bvk(), options.fkd(run.egg().bvk(), double.MaxValue)).bvm();
			fitWidth = new PlacementResult(run.egg().bvk(), options.fkd(run.egg().bvk(), run.egb().lqf())).bvm();
		}

		contentWidth += padding;
		fitWidth += padding;
		fitWidth = Math.Max(contentWidth, run.egh().lky().mgr() != afc.Absolute ? fitWidth : run.egh().lky().mgq());
		double percent = run.egh().lky().mgr() != afc.Percent ? double.NaN : run.egh().lky().mgq();

		if (!run.egh().llc())
			contentWidth = fitWidth;

		return new BoxMetrics(padding, contentWidth, fitWidth, percent, run.egh().lky().mgr() == afc.Auto, true);
	}

	/// <summary>
	/// The grandparent node decides the result. For a ContainerNode with an Auto fkz and imy set,
	/// the TextNode is looked up four levels higher. Float limits can only shrink the width, after
	/// which flow parents add their ffg edges and other parents subtract their fez edges.
	/// </summary>
	private static double GetAvailableWidth(BoxBase box, double width)
	{
		LayoutNode parent = box.cqg().cqg();
		TextNode textNode = parent as TextNode;
		if (textNode == null)
		{
			ContainerNode container = parent as ContainerNode;
			if (container != null)
			{
				if (box.fey().fkz().mgr() == afc.Auto && ((biq)container.cqg().cqg()).rai().imy())
					textNode = container.cqg().cqg().cqg().cqg() as TextNode;
			}
		}

		if (textNode != null)
		{
			double? floatLimit = GetFloatLimit(textNode.ndh());
			if (floatLimit.HasValue && floatLimit.Value < width)
				width = floatLimit.Value;
		}

		if (IsFlowNode(parent))
			width += box.ffg(sd.Left) + box.ffg(sd.Right);
		else
			width -= box.fez(sd.Left) + box.fez(sd.Right);

		return width;
	}

	/// <summary>
	/// Returns the smallest jvz in the list, double.MaxValue for an empty list, and null when owu
	/// is null.
	/// </summary>
	private static double? GetFloatLimit(FloatList floats)
	{
		if (floats.owu() != null)
		{
			double minimum = double.MaxValue;
			foreach (aei item in floats.owu())
			{
				if ((double)item.jvz() < minimum)
					minimum = (double)item.jvz();
			}
			return minimum;
		}
		return null;
	}

	private static bool IsFlowNode(LayoutNode node)
	{
		// Nodes whose ogg() code is 15 are ruled out before the type test.
		if (node.cqh().ogg() == 15)
			return false;
		return node is TextNode || node is oo;
	}

	/// <summary>
	/// Center and Justify both center the box: with left 10, width 100 and box 60 the result is 30.
	/// In flow, Left moves out by the left edges and Right by the right edges. Any other alignment
	/// throws.
	/// </summary>
	private static double GetHorizontalOffset(BoxBase box, double left, double width, bool isFlow)
	{
		switch (box.fey().fla())
		{
			case fm.Center:
			case fm.Justify:
				return left + (width - box.ffc()) / 2d;
			case fm.Left:
				return left + box.fey().flb() + (isFlow ? -(box.ffg(sd.Left) + box.fez(sd.Left)) : 0d);
			case fm.Right:
				return left + width - box.ffc() + (isFlow ? box.ffg(sd.Right) + box.fez(sd.Right) : 0d);
			default:
				throw new NotSupportedException(abv.jgo(2014395255));
		}
	}

	[Serializable]
	private sealed partial class DelegateCache
	{
		/// <summary>
		/// Creates the single Instance whose members fill the cached delegate fields lazily through
		/// the ?? assignments above.
		/// </summary>
		static DelegateCache()
		{
			Instance = new DelegateCache();
		}
	}

	private sealed partial class SegmentContext
	{
	}

	private sealed partial class BlockContext
	{
	}

	private sealed partial class LineContext
	{
	}

	private sealed partial class LayoutState
	{
	}
}
