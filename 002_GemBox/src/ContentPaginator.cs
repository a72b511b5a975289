/*
 * Lays out a sequence of sections onto numbered pages and records, for each page, its items, a
 * FilterState page box and a NameTable3 record. Paginate walks the sections from renderState and
 * runs a FlowLayouter for each one, passing this object as its IPageLayoutContext. The layouter
 * calls back to get each new content area, which may start a page, a column or a continuous
 * section. It also calls back to hand over the items for the current page. For each new page, top
 * (primary) and bottom (secondary) frames are laid out and cached, and the content area is pushed
 * inward where they would overlap it. Paginate must run first, because it creates every dictionary
 * the other members read.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Numerics;
using GemBox.Pdf;
using GemBox.Pdf.Content;

#nullable disable

internal sealed partial class ContentPaginator : IPageLayoutContext
{
    // Multi page support:
    private int sectionPageNumber; // current page number on current section
    private int displayPageNumber; // current displayed page number
    private int sectionNumber; // current section number
    private int pageNumber; // current page number on all sections

    private int pageCount; // total number of pages

    private PageSection section; // current section
    private ImageState sectionSetup; // page setup used for the last created page box
    private bool isSectionStart; // whether the current section has just started

    /// <summary>
    /// Record for the page now being filled. BeginPageNameTable builds it, and it is stored in
    /// pageNameTables only when items arrive for that page.
    /// </summary>
    private NameTable3 currentNameTable;
    /// <summary>
    /// Keyed by absolute page number. Blank pages get no entry, so loops over pages skip them with
    /// IsBlankPage before indexing.
    /// </summary>
    private Dictionary<int, NameTable3> pageNameTables;

    /// <summary>
    /// Key for frames shared by every page of one section with the same parity, for example all
    /// even pages of section 2.
    /// </summary>
    private struct PageParityKey : IEquatable<PageParityKey>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly int Section;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly PageParity Parity;

        internal PageParityKey(int section, PageParity parity)
        {
            Section = section;

            Parity = parity;
        }

        public bool Equals(PageParityKey other) => Section == other.Section && Parity == other.Parity;

        public override bool Equals(object obj) => obj is PageParityKey key && Equals(key);

        public override int GetHashCode() => HashCode.Combine(Section, Parity);

        public override string ToString() => ResourceStrings.ResolveString(1898335294) + Section + ResourceStrings.ResolveString(1898335277) + Parity;
    }

    /// <summary>
    /// Frames shared per section and parity. The perRun flags below record, per parity key, whether
    /// the source has dynamic content; when it does, frames are kept in the run dictionaries
    /// instead.
    /// </summary>
    private Dictionary<PageParityKey, TextFrameBuilder> primaryFrames;
    private Dictionary<PageParityKey, TextFrameBuilder> secondaryFrames;
    private Dictionary<PageParityKey, bool> primaryPerRun;
    private Dictionary<PageParityKey, bool> secondaryPerRun;

    /// <summary>
    /// Key for frames laid out separately for each page of a section, using the page's number
    /// within its section.
    /// </summary>
    private struct PageRunKey : IEquatable<PageRunKey>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly int Section;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly int Page;

        public PageRunKey(int section, int page)
        {
            Section = section;

            Page = page;
        }

        public bool Equals(PageRunKey other) => Section == other.Section && Page == other.Page;

        public override bool Equals(object obj) => obj is PageRunKey key && Equals(key);

        public override int GetHashCode() => HashCode.Combine(Section, Page);

        public override string ToString() => ResourceStrings.ResolveString(1898335294) + Section + ResourceStrings.ResolveString(1898335326) + Page;
    }

    private Dictionary<PageRunKey, TextFrameBuilder> primaryRunFrames;
    private Dictionary<PageRunKey, TextFrameBuilder> secondaryRunFrames;

    /// <summary>
    /// Sources laid out at least once. Every later layout of the same source runs with budget.bqmo
    /// paused.
    /// </summary>
    private HashSet<ConfigurableElement> laidOutSources;

    // Multi page support:
    private LayoutBudget budget;

    /// <summary>
    /// Page boxes keyed by absolute page number, starting at 1.
    /// </summary>
    private Dictionary<int, FilterState> pageBoxes;

    // Section properties:
    private RenderState2 renderState;
    private Dictionary<int, List<RenderedItem>> pageItems;

    /// <summary>
    /// Area left unused by the previous section's layout. A following continuous section starts
    /// inside it; null means the next request starts a new page.
    /// </summary>
    private BoundingBoxBase continuationBounds;
    private bool isColumnContinuation;
    /// <summary>
    /// Zero-based index into the section's column slots for the column being filled.
    /// </summary>
    private int columnIndex;
    /// <summary>
    /// Together with cachedProcessor, this lets repeated processor requests on the same page skip
    /// the frame lookups.
    /// </summary>
    private int cachedPageNumber;
    private IGeometryProcessor cachedProcessor;

    /// <summary>
    /// Used as a set of blank page numbers; the stored values are always null.
    /// </summary>
    private Dictionary<int, object> blankPages = new Dictionary<int, object>();

    internal ContentPaginator(RenderState2 state, LayoutBudget budget)
    {
        renderState = state;

        this.budget = budget;
    }

    public int GetPageNumber() => pageNumber;

    /// <summary>
    /// At a section start the parity is First; otherwise it follows the displayed number, so
    /// display page 4 gives Even and 5 gives OddPage.
    /// </summary>
    private PageParity GetParity() => isSectionStart ? PageParity.First : displayPageNumber % 2 == 0 ? PageParity.Even : PageParity.OddPage;

    public int GetLastPageNumber() => pageCount;

    NameTable3 IPageLayoutContext.__ne5a8a1fed40c45492447f28e() => currentNameTable;

    IGeometryProcessor IPageLayoutContext.__n4176b563dfcf378179897114()
    {
        // The box is resolved only when the page changes. Frames are attached once, and only where
        // the box has none yet.
        if (cachedPageNumber != pageNumber)
        {
            cachedPageNumber = pageNumber;

            var box = GetPageBox(pageNumber);

            if (box.GetPrimaryTransform() == null)
            {
                box.SetPrimaryTransform(GetPrimaryFrame(pageNumber));
            }

            if (box.GetSecondaryTransform() == null)
            {
                box.SetSecondaryTransform(GetSecondaryFrame(pageNumber));
            }

            cachedProcessor = box;
        }

        return cachedProcessor;
    }

    bool IPageLayoutContext.__na61a7de8532d6e404fb693c9() => true;

    internal void Paginate()
    {
        // Fresh state for each run. andm is passed to every NameTable3 created in
        // BeginPageNameTable.
        andm = new();

        // Multi page support:
        pageItems = new();
        pageBoxes = new();
        pageNameTables = new();

        primaryFrames = new();
        secondaryFrames = new();
        primaryPerRun = new();
        secondaryPerRun = new();

        primaryRunFrames = new();
        secondaryRunFrames = new();

        laidOutSources = new();

        blankPages = new();

        pageNumber = 0;
        sectionNumber = 0;
        pageCount = 0;
        displayPageNumber = 0;

        using (var sections = renderState.GetChanges().GetItemEnumerator())
        {
            while (sections.MoveNext())
            {
                var current = sections.Current;

                // Any break other than continuous drops the leftover area and the column, so the
                // first layout request of the section opens a new page.
                if (current.axuk().GetTileGrid() != SectionBreakKind.Continuous)
                {
                    // Reset continuous content stream.
                    continuationBounds = null;
                    ResetColumn();
                }
                else if (continuationBounds != null)
                {
                    // For a continuous section, the leftover area is inset from the bottom by the
                    // last item's qje() plus qji(). This happens only when the render level is at
                    // least 15 and the current page has items.
                    if (pageItems.TryGetValue(pageNumber, out var items) && items.Count > 0)
                    {
                        var last = items[^1].bfde();

                        if (last != null && renderState.GetLevel() >= 15)
                            continuationBounds.InsetBottom(last.qje() + last.qji());
                    }
                }

                // These must be set before the blank-page check and the layouter run, because both
                // read the current section and number.
                isSectionStart = true;
                section = current;
                sectionNumber++;

                // Adds a page with no content so the section starts on the page parity its break
                // asks for.
                if (NeedsBlankPage())

                    TryInsertBlankPage();

                var layouter = new FlowLayouter(this, budget, current.GetRegistry(), true);

                // With more than one column slot the block layout is used and told whether the
                // next sibling continues on the same page. Either result becomes the leftover area
                // for the next section.
                continuationBounds = current.axuk().GetFrames()?.Length > 1

                           ? layouter.LayoutBlock(current, HasNextContinuousSection())
                           : layouter.LayoutFrom(null);

                // Writes the final within-section page count back into the records of this
                // section's pages.
                UpdateSectionPageCounts();
            }
        }

        // The total counts blank pages too, since pageNumber advances for them as well.
        pageCount = pageNumber;

        UpdatePageTotals();
    }

    public bool IsPageEmpty() => (!pageItems.TryGetValue(pageNumber, out var items) || !(items.Count > 0)) ? true : false;

    /// <summary>
    /// The first page of a section always uses the First key, whatever GetParity would give.
    /// </summary>
    private PageParityKey GetCurrentParityKey() => new PageParityKey(sectionNumber, sectionPageNumber == 1 ? PageParity.First : GetParity());

    private PageRunKey GetCurrentRunKey() => new PageRunKey(sectionNumber, sectionPageNumber);

    /// <summary>
    /// Returns the height of the cached frame for the current page, or 0 when there is none. A
    /// missing perRun entry reads as false, so the parity dictionary is used.
    /// </summary>
    private double GetFrameHeight(IDictionary<PageParityKey, TextFrameBuilder> byParity, IDictionary<PageRunKey, TextFrameBuilder> byRun, IDictionary<PageParityKey, bool> perRun)
    {
        var key = GetCurrentParityKey();

        perRun.TryGetValue(key, out var isPerRun);

        if (!isPerRun)
            return byParity.TryGetValue(key, out var frame) ? frame.GetHeight() : 0;

        return byRun.TryGetValue(GetCurrentRunKey(), out var runFrame) ? runFrame.GetHeight() : 0;
    }

    private double GetPrimaryFrameHeight() => GetFrameHeight(primaryFrames, primaryRunFrames, primaryPerRun);

    private double GetSecondaryFrameHeight() => GetFrameHeight(secondaryFrames, secondaryRunFrames, secondaryPerRun);

    /// <summary>
    /// A null list counts as having no dynamic content.
    /// </summary>
    private static bool HasDynamicContent(ElementListAdapter nodes) => nodes == null ? false : nodes.Any(HasDynamicContent);

    /// <summary>
    /// ContentGroup nodes never count as dynamic. Containers and element groups are searched
    /// recursively, and any exception during the search gives false.
    /// </summary>
    private static bool HasDynamicContent(ContentNode2 node)
    {
        try
        {
            return node is ContentGroup ? false

                   : node is ContainerElement container ? HasDynamicContent(container.GetRegistry())

                   : node is ElementGroup group ? HasDynamicContent(group.Elements) : false;
        }
        catch
        {
            return false;
        }
    }

    private static bool HasDynamicContent(ContentCollection elements) => elements.Any(HasDynamicContent);

    /// <summary>
    /// Field result formatters and anchored elements make content dynamic, meaning it may differ
    /// from page to page. Containers and groups are searched recursively, and exceptions give
    /// false.
    /// </summary>
    private static bool HasDynamicContent(LayoutElement element)
    {
        try
        {
            return element is FieldResultFormatter ? true

                   : element is AnchoredElement ? true

                   : element is ContainerElement container ? HasDynamicContent(container.GetRegistry())

                   : element is ElementGroup group ? HasDynamicContent(group.Elements) : false;
        }
        catch
        {
            return false;
        }
    }

    /// <summary>
    /// Lays out or reuses the primary and secondary frames for the current page, fits the content
    /// area around them and caches them.
    /// </summary>
    private void LayoutPageFrames()
    {
        TextFrameBuilder primary, secondary = null;

        var box = GetPageBox(pageNumber);

        // The content bounds are reset from the page box area before any frame is laid out.
        SetContentBounds(Rectangle2.FromSource(box.__n8c526edff365a6ed35d99fa7()));

        var parityKey = GetCurrentParityKey();

        var primarySource = SelectFrameSource(section.axui(), parityKey.Parity);

        var secondarySource = SelectFrameSource(section.axuj(), parityKey.Parity);

        // The dynamic-content check runs once per parity key, and its result is stored for later
        // pages and for the Get*Frame lookups.
        var primaryIsPerRun = primaryPerRun.TryGetValue(parityKey, out var knownPrimary) ? knownPrimary : primaryPerRun[parityKey] = HasDynamicContent(primarySource?.GetRegistry());

        var secondaryIsPerRun = secondaryPerRun.TryGetValue(parityKey, out var knownSecondary) ? knownSecondary : secondaryPerRun[parityKey] = HasDynamicContent(secondarySource?.GetRegistry());

        var runKey = GetCurrentRunKey();

        double primaryHeight;

        if (primarySource == null)

            (primary, primaryHeight) = (null, 0);
        else
        {
            // A cached frame is reused when one exists: under the run key for dynamic sources,
            // otherwise under the parity key.
            if (primaryIsPerRun ? !primaryRunFrames.TryGetValue(runKey, out primary) : !primaryFrames.TryGetValue(parityKey, out primary))
            {
                // HashSet.Add returns false when the source has already been laid out, and only
                // then is bqmo paused. Resume is called in both cases.
                if (!laidOutSources.Add(primarySource))

                    budget.bqmo?.Pause();

                primary = LayoutPrimaryFrame(primarySource, box);

                budget.bqmo?.Resume();
            }

            // The frame's base height is what FitFrames uses to push the content area inward.
            primaryHeight = primary.GetBaseHeight();
        }

        double secondaryHeight;

        if (secondarySource == null)

            (secondary, secondaryHeight) = (null, 0);
        else
        {
            if (secondaryIsPerRun ? !secondaryRunFrames.TryGetValue(runKey, out secondary) : !secondaryFrames.TryGetValue(parityKey, out secondary))
            {
                if (!laidOutSources.Add(secondarySource))

                    budget.bqmo?.Pause();

                secondary = LayoutSecondaryFrame(secondarySource, box, 0);

                budget.bqmo?.Resume();
            }

            secondaryHeight = secondary.GetBaseHeight();
        }

        if (primary != null || secondary != null)
        {
            // Recalculate page margins if positive footers intersect with content.
            FitFrames(box, section.axuk(), primaryHeight, secondaryHeight, out var topAdjusted, out var bottomAdjusted);

            // When the top moved, the box's right bound is set to the new area Y, which matches
            // what SetContentBounds writes there.
            if (topAdjusted)

                box.SetRightBound(box.__n8c526edff365a6ed35d99fa7().GetY());

            if (primary != null)
            {
                // A frame is laid out again only if it has items on a side whose margin FitFrames
                // just moved.
                if (primary.ScanItems(pageNumber, out var hasTop, out var hasBottom))

                    if ((hasTop && topAdjusted) || (hasBottom && bottomAdjusted))

                        primary = LayoutPrimaryFrame(primarySource, box);

                if (primaryIsPerRun)

                    primaryRunFrames[runKey] = primary;
                else

                    primaryFrames[parityKey] = primary;
            }

            if (secondary != null)
            {
                if (secondary.ScanItems(pageNumber, out var hasTop, out var hasBottom))

                    if ((hasTop && topAdjusted) || (hasBottom && bottomAdjusted))

                        secondary = LayoutSecondaryFrame(secondarySource, box, 0);

                // At level 15 or higher, a footer with visible content is laid out again from a
                // computed top until its height settles.
                if (renderState.GetLevel() >= 15 && secondary.HasNonBlankContent())
                {
                    var setup = section.axuk();

                    // The top is OffsetY minus Brightness minus the current height. For example,
                    // 842 − 36 − 50 puts the frame at 756.
                    var candidate = LayoutSecondaryFrame(secondarySource, box, setup.GetOffsetY() - setup.GetBrightness() - secondary.GetBaseHeight());
                    candidate.SetHeight(secondary.GetHeight());

                    var growth = candidate.GetBaseHeight() - secondary.GetBaseHeight();

                    // Each candidate that is no shorter than the current frame is accepted. The
                    // loop stops once growth is at most 0.001; a shorter candidate is discarded.
                    // For example, heights 50 then 54 then 54 accept twice and stop.
                    while (growth >= 0)
                    {
                        secondary = candidate;

                        if (growth <= 0.001)
                            break;

                        candidate = LayoutSecondaryFrame(secondarySource, box, setup.GetOffsetY() - setup.GetBrightness() - secondary.GetBaseHeight());
                        growth = candidate.GetBaseHeight() - secondary.GetBaseHeight();
                    }
                }

                if (secondaryIsPerRun)

                    secondaryRunFrames[runKey] = secondary;
                else

                    secondaryFrames[parityKey] = secondary;
            }
        }
    }

    /// <summary>
    /// Bounds come from the section setup and the displayed page number, so mirrored margins follow
    /// page parity.
    /// </summary>
    private TextFrameBuilder LayoutPrimaryFrame(ConfigurableElement source, FilterState box)
    {
        var frame = new TextFrameBuilder(source, budget, currentNameTable);
        frame.SetBounds(GetPageBounds(section, displayPageNumber));
        frame.BindSource(box);
        frame.ApplyTextFormat();

        // With GetIsAnimated the page bounds height is double.MaxValue, so the bounds height is
        // trimmed to the laid-out height.
        if (section.axuk().GetIsAnimated())

            frame.GetBounds().SetHeight(frame.GetBaseHeight());

        return frame;
    }

    private TextFrameBuilder LayoutSecondaryFrame(ConfigurableElement source, FilterState box, double top)
    {
        var frame = new TextFrameBuilder(source, budget, currentNameTable);
        frame.SetBounds(GetSecondaryBounds(section, displayPageNumber, top));
        frame.BindSource(box);
        frame.ApplyTextFormat();

        // A top of 0 means the frame is placed against the bottom margin; any other top keeps that
        // position and only trims the height.
        if (top == 0)

            AlignSecondaryFrame(frame);
        else

            frame.GetBounds().SetHeight(frame.GetBaseHeight());

        return frame;
    }

    // Align bottom footer with p margin.
    private void AlignSecondaryFrame(TextFrameBuilder frame)
    {
        var setup = section.axuk();
        // For example, with OffsetY 842, Brightness 36 and a base height of 50, the frame's bottom
        // becomes 756.
        var offset = setup.GetOffsetY() - setup.GetBrightness() - frame.GetBaseHeight();

        frame.GetBounds().SetBottom(offset);
        // Each line's bounds bottom is shifted by the same offset so the lines move with the
        // frame.
        foreach (var line in frame.GetLinesArray())
        {
            var bounds = line.bfde().qjm();

            bounds.SetBottom(bounds.__n0e34baca6f5bb7676b357ab8() + offset);
        }

        frame.GetBounds().SetHeight(frame.GetBaseHeight());

        // Floating items are moved by the same vertical offset as the lines.
        ShiftItems(frame, offset);
    }

    private static void ShiftItems(IGeometryProcessor processor, double offset)
    {
        // Items are moved only when the processor reports IsClosed.
        if (processor.IsClosed())
        {
            foreach (FloatingObject item in processor.GetSegments())
            {
                var opportunity = item.jit();

                // Only items whose kind is Paragraph or the enum default are moved; all others
                // stay in place.
                if (opportunity.yna().ahsl() != ParagraphKind.Paragraph && opportunity.yna().ahsl() != default(ParagraphKind))

                    continue;

                var size = item.Size();

                MatrixExtensions.Offset(ref size, 0, offset);

                item.MoveBy(size);
            }
        }
    }

    private void UpdatePageTotals()
    {
        // Sets each page record's total. With 5 pages, tag is 5, or 4 when
        // renderState.GetIsVisible is true.
        for (var page = 1; page <= pageCount; page++)

            if (!IsBlankPage(page))
            {
                var table = pageNameTables[page];

                table.tag = pageCount;

                if (renderState.GetIsVisible())

                    table.tag--;
            }
    }

    private void UpdateSectionPageCounts()
    {
        // Walks back from the last page and stops at the first record from another section. For
        // example, if section 2 ends on page 7 with sectionPageNumber 3, pages 7, 6 and 5 get hits
        // 3.
        for (var page = pageNumber; page > 0; page--)
        {
            if (IsBlankPage(page)) continue;

            var table = pageNameTables[page];

            if (table.slack != sectionNumber) break;

            table.hits = sectionPageNumber;
        }
    }

    internal RenderedItem[] GetPageItems(int page) => pageItems.TryGetValue(page, out var items) ? items.ToArray() : null;

    // Determines if current page is first on current section and is :first page.
    internal bool IsPageStart(int page)
    {
        // Page 1 always counts as a section's first page.
        if (page == 1)

            return true;

        // The page after a blank one keeps the First key.
        if (IsBlankPage(page - 1)) // If previous page is empty, the :first and :odd/:even pseudo class should remain unchanged.

            return true;

        // A page with no stored record yet uses the record being built.
        var table = !pageNameTables.TryGetValue(page, out var found) ? currentNameTable : found;
        var previous = pageNameTables[page - 1];

        // slack holds the 1-based section number, so slack − 1 indexes the section list. A new
        // section counts as a start unless its break is continuous.
        if (table.slack != previous.slack && renderState.GetChanges()[table.slack - 1].axuk().GetTileGrid() != SectionBreakKind.Continuous)

            return true;

        return false;
    }

    internal TextFrameBuilder GetPrimaryFrame(int page)
    {
        // The key is rebuilt from the stored record, so frames can be looked up for any page after
        // layout, not just the current one.
        var table = !pageNameTables.TryGetValue(page, out var found) ? currentNameTable : found;

        // Parity comes from the stored displayed number (baseOffset), with IsPageStart taking
        // priority.
        var key = new PageParityKey(table.slack, IsPageStart(page) ? PageParity.First : (table.baseOffset % 2 == 0 ? PageParity.Even : PageParity.OddPage));

        primaryPerRun.TryGetValue(key, out var isPerRun);

        // Returns null when no frame was cached for the key.
        return isPerRun ? primaryRunFrames.TryGetValue(new PageRunKey(table.slack, table.hits), out var runFrame) ? runFrame : null

                        : primaryFrames.TryGetValue(key, out var frame) ? frame : null;
    }

    internal TextFrameBuilder GetSecondaryFrame(int page)
    {
        var table = !pageNameTables.TryGetValue(page, out var found) ? currentNameTable : found;

        var key = new PageParityKey(table.slack, IsPageStart(page) ? PageParity.First : (table.baseOffset % 2 == 0 ? PageParity.Even : PageParity.OddPage));

        secondaryPerRun.TryGetValue(key, out var isPerRun);

        return isPerRun ? secondaryRunFrames.TryGetValue(new PageRunKey(table.slack, table.hits), out var runFrame) ? runFrame : null

                        : secondaryFrames.TryGetValue(key, out var frame) ? frame : null;
    }

    private static Rectangle2 GetPageBounds(PageSection pageSection, int page)
    {
        var setup = pageSection.axuk();

        // With GetIsDirty set, even pages use GetMarginTop as their left edge. For example,
        // margins 72 and 54 put even pages at 54 and odd pages at 72.
        var left = setup.GetIsDirty() && page % 2 == 0 ? setup.GetMarginTop() : setup.GetMarginLeft();
        // The width is OffsetX minus both margins, for example 595 − (72 + 54) = 469.
        var width = setup.GetOffsetX();

        // If margins are too large, content size will be too small or negative.
        // To prevent it, deduct the margins from paper dimensions.
        width -= setup.GetMarginLeft() + setup.GetMarginTop();

        // Animated setups get an unbounded height, which LayoutPrimaryFrame later trims.
        if (setup.GetIsAnimated())

            return new Rectangle2(left, setup.GetGamma(), width, double.MaxValue);

        return new Rectangle2(left, setup.GetGamma(), width, setup.GetXResolution() - setup.GetGamma());
    }

    /// <summary>
    /// Throws KeyNotFoundException for pages without a record, such as blank pages.
    /// </summary>
    internal Rectangle2 GetPageBounds(int page)
    {
        var table = pageNameTables[page];

        return GetPageBounds(renderState.GetChanges()[table.slack - 1], table.baseOffset);
    }

    private static Rectangle2 GetSecondaryBounds(PageSection pageSection, int page, double top)
    {
        var setup = pageSection.axuk();

        // Uses the same left edge and width rule as GetPageBounds.
        var left = setup.GetIsDirty() && page % 2 == 0 ? setup.GetMarginTop() : setup.GetMarginLeft();
        var width = setup.GetOffsetX();

        // If margins are too large, content size will be too small or negative.
        // To prevent it, deduct the margins from paper dimensions.
        width -= setup.GetMarginLeft() + setup.GetMarginTop();

        var height = setup.GetOffsetY();

        // The height runs from the given top down to OffsetY minus Brightness.
        return new Rectangle2(left, top, width, height - setup.GetBrightness());
    }

    private ConfigurableElement SelectFrameSource(ContentBlockSet blocks, PageParity parity)
    {
        var setup = section.axuk();

        // First pages use bgje only when GetIsInterlaced is set; otherwise they fall through to
        // the checks below.
        if (parity == PageParity.First && setup.GetIsInterlaced())

            return blocks.bgje();

        // Even parity, or an even displayed number, selects bgjg, but only with GetHasAlpha. Every
        // other case uses bgji.
        if (parity == PageParity.Even || displayPageNumber % 2 == 0)

            if (setup.GetHasAlpha())

                return blocks.bgjg();

        return blocks.bgji();
    }

    public FilterState GetPageBox(int page)
    {
        // Page numbers start at 1. A missing page above 0 throws KeyNotFoundException from the
        // dictionary.
        if (page < 1)

            throw new ArgumentOutOfRangeException(ResourceStrings.ResolveString(1898335315));

        return pageBoxes[page];
    }

    public bool TryAdvanceColumn()
    {
        columnIndex++;

        var setup = section.axuk();

        // The advance fails past the last column slot, and always fails with no slots. It also
        // fails at the start of a non-continuous section. On failure the leftover area is cleared,
        // so the next request opens a new page.
        if (columnIndex >= (setup.GetFrames() == null ? 0 : setup.GetFrames().Length) || (isSectionStart && setup.GetTileGrid() != SectionBreakKind.Continuous))
        {
            columnIndex = 0;
            continuationBounds = null;

            return false;
        }

        return true;
    }

    public void ResetColumn() => columnIndex = 0;

    /// <summary>
    /// True only for the first column at the start of a continuous section that is not the first
    /// section.
    /// </summary>
    public bool IsContinuationStart() => columnIndex == 0 && isSectionStart && section.axuk().GetTileGrid() == SectionBreakKind.Continuous && !ReferenceEquals(section, renderState.GetChanges().First);

    public bool HasNextContinuousSection()
    {
        var siblings = section.axuo();

        var index = siblings.IndexOf(section);

        // Returns false when the section is missing from its siblings or is the last one.
        if (index == -1 || index == siblings.Count - 1)

            return false;

        return siblings[index + 1].axuk().GetTileGrid() == SectionBreakKind.Continuous;
    }

    /// <summary>
    /// Produces the next content area. A continuous section start reuses the leftover area. A later
    /// column reuses it too when it exists. Otherwise a new page is started, its record is built
    /// and its frames are laid out. Returns null when no page can be started.
    /// </summary>
    BoundingBoxBase IPageLayoutContext.__n3da251c27c990df90f142a57()
    {
        var setup = section.axuk();

        BoundingBoxBase bounds = null;

        if (columnIndex == 0)
        {
            if (isSectionStart && setup.GetTileGrid() == SectionBreakKind.Continuous)
            {
                bounds = continuationBounds;

                // If the setup changed since the last page box, the existing box is widened to a
                // fresh box's X and width. Its height runs from the leftover top to the lower of
                // the leftover bottom and the fresh box bottom.
                if (bounds != null && !ReferenceEquals(sectionSetup, section.axuk()))
                {
                    // pageNumber has never been incremented at this point.

                    var box = pageBoxes[pageNumber];
                    var freshBox = CreatePageBox(displayPageNumber);

                    box.SetLineBrush(new(

                        freshBox.__n8c526edff365a6ed35d99fa7().GetX(), bounds.__n0e34baca6f5bb7676b357ab8(), freshBox.__n8c526edff365a6ed35d99fa7().GetWidth(),

                        System.Math.Max(bounds.__n0e34baca6f5bb7676b357ab8() + bounds.GetHeight(), freshBox.__n8c526edff365a6ed35d99fa7().GetBottom()) - bounds.__n0e34baca6f5bb7676b357ab8()));
                }
            }

            // A non-continuous section start restarts the within-section count at 1; every other
            // request increments it.
            if (isSectionStart && setup.GetTileGrid() != SectionBreakKind.Continuous)

                sectionPageNumber = 1;

            else

                sectionPageNumber++;

            if (bounds == null)
            {
                // A false result here means the page budget is exhausted, and the null result ends
                // the layout.
                if (!TryStartNewPage(false))

                    return null;

                BeginPageNameTable();

                if (!pageBoxes.ContainsKey(pageNumber))

                    pageBoxes.Add(pageNumber, CreatePageBox(displayPageNumber));

                // Frames are laid out after the record exists, because they take its NameTable3
                // and the current parity key.
                LayoutPageFrames();

                isColumnContinuation = false;
            }
        }
        else if (continuationBounds != null)
        {
            bounds = continuationBounds;

            sectionPageNumber = 1;
            isColumnContinuation = true;
        }

        // Only the first request of a section is treated as a section start.
        isSectionStart = false;

        var area = GetContentArea();

        // When reusing an area, the content area's left and width are kept and the vertical extent
        // comes from the reused bounds.
        area = bounds == null ? area

                              : new Rectangle2(

                                    area.GetLeft(),
                                    bounds.__n0e34baca6f5bb7676b357ab8(),
                                    area.__nc4b9d14dbab6598351e501c1(),
                                    bounds.GetHeight());

        return SelectColumn(area, setup.GetFrames(), setup.GetIsTiled());
    }

    /// <summary>
    /// Moves the box area's top below the primary frame and its bottom above the secondary frame,
    /// and reports which side moved.
    /// </summary>
    private static void FitFrames(FilterState box, ImageState setup, double primaryHeight, double secondaryHeight, out bool topAdjusted, out bool bottomAdjusted)
    {
        topAdjusted = false;
        bottomAdjusted = false;

        var area = box.__n8c526edff365a6ed35d99fa7();

        // For example, with Gamma 36 and a primary height of 50, an area top of 72 moves to 86.
        // The move happens only when XResolution is not negative.
        if (primaryHeight > 0 && setup.GetXResolution() >= 0 && area.GetTop() <= (primaryHeight + setup.GetGamma()))
        {
            box.SetLineBrush(new(GeometryHelpers.CreateVector(area.GetX(), primaryHeight + setup.GetGamma()), area.GetBottomRight()));

            topAdjusted = true;
        }

        area = box.__n8c526edff365a6ed35d99fa7();

        // For example, with a page height of 842, Brightness 36 and a secondary height of 40, an
        // area bottom of 770 moves to 766.
        if (secondaryHeight > 0 && box.GetBaseStateSource().GetHeight() - area.GetBottom() < (secondaryHeight + setup.GetBrightness()))
        {
            box.SetLineBrush(new(area.GetTopLeft(), GeometryHelpers.CreateVector(area.GetRight(), box.GetBaseStateSource().GetHeight() - (secondaryHeight + setup.GetBrightness()))));

            bottomAdjusted = true;
        }
    }

    private Rectangle2 GetContentArea()
    {
        var box = GetPageBox(pageNumber);

        // Below level 15 the box area is used as it is, with no refit.
        if (renderState.GetLevel() < 15)

            return Rectangle2.FromSource(box.__n8c526edff365a6ed35d99fa7());

        // Refits against the cached frame heights for the current page, then subtracts the box's
        // bottom bound when it is positive.
        FitFrames(box, section.axuk(), GetPrimaryFrameHeight(), GetSecondaryFrameHeight(), out _, out _);

        var area = box.__n8c526edff365a6ed35d99fa7();

        if (box.GetBottomBound() > 0)
        {
            area = new(area.GetX(), area.GetY(), area.GetWidth(), area.GetHeight() - box.GetBottomBound());
        }

        return Rectangle2.FromSource(area);
    }

    private BoundingBoxBase SelectColumn(BoundingBoxBase bounds, ColumnSlot[] columns, bool rightToLeft)
    {
        // With no column slots or a single one, the whole area is used.
        if (columns == null || columns.Length == 1)
        {
            SetContentBounds(bounds);

            return bounds;
        }

        var column = new Rectangle2(
            rightToLeft ? GetColumnLeftRtl(bounds, columns) : GetColumnLeft(bounds, columns), bounds.__n0e34baca6f5bb7676b357ab8(),
            columns[columnIndex].ahvw(), bounds.GetHeight());

        SetContentBounds(column);

        return column;
    }

    /// <summary>
    /// Sums the width (ahvw) and gap (ahvx) of every earlier column. For example, a left of 72 with
    /// a 200 width and 20 gap puts column 1 at 292.
    /// </summary>
    private double GetColumnLeft(BoundingBoxBase bounds, ColumnSlot[] columns)
    {
        var left = bounds.GetLeft();

        for (var i = 0; i < columnIndex; i++)
        {
            var column = columns[i];

            left += column.ahvw() + column.ahvx();
        }

        return left;
    }

    private double GetColumnLeftRtl(BoundingBoxBase bounds, ColumnSlot[] columns)
    {
        // Right-to-left starts from the right edge. For example, a left of 72 with a width of 440
        // gives 512, and column 0 of width 200 then starts at 312.
        var left = bounds.GetLeft() + bounds.__nc4b9d14dbab6598351e501c1();

        for (var i = 0; i < columnIndex; i++)
        {
            var column = columns[i];

            left -= column.ahvw() + column.ahvx();
        }

        left -= columns[columnIndex].ahvw();

        return left;
    }

    /// <summary>
    /// Copies the bounds onto the current page box that later layout reads.
    /// </summary>
    private void SetContentBounds(BoundingBoxBase bounds)
    {
        var box = GetPageBox(pageNumber);

        box.SetLeftBound(bounds.GetLeft());
        box.SetTopBound(bounds.__nc4b9d14dbab6598351e501c1());
        box.SetRightBound(bounds.__n0e34baca6f5bb7676b357ab8());
    }

    BoundingBoxBase IPageLayoutContext.__nbe618e0d960ba3072e6e0e48()
    {
        // Requires the next page's box to exist already; otherwise GetPageBox throws.
        var area = GetPageBox(pageNumber + 1).__n8c526edff365a6ed35d99fa7();

        return new Rectangle2(area.GetX(), area.GetY(), area.GetWidth(), area.GetHeight());
    }

    private void BeginPageNameTable()
    {
        currentNameTable = new(andm)
               {
                   lifetime = pageNumber,

                   slack = sectionNumber,

                   hits = sectionPageNumber
               };

        // At a section start or a column continuation, a set GetTransparentIndex replaces the
        // displayed number. For example, 10 becomes 10, or 11 for a column continuation.
        if (isSectionStart || isColumnContinuation)

            if (section.axuk().GetTransparentIndex() != null)

                displayPageNumber = section.axuk().GetTransparentIndex().Value + (isColumnContinuation ? 1 : 0);

        currentNameTable.baseOffset = displayPageNumber;
    }

    void IPageLayoutContext.__nd7fd3dc502316953d5c8ac05(IList<RenderedItem> items)
    {
        // Items are appended to the page's list. A List argument is stored as the same instance,
        // and other lists are copied.
        if (pageItems.TryGetValue(pageNumber, out var existing))

            existing.AddRange(items);

        else

            pageItems.Add(pageNumber, items as List<RenderedItem> ?? new(items));

        if (!pageBoxes.ContainsKey(pageNumber))

            pageBoxes.Add(pageNumber, CreatePageBox(displayPageNumber));

        // The record is stored only once items exist, which is why pages without items fall back
        // to currentNameTable.
        pageNameTables[pageNumber] = currentNameTable;
    }

    private FilterState CreatePageBox(int page)
    {
        // Remembers the setup used, so the next section can tell whether it changed.
        var setup = sectionSetup = section.axuk();

        var width = setup.GetOffsetX();
        var height = setup.GetOffsetY();

        var leftMargin = setup.GetMarginLeft();
        var rightMargin = setup.GetMarginTop();

        // The top margin is the absolute value of XResolution, while frame layout reads the signed
        // value.
        var topMargin = System.Math.Abs(setup.GetXResolution());
        var bottomMargin = setup.GetYResolution();

        var size = new DoubleSize(width, height);

        // If margins are too large, content size will be too small or negative.
        // To prevent it, deduct the margins from paper dimensions.
        width -= (rightMargin + leftMargin);
        height -= (topMargin + bottomMargin);

        // Margins larger than the paper make the layout impossible, so an exception is thrown.
        if (width < 0 || height < 0)

            throw new ArgumentException(ResourceStrings.ResolveString(1898335302));

        // Mirrored setups put GetMarginTop on the left of even displayed pages.
        var left = setup.GetIsDirty() ? page % 2 == 0 ? rightMargin : leftMargin : leftMargin;

        var area = new PreciseRect(left, topMargin, width, height);

        return new FilterState(size, area, renderState.IsDeepLevel());
    }

    private bool NeedsBlankPage()
    {
        // No blank page is ever needed before the first page.
        if (pageNumber == 0)

            return false;

        var nextPage = pageNumber + 1;

        var setup = section.axuk();

        var breaksToEven = setup.GetTileGrid() == SectionBreakKind.BreakEvenPage;

        // For example, with pageNumber 3 and an odd-page break, the next page is 4, which is even,
        // so a blank page is added and the section starts on page 5.
        if (setup.GetTileGrid() == SectionBreakKind.BreakOddPage)

            return (nextPage & 1) == 0;

        return breaksToEven && nextPage % 2 == 1;
    }

    /// <summary>
    /// A blank page advances the counters but gets no box, record or items.
    /// </summary>
    public bool TryInsertBlankPage()
    {
        if (!TryStartNewPage(false))

            return false;

        blankPages.Add(pageNumber, null);

        return true;
    }

    public bool TryStartNewPage(bool createBox)
    {
        // The budget value is decremented and written back before the check, so a failed call
        // still lowers it.
        var remaining = budget.vhi();

        budget.vhj(remaining - 1);

        if (remaining <= 0)

            return false;

        // The second budget counter is decremented only after the first check passes.
        remaining = budget.vhk();

        budget.vhl(remaining - 1);

        pageNumber++;

        displayPageNumber++;

        // The box is created here only on request; other callers create it when a layout request
        // or items need it.
        if (createBox && !pageBoxes.ContainsKey(pageNumber))

            pageBoxes.Add(pageNumber, CreatePageBox(displayPageNumber));

        return true;
    }

    /// <summary>
    /// Enumerable.Max throws InvalidOperationException when no page has a record.
    /// </summary>
    internal int GetMaxPageNumber()

        => pageNameTables.Select(static entry => entry.Key).Max();

    internal bool HasPageRecord(int page) => pageNameTables.ContainsKey(page);

    internal NameTable3 GetPageRecord(int page) => pageNameTables[page];

    RenderCommands IPageLayoutContext.__n150226d2666f3408fbb3b807(LayoutSource source) => source.qjq();

    internal bool IsBlankPage(int page) => blankPages.ContainsKey(page);

    /// <summary>
    /// Returns the first match across page records, in the dictionary's enumeration order.
    /// </summary>
    internal bool TryFindPageEntry(string name, out NameTable3.NameEntry entry)
    {
        foreach (var table in pageNameTables.Values)
        {
            if (table.TryGetEntry(name, out entry))

                return true;
        }

        entry = default;

        return false;
    }

    private enum PageParity
    {
        First,
        OddPage,
        Even
    }
}

/// <summary>
/// Holds a PDF point and rectangle with plain accessors; ToString joins both with resolved resource
/// text.
/// </summary>
internal sealed class PlacementInfo
{
    private PdfPoint position;
    private PdfRectangle bounds;

    public PdfPoint GetPosition() => position;

    public void SetPosition(PdfPoint value) => position = value;

    public PdfRectangle GetBounds() => bounds;

    public void SetBounds(PdfRectangle value) => bounds = value;

    public override string ToString() => ResourceStrings.ResolveString(1898147842) + GetPosition() + ResourceStrings.ResolveString(1898147880) + GetBounds() + ResourceStrings.ResolveString(1898379879);
}
