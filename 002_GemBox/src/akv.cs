/*
 * Lays out a list of elements into areas handed out by a page layout context, either flowing them
 * area by area or filling side-by-side columns whose height is searched for. LayoutFrom alternates
 * StartNewArea and LayoutArea, which retries TryFillArea until it succeeds and passes each area's
 * items to the context; TryFillArea arranges elements one by one, collapsing spacing, handling
 * page and column breaks and splitting items that must continue. LayoutBlock and LayoutColumns
 * instead recurse through BalanceBlock or BalanceColumns over a height and a step, each pass using
 * LayoutIntoColumns and ending in CollectResult. The flags atAreaStart, floatOverride,
 * areaJustStarted and pageBreakToggled carry state between calls. Trial layouts are bracketed by
 * SaveState and RestoreState.
 */
#pragma warning disable

using System;
using System.Collections.Generic;
using System.Linq;


internal sealed partial class FlowLayouter {
	/// <summary>
	/// Passed to every element layout; SaveState and RestoreState snapshot the current page box
	/// reached through it.
	/// </summary>
	private readonly LayoutBudget budget;
	
	private readonly IPageLayoutContext context;
	
	/// <summary>
	/// The context itself when it is a ContentPaginator, otherwise null; every paginator step
	/// (column advance, page emptiness, page box bottom bound) is skipped when null.
	/// </summary>
	private readonly ContentPaginator paginator;
	
	/// <summary>
	/// Elements laid out in order; every index in this class refers to this list.
	/// </summary>
	private readonly ElementListAdapter elements;
	
	/// <summary>
	/// Set by StartNewArea and cleared by ArrangeItem once an item arranges without the flag it
	/// tests; without a paginator it also decides whether the area counts as empty.
	/// </summary>
	private bool atAreaStart;
	
	/// <summary>
	/// Written to the layout's antn at the start of an area; when null, ArrangeItem writes true
	/// instead. LayoutArea saves and restores it around its second fill attempt.
	/// </summary>
	internal bool? floatOverride;
	
	/// <summary>
	/// Set by StartNewArea and cleared only on ShouldBreakBefore's final path, so the first qiy
	/// element of a fresh area is not broken before.
	/// </summary>
	private bool areaJustStarted;
	
	/// <summary>
	/// Flips on each page break met by a ContentGroup at index 0 of a PageSection, so such a break
	/// pushes content onward on one attempt and is laid out on the next.
	/// </summary>
	private bool pageBreakToggled;
	
	/// <summary>
	/// When false, a stopAt match at the start index also ends the fill, and a pushed area with no
	/// items receives a placeholder page-break item.
	/// </summary>
	private readonly bool includeStartElement;
	
	internal FlowLayouter(
	IPageLayoutContext  layoutContext,
	LayoutBudget  layoutBudget,
	ElementListAdapter  elementList,
	bool includeStart = true
	)
	{
		
		budget = layoutBudget;
		
		context = layoutContext;
		
		paginator = context as ContentPaginator;
		
		elements = elementList;
		
		includeStartElement = includeStart;
	}
	
	/// <summary>
	/// Collapses the element's leading spacing (qjc) with the trailing spacing of the item before:
	/// two non-negative values give the larger, otherwise they add. Example: 6 and 10 give 10,
	/// while -4 and 10 give 6. The previous, index and list arguments are not read.
	/// </summary>
	private double CombineSpacing(
	
	LayoutSource  source,
	double previousSpacing,
	RenderedItem  previous,
	int  index,
	ElementListAdapter  list
	)
	{
		
		var spacing = source.qjc();
		
		if (previousSpacing >= 0 && spacing >= 0)
		{
			return Math.Max(previousSpacing, spacing);
		}
		
		return previousSpacing + spacing;
	}
	
	public BoundingBoxBase LayoutFrom(
	RenderedItem start
	)
	{
		
		// A start whose profile reports the tested flag is treated as fully placed, so layout
		// resumes after it with no continuation; otherwise the start itself is continued.
		RenderedItem current = start?.bfdh().__n0cbbd423e7eee9ec37ebc6e1() == true ? null : start;
		
		// Example: no start begins at 0; a finished start at element 3 resumes at 4; a continued
		// start resumes at its own element.
		var index = current == null ? start == null ? 0 : elements.IndexOf(start.bfdg()) + 1 : elements.IndexOf(current.bfdg());
		
		// Past the end, or an element not in the list (-1): the context still receives an empty
		// item list before null is returned.
		if (elements.Count == index || index == -1)
		{
			context.__nd7fd3dc502316953d5c8ac05(new List<RenderedItem>());
			
			return null;
		}
		
		BoundingBoxBase area = null;
		
		// Each pass takes a fresh area; LayoutArea advances index past what it placed and returns
		// the split item to continue in the next area, or null.
		while (index < elements.Count)
		{
			area = StartNewArea();
			
			if (area == null)
			{
				return null;
			}
			
			current = LayoutArea(current, ref area, ref index);
		}
		
		return area;
	}
	
	/// <summary>
	/// Fills a section's columns into successive areas: each area is balanced, its items and floats
	/// go to the context, and the loop repeats with the last item as continuation while
	/// BalanceBlock reports no fit. Returns the part of the last area beyond the used height.
	/// </summary>
	public BoundingBoxBase LayoutBlock(
	PageSection  section,
	bool balance
	)
	{
		
		double offset;
		bool   fits;
		BoundingBoxBase area;
		
		RenderedItem last = null;
		
		do
		{
			area = context.__n3da251c27c990df90f142a57();
			area.SetWidth(section.axuk().agge());
			
			// Balancing starts at the full area height with half of it as the first step.
			fits = BalanceBlock(
			      section.axuk().aghw(), section.__n537f9e80d955c66d0457912e(), area, last,
			      area.GetHeight(), area.GetHeight() / 2, balance, section.axuk().aggc(),
			      out offset, out var items, out var floats
			    );
			
			context.__nd7fd3dc502316953d5c8ac05(items);
			context.__n4176b563dfcf378179897114().GetSegments().AddRange(floats);
			
			// A null or empty result leaves last null, which also ends the loop.
			last = items?.LastOrDefault();
		}
		while (!fits && last != null);
		
		return new Rectangle2(area.GetLeft(), area.__n0e34baca6f5bb7676b357ab8() + offset,
		           area.__nc4b9d14dbab6598351e501c1(), area.GetHeight() - offset);
	}
	
	/// <summary>
	/// Balances all elements across the given columns in one area, starting from the given height
	/// with a step of half of it, and returns a rectangle at the area's position with the height
	/// actually used.
	/// </summary>
	public BoundingBoxBase LayoutColumns(
	BoundingBoxBase area,
	ColumnSlot[]  columns,
	double height,
	bool rightToLeft
	)
	{
		
		// halveStep false and skipShrink true: the first call only grows, never tries a smaller
		// height.
		BalanceColumns(columns, elements, area, null, height, height / 2, false, true, rightToLeft, out var usedHeight, out var items, out var floats);
		
		context.__nd7fd3dc502316953d5c8ac05(items);
		context.__n4176b563dfcf378179897114()?.GetSegments().AddRange(floats);
		
		return new Rectangle2(area.GetLeft(), area.__n0e34baca6f5bb7676b357ab8(), area.__nc4b9d14dbab6598351e501c1(), usedHeight);
	}
	
	/// <summary>
	/// Fills one area, retrying on a fresh copy until TryFillArea succeeds. If a retry happened and
	/// the closed float container held locked, visible floats, those floats are removed and the
	/// fill is redone once, stopping before the content node of the first one removed. Afterwards
	/// index points past the last consumed element.
	/// </summary>
	private RenderedItem LayoutArea(
	RenderedItem     previous,
	ref BoundingBoxBase area,
	ref int index
	)
	{
		
		BoundingBoxBase    attempt;
		List<RenderedItem> items;
		bool               retried = false;
		
		// Saved so the redo after removing floats starts from the same area-start state as the
		// first fill.
		var savedAtAreaStart = atAreaStart;
		var savedFloatOverride = floatOverride;
		int lastIndex;
		bool endsWithSplit;
		
		for (; ;)
		{
			// Each try works on a copy, so a failed fill leaves area untouched.
			attempt = new Rectangle2(
			      area.GetLeft(), area.__n0e34baca6f5bb7676b357ab8(), area.__nc4b9d14dbab6598351e501c1(),
			      area.GetHeight()
			    );
			
			if (TryFillArea(ref attempt, index, previous, null, out lastIndex, out endsWithSplit, out items))
			{
				break;
			}
			
			retried = true;
			
			if (paginator != null)
			{
				// The returned match is discarded; the call is made on the current page box before
				// the next try.
				StyleHelpers.TakeFirstMatch(paginator.GetPageBox(paginator.GetPageNumber()));
			}
		}
		
		FloatingObject firstMatch = null;
		
		if (retried)
		{
			var floats = context.__n4176b563dfcf378179897114();
			
			// Only locked, non-hidden floats are removed; the first one met decides where the redo
			// stops.
			if (floats?.IsClosed() == true && floats.GetSegments().RemoveAll(floating =>
			    {
				    if (floating.IsLocked() && !floating.IsHidden())
				    {
					    if (firstMatch == null)
					    {
						    firstMatch = floating;
					    }
					    
					    return true;
				    }
				    
				    return false;
			    }) > 0)
			{
				attempt = new Rectangle2(
				      area.GetLeft(), area.__n0e34baca6f5bb7676b357ab8(), area.__nc4b9d14dbab6598351e501c1(),
				      area.GetHeight()
				    );
				
				if (floats is FilterState state)
				{
					StyleHelpers.TakeFirstMatch(state);
				}
				
				atAreaStart = savedAtAreaStart;
				floatOverride = savedFloatOverride;
				
				// The return value is not checked; items, lastIndex and endsWithSplit are taken
				// from this redo.
				TryFillArea(ref attempt, index, previous, FindContentNode(firstMatch.jit()), out lastIndex, out endsWithSplit, out items);
			}
		}
		
		// lastIndex is the last element placed, or the one before an element to be retried, so the
		// next area starts just after it.
		index = lastIndex + 1;
		
		context.__nd7fd3dc502316953d5c8ac05(items);
		
		area = attempt;
		
		ResetPaginatorColumn();
		
		// A split final item becomes the previous item of the next area so its remainder continues
		// there.
		return endsWithSplit ? items[items.Count - 1] : null;
	}
	
	/// <summary>
	/// Follows sbc().anxz() repeatedly until it reaches a ContentNode2; returns null when the chain
	/// ends in something that is neither a ContentNode2 nor a LayoutElement.
	/// </summary>
	private static ContentNode2 FindContentNode(
	LayoutElement element
	)
	{
		
		var group = element.sbc().anxz();
		
		if (group is ContentNode2 node)
		{
			return node;
		}
		
		if (group is LayoutElement nested)
		{
			return FindContentNode(nested);
		}
		
		return null;
	}
	
	/// <summary>
	/// Lays elements from startIndex into area, consuming its height as items are placed, and
	/// returns false only when an item reports the flag checked after the oversize test and no
	/// stopAt was given. On return, index is the last element consumed, items holds what was placed
	/// and endsWithSplit tells whether the last item continues in the next area.
	/// </summary>
	private bool TryFillArea(
	
	ref BoundingBoxBase  area,
	int      startIndex,
	RenderedItem      previous,
	ContentNode2      stopAt,
	out int  index,
	out bool endsWithSplit,
	out List<RenderedItem> items
	)
	{
		
		ResetPaginatorColumn();
		
		endsWithSplit = false;
		
		// Without a paginator the area counts as empty only at its start and when floatOverride is
		// not false; leading spacing in an empty area is applied only to element 0.
		var isAreaEmpty = paginator == null ? atAreaStart && floatOverride.GetValueOrDefault(true) : paginator.IsPageEmpty();
		var applySpacing = !isAreaEmpty;
		
		items = new();
		
		double previousSpacing = 0, maxTop = 0;
		
		for (index = startIndex; index < elements.Count; index++)
		{
			var continuation  = previous?.bfdh();
			var node  = elements[index];
			
			// Reaching stopAt ends the fill just before it, unless it is the start element and
			// includeStartElement is set.
			if (ReferenceEquals(node, stopAt))
			{
				if (index != startIndex || !includeStartElement)
				{
					index = index - 1;
					return true;
				}
			}
			
			var layout  = dyn.anub(node, budget, context.__ne5a8a1fed40c45492447f28e(), context.__n4176b563dfcf378179897114());
			
			if (continuation == null)
			{
				if (applySpacing || index == 0)
				{
					// A continued item gets no leading spacing here.
					area.InsetBottom(CombineSpacing(layout.__nc989f6925c7cd27f0eab9b65(), previousSpacing, previous, index, elements));
				}
			}
			
			FilterState pageState = null;
			double bottomBefore = 0;
			
			// Records the page box bottom bound so growth caused by arranging this item can be
			// taken off the area afterwards.
			if (paginator != null && layout is not IPdfVisitor)
			{
				pageState = paginator.GetPageBox(paginator.GetPageNumber());
				bottomBefore = pageState.GetBottomBound();
			}
			
			ArrangeItem(ref layout, area, continuation);
			
			// When nothing is placed yet and these conditions hold, the element is laid out again
			// with unbounded height; if that exceeds the page limit (the smaller of two page box
			// heights, plus 0.001 tolerance), it is placed as a split item rather than pushed to
			// another area.
			if (!layout.antx().bfdh().__n0cbbd423e7eee9ec37ebc6e1() && layout.antx().bfdh().__n883eb2661b03d9a70578e1b4() &&
			    !layout.antx().bfdh().__nfbc6e660693d66bf991e5044() && items.Count == 0 && !context.__na61a7de8532d6e404fb693c9() && context.__nbe618e0d960ba3072e6e0e48() == null)
			{
				var pages     = budget?.vhx();
				var pageLimit = pages?.GetPageNumber() >= 1 ? Math.Min(pages.GetPageBox(pages.GetPageNumber()).__n8c526edff365a6ed35d99fa7().GetHeight(), pages.GetPageBox(pages.GetPageNumber()).GetInitialState().GetHeight()) : double.NaN;
				
				if (!double.IsNaN(pageLimit))
				{
					var unbounded = dyn.anub(node, budget, context.__ne5a8a1fed40c45492447f28e(), context.__n4176b563dfcf378179897114());
					unbounded.antz(new Rectangle2(area.GetLeft(), area.__n0e34baca6f5bb7676b357ab8(), area.__nc4b9d14dbab6598351e501c1(), double.MaxValue), continuation);
					
					if (RenderedItem.bfdj(new[] { unbounded.antx() }, true) > pageLimit + 0.001)
					{
						layout = unbounded;
						endsWithSplit = true;
						
						items.Add(layout.antx());
						index = index - 1;
						return true;
					}
				}
			}
			
			// Without stopAt, returning false makes LayoutArea retry; with stopAt, the element is
			// placed as a split only when it is the first one tried, and the fill ends.
			if (layout.antx().bfdh().__nfbc6e660693d66bf991e5044())
			{
				if (stopAt == null)
				{
					return false;
				}
				
				if (index == startIndex)
				{
					endsWithSplit = true;
					items.Add(layout.antx());
				}
				
				index = index - 1;
				return true;
			}
			
			var breakKind = context.__n150226d2666f3408fbb3b807(layout.antx().bfde());
			
			// A page break on a flagged ContentGroup places the group and then ends the area,
			// instead of pushing it onward.
			var breakAfter = breakKind == RenderCommands.Page && node is ContentGroup group && group.GetFlag();
			
			var breakBefore = ShouldBreakBefore(index, layout, area, breakKind, previous);
			
			// An item moves to the next area only if this one already holds something; an empty
			// area keeps it.
			var pushToNext = !isAreaEmpty && !breakAfter && (breakKind == RenderCommands.Page || breakBefore);
			
			if (breakKind == RenderCommands.Page && node is ContentGroup && index == 0 && elements.GetContentHost() is PageSection)
			{
				if (!pageBreakToggled)
				{
					pageBreakToggled = true;
					pushToNext    = true;
				}
				else
				{
					pageBreakToggled = false;
				}
			}
			
			// A ddz profile with an ajji value marks an item whose remainder continues elsewhere.
			var hasContinuation = layout.antx().bfdh() is ddz anchored && anchored.ajji() != null;
			
			if (hasContinuation || pushToNext || !layout.antx().bfdh().__nacbabba2f789aa04213b352e() || breakKind == RenderCommands.Column)
			{
				var rendered = layout.antx();
				
				// With a paginator that can advance a column, the area is replaced by the next
				// column's and the loop continues; index steps back for incomplete items so the
				// same element is laid out again there.
				if (paginator != null && (hasContinuation || !layout.antx().bfdh().__nacbabba2f789aa04213b352e() || breakKind == RenderCommands.Column) && paginator.TryAdvanceColumn())
				{
					if (maxTop < area.__n0e34baca6f5bb7676b357ab8())
					{
						maxTop = area.__n0e34baca6f5bb7676b357ab8();
					}
					
					previousSpacing = 0;
					
					area = StartNewArea();
					
					if (!layout.antx().bfdh().__nacbabba2f789aa04213b352e())
					{
						index = index - 1;
						
						// Some incomplete items are kept in this column and become the previous
						// item for the next one.
						if (!layout.antx().bfdh().__n883eb2661b03d9a70578e1b4() && (!layout.antx().bfde().qja() || layout.antx().bfdh().__n1bd3f979c674b5118c67b442()))
						{
							items.Add(rendered);
							previous = rendered;
						}
					}
					
					continue;
				}
				else if (pushToNext)
				{
					endsWithSplit = false;
				}
				else
				{
					if (rendered.bfdh().__n883eb2661b03d9a70578e1b4())
					{
						// An item with the tested flag is kept only when its continuation or its
						// ddz split part shows more follows.
						endsWithSplit = hasContinuation || rendered.bfdh() is ddz split && split.ajjs() is { } splitPart && !splitPart.bfdh().__nacbabba2f789aa04213b352e();
						
						if (endsWithSplit)
						{
							items.Add(rendered);
						}
					}
					else
					{
						items.Add(rendered);
						endsWithSplit = hasContinuation || !rendered.bfdh().__nacbabba2f789aa04213b352e();
					}
				}
				
				// Stepping index back makes the caller resume at this element.
				if (pushToNext || hasContinuation || !layout.antx().bfdh().__nacbabba2f789aa04213b352e())
				{
					index = index - 1;
				}
				
				if (pushToNext)
				{
					// A pushed element's floats and cached page entries are dropped, since it will
					// be laid out again in the next area.
					RemoveFloatsFor(node);
					paginator?.GetPageBox(paginator.GetPageNumber())?.RemoveCachedEntries(node);
					
					// A zero-size page-break placeholder stands in for the pushed content so the
					// area does not hand over an empty list.
					if (items.Count == 0 && !includeStartElement)
					{
						var placeholder = new DocumentPageSource(new ContentGroup(true, null));
						placeholder.bfde().qjr(RenderCommands.Page);
						placeholder.bfde().qjn(new Rectangle2(area.__n0e34baca6f5bb7676b357ab8(), area.__n0e34baca6f5bb7676b357ab8(), 0, 0));
						items.Add(placeholder);
					}
				}
				
				return true;
			}
			
			items.Add(layout.antx());
			
			isAreaEmpty = false;
			previous = null;
			previousSpacing = layout.antx().bfde().qje();
			
			// Consumes the item's height plus any gap between its box and the area's current edge,
			// never a negative gap. Example: height 40 with a gap of 12 consumes 52; an item
			// starting before the edge consumes just 40.
			var bounds = layout.antx().bfde().qjm();
			area.InsetBottom(bounds.GetHeight() + Math.Max(0, bounds.__n0e34baca6f5bb7676b357ab8() - area.__n0e34baca6f5bb7676b357ab8()));
			
			// Zero-height items do not turn spacing on for the next element.
			if (bounds.GetHeight() > 0)
			{
				applySpacing = true;
			}
			
			if (pageState != null)
			{
				// Growth of the page box bottom bound during this arrange is taken off the area's
				// height, clamped at zero.
				double grown = pageState.GetBottomBound() - bottomBefore;
				if (grown > 0)
				{
					area.SetHeight(Math.Max(0, area.GetHeight() - grown));
				}
			}
			
			if (breakAfter)
			{
				return true;
			}
		}
		
		// maxTop holds the largest edge position seen before each column advance; the final area
		// is inset up to it.
		if (maxTop > area.__n0e34baca6f5bb7676b357ab8())
		{
			area.InsetBottom(maxTop - area.__n0e34baca6f5bb7676b357ab8());
		}
		
		return true;
	}
	
	/// <summary>
	/// Only from a closed float container, removes the entries that FloatRemover.ahxg matches for
	/// node.
	/// </summary>
	private void RemoveFloatsFor(
	ContentNode2 node
	)
	{
		
		var remover = new FloatRemover();
		remover.targetBox = node;
		
		if (context.__n4176b563dfcf378179897114()?.IsClosed() == true)
		{
			context.__n4176b563dfcf378179897114().GetSegments().RemoveAll(remover.ahxg);
		}
	}
	
	private void ResetPaginatorColumn()
	{
		paginator?.ResetColumn();
	}
	
	/// <summary>
	/// Returns true when the element's profile or source asks for a new area. For qiy sources, the
	/// first one in a fresh area is exempt, a page break forces the break, and otherwise
	/// KeepWithNextOverflows tries the following elements in the space left after this one.
	/// </summary>
	private bool ShouldBreakBefore(
	int   index,
	
	dyn   layout,
	BoundingBoxBase   area,
	RenderCommands   breakKind,
	RenderedItem   previous
	)
	{
		
		var profile = layout.antx().bfdh();
		var source = layout.antx().bfde();
		
		if (profile.__n44ef6f8acd0cb497d6952a2f() && !profile.__n27c35357a71f62f34c61e1d7())
		{
			return true;
		}
		
		if (source.qja() && !profile.__n1bd3f979c674b5118c67b442())
		{
			return true;
		}
		
		if (source.qiy())
		{
			BoundingBoxBase remaining = null;
			
			remaining = area.WithInsetBottom(source.qjm().GetHeight());
			
			if (areaJustStarted && source.qiy())
			{
				return false;
			}
			
			if (breakKind == RenderCommands.Page)
			{
				return true;
			}
			
			return KeepWithNextOverflows(index, remaining, source.qje(), previous, null);
		}
		
		// Only this path clears areaJustStarted; every earlier return keeps it set.
		areaJustStarted = false;
		
		return false;
	}
	
	/// <summary>
	/// Trial-lays the elements after index into a copy of the given area, taking collapsed spacing
	/// and each height off it, and returns true as soon as space runs out or a following element
	/// would break. Returns false when the chain ends within the space, or at once when the context
	/// check is off.
	/// </summary>
	private bool KeepWithNextOverflows(
	int index,
	
	BoundingBoxBase  area,
	double previousSpacing,
	
	RenderedItem  previous,
	RenderedItem  pending
	)
	{
		
		if (!context.__na61a7de8532d6e404fb693c9())
		{
			return false;
		}
		
		BoundingBoxBase remaining = new Rectangle2(area.GetLeft(), area.__n0e34baca6f5bb7676b357ab8(), area.__nc4b9d14dbab6598351e501c1(), area.GetHeight());
		
		var spacing = previousSpacing;
		
		for (var next = index + 1; next < elements.Count; next++)
		{
			RenderedItem rendered;
			LayoutSource source;
			
			var layout     = dyn.anub(elements[next], budget, context.__ne5a8a1fed40c45492447f28e(), context.__n4176b563dfcf378179897114());
			
			layout.ants(true);
			spacing = CombineSpacing(layout.__nc989f6925c7cd27f0eab9b65(), spacing, previous, next, elements);
			
			remaining.InsetBottom(spacing);
			
			if (remaining.GetHeight() <= 0)
			{
				return true;
			}
			
			// Trial arrangement changes page state; saving before and restoring after leaves the
			// real layout as it was.
			SaveState(out var bottom, out var spans, out var firstMatch, out var owner);
			
			ArrangeItem(ref layout, remaining, previous?.bfdh());
			
			RestoreState(bottom, spans, firstMatch, owner);
			
			rendered = layout.antx();
			
			var profile = rendered.bfdh();
			
			source = rendered.bfde();
			
			if (!profile.__n27c35357a71f62f34c61e1d7())
			{
				return true;
			}
			
			if (source.qja() && !profile.__n1bd3f979c674b5118c67b442())
			{
				return true;
			}
			
			if (!source.qiy())
			{
				return false;
			}
			
			remaining.InsetBottom(source.qjm().GetHeight());
			
			if (remaining.GetHeight() <= 0)
			{
				return true;
			}
			
			spacing = source.qje();
			
			if (!profile.__n1bd3f979c674b5118c67b442())
			{
				return false;
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// Snapshots the current page box's bottom bound, a copy of its span cache, the match
	/// TakeFirstMatch returns, and budget.bqmm, which is then cleared for the trial. Pair each call
	/// with RestoreState using these values.
	/// </summary>
	private void SaveState(
	
	out double  bottom,
	
	out KeyValuePair<gfu, RenderedItem[]>[] spans,
	out KeyValuePair<gfu, LayoutItem>     firstMatch,
	
	out object owner
	)
	{
		
		var state = budget.vhx().GetPageBox(budget.vhx().GetPageNumber());
		bottom = state!.GetBottomBound();
		
		spans = state.GetSpanCache().ToArray();
		
		firstMatch = StyleHelpers.TakeFirstMatch(state);
		
		owner = budget.bqmm;
		
		budget.bqmm = null;
	}
	
	/// <summary>
	/// Undoes a trial: discards the page box's current first match, restores the bottom bound,
	/// rebuilds the span cache from the copy, prepends the saved match back onto its key's list,
	/// and restores budget.bqmm.
	/// </summary>
	private void RestoreState(
	
	double  bottom,
	
	KeyValuePair<gfu, RenderedItem[]>[] spans,
	KeyValuePair<gfu, LayoutItem>     firstMatch,
	
	object owner
	)
	{
		
		var state = budget.vhx().GetPageBox(budget.vhx().GetPageNumber());
		
		StyleHelpers.TakeFirstMatch(state);
		
		state.SetBottomBound(bottom);
		
		var cache = state.GetSpanCache();
		
		cache.Clear();
		
		foreach (var entry in spans)
		{
			cache.Add(entry.Key, entry.Value);
		}
		
		// A null key means SaveState found no match, so nothing is put back.
		if (firstMatch.Key != null)
		{
			firstMatch.Key.__n537f9e80d955c66d0457912e().Prepend(firstMatch.Value);
		}
		
		budget.bqmm = owner;
	}
	
	private BoundingBoxBase StartNewArea()
	{
		// A paginator reporting a continuation start makes the new area not count as an area
		// start.
		atAreaStart = paginator == null || !paginator.IsContinuationStart();
		
		areaJustStarted = true;
		
		return context.__n3da251c27c990df90f142a57();
	}
	
	/// <summary>
	/// At an area start, sets antn to floatOverride or true before arranging, and keeps atAreaStart
	/// set while the result reports the tested flag, so the next element is also treated as at the
	/// start.
	/// </summary>
	private void ArrangeItem(
	
	ref dyn  layout,
	BoundingBoxBase      area,
	ColorProfileBase       continuation
	)
	{
		
		if (!atAreaStart)
		{
			layout.antz(area, continuation);
			
			return;
		}
		
		var hasOverride = floatOverride.HasValue;
		
		if (hasOverride)
		{
			layout.antn = floatOverride.Value;
		}
		else
		{
			layout.antn = true;
		}
		
		layout.antz(area, continuation);
		layout.antx().bfdh();
		
		if (!layout.antx().bfdh().__nfbc6e660693d66bf991e5044())
		{
			if (!hasOverride)
			{
				floatOverride = null;
			}
			
			atAreaStart = false;
		}
	}
	
	/// <summary>
	/// Fills columns in turn, each a box of the slot's width and the given height, sharing one
	/// LayoutEngine and one float processor. Stops when canContinue refuses, columns run out or a
	/// placed item is a page break; outputs the last item, the index after it, the last column's
	/// remaining box, all items and the floats.
	/// </summary>
	private void LayoutIntoColumns(
	
	ColumnSlot[]          columns,
	ElementListAdapter            source,
	BoundingBoxBase            area,
	RenderedItem            previous,
	double         height,
	bool           rightToLeft,
	Func<int,RenderedItem,BoundingBoxBase, bool> canContinue,
	
	out RenderedItem        last,
	out int        nextIndex,
	out BoundingBoxBase        remaining,
	out IList<RenderedItem> items,
	
	out IGeometryProcessor        floats,
	
	bool? firstIsEmpty = null
	)
	{
		
		var collected = new List<RenderedItem>();
		items = collected;
		
		last = previous;
		remaining = null;
		
		LayoutEngine engine = new(context.__ne5a8a1fed40c45492447f28e(), budget, null, true);
		
		nextIndex = 0;
		var left = area.GetLeft();
		
		floats = new giz(context.__n4176b563dfcf378179897114());
		
		// The fill brush spans the whole column set; the line brush is reset to each column's box.
		floats.SetFillBrush(new PreciseRect(0, 0, area.__nc4b9d14dbab6598351e501c1(), height));
		
		for (var column = 0; column < columns.Length && canContinue(nextIndex, last, remaining); column++)
		{
			var slot = columns[column];
			var box  = new Rectangle2(left, area.__n0e34baca6f5bb7676b357ab8(), slot.ahvw(), height);
			
			floats.SetLineBrush(new PreciseRect(box.GetLeft(), box.__n0e34baca6f5bb7676b357ab8(), box.__nc4b9d14dbab6598351e501c1(), box.GetHeight()));
			
			var isEmpty = paginator?.IsPageEmpty() ?? true;
			
			// Only the first column may use firstIsEmpty in place of the paginator's page
			// emptiness; later columns are passed false.
			var placed = engine.amac(source, box, last, column == 0 ? firstIsEmpty ?? isEmpty : false, isEmpty, floats, out remaining);
			
			if (placed.Length > 0)
			{
				last = placed.Last();
				collected.AddRange(placed);
				
				if (column != columns.Length - 1)
				{
					if (rightToLeft)
					{
						// Example with widths 200 and gap 20: left-to-right lefts are 0, 220, 440;
						// right-to-left subtracts the next column's width plus this gap.
						left -= columns[column + 1].ahvw() + slot.ahvx();
					}
					else
					{
						left += slot.ahvw() + slot.ahvx();
					}
				}
				
				nextIndex = elements.IndexOf(last.bfdg()) + 1;
				if (last.bfde().qjq() == RenderCommands.Page)
				{
					break;
				}
			}
		}
	}
	
	/// <summary>
	/// Recursive search for a column height. Depending on the last item's flags it shrinks the
	/// height, grows it by step with step halved (returning false once step is below 2.5 or the
	/// area cannot take the larger height), or accepts the result; with balance on and step at
	/// least 5 it also tries a smaller height and keeps it if that succeeds. Example: height 400,
	/// step 200 next tries 200 with step 100.
	/// </summary>
	private bool BalanceBlock(
	
	ColumnSlot[]      columns,
	ElementListAdapter        source,
	BoundingBoxBase        area,
	RenderedItem        previous,
	double     height,
	double     step,
	bool       balance,
	bool       rightToLeft,
	
	out double usedHeight,
	out RenderedItem[]  items,
	out IList<FloatingObject> floats,
	
	bool? firstIsEmpty = null
	)
	{
		
		// Columns continue while the last item lacks the tested flag or no remaining box exists
		// yet.
		LayoutIntoColumns(
		  columns, source, area, previous, height, rightToLeft, (count, item, rest) => item?.bfdh().__nacbabba2f789aa04213b352e() != true || rest == null, out var last, out var nextIndex,
		  out var remaining, out var placed, out var geometry, firstIsEmpty
		);
		
		if (last?.bfdh().__nacbabba2f789aa04213b352e() == true && last?.bfdh().__n0cbbd423e7eee9ec37ebc6e1() != true)
		{
			if (balance)
			{
				return BalanceBlock(columns, source, area, previous, height - step, step / 2, balance, rightToLeft, out usedHeight, out items, out floats, false);
			}
			
			// Without balancing, the height drops by a fixed 5 per call.
			return BalanceBlock(columns, source, area, previous, height - 5, step - 5, balance, rightToLeft, out usedHeight, out items, out floats, false);
		}
		
		if (last?.bfdh().__n0cbbd423e7eee9ec37ebc6e1() != true || remaining == null || remaining.GetHeight() == 0)
		{
			if (step < 2.5 || area.GetHeight() < height + step)
			{
				CollectResult(placed, geometry, out usedHeight, out items, out floats);
				
				return false;
			}
			
			return BalanceBlock(columns, source, area, previous, height + step, step / 2, balance, rightToLeft, out usedHeight, out items, out floats, null);
		}
		
		// Balance off, a step below 5, or a placeholder page source as last item ends the search
		// with this result.
		if (!balance || step < 5 || placed.LastOrDefault() is DocumentPageSource)
		{
			CollectResult(placed, geometry, out usedHeight, out items, out floats);
			
			return true;
		}
		
		if (BalanceBlock(columns, source, area, previous, height - step, step / 2, balance, rightToLeft, out usedHeight, out items, out floats, null))
		{
			return true;
		}
		
		CollectResult(placed, geometry, out usedHeight, out items, out floats);
		
		return true;
	}
	
	/// <summary>
	/// Searches for a height at which all of source fits in the columns. While content is left over
	/// it grows by step (halved once halveStep is set), failing when step is below 5 or the area
	/// cannot take the larger height; once all fits, it tries smaller heights and keeps the last
	/// success. Example with area 600, height 300, step 150: short, 450 fits, 300 with halving on
	/// is short, 375 fits, 337.5 next, until step drops below 5.
	/// </summary>
	private bool BalanceColumns(
	
	ColumnSlot[]      columns,
	ElementListAdapter        source,
	BoundingBoxBase        area,
	RenderedItem        previous,
	double     height,
	double     step,
	bool       halveStep,
	bool       skipShrink,
	bool       rightToLeft,
	
	out double usedHeight,
	out RenderedItem[]  items,
	out IList<FloatingObject> floats
	)
	{
		
		LayoutIntoColumns(
		  columns, source, area, previous, height, rightToLeft, (count, item, rest) => count != source.Count || item?.bfdh().__n0cbbd423e7eee9ec37ebc6e1() == false, out var last, out var nextIndex,
		  out var remaining, out var placed, out var geometry
		);
		
		if (nextIndex != source.Count)
		{
			if (step < 5 || area.GetHeight() < height + step)
			{
				CollectResult(placed, geometry, out usedHeight, out items, out floats);
				
				return false;
			}
			
			var grow = halveStep ? step / 2 : step;
			
			return BalanceColumns(columns, source, area, previous, height + grow, grow, halveStep, false, rightToLeft, out usedHeight, out items, out floats);
		}
		
		if (step < 5)
		{
			CollectResult(placed, geometry, out usedHeight, out items, out floats);
			
			return true;
		}
		
		var shrink = halveStep ? step / 2 : step;
		
		// skipShrink applies only to the first call; every recursive call passes false.
		if (!skipShrink && BalanceColumns(columns, source, area, previous, height - shrink, shrink, true, false, rightToLeft, out usedHeight, out items, out floats))
		{
			return true;
		}
		
		CollectResult(placed, geometry, out usedHeight, out items, out floats);
		
		return true;
	}
	
	/// <summary>
	/// Turns items into an array; usedHeight is the height of the union of every item's box
	/// extended by qjc on one side and qje on the other, a missing box counting as an empty
	/// rectangle at the origin; floats come from the shared processor.
	/// </summary>
	private static void CollectResult(
	
	IList<RenderedItem>     placed,
	
	IGeometryProcessor  geometry,
	
	out double     usedHeight,
	
	out RenderedItem[]      items,
	out IList<FloatingObject>  floats
	)
	{
		
		items = placed.ToArray();
		
		var bounds = PreciseRect.UnionOf(items.Select(item =>
		{
			var source = item.bfde();
			var box = source.qjm() ?? new Rectangle2(0, 0, 0, 0);
			
			return new PreciseRect(box.GetLeft(), box.__n0e34baca6f5bb7676b357ab8() - source.qjc(), box.__nc4b9d14dbab6598351e501c1(), box.GetHeight() + source.qjc() + source.qje());
		}));
		
		usedHeight = bounds.GetHeight();
		
		floats = geometry.GetSegments();
	}
	
	private sealed partial class FloatRemover {
		public ContentNode2 targetBox;
	}
}



/// <summary>
/// Extension methods that rebuild a struct value with adjusted bounds when the provider's check
/// reports a change; with this ref, the caller's variable itself is reassigned.
/// </summary>
internal static class BoundsExtensions {
    public static void ApplyBounds<TBoundsProvider>(this ref Brush4 self, ref TBoundsProvider provider, CoordinateMode2 renderingContext)
	where TBoundsProvider : BoundsProvider
	{
		var bounds = self.jeq();

		// The call may update bounds through ref; only when it returns true is self rebuilt with
		// jfa.
		if (bounds.__nf2eba5aaab53dd3e8210303a(ref provider, renderingContext, ref bounds)) {
			self = self.jfa(bounds);
		}
	}
	
	public static void ApplyBounds<TRenderBoundsProvider>(this ref Stroke self, ref TRenderBoundsProvider provider, CoordinateMode2 renderingContext)
	where TRenderBoundsProvider : BoundsProvider
	{
		var bounds = self.GetPaint().jeq();

		// As for Brush4, but the bounds come from the stroke's paint and are applied with
		// WithTransform.
		if (bounds.__nf2eba5aaab53dd3e8210303a(ref provider, renderingContext, ref bounds)) {
			self = self.WithTransform(bounds);
		}
	}
}
