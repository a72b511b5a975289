/*
 * Lays out a block's lines into the height a page or region offers, splitting the content where it
 * stops fitting and recording where a later pass resumes. On a fresh start, Arrange measures the
 * block's width range first; it then runs the line loop, aligns the result horizontally and stores
 * a LayoutResult with fit flags and a placed rectangle. The line loop adds source lines one by one
 * through an ItemListBuilder and deducts space-before, line heights and float growth from a shared
 * remaining height. Lines holding deferred items are kept on the LineBox and inserted ahead of the
 * next first pass. LayoutFloats then commits the built content at the constraint origin.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal sealed partial class InlineFormattingContext : BlockLayoutBase<BlockContainer, LayoutResult, LineBox>
{
	/// <summary>
	/// Zero widths and a false fit flag are only starting values; Layout sets the fit flag and
	/// constraints on the result it returns.
	/// </summary>
	public override ElementList CreateDefaultOptions()
	{
		var layout = new ElementList();
		layout.SetBreakBefore(false);
		layout.SetFits(false);
		layout.SetMinWidth(0d);
		layout.SetMaxWidth(0d);
		return layout;
	}

	public override void Arrange(LayoutConstraints constraints, LineBox @params)
	{
		// forceFit reaches the line loop as checkHeight, which lets the first line shrink to an
		// exact height instead of being rejected.
		SetResult(Layout(Source(), constraints, forceFit, @params, new LayoutContext(MeasureUnit(), PageSize(), PageMargins())));
	}

	public override void LayoutFloats()
	{
		// Nothing is committed when every built line is a placeholder and some root line carries a
		// float; otherwise the content is committed at the constraints' left and top with their
		// available width.
		if (Result().LineBox().Content().Lines().All(DelegateCache.Instance.IsPlaceholder) &&
			Result().Root().Lines().Any(DelegateCache.Instance.HasFloat))
			return;

		ItemListBuilder.Commit(
			Result().LineBox().Content(),
			Result().Options().Constraints().Left(),
			Result().Options().Constraints().Top(),
			Result().Options().Constraints().AvailableWidth(),
			new LayoutContext(MeasureUnit(), PageSize(), PageMargins()),
			PageMargins());
	}

	private static LayoutResult Layout(BlockContainer sourceContent, LayoutConstraints @this, bool checkHeight, LineBox @params, LayoutContext layoutReference)
	{
		LineBox contentParams;
		if (@params == null)
		{
			Double maxWidth, maxHeight;
			// The callee fills its minWidth and maxWidth outs, each including the left and right
			// insets plus any positive indent; they become the first two LineBox arguments in that
			// order.
			Layout(sourceContent, @this.AvailableWidth(), layoutReference, out maxWidth, out maxHeight);

			// The content width is replaced by the width reported when the container is laid out
			// at unbounded width inside a measure context holding one style with the current
			// content width.
			sourceContent.ContentWidth(Layout(sourceContent, layoutReference));

			@params = new LineBox(maxWidth, maxHeight, sourceContent);
		}

		contentParams = Layout(@params, @this.AvailableHeight(), true, checkHeight, layoutReference);
		var result = contentParams.Content();
		result.TableWidths(true);

		// Despite its name, this value is a horizontal offset; for example, Center with left 10,
		// available width 200 and box width 100 gives 10 + 50 = 60.
		var preferredHeight = GetAlignedOffset(result, @this.Left(), @this.AvailableWidth(), IsFloating(sourceContent.Parent().Parent()));

		// The array is filled with line heights, in line order, and is handed to the progress
		// callback only for intricated layouts.
		if (contentParams.Intricated() && sourceContent.GetProgress() != null)
		{
			var widths = new Double[result.Lines().Count];
			for (int i = 0; i < result.Lines().Count; ++i)
				widths[i] = result.Lines()[i].Height();

			sourceContent.GetProgress().Invoke(widths);
		}

		var layout = new LayoutResult(contentParams);
		// The result fits when nothing is clipped and either no line carries a break or the first
		// content line keeps with the next.
		layout.Options().SetFits(!result.IsClipped() && (result.Lines().All(DelegateCache.Instance.HasNoBreak) || result.Lines().First(DelegateCache.Instance.IsContentLine).Format().KeepWithNext()));
		// The first-line height falls back to 0 when no lines were built.
		layout.Options().SetConstraints(new Connector(preferredHeight, @this.Top(), result.Width(), !result.Lines().Any() ? 0d : result.FirstLineHeight()));
		return layout;
	}

	/// <summary>
	/// The loop ends with completed set when the last source line was accepted, hasHeightBreak set
	/// when a line did not fit, or hasHeightBreakNext set when a break line with anchored items
	/// stopped it; lineSource is left at the resume point.
	/// </summary>
	private static LineBox Layout(LineBox @params, Double height, Boolean isFirst, Boolean checkHeight, LayoutContext layoutReference)
	{
		LoopState state;
		var fit = new FitState();
		fit.Remaining = height;
		LineItem lineSource;
		Boolean hasHeightBreak, hasHeightBreakNext;
		FloatRegion region;
		Double spaceBefore;
		Boolean isStart, completed;
		ChildrenHolder holder;
		Double initialHeight = fit.Remaining;
		isStart = @params.ResumeLine() == null;
		completed = false;
		hasHeightBreak = false;
		hasHeightBreakNext = false;
		Double floatHeightBefore, lineHeight, floatGrowth;
		// checkHeight is cleared after the first accepted line, so the original value is kept here
		// for the trimming rule further down.
		Boolean wasForced = checkHeight;
		fit.Builder = new ItemListBuilder(@params.Container());
		lineSource = isStart ? @params.Container().Lines().First() : @params.ResumeLine();
		fit.Remaining = fit.Remaining - fit.Builder.Inset(EdgeSide.Top);
		// This is only checked on a fresh start, against the full height before the top inset is
		// subtracted.
		Boolean startsWide = isStart && VerifyIntricatedCell(lineSource, initialHeight, layoutReference);
		FloatManager floats = layoutReference.Page().Floats();
		region = floats.RegionFor(floats.CurrentPage());

		while (true)
		{
			state = new LoopState();
			state.Fit = fit;
			state.Line = state.Fit.Builder.AddLine(lineSource);
			floatHeightBefore = 0d;
			// Float usage is recorded before placement so that any growth caused by this line can
			// be charged after it is accepted.
			if (region != null)
				floatHeightBefore = region.UsedHeight();

			if (isFirst && state.Line.IsFirst())
			{
				// A line with a page break before takes no space-before and ends first-line
				// handling.
				if (state.Line.Format().PageBreakBefore())
				{
					isFirst = false;
				}
				else
				{
					// isFirst stays true only while deferred lines are still waiting to be
					// inserted at the front.
					if (@params.DeferredLines().Count <= 0)
						isFirst = false;

					spaceBefore = @params.SpaceBefore();
					if (state.Fit.Builder.IsContinuation())
						spaceBefore += Math.Max(@params.PreviousSpaceAfter() - state.Line.SpaceBefore(), 0d);

					// When space-before would use up all of the remaining height, it is not
					// deducted, but isFirst is still cleared.
					if (spaceBefore >= state.Fit.Remaining)
						isFirst = false;
					else
						state.Fit.Remaining = state.Fit.Remaining - spaceBefore;
				}
			}

			// This pre-check uses the line's current height; on failure the callee has already
			// removed the line from its owner.
			if (!RequireNewLine(state.Line, state.Fit.Remaining, @params.CanOverflow(), checkHeight))
			{
				hasHeightBreak = true;
				break;
			}

			state.NeedsSecondPass = false;
			// Because && binds tighter than ||, a break line is either formatted as a break or is
			// line index 0 when overflow or measure-only mode is on.
			state.IsBreakLine = state.Line.Format().IsBreak() || state.Line.Index() == 0 && (@params.CanOverflow() || @params.IsMeasureOnly());
			PlaceItems(lineSource, state.Line, @params.PreviousLine(), @params.IsMeasureOnly(), checkHeight, layoutReference, state.ShouldSkip, state.GetAvailableHeight);
			lineHeight = state.Line.Height();

			// If every item with an anchor is collapsible, the line is dropped and counts as a
			// height break; otherwise it is kept and the break is reported for the next pass.
			if (state.IsBreakLine && state.Line.Items().Any(DelegateCache.Instance.IsAnchored))
			{
				if (state.Line.Items().Where(DelegateCache.Instance.HasAnchor).All(DelegateCache.Instance.IsCollapsible))
				{
					hasHeightBreak = true;
					state.Fit.Builder.RemoveLast();
					break;
				}

				hasHeightBreakNext = true;
				break;
			}

			// Non-break lines are checked again with their measured height and are removed if they
			// no longer fit.
			if (!state.IsBreakLine && !RequireNewLine(state.Line, state.Fit.Remaining, @params.CanOverflow(), checkHeight, lineHeight))
			{
				hasHeightBreak = true;
				break;
			}

			if (!state.Line.IsFirst())
				state.Line.Previous().SetContinues(true);

			// The second pass places IsSpanned items, sizing them from the remaining height.
			if (state.NeedsSecondPass)
				PlaceItems(lineSource, state.Line, @params.PreviousLine(), @params.IsMeasureOnly(), checkHeight, layoutReference, DelegateCache.Instance.IsSpanned, state.GetRemainingHeight);

			if (lineSource.IsLast())
			{
				completed = true;
				break;
			}

			// lineSource advances only after the line is accepted, so it points at the next line
			// to resume from if the height runs out below.
			lineSource = lineSource.Next();
			if (region != null)
			{
				// Only positive float growth is charged against the remaining height.
				floatGrowth = region.UsedHeight() - floatHeightBefore;
				if (floatGrowth > 0d)
					state.Fit.Remaining = state.Fit.Remaining - floatGrowth;
			}

			state.Fit.Remaining = state.Fit.Remaining - lineHeight;
			if (state.Fit.Remaining <= 0d)
				break;

			// Only the first iteration may use the exact-height fallback in RequireNewLine.
			checkHeight = false;
		}

		if (!fit.Builder.Lines().Any())
		{
			// When nothing fit but deferred lines are waiting, layout is retried with the full
			// height and isFirst false; that call cannot recurse again, because this branch needs
			// isFirst.
			if (isFirst && @params.DeferredLines().Count > 0)
				return Layout(@params, initialHeight, false, checkHeight, layoutReference);
		}
		else
		{
			holder = new ChildrenHolder();
			// After a height break or exhaustion, the line before lineSource is the last one
			// built; otherwise lineSource itself is.
			PlaceRemaining(!lineSource.IsFirst() && (hasHeightBreak || fit.Remaining <= 0d) ? lineSource.Previous() : lineSource, fit.Builder.Lines().Last(), @params.PreviousLine(), @params.IsMeasureOnly(), layoutReference);
			// Lines with deferred items are captured before trimming so they can be carried into
			// the next pass.
			holder.Lines = new List<LineItem>(fit.Builder.Lines().Where(DelegateCache.Instance.HasDeferredItems));

			// When the layout is incomplete, trailing keep-with-next lines whose first item has no
			// row offset are dropped; a forced layout always keeps at least one line.
			if (!completed && fit.Builder.Lines().Any(holder.IsDeferred))
			{
				while (fit.Builder.Lines().Count > 0 &&
					fit.Builder.Lines().Last().Format().KeepWithNext() &&
					fit.Builder.Lines().Last().Items().First().RowOffset() == 0 &&
					(fit.Builder.Lines().Count > 1 || !wasForced))
				{
					fit.Builder.RemoveLast();
					// After an anchored break, lineSource already belongs to the removed line, so
					// only the later removals step back.
					if (!hasHeightBreakNext)
						lineSource = lineSource.Previous();

					hasHeightBreak = true;
					hasHeightBreakNext = false;
				}
			}

			if (isFirst)
			{
				// The first line loses its continues mark before the deferred lines from earlier
				// passes are inserted ahead of it.
				if (fit.Builder.IsContinuation())
					fit.Builder.Lines().First().SetContinues(false);

				fit.Builder.InsertLines(@params.DeferredLines());
			}

			// Newly deferred lines are appended after that insert, so they wait for a later pass.
			@params.DeferredLines().AddRange(holder.Lines);
		}

		// When no line was built, the incoming PreviousLine is used as the last line.
		return new LineBox(@params, isStart, completed, !fit.Builder.Lines().Any() ? @params.PreviousLine() : fit.Builder.Lines().Last(), lineSource, hasHeightBreak, hasHeightBreakNext, startsWide, fit.Builder);
	}

	/// <summary>
	/// Since | binds tighter than &amp;&amp;, a first line under overflow or intricated mode can be
	/// given an exact height instead of being rejected; for example, space 50, bottom inset 5, base
	/// height 10 and additional height 60 give an exact height of 35.
	/// </summary>
	private static bool RequireNewLine(LineItem line, Double availableSpace, Boolean allowOverflow, Boolean isIntricated, Double additionalHeight)
	{
		BoxNode owner = line.Owner();
		if (availableSpace - owner.Inset(EdgeSide.Bottom) < additionalHeight)
		{
			if (line.IsFirst() && allowOverflow | isIntricated)
			{
				Double availableParaMarkHeight = availableSpace - owner.Inset(EdgeSide.Bottom) - line.BaseHeight();
				if (availableParaMarkHeight > 0d)
				{
					line.SetFormat(line.Format().WithHeight(new LengthRequest(availableParaMarkHeight, SizeMode.Exact)));
					return true;
				}
			}

			owner.RemoveLast();
			return false;
		}

		return true;
	}

	private static Boolean RequireNewLine(LineItem line, Double availableSpace, Boolean allowOverflow, Boolean isIntricated)
	{
		return RequireNewLine(line, availableSpace, allowOverflow, isIntricated, line.Height());
	}

	/// <summary>
	/// The check is true when some anchored item, laid out at its own width, produces a first
	/// fragment whose first child starts to the right of maxAvailability.
	/// </summary>
	private static Boolean VerifyIntricatedCell(LineItem line, Double maxAvailability, LayoutContext layoutReference)
	{
		foreach (InlineItem wordsInParent in line.Items())
		{
			if (wordsInParent.Anchor()?.Content() != null)
			{
				LayoutFragment[] results = layoutReference.Layout(wordsInParent.Anchor().Content(), wordsInParent.Width());
				if (results.Length != 0)
				{
					var view = results[0] as ContainerFragment;
					if (view != null && view.Box().ChildCount() > 0)
					{
						if (view.Box().Child(0).Bounds.Left() > maxAvailability)
							return true;
					}
				}
			}
		}

		return false;
	}

	/// <summary>
	/// A negative index, or index 0 when force is set, reuses the anchor found in the current
	/// line's column: an empty anchor returns Empty, and otherwise the slot is reset to default
	/// mode and layout continues from the previous fragment.
	/// </summary>
	private static InlineLayoutResult LayoutItem(InlineItem words, InlineItem wordsNext, double availableHeight, LineItem line, Boolean force, Boolean allowOverflow, LayoutContext layoutReference)
	{
		LineItem paraMarkLine = wordsNext.Container().Lines()[wordsNext.Line().Index() + wordsNext.RowOffset()];
		SlotItem slot;
		InlineLayoutResult anchored;
		InlineItem origin;
		InlineLayoutResult result;
		int index;
		InlineAnchor source;
		// The available width is the item's width minus its horizontal margins, floored at 0.
		var availableSpace = new SizeConstraint(Math.Max(wordsNext.Width() - (wordsNext.Margin(EdgeSide.Left) + wordsNext.Margin(EdgeSide.Right)), 0d), availableHeight);

		index = paraMarkLine.Index() + words.RowOffset();
		if (index < 0 || index == 0 & force)
		{
			source = line.Items()[wordsNext.Cell().Column()].Origin().Anchor();
			if (source.IsEmpty())
				return InlineLayoutResult.Empty;

			anchored = (InlineLayoutResult)source;
			wordsNext.SetSlot(wordsNext.Slot().WithMode(SlotMode.Default));
			return new InlineLayoutResult(anchored.Content(), layoutReference.Layout(anchored.Content(), availableSpace, anchored.PreviousFragment(), new bool?(allowOverflow)));
		}

		origin = words.Origin();
		slot = wordsNext.Slot();
		if (slot.IsUnbounded())
			availableSpace = new SizeConstraint(double.MaxValue, double.MaxValue);

		// A nonzero rotation swaps the width and height limits.
		if (slot.Rotation() != 0)
			availableSpace = new SizeConstraint(availableSpace.Height(), availableSpace.Width());

		if (IsMeetingPoint(origin))
			allowOverflow = true;

		result = new InlineLayoutResult(origin.Anchor().Content(), layoutReference.Layout(origin.Anchor().Content(), availableSpace, null, new bool?(allowOverflow || slot.Rotation() != 0)));
		if (slot.IsUnbounded() && !result.IsEmpty())
		{
			// For unbounded slots, each fragment's available width is set to its own width in
			// place of MaxValue.
			foreach (LayoutFragment fragment in result.Fragments())
				fragment.Options().Constraints().AvailableWidth(fragment.Bounds().Width());
		}

		return result;
	}

	/// <summary>
	/// The check is true only for a row-spanning item whose covered lines all have exact heights
	/// and whose content starts with a style map whose first child is a visible text marker.
	/// </summary>
	private static Boolean IsMeetingPoint(InlineItem words)
	{
		if (words.RowOffset() == 0)
			return false;

		if (words.RowOffset() < 0)
			words = words.Origin();

		StyleMap style;
		TextMarker marker;

		for (int j = words.RowOffset(); j >= 0; j--)
		{
			if (words.Container().Lines()[words.Line().Index() + j].Format().Height().Mode() != SizeMode.Exact)
				return false;
		}

		if (words.Anchor().Content().ItemCount() == 0)
			return false;

		style = words.Anchor().Content()[0] as StyleMap;
		if (style == null)
			return false;

		if (style.Children().ItemCount() != 0)
		{
			marker = style.Children()[0] as TextMarker;
			if (marker != null && !marker.IsHidden())
				return true;
		}

		return false;
	}

	/// <summary>
	/// The offset is the number of rows up to the item's origin, capped at the target's index; for
	/// example, row offset -2 on target index 1 gives 1, so row 0 is used. Deferred items are only
	/// placed, while the others also get laid-out content sized by heightFor.
	/// </summary>
	private static void PlaceItems(LineItem source, LineItem target, LineItem previousLine, Boolean force, Boolean allowOverflow, LayoutContext layoutReference, Func<InlineItem, Boolean> isDeferred, Func<InlineItem, Double> heightFor)
	{
		InlineItem placed;
		int offset;
		BoxNode owner = target.Owner();
		foreach (InlineItem item in source.Items())
		{
			if (isDeferred(item))
			{
				if (item.Anchor().Content() == null && item.Offset() > 0 && item.RowOffset() == 0)
				{
					offset = Math.Min(target.Index(), item.RowOffset() > 0 ? 0 : -item.RowOffset());
					placed = owner[target.Index() - offset, item.Cell().Column()];
					owner.Place(placed, item.Origin().Offset(), offset);
				}
			}
			else
			{
				offset = Math.Min(target.Index(), item.RowOffset() > 0 ? 0 : -item.RowOffset());
				placed = owner[target.Index() - offset, item.Cell().Column()];
				owner.Place(placed, item.Origin().Offset(), offset);
				placed.Attach(LayoutItem(item, placed, heightFor(placed), previousLine, force, allowOverflow, layoutReference));
			}
		}
	}

	private static void PlaceRemaining(LineItem source, LineItem target, LineItem previousLine, Boolean force, LayoutContext layoutReference)
	{
		var capture = new EndCapture();
		capture.Line = target;
		// Overflow is off here, and items matching IsSpanStart are placed without laying out their
		// content.
		PlaceItems(source, capture.Line, previousLine, force, false, layoutReference, DelegateCache.Instance.IsSpanStart, capture.GetHeight);
	}

	private static double Layout(BlockContainer sourceContent, LayoutContext layoutReference)
	{
		var context = new MeasureContext(sourceContent);
		var style = new StyleMap();
		style.SetWidth(sourceContent.ContentWidth());
		context.Add(style);
		// The width comes from laying out at unbounded width.
		return new InlineLayoutResult(context, layoutReference.Layout(context, double.MaxValue)).Width();
	}

	/// <summary>
	/// For example, a min width of 100 with insets of 6 and 6 and an indent of 10 ends as 122; a
	/// negative indent adds nothing.
	/// </summary>
	private static void Layout(BlockContainer sourceContent, double widthFactor, LayoutContext layoutReference, out double minWidth, out double maxWidth)
	{
		var capture = new LayoutCapture();
		capture.Context = layoutReference;
		double[] widths;
		double insets;
		Converter<InlineItem, BoxMetrics> measure = sourceContent.Style().IsAutoFit()
			? new Converter<InlineItem, BoxMetrics>(capture.Measure)
			: new Converter<InlineItem, BoxMetrics>(GetDefaultMetrics);
		double availableWidth = GetAvailableWidth(sourceContent, widthFactor);

		widths = LineSpacingCalculator.Distribute(sourceContent, availableWidth, measure, out minWidth, out maxWidth);
		// Distribute must return at least one width per item.
		for (int i = 0; i < sourceContent.Items().Count; i++)
			sourceContent.Items()[i].Metrics().SetWidth(widths[i]);

		sourceContent.MeasuredWidthsCallback()?.Invoke(widths);

		insets = sourceContent.Inset(EdgeSide.Left) + sourceContent.Inset(EdgeSide.Right) + (sourceContent.Style().Indent() > 0d ? sourceContent.Style().Indent() : 0d);
		minWidth = minWidth + insets;
		maxWidth = maxWidth + insets;
	}

	/// <summary>
	/// Only the float side and its value shape these metrics; an unknown side throws.
	/// </summary>
	private static BoxMetrics GetDefaultMetrics(InlineItem item)
	{
		double margins = item.Margin(EdgeSide.Left) + item.Margin(EdgeSide.Right);
		switch (item.Slot().Float().Side())
		{
			case FloatSide.Right:
				return BoxMetrics.Create(margins, 0d, 0d, item.Slot().Float().Value());

			case FloatSide.Left:
				return BoxMetrics.Create(margins, 0d, item.Slot().Float().Value());

			case FloatSide.None:
				return new BoxMetrics(margins, 0d, 0d, double.NaN, true, true);

			default:
				throw new NotSupportedException(Messages.Get(-1523985019));
		}
	}

	/// <summary>
	/// For example, min 40, max 120, margins 10 and a left float of 80 give min 50 and max max(50,
	/// 80) = 80; a right float instead sets the preferred width.
	/// </summary>
	private static BoxMetrics MeasureItem(InlineItem item, LayoutContext layoutReference)
	{
		double margins = item.Margin(EdgeSide.Left) + item.Margin(EdgeSide.Right);
		double minWidth, maxWidth;
		FloatStyle style;
		FloatSide side;
		double preferred;

		if (item.Anchor().Content() == null)
		{
			FloatStyle floatStyle = item.Slot().Float();
			side = floatStyle.Side();
			switch (side)
			{
				case FloatSide.Left:
					return new BoxMetrics(margins, margins, floatStyle.Value(), double.NaN, false, true);

				case FloatSide.Right:
					return new BoxMetrics(margins, margins, margins, floatStyle.Value(), false, true);

				default:
					return new BoxMetrics(margins, margins, margins, double.NaN, true, false);
			}
		}

		if (item.Slot().Rotation() == 0)
		{
			bool fits;
			layoutReference.Measure(item.Anchor().Content(), double.MaxValue, out minWidth, out maxWidth, out fits);
		}
		else
		{
			// Rotated content has no measure call, so its min comes from unbounded layout and its
			// max from layout at the line's available width.
			minWidth = new InlineLayoutResult(item.Anchor().Content(), layoutReference.Layout(item.Anchor().Content(), double.MaxValue)).Width();
			maxWidth = new InlineLayoutResult(item.Anchor().Content(), layoutReference.Layout(item.Anchor().Content(), item.Line().AvailableWidth())).Width();
		}

		minWidth += margins;
		maxWidth += margins;

		double lower = minWidth;
		style = item.Slot().Float();
		double upper;
		if (style.Side() != FloatSide.Left)
		{
			upper = maxWidth;
		}
		else
		{
			style = item.Slot().Float();
			upper = style.Value();
		}

		maxWidth = Math.Max(lower, upper);

		style = item.Slot().Float();
		if (style.Side() != FloatSide.Right)
		{
			preferred = double.NaN;
		}
		else
		{
			style = item.Slot().Float();
			preferred = style.Value();
		}

		// Items that cannot shrink get a min width equal to their max.
		if (!item.Slot().AllowsShrink())
			minWidth = maxWidth;

		minWidth = ApplyMinimumWidth(item, minWidth);

		style = item.Slot().Float();
		return new BoxMetrics(margins, minWidth, maxWidth, preferred, style.Side() == FloatSide.None, true);
	}

	private static double ApplyMinimumWidth(InlineItem item, double width)
	{
		if (item.Anchor().Content().ItemCount() == 1)
		{
			var block = item.Anchor().Content()[0] as BlockContainer;
			if (block != null)
				return Math.Max(width, block.Style().Float().Value());
		}

		return width;
	}

	/// <summary>
	/// The float node is taken from the grandparent or, for a non-floating box inside a positioned
	/// box under an inline style, four levels further up. For example, width 300, lowest limit 250
	/// and insets 10 and 10 give 230.
	/// </summary>
	private static double GetAvailableWidth(BoxNode box, double width)
	{
		LayoutNode parent = box.Parent().Parent();
		var floatNode = parent as FloatNode;
		if (floatNode == null)
		{
			var positioned = parent as PositionedBox;
			if (positioned != null)
			{
				if (box.Style().Float().Side() == FloatSide.None && ((StyleMap)positioned.Parent().Parent()).Properties().IsInline())
					floatNode = positioned.Parent().Parent().Parent().Parent() as FloatNode;
			}
		}

		if (floatNode != null)
		{
			double? limit = GetLowestLimit(floatNode.Constraints());
			if (limit.HasValue && limit.Value < width)
				width = limit.Value;
		}

		if (IsFloating(parent))
			width += box.Margin(EdgeSide.Left) + box.Margin(EdgeSide.Right);
		else
			width -= box.Inset(EdgeSide.Left) + box.Inset(EdgeSide.Right);

		return width;
	}

	/// <summary>
	/// Null means there are no limits; an empty limit list yields MaxValue.
	/// </summary>
	private static double? GetLowestLimit(ConstraintSet constraints)
	{
		if (constraints.Limits() != null)
		{
			double lowest = double.MaxValue;
			foreach (LimitValue limit in constraints.Limits())
			{
				if (limit.Value() < lowest)
					lowest = limit.Value();
			}

			return lowest;
		}

		return null;
	}

	private static bool IsFloating(LayoutNode node)
	{
		// A node whose descriptor kind is 15 never counts as floating, even when it is a float or
		// anchored node.
		if (node.Descriptor().Kind() == 15)
			return false;

		return node is FloatNode || node is AnchoredNode;
	}

	/// <summary>
	/// Justify is placed like Center; for floating boxes the offsets move by the side margin plus
	/// the inset, and right-to-left text swaps which edge the indent applies to.
	/// </summary>
	private static double GetAlignedOffset(BoxNode box, double left, double availableWidth, bool floating)
	{
		switch (box.Style().Alignment())
		{
			case AlignmentMode.Center:
			case AlignmentMode.Justify:
				return left + (availableWidth - box.Width()) / 2d;

			case AlignmentMode.Left:
				if (box.Style().IsRightToLeft())
					return left - (floating ? box.Margin(EdgeSide.Right) + box.Inset(EdgeSide.Right) : 0d);

				return left + box.Style().Indent() + (floating ? -(box.Margin(EdgeSide.Left) + box.Inset(EdgeSide.Left)) : 0d);

			case AlignmentMode.Right:
				if (box.Style().IsRightToLeft())
					return left + availableWidth - box.Width() - box.Style().Indent() - (floating ? -(box.Margin(EdgeSide.Left) + box.Inset(EdgeSide.Left)) : 0d);

				return left + availableWidth - box.Width() + (floating ? box.Margin(EdgeSide.Right) + box.Inset(EdgeSide.Right) : 0d);

			default:
				throw new NotSupportedException(Messages.Get(-1523984928));
		}
	}

	[Serializable]
	private sealed partial class DelegateCache
	{
		/// <summary>
		/// The single Instance holds the shared predicates used by the layout loop.
		/// </summary>
		static DelegateCache()
		{
			Instance = new DelegateCache();
		}
	}

	private sealed partial class EndCapture
	{
	}

	private sealed partial class LayoutCapture
	{
	}

	private sealed partial class LoopState
	{
	}

	private sealed partial class FitState
	{
	}

	private sealed partial class ChildrenHolder
	{
	}
}
