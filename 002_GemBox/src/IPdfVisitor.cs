using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Numerics;

#nullable disable

internal sealed partial class IPdfVisitor : ResourceHolder<LayoutItem, ItemWrapper, ddz>
{
    /// <summary>
    /// Formatting is the first member and so the default, which means every layout callback runs
    /// under formatting rules until prepareRendering switches to Rendering; getLineStartX,
    /// getFieldText, getJustifySpacing, skipWidthTracking, getBottomBorderWidth and
    /// layoutCarriageReturn all branch on this value.
    /// </summary>
    private enum LayoutPhase
    {
        Formatting,
        Rendering
    }

    /// <summary>
    /// Outcome of each layout callback. Continue places the element on the current line; Ignore
    /// lets it pass without ending anything; NewLine and NewLineBecauseOfFrame end the line, the
    /// latter when a floating frame blocks the rest of it; NewArea means the remaining area is too
    /// short; NeedsReformatting means the set of placed frames changed. measureUntilTab stops at
    /// anything other than Continue or Ignore.
    /// </summary>
    public enum VisitResult
    {
        Ignore,
        Continue,
        NewLine,
        NewLineBecauseOfFrame,
        NewArea,
        NeedsReformatting
    }

    /// <summary>
    /// A stretch of line elements drawn in one direction. Only the element count and the summed
    /// advance are kept: renderBidiRuns uses the count to render that many elements from the
    /// current cursor, and the width to jump the pen across runs that go against the paragraph
    /// direction.
    /// </summary>
    private sealed class BidiRun
    {
        private int elementCount;
        private double runWidth;
        private readonly bool isRtl;

        public BidiRun(bool isRightToLeft)
        {
            isRtl = isRightToLeft;
        }

        public int getElementCount()
        {
            return elementCount;
        }

        public void setElementCount(int count)
        {
            elementCount = count;
        }

        public double getRunWidth()
        {
            return runWidth;
        }

        public void setRunWidth(double width)
        {
            runWidth = width;
        }

        public bool isRtlRun()
        {
            return isRtl;
        }

        /// <summary>
        /// The item itself is not stored; runs are consumed in order, so the count alone says how
        /// many following elements belong to the run.
        /// </summary>
        public void addElement(BidiItem item)
        {
            int count = getElementCount();
            setElementCount(count + 1);
            setRunWidth(getRunWidth() + item.getAdvance());
        }
    }

    private sealed partial class BidiItem
    {
        /// <summary>
        /// Mutable because the first pass of buildBidiRuns rewrites European numbers that follow a
        /// left-to-right strong item to LeftToRight.
        /// </summary>
        private FontHandle2 direction;
        private readonly double advance;

        /// <summary>
        /// The element is kept in ouf so buildBidiRuns can check whether the item is a tab
        /// character.
        /// </summary>
        public BidiItem(FontHandle2 itemDirection, double itemAdvance, ContentElement2 element)
        {
            setDirection(itemDirection);
            advance = itemAdvance;
            ouf = element;
        }

        public FontHandle2 getDirection()
        {
            return direction;
        }

        public void setDirection(FontHandle2 value)
        {
            direction = value;
        }

        public double getAdvance()
        {
            return advance;
        }

        public ContentElement2 getElement()
        {
            return ouf;
        }
    }

    /// <summary>
    /// Passed by ref through appendText so the label's elements and the body's elements add to the
    /// same text. builder is rebuilt by concatenation, and lastWasBreak starts true so a tab or
    /// line break before any text adds nothing.
    /// </summary>
    private struct TextCollectState
    {
        [System.Diagnostics.DebuggerBrowsable(
             System.Diagnostics.DebuggerBrowsableState.Never)]
        public bool lastWasBreak;
        [System.Diagnostics.DebuggerBrowsable(
             System.Diagnostics.DebuggerBrowsableState.Never)]
        public IPdfVisitor owner;
        [System.Diagnostics.DebuggerBrowsable(
             System.Diagnostics.DebuggerBrowsableState.Never)]
        public string builder;
    }

    private sealed partial class FrameFilter
    {
        /// <summary>
        /// When true, matchesFrame accepts frames whatever the kind of their owner's section; when
        /// false, only frames whose owner section kind is Paragraph qualify.
        /// removeOverlappingFrames sets it to true.
        /// </summary>
        public bool includeAll;
        public PreciseRect filterRect;
        public Func<FloatingObject, bool> framePredicate;

        public FrameFilter() { }

        /// <summary>
        /// True when the frame's jjd() is set, its owner passes the section-kind test and its
        /// bounds nearly equal filterRect; used with placedFrames.Any to find a frame that occupies
        /// exactly the layout area.
        /// </summary>
        internal bool matchesFrame(FloatingObject frame)
        {
            if (frame.jjd() && (includeAll || frame.jir().GetSection().ahsl() == ParagraphKind.Paragraph))
            {
                return frame.Bounds().NearlyEquals(filterRect);
            }

            return false;
        }

        /// <summary>
        /// Used as a cached Func predicate; because it reads ouy at call time, reassigning ouy
        /// while walking back through elements retargets the same delegate.
        /// </summary>
        internal bool matchesOwner(FloatingObject frame)
        {
            return frame.jir() == ouy;
        }
    }

    /// <summary>
    /// Totals for the current segment, the elements laid out since setSegmentStart last received an
    /// element. placeWidth takes them back out of the line when it hyphenates, and getLineEnd
    /// removes them when the segment moves whole to the next line.
    /// </summary>
    private double segmentAdvance;
    private double segmentWidth;
    private int segmentSpaceCount;
    private bool segmentStartsLine;
    /// <summary>
    /// Number of consecutive committed lines ending in an optional hyphen or a '-' character;
    /// placeWidth stops hyphenating once it reaches the hyphenator's GetMinimumWidth value, and
    /// zero there means no limit.
    /// </summary>
    private int consecutiveHyphenLines;
    private bool movedAroundFrame;
    /// <summary>
    /// isHyphenating is true while placeWidth re-lays a segment after a successful Hyphenate call;
    /// hyphenApplied records that layoutOptionalHyphen has already kept a hyphen during that pass.
    /// </summary>
    private bool isHyphenating;
    private bool hyphenApplied;
    /// <summary>
    /// Advance and width added by the hyphen last kept in hyphenation mode, so layoutOptionalHyphen
    /// can subtract them before recording another one.
    /// </summary>
    private double hyphenAdvance;
    private double hyphenWidth;
    private LayoutPhase phase;
    private bool showLineNumbers;
    private bool lineNumbersOnRight;
    private double lineNumberDistance;
    private int lineNumberInterval;
    private bool isInSection;
    private bool isPageSection;
    private bool probingEmptyLine;
    /// <summary>
    /// lineAdvance sums placed item widths without spaces and is what getJustifySpacing distributes
    /// against; lineWidth also includes spaces once later content commits them, and during
    /// rendering it drives getAlignedStartX.
    /// </summary>
    private double lineAdvance;
    private int lineSpaceCount;
    private double lineWidth;
    private bool isFirstLine;
    private bool isLastLine;
    private Occurrence occurrence;
    /// <summary>
    /// lineRange.Start is used as the line height throughout, and lineRange.bdir as the baseline
    /// distance below the line top in getBaselineY; boundsTracker is the metrics state that
    /// produced the range and is written together with it by setLineRange and resetLineRange.
    /// </summary>
    private DoubleRange lineRange;
    private BoundsTracker boundsTracker;
    /// <summary>
    /// Height of an empty line that would clear the frame blocking the start of the current line;
    /// set by placeWidth and checkFrameCollision, consumed by applyPendingFrameOffset, and cleared
    /// at the start of every placeWidth call.
    /// </summary>
    private double? pendingFrameOffset;
    private bool keepLineRange;
    private bool pendingKeepLineRange;
    private BoundingBoxBase layoutArea;
    private double currentY;
    private double currentX;
    private double minimumLeftBound;
    /// <summary>
    /// Copied into each committed line; set by tabs in justified paragraphs and by fields. While
    /// set, an optional hyphen that ends the line takes its width during formatting. commitLine
    /// clears it after storing the line.
    /// </summary>
    private bool forceTrailingSpace;
    private bool isReformatting;
    private double maxElementWidth;
    /// <summary>
    /// Frames placed while laying out the current line; startNewLine clears the list and
    /// removeOverlappingFrames inspects it.
    /// </summary>
    private List<FloatingObject> placedFrames;
    /// <summary>
    /// One entry per tab that received a gap on the line, in order; rendering replays them through
    /// nextTabGap and tabIndex, so recording and replay must visit the tabs in the same order.
    /// </summary>
    private IList<gq> tabGaps;
    /// <summary>
    /// False while rendering elements before the line's last tab (bdwa); justification spacing and,
    /// in justified rendering, width tracking apply only after that tab.
    /// </summary>
    private bool pastLastTab;
    private double lastTabEnd;
    private bool clipLines;
    private bool isMeasuring;
    private double labelOffset;
    private double maxLineWidth;
    private double maxContentWidth;
    /// <summary>
    /// Whether the pen is at the start of a line; placeWidth, layoutLineBreak and
    /// layoutFloatingShape treat the first item on a line specially.
    /// </summary>
    private bool isLineStart;
    private bool inLabel;
    private bool skipLeadingSpace;
    private bool pendingSkipLeadingSpace;
    private bool isRightToLeftRun;
    private bool inTabLookahead;
    /// <summary>
    /// Floating-frame geometry for the layout, null when there is none; most frame checks return
    /// early without it.
    /// </summary>
    private IGeometryProcessor frameGeometry;
    private int pageIndex;
    private bool isLookingAhead;
    private BoxLayout boxLayout;
    private LayoutSource frameFormat;
    /// <summary>
    /// Shared cell geometry for lines starting with a read-only run, computed once by
    /// computeUniformCells: the widest run text across lines and the leftmost aligned start.
    /// </summary>
    private double? uniformStartX;
    private double? uniformCellWidth;
    /// <summary>
    /// Starts true and is cleared by computeUniformCells when any line holds more than one run;
    /// renderGlyphRun centers uniform runs inside their cell only when it is false.
    /// </summary>
    private bool isSingleElementLine = true;
    private int tabIndex;
    private PreciseRect hyperlinkRect;
    /// <summary>
    /// Space width not yet counted in the line: placeWidth adds it when later content fits, so
    /// spaces at the line end do not reach lineWidth. lastSpaceWidth is the width of the most
    /// recent space, used to turn the pending width back into a count.
    /// </summary>
    private double pendingSpaceWidth;
    private double lastSpaceWidth;
    private TextStyle cachedStyle;
    /// <summary>
    /// An underline is not drawn per element: startUnderline records where it begins, and
    /// drawUnderline emits one line from underlineStartX when the stroke changes or the line ends.
    /// </summary>
    private Stroke underlineStroke;
    private bool underlineDouble;
    private double underlineOffset;
    private double underlineStartX;
    private double underlineY;
    /// <summary>
    /// Per-line factor set by fitToWidth in renderLine and applied to text sizes in scaleWidth; 1
    /// means no squeezing.
    /// </summary>
    private double fitScale = 1d;

    public IPdfVisitor() { }

    private ContentElement2 getSegmentStart()
    {
        return okp;
    }

    /// <summary>
    /// Starting a segment resets its totals and records whether it began at the line start. Passing
    /// null ends the current segment, which spaces, tabs, breaks and objects do so that a following
    /// word starts its own segment.
    /// </summary>
    private void setSegmentStart(ContentElement2 element)
    {
        okp = element;
        segmentAdvance = 0;
        segmentWidth = 0;
        segmentSpaceCount = 0;
        segmentStartsLine = isLineStart;
    }

    /// <summary>
    /// Null unless an ancestor found by FindFivAncestor supplies a value; when present,
    /// applySpacing pads each character up to this width.
    /// </summary>
    private double? getFixedCharWidth()
    {
        return AncestorExtensions.FindFivAncestor(GetResource())?.axuk().GetExposureTime();
    }

    private List<FloatingObject> getPlacedFrames()
    {
        return placedFrames ?? (placedFrames = new List<FloatingObject>());
    }

    /// <summary>
    /// Built once from the resource and cached, so later calls return the same instance and any
    /// change to the resource after the first call is not picked up.
    /// </summary>
    public override LayoutSource CreateFrameFormat()
    {
        if (frameFormat == null)
        {
            var visitor = this;
            var format = new LayoutSource();

            format.qjr(GetResource().GetSpacing().GetAntiAlias() ? RenderCommands.Third : RenderCommands.None);
            format.qjd(GetResource().GetLeadingSpace());
            format.qjh(GetResource().GetLeadingSpaceValue());
            format.qjf(GetResource().GetTrailingOffset());
            format.qjj(GetResource().GetTrailingSpace());
            format.qjb(GetResource().GetSpacing().GetOverprint());
            format.qiz(GetResource().GetSpacing().GetStencil());

            visitor.frameFormat = format;
        }

        return frameFormat;
    }

    /// <summary>
    /// Unlike RestoreFrameLayout, this installs a new ItemWrapper, so layout starts on an empty
    /// wrapper; the two flags set on its line collection come from the spacing's GetAutoClose and
    /// GetPinned.
    /// </summary>
    protected override void BeginFrameLayout(IGeometryProcessor geometry)
    {
        frameGeometry = geometry;

        var container = GetResource().bdcs().belf();

        isPageSection = container is PageSection;

        isInSection = isPageSection ||
              container is ConfigurableElement;

        var wrapper = new ItemWrapper(GetResource());
        wrapper.ajws().ajiz = GetResource().GetSpacing().GetAutoClose();
        wrapper.ajws().ajjb = GetResource().GetSpacing().GetPinned();

        SetWrapper(wrapper);
    }

    /// <summary>
    /// Keeps the current wrapper and its lines; line numbering settings are read only when the
    /// container is a PageSection.
    /// </summary>
    protected override void RestoreFrameLayout(IGeometryProcessor geometry, IGeometryProcessor previous)
    {
        frameGeometry = geometry;

        var container = GetResource().bdcs().belf();

        if (container is PageSection section)
        {
            isPageSection = true;

            var state = section.axuk();
            // Numbering is on when GetColorProfile is nonzero; GetIsTiled puts numbers on the
            // right, GetScale is the distance, and GetHeight the interval used as the modulus in
            // drawLineNumber.
            showLineNumbers = state.GetColorProfile() != 0;
            lineNumbersOnRight = state.GetIsTiled();
            lineNumberDistance = state.GetScale();
            lineNumberInterval = state.GetHeight();
        }

        isInSection = isPageSection ||
              container is ConfigurableElement;
    }

    /// <summary>
    /// The context's bqvy is replaced by this section's box layout for the duration and put back at
    /// the end. prepareRendering must run first because it switches the phase and places the
    /// starting cursor, and background and borders are drawn before the lines so text lands on top
    /// of them.
    /// </summary>
    public override void RenderSection(DrawingContext3 context)
    {
        var previousMeasurer = context.bqvy;
        context.bqvy = boxLayout = GetResource().bdcs().belf().GetSecondary();

        pageIndex = context.PageNumber;

        prepareRendering();

        // Only levels 1 and above produce a bookmark, and only when the context asks for bookmarks
        // from headings.
        var headingLevel = (int)GetResource().GetSpacing().GetFillRule();

        if (headingLevel >= 1 && context.CreateBookmarksUsingHeadings)
        {
            context.AddBookmark(headingLevel, collectHeadingText());
        }

        drawBackground(context);
        drawBorders(context);

        var lines = GetWrapper().ajws();
        var reversed = GetWrapper().Metrics().qjo() == TextDirection.TopToBottomEastAsianLeft;

        for (var index = 0; index < lines.ajju(); index++)
        {
            var lineIndex = reversed ? lines.ajju() - 1 - index : index;

            var line = lines.ajjv(lineIndex);
            
            // Refers to the stored order, not the drawing order, so reversal does not change which
            // line gets the bottom border or is exempt from justification.
            isLastLine = lineIndex == lines.ajju() - 1;
            lastTabEnd = 0;

            // Lines flagged bdvy are measured again by reformatLine with rendering-phase state
            // before being drawn; the rebuilt line is used only for this drawing pass and is not
            // stored back.
            if (line.bdvy)
            {
                line = reformatLine(line);
            }

            renderLine(context, line);
        }

        context.bqvy = previousMeasurer;
    }

    /// <summary>
    /// The field builds its own text; the first argument passed is whether rendering is under way.
    /// </summary>
    internal string getFieldText(SpecialRun field)
    {
        return field.annx(phase == LayoutPhase.Rendering,
            antv(),
            antt().vhx());
    }

    /// <summary>
    /// Heading text for bookmarks: the label's elements (GetFrame) come first, then the paragraph's
    /// own, both added through appendText, which caps the length.
    /// </summary>
    private string collectHeadingText()
    {
        var state = new TextCollectState();

        state.owner = this;
        state.builder = string.Empty;
        state.lastWasBreak = true;

        if (GetResource().GetFrame() != null)
        {
            appendText(GetResource().GetFrame().Elements, ref state);
        }

        appendText(GetResource().Elements, ref state);

        return state.builder;
    }

    /// <summary>
    /// Lays out a tab character: finds the next stop, moves the pen to the stop's resolved
    /// position, records the gap in tabGaps and remembers the tab in omh as the line's last tab. A
    /// line break is requested when no stop remains or the text after the tab overflows while
    /// wrapping is on; NewArea when the line height no longer fits.
    /// </summary>
    private VisitResult layoutTab(fwq tab)
    {
        LayoutElement previous;

        // While measuring, a tab preceded only by other tabs back to the first element takes no
        // width: the walk back returns Continue on reaching null.
        if (isMeasuring)
        {
            previous = oly?.aerh();

            while (true)
            {
                if (previous == null)
                {
                    return VisitResult.Continue;
                }

                if (previous is not fwq || ((fwq)previous).baum() != CharacterKind.Tab)
                {
                    break;
                }

                previous = previous.aerh();
            }
        }

        // Tabs in justified paragraphs mark the line with forceTrailingSpace when it is committed.
        if (GetResource().GetSpacing().GetBlendMode() == TextAlignment2.Justify)
        {
            forceTrailingSpace = true;
        }

        if (getAvailableArea(lineRange.Start) == null)
        {
            return VisitResult.NewArea;
        }

        // findNextTabStop returns true only through findDefaultTabStop when the default interval
        // is zero; the tab is then marked with bauo(true) and placed with no width.
        if (findNextTabStop(out var tabStop))
        {
            tab.bauo(true);

            return VisitResult.Continue;
        }

        // No stop lies to the right of the pen: with wrapping the tab moves to a new line, or to a
        // new area if the line height plus bottom border does not fit.
        if (isWordWrapEnabled() && !tabStop.HasValue)
        {
            if (getAvailableArea(measureLineRange(false, out _).Start + getBottomBorderWidth()) == null)
            {
                return VisitResult.NewArea;
            }

            return VisitResult.NewLine;
        }

        if (tabStop.HasValue)
        {
            var stop = tabStop.Value;
            var startX = currentX;

            currentX = resolveTabPosition(stop, out var overflows);

            // Right and center stops can resolve left of the pen when the following text is too
            // wide; the pen is then kept and the next default stop after the pen is tried, with
            // the same no-stop handling as above.
            if (currentX < startX)
            {
                currentX = startX;

                if (findDefaultTabStop(out tabStop, 0)) 
                {
                    tab.bauo(true);

                    return VisitResult.Continue;
                }

                if (!tabStop.HasValue)
                {
                    if (isWordWrapEnabled() && !isLineStart)
                    {
                        if (getAvailableArea(measureLineRange(false, out _).Start + getBottomBorderWidth()) == null)
                        {
                            return VisitResult.NewArea;
                        }

                        return VisitResult.NewLine;
                    }

                    tab.bauo(true);

                    return VisitResult.Continue;
                }

                stop = tabStop.Value;

                currentX = resolveTabPosition(stop, out overflows);
            }

            // overflows comes from measureUntilTab and means the first element after the tab did
            // not fit; with wrapping on the tab goes to the next line.
            if (overflows &&
                isWordWrapEnabled())
            {
                if (getAvailableArea(measureLineRange(false, out _).Start + getBottomBorderWidth()) == null)
                {
                    return VisitResult.NewArea;
                }

                return VisitResult.NewLine;
            }

            // In justified rendering before the last tab the gap is left out of lineWidth,
            // matching skipWidthTracking elsewhere.
            if (!skipWidthTracking())
            {
                lineWidth += currentX - startX;
            }

            // The gap is the distance the pen actually moved; renderTab reads it back in the same
            // order.
            tabGaps.Add(new gq(stop.GetLeader(), currentX - startX));

            if (oly != null)
            {
                omh = (fwq)oly;
            }

            // A line holding only tabs so far has zero height; when the area has a finite height,
            // the current font's line range is applied now, or a zero range if that line would not
            // fit.
            if (lineRange.Start == 0 && layoutArea.GetHeight() < double.MaxValue)
            {
                var range = measureLineRange(false, out var tracker);
                var area = layoutArea.TryResize(currentY, range.Start + getBottomBorderWidth());

                if (area != null)
                {
                    if (getAvailableArea(range.Start + getBottomBorderWidth()) == null)
                    {
                        range = new DoubleRange(0, 0);
                    }
                    setLineRange(range, tracker);
                }
            }

            return VisitResult.Continue;
        }

        return VisitResult.Continue;
    }

    /// <summary>
    /// Decimal stops are resolved by ooc; left, right and center stops by alignToTab.
    /// </summary>
    private double resolveTabPosition(TabStop tabStop, out bool overflows)
    {
        if (tabStop.GetAlignment() == TabAlignment2.Decimal)
        {
            return ooc(tabStop.GetWidth(), out overflows);
        }

        return alignToTab(tabStop.GetWidth(), tabStop.GetAlignment(), out overflows);
    }

    private static bool isLineBreak(ContentElement2 element)
    {
        return element is fwq && (((fwq)element).baum() == CharacterKind.LineBreak ||
                            ((fwq)element).baum() == CharacterKind.ClearedLineBreak);
    }

    /// <summary>
    /// A run is a space when its text equals the resolved resource string that layoutSpace
    /// measures, renderSpace draws and appendText uses as a separator.
    /// </summary>
    private bool isSpaceRun(ContentElement2 element)
    {
        return element is OutlineItem && isSpaceRun((OutlineItem)element);
    }

    internal bool isSpaceRun(OutlineItem run)
    {
        return run.GetName() == ResourceStrings.ResolveString(1898437289);
    }

    /// <summary>
    /// Any bxx element counts as a tab alongside tab characters, so measureUntilTab and
    /// isAtLineEdge stop at both.
    /// </summary>
    private static bool isTabElement(ContentElement2 element)
    {
        return element is fwq && ((fwq)element).baum() == CharacterKind.Tab || element is bxx;
    }

    /// <summary>
    /// Optional and non-breaking hyphens are recognised by comparing run text with two resolved
    /// resource strings; both are measured and drawn using a third resolved string.
    /// </summary>
    private static bool isOptionalHyphen(OutlineItem run)
    {
        return run.GetName() == ResourceStrings.ResolveString(1898335375);
    }

    private static bool isNonBreakingHyphen(OutlineItem run)
    {
        return run.GetName() == ResourceStrings.ResolveString(1898335499);
    }

    /// <summary>
    /// Returns the pen position that aligns the text after the tab with a left, right or center
    /// stop. The width of that text comes from measureUntilTab, run between saveState and
    /// restoreState so the lookahead leaves the cursor and totals as they were. The start X is
    /// returned unchanged when the text overflows or would cross the stop.
    /// </summary>
    private double alignToTab(double position, TabAlignment2 alignment, out bool overflows)
    {
        double result;
        Rectangle2 area;
        double startX;
        ContentElement2 element, segmentStart;
        int spaceCount, segmentSpaces;
        double segmentAdv, segWidth, width, advance, pendingSpace, lastSpace;
        bool skipSpace;
        DoubleRange range;
        BoundsTracker tracker;

        saveState(out element, out segmentStart, out spaceCount, out segmentSpaces, out segmentAdv, out advance, out startX, out segWidth, out width, out pendingSpace, out lastSpace, out skipSpace, out range, out tracker);

        inTabLookahead = true;

        result = startX;

        // Left: the pen is moved to the stop before measuring, so the lookahead measures from
        // where the text will actually start.
        switch (alignment)
        {
            case TabAlignment2.Left:
                currentX = layoutArea.GetLeft() + position;

                overflows = measureUntilTab();

                if (!overflows)
                {
                    result = layoutArea.GetLeft() + position;
                }

                break;
            // Right: the text must end at the stop. Example: area left 0, stop 144, text width 30,
            // pen at 100 gives 114; with text width 50 the text would start at 94, left of the
            // pen, so 100 is returned unchanged.
            case TabAlignment2.Right:
                overflows = measureUntilTab();

                if (!overflows && startX + lineWidth <= layoutArea.GetLeft() + position)
                {
                    result = layoutArea.GetLeft() + position - lineWidth;
                }

                break;
            // Center: the text is centered on the stop but pulled left so it ends no further right
            // than the area's right edge less the end indent.
            case TabAlignment2.Center:
                overflows = measureUntilTab();

                if (!overflows && startX + lineWidth / 2 <= layoutArea.GetLeft() + position)
                {
                    area = getAvailableArea(lineRange.Start);

                    // Example: stop at 300, text width 100, right limit 320: 300 + 50 exceeds 320,
                    // so the text starts at 220 instead of 250.
                    if (layoutArea.GetLeft() + position + lineWidth / 2 > area.GetLeft() + area.__nc4b9d14dbab6598351e501c1() - getEndIndent())
                    {
                        result = area.GetLeft() + area.__nc4b9d14dbab6598351e501c1() - getEndIndent() - lineWidth;
                    }
                    else
                    {
                        result = layoutArea.GetLeft() + position - lineWidth / 2;
                    }
                }

                break;
            default:
                throw new InvalidOperationException();
        }

        restoreState(element, segmentStart, spaceCount, segmentSpaces, segmentAdv, advance, startX, segWidth, width, pendingSpace, lastSpace, skipSpace, range, tracker);

        inTabLookahead = false;

        return result;
    }

    /// <summary>
    /// Snapshot of the cursor and per-line totals that lookahead code changes. segmentStartsLine
    /// and keepLineRange are not in it: restoreState recomputes the former from isLineStart, and
    /// setLineRange clears the latter.
    /// </summary>
    private void saveState(out ContentElement2 savedElement, out ContentElement2 savedSegmentStart, out int savedSpaceCount, out int savedSegmentSpaceCount, out double savedSegmentAdvance, out double savedAdvance, out double savedX, out double savedSegmentWidth, out double savedWidth, out double savedPendingSpace, out double savedLastSpace, out bool savedSkip, out DoubleRange savedRange, out BoundsTracker savedTracker)
    {
        savedElement = oly;
        savedSegmentStart = getSegmentStart();
        savedSpaceCount = lineSpaceCount;
        savedSegmentSpaceCount = segmentSpaceCount;
        savedSegmentAdvance = segmentAdvance;
        savedX = currentX;
        savedSegmentWidth = segmentWidth;
        savedWidth = lineWidth;
        savedAdvance = lineAdvance;
        savedPendingSpace = pendingSpaceWidth;
        savedLastSpace = lastSpaceWidth;
        savedSkip = pendingSkipLeadingSpace;
        savedRange = lineRange;
        savedTracker = boundsTracker;
    }

    /// <summary>
    /// setSegmentStart runs first because it zeroes the segment totals; the saved totals are
    /// written after it.
    /// </summary>
    private void restoreState(ContentElement2 savedElement, ContentElement2 savedSegmentStart, int savedSpaceCount, int savedSegmentSpaceCount, double savedSegmentAdvance, double savedAdvance, double savedX, double savedSegmentWidth, double savedWidth, double savedPendingSpace, double savedLastSpace, bool savedSkip, DoubleRange savedRange, BoundsTracker savedTracker)
    {
        oly = savedElement;
        setSegmentStart(savedSegmentStart);
        lineSpaceCount = savedSpaceCount;
        segmentSpaceCount = savedSegmentSpaceCount;
        segmentAdvance = savedSegmentAdvance;
        currentX = savedX;
        segmentWidth = savedSegmentWidth;
        lineWidth = savedWidth;
        lineAdvance = savedAdvance;
        pendingSpaceWidth = savedPendingSpace;
        lastSpaceWidth = savedLastSpace;
        pendingSkipLeadingSpace = savedSkip;
        setLineRange(savedRange, savedTracker);
    }

    /// <summary>
    /// Lays out the elements after the current tab up to the next tab or line break with lineWidth
    /// zeroed, so lineWidth ends as the width of that text. isLookingAhead makes anchored shapes
    /// return Continue without being placed. Returns true only when it stopped on some other
    /// element before any content or space run was seen, meaning the first element after the tab
    /// did not fit.
    /// </summary>
    private bool measureUntilTab()
    {
        isLookingAhead = true;

        lineWidth = 0;
        lineSpaceCount = 0;
        pendingSpaceWidth = 0;

        // Starts past the tab being resolved; otherwise the loop condition would stop at once.
        if (oly != null && isTabElement(oly))
        {
            oly = oly.afaq();
        }

        var hasContent = false;
        var hasSpace = false;
        var wasLineStart = isLineStart;

        // Ignore results pass but do not clear isLineStart, so elements that take no room leave
        // the line-start state for the next one.
        while (oly != null && (!isLineBreak(oly) && !isTabElement(oly)))
        {
            var result = oly.__n923113057e2fa483a1f5eb58(this);

            if (result != VisitResult.Continue && result != VisitResult.Ignore)
            {
                break;
            }

            hasContent = hasContent || isContentRun(oly);
            hasSpace = hasSpace || isSpaceRun(oly);

            oly = oly.afaq();

            if (result == VisitResult.Continue)
            {
                isLineStart = false;
            }
        }

        // isLineStart is put back because the callers lay out these elements again afterwards.
        isLineStart = wasLineStart;
        isLookingAhead = false;

        if (hasContent)
        {
            return false;
        }

        if (hasSpace)
        {
            return false;
        }

        if (oly == null)
        {
            return false;
        }

        if (isLineBreak(oly))
        {
            return false;
        }

        if (isTabElement(oly))
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Finds the stop for the tab at the pen. Custom stops (GetShadow) are scanned in order for the
    /// first one more than 1E-3 right of the pen, clamped to the right limit with its alignment and
    /// leader kept. On the first line, or for a segment that began the line, a hanging indent can
    /// supply the stop instead; otherwise default stops past the last custom stop at or before the
    /// pen are used. Returns true only when default stops cannot advance.
    /// </summary>
    private bool findNextTabStop(out TabStop? tabStop)
    {
        var spacing = GetResource().GetSpacing();
        double hanging;
        TabStop? next = null;
        double indent;
        var lastPosition = 0d;

        foreach (var stop in spacing.GetShadow())
        {
            if (stop.GetWidth() + layoutArea.GetLeft() > currentX + 1E-3)
            {
                next = stop.GetWidth() > layoutArea.__nc4b9d14dbab6598351e501c1() - getEndIndent() + 1E-3 ? new TabStop(layoutArea.__nc4b9d14dbab6598351e501c1() - getEndIndent(), stop.GetAlignment(), stop.GetLeader()): stop;

                break;
            }

            lastPosition = stop.GetWidth();
        }

        // A negative first-line indent is stored in GetLineWidth, so hanging is positive for a
        // hanging indent.
        hanging = -spacing.GetLineWidth();
        indent = spacing.SelectEvenSegmentValue(antv().baseOffset);

        if (isFirstLine ||
            segmentStartsLine)
        {
            if (useHangingIndentTab(hanging, indent, next))
            {
                double? position = null;

                // If the pen is still left of the hanging point, the stop is at the start indent.
                // The two further branches set fixed positions of -36 and 0 for lines with no
                // custom stops, no hanging amount and nothing placed yet.
                if (hanging > currentX - getLineStartX() + 1E-3)
                {
                    position = indent;
                }
                else if (indent <= -36 &&
                         spacing.GetShadow().Count == 0 &&
                         hanging == 0 &&
                         lineAdvance == 0)
                {
                    position = -36;
                }
                else if (segmentStartsLine &&
                         indent < 0 &&
                         spacing.GetShadow().Count == 0 &&
                         hanging == 0 &&
                         lineAdvance == 0)
                {
                    position = 0;
                }

                if (position.HasValue)
                {
                    // Example: indent 36, hanging 18, no gap recorded yet, GetLineOpacity 0: the
                    // stop lies 54 from the area left. GetLineOpacity is subtracted only for the
                    // first tab of the line.
                    tabStop = new TabStop(position.Value + hanging - (tabGaps.Count == 0 ? spacing.GetLineOpacity() : 0d));

                    return false;
                }
            }
        }

        if (next.HasValue)
        {
            tabStop = next;

            return false;
        }

        // No custom stop lies right of the pen; default stops start beyond the last custom one.
        return findDefaultTabStop(out tabStop, lastPosition);
    }

    /// <summary>
    /// Steps through multiples of the default interval ooh() up to the right limit and picks the
    /// first one beyond both minimum and the pen. Example: interval 36, area left 0, pen at 50,
    /// minimum 0: 36 is rejected and 72 chosen. Returns false with no stop when no multiple fits
    /// before the limit.
    /// </summary>
    private bool findDefaultTabStop(out TabStop? tabStop, double minimum)
    {
        var interval = ooh();
        var position = interval;

        while (position <= layoutArea.__nc4b9d14dbab6598351e501c1() - getEndIndent())
        {
            if (position > minimum &&
                position + layoutArea.GetLeft() > currentX + 1E-3)
            {
                tabStop = new TabStop(position);

                return false;
            }

            // With a zero interval position never advances, so the search ends here and reports it
            // with true and no stop.
            if (interval == 0)
            {
                tabStop = null;

                return true;
            }

            position += interval;
        }

        tabStop = null;

        return false;
    }

    /// <summary>
    /// Decides whether the hanging indent supplies the first-line tab stop: never inside the label,
    /// never for a positive first-line indent, and, when a custom stop exists, only if there is a
    /// hanging amount and that stop lies beyond hanging plus indent.
    /// </summary>
    private bool useHangingIndentTab(double hanging, double indent, TabStop? next)
    {
        if (inLabel)
        {
            return false;
        }

        if (hanging < 0)
        {
            return false;
        }

        if (next.HasValue)
        {
            if (hanging == 0 || next.Value.GetWidth() <= hanging + indent)
            {
                return false;
            }
        }

        return true;
    }

    private FilterState getPageFilter()
    {
        return antt().vhx().anfn(pageIndex);
    }

    /// <summary>
    /// During formatting the line start is the available area's left edge plus the start indent;
    /// during rendering it depends on alignment and the current lineWidth, so renderLine must set
    /// lineWidth before asking for it.
    /// </summary>
    private double getLineStartX()
    {
        if (phase == LayoutPhase.Formatting)
        {
            return getAvailableArea(lineRange.Start).GetLeft() + getStartIndent();
        }

        return getAlignedStartX(lineWidth);
    }

    /// <summary>
    /// Uses the laid-out bounds narrowed to the current line where possible; GetHasCustomBounds
    /// selects the mirrored calculation, which returns the right end the line is drawn leftwards
    /// from.
    /// </summary>
    private double getAlignedStartX(double width)
    {
        var bounds = GetWrapper().Metrics().qjm();
        var area = bounds.TryResize(currentY, lineRange.Start);

        if (area != null)
        {
            bounds = area;
        }

        if (GetResource().GetSpacing().GetHasCustomBounds())
        {
            return getRightToLeftStartX(bounds, width);
        }

        return getLeftToRightStartX(bounds, width);
    }

    /// <summary>
    /// On the first line the label's width is added to the used width for labels in the Left
    /// category and half of it for Center, so alignment accounts for the label drawn in front.
    /// </summary>
    private double getLeftToRightStartX(BoundingBoxBase bounds, double width)
    {
        var left = bounds.GetLeft();
        var used = width;

        if (isFirstLine)
        {
            var label = GetResource().GetFrame();

            if (label != null)
            {
                var labelWidth = GetWrapper().ajws().ajjo();
                var category = label.GetCategory();

                switch (category)
                {
                    case TextAlignment2.Left:
                        used += labelWidth;

                        break;
                    case TextAlignment2.Center:
                        used += labelWidth / 2;

                        break;
                }
            }
        }

        // Justified lines start like left-aligned ones; the extra spacing is added later by
        // getJustifySpacing.
        switch (GetResource().GetSpacing().GetBlendMode())
        {
            case TextAlignment2.Left:
            case TextAlignment2.Justify:
            {
                return left + getStartIndent();
            }
            // Right: text ends at the frame-adjusted right edge less the end indent, nudged 1E-3
            // left. Example: frame from 0 to 400, used 100, end indent 10: start 289.999. If the
            // frame is not wider than the used width, the line starts at the left edge.
            case TextAlignment2.Right:
            {
                var frame = getFrameAdjustedBounds(bounds, width);

                used += getEndIndent();

                if (frame.GetWidth() > used)
                {
                    return frame.GetRight() - used - 1E-3;
                }

                return left;
            }
            // Center: text is centered between the indents inside the frame-adjusted bounds.
            // Example: frame x 0 width 400, start indent 20, end indent 0, used 100: start 160. A
            // line too wide to center starts at the left edge plus the start indent.
            case TextAlignment2.Center:
            {
                var frame = getFrameAdjustedBounds(bounds, width);

                if (getStartIndent() + used + getEndIndent() >= frame.GetWidth())
                {
                    return left + getStartIndent();
                }

                return frame.GetX() + (frame.GetWidth() + getStartIndent() - getEndIndent() - used) / 2;
            }
            default:
            {
                throw new InvalidOperationException();
            }
        }
    }

    /// <summary>
    /// Mirror of getLeftToRightStartX for right-to-left paragraphs; the value returned is the right
    /// end the pen moves leftwards from.
    /// </summary>
    private double getRightToLeftStartX(BoundingBoxBase bounds, double width)
    {
        var left = bounds.GetLeft();
        var used = width;

        if (isFirstLine)
        {
            var label = GetResource().GetFrame();

            if (label != null)
            {
                var labelWidth = GetWrapper().ajws().ajjo();
                var category = label.GetCategory();

                switch (category)
                {
                    case TextAlignment2.Left:
                        used += labelWidth;

                        break;
                    case TextAlignment2.Center:
                        used += labelWidth / 2;

                        break;
                }
            }
        }

        // Right and Justify: the right edge less the start indent, since the start side is on the
        // right.
        switch (GetResource().GetSpacing().GetBlendMode())
        {
            case TextAlignment2.Right:
            case TextAlignment2.Justify:
            {
                var areaWidth = bounds.__nc4b9d14dbab6598351e501c1();

                return bounds.GetLeft() + areaWidth - getStartIndent();
            }
            // Left: when frames have not narrowed the line, the right end is the left edge plus
            // the end indent plus the used width; otherwise the line starts at the right edge less
            // the start indent.
            case TextAlignment2.Left:
            {
                var frame = getFrameAdjustedBounds(bounds, width);

                if (frame.GetWidth() == bounds.__nc4b9d14dbab6598351e501c1())
                {
                    return left + getEndIndent() + used;
                }

                return bounds.GetLeft() + bounds.__nc4b9d14dbab6598351e501c1() - getStartIndent();
            }
            // Center: the same centering as the left-to-right case, shifted by the used width to
            // give the right end; narrowed lines fall back as for Left.
            case TextAlignment2.Center:
            {
                var frame = getFrameAdjustedBounds(bounds, width);

                if (frame.GetWidth() == bounds.__nc4b9d14dbab6598351e501c1())
                {
                    return frame.GetX() + (frame.GetWidth() + getEndIndent() - getStartIndent() - used) / 2 + used;
                }

                return bounds.GetLeft() + bounds.__nc4b9d14dbab6598351e501c1() - getStartIndent();
            }
            default:
            {
                throw new InvalidOperationException();
            }
        }
    }

    /// <summary>
    /// Rendering only, and computed once: after both values are set, later calls return at once.
    /// Every line is scanned, reformatted first when flagged; each OutlineItem raises
    /// uniformCellWidth to its text width, and the line's run count times that width, after
    /// fitting, gives an aligned start X whose minimum becomes uniformStartX.
    /// </summary>
    private void computeUniformCells()
    {
        if (phase == LayoutPhase.Formatting)
        {
            return;
        }

        if (uniformStartX.HasValue &&
            uniformCellWidth.HasValue)
        {
            return;
        }

        new List<double>();

        var lines = GetWrapper().ajws();

        for (var index = 0; index < lines.ajju(); index++)
        {
            var line = lines.ajjv(index);

            if (line.bdvy)
            {
                line = reformatLine(line);
            }

            var count = 0;
            var element = line.bdvr;

            while (element != null)
            {
                var isLast = element == line.bdvs;

                if (element is OutlineItem run)
                {
                    count++;

                    var width = measureText(run.GetName(), getStyleFor(element));

                    if (!uniformCellWidth.HasValue ||
                        uniformCellWidth < width)
                    {
                        uniformCellWidth = width;
                    }
                }

                element = element.afaq();

                if (isLast)
                {
                    break;
                }
            }

            // Example: cell width 20 and 5 runs give 100 before fitting.
            var total = uniformCellWidth.GetValueOrDefault() *
                    count;

            total = fitToWidth(total, out var scale);

            var startX = getAlignedStartX(total);

            if (!uniformStartX.HasValue ||
                uniformStartX > startX)
            {
                uniformStartX = startX;
            }

            if (count > 1)
            {
                isSingleElementLine = false;
            }
        }
    }

    /// <summary>
    /// Without frame geometry the bounds come back unchanged; otherwise frameGeometry.Offset
    /// adjusts them for a line of the given width.
    /// </summary>
    private PreciseRect getFrameAdjustedBounds(BoundingBoxBase bounds, double width)
    {
        var rect = new PreciseRect(bounds.GetLeft(),
            bounds.__n0e34baca6f5bb7676b357ab8(),
            bounds.__nc4b9d14dbab6598351e501c1(),
            bounds.GetHeight());

        if (frameGeometry == null)
        {
            return rect;
        }

        return frameGeometry.Offset(rect, width);
    }

    /// <summary>
    /// context.LineNumber is a counter kept on the drawing context: it is incremented for every
    /// rendered line while numbering is on and not suppressed by GetMirrored, and a number is drawn
    /// only on multiples of lineNumberInterval, so interval 5 draws 5, 10, 15.
    /// </summary>
    private void drawLineNumber(DrawingContext3 context)
    {
        if (showLineNumbers &&
            !GetResource().GetSpacing().GetMirrored())
        {
            if (context.LineNumber % lineNumberInterval == 0)
            {
                var style = antt().vhu().banw() ?? antt().vhu().banu();
                string text = context.LineNumber.ToString(CultureInfo.InvariantCulture);
                GlyphRun4 glyphRun = antt().vhv().LayoutText(text, getFont(style), style.GetFillColor(), BidiDirection.LeftToRight, style.GetCulture() != null ? LanguageTag.FromTag(style.GetCulture().IetfLanguageTag) : LanguageTag.GetFallback());
                // A zero distance falls back to 18. Left-side numbers end that distance before the
                // bounds' left edge; right-side numbers start that distance after the right edge.
                var distance = lineNumberDistance == 0 ? 18 : lineNumberDistance;
                var origin = GeometryHelpers.CreateVector(
                 !lineNumbersOnRight
                     ? GetWrapper().Metrics().qjm().GetLeft() - distance - glyphRun.GetWidth()
                     : GetWrapper().Metrics().qjm().GetLeft() + GetWrapper().Metrics().qjm().__nc4b9d14dbab6598351e501c1() + distance,
                 getBaselineY());

                context.DrawGlyphRun(glyphRun, origin);

                if (style.GetAlignment() != UnderlineStyle2.None ||
                    style.GetIsUnderline() ||
                    style.GetIsStrikeout())
                {
                    context.axnr(style.GetAlignment() != UnderlineStyle2.None,
                     style.GetIsUnderline(),
                     style.GetIsStrikeout(),
                     origin,
                     glyphRun.GetWidth(),
                     glyphRun.Context.lyl(),
                     glyphRun.Context.lyp());
                }
            }

            context.LineNumber++;
        }
    }

    /// <summary>
    /// Draws one stored line: loads its element range, totals and tab gaps into the cursor fields,
    /// computes the start X, draws the line number and label, renders the elements, then moves
    /// currentY down by the line height.
    /// </summary>
    private void renderLine(DrawingContext3 context, gkm line)
    {
        // The line is clipped to its box when the paragraph has an exact height or when the line's
        // bdir exceeds its height.
        var clip = clipLines || line.bdvw.bdir > line.bdvw.Start;

        if (clip)
        {
            context.Push();

            var bounds = GetWrapper().Metrics().qjm();
            var left = Math.Min(getLineStartX(), bounds.GetLeft());
            var right = bounds.GetLeft() + bounds.__nc4b9d14dbab6598351e501c1() - getEndIndent();

            context.IntersectClip(new PreciseRect(left, currentY, right - left, line.bdvw.Start));
        }

        // Drawing needs no tracker, so a default one is stored with the line's range.
        setLineRange(line.bdvw, default);

        oly = line.bdvr;
        olz = line.bdvr;
        oma = line.bdvs;
        lineSpaceCount = line.bdvv;
        // lineWidth is fitted before getLineStartX, which aligns using it; fitScale is then used
        // by scaleWidth for every glyph on the line.
        lineWidth = fitToWidth(line.bdvu, out fitScale);
        lineAdvance = line.bdvt;
        currentX = getLineStartX();
        tabGaps = line.bdvx;
        // A line without a last tab (bdwa null) counts as already past it.
        pastLastTab = line.bdwa == null;
        omh = line.bdwa;
        skipLeadingSpace = line.bdvz;
        tabIndex = 0;

        // Lines starting with a read-only run use shared cell geometry; with more than one run per
        // line the pen starts at the common uniformStartX.
        if (oly is OutlineItem firstRun &&
            firstRun.IsReadOnly())
        {
            computeUniformCells();

            if (!isSingleElementLine)
            {
                currentX = uniformStartX.GetValueOrDefault();
            }
        }

        drawLineNumber(context);

        if (isFirstLine)
        {
            renderLabel(context);
        }

        // Right-to-left paragraphs (GetHasCustomBounds) and those with GetIsSelected are split
        // into direction runs first.
        if (GetResource().GetSpacing().GetHasCustomBounds() ||
            GetResource().GetIsSelected())
        {
            renderBidiRuns(context, line);
        }
        else
        {
            renderElements(context, line);
        }

        currentY += line.bdvw.Start;

        // Empty lines stored for frame breaks have no start and end elements, so they leave
        // isFirstLine set.
        if (line.bdvr != null ||
            line.bdvs != null)
        {
            isFirstLine = false;
        }

        if (clip)
        {
            context.Pop();
        }
    }

    /// <summary>
    /// Renders from the current cursor through the line's last element bdvs inclusive.
    /// </summary>
    private void renderElements(DrawingContext3 context, gkm line)
    {
        while (oly != null)
        {
            var isLast = oly == line.bdvs;

            if (oly == line.bdwa)
            {
                pastLastTab = true;
            }

            oly.__n233c6898e7891a688f60988a(this, context);

            oly = oly.afaq();

            if (isLast)
            {
                break;
            }
        }
    }

    /// <summary>
    /// Draws the line run by run. In a right-to-left paragraph the pen moves left: right-to-left
    /// runs are drawn in place, and a left-to-right run makes the pen jump left by its width, draw
    /// rightwards, then jump left again. Example: pen at 500, left-to-right run width 100: drawn
    /// from 400 to 500, pen ends at 400. A left-to-right paragraph is the mirror image.
    /// </summary>
    private void renderBidiRuns(DrawingContext3 context, gkm line)
    {
        foreach (var run in buildBidiRuns(line))
        {
            if (GetResource().GetSpacing().GetHasCustomBounds())
            {

                if (run.isRtlRun())
                {
                    isRightToLeftRun = true;
                    renderElementRange(context, line, run.getElementCount());
                }
                else
                {
                    // Decorations are flushed on both sides of an opposite-direction run, so an
                    // open underline or hyperlink ends before the jump and the run's own ones end
                    // after it.
                    flushDecorations(context);

                    isRightToLeftRun = false;
                    currentX -= run.getRunWidth();
                    renderElementRange(context, line, run.getElementCount());
                    flushDecorations(context);

                    currentX -= run.getRunWidth();
                }
            }
            else
            {

                if (run.isRtlRun())
                {
                    flushDecorations(context);

                    isRightToLeftRun = true;
                    currentX += run.getRunWidth();
                    renderElementRange(context, line, run.getElementCount());
                    flushDecorations(context);

                    currentX += run.getRunWidth();
                }
                else
                {
                    isRightToLeftRun = false;
                    renderElementRange(context, line, run.getElementCount());
                }
            }
        }
    }

    /// <summary>
    /// Ends the open underline at the pen and closes an open hyperlink (one) at the bottom of the
    /// line.
    /// </summary>
    private void flushDecorations(DrawingContext3 context)
    {
        if (!underlineStroke.IsInvisible())
        {
            drawUnderline(context, currentX);
        }

        if (one != null)
        {
            endHyperlink(context, currentX, currentY + lineRange.Start);
            one = null;
        }
    }

    /// <summary>
    /// Renders exactly count elements from the cursor; every item of the line is put into exactly
    /// one run, so the cursor stays aligned with the run list.
    /// </summary>
    private void renderElementRange(DrawingContext3 context, gkm line, int count)
    {
        for (var index = 0; index < count; index++)
        {
            if (oly == line.bdwa)
            {
                pastLastTab = true;
            }

            oly.__n233c6898e7891a688f60988a(this, context);

            oly = oly.afaq();
        }
    }

    /// <summary>
    /// Each element from bdvr to bdvs is measured through its measuring callback with the metrics
    /// bounds as layout area, between saveState and restoreState so the cursor and totals are
    /// unchanged afterwards.
    /// </summary>
    private List<BidiRun> buildBidiRuns(gkm line)
    {
        var items = new List<BidiItem>();

        saveState(out var element, out var segmentStart, out var spaceCount, out var segmentSpaces, out var segmentAdv, out var advance, out var x, out var segWidth, out var width, out var pendingSpace, out var lastSpace, out var skipSpace, out var range, out var tracker);

        oly = line.bdvr;
        oma = line.bdvs;
        layoutArea = GetWrapper().Metrics().qjm();

        while (oly != null)
        {
            items.Add(new BidiItem(getElementDirection(oly), oly.__na7e41239d8fb0a8c8842399e(this), oly));

            oly = oly == line.bdvs ? null : oly.afaq();
        }

        restoreState(element, segmentStart, spaceCount, segmentSpaces, segmentAdv, advance, x, segWidth, width, pendingSpace, lastSpace, skipSpace, range, tracker);

        return buildBidiRuns(items, GetResource().GetSpacing().GetHasCustomBounds());
    }

    /// <summary>
    /// Groups direction-tagged items into runs. A first pass gives European numbers after a
    /// left-to-right strong item the LeftToRight class, with the paragraph direction as the initial
    /// strong type. The second pass starts with the direction of the first strong item and adds
    /// each item to the current run or opens a new one.
    /// </summary>
    private static List<BidiRun> buildBidiRuns(List<BidiItem> items, bool rightToLeft)
    {
        FontHandle2 direction;

        var runs = new List<BidiRun>();

        if (items.Count == 0)
        {
            return runs;
        }

        FontHandle2 lastStrong = rightToLeft ? FontHandle2.RightToLeft : FontHandle2.LeftToRight;

        foreach (var item in items)
        {
            if (item.getDirection() == FontHandle2.LeftToRight ||
                item.getDirection() == FontHandle2.RightToLeft ||
                item.getDirection() == FontHandle2.ArabicLetter)
            {
                lastStrong = item.getDirection();
            }
            else if (item.getDirection() == FontHandle2.EuropeanNumber &&
                     lastStrong == FontHandle2.LeftToRight)
            {
                item.setDirection(FontHandle2.LeftToRight);
            }
        }

        {
            // With no strong item the first run takes the paragraph direction.
            var firstStrong = findDirection(items, -1, true, new[] { FontHandle2.LeftToRight, FontHandle2.RightToLeft, FontHandle2.ArabicLetter });
            var isRtl = firstStrong.HasValue ? firstStrong.Value != FontHandle2.LeftToRight : rightToLeft;
            var run = new BidiRun(isRtl);

            runs.Add(run);

            for (var index = 0; index < items.Count; index++)
            {
                var item = items[index];

                direction = item.getDirection();

                // Strong items of the run's own direction join it; opposite strong items open a
                // new run.
                if (run.isRtlRun() && (direction == FontHandle2.ArabicLetter || direction == FontHandle2.RightToLeft) ||
                    !run.isRtlRun() && direction == FontHandle2.LeftToRight)
                {
                    run.addElement(item);
                }
                else if (run.isRtlRun() && direction == FontHandle2.LeftToRight ||
                         !run.isRtlRun() && (direction == FontHandle2.ArabicLetter || direction == FontHandle2.RightToLeft))
                {
                    var next = new BidiRun(direction == FontHandle2.ArabicLetter || direction == FontHandle2.RightToLeft);

                    next.addElement(item);
                    runs.Add(run = next);
                }
                else if (direction == FontHandle2.EuropeanNumber || direction == FontHandle2.ArabicNumber)
                {
                    // Numbers stay in a left-to-right run and open a new left-to-right run inside
                    // a right-to-left one. Example in a right-to-left paragraph: R R EN CS EN R
                    // yields runs [R R] [EN CS EN] [R], the separator joining because numbers sit
                    // on both sides of it.
                    if (!run.isRtlRun())
                    {
                        run.addElement(item);
                    }
                    else
                    {
                        var next = new BidiRun(false);

                        next.addElement(item);
                        runs.Add(run = next);
                    }
                }
                else
                {
                    // A common or European separator with a number directly on each side joins the
                    // current run.
                    if (direction == FontHandle2.CommonSeparator || direction == FontHandle2.EuropeanSeparator)
                    {
                        if (index > 0)
                        {
                            if (items[index - 1].getDirection() == FontHandle2.EuropeanNumber ||
                                items[index - 1].getDirection() == FontHandle2.ArabicNumber)
                            {
                                if (index + 1 < items.Count)
                                {
                                    if (items[index + 1].getDirection() == FontHandle2.EuropeanNumber ||
                                        items[index + 1].getDirection() == FontHandle2.ArabicNumber)
                                    {
                                        run.addElement(item);

                                        continue;
                                    }
                                }
                            }
                        }
                    }

                    // A European terminator next to a European number, with a RightToLeft item
                    // before or after it, goes into a left-to-right run with the number.
                    if (direction == FontHandle2.EuropeanTerminator &&
                        (index > 0 && items[index - 1].getDirection() == FontHandle2.EuropeanNumber ||
                         index + 1 < items.Count && items[index + 1].getDirection() == FontHandle2.EuropeanNumber) &&
                        (findDirection(items, index, false, new[] { FontHandle2.RightToLeft, FontHandle2.ArabicLetter }) == FontHandle2.RightToLeft ||
                         findDirection(items, index, true, new[] { FontHandle2.RightToLeft, FontHandle2.ArabicLetter }) == FontHandle2.RightToLeft))
                    {
                        if (run.isRtlRun())
                        {
                            var next = new BidiRun(false);

                            next.addElement(item);
                            runs.Add(run = next);

                            continue;
                        }

                        run.addElement(item);

                        continue;
                    }

                    // A tab inside a run against the paragraph direction starts a new run in the
                    // paragraph direction.
                    if (item.getElement() is fwq character &&
                        character.baum() == CharacterKind.Tab)
                    {
                        if (rightToLeft && !run.isRtlRun() ||
                            !rightToLeft && run.isRtlRun())
                        {
                            var next = new BidiRun(rightToLeft);

                            next.addElement(item);
                            runs.Add(run = next);

                            continue;
                        }
                    }

                    // Other neutrals stay in the current run when the next strong item matches it
                    // or the run already has the paragraph direction; otherwise they open a
                    // paragraph-direction run.
                    var following = findDirection(items, index, true, new[] { FontHandle2.LeftToRight, FontHandle2.ArabicLetter, FontHandle2.RightToLeft });

                    if ((run.isRtlRun() && (following == FontHandle2.ArabicLetter || following == FontHandle2.RightToLeft)) ||
                        (!run.isRtlRun() && following == FontHandle2.LeftToRight) ||
                        run.isRtlRun() == rightToLeft)
                    {
                        run.addElement(item);
                    }
                    else
                    {
                        var next = new BidiRun(rightToLeft);

                        next.addElement(item);
                        runs.Add(run = next);
                    }
                }
            }
        }

        return runs;
    }

    /// <summary>
    /// Scans from start, exclusive, forwards or backwards; start -1 with forward scans from the
    /// first item. Returns the first direction found in the set, or null.
    /// </summary>
    private static FontHandle2? findDirection(List<BidiItem> items, int start, bool forward, FontHandle2[] directions)
    {
        var index = forward ? start + 1 : start - 1;

        for (; forward ? index < items.Count : index >= 0; index = forward ? index + 1 : index - 1)
        {
            if (Array.IndexOf(directions, items[index].getDirection()) > -1)
            {
                return items[index].getDirection();
            }
        }

        return null;
    }

    /// <summary>
    /// Runs carry their bidi class in GetFont; every other element is OtherNeutral.
    /// </summary>
    private static FontHandle2 getElementDirection(ContentElement2 element)
    {
        return element is OutlineItem ? ((OutlineItem)element).GetFont() : FontHandle2.OtherNeutral;
    }

    /// <summary>
    /// When fitting is enabled (GetIsolated) and width exceeds the room between the indents at
    /// currentY, returns that room and the scale to shrink by. Example: width 500, room 400:
    /// returns 400 with scale 0.8. Otherwise the width comes back with scale 1.
    /// </summary>
    private double fitToWidth(double width, out double scale)
    {
        scale = 1;

        var area = GetWrapper().Metrics().qjm().TryResize(currentY, 0);

        if (isFitToWidthEnabled() && area != null)
        {
            var available = area.__nc4b9d14dbab6598351e501c1() - getStartIndent() - getEndIndent();

            if (width > available)
            {
                scale = available / width;

                return available;
            }
        }

        return width;
    }

    /// <summary>
    /// Lays a stored line out again: a fresh Occurrence and line range, the pen at the area's left
    /// plus the start indent, the label first on the first line, then each element's layout
    /// callback from bdvr until oma. The result keeps the original start, end, height, last tab and
    /// skip flag but takes new advance, width, space count and tab gaps. Without an area, or when
    /// the label fails, the original line is returned.
    /// </summary>
    private gkm reformatLine(gkm line)
    {
        // isReformatting makes anchored shapes return Ignore, so no frames are placed again.
        isReformatting = true;

        saveState(out var savedElement, out var savedSegmentStart, out var savedSpaceCount, out var savedSegmentSpaces, out var savedSegmentAdvance, out var savedAdvance, out var savedX, out var savedSegmentWidth, out var savedWidth, out var savedPendingSpace, out var savedLastSpace, out var savedSkip, out var savedRange, out _);

        // occurrence is replaced here and not put back by restoreState.
        occurrence = new Occurrence(boxLayout, GetResource().GetSpacing());
        setLineRange(occurrence.Slot, default);

        // pastLastTab is updated while walking the elements so width tracking follows rendering
        // rules, and restored once the line is rebuilt.
        var wasPastLastTab = pastLastTab;

        oly = line.bdvr;
        oma = line.bdvs;
        layoutArea = GetWrapper().Metrics().qjm();
        tabGaps = new List<gq>();
        lineWidth = 0d;
        lineAdvance = 0d;

        var area = getAvailableArea(lineRange.Start);

        if (area != null)
        {
            currentX = area.GetLeft() + getStartIndent();

            var proceed = true;

            if (isFirstLine)
            {
                proceed = layoutLabel();
            }

            if (proceed)
            {
                while (proceed && oly != null)
                {
                    if (oly == line.bdwa)
                    {
                        pastLastTab = true;
                    }

                    oly.__n923113057e2fa483a1f5eb58(this);

                    proceed = oly != null && oly != oma;

                    if (proceed)
                    {
                        oly = oly.afaq();
                    }
                }

                line = new gkm(line.bdvr, line.bdvs, lineAdvance, lineWidth, lineSpaceCount, line.bdvw, tabGaps, false, line.bdwa, skipLeadingSpace);
                pastLastTab = wasPastLastTab;
            }
        }

        restoreState(savedElement, savedSegmentStart, savedSpaceCount, savedSegmentSpaces, savedSegmentAdvance, savedAdvance, savedX, savedSegmentWidth, savedWidth, savedPendingSpace, savedLastSpace, savedSkip, savedRange, default);

        isReformatting = false;

        return line;
    }

    /// <summary>
    /// Extra width per gap for justified lines with no counted spaces: the free room is split
    /// between the elements from olz to oma. Applies only while rendering, after the last tab,
    /// outside the label, on a line that is not the last and passes isJustifiable. Example: room
    /// 400, lineAdvance 340, four elements: each of the three gaps gets 20 less 1E-3.
    /// </summary>
    private double getJustifySpacing()
    {
        if (phase != LayoutPhase.Rendering ||
            lineSpaceCount >= 1 ||
            GetResource().GetSpacing().GetBlendMode() != TextAlignment2.Justify ||
            !pastLastTab ||
            inLabel ||
            isLastLine ||
            !isJustifiable())
        {
            return 0;
        }

        var element = olz;
        var count = 1;

        for (; element != null && element != oma; element = element.afaq())
        {
            count++;
        }

        var bounds = GetWrapper().Metrics().qjm();

        var available = getFrameAdjustedBounds(bounds, bounds.__nc4b9d14dbab6598351e501c1()).GetWidth();

        // After a tab, the room is measured from the last tab's end rather than from the start
        // indent; a locked label's width is taken off on the first line.
        if (lastTabEnd > 0)
        {
            available -= lastTabEnd - bounds.GetLeft();
        }
        else
        {
            available -= getStartIndent();

            if (isFirstLine)
            {
                if (GetResource().GetFrame()?.GetLocked() ?? false)
                {
                    available -= GetWrapper().ajws().ajjo();
                }
            }
        }

        available -= getEndIndent();

        var free = available - lineAdvance;

        return Math.Max(0, free / (count - 1) - 1E-3);
    }

    /// <summary>
    /// A line ending in a line break is justified only when GetVisible is set, one ending in a
    /// carriage return only when GetFillEnabled is set; other lines are justified unless this is
    /// the last line of the final part, which needs GetFillEnabled.
    /// </summary>
    private bool isJustifiable()
    {
        if (oma is fwq character)
        {
            if (character.baum() == CharacterKind.LineBreak ||
                character.baum() == CharacterKind.ClearedLineBreak)
            {
                return GetResource().GetSpacing().GetVisible();
            }

            if (character.baum() == CharacterKind.CarriageReturn)
            {
                return GetResource().GetSpacing().GetFillEnabled();
            }
        }

        return !isLastLine ||
               !GetWrapper().ajws().__nacbabba2f789aa04213b352e() ||
               GetResource().GetSpacing().GetFillEnabled();
    }

    /// <summary>
    /// Anchored shapes (HasSection) are not drawn inline; when one ends the line with a hyperlink
    /// open, oqh is still called with zero width. Inline shapes are moved to the pen, left of it in
    /// a right-to-left run, at the baseline, drawn, and advance the pen by their outer width.
    /// </summary>
    internal void renderFloatingObject(DrawingContext3 context, BreakOpportunity shape)
    {
        if (shape.HasSection())
        {
            if (one != null &&
                shape == oma)
            {
                oqh(context, 0);
            }

            return;
        }

        var floating = getFloatingObject();

        var width = floating.OuterBounds().GetWidth();

        avoidFrames(width);

        floating.MoveBy(GeometryHelpers.CreateVector(!isRightToLeftRun ? currentX : currentX - width, getBaselineY()));
        floating.Draw(context, antt(), antv());

        if (!inLabel)
        {
            updateUnderline(context, width, true);
            oqh(context, width);
        }

        if (isRightToLeftRun)
        {
            currentX -= width;
        }
        else
        {
            currentX += width;
        }
    }

    internal void renderFieldResult(DrawingContext3 context, SpecialRun field)
    {
        renderText(context,
         getFieldText(field),
         false);
    }

    /// <summary>
    /// Section marks take no width; they end the underline, draw a zero-width highlight and, when
    /// requested, add a level-1 bookmark named by ayuv().
    /// </summary>
    internal void renderSectionBreak(DrawingContext3 context, fnw mark)
    {
        updateUnderline(context, 0, false);
        drawHighlight(context, getCurrentStyle().GetStrokeColor(), 0);

        if (context.CreateBookmarksUsingBookmarks)
        {
            context.AddBookmark(1, mark.ayuv());
        }
    }

    /// <summary>
    /// A bxx element draws as a tab unless abmn() is set.
    /// </summary>
    internal void renderSpecialElement(DrawingContext3 context, bxx element)
    {
        if (!element.abmn())
        {
            renderTab(context);
        }
    }

    /// <summary>
    /// Dispatches on the break character's kind; any other kind throws.
    /// </summary>
    internal void renderBreak(DrawingContext3 context, fwq character)
    {
        switch (character.baum())
        {
            case CharacterKind.LineBreak:
            case CharacterKind.ClearedLineBreak:
            {
                renderLineBreak(context);

                break;
            }
            case CharacterKind.Tab:
            {
                // Tabs with baun set draw nothing and consume no gap entry, so later tabs still
                // read their gaps in order.
                if (!character.baun())
                {
                    renderTab(context);
                }

                break;
            }
            case CharacterKind.CarriageReturn:
            {
                renderCarriageReturn(context);

                break;
            }
            default:
            {
                throw new InvalidOperationException();
            }
        }
    }

    /// <summary>
    /// Line breaks and carriage returns take no width but end the underline, call oqh and draw a
    /// zero-width highlight.
    /// </summary>
    private void renderLineBreak(DrawingContext3 context)
    {
        updateUnderline(context, 0, false);
        oqh(context, 0);
        drawHighlight(context, getCurrentStyle().GetStrokeColor(), 0);
    }

    private void renderCarriageReturn(DrawingContext3 context)
    {
        updateUnderline(context, 0, false);
        oqh(context, 0);
        drawHighlight(context, getCurrentStyle().GetStrokeColor(), 0);
    }

    /// <summary>
    /// Moves the pen by the next recorded gap, drawing the leader in it. The first tab of the first
    /// line, when a visible label exists, sits after the label and gets no underline or highlight.
    /// Reaching the line's last tab (omh) records lastTabEnd for justification.
    /// </summary>
    private void renderTab(DrawingContext3 context)
    {
        var isLabelTab = isFirstLine &&
                tabIndex == 0 &&
                GetResource().GetFrame() != null &&
                GetResource().GetFrame().GetVisible();

        var gap = nextTabGap();

        if (!isLabelTab)
        {
            updateUnderline(context, gap.jqt, false);
        }

        drawTabLeader(context, gap);

        if (!isLabelTab)
        {
            oqh(context, gap.jqt);
            drawHighlight(context, getCurrentStyle().GetStrokeColor(), gap.jqt);
        }

        if (isRightToLeftRun)
        {
            currentX -= gap.jqt;
        }
        else
        {
            currentX += gap.jqt;
        }

        if (oly == omh)
        {
            lastTabEnd = currentX;
        }
    }

    /// <summary>
    /// Repeats the first character of the leader text as many whole times as fit into the gap.
    /// Example: leader width 3, gap 20: six copies covering 18. Empty leader text or no whole copy
    /// draws nothing.
    /// </summary>
    private void drawTabLeader(DrawingContext3 context, gq gap)
    {
        var leader = StyleHelpers.GetLineStyleText(gap.jqs);

        if (string.IsNullOrEmpty(leader))
        {
            return;
        }

        var leaderWidth = measureString(leader);
        var x = currentX;
        var count = 0;

        for (; x + leaderWidth <= currentX + gap.jqt; x += leaderWidth)
        {
            count++;
        }

        if (count == 0)
        {
            return;
        }

        var style = getCurrentStyle();

        var glyphRun = antt().vhv().LayoutText(new string(leader[0], count),
            getScaledFont(style),
            style.GetFillColor(),
            BidiDirection.LeftToRight,
            style.GetCulture() != null ? LanguageTag.FromTag(style.GetCulture().IetfLanguageTag) : LanguageTag.GetFallback());

        var origin = GeometryHelpers.CreateVector(!isRightToLeftRun ? currentX : currentX - glyphRun.GetWidth(), getBaselineY());

        context.DrawGlyphRun(glyphRun, origin);

        if (style.GetIsUnderline() ||
            style.GetIsStrikeout())
        {
            context.axnr(false,
             style.GetIsUnderline(),
             style.GetIsStrikeout(),
             origin,
             glyphRun.GetWidth(),
             glyphRun.Context.lyl(),
             glyphRun.Context.lyp());
        }
    }

    /// <summary>
    /// Applies the box layout's ratio when GetUseLigatures or GetUseKerning is set (the same flags
    /// getBaselineY uses to shift the baseline) and the line's fit scale when fitting is on.
    /// </summary>
    private double scaleWidth(TextFont font, double width, TextStyle style)
    {
        if (style.GetUseLigatures() ||
            style.GetUseKerning())
        {
            width *= boxLayout.ComputeRatio(font);
        }

        if (isFitToWidthEnabled() &&
            fitScale != 1)
        {
            width *= fitScale;
        }

        return width;
    }

    /// <summary>
    /// The font size itself goes through scaleWidth, so both scalings shrink the glyphs rather than
    /// only their spacing.
    /// </summary>
    private TextFont getScaledFont(TextStyle style)
    {
        var font = style.GetOrCreateFont(antt().vhv());

        return antt().vhv().ScaleFont(font, scaleWidth(font, font.GetSize(), style));
    }

    /// <summary>
    /// Tabs beyond the recorded entries get a zero-width Spaces gap instead of failing; tabIndex
    /// advances either way.
    /// </summary>
    private gq nextTabGap()
    {
        var gap = tabGaps.Count > tabIndex
            ? tabGaps[tabIndex]
            : new gq(TabLeaderStyle.Spaces, 0);

        tabIndex++;

        return gap;
    }

    /// <summary>
    /// True when the element is first or last on the line, when only space runs and fnw marks
    /// follow before the end or a tab, or when the nearest preceding element other than fnw is
    /// missing, a space run or a tab.
    /// </summary>
    private bool isAtLineEdge()
    {
        if (oly == olz)
        {
            return true;
        }

        if (oma != null && oly == oma)
        {
            return true;
        }

        var next = oly.afaq();

        while (next != null && (isSpaceRun(next) ||
                             next is fnw))
        {
            next = next.afaq();
        }

        if (next == null)
        {
            return true;
        }

        if (isTabElement(next))
        {
            return true;
        }

        var previous = oly.afar();

        while (previous != null && previous is fnw)
        {
            previous = previous.afar();
        }

        if (previous == null)
        {
            return true;
        }

        return isSpaceRun(previous) ||
               isTabElement(previous);
    }

    /// <summary>
    /// Draws a space. The first space of a continuation line is dropped when skipLeadingSpace is
    /// set and the pen sits at the line start. Its width is the uniform cell width when set, else
    /// opb().
    /// </summary>
    private void renderSpace(DrawingContext3 context, bool isUniform)
    {
        if (currentX == getLineStartX() &&
            !isFirstLine &&
            skipLeadingSpace)
        {
            return;
        }

        var width = !uniformCellWidth.HasValue
            ? opb()
            : uniformCellWidth.Value;

        // When the context's axnp() or the font descriptor's avjp() is set, the space is drawn as
        // a real glyph run through renderGlyphRun, which also handles underline and pen advance.
        if (context.axnp() ||
            getCurrentFont().GetFontDescriptor().avjp())
        {
            var style = getCurrentStyle();

            var direction = getTextDirection(ResourceStrings.ResolveString(1898437289));
            var font = getScaledFont(style);

            var language = style.GetCulture() != null ? LanguageTag.FromTag(style.GetCulture().IetfLanguageTag) : LanguageTag.GetFallback();
            var glyphRun = antt().vhv().LayoutText(ResourceStrings.ResolveString(1898437289), font, style.GetFillColor(), direction, language);

            renderGlyphRun(context, ResourceStrings.ResolveString(1898437289), glyphRun, style, font, isUniform, direction, width);

            return;
        }

        if (!inLabel)
        {
            var style = getCurrentStyle();

            if (style.GetIsUnderline() ||
                style.GetIsStrikeout())
            {
                context.axnr(false, style.GetIsUnderline(), style.GetIsStrikeout(), GeometryHelpers.CreateVector(currentX, getBaselineY()), width,
                 getCurrentFont(), getTextBrush());
            }

            updateUnderline(context, width, false);
            oqh(context, width);

            var highlight = style.GetStrokeColor();

            // The highlight is drawn for a space only when visible content follows it in the
            // element chain, so trailing spaces stay unhighlighted.
            if (!highlight.jep() &&
                hasVisibleContentAfter())
            {
                drawHighlight(context, highlight, width);
            }
        }

        if (isRightToLeftRun)
        {
            currentX -= width;
        }
        else
        {
            currentX += width;
        }
    }

    /// <summary>
    /// An optional hyphen is drawn only when it ends a line other than the last.
    /// </summary>
    private void renderOptionalHyphen(DrawingContext3 context)
    {
        if (oly == oma && !isLastLine)
        {
            renderText(context, ResourceStrings.ResolveString(1898408509), false);
        }
    }

    internal void renderTextRun(DrawingContext3 context, OutlineItem run)
    {
        if (isSpaceRun(run))
        {
            renderSpace(context, run.IsReadOnly());
        }
        else if (isOptionalHyphen(run))
        {
            renderOptionalHyphen(context);
        }
        else if (isNonBreakingHyphen(run))
        {
            renderText(context, ResourceStrings.ResolveString(1898408509), false);
        }
        else
        {
            renderText(context, run.GetName(), run.IsReadOnly());
        }
    }

    /// <summary>
    /// Width of text laid out as a glyph run: applySpacing adds character spacing per cluster,
    /// scaled like the font, and fixed-width padding, and multiplies by GetWordSpacing, which
    /// drawGlyphRun also uses as the horizontal scale. Empty text measures 0.
    /// </summary>
    private double measureText(string text, TextStyle style, BidiDirection? direction = null, GlyphRun4? glyphRun = null)
    {
        if (text.Length == 0)
        {
            return 0;
        }

        if (style == null)
        {
            style = getCurrentStyle();
        }

        if (!direction.HasValue)
        {
            direction = getTextDirection(text);
        }

        if (!glyphRun.HasValue)
        {
            glyphRun = antt().vhv().LayoutText(text, getScaledFont(style), style.GetFillColor(), direction.Value,
                style.GetCulture() != null ? LanguageTag.FromTag(style.GetCulture().IetfLanguageTag) : LanguageTag.GetFallback());
        }

        var characterSpacing = style.GetCharacterSpacing();
        var clusterCount = ((IEnumerable<ClusterRun>)glyphRun.Value.GetClusterEnumerator()).Count();
        var fixedWidth = getFixedCharWidth();
        var wordSpacing = style.GetWordSpacing();

        return applySpacing(glyphRun.Value.GetWidth(), clusterCount, fixedWidth, wordSpacing, scaleWidth(glyphRun.Value.Context.lyl(), characterSpacing, style));
    }

    /// <summary>
    /// Draws text at the pen. When the family's ahfu() is zero and antt().vib() is set, the text
    /// goes out as one glyph run; otherwise FormatLineElements splits it into runs with their own
    /// positions. Empty text draws nothing.
    /// </summary>
    private void renderText(DrawingContext3 context, string text, bool isUniform)
    {
        if (text.Length == 0)
        {
            return;
        }

        var style = getCurrentStyle();

        var direction = getTextDirection(text);
        var font = getScaledFont(style);

        var language = style.GetCulture() != null ? LanguageTag.FromTag(style.GetCulture().IetfLanguageTag) : LanguageTag.GetFallback();

        var family = style.GetFontFamily();
        double consumed;

        if (family.ahfu() == 0 &&
            antt().vib())
        {
            var glyphRun = antt().vhv().LayoutText(text, font, style.GetFillColor(), direction, language);

            renderGlyphRun(context, text, glyphRun, style, font, isUniform, direction, -1);
        }
        else
        {
            var layoutRuns = antt().vhm().FormatLineElements(text, font.GetFontDescriptor().avjh(), font.GetSize(), language, style.GetFillColor(), family, null, null, direction);

            consumed = 0;

            foreach (var layoutRun in layoutRuns)
            {
                // Each run's X minus the widths already drawn is the extra shift before it.
                // Example: first run width 48, second run at X 50: the pen moves 2 further before
                // the second run; right-to-left runs shift the other way.
                var offset = layoutRun.GetPosition().X - consumed;

                currentX += isRightToLeftRun ? -offset : offset;

                var glyphRun = layoutRun.GetGlyphRun();

                font = renderGlyphRun(context, text, glyphRun, style, font, isUniform, direction, -1);

                consumed += glyphRun.GetWidth();
            }
        }
    }

    /// <summary>
    /// Draws one glyph run at the pen and advances the pen by its width. A negative width means the
    /// measured width, or the uniform cell width for read-only runs. Frames are avoided first, and
    /// the highlight is drawn before the glyphs so text paints over it.
    /// </summary>
    private TextFont renderGlyphRun(DrawingContext3 context, string text, GlyphRun4 glyphRun, TextStyle style, TextFont font, bool isUniform, BidiDirection direction, double width)
    {
        var characterSpacing = style.GetCharacterSpacing();
        double x;
        int glyphOffset, charOffset;

        var measured = measureText(text, style, direction, glyphRun);

        if (width < 0)
        {
            width = !isUniform ||
                !uniformCellWidth.HasValue
                    ? measured
                    : uniformCellWidth.Value;
        }

        avoidFrames(width);

        if (!inLabel)
        {
            drawHighlight(context, style.GetStrokeColor(), width);
        }

        x = !isRightToLeftRun
            ? currentX
            : currentX - width;

        // Uniform runs are centered in their cell when lines hold several: cell 20, measured 12,
        // so the glyphs start 4 to the right.
        if (isUniform &&
            !isSingleElementLine)
        {
            var extra = width - measured;

            x += extra / 2;
        }

        var origin = GeometryHelpers.CreateVector(x, getBaselineY());

        var penX = origin.X;

        // Right-to-left glyph runs are positioned from their right end.
        if (direction == BidiDirection.RightToLeft)
        {
            penX += (float)width;
        }

        var rotation = getRotation(text, isUniform);

        // With character spacing or a fixed character width, clusters are drawn one by one and the
        // pen moves by applySpacing for each; otherwise the run is drawn in one call.
        if (characterSpacing == 0 &&
            getFixedCharWidth() == null)
        {
            drawGlyphRun(context, glyphRun, new Vector2(penX, origin.Y), rotation);
        }
        else
        {
            glyphOffset = 0;
            charOffset = 0;

            foreach (var cluster in glyphRun.GetClusterEnumerator())
            {
                var slice = glyphRun.Slice(glyphOffset, cluster.aoow(), charOffset, cluster.aoox());

                drawGlyphRun(context, slice, new Vector2(penX, origin.Y), rotation);

                if (direction == BidiDirection.LeftToRight)
                {
                    penX += (float)applySpacing(slice.GetWidth(), 1, getFixedCharWidth(), style.GetWordSpacing(), characterSpacing);
                }
                else
                {
                    penX -= (float)applySpacing(slice.GetWidth(), 1, getFixedCharWidth(), style.GetWordSpacing(), characterSpacing);
                }

                glyphOffset += cluster.aoow();
                charOffset += cluster.aoox();
            }
        }

        if (style.GetIsUnderline() ||
            style.GetIsStrikeout())
        {
            context.axnr(false,
             style.GetIsUnderline(),
             style.GetIsStrikeout(),
             origin,
             width,
             glyphRun.Context.lyl(),
             glyphRun.Context.lyp());
        }

        if (!inLabel)
        {
            updateUnderline(context, width, true);
            oqh(context, width);
        }

        if (isRightToLeftRun)
        {
            currentX -= width;
        }
        else
        {
            currentX += width;
        }

        return font;
    }

    /// <summary>
    /// Width times scale, plus fixed-width padding, plus spacing per character, floored at zero.
    /// Example: width 20, 4 characters, fixed width 6, scale 1, spacing 0.5: padding 24 - 20 = 4,
    /// result 26. Width 10, 5 characters and spacing -3 give 0.
    /// </summary>
    private static double applySpacing(double width, int count, double? fixedWidth, double scale, double spacing)
    {
        var padding = fixedWidth == null
            ? 0d
            : Math.Max(0d, fixedWidth.Value * count - width);

        return Math.Max(0d, width * scale + padding + spacing * count);
    }

    /// <summary>
    /// A single whitespace or control character in a uniform run is turned 90 degrees; CJK text in
    /// the two top-to-bottom directions is turned 270; everything else stays upright.
    /// </summary>
    private double getRotation(string text, bool isUniform)
    {
        if (isUniform &&
            text.Length == 1)
        {
            if (FontUtils.IsWhitespaceChar(text[0]) ||
                FontUtils.IsControlChar(text[0]))
            {
                return 90;
            }
        }

        var textDirection = GetWrapper().Metrics().qjo();

        if (textDirection is TextDirection.TopToBottomRight or TextDirection.TopToBottomLeft &&
            FontUtils.IsCjkChar(text, 0))
        {
            return 270;
        }

        return 0;
    }

    /// <summary>
    /// Inside the label the direction follows the first character's class; elsewhere the current
    /// bidi run decides, so a whole run draws one way.
    /// </summary>
    private BidiDirection getTextDirection(string text)
    {
        var direction = BidiDirection.LeftToRight;

        if (inLabel)
        {
            var category = FontUtils.GetCharCategory(text, 0);

            if (category is FontHandle2.RightToLeft or FontHandle2.ArabicLetter)
            {
                direction = BidiDirection.RightToLeft;
            }
        }
        else if (isRightToLeftRun)
        {
            direction = BidiDirection.RightToLeft;
        }

        return direction;
    }

    /// <summary>
    /// When a horizontal scale (GetWordSpacing not 1) or a rotation applies, a translation to the
    /// origin is pushed, the scale and rotation are prepended after it so they act in the glyph's
    /// local frame, and drawing happens near local zero; the same test pops the state afterwards.
    /// </summary>
    private void drawGlyphRun(DrawingContext3 context, GlyphRun4 glyphRun, Vector2 origin, double rotation)
    {
        if (getCurrentStyle().GetWordSpacing() != 1 ||
            rotation != 0)
        {
            context.Push();

            context.PrependTransform(Matrix3x2.CreateTranslation(origin.X, origin.Y));

            if (getCurrentStyle().GetWordSpacing() != 1)
            {
                context.PrependTransform(GeometryHelpers.CreateScale(getCurrentStyle().GetWordSpacing(), 1));
            }

            if (rotation == 90)
            {
                context.PrependTransform(GeometryHelpers.CreateRotation(rotation, 0, 0));

                origin = new Vector2((float)(-getCurrentStyle().GetFontSize() / 2), (float)lineRange.GetLength());
            }
            else if (rotation == 270)
            {
                context.PrependTransform(GeometryHelpers.CreateRotation(rotation, getCurrentStyle().GetFontSize() / 2, -lineRange.GetLength()));

                origin = new Vector2(0, 0);
            }
            else
            {
                origin = new Vector2(0, 0);
            }
        }

        // A visible stroke from GetLineSpacing draws outlined glyphs; if that throws
        // ProcessingException the run is drawn plain instead.
        if (getCurrentStyle().GetLineSpacing() is { } outline && !outline.IsInvisible())
        {
            try
            {
                context.DrawGlyphRun(glyphRun, Matrix3x2.CreateTranslation(origin.X, origin.Y), outline);
            }
            catch (ProcessingException)
            {
                context.DrawGlyphRun(glyphRun, origin);
            }
        }
        else
        {
            context.DrawGlyphRun(glyphRun, origin);
        }

        if (getCurrentStyle().GetWordSpacing() != 1 ||
            rotation != 0)
        {
            context.Pop();
        }
    }

    /// <summary>
    /// Moves the pen past floating frames for an item of the given width on the current line.
    /// Returns false when there is no geometry or the probe fits; true when blocked, with the pen
    /// unchanged, or after moving the pen to the next free X.
    /// </summary>
    private bool avoidFrames(double width)
    {
        if (frameGeometry == null)
        {
            return false;
        }

        var x = isRightToLeftRun ? currentX - width : currentX;

        var probe = new PreciseRect(x, currentY, width, lineRange.Start);

        if (GetResource().GetSpacing().GetHasCustomBounds()
                ? frameGeometry.__na8dd40fa03a0fdece90690cd(probe, false, out var nextX, out var blocked, out _)
                : frameGeometry.__nee74b8fe4e1bad24adcaba42(probe, false, out nextX, out blocked, out _))
        {
            return false;
        }

        if (blocked)
        {
            return true;
        }

        currentX = nextX.Value;

        // In a right-to-left paragraph the width of a left-to-right item is subtracted from the
        // free X.
        if (GetResource().GetSpacing().GetHasCustomBounds() &&
            !isRightToLeftRun)
        {
            currentX -= width;
        }

        return true;
    }

    /// <summary>
    /// Skips brushes whose jep() is set; the rectangle spans the full line height, starting left of
    /// the pen in right-to-left runs.
    /// </summary>
    private void drawHighlight(DrawingContext3 context, Brush4 brush, double width)
    {
        if (!brush.jep())
        {
            context.DrawRectangle(brush,
                default,
                new PreciseRect(!isRightToLeftRun ? currentX : currentX - width,
                    currentY,
                    width,
                    lineRange.Start));
        }
    }

    /// <summary>
    /// Records the hyperlink's top-left; endHyperlink supplies the size.
    /// </summary>
    private void startHyperlink(DrawingContext3 context, double x, double y, NamedElementContainer link)
    {
        hyperlinkRect = new PreciseRect(x, y, 0, 0);

        beginHyperlink(context,
            link,
            antv());
    }

    /// <summary>
    /// Right-to-left links end left of where they started, so the rectangle is flipped: start 300,
    /// end 200 gives X 200 and width 100.
    /// </summary>
    private void endHyperlink(DrawingContext3 context, double x, double y)
    {
        if (isRightToLeftRun)
        {
            hyperlinkRect.SetWidth(hyperlinkRect.GetX() - x);
            hyperlinkRect.SetX(x);
        }
        else
        {
            hyperlinkRect.SetWidth(x - hyperlinkRect.GetX());
        }

        hyperlinkRect.SetHeight(y - hyperlinkRect.GetY());

        context.EndHyperlink(hyperlinkRect);

        hyperlinkRect = default;
    }

    /// <summary>
    /// Local targets need a positive offset from the name table, and offset - 1 is passed; a zero
    /// offset begins no hyperlink. Web and file targets pass the title, the boolean telling them
    /// apart. Other targets begin nothing.
    /// </summary>
    internal static void beginHyperlink(DrawingContext3 context, NamedElementContainer link, NameTable3 names)
    {
        switch (link.GetTarget())
        {
            case LinkTarget.Local
                when names.GetOffset(link.GetTitle()) is var offset and > 0:

                context.BeginHyperlink(null,
                 false,
                 offset - 1,
                 link.GetTooltip());

                break;
            case LinkTarget.Web:

                context.BeginHyperlink(link.GetTitle(),
                 false,
                 -1,
                 link.GetTooltip());

                break;
            case LinkTarget.File:

                context.BeginHyperlink(link.GetTitle(),
                 true,
                 -1,
                 link.GetTooltip());

                break;
        }
    }

    /// <summary>
    /// Baseline Y is the line top plus bdir, less the style's GetScale shift; the two
    /// vertical-position flags add a font-dependent raise or drop through adjustBaseline.
    /// </summary>
    private double getBaselineY()
    {
        var style = getCurrentStyle();
        var y = currentY;
        var ascent = lineRange.bdir;
        var shift = style.GetScale();
        var position = style.GetUseLigatures()
            ? true
            : style.GetUseKerning()
                ? false
                : default(bool?);

        return y + adjustBaseline(ascent, shift, position, getCurrentFont());
    }

    /// <summary>
    /// true adds boxLayout.ComputeLength(font), false subtracts ComputeRemainder(font), and null
    /// applies only the shift.
    /// </summary>
    private double adjustBaseline(double ascent, double shift, bool? isSuperscript, TextFont font)
    {
        if (isSuperscript.HasValue)
        {
            if (isSuperscript.GetValueOrDefault())
            {
                return ascent + boxLayout.ComputeLength(font) - shift;
            }

            return ascent - boxLayout.ComputeRemainder(font) - shift;
        }

        return ascent - shift;
    }

    /// <summary>
    /// Falls back to Brush4.jei when no element is current.
    /// </summary>
    private Brush4 getTextBrush()
    {
        if (oly != null)
        {
            return getCurrentStyle().GetFillColor();
        }

        return Brush4.jei;
    }

    /// <summary>
    /// Switches to rendering and positions the cursor for the first line: currentY at the bounds'
    /// top plus the top border, currentX at the area's left. ome is taken from the line collection
    /// so inline shapes reuse the objects created while formatting.
    /// </summary>
    private void prepareRendering()
    {
        phase = LayoutPhase.Rendering;

        var lines = GetWrapper().ajws();

        if (lines.ajju() == 0)
        {
            return;
        }

        isFirstLine = lines.__n44ef6f8acd0cb497d6952a2f();
        var firstLine = lines.ajjx();
        var bounds = GetWrapper().Metrics().qjm();

        currentY = bounds.__n0e34baca6f5bb7676b357ab8() + getTopBorderWidth();

        var area = bounds.TryResize(currentY, firstLine.bdvw.Start);

        if (area != null)
        {
            currentX = area.GetLeft();
        }

        lineWidth = 0;

        initPageFilter(bounds);

        ome = lines.bqrr;
        // Exact-height paragraphs clip every line.
        clipLines = boxLayout.IsExactSize(GetResource());
    }

    /// <summary>
    /// Inside sections, the page filter's bounds are seeded from the paragraph bounds before
    /// drawing.
    /// </summary>
    private void initPageFilter(BoundingBoxBase bounds)
    {
        if (isInSection)
        {
            var filter = getPageFilter();

            filter.SetLeftBound(bounds.GetLeft());
            filter.SetTopBound(bounds.__nc4b9d14dbab6598351e501c1());
        }
    }

    private double getStartIndent()
    {
        var spacing = GetResource().GetSpacing();
        var indent = spacing.SelectEvenSegmentValue(antv().baseOffset);
        var firstLineIndent = spacing.GetLineWidth();

        if (isFirstLine)
        {
            if (firstLineIndent > 0 && (GetResource().GetFrame() == null || GetResource().GetFrame().GetWeight() == 0))
            {
                indent += firstLineIndent;
            }
        }
        else if (firstLineIndent < 0)
        {
            indent += -firstLineIndent;
        }

        return indent;
    }

    private double getEndIndent()
    {
        return GetResource().GetSpacing().SelectOddSegmentValue(antv().baseOffset);
    }

    /// <summary>
    /// Formats the paragraph into the given area: sets up metrics, continues elements carried over
    /// from the previous part, lays out lines through oqr, probes past floating frames with empty
    /// lines while the geometry is closed, decides whether the last line and trailing spacing fit,
    /// commits the final line and writes metrics in finishLayout. previous is null on the first
    /// pass.
    /// </summary>
    public override void ApplyTo(BoundingBoxBase area, ddz previous)
    {
        boxLayout = GetResource().bdcs().belf().GetSecondary();
        occurrence = new Occurrence(boxLayout, GetResource().GetSpacing());

        setLineRange(occurrence.Slot, default);

        pageIndex = antt().vhx().aneo();

        addTrailingBlock(previous == null, area);

        var lines = GetWrapper().ajws();

        // When oqn refuses the area, the collection gets ajix false and the floating-object cache,
        // and nothing else is laid out.
        if (!oqn(area, previous))
        {
            lines.ajix = false;
            lines.bqrr = ome;

            return;
        }

        lines.ajiy = true;
        isLineStart = true;

        // When previous reports a positive ajjk(), elements from its group are laid out first
        // through oqv; running out of area, or a previous part with no lines, ends the pass.
        if (previous?.ajjk() > 0)
        {
            var group = previous.ajji();
            var flag = false;

            if (oqv(group, lines, ref flag, previous.ajjm(), group.__n537f9e80d955c66d0457912e().Count - previous.ajjk()) == VisitResult.NewArea ||
                previous.ajju() == 0)
            {
                finishLayout(true);

                return;
            }

            previous.ajjl(0);

            if (!oqn(area, previous))
            {
                lines.bqrr = ome;

                finishLayout(true);

                return;
            }
        }

        // lastElement, hasContent and commitLast describe where oqr stopped; they decide the
        // probing and the final commit below.
        var result = oqr(lines, out var lastElement, out var hasContent, out var commitLast);

        if (result == VisitResult.NewArea)
        {
            antt().bqmm = null;
        }

        // Collapsed paragraphs (GetStrokeAdjust or zero font size) skip probing and the final
        // commit, and finishLayout collapses their bounds.
        var isCollapsed = GetResource().GetSpacing().GetStrokeAdjust() ||
                getCurrentFont().GetSize() == 0;

        // A first element that is an anchored tr shape with ahtd() skips both the probing and the
        // end checks.
        var isAnchoredShape = olz is tr shape &&
                shape.HasSection() &&
                shape.GetSection().ahtd();
        var state = VisitResult.Continue;

        if (!isCollapsed &&
            hasContent)
        {
            // While the frame geometry is closed, zero-width probes push the paragraph end below
            // blocking frames, committing one empty line per frame break, until a probe continues
            // or the area is used up.
            if (frameGeometry?.IsClosed() == true &&
                !isAnchoredShape)
            {
                var wasFirst = antn;

                do
                {
                    probingEmptyLine = true;
                    state = layoutString(string.Empty);
                    probingEmptyLine = false;

                    if (state == VisitResult.NewLineBecauseOfFrame)
                    {
                        // A line with no content takes its height from the font of GetEndCap(); if
                        // that height does not fit, the area ends.
                        if (!boundsTracker.HasContent() &&
                            GetResource().GetSpacing().GetEndCap() != null)
                        {
                            var resolved = boundsTracker.Resolve(occurrence,
                                getFont(GetResource().GetSpacing().GetEndCap()));
                            setLineRange(resolved, boundsTracker);

                            if (!canFit(lineRange.Start + getBottomBorderWidth()))
                            {
                                state = VisitResult.NewArea;
                            }
                        }
                        else if (GetResource().Elements.acuc() == 0)
                        {
                            // A paragraph without elements ends the area here.
                            state = VisitResult.NewArea;
                        }

                        // The pending offset turns the empty line into one reaching just below the
                        // frame.
                        if (state == VisitResult.NewLineBecauseOfFrame &&
                            pendingFrameOffset.HasValue)
                        {
                            applyPendingFrameOffset();
                        }

                        result = state;

                        if (commitLast)
                        {
                            commitLine(true);
                        }

                        // keepFirstLine is true so probed empty lines do not end the first-line
                        // state.
                        if (!startNewLine(true))
                        {
                            state = VisitResult.NewArea;
                            lines.ajiy = false;
                        }
                    }
                    else if (state == VisitResult.NewArea &&
                             !wasFirst)
                    {
                        lines.ajiy = false;
                    }
                }
                while (state == VisitResult.NewLineBecauseOfFrame);
            }
        }

        // ajjt is cleared, then set to the last segment of a ClusterBarRenderer whose apbw().ncc()
        // holds and whose content is not the final part; that also sets ajiy to false.
        lines.ajjt(null);

        if (frameGeometry != null &&
            frameGeometry.IsClosed())
        {
            foreach (var renderer in frameGeometry.GetSegments().OfType<ClusterBarRenderer>())
            {
                if (renderer.apbw().ncc())
                {
                    var lastSegment = renderer.GetSegments().LastOrDefault();

                    if (lastSegment?.Content().__nacbabba2f789aa04213b352e() == false)
                    {
                        lines.ajiy = false;
                        lines.ajjt(lastSegment);

                        break;
                    }
                }
            }
        }

        // Unless the area ran out or the first element is an anchored shape, the line height is
        // completed from the end-cap font and checked against the area.
        if (state != VisitResult.NewArea &&
            !isAnchoredShape)
        {
            if (!boundsTracker.HasContent() &&
                GetResource().GetSpacing().GetEndCap() != null)
            {
                var resolved = boundsTracker.Resolve(occurrence,
                    getFont(GetResource().GetSpacing().GetEndCap()));

                setLineRange(resolved, boundsTracker);

                if (!canFit(lineRange.Start + getBottomBorderWidth()))
                {
                    lines.ajiy = false;
                }
            }

            // Outside sections, the final part also needs room for the trailing space from qje;
            // without it the line is not committed here.
            if (!isInSection &&
                lines.__nacbabba2f789aa04213b352e() &&
                !canFit(lineRange.Start + getBottomBorderWidth() + CreateFrameFormat().qje()))
            {
                lines.ajiy = false;

                commitLast = false;
            }
        }

        // The last line is committed when this is the final part and oqr did not end with NewLine,
        // or ended on a line break element.
        if (commitLast &&
            lines.__nacbabba2f789aa04213b352e())
        {
            if (result != VisitResult.NewLine ||
                isLineBreakElement(lastElement))
            {
                if (!isCollapsed)
                {
                    commitLine(false);
                }
            }
        }

        finishLayout(isCollapsed);
    }

    /// <summary>
    /// On the first pass in a page section, if the paragraph is among the last axum() items of the
    /// section's primary list, a text block as wide as the area is added. Example: 10 items and
    /// axum 2: items at index 8 and 9 qualify.
    /// </summary>
    private void addTrailingBlock(bool isFirstPass, BoundingBoxBase area)
    {
        var section = GetResource().bdcs().belf() as PageSection;

        if (isFirstPass &&
            section != null &&
            antn &&
            section.axum() > 0 &&
            section.GetPrimary().Count - section.GetPrimary().IndexOf(GetResource()) <= section.axum())
        {
            StyleHelpers.AddTextBlock(GetResource().Elements, GetResource().Elements.bqpt, GetResource().Elements.bqpt?.abgx(), area.__nc4b9d14dbab6598351e501c1());
        }
    }

    /// <summary>
    /// Builds an empty line exactly as tall as the frame offset. keepLineRange is copied after
    /// setLineRange because setLineRange clears it.
    /// </summary>
    private void applyPendingFrameOffset()
    {
        var offset = pendingFrameOffset.Value;

        var tracker = boundsTracker;
        tracker.MaxFixedWidth = offset;

        setLineRange(new DoubleRange(offset, offset),
            tracker);

        pendingFrameOffset = null;
        keepLineRange = pendingKeepLineRange;
    }

    /// <summary>
    /// Removes floating frames owned by elements after the cursor. When any are removed, lines.ajja
    /// is set, bqmm points just after lastKept (the element before the first one whose frames were
    /// removed) and NeedsReformatting is returned; otherwise null.
    /// </summary>
    private VisitResult? removeFramesAfter(ddz lines, IGeometryProcessor geometry)
    {
        var frames = geometry.GetSegments();

        if (frames.Count == 0)
        {
            return null;
        }

        var removed = false;
        var lastKept = oly;
        ContentElement2 element;

        for (element = oly.afaq(); element != null && frames.Count > 0; element = element.afaq())
        {
            if (element.__nf251fabd6b8dbc54b17968f1())
            {
                for (var index = frames.Count - 1; index >= 0; index--)
                {
                    if (frames[index].jir() == element)
                    {
                        frames.RemoveAt(index);

                        removed = true;
                    }
                }
            }

            if (!removed)
            {
                lastKept = element;
            }
        }

        if (!removed)
        {
            return null;
        }

        lines.ajja = true;
        antt().bqmm = lastKept.afaq();

        return VisitResult.NeedsReformatting;
    }

    /// <summary>
    /// Takes back frames placed on the current line. Returns null when a placed frame, or the frame
    /// of one of the frame-owning elements just before the cursor, fills the layout area exactly.
    /// Otherwise placed frames are removed from the geometry, the cursor moves back to the earliest
    /// frame-owning element in the run before it, and NeedsReformatting is returned when a removed
    /// frame had jjd() set.
    /// </summary>
    private VisitResult? removeOverlappingFrames(ddz lines, IGeometryProcessor geometry)
    {
        var filter = new FrameFilter();

        var frames = geometry.GetSegments();

        filter.includeAll = true;
        filter.filterRect = new PreciseRect(layoutArea.GetLeft(),
            layoutArea.__n0e34baca6f5bb7676b357ab8(),
            layoutArea.__nc4b9d14dbab6598351e501c1(),
            layoutArea.GetHeight());

        if (placedFrames != null && placedFrames.Any(
                filter.matchesFrame))
        {
            return null;
        }

        // The walk starts at the cursor when it owns frames, otherwise at the element before it,
        // and follows frame-owning elements backwards.
        filter.ouy = oly.__nf251fabd6b8dbc54b17968f1() ? oly : oly.afar();

        while (filter.ouy != null && filter.ouy.__nf251fabd6b8dbc54b17968f1())
        {
            var match = frames.FirstOrDefault(filter.framePredicate ?? (filter.framePredicate = filter.matchesOwner));

            if (match != null && match.jjd() &&
                (filter.includeAll || match.jir().GetSection().ahsl() == ParagraphKind.Paragraph) &&
                match.Bounds().NearlyEquals(filter.filterRect))
            {
                return null;
            }

            filter.ouy = filter.ouy.afar();
        }

        var hasOverlap = false;
        var removedCount = 0;
        FloatingObject firstOverlap = null;

        if (placedFrames != null)
        {
            foreach (var frame in placedFrames)
            {
                if (filter.includeAll ||
                    frame.jir().GetSection().ahsl() == ParagraphKind.Paragraph)
                {
                    if (frame.jjd())
                    {
                        hasOverlap = true;

                        firstOverlap ??= frame;
                    }

                    if (frames.Remove(frame))
                    {
                        removedCount++;
                    }
                }
            }
        }

        for (var element = oly.__nf251fabd6b8dbc54b17968f1() ? oly : oly.afar(); element != null && element.__nf251fabd6b8dbc54b17968f1(); element = element.afar())
        {
            for (var index = frames.Count - 1; index >= 0; index--)
            {
                var candidate = frames[index];
                var owner = candidate.jir();

                if (!filter.includeAll &&
                    owner == element &&
                    owner.GetSection().ahsl() == ParagraphKind.Paragraph)
                {
                    if (candidate.jjd())
                    {
                        hasOverlap = true;
                        firstOverlap ??= candidate;
                    }

                    frames.RemoveAt(index);
                    removedCount++;

                    break;
                }
            }

            oly = element;
        }
        // The owner of the first overlapping frame is stored in bqmn; if it matches the owner
        // stored by the previous call, null is returned so the same owner does not trigger
        // reformatting twice in a row.
        var previousOwner = antt().bqmn;
        var sameOwner = previousOwner != null &&
                       previousOwner == (object)firstOverlap?.jir();
        antt().bqmn = firstOverlap?.jir();

        if (sameOwner)
        {
            return null;
        }

        // Layout resumes from the rewound cursor stored in bqmm.
        if (hasOverlap)
        {
            antt().bqmm = oly;

            lines.ajja = true;

            return VisitResult.NeedsReformatting;
        }

        // Frames were removed without overlap: the reduced list goes to ajke and layout goes on.
        if (removedCount > 0)
        {
            lines.ajke(frames);
        }

        return null;
    }

    private static bool isLineBreakElement(ContentElement2 element)
    {
        return element is fwq && (((fwq)element).baum() == CharacterKind.LineBreak ||
                            ((fwq)element).baum() == CharacterKind.ClearedLineBreak);
    }

    /// <summary>
    /// Writes the paragraph's metrics: widest element, leading values only when this part holds the
    /// first line, trailing values only when it holds the last, first and last line heights,
    /// widths, and, with resetArea, zero-size bounds at the area's top-left. Saves the
    /// floating-object cache into the line collection for rendering.
    /// </summary>
    private void finishLayout(bool resetArea)
    {
        var metrics = GetWrapper().Metrics();
        var spacing = GetResource().GetSpacing();
        var lines = GetWrapper().ajws();

        metrics.qjt(maxElementWidth);
        metrics.qjb(spacing.GetOverprint());

        if (lines.__n44ef6f8acd0cb497d6952a2f())
        {
            metrics.qjd(CreateFrameFormat().qjc());
            metrics.qjh(GetResource().GetLeadingSpaceValue());
            metrics.qjr(spacing.GetAntiAlias() ? RenderCommands.Third : RenderCommands.None);
        }
        else
        {
            metrics.qjd(0);
            metrics.qjr(RenderCommands.None);
        }

        if (lines.__nacbabba2f789aa04213b352e())
        {
            metrics.qjf(GetResource().GetTrailingOffset());
            metrics.qjj(GetResource().GetTrailingSpace());
            metrics.qiz(GetResource().GetSpacing().GetStencil());
        }
        else
        {
            metrics.qjf(0);
            metrics.qiz(false);
        }

        if (lines.ajju() > 0)
        {
            // boxLayout may replace the last line of the final part with an adjusted one.
            if (lines.__nacbabba2f789aa04213b352e() &&
                boxLayout.TryLayout(GetResource().GetSpacing(),
                    lines.ajjw(false),
                    out var adjusted))
            {
                lines.ajjz(adjusted);
            }

            var firstHeight = lines.ajjx().bdvw.Start;

            // With GetAutoClose and at least two lines, the reported first height includes the
            // second line and the last height the line before last. Example: first two heights 12
            // and 14 give a first height of 26.
            if (lines.__n44ef6f8acd0cb497d6952a2f() &&
                GetResource().GetSpacing().GetAutoClose() &&
                lines.ajju() >= 2)
            {
                firstHeight += lines.ajjv(1).bdvw.Start;
            }

            metrics.qiv(firstHeight);

            var lastHeight = lines.ajjw(false).bdvw.Start;

            if (lines.__nacbabba2f789aa04213b352e() &&
                GetResource().GetSpacing().GetAutoClose() &&
                lines.ajju() >= 2)
            {
                lastHeight += lines.ajjv(lines.ajju() - 2).bdvw.Start;
            }

            metrics.qix(lastHeight);
        }

        lines.ajkd(maxLineWidth, maxContentWidth);

        if (resetArea)
        {
            metrics.qjn(new Rectangle2(layoutArea.GetLeft(),
                layoutArea.__n0e34baca6f5bb7676b357ab8(),
                0,
                0));
        }

        lines.bqrr = ome;
    }

    /// <summary>
    /// Returns the deferred space width and clears both space fields; placeWidth adds the result to
    /// lineWidth, and commitLine uses it when a line has no width.
    /// </summary>
    private double takePendingSpace()
    {
        var pending = pendingSpaceWidth;

        pendingSpaceWidth = 0;
        lastSpaceWidth = 0;

        return pending;
    }

    /// <summary>
    /// Label spaces are not counted. With GetKnockout spaces count in the line at once; otherwise
    /// they wait in pendingSpaceWidth until content follows.
    /// </summary>
    private void addSpaceWidth(double width)
    {
        if (!inLabel)
        {
            if (GetResource().GetSpacing().GetKnockout())
            {
                lineWidth += width;
                segmentWidth += width;
            }
            else
            {
                pendingSpaceWidth += width;
                lastSpaceWidth = width;
            }
        }
    }

    /// <summary>
    /// Lays out a bxx alignment tab. The text up to the next tab is measured with state saved, then
    /// the pen jumps so that text is centered or right-aligned; a left tab at the line start, or a
    /// target left of the pen, marks the element with abmo(true) and takes no room.
    /// </summary>
    internal VisitResult layoutTabStop(bxx tabStop)
    {
        setSegmentStart(null);

        var startX = currentX;

        saveState(out var element, out var segmentStart, out var spaceCount, out var segmentSpaces, out var segmentAdv, out var advance, out var x, out var segWidth, out var width, out var pendingSpace, out var lastSpace, out var skipSpace, out var range, out var tracker);

        measureUntilTab();

        var contentWidth = lineWidth;

        restoreState(element, segmentStart, spaceCount, segmentSpaces, segmentAdv, advance, x, segWidth, width, pendingSpace, lastSpace, skipSpace, range, tracker);

        var alignment = tabStop.abmk();
        double targetX;
        double center;
        double right;

        switch (alignment)
        {
            // Left: accepted only at the line start, within 1E-3; elsewhere the tab starts a new
            // line.
            case TabAlignment2.Left:
            {
                if (startX > layoutArea.GetLeft() + getStartIndent() + 1E-3)
                {
                    return VisitResult.NewLine;
                }

                tabStop.abmo(true);

                return VisitResult.Ignore;
            }
            // Center: the area's middle, or the middle of the part right of the start indent when
            // abmm() is nonzero; a pen already past it forces a new line.
            case TabAlignment2.Center:
            {
                center = tabStop.abmm() == 0
                    ? layoutArea.GetLeft() + layoutArea.__nc4b9d14dbab6598351e501c1() / 2
                    : layoutArea.GetLeft() + getStartIndent() + (layoutArea.__nc4b9d14dbab6598351e501c1() - getStartIndent()) / 2;

                if (startX > center + 1E-3)
                {
                    return VisitResult.NewLine;
                }

                targetX = center - contentWidth / 2;

                break;
            }
            // Right: example with area left 0, width 400, end indent 0, text width 50 and pen at
            // 100: the target is 350 and a gap of 250 is recorded. A pen exactly at the right
            // limit forces a new line.
            case TabAlignment2.Right:
            {
                right = layoutArea.GetLeft() + layoutArea.__nc4b9d14dbab6598351e501c1() - getEndIndent();

                if (startX == right)
                {
                    return VisitResult.NewLine;
                }

                targetX = right - contentWidth;

                break;
            }
            default:
            {
                throw new NotSupportedException();
            }
        }

        if (targetX < startX)
        {
            tabStop.abmo(true);

            return VisitResult.Ignore;
        }

        currentX = targetX;

        var gap = new gq(tabStop.abml(), targetX - startX);

        lineWidth += gap.jqt;
        tabGaps.Add(gap);

        return VisitResult.Continue;
    }

    /// <summary>
    /// Inline shapes take line width; anchored ones (HasSection) become floating frames.
    /// </summary>
    internal VisitResult layoutShapeElement(BreakOpportunity shape)
    {
        if (!shape.HasSection())
        {
            return layoutInlineShape();
        }

        return layoutFloatingShape(shape);
    }

    /// <summary>
    /// Places an anchored shape as a floating frame in frameGeometry. Returns Ignore normally,
    /// NewLineBecauseOfFrame when a page-anchored frame blocks the line start, NeedsReformatting
    /// when the new frame overlaps text already laid out on the line, or NewArea when the frame is
    /// taller than the remaining area.
    /// </summary>
    private VisitResult layoutFloatingShape(BreakOpportunity shape)
    {
        if (isReformatting)
        {
            return VisitResult.Ignore;
        }

        if (antr())
        {
            return VisitResult.Ignore;
        }

        // Lookahead measuring places nothing.
        if (isLookingAhead ||
            frameGeometry == null)
        {
            return VisitResult.Continue;
        }

        // With closed geometry, a frame already present for this shape is hidden and the shape
        // ignored.
        if (frameGeometry.IsClosed())
        {
            foreach (var existing in frameGeometry.GetSegments())
            {
                if (existing.jit() == shape)
                {
                    existing.SetHidden(true);

                    return VisitResult.Ignore;
                }
            }
        }

        if (isLineStart &&
            shape.GetSection().ahsl() == ParagraphKind.Page &&
            GetWrapper().ajws().ajjs() == null &&
            checkFrameCollision())
        {
            return VisitResult.NewLineBecauseOfFrame;
        }

        var size = shape.GetStyle();

        // A NaN width is replaced by the area's width.
        if (double.IsNaN(size.GetWidth()))
        {
            shape.SetStyle(new DoubleSize(layoutArea.__nc4b9d14dbab6598351e501c1(), shape.GetStyle().GetHeight()));
        }

        var maxWidth = double.MaxValue;
        var maxHeight = layoutArea.GetHeight();
        // ahsx() shapes are positioned against frameGeometry.Clone() instead of frameGeometry
        // itself.
        IStrokeStyle geometry = shape.GetSection().ahsx() ? frameGeometry.Clone() : frameGeometry;

        // When minimumLeftBound lies beyond the geometry's GetOpacity value, positioning uses a
        // FilterState whose left bound is raised to minimumLeftBound.
        if (minimumLeftBound > geometry.GetOpacity())
        {
            var bounds = geometry.GetFillBrush();

            var filter = new FilterState(bounds.GetSize(),
                geometry.__n8c526edff365a6ed35d99fa7(),
                antt().vhu().baot());

            filter.SetLeftBound(minimumLeftBound);
            filter.SetTopBound(geometry.__n3acbee85c787ddf6d1888f3d());
            geometry = filter;
        }

        var origin = GeometryHelpers.CreateVector(layoutArea.GetLeft(),
            layoutArea.__n0e34baca6f5bb7676b357ab8() - GetResource().GetLeadingOffset(CreateFrameFormat().qjc()));

        // Without ajjs and with a finite area, the height allowed for the frame is the area below
        // its provisional vertical position; zero or less means unbounded.
        if (GetWrapper().ajws().ajjs() == null &&
            maxHeight < double.MaxValue)
        {
            var probe = new FramePosition(shape,
                null,
                new DoubleSize(layoutArea.__nc4b9d14dbab6598351e501c1(), layoutArea.GetHeight()),
                geometry,
                pageIndex,
                GeometryHelpers.CreateVector(currentX,
                    currentY),
                origin, false);

            maxHeight = layoutArea.GetHeight() +
                layoutArea.__n0e34baca6f5bb7676b357ab8() -
                probe.GetVerticalPosition();

            if (maxHeight <= 0)
            {
                maxHeight = double.MaxValue;
            }
        }

        var floating = FloatingObject.Create(shape,
            antt(),
            antv(),
            GetWrapper().ajws().ajjs(),
            new PreciseRect(0, 0, maxWidth, maxHeight),
            false);

        if (GetWrapper().ajws().ajjs() != null)
        {
            shape.GetSection().ahsi((ResourceContext3)0);
        }

        var position = new FramePosition(shape,
            floating,
            floating.Bounds().GetSize(),
            geometry,
            pageIndex,
            GeometryHelpers.CreateVector(currentX,
                currentY),
            origin, false);

        if (isMeasuring &&
            position.GetHorizontalPosition() > ulong.MaxValue)
        {
            return VisitResult.Ignore;
        }

        floating.jjr(GeometryHelpers.CreateVector(position.GetHorizontalPosition(),
            position.GetVerticalPosition()));

        // The frame joins both the shared geometry and this line's placedFrames.
        frameGeometry.GetSegments().Add(floating);
        getPlacedFrames().Add(floating);

        // A frame with jjd() set that starts above the current line, or within it to the right of
        // the pen while more elements follow, overlaps text already placed, so it is locked and
        // layout redone. In the first area a frame filling the whole area is ignored instead.
        if (floating.jjd())
        {
            if (currentY > position.GetVerticalPosition() ||
                currentY + lineRange.Start > position.GetVerticalPosition() &&
                currentX < position.GetHorizontalPosition() &&
                !isLastElement())
            {
                if (antn)
                {
                    if (floating.Bounds().NearlyEquals(new PreciseRect(layoutArea.GetLeft(),
                        layoutArea.__n0e34baca6f5bb7676b357ab8(),
                        layoutArea.__nc4b9d14dbab6598351e501c1(),
                        layoutArea.GetHeight())))
                    {
                        return VisitResult.Ignore;
                    }
                }

                floating.SetLocked(true);

                return VisitResult.NeedsReformatting;
            }
        }

        // Frames with jjd() set, other than ClusterBarRenderer and axd, must fit their outer
        // height in the remaining area.
        if (floating.jjd() &&
            !(floating is ClusterBarRenderer) &&
            !(floating is axd))
        {
            var outer = floating.OuterBounds();

            if (getAvailableArea(outer.GetHeight() + getBottomBorderWidth()) == null)
            {
                return VisitResult.NewArea;
            }
        }

        return VisitResult.Ignore;
    }

    /// <summary>
    /// Leading offset added to frame-break offsets on the first line of the first part.
    /// </summary>
    private double getFirstLineOffset()
    {
        if (!isFirstLine ||
            !GetWrapper().ajws().__n44ef6f8acd0cb497d6952a2f())
        {
            return 0;
        }

        return GetResource().GetLeadingOffset(CreateFrameFormat().qjc());
    }

    /// <summary>
    /// Checks whether a floating frame blocks the line at the pen: a zero-width probe of the
    /// current line height that is blocked, or whose next free X lies past the right limit. At the
    /// line start it also stores pendingFrameOffset, the distance from currentY to just below the
    /// obstacle, when that point stays inside the page filter and fits.
    /// </summary>
    private bool checkFrameCollision()
    {
        if (!isWordWrapEnabled() ||
            !frameGeometry.IsClosed())
        {
            return false;
        }

        var range = measureLineRange(false, out _);
        var area = getAvailableArea(range.Start + getBottomBorderWidth());

        if (area == null)
        {
            return false;
        }

        var geometry = frameGeometry;
        var probe = new PreciseRect(currentX, currentY, 0, range.Start);

        if (geometry.__nee74b8fe4e1bad24adcaba42(probe, false, out var nextX, out var blocked, out var obstacle))
        {
            return false;
        }

        if (!blocked &&
            nextX.Value > area.GetLeft() + area.__nc4b9d14dbab6598351e501c1() - getEndIndent() + 1E-3)
        {
            blocked = true;
        }

        if (!blocked)
        {
            return false;
        }

        // The 1E-6 puts the next line just below the obstacle's bottom.
        var offset = obstacle.GetBottom() - currentY + 1E-6;

        if (currentX == getLineStartX())
        {
            var bottom = obstacle.GetBottom() + 1;

            if (bottom <= getPageFilter().__n8c526edff365a6ed35d99fa7().GetBottom() &&
                canFit(offset))
            {
                pendingFrameOffset = offset;
                pendingKeepLineRange = isWrapFrameAt(obstacle);
            }
        }

        return true;
    }

    /// <summary>
    /// True when a TopBottom-wrapping frame has exactly the obstacle's top and height, unless its
    /// owner is a tr shape with ncd(); the result becomes keepLineRange so the frame-break line
    /// keeps its height.
    /// </summary>
    private bool isWrapFrameAt(PreciseRect obstacle)
    {
        foreach (var frame in frameGeometry.GetSegments())
        {
            var bounds = frame.CachedOuterBounds();

            if (frame.jix() == TextWrapping3.TopBottom &&
                bounds.GetTop() == obstacle.GetTop() &&
                bounds.GetHeight() == obstacle.GetHeight())
            {
                return !(frame.jir() is tr shape &&
                         shape.ncd());
            }
        }

        return false;
    }

    /// <summary>
    /// Finds a top-left for item that avoids the obstacles inside container, trying right, left,
    /// below and above an offending obstacle with a 0.25 gap; falls back to the item's own
    /// top-left.
    /// </summary>
    private static Vector2 findPlacement(Span<PreciseRect> obstacles, PreciseRect item, PreciseRect container)
    {
        if (tryPlace(obstacles, item, container, out var position))
        {
            return position;
        }

        return item.GetTopLeft();
    }

    /// <summary>
    /// Returns the item's top-left when no obstacle conflicts; otherwise the first direction that
    /// succeeds against the first conflicting obstacle, searching the later obstacles recursively.
    /// </summary>
    private static bool tryPlace(Span<PreciseRect> obstacles, PreciseRect item, PreciseRect container, out Vector2 position)
    {
        for (var index = 0; index < obstacles.Length; index++)
        {
            var obstacle = obstacles[index];

            if (!fitsFree(obstacles, item, container))
            {
                var remaining = obstacles[(index + 1)..];

                return
                    tryPlaceRight(remaining, obstacle, item, container, out position) ||
                    tryPlaceLeft(remaining, obstacle, item, container, out position) ||
                    tryPlaceBelow(remaining, obstacle, item, container, out position) ||
                    tryPlaceAbove(remaining, obstacle, item, container, out position);
            }
        }

        position = item.GetTopLeft();

        return true;
    }

    /// <summary>
    /// Right: the region runs from the obstacle's right edge to the container's right, from the
    /// item's top down past the obstacle; too narrow fails, otherwise the item moves 0.25 right of
    /// the obstacle and the search continues inside that region.
    /// </summary>
    private static bool tryPlaceRight(Span<PreciseRect> obstacles, PreciseRect obstacle, PreciseRect item, PreciseRect container, out Vector2 position)
    {
        var region = new PreciseRect(
            obstacle.GetRight(),
            item.GetY(),
            container.GetRight() - obstacle.GetRight(),
            obstacle.GetBottom() - item.GetY() + item.GetHeight());

        if (region.GetWidth() < item.GetWidth())
        {
            position = Vector2.Zero;

            return false;
        }

        item.SetX(obstacle.GetRight() + 0.25);

        return tryPlace(obstacles, item, region, out position);
    }

    /// <summary>
    /// Left mirrors tryPlaceRight, placing the item 0.25 left of the obstacle.
    /// </summary>
    private static bool tryPlaceLeft(Span<PreciseRect> obstacles, PreciseRect obstacle, PreciseRect item, PreciseRect container, out Vector2 position)
    {
        var region = new PreciseRect(
            container.GetX(),
            item.GetY(),
            obstacle.GetLeft() - container.GetLeft(),
            obstacle.GetBottom() - item.GetY() + item.GetHeight());

        if (region.GetWidth() < item.GetWidth())
        {
            position = Vector2.Zero;

            return false;
        }

        item.SetX(obstacle.GetLeft() - item.GetWidth() - 0.25);

        return tryPlace(obstacles, item, region, out position);
    }

    /// <summary>
    /// Below and above check height in the container's bands under or over the obstacle and
    /// continue the search in the whole container.
    /// </summary>
    private static bool tryPlaceBelow(Span<PreciseRect> obstacles, PreciseRect obstacle, PreciseRect item, PreciseRect container, out Vector2 position)
    {
        var region = new PreciseRect(
            container.GetX(),
            obstacle.GetBottom(),
            container.GetWidth(),
            container.GetBottom() - obstacle.GetBottom());

        if (region.GetHeight() < item.GetHeight())
        {
            position = Vector2.Zero;

            return false;
        }

        item.SetY(obstacle.GetBottom() + 0.25);

        return tryPlace(obstacles, item, container, out position);
    }

    private static bool tryPlaceAbove(Span<PreciseRect> obstacles, PreciseRect obstacle, PreciseRect item, PreciseRect container, out Vector2 position)
    {
        var region = new PreciseRect(
            container.GetX(),
            container.GetY(),
            container.GetWidth(),
            obstacle.GetTop() - container.GetY());

        if (region.GetHeight() < item.GetHeight())
        {
            position = Vector2.Zero;

            return false;
        }

        item.SetY(obstacle.GetTop() - item.GetHeight() - 0.25);

        return tryPlace(obstacles, item, container, out position);
    }

    /// <summary>
    /// Accepts only when item nearly equals container and intersects no obstacle.
    /// </summary>
    private static bool fitsFree(Span<PreciseRect> obstacles, PreciseRect item, PreciseRect container)
    {
        if (!container.NearlyEquals(item))
        {
            return false;
        }

        var all = obstacles;

        for (var index = 0; index < all.Length; index++)
        {
            var obstacle = all[index];

            if (obstacle.Intersects(item))
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Inline shapes occupy their outer width as one object.
    /// </summary>
    private VisitResult layoutInlineShape()
    {
        return placeWidth(getFloatingObject().OuterBounds().GetWidth(), true);
    }

    /// <summary>
    /// Text runs exclude optional hyphens and spaces; together with fields they count as content
    /// for measureUntilTab.
    /// </summary>
    private bool isTextRun(ContentElement2 element)
    {
        return element is OutlineItem && !isOptionalHyphen((OutlineItem)element) &&
               !isSpaceRun((OutlineItem)element);
    }

    private bool isContentRun(ContentElement2 element)
    {
        return isTextRun(element) || element is SpecialRun;
    }

    /// <summary>
    /// Registers the mark with the antv context; it occupies no width.
    /// </summary>
    internal VisitResult registerSectionMark(fnw mark)
    {
        antv().Register(mark);

        return VisitResult.Ignore;
    }

    /// <summary>
    /// Records the field's antv context in the vhz map when present, marks the line with
    /// forceTrailingSpace and lays out the field text.
    /// </summary>
    internal VisitResult layoutField(SpecialRun field)
    {
        if (antt().vhz() != null)
        {
            antt().vhz()[field] = antv();
        }

        forceTrailingSpace = true;

        return layoutString(getFieldText(field));
    }

    private VisitResult layoutString(string text)
    {
        return placeWidth(measureString(text), false);
    }

    /// <summary>
    /// In justified rendering before the last tab, widths are not added to the line totals unless a
    /// tab lookahead is measuring.
    /// </summary>
    private bool skipWidthTracking()
    {
        return phase == LayoutPhase.Rendering &&
               GetResource().GetSpacing().GetBlendMode() == TextAlignment2.Justify &&
               !pastLastTab &&
               !inTabLookahead;
    }

    public bool isWordWrapEnabled()
    {
        return GetResource().GetSpacing().GetStrokeEnabled();
    }

    public bool isFitToWidthEnabled()
    {
        return GetResource().GetSpacing().GetIsolated();
    }

    /// <summary>
    /// Places an item of the given width at the pen. Objects end the current segment; text starts
    /// one if none is open. The loop finds room beside floating frames; then the item is placed if
    /// it fits or squeezes, or the line ends by hyphenating, splitting the run, or returning
    /// NewLine so the segment moves to the next line.
    /// </summary>
    private VisitResult placeWidth(double width, bool isObject)
    {
        if (isObject)
        {
            setSegmentStart(null);
        }
        else if (getSegmentStart() == null)
        {
            setSegmentStart(oly);
        }

        // An offset stored for an earlier element must not carry over into this one.
        pendingFrameOffset = null;

        Rectangle2 area;

        var range = measureLineRange(isObject, out var tracker);
        var lines = GetWrapper().ajws();

        // Repeats until the probe fits, the area ends, or a frame forces a break; each pass may
        // move the pen past another frame.
        while (true)
        {
            area = getAvailableArea(range.Start + getBottomBorderWidth());

            if (area == null)
            {
                return VisitResult.NewArea;
            }

            if (frameGeometry == null)
            {
                break;
            }

            var probe = new PreciseRect(currentX, currentY, width, range.Start);
            var fits = frameGeometry.__nee74b8fe4e1bad24adcaba42(probe, false, out var nextX, out var blocked, out var obstacle);

            if (fits)
            {
                break;
            }

            // Room beside the frame that cannot hold the item counts as blocked.
            if (!blocked &&
                nextX.Value + width > layoutArea.GetLeft() + layoutArea.__nc4b9d14dbab6598351e501c1() - getEndIndent())
            {
                blocked = true;
            }

            if (blocked)
            {
                // An object in the first area at least as tall as the area is placed below the
                // obstacle at the line start, or where it is when even the page height cannot hold
                // it.
                if (isObject &&
                    antn &&
                    probe.GetHeight() >= area.GetHeight())
                {
                    var needed = probe.GetHeight() + 1;

                    if (needed > getPageFilter().GetBaseStateSource().GetHeight())
                    {
                        break;
                    }

                    currentX = getLineStartX();
                    currentY = obstacle.GetBottom();

                    break;
                }

                // Outside the label, lineAdvance grows by GetOpacity plus the geometry's second
                // bound minus the pen X.
                if (!inLabel)
                {
                    lineAdvance += frameGeometry.GetOpacity() + frameGeometry.__n3acbee85c787ddf6d1888f3d() - currentX;
                }

                // Example: obstacle bottom 250, currentY 200, no first-line offset: the stored
                // offset is 50.000001.
                var offset = obstacle.GetBottom() - currentY + 1E-6 + getFirstLineOffset();

                if (currentX == getLineStartX())
                {
                    var bottom = obstacle.GetBottom() + 1;

                    if (bottom <= getPageFilter().__n8c526edff365a6ed35d99fa7().GetBottom() && canFit(offset))
                    {
                        pendingFrameOffset = offset;
                        pendingKeepLineRange = isWrapFrameAt(obstacle);
                    }
                }

                return VisitResult.NewLineBecauseOfFrame;
            }

            currentX = nextX.Value;

            // After jumping past a frame, an item that no longer fits before the right limit
            // breaks the line, unless it is the line's first item outside empty-line probing.
            if (isWordWrapEnabled() && !(currentX + width <= area.GetLeft() + area.__nc4b9d14dbab6598351e501c1() - getEndIndent() + 1E-3))
            {
                if (!isLineStart || probingEmptyLine)
                {
                    return VisitResult.NewLineBecauseOfFrame;
                }
            }

            movedAroundFrame = true;
        }

        // The item is placed when it is a first non-run item on the line, wrapping is off, it fits
        // within 1E-3 of the right limit, or canSqueeze allows it.
        if (isLineStart &&
            (oly == null || !(oly is OutlineItem)) ||
            !isWordWrapEnabled() ||
            currentX + width <= area.GetLeft() + area.__nc4b9d14dbab6598351e501c1() - getEndIndent() + 1E-3 ||
            canSqueeze(area, width))
        {
            currentX += width;

            if (!skipWidthTracking() &&
                !inLabel)
            {
                lineAdvance += width;
                segmentAdvance += width;
            }

            if (pendingSpaceWidth > 0 &&
                !skipWidthTracking() &&
                !inLabel)
            {
                // Pending spaces become a count by dividing by the last space's width: 9 pending
                // with 3-wide spaces adds 3.
                var spaces = (int)Math.Round(pendingSpaceWidth / lastSpaceWidth);

                lineSpaceCount += spaces;
                segmentSpaceCount += spaces;
            }

            // The pending space width is added together with the item, so spaces between items
            // count in lineWidth but trailing ones do not.
            if (!skipWidthTracking() &&
                !inLabel)
            {
                var added = width + takePendingSpace();

                lineWidth += added;
                segmentWidth += added;
            }

            setLineRange(range, tracker);

            if (!inLabel)
            {
                maxElementWidth = Math.Max(maxElementWidth,
                    width);
            }

            // While measuring, the widest item plus indents is tracked as maxLineWidth.
            if (isMeasuring &&
                !inLabel)
            {
                var total = width + getMeasuredIndents();

                if (total > maxLineWidth)
                {
                    maxLineWidth = total;
                }
            }

            return VisitResult.Continue;
        }

        // Hyphenation is tried when the item does not fit, the pen has not moved around a frame, a
        // segment is open, and the count of consecutive hyphenated lines is below the hyphenator's
        // limit.
        if (!isHyphenating &&
            !movedAroundFrame &&
            getSegmentStart() != null)
        {
            var hyphenator = antt().vhr();

            if (hyphenator.GetMinimumWidth() == 0 ||
                consecutiveHyphenLines < hyphenator.GetMinimumWidth())
            {
                // Room for the segment: area width less both indents less the line content before
                // the segment; the hyphenator's GetMaximumWidth must be below it.
                var available = layoutArea.__nc4b9d14dbab6598351e501c1() - (getStartIndent() + getEndIndent()) -
                        (lineWidth - segmentWidth);

                if (hyphenator.GetMaximumWidth() < available &&
                    hyphenator.Hyphenate(getSegmentStart(), this, lines.ajjb))
                {
                    hyphenAdvance = 0;
                    hyphenWidth = 0;

                    // The segment's totals are taken back and the cursor rewinds to its start,
                    // then the segment is laid out again with isHyphenating set until an element
                    // asks for a new line.
                    currentX -= segmentAdvance;

                    lineAdvance -= segmentAdvance;
                    lineWidth -= segmentWidth;
                    oly = getSegmentStart();

                    setSegmentStart(null);

                    isHyphenating = true;
                    hyphenApplied = false;

                    while (oly != null &&
                           oly.__n923113057e2fa483a1f5eb58(this) != VisitResult.NewLine)
                    {
                        isLineStart = false;
                        oly = oly.afaq();
                    }

                    isHyphenating = false;

                    return VisitResult.NewLine;
                }
            }
        }

        // A run that began the line, or any run when GetKnockout is set, is split at the last
        // character that fits; a one-character run, or one surrogate pair, that began the line is
        // accepted as it is.
        if (oly is OutlineItem run &&
            (segmentStartsLine ||
             GetResource().GetSpacing().GetKnockout()))
        {
            if (segmentStartsLine)
            {
                if (run.GetName().Length <= 1 ||
                    run.GetName().Length == 2 &&
                    char.IsHighSurrogate(run.GetName(), 0))
                {
                    return VisitResult.Continue;
                }
            }

            // After splitting, the shortened run is laid out again; its remainder follows it as a
            // new run.
            if (splitRun(run, area))
            {
                return layoutString(run.GetName());
            }

            return VisitResult.NewLine;
        }

        return VisitResult.NewLine;
    }

    /// <summary>
    /// Lets an item overrun the right limit in justified paragraphs when antt().vhu().baol() is at
    /// least 15. used is the pen distance not covered by lineAdvance, available the room left after
    /// lineAdvance. Example: available 30, item 25, used 4: 5 exceeds 3, so the item squeezes in.
    /// </summary>
    private bool canSqueeze(Rectangle2 area, double width)
    {
        if (GetResource().GetSpacing().GetBlendMode() != TextAlignment2.Justify ||
            antt().vhu().baol() < 15)
        {
            return false;
        }

        var start = getStartIndent();
        double? freeX = null;

        // When a frame narrows the line start, the free X found by the probe replaces the start
        // indent.
        if (frameGeometry?.__nee74b8fe4e1bad24adcaba42(new PreciseRect
                                              (getStartIndent(),
                                                  currentY,
                                                  1,
                                                  lineRange.Start),
                false, out freeX, out _, out _) == false &&
            freeX.HasValue)
        {
            start = freeX.Value;
        }

        if (isFirstLine)
        {
            if (GetResource().GetFrame()?.GetLocked() ?? false)
            {
                start += labelOffset;
            }
        }

        var used = currentX - area.GetLeft() - start - lineAdvance;
        var available = area.__nc4b9d14dbab6598351e501c1() - getEndIndent() - start - lineAdvance;
        var free = available - used;

        // An item opening a segment is refused when half of it exceeds the free room.
        if (segmentAdvance == 0 &&
            width / 2 > free)
        {
            return false;
        }

        return available - width > used * 0.75;
    }

    /// <summary>
    /// Rectangle for background and borders: metrics bounds less the qjk offset from the top,
    /// indents taken off each side (swapped for right-to-left), and top and bottom pulled in by the
    /// inside border widths on the first and last parts only.
    /// </summary>
    private Rectangle2 getBorderBounds()
    {
        var metrics = GetWrapper().Metrics();
        var bounds = metrics.qjm();

        var offset = metrics.qjk();

        if (offset.GetValueOrDefault() > 0)
        {
            bounds = new Rectangle2(bounds.GetLeft(),
                bounds.__n0e34baca6f5bb7676b357ab8() + offset.Value,
                bounds.__nc4b9d14dbab6598351e501c1(),
                bounds.GetHeight() - offset.Value);
        }

        var spacing = GetResource().GetSpacing();
        var left = bounds.GetLeft() +
                (spacing.GetHasCustomBounds()
                    ? spacing.SelectOddSegmentValue(antv().baseOffset)
                    : spacing.SelectEvenSegmentValue(antv().baseOffset));

        var top = bounds.__n0e34baca6f5bb7676b357ab8();
        var bottom = bounds.__n0e34baca6f5bb7676b357ab8() + bounds.GetHeight();

        var right = bounds.GetLeft() +
                bounds.__nc4b9d14dbab6598351e501c1() -
                (spacing.GetHasCustomBounds()
                    ? spacing.SelectEvenSegmentValue(antv().baseOffset)
                    : spacing.SelectOddSegmentValue(antv().baseOffset));

        if (spacing.HasPattern())
        {
            var border = spacing.GetPattern();
            var painter = new BorderPainter(border);

            if (GetWrapper().ajws().__n44ef6f8acd0cb497d6952a2f())
            {
                top += painter.GetInsideWidth(Edge.Top);
            }

            if (GetWrapper().ajws().__nacbabba2f789aa04213b352e())
            {
                bottom -= painter.GetInsideWidth(Edge.Bottom);
            }
        }

        return new Rectangle2(left,
            top,
            right - left,
            bottom - top);
    }

    /// <summary>
    /// Fills the border rectangle with the spacing's GetLineStyle brush when its jep() is false and
    /// the rectangle is not negative.
    /// </summary>
    private void drawBackground(DrawingContext3 context)
    {
        var spacing = GetResource().GetSpacing();

        if (!spacing.HasLineStyle())
        {
            return;
        }

        var bounds = getBorderBounds();
        var x = bounds.GetLeft();
        var y = bounds.__n0e34baca6f5bb7676b357ab8();
        var width = bounds.__nc4b9d14dbab6598351e501c1();
        var height = bounds.GetHeight();

        var brush = spacing.GetLineStyle();
        var rect = new PreciseRect(x, y, width, height);

        if (!brush.jep() &&
            !rect.IsNegative())
        {
            context.DrawRectangle(brush,
                default,
                rect);
        }
    }

    /// <summary>
    /// Draws borders outside the border rectangle: side borders span the full height including top
    /// and bottom widths, the top border appears only on the first part, the bottom only on the
    /// last, and the Horizontal border only when the border is shaded or rounded.
    /// </summary>
    private void drawBorders(DrawingContext3 context)
    {
        var spacing = GetResource().GetSpacing();

        if (!spacing.HasPattern())
        {
            return;
        }

        var bounds = getBorderBounds();

        var left = bounds.GetLeft();
        var top = bounds.__n0e34baca6f5bb7676b357ab8();
        var bottom = bounds.__n0e34baca6f5bb7676b357ab8() + bounds.GetHeight();
        var right = bounds.GetLeft() + bounds.__nc4b9d14dbab6598351e501c1();

        var border = spacing.GetPattern();
        var painter = new BorderPainter(border);

        var leftWidth = painter.GetInsideWidth(Edge.Left);
        var rightWidth = painter.GetInsideWidth(Edge.Right);
        var topWidth = painter.GetInsideWidth(Edge.Top);
        var bottomWidth = painter.GetInsideWidth(Edge.Bottom);
        var horizontalWidth = painter.GetInsideWidth(Edge.Horizontal);

        // left moves out before its border is drawn and right after, so horizontal borders span
        // both side borders.
        if (leftWidth > 0)
        {
            left -= leftWidth;

            painter.DrawVerticalBorder(context, Edge.Left, left, top - topWidth, bottom - top + topWidth + bottomWidth);
        }

        if (rightWidth > 0)
        {
            painter.DrawVerticalBorder(context, Edge.Right, right, top - topWidth, bottom - top + topWidth + bottomWidth);
            right += rightWidth;
        }

        if (GetWrapper().ajws().__n44ef6f8acd0cb497d6952a2f() &&
            topWidth > 0)
        {
            top -= topWidth;

            painter.DrawHorizontalBorder(context, Edge.Top, left, top, right - left);
        }

        if (GetWrapper().ajws().__nacbabba2f789aa04213b352e() &&
            bottomWidth > 0)
        {
            painter.DrawHorizontalBorder(context, Edge.Bottom, left, bottom, right - left);
        }

        if (horizontalWidth > 0)
        {
            if (border.GetIsShaded() ||
                border.GetIsRounded())
            {
                painter.DrawHorizontalBorder(context, Edge.Horizontal, left, top, right - left);
            }
        }
    }

    /// <summary>
    /// Measuring counterpart of renderTextRun; a skipped leading space measures 0, and an optional
    /// hyphen has width only when it ends the line.
    /// </summary>
    internal double measureRun(OutlineItem run)
    {
        if (isSpaceRun(run))
        {
            if (currentX == getLineStartX() &&
                !isFirstLine &&
                skipLeadingSpace)
            {
                return 0;
            }

            if (getCurrentFont().GetFontDescriptor().avjp())
            {
                return measureString(ResourceStrings.ResolveString(1898437289));
            }

            return opb();
        }

        if (isOptionalHyphen(run))
        {
            if (run == oma)
            {
                return measureString(ResourceStrings.ResolveString(1898408509));
            }

            return 0;
        }

        if (isNonBreakingHyphen(run))
        {
            return measureString(ResourceStrings.ResolveString(1898408509));
        }

        return measureString(run.GetName());
    }

    internal double measureField(SpecialRun field)
    {
        return measureString(getFieldText(field));
    }

    /// <summary>
    /// Anchored shapes take no width on the line.
    /// </summary>
    internal double measureShape(BreakOpportunity shape)
    {
        if (!shape.HasSection())
        {
            return getFloatingObject().OuterBounds().GetWidth();
        }

        return 0;
    }

    /// <summary>
    /// Measures text in the current font, then applies fixed-width padding, per-character spacing
    /// and the scaling of scaleWidth. Empty text measures 0.
    /// </summary>
    private double measureString(string text)
    {
        if (text.Length == 0)
        {
            return 0;
        }

        var font = getCurrentFont();
        var style = getCurrentStyle();

        var family = style.GetFontFamily();

        // Right-to-left measuring applies only when text is the very string instance of the
        // current run's name; shorter prefixes measured by splitRun and forceBreak are measured
        // left-to-right.
        var isRtlText = oly is OutlineItem run &&
            ReferenceEquals(run.GetName(), text) &&
            run.GetFont() is FontHandle2.RightToLeft or FontHandle2.ArabicLetter;

        var width = antt().vhm().MeasureStringWidth(text,
            font,
            family,
            isRtlText ? BidiDirection.RightToLeft : BidiDirection.LeftToRight,
            !antt().vib());

        // The character count here is text.Length, whereas measureText counts clusters.
        width = applySpacing(width, text.Length, getFixedCharWidth(), style.GetWordSpacing(), style.GetCharacterSpacing());
        width = scaleWidth(font, width, style);

        return width;
    }

    /// <summary>
    /// Lays out the label (GetFrame) at the start of the first line with inLabel set, so its widths
    /// stay out of the line totals. Frame breaks move currentY down and retry the same element;
    /// NewArea or NeedsReformatting return false. The label's width is stored in the line
    /// collection and the pen placed by the label's category.
    /// </summary>
    private bool layoutLabel()
    {
        if (GetResource().GetFrame() is { } label)
        {
            inLabel = true;

            var startX = currentX;
            var savedElement = oly;

            oly = label.Elements.anya();

            while (oly != null)
            {
                var result = oly.__n923113057e2fa483a1f5eb58(this);

                if (result == VisitResult.NewLineBecauseOfFrame)
                {
                    if (!boundsTracker.HasContent() &&
                        GetResource().GetSpacing().GetEndCap() != null)
                    {
                        var resolved = boundsTracker.Resolve(occurrence,
                            getFont(GetResource().GetSpacing().GetEndCap()));
                        setLineRange(resolved, boundsTracker);

                        if (!canFit(lineRange.Start + getBottomBorderWidth()))
                        {
                            return false;
                        }
                    }

                    currentY += lineRange.Start;

                    continue;
                }

                if (result is VisitResult.NewArea or VisitResult.NeedsReformatting)
                {
                    return false;
                }

                oly = oly.afaq();
            }

            // The label takes at least GetWeight: a 20-wide label with weight 36 counts as 36.
            var labelWidth = Math.Max(currentX - startX, label.GetWeight());
            var category = label.GetCategory();

            // Center moves the pen back by half the width; Right returns it to the start; others
            // keep the full width as labelOffset and move the pen to the start plus the width only
            // when a weight is set.
            switch (category)
            {
                case TextAlignment2.Center:
                {
                    labelOffset = labelWidth / 2;
                    currentX -= labelOffset;

                    break;
                }
                case TextAlignment2.Right:
                {
                    labelOffset = 0;
                    currentX = startX;

                    break;
                }
                default:
                {
                    labelOffset = labelWidth;

                    if (label.GetWeight() > 0)
                    {
                        currentX = startX + labelWidth;
                    }

                    break;
                }
            }

            GetWrapper().ajws().ajjp(labelWidth);

            oly = savedElement;
            inLabel = false;

            // The range is reset to the slot with the box layout's transform of the tracker after
            // the label has been laid out.
            setLineRange(occurrence.Slot, boxLayout.ApplyTransform(boundsTracker));
        }

        return true;
    }

    /// <summary>
    /// Draws the label before the first line's elements, shifting the pen for Center and Right
    /// categories in the paragraph's direction; with a weight the pen ends exactly the label width
    /// from where the label started.
    /// </summary>
    private void renderLabel(DrawingContext3 context)
    {
        if (GetResource().GetFrame() is { } label)
        {
            inLabel = true;

            var savedElement = oly;

            oly = label.Elements.anya();
            var labelWidth = GetWrapper().ajws().ajjo();
            var category = label.GetCategory();

            switch (category)
            {
                case TextAlignment2.Center:
                    if (GetResource().GetSpacing().GetHasCustomBounds())
                    {
                        currentX += labelWidth / 2;
                    }
                    else
                    {
                        currentX -= labelWidth / 2;
                    }

                    break;
                case TextAlignment2.Right:
                    if (GetResource().GetSpacing().GetHasCustomBounds())
                    {
                        currentX += labelWidth;
                    }
                    else
                    {
                        currentX -= labelWidth;
                    }

                    break;
            }

            if (GetResource().GetSpacing().GetHasCustomBounds())
            {
                isRightToLeftRun = true;
            }

            var startX = currentX;

            while (oly != null)
            {
                oly.__n233c6898e7891a688f60988a(this, context);
                oly = oly.afaq();
            }

            if (label.GetWeight() > 0)
            {
                currentX = startX + (isRightToLeftRun
                        ? -labelWidth
                        : labelWidth);
            }

            isRightToLeftRun = false;
            oly = savedElement;
            inLabel = false;
        }
    }

    /// <summary>
    /// Breaks and tabs end the current segment, then dispatch by kind; any other kind throws.
    /// </summary>
    internal VisitResult layoutTabOrBreak(fwq character)
    {
        setSegmentStart(null);

        switch (character.baum())
        {
            case CharacterKind.LineBreak:
                return layoutLineBreak();
            case CharacterKind.ClearedLineBreak:
                return layoutClearedLineBreak();
            case CharacterKind.Tab:
                return layoutTab(character);
            case CharacterKind.CarriageReturn:
                return layoutCarriageReturn();
            default:
                throw new InvalidOperationException();
        }
    }

    /// <summary>
    /// Lays out a space: it ends the segment, advances the pen and defers its width. A space that
    /// does not fit while wrapping adds nothing and sets pendingSkipLeadingSpace, so the next line
    /// drops its leading space.
    /// </summary>
    private VisitResult layoutSpace()
    {
        setSegmentStart(null);

        var width = measureString(ResourceStrings.ResolveString(1898437289));

        var range = measureLineRange(false, out var tracker);
        var area = getAvailableArea(range.bdir + getBottomBorderWidth());

        if (area == null)
        {
            return VisitResult.NewArea;
        }

        if (currentX == area.GetLeft() + getStartIndent() &&
            !isFirstLine &&
            skipLeadingSpace)
        {
            return VisitResult.Ignore;
        }

        if (!isWordWrapEnabled() ||
            width + currentX <= area.GetLeft() + area.__nc4b9d14dbab6598351e501c1() - getEndIndent() + 1E-3)
        {
            currentX += width;

            // A space affects the line height only when the font descriptor's avjp() or the box
            // layout's height flag is set.
            if (getCurrentFont().GetFontDescriptor().avjp() ||
                boxLayout.GetHeightFlag())
            {
                setLineRange(range, tracker);
            }

            addSpaceWidth(width);

            if (isMeasuring &&
                !inLabel)
            {
                var total = width + getMeasuredIndents();

                if (total > maxLineWidth)
                {
                    maxLineWidth = total;
                }
            }

            return VisitResult.Continue;
        }

        pendingSkipLeadingSpace = true;

        return VisitResult.Continue;
    }

    /// <summary>
    /// Outside hyphenation an optional hyphen has width only at the line end with
    /// forceTrailingSpace set. In hyphenation mode the first hyphen that fits is kept: its width
    /// replaces any previously recorded one and the segment ends there; once one is kept, later
    /// ones only end segments.
    /// </summary>
    private VisitResult layoutOptionalHyphen()
    {
        if (isHyphenating)
        {
            if (hyphenApplied)
            {
                setSegmentStart(null);

                return VisitResult.Continue;
            }

            var previousAdvance = segmentAdvance;
            var previousWidth = segmentWidth;

            var result = layoutString(ResourceStrings.ResolveString(1898408509));

            if (result == VisitResult.Continue)
            {
                var addedAdvance = segmentAdvance - previousAdvance;
                var addedWidth = segmentWidth - previousWidth;

                // The previously recorded hyphen's advance and width are taken back before this
                // one is recorded.
                currentX -= hyphenAdvance;
                lineAdvance -= hyphenAdvance;
                lineWidth -= hyphenWidth;

                hyphenAdvance = addedAdvance;
                hyphenWidth = addedWidth;

                setSegmentStart(null);

                hyphenApplied = true;
            }

            return result;
        }

        if (forceTrailingSpace && (oly == oma))
        {
            return layoutString(ResourceStrings.ResolveString(1898408509));
        }

        return VisitResult.Continue;
    }

    /// <summary>
    /// Line breaks do nothing without wrapping. With frames, a zero-width probe at the pen decides
    /// whether the break is an ordinary NewLine or a frame break.
    /// </summary>
    private VisitResult layoutLineBreak()
    {
        if (!isWordWrapEnabled())
        {
            return VisitResult.Continue;
        }

        if (frameGeometry == null)
        {
            return VisitResult.NewLine;
        }

        var range = measureLineRange(false, out _);
        var area = getAvailableArea(range.Start + getBottomBorderWidth());

        if (area == null)
        {
            return VisitResult.NewArea;
        }

        var geometry = frameGeometry;
        var probe = new PreciseRect(currentX, currentY, 0, range.Start);

        if (geometry.__nee74b8fe4e1bad24adcaba42(probe, false, out var nextX, out var blocked, out _))
        {
            return VisitResult.NewLine;
        }

        if (blocked)
        {
            return VisitResult.NewLineBecauseOfFrame;
        }

        if (isWordWrapEnabled() && !(nextX.Value <= area.GetLeft() + area.__nc4b9d14dbab6598351e501c1() - getEndIndent() + 1E-3))
        {
            if (!isLineStart || probingEmptyLine)
            {
                return VisitResult.NewLineBecauseOfFrame;
            }
        }

        return VisitResult.NewLine;
    }

    /// <summary>
    /// While a full-page-width band of the current line height at currentY is blocked by frames, an
    /// empty frame-break line is committed and a new line started below; once the band is free the
    /// break returns Continue. Running out of room returns NewArea.
    /// </summary>
    private VisitResult layoutClearedLineBreak()
    {
        if (!isWordWrapEnabled())
        {
            return VisitResult.Continue;
        }

        if (frameGeometry == null)
        {
            return VisitResult.NewLine;
        }

        var pageSize = getPageFilter().GetBaseStateSource();
        var pageWidth = pageSize.GetWidth();
        var range = measureLineRange(false, out _);

        PreciseRect probe;

        do
        {
            var geometry = frameGeometry;
            probe = new PreciseRect(0, currentY, pageWidth, range.Start);
            var isFree = geometry.__nee74b8fe4e1bad24adcaba42(probe, false, out _, out _, out _);

            if (isFree)
            {
                return VisitResult.Continue;
            }

            var state = VisitResult.NewLine;

            if (!boundsTracker.HasContent() &&
                GetResource().GetSpacing().GetEndCap() != null)
            {
                var resolved = boundsTracker.Resolve(occurrence,
                    getFont(GetResource().GetSpacing().GetEndCap()));
                setLineRange(resolved, boundsTracker);

                if (!canFit(lineRange.Start + getBottomBorderWidth()))
                {
                    state = VisitResult.NewArea;
                }
            }
            else if (GetResource().Elements.acuc() == 0)
            {
                state = VisitResult.NewArea;
            }

            commitLine(true);

            if (state == VisitResult.NewArea)
            {
                return VisitResult.NewArea;
            }
        }
        while (startNewLine(false));

        return VisitResult.NewArea;
    }

    /// <summary>
    /// During formatting the cursor moves past the carriage return itself; without wrapping it is
    /// ignored.
    /// </summary>
    private VisitResult layoutCarriageReturn()
    {
        if (phase != LayoutPhase.Rendering)
        {
            oly = oly.afaq();
        }

        if (!isWordWrapEnabled())
        {
            return VisitResult.Continue;
        }

        return VisitResult.NewLine;
    }

    /// <summary>
    /// IsOpen runs end the previous segment so they begin a new one.
    /// </summary>
    internal VisitResult layoutTextRun(OutlineItem run)
    {
        if (isSpaceRun(run))
        {
            return layoutSpace();
        }

        if (isOptionalHyphen(run))
        {
            return layoutOptionalHyphen();
        }

        if (isNonBreakingHyphen(run))
        {
            return layoutString(ResourceStrings.ResolveString(1898408509));
        }

        if (run.IsOpen())
        {
            setSegmentStart(null);
        }

        return layoutString(run.GetName());
    }

    /// <summary>
    /// Splits the run at the longest prefix that fits before the right limit, keeping surrogate
    /// pairs together. Example: prefixes of 'abcd' measuring 10, 20, 35 with 30 available keep
    /// 'ab'. At the line start with nothing fitting, one character or pair is kept. The remainder
    /// becomes a new run after this one, with Parent pointing to an item holding the full original
    /// text.
    /// </summary>
    private bool splitRun(OutlineItem run, Rectangle2 area)
    {
        int length;
        var text = run.GetName();
        OutlineItem parent;

        var available = area.GetLeft() + area.__nc4b9d14dbab6598351e501c1() - getEndIndent() - currentX;

        // A high surrogate is measured together with its low half and stepped over as one unit.
        for (length = 1; length <= text.Length; length++)
        {
            var surrogate = char.IsHighSurrogate(text[length - 1]) ? 1 : 0;

            if (measureString(text[..(length + surrogate)]) > available)
            {
                break;
            }

            length += surrogate;
        }

        length--;

        if (length == 0 && segmentStartsLine)
        {
            length = char.IsHighSurrogate(text[0]) ? 2 : 1;
        }

        if (length > 0)
        {
            // All pieces of one original run share a single Parent, created on the first split.
            parent = run.Parent;

            if (parent == null)
            {
                parent = run.Parent = new OutlineItem(text,
                    run.IsOpen(),
                    run.GetDocument());
            }

            var document = run.GetDocument();

            run.GetAnchor().acuh(run,
            new OutlineItem(text[length..],
                true,
                document == null ? null : SpanHelper.SetLimit(document, length)) { Parent = parent });

            run.SetName(text[..length]);
            run.abgy(run.GetDocument()?.Translate(0, length));

            return true;
        }

        return false;
    }

    /// <summary>
    /// Rejoins split pieces: each run with a Parent is replaced by that parent in the collection,
    /// and the following pieces with the same Parent are removed.
    /// </summary>
    private void mergeSplitRuns()
    {
        var element = oly;

        while (element != null)
        {
            if (element is not OutlineItem run ||
                run.Parent == null)
            {
                element = element.afaq();
            }
            else
            {
                var parent = run.Parent;

                var collection = run.GetAnchor();
                collection.acuj(run, parent);
                collection.acut(run);

                run.SetAnchor(parent.GetAnchor());
                element = parent.afaq();

                while (element != null)
                {
                    if (element is not OutlineItem part ||
                        part.Parent != parent)
                    {
                        break;
                    }

                    element = element.afaq();
                    collection.acut(part);
                    part.SetAnchor(parent.GetAnchor());
                }

                element = parent.afaq();
            }
        }
    }

    /// <summary>
    /// Forces at least one element onto a line that would otherwise be empty. A text run is cut at
    /// the longest prefix fitting the area's full width, and line width and advance become that
    /// prefix's width; if even the first character is too wide the run stays whole. An object takes
    /// its outer width. The cursor then moves past the element and down one line.
    /// </summary>
    private void forceBreak()
    {
        if (oly is OutlineItem run)
        {
            var text = run.GetName();
            var available = getAvailableArea(lineRange.Start).__nc4b9d14dbab6598351e501c1();
            var fitted = 0d;
            int length;

            for (length = 1; length <= text.Length; length++)
            {
                var width = measureString(text.Substring(0, length));

                if (width > available)
                {
                    lineWidth = lineAdvance = fitted;

                    break;
                }

                fitted = width;
            }

            // splitAt is the number of characters that fit.
            var splitAt = length - 1;

            if (splitAt != 0)
            {
                var document = run.GetDocument();

                run.GetAnchor().acuh(run,
                new OutlineItem(text[splitAt..],
                    true,
                    document == null ? null : SpanHelper.SetLimit(document, splitAt)));
                run.SetName(text[..splitAt]);
                run.abgy(run.GetDocument()?.Translate(0, splitAt));
            }
        }
        else
        {
            var floating = getFloatingObject();

            if (floating != null)
            {
                lineWidth = lineAdvance = floating.OuterBounds().GetWidth();
            }
        }

        oly = oly.afaq();
        setSegmentStart(null);

        currentY += lineRange.Start;

        resetLineRange();
    }

    /// <summary>
    /// Moves to the next line: clears the line's frames and tab state, fails when the finished line
    /// and bottom border do not fit, advances currentY, and rewinds the cursor to an open segment
    /// so that word moves down whole; a segment that began the line is not rewound.
    /// </summary>
    private bool startNewLine(bool keepFirstLine)
    {
        placedFrames?.Clear();
        tabGaps = new List<gq>();
        omh = null;
        lastTabEnd = 0;

        if (!canFit(lineRange.Start + getBottomBorderWidth()))
        {
            return false;
        }

        // keepFirstLine leaves the first-line state for empty frame-break lines.
        if (!keepFirstLine)
        {
            isFirstLine = false;
        }

        currentX = getLineStartX();
        currentY += lineRange.Start;

        if (oly != null ||
            GetResource().GetSpacing().GetEndCap() != null)
        {
            resetLineRange();
        }

        if (getSegmentStart() != null &&
            getSegmentStart() != olz)
        {
            oly = getSegmentStart();
        }

        olz = oly;
        setSegmentStart(null);
        lineSpaceCount = 0;
        lineAdvance = 0;
        lineWidth = 0;
        // A space that overflowed the previous line now suppresses this line's leading space.
        skipLeadingSpace = pendingSkipLeadingSpace;
        pendingSkipLeadingSpace = false;

        return true;
    }

    /// <summary>
    /// Stores the current line and extends the metrics bounds by it. isFrameBreak marks lines ended
    /// by a floating frame; such a line with no element consumed is stored empty, with a height
    /// recomputed unless keepLineRange holds.
    /// </summary>
    private void commitLine(bool isFrameBreak)
    {
        var isEmpty = isFrameBreak && olz == oly;

        if (isEmpty &&
            !keepLineRange)
        {
            resetLineRange();

            setLineRange(measureLineRange(false, out var emptyTracker), emptyTracker);
        }

        var pendingSpace = takePendingSpace();
        var topBorder = getTopBorderWidth();
        // With a top border the bounds start from the border band at the area's top; otherwise
        // from the current metrics bounds.
        var bounds = topBorder > 0
            ? layoutArea.TryResize(layoutArea.__n0e34baca6f5bb7676b357ab8(), topBorder)
            : GetWrapper().Metrics().qjm();

        var height = lineRange.Start;

        if (bounds == null)
        {
            bounds = getAvailableArea(height);
        }
        else
        {
            bounds.ExpandToInclude(getAvailableArea(height));
        }

        var bottomBorder = getBottomBorderWidth();

        if (bottomBorder > 0)
        {
            bounds.ExpandToInclude(layoutArea.TryResize(currentY + height, bottomBorder));
        }

        // range is captured before forceBreak, which resets lineRange.
        var range = lineRange;

        if (olz != null &&
            olz == oly &&
            !isFrameBreak)
        {
            forceBreak();
        }

        // When the metrics have no qjk value yet, qjl receives the current bounds' height, or 0
        // without bounds.
        if (!isFrameBreak)
        {
            var offset = GetWrapper().Metrics().qjk();

            if (!offset.HasValue)
            {
                var current = GetWrapper().Metrics().qjm();
                GetWrapper().Metrics().qjl(current == null ? 0d : current.GetHeight());
            }
        }

        GetWrapper().Metrics().qjn(bounds);

        var line = new gkm(isEmpty
                ? null
                : olz,
            isEmpty
                ? null
                : getLineEnd(),
            lineAdvance,
            lineWidth,
            lineSpaceCount,
            range,
            tabGaps,
            forceTrailingSpace,
            omh,
            skipLeadingSpace);
        GetWrapper().ajws().ajjy(line);

        // Lines ending in an optional hyphen or in text ending with '-' extend the count of
        // hyphenated lines; any other ending resets it.
        if (line.bdvs is OutlineItem
            {
            } lastRun && (isOptionalHyphen(lastRun) ||
                    lastRun.GetName().Length > 0 && lastRun.GetName()[lastRun.GetName().Length - 1] == '-'))
        {
            consecutiveHyphenLines++;
        }
        else
        {
            consecutiveHyphenLines = 0;
        }

        forceTrailingSpace = false;

        // A line without width reports its pending space width; indents and, on the first line,
        // the label offset are added.
        var contentWidth = (line.bdvu > 0
                     ? line.bdvu
                     : pendingSpace) +
                getTotalIndents();

        if (contentWidth > maxContentWidth)
        {
            maxContentWidth = contentWidth;
        }

        // Storing a non-empty line clears antn.
        if (!isEmpty)
        {
            antn = false;
        }
    }

    /// <summary>
    /// Last element of the line. Normally the element before the cursor; with an open segment that
    /// did not start the line, the element before the segment, and the segment's totals are removed
    /// from the line unless the cursor is still at its start. With no cursor, the collection's last
    /// element.
    /// </summary>
    private ContentElement2 getLineEnd()
    {
        if (oly == null)
        {
            return GetResource().Elements.anyb();
        }

        if (getSegmentStart() != null &&
            getSegmentStart() != olz)
        {
            if (oly != getSegmentStart())
            {
                lineAdvance -= segmentAdvance;
                lineWidth -= segmentWidth;
                lineSpaceCount -= segmentSpaceCount;
            }

            return getSegmentStart().afar();
        }

        return oly.afar();
    }

    /// <summary>
    /// Top border space counts only on the first line.
    /// </summary>
    private double getTopBorderWidth()
    {
        if (!isFirstLine ||
            !GetResource().GetSpacing().HasPattern())
        {
            return 0;
        }

        var border = GetResource().GetSpacing().GetPattern();
        var painter = new BorderPainter(border);

        return painter.GetTotalWidth(Edge.Top);
    }

    private bool isLastElement()
    {
        return oly.afaq() == null;
    }

    /// <summary>
    /// Bottom border space is reserved while formatting the last element and while rendering the
    /// last line.
    /// </summary>
    private double getBottomBorderWidth()
    {
        if (phase == LayoutPhase.Formatting &&
            (oly == null || isLastElement()) ||
            phase == LayoutPhase.Rendering &&
            isLastLine)
        {
            if (GetResource().GetSpacing().HasPattern())
            {
                var border = GetResource().GetSpacing().GetPattern();
                var painter = new BorderPainter(border);

                return painter.GetTotalWidth(Edge.Bottom);
            }
        }

        return 0;
    }

    /// <summary>
    /// Both setLineRange and resetLineRange clear keepLineRange, so callers that want it set must
    /// do so afterwards.
    /// </summary>
    private void setLineRange(DoubleRange range, BoundsTracker tracker)
    {
        lineRange = range;
        boundsTracker = tracker;
        keepLineRange = false;
    }

    private void resetLineRange()
    {
        lineRange = occurrence.Slot;
        boundsTracker = default;
        keepLineRange = false;
    }

    /// <summary>
    /// Line range if the current item joins the line, computed on a copy of the tracker: a required
    /// occurrence gives its fixed slot, otherwise the range grows for the current font or the
    /// object's height. The caller commits it with setLineRange. In the first area a range that
    /// does not fit is adjusted by CalculateOffset.
    /// </summary>
    private DoubleRange measureLineRange(bool isObject, out BoundsTracker tracker)
    {
        tracker = boundsTracker;

        DoubleRange range;

        if (occurrence.IsRequired)
        {
            range = occurrence.Slot;
        }
        else
        {
            range = lineRange;

            if (isObject)
            {
                tracker.UpdateMetricsFixed(occurrence, getCurrentFont(), getFloatingObject().OuterBounds().GetHeight(), inLabel, ref range);
            }
            else
            {
                tracker.UpdateMetrics(occurrence, getCurrentFont(), ref range);
            }
        }

        if (antn && layoutArea.TryResize(currentY, range.Start + getBottomBorderWidth()) == null)
        {
            range = BoxLayout.CalculateOffset(layoutArea, currentY, getBottomBorderWidth(), range);
        }

        return range;
    }

    /// <summary>
    /// Area for a line of the given height at currentY, or null when it does not fit; in the first
    /// area (antn) it returns the rest of the area below currentY instead of null.
    /// </summary>
    private Rectangle2 getAvailableArea(double height)
    {
        var area = layoutArea.TryResize(currentY, height);

        if (area == null&&
            antn)
        {
            return new Rectangle2(layoutArea.GetLeft(),
                currentY,
                layoutArea.__nc4b9d14dbab6598351e501c1(),
                layoutArea.__n0e34baca6f5bb7676b357ab8() + layoutArea.GetHeight() - currentY);
        }
        else
        {
            return area;
        }
    }

    /// <summary>
    /// True whenever antn is set, so the first area accepts content that overflows.
    /// </summary>
    private bool canFit(double height)
    {
        return antn ||
               layoutArea.__ncab62657cb6c1e17c0cc3f16(currentY, height);
    }

    private TextStyle getCurrentStyle()
    {
        var style = getStyleFor(oly);

        if (style != cachedStyle)
        {
            cachedStyle = style;
        }

        return cachedStyle;
    }

    private TextFont getCurrentFont()
    {
        return getFont(getCurrentStyle());
    }

    /// <summary>
    /// Style lookup order: the anchor's FormattedText owner; for elements other than
    /// BreakOpportunity, the first FormattedText along aerg, then along aerh (skipped for line
    /// breaks); then the anchor LayoutItem's text style; then the paragraph's GetStartCap or the
    /// default banu.
    /// </summary>
    private TextStyle getStyleFor(ContentElement2 element)
    {
        if (element != null)
        {
            if (element.GetAnchor().anxz() is External.Rendering.DocumentObjectModel.FormattedText owner)
            {
                return owner.Font;
            }

            if (element is not BreakOpportunity)
            {
                for (var sibling = element.aerg(); sibling != null; sibling = sibling.aerg())
                {
                    if (sibling is External.Rendering.DocumentObjectModel.FormattedText following)
                    {
                        return following.Font;
                    }
                }

                if (element is not fwq character ||
                    (character.baum() != CharacterKind.LineBreak &&
                     character.baum() != CharacterKind.ClearedLineBreak))
                {
                    for (var sibling = element.aerh(); sibling != null; sibling = sibling.aerh())
                    {
                        if (sibling is External.Rendering.DocumentObjectModel.FormattedText preceding)
                        {
                            return preceding.Font;
                        }
                    }
                }
            }

            if (element.GetAnchor().anxz() is LayoutItem item)
            {
                if (item.GetTextStyle() != null)
                {
                    return item.GetTextStyle();
                }
            }
        }

        return GetResource().GetSpacing().GetStartCap() ?? antt().vhu().banu();
    }

    private TextFont getFont(TextStyle style)
    {
        return style.GetOrCreateFont(antt().vhv());
    }

    /// <summary>
    /// Scans every later element in the chain, not only those on the current line.
    /// </summary>
    private bool hasVisibleContentAfter()
    {
        ContentElement2 element = oly;

        while ((element = element.afaq()) != null)
        {
            if (isVisibleContent(element))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Visible means non-blank run text, a tab, or any BreakOpportunity.
    /// </summary>
    private static bool isVisibleContent(ContentElement2 element)
    {
        if (element is OutlineItem run)
        {
            return !TextUtilities.IsBlank(run.GetName());
        }
        else if (element is fwq character)
        {
            return character.baum() == CharacterKind.Tab;
        }

        return element is BreakOpportunity;
    }

    /// <summary>
    /// Computed at most once per updateUnderline call through the nullable cache; objects do not
    /// count as trailing.
    /// </summary>
    private bool isTrailing(ref bool? cached, bool isObject)
    {
        if (!cached.HasValue)
        {
            cached = !isObject && !hasVisibleContentAfter();
        }

        return cached.Value;
    }

    /// <summary>
    /// Keeps one underline open across elements. When the stroke or doubling changes, the open
    /// underline is drawn to the pen, and a new one begins if the element is an object or visible,
    /// clipping is on, or visible content follows. At the line end, or on trailing content without
    /// clipping, the open underline is drawn through this element's width, signed for right-to-left
    /// and zero for invisible elements unless clipped.
    /// </summary>
    private void updateUnderline(DrawingContext3 context, double width, bool isObject = false)
    {
        bool? trailing = null;
        var stroke = getUnderlineStroke(isObject, out bool isDouble, out double offset);
        var clipped = GetResource().GetSpacing().GetClipped();

        if (!stroke.Equals(underlineStroke) || isDouble != underlineDouble)
        {
            if (!underlineStroke.IsInvisible())
            {
                if (clipped && !isVisibleContent(oly))
                {
                    drawClippedUnderline(context, currentX);
                }
                else
                {
                    drawUnderline(context, currentX);
                }
            }

            if (!stroke.IsInvisible())
            {
                if ((isObject || isVisibleContent(oly)) | clipped || !isTrailing(ref trailing, isObject))
                {
                    startUnderline();
                    underlineStroke = stroke;
                    underlineDouble = isDouble;
                    underlineOffset = offset;
                }
            }
        }

        if (!underlineStroke.IsInvisible())
        {
            if (oly == oma || (!clipped && isTrailing(ref trailing, isObject)))
            {
                var extent = isVisibleContent(oly) || clipped
                    ? isRightToLeftRun ? -width : width
                    : 0;

                var endX = currentX + extent;

                if (clipped && !isVisibleContent(oly))
                {
                    drawClippedUnderline(context, endX);

                    return;
                }

                drawUnderline(context, endX);
            }
        }
    }

    /// <summary>
    /// Clamps the underline's start and end to the text area between the indents, swapped for
    /// right-to-left. Example: limits 20 and 400, start 10, end 420: drawn from 20 to 400.
    /// </summary>
    private void drawClippedUnderline(DrawingContext3 context, double endX)
    {
        var bounds = GetWrapper().Metrics().qjm();
        var area = bounds.TryResize(currentY, lineRange.Start);

        if (area != null)
        {
            bounds = area;
        }

        var rightToLeft = GetResource().GetSpacing().GetHasCustomBounds();

        var minimum = bounds.GetLeft() + (rightToLeft ? getEndIndent() : getStartIndent());
        var maximum = bounds.GetLeft() + bounds.__nc4b9d14dbab6598351e501c1() - (rightToLeft ? getStartIndent() : getEndIndent());

        underlineStartX = Math.Max(minimum, Math.Min(underlineStartX, maximum));
        endX = Math.Max(minimum, Math.Min(endX, maximum));

        drawUnderline(context, endX);
    }

    /// <summary>
    /// Underline stroke for the current style; None gives the default stroke, and Words gives it
    /// for everything but objects. Thickness is the font size over 16, or over 8 for Dotted, and
    /// the dash pattern is the table entry for the underline style.
    /// </summary>
    private Stroke getUnderlineStroke(bool isObject, out bool isDouble, out double offset)
    {
        isDouble = false;
        offset = 0;

        var style = getCurrentStyle();
        var underline = style.GetAlignment();

        if (underline == UnderlineStyle2.None)
        {
            return default;
        }

        if (underline == UnderlineStyle2.Words &&
            !isObject)
        {
            return default;
        }

        isDouble = underline == UnderlineStyle2.Double;

        var font = getFont(GetResource().GetSpacing().GetStartCap() ?? antt().vhu().banu());
        var ascent = font.MeasureGlyph(boxLayout, out var unitsPerEm);
        // The offset scales with the line's bdir: ascent 1200, unitsPerEm 1000 and bdir 10 give
        // 0.55 * 200 * 10 / 1000 = 1.1.
        offset = 0.55 * (ascent - unitsPerEm) * lineRange.bdir / unitsPerEm;

        return new Stroke(style.GetShadowColor(),
         style.GetFontSize() / (underline == UnderlineStyle2.Dotted ? 8 : 16),
         StrokeCap.Flat,
         StrokeJoin.Miter,
         10,
         PolynomialTables.SecondaryBasis[(int)underline]);
    }

    /// <summary>
    /// The Y is fixed when the underline begins, so the line stays straight across later style
    /// changes.
    /// </summary>
    private void startUnderline()
    {
        underlineStartX = currentX;
        underlineY = getBaselineY();
    }

    private void drawUnderline(DrawingContext3 context, double endX)
    {
        var y = underlineY;

        y += underlineOffset;

        // Doubled underlines are drawn one stroke thickness above and below the offset position.
        if (underlineDouble)
        {
            context.DrawLine(underlineStroke,
             GeometryHelpers.CreateVector(underlineStartX,
                    y -
                    underlineStroke.GetThickness()),
             GeometryHelpers.CreateVector(endX,
                    y -
                    underlineStroke.
                        GetThickness()));

            context.DrawLine(underlineStroke,
             GeometryHelpers.CreateVector(underlineStartX,
                    y +
                    underlineStroke.GetThickness()),
             GeometryHelpers.CreateVector(endX,
                    y +
                    underlineStroke.
                        GetThickness()));
        }
        else
        {
            context.DrawLine(underlineStroke,
             GeometryHelpers.CreateVector(underlineStartX,
                 y),
             GeometryHelpers.CreateVector(endX,
                 y));
        }

        // resetUnderline puts back the default stroke, the value getUnderlineStroke returns for no
        // underline.
        resetUnderline();
    }

    private void resetUnderline()
    {
        underlineStroke = default;
        underlineDouble = default;
        underlineOffset = 0;
    }

    /// <summary>
    /// Floating object for the inline shape at the cursor, created on first use and cached per
    /// shape in ome so measuring, layout and rendering share it; anchored shapes and other elements
    /// give null.
    /// </summary>
    private FloatingObject getFloatingObject()
    {
        if (oly is not BreakOpportunity shape ||
            shape.HasSection())
        {
            return null;
        }

        FloatingObject floating = default;

        if (ome == null)
        {
            ome = new Dictionary<BreakOpportunity, FloatingObject>();
        }
        else
        {
            ome.TryGetValue(shape, out floating);
        }

        return floating ??= ome[shape] = FloatingObject.Create(shape,
            antt(),
            antv(),
            GetWrapper().ajws().ajjs(),
            new PreciseRect(0, 0, layoutArea.__nc4b9d14dbab6598351e501c1(), layoutArea.GetHeight()),
            isMeasuring);
    }

    /// <summary>
    /// On the first line, before maxLineWidth holds any width, the full start and end indents plus
    /// the label offset count; otherwise only the two base indent values.
    /// </summary>
    private double getMeasuredIndents()
    {
        if (isFirstLine &&
            maxLineWidth == 0)
        {
            return getStartIndent() + getEndIndent() + labelOffset;
        }

        return GetResource().GetSpacing().SelectEvenSegmentValue(antv().baseOffset) + GetResource().GetSpacing().SelectOddSegmentValue(antv().baseOffset);
    }

    private double getTotalIndents()
    {
        return getStartIndent() + getEndIndent() + (isFirstLine
                   ? labelOffset
                   : 0);
    }

    /// <summary>
    /// Appends the visible text of elements to the heading text. Space runs, tabs and line breaks
    /// add one separator only right after text; otherwise a space run falls through and is appended
    /// as text, while tabs and breaks add nothing. Field text comes from getFieldText.
    /// </summary>
    private void appendText(ContentCollection elements, ref TextCollectState state)
    {
        for (ContentElement2 element = elements.anya(); element != null; element = element.afaq())
        {
            if (!state.lastWasBreak)
            {
                if (isSpaceRun(element) ||
                    isTabElement(element) ||
                    isLineBreak(element))
                {
                    state.builder += ResourceStrings.ResolveString(1898437289);
                    state.lastWasBreak = true;

                    continue;
                }
            }

            if (element is OutlineItem run)
            {
                state.builder += run.GetName();
                state.lastWasBreak = false;
            }
            else if (element is SpecialRun field)
            {
                state.builder += getFieldText(field);
                state.lastWasBreak = false;
            }

            // Past 254 characters the text is cut to its first 251 and a resolved suffix string is
            // appended, and collection stops there.
            if (state.builder.Length > 254)
            {
                state.builder = state.builder.Remove(251) + ResourceStrings.ResolveString(1898335548);

                return;
            }
        }
    }
}
