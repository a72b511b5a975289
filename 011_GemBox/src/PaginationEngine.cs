/*
 * Lays a list of layout items out into areas supplied by the store and passes each page's boxes to
 * the store through SetFonts. It also fits or balances items across column sets by re-running a
 * column fill at adjusted heights. LayoutItems drives a page loop: StartNewPage fetches an area
 * and resets the page-start flags, LayoutPage runs LayoutRange on it, and the index it leaves says
 * where the next page resumes. LayoutRange places items one by one and stops when an item must
 * move on, is only partly placed, or is a page break, with ShouldBreakForStretch and
 * FollowingExceedSpace judging whether an item and what follows would overrun. The atPageStart,
 * continueOverflow, freshPage and pageBreakToggled fields carry state between these calls, so
 * their order matters.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal sealed class PaginationEngine(IParagraphStore? store, ContentSource source, ItemList3? items, bool allowFirstTarget = true) {
    private readonly ContentSource source = source;
    private readonly IParagraphStore store = store!;
    /// <summary>
    /// Non-null only when the store is also a FormulaContext; every chart-host and
    /// area-continuation path checks it first.
    /// </summary>
    private readonly FormulaContext? formulaContext = store as FormulaContext;
    private readonly ItemList3 items = items!;
    /// <summary>
    /// atPageStart stays true from StartNewPage until ApplyLayout produces a box that isn't hidden.
    /// pageBreakToggled flips on each leading page break of a ContainerBlock list.
    /// </summary>
    private bool atPageStart, pageBreakToggled;
    /// <summary>
    /// When null, ApplyLayout uses true for qki on the first box of a page.
    /// </summary>
    internal bool? continueOverflow;
    /// <summary>
    /// Set by StartNewPage and cleared by ShouldBreakForStretch. While it is set, the first visible
    /// item on the page is not pushed onward.
    /// </summary>
    private bool freshPage;
    /// <summary>
    /// When false, a target item is never laid out even as the first on the page, and a page
    /// emptied by a forced move receives a synthetic page-break box.
    /// </summary>
    private readonly bool allowFirstTarget = allowFirstTarget;

    /// <summary>
    /// Returns how far to advance before an item, given previousSpacing carried over from the item
    /// before. When both values are non-negative, two cases reduce the item's own spacing by the
    /// preceding ElementItem's acby(), clamped at 0, write it back through SetOpacity and return it
    /// without adding previousSpacing. The first case is the first item of a ContainerBlock that
    /// has an earlier sibling; the second is a later TableGrid item at the top of a page. Spacing
    /// 12 against acby 8 gives 4, against 15 gives 0.
    /// </summary>
    private double GetSpacingBefore(AnimationState metrics, double previousSpacing, BoxElement? previous, int index, ItemList3 list) {
        double spacing = metrics.GetOpacity();

        if (previousSpacing >= 0 && spacing >= 0) {
            if (index == 0 && list.aqtn() is ContainerBlock container) {
                var blocks = container.argj();
                int i = blocks.IndexOf(container);

                if (i > 0) {
                    if (blocks[i - 1].__n64cf5277ffad446bb40b5469().cfnh is ElementItem para) {
                        double collapsed = Math.Max(spacing - para.acby(), 0);
                        metrics.SetOpacity(collapsed);
                        return collapsed;
                    }
                }
            }

            // Only while nothing has been placed on the current page and no continuation is being
            // resumed.
            if (this.atPageStart && this.continueOverflow.GetValueOrDefault(true) && previous is null && index > 0 && list.aqtn() is TableGrid) {
                if (list[index - 1] is ElementItem para) {
                    double collapsed = Math.Max(spacing - para.acby(), 0);
                    metrics.SetOpacity(collapsed);
                    return collapsed;
                }
            }

            return previousSpacing + spacing;
        } else {
            return previousSpacing + spacing;
        }
    }

    /// <summary>
    /// A last box that still NeedsDrawing is resumed at its own item with it as the continuation. A
    /// finished one means starting after its item, and no last box means starting at 0.
    /// </summary>
    public Anchor? LayoutItems(BoxElement? last) {
        BoxElement? previous = last is null || last.GetRenderInfo().NeedsDrawing() ? null : last;
        int index = previous is null
                        ? last is null ? 0 : this.items.IndexOf(last.GetLayoutInfo()) + 1
                        : this.items.IndexOf(previous.GetLayoutInfo());

        // Nothing is left to place, or the continuation's item isn't in the list: the store gets
        // an empty box list and null is returned.
        if (this.items.Count == index || index == -1) {
            this.store.SetFonts(new List<BoxElement>());
            return null;
        }

        Anchor? area = null;

        // Each pass opens a page; LayoutPage moves index past what it placed and returns the box
        // to continue from, or null.
        while (index < this.items.Count) {
            area = this.StartNewPage();

            if (area is null)
                return null;

            previous = this.LayoutPage(previous, ref area, ref index);
        }

        // The area returned is what remained of the final page after its boxes were placed.
        return area;
    }

    /// <summary>
    /// Each pass fits the block's list into its columns on a fresh header range. While FitColumns
    /// reports no fit and boxes came out, the last box becomes the continuation for the next pass.
    /// halveStep selects FitColumns' halving step schedule. The returned bounds start usedHeight
    /// lower than the area and are that much shorter.
    /// </summary>
    public Anchor LayoutBlock(ContainerBlock block, bool halveStep) {
        double usedHeight;
        bool fitted;
        Anchor area;
        BoxElement? last = null;

        do {
            area = this.store.GetHeaderRange();
            area.__n5d2594f0b6f1dba91df0208b(block.argf().blxi());
            fitted = this.FitColumns(block.argf().blza(), block.__n64cf5277ffad446bb40b5469(), area, last, area.__ne32ca760cf7a20f2481cd73e(), area.__ne32ca760cf7a20f2481cd73e() / 2, halveStep, block.argf().blxg(), out usedHeight, out var boxes, out var annotations, null);
            this.store.SetFonts(boxes);
            this.store.GetNumbering().__nef1245e471092821726c76ab().AddRange(annotations);
            last = boxes.LastOrDefault();
        } while (!fitted && last is not null);

        return new Bounds2(area.__n5cdf69660268e989d77ac4e4(), area.__n2d848052e2ab536b0d9e2f52() + usedHeight, area.__n5938d88a174279a64180e20d(), area.__ne32ca760cf7a20f2481cd73e() - usedHeight);
    }

    /// <summary>
    /// Balances the items starting at height, with a first step of half of it. initial is true, so
    /// a fit on the first try is kept as is. Here reversed picks the column direction in
    /// FillColumns, not the step schedule. The result has usedHeight as its fourth value.
    /// </summary>
    public Anchor LayoutColumns(Anchor area, ColumnSpec[] columns, double height, bool reversed) {
        this.BalanceColumns(columns, this.items, area, null, height, height / 2, false, true, reversed, out double usedHeight, out var boxes, out var annotations);
        this.store.SetFonts(boxes);
        this.store.GetNumbering()?.__nef1245e471092821726c76ab().AddRange(annotations);
        return new Bounds2(area.__n5cdf69660268e989d77ac4e4(), area.__n2d848052e2ab536b0d9e2f52(), area.__n5938d88a174279a64180e20d(), usedHeight);
    }

    /// <summary>
    /// Retries LayoutRange until it succeeds. If a retry happened and annotations with qec() true
    /// and qee() false were pending, they are removed. The page is then laid again from the saved
    /// flags, stopping before the item that holds the first removed annotation, so that item opens
    /// the next page.
    /// </summary>
    private BoxElement? LayoutPage(BoxElement? previous, ref Anchor area, ref int index) {
        Annotation4? movedAnnotation = null;
        Anchor bounds;
        List<BoxElement> result;
        bool retried = false;
        // Saved so the second layout after removing annotations starts from the same page-start
        // state as the first attempt.
        bool savedAtPageStart = this.atPageStart;
        bool? savedContinueOverflow = this.continueOverflow;
        int lastIndex;
        bool hasContinuation;

        while (true) {
            bounds = new Bounds2(area.__n5cdf69660268e989d77ac4e4(), area.__n2d848052e2ab536b0d9e2f52(), area.__n5938d88a174279a64180e20d(), area.__ne32ca760cf7a20f2481cd73e());

            if (this.LayoutRange(ref bounds, index, previous, null, out lastIndex, out hasContinuation, out result))
                break;

            retried = true;

            // Before each retry, ExtractLinkedChart is run on the current host and its result
            // dropped.
            if (this.formulaContext is not null)
                ChartStyleHelpers.ExtractLinkedChart(this.formulaContext.avgd(this.formulaContext.avfe()));
        }

        if (retried) {
            var annotations = this.store.GetNumbering();

            if ((annotations?.__n2a7ec75f0d2892b720b9250f() ?? false) &&
                annotations!.__nef1245e471092821726c76ab().RemoveAll(annotation => {
                    if (annotation.qec() && !annotation.qee()) {
                        movedAnnotation ??= annotation;
                        return true;
                    }

                    return false;
                }) > 0) {
                bounds = new Bounds2(area.__n5cdf69660268e989d77ac4e4(), area.__n2d848052e2ab536b0d9e2f52(), area.__n5938d88a174279a64180e20d(), area.__ne32ca760cf7a20f2481cd73e());

                if (annotations is ChartHost host)
                    ChartStyleHelpers.ExtractLinkedChart(host);

                this.atPageStart      = savedAtPageStart;
                this.continueOverflow = savedContinueOverflow;
                // FindLayoutItem supplies the item to stop before; LayoutRange then leaves
                // lastIndex one below it.
                this.LayoutRange(ref bounds, index, previous, FindLayoutItem(movedAnnotation!.qeo()), out lastIndex, out hasContinuation, out result);
            }
        }

        // lastIndex is the last item counted as done, so the next page begins right after it; for
        // an unfinished item it was already pulled back by one.
        index = lastIndex + 1;
        this.store.SetFonts(result);
        area = bounds;
        this.RefreshContext();

        // Without a continuation the next page starts fresh; otherwise the last box placed is the
        // partial one to resume from.
        if (!hasContinuation)
            return null;

        return result[result.Count - 1];
    }

    /// <summary>
    /// Follows amhz().anie() through nested TextElement3 values until a LayoutItem is reached; any
    /// other content ends the search with null.
    /// </summary>
    private static LayoutItem? FindLayoutItem(TextElement3 element) {
        ElementContent content = element.amhz().anie();

        if (content is LayoutItem item)
            return item;

        if (content is TextElement3 nested)
            return FindLayoutItem(nested);

        return null;
    }

    /// <summary>
    /// Places items from start into area, adding each box to result and moving the area's top past
    /// it. Returns false only when a box comes out hidden and no target is given, which makes
    /// LayoutPage retry. On true, index is the last item counted as done, and hasContinuation says
    /// whether result's final box is partial.
    /// </summary>
    private bool LayoutRange(ref Anchor area, int start, BoxElement? previous, LayoutItem? target, out int index, out bool hasContinuation,
                      out List<BoxElement> result) {
        this.RefreshContext();
        hasContinuation = false;
        // overflow holds at the top of a page and suppresses spacing before items until something
        // with height is placed.
        var overflow = this.formulaContext is null ? this.atPageStart && this.continueOverflow.GetValueOrDefault(true) :
                                           this.formulaContext!.avfi();

        bool spacing = !overflow;
        result = new List<BoxElement>();
        // requiredHeight carries the last placed item's trailing GetRotation() into
        // GetSpacingBefore. minRequiredHeight keeps the lowest top reached before switching to a
        // new area.
        double requiredHeight = 0;
        double minRequiredHeight = 0;
        index = start;

        while (index < this.items.Count) {
            ItemStyle? lastDynamicLayout = previous?.GetRenderInfo();
            LayoutItem para = this.items[index];

            // Stopping at the target decrements index so the target isn't counted as done. A
            // target at start is laid out anyway when allowFirstTarget holds, so the page still
            // makes progress.
            if (para == target) {
                if (index != start || !this.allowFirstTarget) {
                    index--;
                    return true;
                }
            }

            ClipRenderer allocation = ClipRenderer.qkw(para, this.source, this.store.__ne1cdbe8c3464c527eb8bc61a(), this.store.GetNumbering());

            // No spacing before a resumed continuation, since the item already began earlier.
            if (lastDynamicLayout is null) {
                if (spacing || index == 0)
                    area.__nb15c4590ed87953cb9cb774b(this.GetSpacingBefore(allocation.CreateDefaultOptions(), requiredHeight, previous, index, this.items));
            }

            ChartHost? positionings = null;
            double exclusions    = 0;

            // azmp() is recorded before layout so that growth caused by this item can be taken off
            // the area afterwards.
            if (this.formulaContext is not null && allocation is not FormatContext) {
                positionings = this.formulaContext.avgd(this.formulaContext.avfe());
                exclusions   = positionings.azmp();
            }

            this.ApplyLayout(ref allocation, area, lastDynamicLayout);

            // Applies only to an empty box with nothing placed yet and no footer range. It is laid
            // out again with unbounded height, and if its span exceeds the smaller page value by
            // more than 0.001 it is placed whole with a continuation. For a page value of 700, a
            // span of 700.0005 passes but 700.002 does not.
            if (!allocation.qks().GetRenderInfo().NeedsDrawing() && allocation.qks().GetRenderInfo().IsEmpty() &&
                result.Count == 0 && !this.store.__nefa1d076b34e684b71feee00() && this.store.GetFooterRange() is null) {
                var positioning = this.source?.bjnp();
                double pageHeight = positioning is not null && positioning.avfe() >= 1
                                        ? Math.Min(positioning.avgd(positioning.avfe()).__n6d546b8a87f7321d70894da6().caku(), positioning.avgd(positioning.avfe()).azmg().caku())
                                        : Double.NaN;

                if (!Double.IsNaN(pageHeight)) {
                    var allocation2 = ClipRenderer.qkw(para, this.source, this.store.__ne1cdbe8c3464c527eb8bc61a(), this.store.GetNumbering());
                    allocation2.qku(new Bounds2(area.__n5cdf69660268e989d77ac4e4(), area.__n2d848052e2ab536b0d9e2f52(), area.__n5938d88a174279a64180e20d(), double.MaxValue), lastDynamicLayout);

                    if (BoxElement.ComputeSpan(new[] { allocation2.qks() }, true) > pageHeight + 1d / 1000d) {
                        allocation = allocation2;
                        hasContinuation = true;
                        result.Add(allocation.qks());
                        index--;
                        return true;
                    }
                }
            }

            // With no target, a hidden box aborts the attempt. With a target it ends the range:
            // the box is kept as a continuation only at start, and index is pulled back so the
            // item is laid again.
            if (allocation.qks().GetRenderInfo().IsHidden()) {
                if (target is null) {
                    return false;
                } else {
                    if (index == start) {
                        hasContinuation = true;
                        result.Add(allocation.qks());
                    }

                    index--;
                    return true;
                }
            }

            var stackMode = this.store.ResolveRange(allocation.qks().GetMetrics());

            // A page break whose amzh() is true is placed normally and then ends the range.
            bool isPageFlow = stackMode == BreakKind2.Page && para is PageBreak col1 && col1.amzh();
            bool stretchBreak = this.ShouldBreakForStretch(index, allocation, area, stackMode, previous);
            // Precedence reads this as !overflow && !isPageFlow && (page break | stretchBreak), so
            // no move is forced while overflow still holds.
            bool skipColumnsDueToHeightIncrease = !overflow && !isPageFlow && stackMode == BreakKind2.Page | stretchBreak;

            // For a page break leading a ContainerBlock list, the first encounter forces a move
            // and the next lets it through.
            if (stackMode == BreakKind2.Page && para is PageBreak && index == 0 && this.items.aqtn() is ContainerBlock) {
                if (!this.pageBreakToggled) {
                    this.pageBreakToggled          = true;
                    skipColumnsDueToHeightIncrease = true;
                } else {
                    this.pageBreakToggled = false;
                }
            }

            bool allowMoveToNextPage = (allocation.qks().GetRenderInfo() as Subpath)?.GetOwner() is not null;
            // Taken when the item moves on, a move is forced, the box's
            // __n7f743e0bafdd66a55ff81174() is false, or it is a column break.
            if (allowMoveToNextPage || skipColumnsDueToHeightIncrease || !allocation.qks().GetRenderInfo().__n7f743e0bafdd66a55ff81174() || stackMode == BreakKind2.Column) {
                BoxElement allocationChlid = allocation.qks();

                if (this.formulaContext is not null) {
                    if (allowMoveToNextPage ||
                        !allocation.qks().GetRenderInfo().__n7f743e0bafdd66a55ff81174() ||
                        stackMode == BreakKind2.Column) {
                        // When avge() holds, layout continues into a new area within this call
                        // instead of returning; requiredHeight resets because no spacing carries
                        // across.
                        if (this.formulaContext.avge()) {
                            if (minRequiredHeight < area.__n2d848052e2ab536b0d9e2f52())
                                minRequiredHeight = area.__n2d848052e2ab536b0d9e2f52();

                            requiredHeight = 0;
                            area           = this.StartNewPage();

                            // For an unfinished item the decrement and later increment cancel, so
                            // it resumes with the partial box as previous. The partial box is
                            // dropped if empty, or if it is a locked or moved last block that
                            // isn't a move boundary.
                            if (!allocation.qks().GetRenderInfo().__n7f743e0bafdd66a55ff81174()) {
                                index--;
                                bool isMovedLastBlock = allocation.qks().GetMetrics().GetIsLocked();
                                if ((allocation as ParagraphLayout)?.abaq().GetSecondary().bsyf().Columns().LastOrDefault()?.ancq().bpvn() ?? false)
                                    isMovedLastBlock = true;

                                if (!(allocation.qks().GetRenderInfo().IsEmpty() ||
                                      (isMovedLastBlock && !allocation.qks().GetRenderInfo().IsMoveBoundary()))) {
                                    result.Add(allocationChlid);
                                    previous = allocationChlid;
                                }
                            }

                            index++;
                            continue;
                        }
                    }
                }

                // A forced move leaves the box out of result, so the item starts over on the next
                // page.
                if (skipColumnsDueToHeightIncrease) {
                    hasContinuation = false;
                } else {
                    // An empty box is kept only if it still continues, through a Subpath owner or
                    // a tail whose __n7f743e0bafdd66a55ff81174() is false.
                    if (allocationChlid.GetRenderInfo().IsEmpty()) {
                        hasContinuation = allowMoveToNextPage ||
                                          allocationChlid.GetRenderInfo() is Subpath subpath && subpath.GetTail() is { } tail &&
                                          !tail.GetRenderInfo().__n7f743e0bafdd66a55ff81174();

                        if (hasContinuation)
                            result.Add(allocationChlid);
                    } else {
                        result.Add(allocationChlid);
                        hasContinuation = allowMoveToNextPage || !allocationChlid.GetRenderInfo().__n7f743e0bafdd66a55ff81174();
                    }
                }

                // Decrementing marks the item as not done; only a complete item ending at a column
                // break counts as consumed.
                if (skipColumnsDueToHeightIncrease | allowMoveToNextPage || !allocation.qks().GetRenderInfo().__n7f743e0bafdd66a55ff81174())
                    index--;

                // A forced move also drops pending annotations and passes para to the current
                // host's azmy.
                if (skipColumnsDueToHeightIncrease) {
                    this.RemoveMovedAnnotations(para);
                    this.formulaContext?.avgd(this.formulaContext.avfe())?.azmy(para);

                    // An emptied page with allowFirstTarget false gets a zero-size page-break box
                    // at the area's current top.
                    if (result.Count == 0 && !this.allowFirstTarget) {
                        var pageBreak = new ColumnBreak(new PageBreak(true, null));
                        pageBreak.GetMetrics().SetEasing(BreakKind2.Page);
                        pageBreak.GetMetrics().SetAnchor(new Bounds2(area.__n2d848052e2ab536b0d9e2f52(), area.__n2d848052e2ab536b0d9e2f52(), 0, 0));
                        result.Add(pageBreak);
                    }
                }

                return true;
            }

            // The top moves past the box height plus any gap above it: top 100, box top 106 and
            // height 20 advance it by 26.
            result.Add(allocation.qks());
            overflow         = false;
            previous         = null;
            requiredHeight   = allocation.qks().GetMetrics().GetRotation();
            Anchor bounds = allocation.qks().GetMetrics().GetAnchor();
            area.__nb15c4590ed87953cb9cb774b(bounds.__ne32ca760cf7a20f2481cd73e() + Math.Max(0, bounds.__n2d848052e2ab536b0d9e2f52() - area.__n2d848052e2ab536b0d9e2f52()));

            // Once something with height is placed, later items receive spacing before even if
            // overflow suppressed it at first.
            if (bounds.__ne32ca760cf7a20f2481cd73e() > 0)
                spacing = true;

            // Growth of azmp() during this item shortens the area by the same amount, clamped at
            // 0: from 30 to 50 with height 400 leaves 380.
            if (positionings is not null) {
                double newExclusions = positionings.azmp() - exclusions;

                if (newExclusions > 0)
                    area.__n7e3f5372311ea10968f1de8c(Math.Max(0, area.__ne32ca760cf7a20f2481cd73e() - newExclusions));
            }

            // index isn't advanced, so LayoutPage resumes at the item after the break.
            if (isPageFlow)
                return true;

            index++;
        }

        // If an earlier area reached lower than the current top, the top is pushed down to it.
        if (minRequiredHeight > area.__n2d848052e2ab536b0d9e2f52()) {
            area.__nb15c4590ed87953cb9cb774b(minRequiredHeight - area.__n2d848052e2ab536b0d9e2f52());
        }

        return true;
    }

    /// <summary>
    /// Uses the same qec()/qee() test as LayoutPage, gated by __n2a7ec75f0d2892b720b9250f().
    /// </summary>
    private void RemoveMovedAnnotations(LayoutItem? para) {
        var tables = this.store.GetNumbering();

        if (tables?.__n2a7ec75f0d2892b720b9250f() ?? false)
            tables.__nef1245e471092821726c76ab().RemoveAll(table => table.qec() && !table.qee());
    }

    /// <summary>
    /// Runs avgf() on the context, when there is one, before each range layout and after each page.
    /// </summary>
    private void RefreshContext() {
        if (this.formulaContext is { } context) {
            context.avgf();
        }
    }

    /// <summary>
    /// Decides whether the item must go to the next page. A move start without
    /// __n0bc48babd560ac3a9e3f7fab(), or a locked box that isn't a move boundary, moves at once. A
    /// visible box stays on a fresh page (a ChangeAnalyzer only if every column meets bpvh() or
    /// bpvn()), moves at a page break, and otherwise defers to FollowingExceedSpace.
    /// </summary>
    private bool ShouldBreakForStretch(int index, ClipRenderer allocation, Anchor area, BreakKind2 stackMode, BoxElement? previous) {
        var render = allocation.qks().GetRenderInfo();
        var metrics = allocation.qks().GetMetrics();

        if (render.HasMoveStart() && !render.__n0bc48babd560ac3a9e3f7fab())
            return true;

        if (metrics.GetIsLocked() && !render.IsMoveBoundary())
            return true;

        if (metrics.GetIsVisible()) {
            Anchor? space = null;
            var col = allocation.qks() as ChangeAnalyzer;

            if (col is not null) {
                space = area;

                if (col.GetSecondary().bsyf().Columns().All(j => j.ancq().bpvh() || j.ancq().bpvn())) {
                    if (this.freshPage)
                        return false;
                } else {
                    // Another kind of column ends the fresh-page grace for later items.
                    this.freshPage = false;
                }
            } else {
                // Other boxes are measured against the area derived from their own anchor height
                // and are not passed as current.
                space = area.__n8876cf27a29f3a70250000d4(metrics.GetAnchor().__ne32ca760cf7a20f2481cd73e());

                if (this.freshPage && metrics.GetIsVisible())
                    return false;
            }

            if (stackMode == BreakKind2.Page) {
                return true;
            }

            return this.FollowingExceedSpace(index, space, metrics.GetRotation(), previous, col);
        }

        // An invisible box also ends the fresh-page grace.
        this.freshPage = false;
        return false;
    }

    /// <summary>
    /// Walks items from start and subtracts each one's spacing, height and column sizes from a copy
    /// of area. Returns true once that space reaches zero or a box signals a hard stop. Returns
    /// false when a box isn't a move boundary, a column fails bpvh()/bpvn(), or the list ends. Does
    /// nothing unless __nefa1d076b34e684b71feee00() holds.
    /// </summary>
    private bool FollowingExceedSpace(int start, Anchor area, double height, BoxElement? previous, BoxElement? current) {
        if (!this.store.__nefa1d076b34e684b71feee00())
            return false;
        
        double requiredHeight = height;
        var subsequentSpace = new Bounds2(area.__n5cdf69660268e989d77ac4e4(), area.__n2d848052e2ab536b0d9e2f52(), area.__n5938d88a174279a64180e20d(), area.__ne32ca760cf7a20f2481cd73e());

        bool first = false;
        first = current is not null;

        // With current given, the walk begins at start and reuses that box; otherwise it starts
        // after start and lays each item out on trial.
        for (int i = start + (!first ? 1 : 0); i < this.items.Count; i++) {
            BoxElement box;

            if (first) {
                box = current!;
            } else {
                var layout = ClipRenderer.qkw(this.items[i], this.source, this.store.__ne1cdbe8c3464c527eb8bc61a(), this.store.GetNumbering());
                layout.qkn(true);
                requiredHeight = this.GetSpacingBefore(layout.CreateDefaultOptions(), requiredHeight, previous, i, this.items);
                subsequentSpace.__nb15c4590ed87953cb9cb774b(requiredHeight);

                if (subsequentSpace.__ne32ca760cf7a20f2481cd73e() <= 0)
                    return true;

                // The trial layout's effects on the chart host and source.cfst are captured before
                // ApplyLayout and put back right after.
                this.SaveChartState(out double exclusions, out var charts, out var linkedChart, out var state);
                this.ApplyLayout(ref layout, subsequentSpace, previous?.GetRenderInfo());
                this.RestoreChartState(exclusions, charts, linkedChart, state);
                box = layout.qks();
            }

            var render = box.GetRenderInfo();
            var metrics = box.GetMetrics();

            if (!render.__n0bc48babd560ac3a9e3f7fab())
                return true;

            if (metrics.GetIsLocked() && !render.IsMoveBoundary())
                return true;

            if (box is ChangeAnalyzer col2) {
                if (!col2.NeedsRecalculation())
                    return true;

                var grid = col2.GetSecondary().bsyf();

                if (!first) {
                    subsequentSpace.__nb15c4590ed87953cb9cb774b(grid.GetSideSize(Side.Top, true));

                    if (subsequentSpace.__ne32ca760cf7a20f2481cd73e() <= 0)
                        return true;
                }

                // The first column flagged andt() in the current box ends its reuse; other columns
                // must meet bpvh() or bpvn(), each taking its andf() from the space.
                foreach (var para in col2.GetSecondary().bsyf().Columns()) {
                    if (first && i == start && para.andt()) {
                        first   = false;
                        current = null;
                    } else if (!para.ancq().bpvh() && !para.ancq().bpvn()) {
                        return false;
                    }

                    subsequentSpace.__nb15c4590ed87953cb9cb774b(para.andf());

                    if (subsequentSpace.__ne32ca760cf7a20f2481cd73e() <= 0)
                        return true;
                }

                var hb = col2.GetSecondary();
                var lastPara = grid.Columns().LastOrDefault();

                if (!hb.IsEmpty() && (lastPara is null || lastPara.ancq().bpvn() || lastPara.ancq().bpvh()) && !hb.__n7f743e0bafdd66a55ff81174())
                    return true;

                // The grid's bottom side size becomes the spacing carried into the next item, as
                // GetRotation() does for other boxes.
                requiredHeight = grid.GetSideSize(Side.Bottom, true);
            } else {
                if (!metrics.GetIsVisible())
                    return false;

                subsequentSpace.__nb15c4590ed87953cb9cb774b(metrics.GetAnchor().__ne32ca760cf7a20f2481cd73e());

                if (subsequentSpace.__ne32ca760cf7a20f2481cd73e() <= 0)
                    return true;

                requiredHeight = metrics.GetRotation();
            }

            // A box that isn't a move boundary ends the chain without reporting an overrun.
            if (!render.IsMoveBoundary())
                return false;
        }

        return false;
    }

    /// <summary>
    /// Captures the host's azmp(), its azmw() entries, the pair ExtractLinkedChart returns, and
    /// source.cfst, then clears cfst. RestoreChartState must receive these after the trial layout.
    /// </summary>
    private void SaveChartState(out double exclusions, out KeyValuePair<ChartKey2, BoxElement[]>[] charts, out KeyValuePair<ChartKey2, ElementItem?> linkedChart, out object? state) {
        var p = this.source.bjnp().avgd(this.source.bjnp().avfe());
        exclusions  = p.azmp();
        // ToArray copies the entries, so the Clear in RestoreChartState doesn't lose them.
        charts      = p.azmw().ToArray();
        linkedChart = ChartStyleHelpers.ExtractLinkedChart(p);
        state       = this.source.cfst;
        this.source.cfst = null;
    }

    /// <summary>
    /// Runs ExtractLinkedChart again, sets azmp() back through azmq, and rebuilds azmw() from the
    /// copy. When the saved key is non-null its value is handed back through avbw, and cfst is
    /// restored.
    /// </summary>
    private void RestoreChartState(double exclusions, KeyValuePair<ChartKey2, BoxElement[]>[] charts, KeyValuePair<ChartKey2, ElementItem?> linkedChart, object? state) {
        var p = this.source.bjnp().avgd(this.source.bjnp().avfe());
        ChartStyleHelpers.ExtractLinkedChart(p);
        p.azmq(exclusions);
        var q = p.azmw();
        q.Clear();

        foreach (var kvp in charts)
            q.Add(kvp.Key, kvp.Value);

        if (linkedChart.Key is not null) {
            linkedChart.Key.__n64cf5277ffad446bb40b5469().avbw(linkedChart.Value);
        }

        this.source.cfst = state;
    }

    /// <summary>
    /// Opens an area that counts as page start unless the context reports avgg(), always with the
    /// fresh-page grace set.
    /// </summary>
    private Anchor StartNewPage() {
        this.atPageStart = this.formulaContext is null || !this.formulaContext.avgg();
        this.freshPage = true;

        return this.store.GetHeaderRange();
    }

    /// <summary>
    /// At page start, qki is set from continueOverflow (true when unset) before qku. Page start
    /// ends only once a box isn't hidden, so after a hidden leading box the next item is still
    /// treated as first.
    /// </summary>
    private void ApplyLayout(ref ClipRenderer layout, Anchor area, ItemStyle? previous) {
        if (this.atPageStart) {
            bool hasMatchup = this.continueOverflow.HasValue;

            if (hasMatchup) {
                layout.qki = this.continueOverflow!.Value;
            } else {
                layout.qki = true;
            }

            layout.qku(area, previous);
            var q = layout.qks().GetRenderInfo();

            if (!q.IsHidden()) {
                if (!hasMatchup)
                    this.continueOverflow = null;

                this.atPageStart = false;
            }
        } else {
            layout.qku(area, previous);
        }
    }

    /// <summary>
    /// Lays movingBlocks into the columns, each with the area's second value, the column's anbh()
    /// and height, registering every column in a BoundsCollection over the store's numbering.
    /// recHeight is asked before each column with the next index, last box and overflow area, and
    /// returning false stops the fill.
    /// </summary>
    private void FillColumns(ColumnSpec[] blocks, ItemList3 movingBlocks, Anchor area, BoxElement? block, double height, bool reversed, Func<int, BoxElement?, Anchor?, bool> recHeight, out BoxElement? lastOverflowActualBlock, out int lastOverflowMovingBlock, out Anchor? overflowArea, out IList<BoxElement> optimalBoxes, out AnnotationCollection table, bool? overflow) {
        var boxes = new List<BoxElement>();
        optimalBoxes            = boxes;
        lastOverflowActualBlock = block;
        overflowArea            = null;
        bool hasGeneratedOverflow;

        var layouter = new ColumnLayouter(this.store.__ne1cdbe8c3464c527eb8bc61a(), this.source, null!, true);
        table       = new BoundsCollection(this.store.GetNumbering());
        lastOverflowMovingBlock = 0;
        double y    = area.__n5cdf69660268e989d77ac4e4();
        table.__n4f17131f1ce96dfd0b771ef6(new Bounds3(0, 0, area.__n5938d88a174279a64180e20d(), height));

        for (int i = 0; i < blocks.Length && recHeight(lastOverflowMovingBlock, lastOverflowActualBlock, overflowArea); i++) {
            var column = blocks[i];
            var bounds = new Bounds2(y, area.__n2d848052e2ab536b0d9e2f52(), column.anbh(), height);
            table.__nd01b9e693690e6c45d8a1897(new Bounds3(bounds.__n5cdf69660268e989d77ac4e4(), bounds.__n2d848052e2ab536b0d9e2f52(), bounds.__n5938d88a174279a64180e20d(), bounds.__ne32ca760cf7a20f2481cd73e()));
            hasGeneratedOverflow = this.formulaContext?.avfi() ?? true;
            // The first column takes overflow when given, otherwise avfi() (true without a
            // context); later columns get false.
            var laidOut = layouter.avjr(movingBlocks, bounds, lastOverflowActualBlock, (i == 0) ? overflow ?? hasGeneratedOverflow : false, hasGeneratedOverflow, table, out overflowArea);

            if (laidOut.Length != 0) {
                lastOverflowActualBlock = laidOut.Last();
                boxes.AddRange(laidOut);

                // Position advances by anbh() plus anbi(), or goes back by the next column's
                // anbh() plus this anbi() when reversed: 50 with 200 and 12 gives 262. An empty
                // column leaves y unchanged.
                if (i != blocks.Length - 1) {
                    if (reversed) {
                        y -= blocks[i + 1].anbh() + column.anbi();
                    } else {
                        y += column.anbh() + column.anbi();
                    }
                }

                // Index after the last box's item in this.items; BalanceColumns compares it with
                // the item count.
                lastOverflowMovingBlock = this.items.IndexOf(lastOverflowActualBlock.GetLayoutInfo()) + 1;

                // A page-break box ends the fill and leaves later columns empty.
                if (lastOverflowActualBlock.GetMetrics().GetEasing() == BreakKind2.Page)
                    break;
            }
        }
    }

    /// <summary>
    /// Searches for a column height by recursion, with minHeight as the step. A complete last box
    /// needing no drawing shrinks height: by the step, halving it, when reversed, or by 5
    /// otherwise. Without a usable overflow area, height grows and the step halves until the step
    /// is under 2.5 or the area can't hold it, then returns false. A fit returns true.
    /// </summary>
    private bool FitColumns(ColumnSpec[] blocks, ItemList3 movingBlocks, Anchor area, BoxElement? block, double height, double minHeight, bool reversed, bool overLong, out double exclusions, out BoxElement[] optimalBoxesArray, out IList<Annotation4> boxTables, bool? overflow) {
        this.FillColumns(blocks, movingBlocks, area, block, height, overLong, (next, last, rest) => last?.GetRenderInfo().__n7f743e0bafdd66a55ff81174() != true || rest is null, out var lastOverflowActualBlock, out _, out var overflowArea, out var optimalBoxes, out var annotations, overflow);

        if (lastOverflowActualBlock?.GetRenderInfo() is { } lastLayout && lastLayout.__n7f743e0bafdd66a55ff81174()) {
            if (!lastLayout.NeedsDrawing()) {
                if (reversed)
                    return this.FitColumns(blocks, movingBlocks, area, block, height - minHeight, minHeight / 2, reversed, overLong, out exclusions, out optimalBoxesArray, out boxTables, false);
                else
                    return this.FitColumns(blocks, movingBlocks, area, block, height - 5, minHeight - 5, reversed, overLong, out exclusions, out optimalBoxesArray, out boxTables, false);
            }
        }

        if (!(lastOverflowActualBlock?.GetRenderInfo().NeedsDrawing() == true && overflowArea is { } && overflowArea.__ne32ca760cf7a20f2481cd73e() != 0)) {
            // With area height 400, height 200 and step 100, 300 still fits inside 400, so 300 is
            // tried with step 50.
            if (minHeight < 2.5 || area.__ne32ca760cf7a20f2481cd73e() < height + minHeight) {
                FinishColumns(optimalBoxes, annotations, out exclusions, out optimalBoxesArray, out boxTables);
                return false;
            } else {
                return this.FitColumns(blocks, movingBlocks, area, block, height + minHeight, minHeight / 2, reversed, overLong, out exclusions, out optimalBoxesArray, out boxTables, default(bool?));
            }
        } else {
            // A smaller height is tried only when reversed, with a step of 5 or more and no
            // trailing ColumnBreak; if that fails, this fill's boxes are kept.
            if (!reversed || minHeight < 5 || optimalBoxes.LastOrDefault() is ColumnBreak) {
                FinishColumns(optimalBoxes, annotations, out exclusions, out optimalBoxesArray, out boxTables);
                return true;
            } else {
                if (this.FitColumns(blocks, movingBlocks, area, block, height - minHeight, minHeight / 2, reversed, overLong, out exclusions, out optimalBoxesArray, out boxTables, default(bool?)))
                    return true;

                FinishColumns(optimalBoxes, annotations, out exclusions, out optimalBoxesArray, out boxTables);
                return true;
            }
        }
    }

    /// <summary>
    /// Looks for the smallest height holding all of movingBlocks. If items remain, height grows by
    /// the step (half when reversed) unless the step is under 5 or the area is too short, which
    /// returns false. Once all fit, a non-initial call tries height minus the step with reversed
    /// forced true and keeps the current boxes if that fails; an initial call accepts at once.
    /// </summary>
    private bool BalanceColumns(ColumnSpec[] blocks, ItemList3 movingBlocks, Anchor area, BoxElement? block, double height, double minHeight, bool reversed, bool initial, bool overLong, out double exclusions, out BoxElement[] optimalBoxesArray, out IList<Annotation4> boxTables) {
        this.FillColumns(blocks, movingBlocks, area, block, height, overLong, (next, last, rest) => next != movingBlocks.Count || last?.GetRenderInfo().NeedsDrawing() == false, out _, out var lastOverflowMovingBlock, out _, out var optimalBoxes, out var annotations, default(bool?));

        if (lastOverflowMovingBlock != movingBlocks.Count) {
            if (minHeight < 5 || area.__ne32ca760cf7a20f2481cd73e() < height + minHeight) {
                FinishColumns(optimalBoxes, annotations, out exclusions, out optimalBoxesArray, out boxTables);
                return false;
            }

            double step = reversed ? minHeight / 2 : minHeight;
            // Height 300 with step 150 failing tries 450; a fit there tries 300 with step 150
            // reversed, where growth steps become 75.
            return this.BalanceColumns(blocks, movingBlocks, area, block, height + step, step, reversed, false, overLong, out exclusions, out optimalBoxesArray, out boxTables);
        }

        if (minHeight < 5) {
            FinishColumns(optimalBoxes, annotations, out exclusions, out optimalBoxesArray, out boxTables);
            return true;
        }

        double shrink = reversed ? minHeight / 2 : minHeight;

        if (!initial && this.BalanceColumns(blocks, movingBlocks, area, block, height - shrink, shrink, true, false, overLong, out exclusions, out optimalBoxesArray, out boxTables))
            return true;

        FinishColumns(optimalBoxes, annotations, out exclusions, out optimalBoxesArray, out boxTables);
        return true;
    }

    /// <summary>
    /// Each box's anchor (zero bounds if absent) has its second value lowered by GetOpacity() and
    /// its fourth raised by GetOpacity() plus GetRotation(). The boxes are combined with
    /// Bounds3.calx, and height is that result's caku().
    /// </summary>
    private static void FinishColumns(IList<BoxElement> boxes, AnnotationCollection annotations, out double height, out BoxElement[] result, out IList<Annotation4> boxTables) {
        result     = boxes.ToArray();
        Bounds3 extent = Bounds3.calx(result.Select(block => {
            var metrics = block.GetMetrics();
            var bounds  = metrics.GetAnchor() ?? new Bounds2(0, 0, 0, 0);

            return new Bounds3(bounds.__n5cdf69660268e989d77ac4e4(), bounds.__n2d848052e2ab536b0d9e2f52() - metrics.GetOpacity(),
                bounds.__n5938d88a174279a64180e20d(), bounds.__ne32ca760cf7a20f2481cd73e() + metrics.GetOpacity() +
                                                        metrics.GetRotation());
        }));

        height    = extent.caku();
        boxTables = annotations.__nef1245e471092821726c76ab();
    }
}
