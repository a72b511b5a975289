/*
 * Breaks a paragraph's inline content into lines, then draws those lines. In the measure phase,
 * Layout walks a LayoutCursor over the content and hands each element to MeasureElement, which
 * moves currentX and adds to the width and space totals. CompleteLine then stores a LineInfo in
 * the context's LineCollection, and StartNewLine moves down to the next line; layout stops early
 * with OutOfSpace when the area has no room for a line. In the render phase, Render replays the
 * stored lines through RenderLine, first remeasuring any line flagged as needing it, and draws
 * text, tab leaders, underlines, highlights, hyperlinks, line numbers, list labels, shading and
 * borders. Both phases share many mutable fields (position, currentX, currentY, lineMetrics,
 * phase), and look-ahead measurements bracket them with SaveState and RestoreState.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;

internal sealed partial class LineLayouter : LayoutEngineBase<ContentRoot, LayoutContext, LineCollection>
{
    /// <summary>
    /// Width fields start at zero. A shrinkScale of 1 means ScaleWidth and GetRenderFont apply no
    /// shrink-to-fit scaling until GetFittedWidth computes a factor.
    /// </summary>
    public LineLayouter()
    {
        breakTextWidth = (Length)0;
        shrinkScale = 1d;
        maxElementWidth = (Length)0;
        pendingSpaceWidth = (Length)0;
        lastSpaceWidth = (Length)0;
        lastElementWidth = (Length)0;
    }

    private LayoutCursor GetBreakCursor()
    {
        return breakCursor;
    }

    /// <summary>
    /// Marks the point a line can be broken back to, so that a word split across several runs moves
    /// to the next line as a whole. The break accumulators are zeroed so that they count only what
    /// is measured after this point; GetLineEnd subtracts them when it breaks the line here.
    /// breakAtLineStart records whether the word began at the start of a line, and Advance splits a
    /// run only in that case.
    /// </summary>
    private void SetBreakCursor(LayoutCursor cursor)
    {
        breakCursor = cursor;
        breakTextWidth = (Length)0;
        breakLineWidth = (Length)0;
        breakSpaceCount = 0;
        breakAtLineStart = isLineStart;
    }

    /// <summary>
    /// Builds spacing, page-break and keep settings straight from the paragraph format.
    /// FinishLayout later overwrites them per fragment, depending on whether the fragment holds the
    /// first and last lines.
    /// </summary>
    public override LayoutState InitialState
    {
        get
        {
            LayoutState state = new LayoutState();
            state.SetBreakBefore(Element().ParagraphFormat().PageBreakBefore() ? BreakBefore.Page : BreakBefore.None);
            state.SetSpaceBefore((Length)Element().SpaceBefore());
            state.SetSpaceAfter((Length)Element().SpaceAfter());
            state.SetKeepTogether(Element().ParagraphFormat().KeepLinesTogether());
            state.SetKeepWithNext(Element().ParagraphFormat().KeepWithNext());
            return state;
        }
    }

    protected override void CreateContext()
    {
        isInBody = ElementHelper.IsInBody(Element());
        LayoutContext context = new LayoutContext(Element());
        // Widow control is copied onto the line collection so that FinishLayout can read it from
        // there.
        context.Lines().WidowControl = Element().ParagraphFormat().WidowControl();
        SetContext(context);
    }

    /// <summary>
    /// Line numbering applies only to body paragraphs whose grandparent is a Section. A restart
    /// mode of None leaves lineNumbersEnabled false, so DrawLineNumber draws nothing.
    /// </summary>
    protected override void Prepare()
    {
        isInBody = ElementHelper.IsInBody(Element());
        if (isInBody)
        {
            Section section = Element().Parent().Parent() as Section;
            if (section != null)
            {
                LineNumbering numbering = section.LineNumbering();
                lineNumbersEnabled = numbering.RestartMode() != LineNumberRestart.None;
                lineNumberDistance = numbering.Distance();
                lineNumberStep = numbering.CountBy();
            }
        }
    }

    public override void Render()
    {
        BeginRender();
        // An outline entry is added only for outline level 1 or higher, and only when a page is
        // being rendered to.
        if ((int)Element().ParagraphFormat().OutlineLevel() >= 1 && Renderer().CurrentPage() != null)
        {
            PageContext().AddOutlineEntry((int)Element().ParagraphFormat().OutlineLevel(), GetOutlineText(), Renderer().CurrentPage());
        }
        DrawShading();
        DrawBorders();
        LineCollection lines = Context().Lines();
        for (int index = 0; index < lines.Count(); index++)
        {
            LineInfo line = lines.Get(index);
            // isLastLine drives both GetBottomBorderWidth and ShouldJustifyLine during rendering,
            // so it must be set before the line is remeasured or drawn.
            isLastLine = index == lines.Count() - 1;
            // lastTabEnd is per line. GetSpaceWidth measures the justification room from it, so a
            // value left over from the previous line would shrink or widen the spaces.
            lastTabEnd = (Length)0;
            // Lines holding fields, or tabs in justified text, were flagged while measuring.
            // Remeasuring at render time picks up the field values and justification widths that
            // hold now.
            if (line.RequiresRemeasure)
            {
                line = RemeasureLine(line);
            }
            RenderLine(line);
        }
    }

    private bool IsField(LayoutElement element)
    {
        return element is PageField;
    }

    /// <summary>
    /// Resolves the number for a page-related field from the counters, chosen by field type, and
    /// formats it with the field's number format and switches. A zero or negative number returns a
    /// table string instead of a number. A page reference whose bookmark has no page yet returns a
    /// placeholder while measuring, and outside measuring a formatted string that includes the
    /// bookmark name.
    /// </summary>
    private string GetFieldText(LayoutElement element)
    {
        if (element is PageField)
        {
            int number = -1;
            PageReferenceField reference;
            if (element is PageReferenceField)
            {
                reference = (PageReferenceField)element;
                number = Counters().GetBookmarkPage(reference.BookmarkName());
                if (number <= 0)
                {
                    if (phase != LayoutPhase.Measure)
                    {
                        // Outside the measure phase the bookmark page should be known, so a
                        // missing one is reported with the bookmark name in the text.
                        return string.Format(StringTable.Get(1065602952), reference.BookmarkName());
                    }
                    return StringTable.Get(1065602113);
                }
            }
            else if (element is NumPagesField)
            {
                number = Counters().PageCount;
                if (number <= 0)
                {
                    return StringTable.Get(1065602113);
                }
            }
            else if (element is PageNumberField)
            {
                number = Counters().PageNumber;
                if (number <= 0)
                {
                    return StringTable.Get(1065602113);
                }
            }
            else if (element is SectionField)
            {
                number = Counters().SectionNumber;
                if (number <= 0)
                {
                    return StringTable.Get(1065602122);
                }
            }
            else if (element is SectionPagesField)
            {
                number = Counters().SectionPageCount;
                if (number <= 0)
                {
                    return StringTable.Get(1065602113);
                }
            }
            PageField field = (PageField)element;
            return FieldFormatter.Format(number, field.NumberFormat(), field.FormatSwitches());
        }
        // Elements that are not page fields contribute no text.
        return string.Empty;
    }

    /// <summary>
    /// Builds outline text from the paragraph's runs and fields. A space, tab or line break that
    /// follows text adds the separator entry and sets afterSeparator. A tab or line break at the
    /// start, or right after a separator, is dropped. Any other space is a TextRun and goes in as
    /// its own text. Collection stops once the text is longer than 64 characters, so the last piece
    /// can take it past 64.
    /// </summary>
    private string GetOutlineText()
    {
        LayoutCursor cursor = new LayoutCursor(Element().Content());
        cursor = cursor.First();
        bool afterSeparator = true;
        string text = string.Empty;
        for (; cursor != null; cursor = cursor.Next())
        {
            LayoutElement element = cursor.Current();
            if (!afterSeparator && (IsSpace(element) || IsTab(element) || IsLineBreak(element)))
            {
                text += StringTable.Get(1065464029);
                afterSeparator = true;
            }
            else if (element is TextRun)
            {
                text += ((TextRun)element).Text();
                afterSeparator = false;
            }
            else if (IsField(element))
            {
                text += GetFieldText(element);
                afterSeparator = false;
            }
            if (text.Length > 64)
            {
                break;
            }
        }
        return text;
    }

    /// <summary>
    /// Measures a tab by finding the next stop and moving currentX to where the tab ends. The width
    /// it covered is recorded in tabs for RenderTab. In justified paragraphs the line is flagged
    /// for remeasuring, because tab positions then depend on the space widths used at render time.
    /// With wrapping on, a missing stop or overflowing text after the tab ends the line.
    /// </summary>
    private LayoutResult MeasureTab()
    {
        if (Element().ParagraphFormat().Alignment() == TextAlignment.Justify)
        {
            requiresRemeasure = true;
        }
        TabStop? tabStop = FindNextTabStop();
        lastElementWidth = (Length)0;
        // With no stop left on the line and wrapping enabled, the tab moves to a new line. With
        // wrapping off it falls through and fits without advancing.
        if (IsWrapEnabled() && !tabStop.HasValue)
        {
            return LayoutResult.LineBreak;
        }
        if (tabStop.HasValue)
        {
            TabStop stop = tabStop.Value;
            bool overflow = false;
            Length start = currentX;
            currentX = stop.Alignment() == TabStopAlignment.Decimal
                ? GetDecimalTabPosition((Length)stop.Position().ToPoints(), out overflow)
                : GetAlignedTabPosition((Length)stop.Position().ToPoints(), stop.Alignment(), out overflow);
            if (overflow && IsWrapEnabled())
            {
                return LayoutResult.LineBreak;
            }
            // During a render-time remeasure of a justified line, widths before the last tab are
            // left out, so lineWidth keeps only the part GetSpaceWidth spreads spaces over.
            if (!IsJustifyingBeforeLastTab())
            {
                lineWidth = (Length)((double)lineWidth + ((double)currentX - (double)start));
            }
            tabs.Add(new TabInfo(stop.Leader(), (Length)((double)currentX - (double)start)));
            if (position != null)
            {
                // The last tab measured is remembered. RenderLine and RemeasureLine switch
                // isAfterLastTab on when they reach it.
                lastTab = (SpecialCharacter)position.Current();
            }
            return LayoutResult.Fitted;
        }
        return LayoutResult.Fitted;
    }

    private bool IsLineBreak(LayoutElement element)
    {
        return element is SpecialCharacter && ((SpecialCharacter)element).CharacterType() == SpecialCharacterType.LineBreak;
    }

    private bool IsSpace(LayoutElement element)
    {
        return element is TextRun && ((TextRun)element).Text() == StringTable.Get(1065464029);
    }

    private bool IsTab(LayoutElement element)
    {
        return element is SpecialCharacter && ((SpecialCharacter)element).CharacterType() == SpecialCharacterType.Tab;
    }

    private bool IsSoftHyphen(LayoutElement element)
    {
        TextRun run = element as TextRun;
        return run != null && run.Text() == StringTable.Get(1065602132);
    }

    /// <summary>
    /// Works out where a left, right or center tab ends by trial-measuring the text after it up to
    /// the next tab or line break, then restores all measuring state. Left puts the tab end at the
    /// stop. Right makes the following text end at the stop: with area left 72, stop 200 and text
    /// 50 wide, the result is 222. Center puts the text's midpoint on the stop, clamped so that it
    /// does not pass the right indent. If the text does not fit, the result stays at the old
    /// currentX, which gives a zero-width tab.
    /// </summary>
    private Length GetAlignedTabPosition(Length tabPosition, TabStopAlignment alignment, out bool overflow)
    {
        LayoutCursor savedPosition, savedBreakCursor;
        int savedSpaceCount, savedBreakSpaceCount;
        Length savedBreakTextWidth, savedBreakLineWidth, savedX, savedLineWidth, savedTextWidth, savedPendingSpace, savedLastSpace;
        SaveState(out savedPosition, out savedBreakCursor, out savedSpaceCount, out savedBreakSpaceCount, out savedBreakTextWidth, out savedTextWidth, out savedX, out savedBreakLineWidth, out savedLineWidth, out savedPendingSpace, out savedLastSpace);
        Length result = savedX;
        LayoutRectangle band;
        switch (alignment)
        {
            case TabStopAlignment.Left:
                // For left stops currentX is moved to the stop before measuring, so any overflow
                // is judged from where the text will really start.
                currentX = (Length)((double)area.Left() + tabPosition.ToDouble());
                overflow = MeasureTabbedText();
                if (!overflow)
                {
                    result = (Length)((double)area.Left() + (double)tabPosition);
                }
                break;
            case TabStopAlignment.Right:
                overflow = MeasureTabbedText();
                // MeasureTabbedText has reset lineWidth to the width of the text after the tab, so
                // lineWidth here is that text's width alone.
                if (!overflow && (double)savedX + (double)lineWidth <= (double)area.Left() + (double)tabPosition)
                {
                    result = (Length)((double)area.Left() + (double)tabPosition - (double)lineWidth);
                }
                break;
            case TabStopAlignment.Center:
                overflow = MeasureTabbedText();
                if (!overflow && (double)savedX + (double)lineWidth / 2d <= (double)area.Left() + (double)tabPosition)
                {
                    band = GetLineBand(lineMetrics.Height());
                    if ((double)area.Left() + (double)tabPosition + (double)lineWidth / 2d > (double)band.Left() + (double)band.Width() - (double)GetRightIndent())
                    {
                        result = (Length)((double)band.Left() + (double)band.Width() - (double)GetRightIndent() - (double)lineWidth);
                    }
                    else
                    {
                        result = (Length)((double)area.Left() + (double)tabPosition - (double)lineWidth / 2d);
                    }
                }
                break;
            default:
                throw new InvalidOperationException();
        }
        // The trial measurement moved position and the width totals; restoring them makes the tab
        // itself the only change the caller sees.
        RestoreState(savedPosition, savedBreakCursor, savedSpaceCount, savedBreakSpaceCount, savedBreakTextWidth, savedTextWidth, savedX, savedBreakLineWidth, savedLineWidth, savedPendingSpace, savedLastSpace);
        return result;
    }

    /// <summary>
    /// Climbs the parent chain two levels per step, checking only the grandparent at each step, and
    /// returns the first Hyperlink met before ContentRoot, or null.
    /// </summary>
    private Hyperlink FindHyperlink()
    {
        LayoutElement parent = ElementHelper.GetParent(position.Current());
        LayoutElement grandParent = ElementHelper.GetParent(parent);
        while (!(grandParent is ContentRoot))
        {
            if (grandParent is Hyperlink)
            {
                return (Hyperlink)grandParent;
            }
            parent = ElementHelper.GetParent(grandParent);
            grandParent = ElementHelper.GetParent(parent);
        }
        return null;
    }

    /// <summary>
    /// Aligns a decimal tab on the run right after the tab. If that run has a ',' or '.' after its
    /// first character, the text before the last separator is made to end at the stop. For example,
    /// with "12.50", "12" measured 10 wide, area left 72 and stop 100, the result is 162. A
    /// separator at index 0, a non-text element, or no separator falls back to right alignment.
    /// With nothing after the tab the stop is simply added to currentX.
    /// </summary>
    private Length GetDecimalTabPosition(Length tabPosition, out bool overflow)
    {
        overflow = false;
        LayoutCursor saved = position;
        if (IsTab(position.Current()))
        {
            position = position.Next();
        }
        if (position == null)
        {
            position = saved;
            return (Length)((double)currentX + (double)tabPosition);
        }
        LineMetrics metrics = GetLineMetrics(false);
        LayoutRectangle band = GetLineBand(metrics.Height());
        if (band == null)
        {
            overflow = true;
            position = saved;
            return currentX;
        }
        if (IsTextRun(position.Current()))
        {
            TextRun run = (TextRun)position.Current();
            string text = run.Text();
            int separatorIndex = run.Text().LastIndexOfAny(new char[] { ',', '.' });
            if (separatorIndex > 0)
            {
                text = text.Substring(0, separatorIndex);
                Length width = MeasureTextWidth(text);
                // This overflow check uses the area's right edge with tolerance, not the right
                // indent.
                overflow = (double)currentX + (double)width >= (double)area.Left() + (double)area.Width() + (double)LayoutConstants.Tolerance;
                position = saved;
                if (!overflow)
                {
                    return (Length)((double)area.Left() + (double)tabPosition - (double)width);
                }
                return currentX;
            }
        }
        position = saved;
        return GetAlignedTabPosition(tabPosition, TabStopAlignment.Right, out overflow);
    }

    /// <summary>
    /// Copies the measuring fields that look-ahead code changes. lineMetrics, tabs, lastTab,
    /// isLineStart and lastElementWidth are not part of the snapshot, so callers that change those
    /// save them separately.
    /// </summary>
    private void SaveState(out LayoutCursor savedPosition, out LayoutCursor savedBreakCursor, out int savedSpaceCount, out int savedBreakSpaceCount, out Length savedBreakTextWidth, out Length savedTextWidth, out Length savedX, out Length savedBreakLineWidth, out Length savedLineWidth, out Length savedPendingSpace, out Length savedLastSpace)
    {
        savedPosition = position;
        savedBreakCursor = GetBreakCursor();
        savedSpaceCount = spaceCount;
        savedBreakSpaceCount = breakSpaceCount;
        savedBreakTextWidth = breakTextWidth;
        savedX = currentX;
        savedBreakLineWidth = breakLineWidth;
        savedLineWidth = lineWidth;
        savedTextWidth = textWidth;
        savedPendingSpace = pendingSpaceWidth;
        savedLastSpace = lastSpaceWidth;
    }

    /// <summary>
    /// SetBreakCursor must run first: it zeroes the break accumulators and resets breakAtLineStart
    /// from the current isLineStart, and only then are the saved accumulator values written back
    /// over the zeros.
    /// </summary>
    private void RestoreState(LayoutCursor savedPosition, LayoutCursor savedBreakCursor, int savedSpaceCount, int savedBreakSpaceCount, Length savedBreakTextWidth, Length savedTextWidth, Length savedX, Length savedBreakLineWidth, Length savedLineWidth, Length savedPendingSpace, Length savedLastSpace)
    {
        position = savedPosition;
        SetBreakCursor(savedBreakCursor);
        spaceCount = savedSpaceCount;
        breakSpaceCount = savedBreakSpaceCount;
        breakTextWidth = savedBreakTextWidth;
        currentX = savedX;
        breakLineWidth = savedBreakLineWidth;
        lineWidth = savedLineWidth;
        textWidth = savedTextWidth;
        pendingSpaceWidth = savedPendingSpace;
        lastSpaceWidth = savedLastSpace;
    }

    /// <summary>
    /// Trial-measures the elements after a tab, up to the next tab, line break or content end. The
    /// trial flag keeps floating objects from being placed. lineWidth and spaceCount are reset
    /// first, so afterwards they describe only this stretch of text. The result reports overflow
    /// only when measuring stopped early and no text or field had fitted before that. isLineStart
    /// is put back because fitted elements clear it.
    /// </summary>
    private bool MeasureTabbedText()
    {
        lineWidth = (Length)0;
        spaceCount = 0;
        if (position != null && IsTab(position.Current()))
        {
            position = position.Next();
        }
        bool hasContent = false;
        bool savedLineStart = isLineStart;
        while (position != null && !IsLineBreak(position.Current()) && !IsTab(position.Current()))
        {
            LayoutResult result = MeasureElement(position.Current(), true);
            if (result != LayoutResult.Fitted && result != LayoutResult.Skipped)
            {
                break;
            }
            hasContent = hasContent || IsTextOrField(position.Current());
            position = position.Next();
            if (result == LayoutResult.Fitted)
            {
                isLineStart = false;
            }
        }
        isLineStart = savedLineStart;
        return position != null && !IsLineBreak(position.Current()) && !IsTab(position.Current()) && !hasContent;
    }

    /// <summary>
    /// Finds the stop the current tab jumps to. The first custom stop to the right of currentX
    /// wins; one past the right indent is pulled back to the right indent. On the first line, a
    /// hanging indent can supply the stop instead. Otherwise default stops are placed every
    /// interval past the last custom stop. For example, with a 36pt interval, area left 72 and
    /// currentX 100, the first default stop at 36 gives 108, which is past 100. Null means no stop
    /// fits before the right indent.
    /// </summary>
    private TabStop? FindNextTabStop()
    {
        ParagraphFormat format = Element().ParagraphFormat();
        TabStop? result = default(TabStop?);
        Length lastPosition = (Length)0;
        double hangingIndent;
        Length interval, next;
        foreach (TabStop stop in format.TabStops())
        {
            if (stop.Position().ToPoints() + (double)area.Left() > (double)currentX + (double)LayoutConstants.Tolerance)
            {
                result = stop.Position().ToPoints() > (double)area.Width() - (double)GetRightIndent() + (double)LayoutConstants.Tolerance
                    ? new TabStop((Distance)((double)area.Width() - (double)GetRightIndent()), stop.Alignment(), stop.Leader())
                    : stop;
                break;
            }
            lastPosition = (Length)stop.Position().ToPoints();
        }
        // A negative special indentation is a hanging indent, so negating it gives a positive
        // hanging width.
        hangingIndent = -format.SpecialIndentation().ToPoints();
        // The hanging-indent stop applies only on the first line, and only while currentX is still
        // within the hanging width from the line start.
        if (ShouldUseHangingIndentTab(hangingIndent, result) && isFirstLine && (double)currentX - (double)GetLineStart() < hangingIndent)
        {
            Distance leftIndent = format.GetLeftIndentation(Counters().PageNumber);
            return new TabStop((Distance)(leftIndent.ToPoints() + hangingIndent));
        }
        if (result.HasValue)
        {
            return result;
        }
        // The default spacing of 1.25 cm is used unless the document defines its own default tab
        // stop.
        interval = Length.FromCentimeters(1.25);
        if (Element().Document().HasDefaultTabStop())
        {
            interval = (Length)Element().Document().DefaultTabStop().ToPoints();
        }
        next = interval;
        while ((double)next <= (double)area.Width() - (double)GetRightIndent())
        {
            if ((double)next > (double)lastPosition && (double)next + (double)area.Left() > (double)currentX + (double)LayoutConstants.Tolerance)
            {
                return new TabStop((Distance)next.ToDouble());
            }
            next = (Length)((double)next + (double)interval);
        }
        return default(TabStop?);
    }

    /// <summary>
    /// A hanging-indent tab is allowed outside list labels when the hanging width is positive, and
    /// either there is no custom stop or the custom stop lies beyond the hanging width.
    /// </summary>
    private bool ShouldUseHangingIndentTab(double hangingIndent, TabStop? nextTab)
    {
        if (!isInListLabel && hangingIndent > 0d)
        {
            if (!nextTab.HasValue || (double)nextTab.Value.Position() - hangingIndent > 0d)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// While measuring, the pagination's page index is used; while rendering, the page context's
    /// current page is used. Floating objects are looked up per page through this index.
    /// </summary>
    private int GetPageIndex()
    {
        if (phase != LayoutPhase.Measure)
        {
            return PageContext().CurrentPageIndex();
        }
        return PageContext().Pagination.PageIndex();
    }

    private FloatingObjectCollection GetFloatingObjects()
    {
        return PageContext().Pagination.GetFloatingObjects(GetPageIndex());
    }

    /// <summary>
    /// Gives the x where a line's content starts. While measuring this is always the band's left
    /// edge plus the left indent. While rendering, right and centered paragraphs are placed using
    /// lineWidth inside the space left free by floating objects. Centered example: free area at 72,
    /// 468 wide, no indents, content 200 wide gives 72 + (468 − 200) / 2 = 206. Content that does
    /// not fit falls back to the left edge.
    /// </summary>
    private Length GetLineStart()
    {
        if (phase == LayoutPhase.Measure)
        {
            return (Length)((double)GetLineBand(lineMetrics.Height()).Left() + (double)GetLeftIndent());
        }
        LayoutArea bounds = Context().State().Bounds();
        LayoutRectangle band = bounds.GetBand(currentY, (Length)lineMetrics.Height());
        if (band != null)
        {
            bounds = band;
        }
        Length left = bounds.Left();
        Length contentWidth = lineWidth;
        ListLabel label;
        double labelWidth;
        Rect rightRect, centerRect;
        // On the first line the list label takes up room before the text. A left-aligned label
        // adds its full width and a centered one adds half. A right-aligned label adds nothing,
        // because RenderListLabel draws it to the left of the start.
        if (isFirstLine)
        {
            label = Element().ListLabel();
            if (label != null)
            {
                labelWidth = Context().Lines().LabelWidth();
                switch (label.Alignment())
                {
                    case TextAlignment.Left:
                        contentWidth = (Length)((double)contentWidth + labelWidth);
                        break;
                    case TextAlignment.Center:
                        contentWidth = (Length)((double)contentWidth + labelWidth / 2d);
                        break;
                }
            }
        }
        switch (Element().ParagraphFormat().Alignment())
        {
            case TextAlignment.Left:
            case TextAlignment.Justify:
                return (Length)((double)left + (double)GetLeftIndent());
            case TextAlignment.Right:
                rightRect = GetAvailableRect(bounds);
                contentWidth = (Length)((double)contentWidth + (double)GetRightIndent());
                // The 0.001 subtraction keeps the right edge just inside the available width. If
                // the content is wider than that width, the line starts at the bounds' left edge.
                return (Length)(rightRect.Width > (double)contentWidth ? rightRect.Right - (double)contentWidth - 0.001 : left.ToDouble());
            case TextAlignment.Center:
                centerRect = GetAvailableRect(bounds);
                if ((double)GetLeftIndent() + (double)contentWidth + (double)GetRightIndent() >= centerRect.Width)
                {
                    return (Length)((double)left + (double)GetLeftIndent());
                }
                return (Length)(centerRect.X + (centerRect.Width + (double)GetLeftIndent() - (double)GetRightIndent() - (double)contentWidth) / 2d);
            default:
                throw new InvalidOperationException();
        }
    }

    /// <summary>
    /// Body paragraphs have the rectangle narrowed by the page's floating objects; other paragraphs
    /// use the whole bounds.
    /// </summary>
    private Rect GetAvailableRect(LayoutArea bounds)
    {
        Rect rect = new Rect((double)bounds.Left(), (double)bounds.Top(), (double)bounds.Width(), (double)bounds.Height());
        if (!isInBody)
        {
            return rect;
        }
        FloatingObjectCollection floats = GetFloatingObjects();
        return floats.GetFreeArea(ref rect);
    }

    /// <summary>
    /// Every line rendered with numbering on advances the line counter, but only multiples of the
    /// step are drawn. The number is right-aligned at the set distance (20 when it is zero) to the
    /// left of the bounds, on the baseline.
    /// </summary>
    private void DrawLineNumber()
    {
        if (lineNumbersEnabled)
        {
            if (Counters().LineNumber % lineNumberStep == 0)
            {
                string text = Counters().LineNumber.ToString((IFormatProvider)CultureInfo.InvariantCulture);
                FontInfo font = PageContext().LineNumberFont();
                Renderer().DrawText(text, font, TextResources.CreateBrush(PageContext().Defaults.CharacterFormat()), (double)Context().State().Bounds().Left() - (lineNumberDistance == 0d ? 20d : lineNumberDistance) - Renderer().MeasureText(text, font, GetMeasureOptions()).Width(), (double)GetBaselineY());
            }
            Counters().LineNumber++;
        }
    }

    /// <summary>
    /// Draws one stored line. Its measured values are loaded back into the shared fields, the line
    /// number and (on the first line) the list label are drawn, and then each element from the line
    /// start through the line end is rendered. The line is clipped when spacing is exact or
    /// reduced, or when the baseline lies below the line height. GetFittedWidth must run before
    /// GetLineStart, because alignment uses the fitted lineWidth.
    /// </summary>
    private void RenderLine(LineInfo line)
    {
        RendererState savedState = null;
        bool reachedEnd;
        if (clipLines || line.Metrics.Baseline() > line.Metrics.Height())
        {
            savedState = Renderer().SaveState();
            Renderer().Clip(new PageRect((double)Context().State().Bounds().Left(), (double)currentY, (double)Context().State().Bounds().Width(), line.Metrics.Height()));
        }
        lineMetrics = line.Metrics;
        position = line.Start;
        lineStart = line.Start;
        lineEnd = line.End;
        spaceCount = line.SpaceCount;
        lineWidth = (Length)GetFittedWidth((double)line.Width, out shrinkScale);
        textWidth = line.TextWidth;
        currentX = GetLineStart();
        tabs = line.Tabs;
        // A line with no tab counts as already after its last tab, so justification applies to its
        // spaces from the start.
        isAfterLastTab = line.LastTab == null;
        lastTab = line.LastTab;
        tabIndex = 0;
        DrawLineNumber();
        // Lines stored with a null start (empty lines that wrapped past a float) draw nothing and
        // only take up their height.
        reachedEnd = position == null;
        if (isFirstLine)
        {
            RenderListLabel();
        }
        while (!reachedEnd)
        {
            // The end check compares elements rather than cursors, so the loop stops right after
            // drawing the line's last element.
            if (position.Current() == line.End.Current())
            {
                reachedEnd = true;
            }
            if (position.Current() == line.LastTab)
            {
                isAfterLastTab = true;
            }
            RenderElement(position.Current());
            position = position.Next();
        }
        currentY = (Length)((double)currentY + line.Metrics.Height());
        // Only the first rendered line counts as first, which limits first-line indents and the
        // list label to it.
        isFirstLine = false;
        if (savedState != null)
        {
            Renderer().RestoreState();
        }
    }

    /// <summary>
    /// For shrink-to-fit paragraphs wider than the band minus indents, returns the available width
    /// and sets the scale. For example, width 600 with a band of 500 and indents of 20 and 30 gives
    /// 450 and a scale of 0.75. Otherwise the scale stays 1 and the width is returned unchanged.
    /// </summary>
    private double GetFittedWidth(double width, out double scale)
    {
        scale = 1d;
        LayoutRectangle band = Context().State().Bounds().GetBand(currentY, (Length)0);
        if (IsShrinkToFit() && band != null)
        {
            double available;
            Length bandWidth = band.Width();
            available = bandWidth.ToDouble() - GetLeftIndent().ToDouble() - GetRightIndent().ToDouble();
            if (width > available)
            {
                scale = available / width;
                return available;
            }
        }
        return width;
    }

    /// <summary>
    /// Measures a stored line again at render time, keeping the Render phase, so field text and
    /// justification follow render-time values. isRemeasuring makes floating objects be skipped
    /// rather than placed again. The new LineInfo keeps the old start, end, metrics and last tab,
    /// takes fresh widths and tabs, and clears the remeasure flag. If no band exists, or the list
    /// label no longer fits, the original line is returned. Measuring state is restored afterwards.
    /// </summary>
    private LineInfo RemeasureLine(LineInfo line)
    {
        isRemeasuring = true;
        LayoutCursor savedPosition, savedBreakCursor;
        int savedSpaceCount, savedBreakSpaceCount;
        Length savedBreakTextWidth, savedX, savedBreakLineWidth, savedLineWidth, savedPendingSpace, savedTextWidth, savedLastSpace;
        SaveState(out savedPosition, out savedBreakCursor, out savedSpaceCount, out savedBreakSpaceCount, out savedBreakTextWidth, out savedTextWidth, out savedX, out savedBreakLineWidth, out savedLineWidth, out savedPendingSpace, out savedLastSpace);
        bool savedAfterLastTab = isAfterLastTab;
        position = line.Start;
        lineEnd = line.End;
        area = Context().State().Bounds();
        tabs = new List<TabInfo>();
        lineWidth = (Length)0;
        textWidth = (Length)0;
        LayoutRectangle band = GetLineBand(lineMetrics.Height());
        if (band != null)
        {
            currentX = (Length)((double)band.Left() + (double)GetLeftIndent());
            bool proceed = true;
            if (isFirstLine)
            {
                proceed = MeasureListLabel();
            }
            if (proceed)
            {
                while (proceed && position != null)
                {
                    if (position.Current() == line.LastTab)
                    {
                        isAfterLastTab = true;
                    }
                    MeasureElement(position.Current(), false);
                    // The loop stops once the line's end element has been measured, so the widths
                    // cover exactly the stored line.
                    proceed = position != null && !(position.Current() == lineEnd.Current());
                    if (proceed)
                    {
                        position = position.Next();
                    }
                }
                line = new LineInfo(line.Start, line.End, textWidth, lineWidth, spaceCount, line.Metrics, tabs, false, line.LastTab);
                isAfterLastTab = savedAfterLastTab;
            }
        }
        RestoreState(savedPosition, savedBreakCursor, savedSpaceCount, savedBreakSpaceCount, savedBreakTextWidth, savedTextWidth, savedX, savedBreakLineWidth, savedLineWidth, savedPendingSpace, savedLastSpace);
        isRemeasuring = false;
        return line;
    }

    /// <summary>
    /// In a justified line after its last tab, each space is widened so the text fills the free
    /// width. Example: free width 468, no indents, textWidth 400 and 4 spaces give (468 − 400) / 4
    /// − 0.001 = 16.999. A space is never narrower than its measured width. In all other cases the
    /// natural measured width is used.
    /// </summary>
    private Length GetSpaceWidth()
    {
        if (phase == LayoutPhase.Render && Element().ParagraphFormat().Alignment() == TextAlignment.Justify && isAfterLastTab && !isInListLabel && spaceCount >= 1 && ShouldJustifyLine())
        {
            LayoutArea bounds = Context().State().Bounds();
            double available = GetAvailableRect(bounds).Width;
            // After a tab the room is measured from where the last tab ended instead of from the
            // left indent, so only the text after that tab is spread out.
            available -= (double)lastTabEnd > 0d ? lastTabEnd.ToDouble() - bounds.Left().ToDouble() : GetLeftIndent().ToDouble();
            available -= (double)GetRightIndent();
            return (Length)Math.Max((double)MeasureTextWidth(StringTable.Get(1065464029)), (available - (double)textWidth) / spaceCount - 0.001);
        }
        return MeasureTextWidth(StringTable.Get(1065464029));
    }

    /// <summary>
    /// A line ending in an explicit line break is justified only if the format says so. Other lines
    /// are justified unless they are the paragraph's real last line and last-line justification is
    /// off.
    /// </summary>
    private bool ShouldJustifyLine()
    {
        if (lineEnd != null && IsLineBreakCharacter(lineEnd.Current() as SpecialCharacter))
        {
            return Element().ParagraphFormat().JustifyLinesEndingWithBreak();
        }
        return !isLastLine || !Context().Lines().ContainsLastLine() || Element().ParagraphFormat().JustifyLastLine();
    }

    private static bool IsLineBreakCharacter(SpecialCharacter character)
    {
        return character != null && character.CharacterType() == SpecialCharacterType.LineBreak;
    }

    /// <summary>
    /// Sends each element to its drawing routine. Element types not listed here are not drawn.
    /// </summary>
    private void RenderElement(LayoutElement element)
    {
        if (element is TextRun)
        {
            if (IsSpace(element))
            {
                RenderSpace();
                return;
            }
            if (IsSoftHyphen(element))
            {
                RenderSoftHyphen();
                return;
            }
            RenderRun((TextRun)element);
            return;
        }
        if (element is SpecialCharacter)
        {
            RenderSpecialCharacter((SpecialCharacter)element);
            return;
        }
        if (element is SectionField)
        {
            RenderField((SectionField)element);
            return;
        }
        if (element is PageNumberField)
        {
            RenderField((PageNumberField)element);
            return;
        }
        if (element is NumPagesField)
        {
            RenderField((NumPagesField)element);
            return;
        }
        if (element is SectionPagesField)
        {
            RenderField((SectionPagesField)element);
            return;
        }
        if (element is BookmarkStart)
        {
            RenderBookmark();
            return;
        }
        if (element is PageReferenceField)
        {
            RenderField((PageReferenceField)element);
            return;
        }
        if (element is InlineObject)
        {
            RenderInlineObject((InlineObject)element);
        }
    }

    /// <summary>
    /// Floating objects are skipped here. An inline object is shifted past floating obstacles,
    /// placed at the current x on the baseline and drawn, and currentX then moves by its width.
    /// Label objects are not registered with the page and add no underline or hyperlink.
    /// </summary>
    private void RenderInlineObject(InlineObject inlineObject)
    {
        if (inlineObject.IsFloating())
        {
            return;
        }
        InlineObjectLayout layout = GetInlineObjectLayout();
        double width = layout.Bounds().Width;
        AvoidFloatingObjects(width);
        layout.SetPosition(new Point((double)currentX, (double)GetBaselineY()));
        layout.Render(Renderer(), PageContext(), Counters());
        if (!isInListLabel)
        {
            PageContext().RegisterInlineObject(layout, Renderer().CurrentPage());
            UpdateUnderline((Length)width, true);
            UpdateHyperlink((Length)width);
        }
        currentX = (Length)((double)currentX + width);
    }

    private void RenderField(PageField field)
    {
        string text = GetFieldText(field);
        // The result callback receives the same text that is drawn.
        if (field.ResultCallback() != null)
        {
            field.ResultCallback().Invoke(text);
        }
        RenderText(text);
    }

    private void RenderField(SectionField field)
    {
        RenderField((PageField)field);
    }

    private void RenderField(PageNumberField field)
    {
        RenderField((PageField)field);
    }

    private void RenderField(NumPagesField field)
    {
        RenderField((PageField)field);
    }

    private void RenderField(SectionPagesField field)
    {
        RenderField((PageField)field);
    }

    /// <summary>
    /// A bookmark has no width; passing zero still lets underline and highlight state change, for
    /// example closing an underline when the bookmark ends the line.
    /// </summary>
    private void RenderBookmark()
    {
        UpdateUnderline((Length)0, false);
        DrawHighlight(GetCharacterFormat().Highlight(), (Length)0);
    }

    private void RenderField(PageReferenceField field)
    {
        RenderField((PageField)field);
    }

    private void RenderSpecialCharacter(SpecialCharacter character)
    {
        switch (character.CharacterType())
        {
            case SpecialCharacterType.LineBreak:
                RenderLineBreak();
                return;
            case SpecialCharacterType.Tab:
                RenderTab();
                return;
            default:
                throw new InvalidOperationException();
        }
    }

    private void RenderLineBreak()
    {
        UpdateUnderline((Length)0, false);
        UpdateHyperlink((Length)0);
        DrawHighlight(GetCharacterFormat().Highlight(), (Length)0);
    }

    private void RenderTab()
    {
        // On the first line, the first tab belongs to a list label that includes a tab. It still
        // takes its recorded width and leader but adds no underline, hyperlink or highlight.
        bool isLabelTab = isFirstLine && tabIndex == 0 && Element().ListLabel() != null && Element().ListLabel().IncludesTab();
        TabInfo tab = NextTab();
        if (!isLabelTab)
        {
            UpdateUnderline(tab.Width, false);
        }
        RenderTabLeader(tab);
        if (!isLabelTab)
        {
            UpdateHyperlink(tab.Width);
            DrawHighlight(GetCharacterFormat().Highlight(), (Length)0);
        }
        currentX = (Length)((double)currentX + (double)tab.Width);
        // When this is the line's last tab, its end x is kept so that GetSpaceWidth measures
        // justification from there.
        if (position.Current() == lastTab)
        {
            lastTabEnd = currentX;
        }
    }

    /// <summary>
    /// Fills a tab with as many whole copies of the leader text as fit. For example, a 50-wide tab
    /// with a 6-wide leader gets 8 copies covering 48. The width comes from MeasureTextWidth, so
    /// script and shrink scaling are included.
    /// </summary>
    private void RenderTabLeader(TabInfo tab)
    {
        string leader = LineStyles.GetLeaderText(tab.Leader);
        if (string.IsNullOrEmpty(leader))
        {
            return;
        }
        Length leaderWidth = MeasureTextWidth(leader);
        Length x = currentX;
        string text = string.Empty;
        for (; (double)x + (double)leaderWidth <= (double)currentX + (double)tab.Width; x = (Length)((double)x + (double)leaderWidth))
        {
            text += leader;
        }
        FontInfo font = GetRenderFont(GetCharacterFormat(), GetFont());
        Renderer().DrawText(text, font, GetTextBrush(), (double)currentX, (double)GetBaselineY());
    }

    /// <summary>
    /// Subscript and superscript use a script font, and shrink-to-fit scales the font size by
    /// shrinkScale, which keeps drawn text matched to the scaled widths from ScaleWidth.
    /// </summary>
    private FontInfo GetRenderFont(CharacterFormat format, FontInfo font)
    {
        if (format.IsSubscript() || format.IsSuperscript())
        {
            font = TextResources.CreateScriptFont(font, PageContext().FontProvider(), PageContext().FontFallback());
        }
        if (IsShrinkToFit() && shrinkScale != 1d)
        {
            font = new FontInfo(format.FontName(), font.Size() * shrinkScale, font.Style(), font.Weight(), PageContext().FontProvider(), PageContext().FontFallback());
        }
        return font;
    }

    /// <summary>
    /// Tabs are used in the order MeasureTab recorded them. Any tab beyond the recorded list
    /// renders with zero width and no leader.
    /// </summary>
    private TabInfo NextTab()
    {
        TabInfo tab = tabs.Count > tabIndex ? tabs[tabIndex] : new TabInfo(TabLeader.None, (Length)0);
        tabIndex++;
        return tab;
    }

    /// <summary>
    /// Decides whether the space at position adds no width. Trimmed spaces are those at the line
    /// start, at the line end, followed (after other spaces and bookmarks) by the content end or a
    /// tab, or preceded (after bookmarks) by nothing, another space or a tab. So within a row of
    /// spaces between words, only the first one counts.
    /// </summary>
    private bool IsSpaceTrimmed()
    {
        if (position == lineStart)
        {
            return true;
        }
        if (lineEnd != null && position.Current() == lineEnd.Current())
        {
            return true;
        }
        LayoutCursor next = position.Next();
        while (next != null && (IsSpace(next.Current()) || next.Current() is BookmarkStart))
        {
            next = next.Next();
        }
        if (next == null)
        {
            return true;
        }
        if (IsTab(next.Current()))
        {
            return true;
        }
        LayoutCursor previous = position.Previous();
        LayoutElement element = previous != null ? previous.Current() : null;
        while (element != null && element is BookmarkStart)
        {
            previous = previous.Previous();
            element = previous == null ? null : previous.Current();
        }
        if (element == null)
        {
            return true;
        }
        return IsSpace(element) || IsTab(element);
    }

    /// <summary>
    /// A space at the start of any line but the first is dropped, matching MeasureSpace, so
    /// rendered positions agree with the measured ones.
    /// </summary>
    private void RenderSpace()
    {
        if (currentX == GetLineStart() && !isFirstLine)
        {
            return;
        }
        // Fonts that draw spaces as text go through RenderText, which uses the natural width and
        // ignores justification.
        if (GetFont().RendersSpaceAsText())
        {
            RenderText(StringTable.Get(1065464029));
            return;
        }
        Length width = GetSpaceWidth();
        if (!isInListLabel)
        {
            UpdateUnderline(width, false);
            UpdateHyperlink(width);
            DrawHighlight(GetCharacterFormat().Highlight(), width);
        }
        currentX = (Length)((double)currentX + (double)width);
    }

    /// <summary>
    /// The hyphen string is drawn only when the soft hyphen is the line's last element, meaning the
    /// line was broken there.
    /// </summary>
    private void RenderSoftHyphen()
    {
        if (position.Current() == lineEnd.Current())
        {
            RenderText(StringTable.Get(1065591377));
        }
    }

    private void RenderRun(TextRun run)
    {
        RenderText(run.Text());
    }

    /// <summary>
    /// The highlight is drawn before the text so the text sits on top. Underline and hyperlink are
    /// updated afterwards using this text's width, and currentX then advances by it.
    /// </summary>
    private void RenderText(string text)
    {
        CharacterFormat format = GetCharacterFormat();
        FontInfo font = GetRenderFont(format, GetFont());
        Length width = MeasureTextWidth(text);
        AvoidFloatingObjects(width.ToDouble());
        if (!isInListLabel)
        {
            DrawHighlight(format.Highlight(), width);
        }
        Renderer().DrawText(text, font, GetTextBrush(), (double)currentX, (double)GetBaselineY());
        if (!isInListLabel)
        {
            UpdateUnderline(width, true);
            UpdateHyperlink(width);
        }
        currentX = (Length)((double)currentX + (double)width);
    }

    /// <summary>
    /// In body paragraphs, moves currentX to the x that TryFit gives when the span would overlap a
    /// floating object. When the span is blocked outright, or fits as it is, currentX stays where
    /// it was.
    /// </summary>
    private bool AvoidFloatingObjects(double width)
    {
        if (!isInBody)
        {
            return false;
        }
        FloatingObjectCollection floats = GetFloatingObjects();
        Rect rect = new Rect((double)currentX, (double)currentY, width, lineMetrics.Height());
        double? nextX;
        bool blocked;
        if (floats.TryFit(ref rect, out nextX, out blocked))
        {
            return false;
        }
        if (blocked)
        {
            return true;
        }
        currentX = (Length)nextX.Value;
        return true;
    }

    private void DrawHighlight(Shading highlight, Length width)
    {
        if (highlight != Shading.None)
        {
            ShadingPainter.Fill(Renderer(), highlight, currentX, currentY, width, (Length)lineMetrics.Height());
        }
    }

    /// <summary>
    /// Opens a hyperlink rectangle with zero size at the given corner; EndHyperlink later sets its
    /// width and height from that corner.
    /// </summary>
    private void BeginHyperlink(Length x, Length y)
    {
        hyperlinkArea = new PageRect((double)x, (double)y, 0d, 0d);
    }

    private void EndHyperlink(Hyperlink link, Length right, Length bottom)
    {
        hyperlinkArea.SetWidth((double)right - hyperlinkArea.X());
        hyperlinkArea.SetHeight((double)bottom - hyperlinkArea.Y());
        // The stored rectangle is cleared only when a link was added, which needs a current page.
        if (AddLink(link, hyperlinkArea, Renderer(), Counters()))
        {
            hyperlinkArea = default(PageRect);
        }
    }

    /// <summary>
    /// Adds a clickable area to the current PDF page, after transforming the rectangle into page
    /// coordinates. Bookmark links are added only when the bookmark's page is known, that is,
    /// greater than zero. The result is false only when there is no current page.
    /// </summary>
    public static bool AddLink(Hyperlink link, PageRect area, PageRenderer renderer, FieldCounters counters)
    {
        External.Pdf.PdfPage page = renderer.CurrentPage();
        if (page == null)
        {
            return false;
        }
        PageRect pageArea = renderer.Transform().TransformRect(area);
        switch (link.LinkType())
        {
            case HyperlinkType.Bookmark:
                int pageNumber = counters.FindBookmarkPage(link.Address());
                if (pageNumber > 0)
                {
                    page.AddDocumentLink(new PdfLinkRectangle(pageArea), pageNumber);
                }
                break;
            case HyperlinkType.Url:
                page.AddWebLink(new PdfLinkRectangle(pageArea), link.Address());
                break;
            case HyperlinkType.File:
                page.AddFileLink(new PdfLinkRectangle(pageArea), link.Address());
                break;
        }
        return true;
    }

    /// <summary>
    /// Keeps the open hyperlink rectangle in step with the element being drawn. When the enclosing
    /// hyperlink changes, the old rectangle closes at the element's left edge and a new one opens
    /// there. At the line's last element the open one closes at the element's right edge, so a link
    /// that spans lines gets one rectangle per line.
    /// </summary>
    private void UpdateHyperlink(Length width)
    {
        Length top = currentY;
        Length left = currentX;
        Length bottom = (Length)((double)top + lineMetrics.Height());
        Length right = (Length)((double)left + (double)width);
        Hyperlink link = FindHyperlink();
        bool changed = currentHyperlink != link;
        if (changed)
        {
            if (currentHyperlink != null)
            {
                EndHyperlink(currentHyperlink, left, bottom);
            }
            if (link != null)
            {
                BeginHyperlink(left, top);
            }
            currentHyperlink = link;
        }
        if (position.Current() == lineEnd.Current())
        {
            if (currentHyperlink != null)
            {
                EndHyperlink(currentHyperlink, right, bottom);
            }
            currentHyperlink = null;
        }
    }

    /// <summary>
    /// Returns the y of the baseline for the current element: the line top plus the baseline
    /// offset, moved for subscript or superscript.
    /// </summary>
    private Length GetBaselineY()
    {
        CharacterFormat format = GetCharacterFormat();
        double top = (double)currentY;
        double baseline = lineMetrics.Baseline();
        bool? isSubscript;
        if (format.IsSubscript())
        {
            isSubscript = true;
        }
        else if (format.IsSuperscript())
        {
            isSubscript = false;
        }
        else
        {
            isSubscript = null;
        }
        return (Length)(top + GetScriptBaseline(baseline, isSubscript, GetFont()));
    }

    /// <summary>
    /// Superscript text is placed at the script-scaled ascent below the line top, and subscript
    /// text at the baseline plus the scaled subscript offset. Normal text uses the line baseline.
    /// </summary>
    private static double GetScriptBaseline(double baseline, bool? isSubscript, FontInfo font)
    {
        if (isSubscript.HasValue)
        {
            if (!isSubscript.Value)
            {
                return font.ScriptScale() * font.Ascent();
            }
            return baseline + font.ScriptScale() * font.SubscriptOffset();
        }
        return baseline;
    }

    /// <summary>
    /// With no current element there is no format to build a brush from, so null is returned.
    /// </summary>
    private TextBrush GetTextBrush()
    {
        if (position != null)
        {
            return TextResources.CreateBrush(GetCharacterFormat());
        }
        return null;
    }

    /// <summary>
    /// Switches to the Render phase and sets up the first line's y below the top border, the
    /// starting x and the floating area. It also takes over the inline-object layouts that were
    /// stored during measuring. Lines are clipped for exact spacing or for a multiple below 1,
    /// because text can then reach past the line height. With no lines it returns right after
    /// setting the phase.
    /// </summary>
    private void BeginRender()
    {
        phase = LayoutPhase.Render;
        LineCollection lines = Context().Lines();
        if (lines.Count() == 0)
        {
            return;
        }
        isFirstLine = lines.ContainsFirstLine();
        LineInfo firstLine = lines.First();
        LayoutArea bounds = Context().State().Bounds();
        currentY = (Length)((double)bounds.Top() + (double)GetTopBorderWidth());
        LayoutRectangle band = bounds.GetBand(currentY, (Length)firstLine.Metrics.Height());
        if (band != null)
        {
            currentX = band.Left();
        }
        lineWidth = (Length)0;
        InitializeFloatingArea(bounds);
        inlineObjects = lines.InlineObjects();
        ParagraphFormat format = Element().ParagraphFormat();
        clipLines = format.LineSpacingRule() == LineSpacingRule.Exactly || format.LineSpacingRule() == LineSpacingRule.Multiple && (double)format.LineSpacing() < 1d;
    }

    /// <summary>
    /// The page's float collection is given this paragraph's horizontal extent before any fitting
    /// is done against it.
    /// </summary>
    private void InitializeFloatingArea(LayoutArea bounds)
    {
        if (isInBody)
        {
            FloatingObjectCollection floats = GetFloatingObjects();
            floats.SetLeft(bounds.Left().ToDouble());
            floats.SetWidth(bounds.Width().ToDouble());
        }
    }

    /// <summary>
    /// Starts a measure pass. A fragment that continues earlier lines resumes after the last stored
    /// line's end; without earlier lines, or when that end is null, it starts over from the first
    /// element. An area width of double.MaxValue asks for minimum and maximum content widths to be
    /// collected. The result is false when the first line has no band or the first line's list
    /// label does not fit.
    /// </summary>
    private bool BeginLayout(LayoutArea layoutArea, LineCollection previousLines)
    {
        phase = LayoutPhase.Measure;
        computeContentWidths = layoutArea.Width() == (Length)double.MaxValue;
        tabs = new List<TabInfo>();
        if (previousLines == null || previousLines.Count() == 0)
        {
            Context().Lines().StartsAtBeginning = true;
            LayoutCursor start = new LayoutCursor(Element().Content());
            position = start.First();
            isFirstLine = true;
        }
        else if (previousLines.GetLastLine(true).End != null)
        {
            position = previousLines.GetLastLine(true).End.Next();
            isFirstLine = false;
            Context().Lines().StartsAtBeginning = false;
        }
        else
        {
            Context().Lines().StartsAtBeginning = true;
            LayoutCursor start = new LayoutCursor(Element().Content());
            position = start.First();
            isFirstLine = true;
        }
        lineStart = position;
        currentY = (Length)((double)layoutArea.Top() + (double)GetTopBorderWidth());
        area = layoutArea;
        lineMetrics = GetLineMetrics(true);
        LayoutRectangle band = GetLineBand(lineMetrics.Height());
        if (band == null)
        {
            return false;
        }
        currentX = (Length)((double)band.Left() + (double)GetLeftIndent());
        return !isFirstLine || MeasureListLabel();
    }

    /// <summary>
    /// Adds the special indentation to the left indent: a positive value indents only the first
    /// line, and a negative value (a hanging indent) indents every line but the first. Example:
    /// left 36 with special −18 gives 36 on the first line and 54 on the others.
    /// </summary>
    private Length GetLeftIndent()
    {
        ParagraphFormat format = Element().ParagraphFormat();
        double indent, special;
        Distance left = format.GetLeftIndentation(Counters().PageNumber);
        indent = left.ToPoints();
        special = format.SpecialIndentation().ToPoints();
        if (isFirstLine)
        {
            if (special > 0d)
            {
                indent += special;
            }
        }
        else if (special < 0d)
        {
            indent += -special;
        }
        return (Length)indent;
    }

    private Length GetRightIndent()
    {
        return (Length)Element().ParagraphFormat().GetRightIndentation(Counters().PageNumber).ToPoints();
    }

    /// <summary>
    /// Measures elements one by one until the content ends, space runs out or a restart is needed.
    /// Fitted and Skipped elements advance position. LineBreak and Wrapped close the line and open
    /// the next one without advancing, so the element that did not fit (or the word rewound to by
    /// the break cursor) is measured again on the new line. Restart marks the lines for relayout
    /// and stops.
    /// </summary>
    public override void Layout(LayoutArea layoutArea, LineCollection previousLines)
    {
        LineCollection lines = Context().Lines();
        if (!BeginLayout(layoutArea, previousLines))
        {
            lines.StartsAtBeginning = false;
            lines.SetInlineObjects(inlineObjects);
            return;
        }
        // The collection counts as complete unless some step runs out of space below.
        lines.IsComplete = true;
        bool isEmpty = true;
        isLineStart = true;
        LayoutResult lastResult = LayoutResult.Fitted;
        LayoutElement element = null;
        LayoutResult result;
        bool isHidden;
        LayoutResult flushResult;
        while (position != null)
        {
            element = position.Current();
            result = MeasureElement(element, false);
            switch (result)
            {
                case LayoutResult.Skipped:
                    position = position.Next();
                    break;
                case LayoutResult.Fitted:
                    isLineStart = false;
                    isEmpty = false;
                    lastResult = result;
                    position = position.Next();
                    break;
                case LayoutResult.LineBreak:
                case LayoutResult.Wrapped:
                    isLineStart = true;
                    isEmpty = false;
                    lastResult = result;
                    CompleteLine(result == LayoutResult.Wrapped);
                    if (!StartNewLine())
                    {
                        result = LayoutResult.OutOfSpace;
                        lines.IsComplete = false;
                    }
                    break;
                case LayoutResult.Restart:
                    isEmpty = false;
                    lines.NeedsRelayout = true;
                    break;
            }
            if (result == LayoutResult.OutOfSpace)
            {
                lastResult = result;
                lines.IsComplete = false;
                break;
            }
            if (result == LayoutResult.Restart)
            {
                break;
            }
        }
        isHidden = Element().ParagraphFormat().IsHidden();
        if (!isHidden && isInBody)
        {
            // An empty body paragraph on a page with floating objects measures empty text again
            // and again with isFlushingFloats set, emitting wrapped lines until one fits beside or
            // below the floats.
            if (isEmpty && GetFloatingObjects().GetObjects().Count > 0)
            {
                do
                {
                    isFlushingFloats = true;
                    flushResult = MeasureText(string.Empty);
                    isFlushingFloats = false;
                    if (flushResult == LayoutResult.Wrapped)
                    {
                        lastResult = flushResult;
                        CompleteLine(true);
                        if (!StartNewLine())
                        {
                            flushResult = LayoutResult.OutOfSpace;
                            lines.IsComplete = false;
                        }
                    }
                } while (flushResult == LayoutResult.Wrapped);
            }
        }
        // The final line is completed unless the loop already closed it with a LineBreak. After an
        // explicit line break element an extra, empty line is still added. Hidden paragraphs add
        // no final line.
        if (lines.ContainsLastLine())
        {
            if (lastResult != LayoutResult.LineBreak || IsLineBreakElement(element))
            {
                if (!isHidden)
                {
                    CompleteLine(false);
                }
            }
        }
        FinishLayout(isHidden);
    }

    private static bool IsLineBreakElement(LayoutElement element)
    {
        SpecialCharacter character = element as SpecialCharacter;
        return character != null && character.CharacterType() == SpecialCharacterType.LineBreak;
    }

    /// <summary>
    /// Fills the layout state for this fragment. A whole paragraph of at most one line (three with
    /// widow control) is kept together. Space before and a page break apply only to the fragment
    /// holding the first line, and space after and keep-with-next only to the one holding the last
    /// line. With widow control and at least two lines, the first and last heights include a second
    /// line so that pagination never leaves a single line alone.
    /// </summary>
    private void FinishLayout(bool isHidden)
    {
        LayoutState state = Context().State();
        ParagraphFormat format = Element().ParagraphFormat();
        LineCollection lines = Context().Lines();
        state.SetMinimumWidth(maxElementWidth);
        state.SetKeepTogether(format.KeepLinesTogether());
        if (lines.ContainsWholeParagraph())
        {
            int minimumLines = 1;
            if (lines.WidowControl)
            {
                minimumLines = 3;
            }
            if (lines.Count() <= minimumLines)
            {
                state.SetKeepTogether(true);
            }
        }
        if (lines.ContainsFirstLine())
        {
            state.SetSpaceBefore((Length)Element().SpaceBefore());
            state.SetBreakBefore(format.PageBreakBefore() ? BreakBefore.Page : BreakBefore.None);
        }
        else
        {
            state.SetSpaceBefore((Length)0);
            state.SetBreakBefore(BreakBefore.None);
        }
        if (lines.ContainsLastLine())
        {
            state.SetSpaceAfter((Length)Element().SpaceAfter());
            state.SetKeepWithNext(Element().ParagraphFormat().KeepWithNext());
        }
        else
        {
            state.SetSpaceAfter((Length)0);
            state.SetKeepWithNext(false);
        }
        if (lines.Count() > 0)
        {
            Length firstHeight, lastHeight;
            LineMetrics firstMetrics = lines.First().Metrics;
            firstHeight = (Length)firstMetrics.Height();
            if (lines.ContainsFirstLine() && Element().ParagraphFormat().WidowControl() && lines.Count() >= 2)
            {
                firstHeight = (Length)((double)firstHeight + lines.Get(1).Metrics.Height());
            }
            state.SetFirstLineHeight(firstHeight);
            LineMetrics lastMetrics = lines.GetLastLine(false).Metrics;
            lastHeight = (Length)lastMetrics.Height();
            if (lines.ContainsLastLine() && Element().ParagraphFormat().WidowControl() && lines.Count() >= 2)
            {
                lastHeight = (Length)((double)lastHeight + lines.Get(lines.Count() - 2).Metrics.Height());
            }
            state.SetLastLineHeight(lastHeight);
        }
        if (computeContentWidths)
        {
            lines.SetContentWidths(minContentWidth, maxContentWidth);
        }
        if (isHidden)
        {
            // A hidden paragraph takes up no area.
            state.SetBounds((LayoutArea)new LayoutRectangle(area.Left(), area.Top(), (Length)0, (Length)0));
        }
        lines.SetInlineObjects(inlineObjects);
    }

    /// <summary>
    /// Spaces are held as pending width and are added to lineWidth only when later content fits on
    /// the line, so trailing spaces never count toward a line's width.
    /// </summary>
    private Length TakePendingSpaces()
    {
        Length width = pendingSpaceWidth;
        pendingSpaceWidth = (Length)0;
        lastSpaceWidth = (Length)0;
        return width;
    }

    /// <summary>
    /// Spaces inside a list label are not kept as pending.
    /// </summary>
    private void AddPendingSpace(Length width)
    {
        if (!isInListLabel)
        {
            pendingSpaceWidth = (Length)((double)pendingSpaceWidth + (double)width);
            lastSpaceWidth = width;
        }
    }

    /// <summary>
    /// Sends each element to its measuring routine. The trial flag is passed only to inline
    /// objects, and element types not listed fit with no width.
    /// </summary>
    private LayoutResult MeasureElement(LayoutElement element, bool isTrialMeasure)
    {
        if (element is TextRun)
        {
            if (IsSpace(element))
            {
                return MeasureSpace();
            }
            if (IsSoftHyphen(element))
            {
                return MeasureSoftHyphen();
            }
            return MeasureRun((TextRun)element);
        }
        if (element is SpecialCharacter)
        {
            return MeasureSpecialCharacter((SpecialCharacter)element);
        }
        if (element is SectionField)
        {
            return MeasureField((SectionField)element);
        }
        if (element is PageNumberField)
        {
            return MeasureField((PageNumberField)element);
        }
        if (element is NumPagesField)
        {
            return MeasureField((NumPagesField)element);
        }
        if (element is SectionPagesField)
        {
            return MeasureField((SectionPagesField)element);
        }
        if (element is BookmarkStart)
        {
            return MeasureBookmark((BookmarkStart)element);
        }
        if (element is PageReferenceField)
        {
            return MeasureField((PageReferenceField)element);
        }
        if (element is InlineObject)
        {
            return MeasureInlineObject((InlineObject)element, isTrialMeasure);
        }
        return LayoutResult.Fitted;
    }

    private LayoutResult MeasureInlineObject(InlineObject inlineObject, bool isTrialMeasure)
    {
        if (!inlineObject.IsFloating())
        {
            return MeasureInlinePicture();
        }
        return MeasureFloatingObject(inlineObject, isTrialMeasure);
    }

    /// <summary>
    /// Places a floating object on the current page's float list the first time it is met.
    /// Remeasuring skips it, and trial or non-body measuring treats it as fitting with no width. An
    /// object already on the page is marked placed and skipped. A new object that wraps top and
    /// bottom and lands above the current line, or on this line to the right of currentX, forces a
    /// Restart so the text is laid out again around it.
    /// </summary>
    private LayoutResult MeasureFloatingObject(InlineObject inlineObject, bool isTrialMeasure)
    {
        if (isRemeasuring)
        {
            return LayoutResult.Skipped;
        }
        if (isTrialMeasure || !isInBody)
        {
            return LayoutResult.Fitted;
        }
        FloatingObjectCollection floats = GetFloatingObjects();
        InlineObjectLayout layout;
        FloatingPlacement placement;
        foreach (InlineObjectLayout existing in floats.GetObjects())
        {
            if (existing.Element() == inlineObject)
            {
                existing.SetPlaced(true);
                return LayoutResult.Skipped;
            }
        }
        layout = InlineObjectLayout.Create(inlineObject, Renderer(), PageContext(), Counters(), new Rect(0d, 0d, double.MaxValue, double.MaxValue));
        placement = new FloatingPlacement(inlineObject, layout.OuterBounds().Size, floats, GetPageIndex(), new Point((double)currentX, (double)currentY), new Point((double)area.Left(), (double)area.Top() - Element().TopOffset()));
        layout.SetLocation(new Point(placement.X(), placement.Y()));
        floats.GetObjects().Add(layout);
        if (layout.WrapsTopAndBottom())
        {
            if ((double)currentY > placement.Y() || (double)currentY + lineMetrics.Height() > placement.Y() && (double)currentX < placement.X())
            {
                layout.SetRequiresRelayout(true);
                return LayoutResult.Restart;
            }
        }
        return LayoutResult.Skipped;
    }

    /// <summary>
    /// An inline picture advances by its layout width as an object, which clears the break cursor
    /// so it is never pulled back with a split word.
    /// </summary>
    private LayoutResult MeasureInlinePicture()
    {
        Length width = (Length)GetInlineObjectLayout().Bounds().Width;
        return Advance(width, true);
    }

    private bool IsTextRun(LayoutElement element)
    {
        return element is TextRun && !IsSoftHyphen(element) && !IsSpace(element);
    }

    private bool IsTextOrField(LayoutElement element)
    {
        return IsTextRun(element) || IsField(element);
    }

    /// <summary>
    /// Bookmarks are registered during measuring so that page-reference fields can find their page.
    /// </summary>
    private LayoutResult MeasureBookmark(BookmarkStart bookmark)
    {
        Counters().RegisterBookmark(bookmark.Name());
        return LayoutResult.Skipped;
    }

    /// <summary>
    /// Field text depends on page counters that can change before rendering, so each field measure
    /// flags the line for remeasuring.
    /// </summary>
    private LayoutResult MeasureField(PageReferenceField field)
    {
        requiresRemeasure = true;
        string text = GetFieldText(field);
        return MeasureText(text);
    }

    private LayoutResult MeasureField(SectionField field)
    {
        requiresRemeasure = true;
        string text = GetFieldText(field);
        return MeasureText(text);
    }

    private LayoutResult MeasureField(PageNumberField field)
    {
        requiresRemeasure = true;
        string text = GetFieldText(field);
        return MeasureText(text);
    }

    private LayoutResult MeasureField(NumPagesField field)
    {
        requiresRemeasure = true;
        string text = GetFieldText(field);
        return MeasureText(text);
    }

    private LayoutResult MeasureField(SectionPagesField field)
    {
        requiresRemeasure = true;
        string text = GetFieldText(field);
        return MeasureText(text);
    }

    private LayoutResult MeasureText(string text)
    {
        Length width = MeasureTextWidth(text);
        return Advance(width, false);
    }

    /// <summary>
    /// True only while a justified line is being remeasured at render time before its last tab.
    /// Widths measured then are not added to the totals.
    /// </summary>
    private bool IsJustifyingBeforeLastTab()
    {
        return phase == LayoutPhase.Render && Element().ParagraphFormat().Alignment() == TextAlignment.Justify && !isAfterLastTab;
    }

    public bool IsWrapEnabled()
    {
        return Element().ParagraphFormat().WrapText();
    }

    public bool IsShrinkToFit()
    {
        return Element().ParagraphFormat().ShrinkToFit();
    }

    /// <summary>
    /// Places an element of the given width on the current line. Objects clear the break cursor;
    /// the first text piece of a word sets it. In body text the span is fitted around floating
    /// objects and moved right past them, and the result is Wrapped if it is blocked or no longer
    /// fits. An element that fits adds to the text, line, break and content widths. One that does
    /// not fit ends the line, unless it is a run whose word began at the line start, in which case
    /// the run is split.
    /// </summary>
    private LayoutResult Advance(Length width, bool isObject)
    {
        if (isObject)
        {
            SetBreakCursor(null);
        }
        else if (GetBreakCursor() == null)
        {
            SetBreakCursor(position);
        }
        LineMetrics metrics = GetLineMetrics(isObject);
        LayoutRectangle band;
        FloatingObjectCollection floats;
        Rect rect;
        double? nextX;
        bool blocked;
        while (true)
        {
            band = GetLineBand(metrics.Height() + (double)GetBottomBorderWidth());
            if (band == null)
            {
                return LayoutResult.OutOfSpace;
            }
            if (!isInBody)
            {
                break;
            }
            floats = GetFloatingObjects();
            rect = new Rect((double)currentX, (double)currentY, width.ToDouble(), metrics.Height());
            if (floats.TryFit(ref rect, out nextX, out blocked))
            {
                break;
            }
            if (blocked)
            {
                if (!isInListLabel)
                {
                    // When a float blocks the rest of the line, the gap up to the obstacle's right
                    // edge is counted as text width.
                    textWidth = (Length)((double)textWidth + (floats.ObstacleLeft() + floats.ObstacleWidth() - (double)currentX));
                    lastElementWidth = width;
                }
                return LayoutResult.Wrapped;
            }
            currentX = (Length)nextX.Value;
            if (IsWrapEnabled() && (double)currentX + (double)width > (double)band.Left() + (double)band.Width() - (double)GetRightIndent() + (double)LayoutConstants.Tolerance && !(isLineStart && !isFlushingFloats))
            {
                return LayoutResult.Wrapped;
            }
        }
        int spaces;
        double widthWithSpaces, minimumWidth;
        // An element fits when it is a non-text element at the line start, when wrapping is off,
        // or when its right edge stays within the band minus the right indent, with tolerance.
        if (isLineStart && (position == null || !(position.Current() is TextRun)) || (!IsWrapEnabled() || (double)currentX + (double)width <= (double)band.Left() + (double)band.Width() - (double)GetRightIndent() + (double)LayoutConstants.Tolerance))
        {
            if (!isInListLabel)
            {
                lastElementWidth = width;
            }
            currentX = (Length)((double)currentX + (double)width);
            if (!IsJustifyingBeforeLastTab() && !isInListLabel)
            {
                textWidth = (Length)((double)textWidth + (double)width);
                breakTextWidth = (Length)((double)breakTextWidth + (double)width);
            }
            if ((double)pendingSpaceWidth > 0d && !IsJustifyingBeforeLastTab() && !isInListLabel)
            {
                // The pending space width is turned back into a count using the width of the last
                // space. For example, 9 pending with a last space of 3 gives 3 spaces for
                // justification.
                spaces = (int)Math.Round(pendingSpaceWidth.ToDouble() / lastSpaceWidth.ToDouble());
                spaceCount += spaces;
                breakSpaceCount += spaces;
            }
            if (!IsJustifyingBeforeLastTab() && !isInListLabel)
            {
                widthWithSpaces = (double)width + (double)TakePendingSpaces();
                lineWidth = (Length)((double)lineWidth + widthWithSpaces);
                breakLineWidth = (Length)((double)breakLineWidth + widthWithSpaces);
            }
            lineMetrics = metrics;
            if (!isInListLabel)
            {
                maxElementWidth = (Length)Math.Max((double)maxElementWidth, (double)width);
            }
            if (computeContentWidths && !isInListLabel)
            {
                minimumWidth = (double)width + GetMinimumWidthIndent();
                if (minimumWidth > minContentWidth)
                {
                    minContentWidth = minimumWidth;
                }
            }
            return LayoutResult.Fitted;
        }
        TextRun run = position.Current() as TextRun;
        // Non-text elements, words that did not start at the line start, and text right after a
        // hyphen move whole to the next line instead of being split.
        if (run == null || !breakAtLineStart || FollowsHyphen(position))
        {
            if (!isInListLabel)
            {
                lastElementWidth = width;
            }
            return LayoutResult.LineBreak;
        }
        // After a split the run keeps only the prefix that fits, and that prefix is measured
        // again.
        if (TrySplitRun(run, band))
        {
            return MeasureText(run.Text());
        }
        return LayoutResult.LineBreak;
    }

    /// <summary>
    /// True when the element before the cursor is a run equal to one particular table string that
    /// does not start a word.
    /// </summary>
    private static bool FollowsHyphen(LayoutCursor cursor)
    {
        LayoutCursor previous = cursor.Previous();
        if (previous != null)
        {
            TextRun run = previous.Current() as TextRun;
            if (run != null && run.Text() == StringTable.Get(1065602140) && !run.StartsWord())
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Gives the rectangle inside the paragraph's indents that shading fills and borders surround.
    /// The top and bottom are moved in by the border widths only on the fragments that hold the
    /// first and last lines.
    /// </summary>
    private LayoutArea GetBorderArea()
    {
        LayoutArea bounds = Context().State().Bounds();
        ParagraphFormat format = Element().ParagraphFormat();
        Length left = (Length)((double)bounds.Left() + (double)format.GetLeftIndentation(Counters().PageNumber));
        Length top = bounds.Top();
        Length bottom = (Length)((double)bounds.Top() + (double)bounds.Height());
        Length right = (Length)((double)bounds.Left() + (double)bounds.Width() - (double)format.GetRightIndentation(Counters().PageNumber));
        if (Element().ParagraphFormat().HasBorders())
        {
            Borders borders = format.Borders();
            BorderPainter painter = new BorderPainter(borders, Renderer());
            if (Context().Lines().ContainsFirstLine())
            {
                top = (Length)((double)top + (double)painter.GetWidth(BorderSide.Top));
            }
            if (Context().Lines().ContainsLastLine())
            {
                bottom = (Length)((double)bottom - (double)painter.GetWidth(BorderSide.Bottom));
            }
        }
        return new LayoutRectangle(left, top, (Length)((double)right - (double)left), (Length)((double)bottom - (double)top));
    }

    private void DrawShading()
    {
        if (!Element().ParagraphFormat().HasShading())
        {
            return;
        }
        LayoutArea borderArea = GetBorderArea();
        ShadingPainter.Fill(Renderer(), Element().ParagraphFormat().Shading(), borderArea.Left(), borderArea.Top(), borderArea.Width(), borderArea.Height());
    }

    /// <summary>
    /// Left and right borders are drawn just outside the area and stretched by the top and bottom
    /// border widths so that corners meet. The horizontal borders then span the widened
    /// left-to-right extent. Top and bottom borders are drawn only on fragments holding the first
    /// and last lines.
    /// </summary>
    private void DrawBorders()
    {
        if (!Element().ParagraphFormat().HasBorders())
        {
            return;
        }
        LayoutArea borderArea = GetBorderArea();
        Length left = borderArea.Left();
        Length top = borderArea.Top();
        Length bottom = (Length)((double)borderArea.Top() + (double)borderArea.Height());
        Length right = (Length)((double)borderArea.Left() + (double)borderArea.Width());
        Borders borders = Element().ParagraphFormat().Borders();
        BorderPainter painter = new BorderPainter(borders, Renderer());
        Length leftWidth = painter.GetWidth(BorderSide.Left);
        Length rightWidth = painter.GetWidth(BorderSide.Right);
        Length topWidth = painter.GetWidth(BorderSide.Top);
        Length bottomWidth = painter.GetWidth(BorderSide.Bottom);
        if ((double)leftWidth > 0d)
        {
            left = (Length)((double)left - (double)leftWidth);
            painter.DrawVertical(BorderSide.Left, left, (Length)((double)top - (double)topWidth), (Length)((double)bottom - (double)top + (double)topWidth + (double)bottomWidth));
        }
        if ((double)rightWidth > 0d)
        {
            painter.DrawVertical(BorderSide.Right, right, (Length)((double)top - (double)topWidth), (Length)((double)bottom - (double)top + (double)topWidth + (double)bottomWidth));
            right = (Length)((double)right + (double)rightWidth);
        }
        if (Context().Lines().ContainsFirstLine() && (double)topWidth > 0d)
        {
            top = (Length)((double)top - (double)topWidth);
            painter.DrawHorizontal(BorderSide.Top, left, top, (Length)((double)right - (double)left));
        }
        if (Context().Lines().ContainsLastLine() && (double)bottomWidth > 0d)
        {
            painter.DrawHorizontal(BorderSide.Bottom, left, bottom, (Length)((double)right - (double)left));
        }
    }

    /// <summary>
    /// Text width uses the current element's font and is scaled for script size and shrink-to-fit,
    /// so measuring and drawing agree.
    /// </summary>
    private Length MeasureTextWidth(string text)
    {
        FontInfo font = GetFont();
        Length width = (Length)Renderer().MeasureText(text, font, GetMeasureOptions()).Width();
        CharacterFormat format = GetCharacterFormat();
        width = ScaleWidth(font, width, format);
        return width;
    }

    private Length ScaleWidth(FontInfo font, Length width, CharacterFormat format)
    {
        if (format.IsSubscript() || format.IsSuperscript())
        {
            width = (Length)((double)width * font.ScriptScale());
        }
        if (IsShrinkToFit() && shrinkScale != 1d)
        {
            width = (Length)((double)width * shrinkScale);
        }
        return width;
    }

    /// <summary>
    /// Measures the list label's content at the first line's start with isInListLabel set, so none
    /// of it reaches the line's width totals. Any element that does not fit makes the label fail
    /// and restores position. Then alignment sets currentX and labelOffset. With a 20-wide label at
    /// 108: left gives 128 and offset 20, center gives 118 and offset 10, right gives 108 and
    /// offset 0. The width is stored for rendering.
    /// </summary>
    private bool MeasureListLabel()
    {
        ListLabel label = Element().ListLabel();
        if (label != null)
        {
            isInListLabel = true;
            LayoutCursor saved = position;
            position = new LayoutCursor(label.Content()).First();
            Length start = currentX;
            while (position != null)
            {
                if (MeasureElement(position.Current(), false) != LayoutResult.Fitted)
                {
                    position = saved;
                    isInListLabel = false;
                    return false;
                }
                position = position.Next();
            }
            double width = (double)currentX - (double)start;
            switch (label.Alignment())
            {
                case TextAlignment.Center:
                    labelOffset = width / 2d;
                    currentX = (Length)((double)currentX - labelOffset);
                    break;
                case TextAlignment.Right:
                    labelOffset = 0d;
                    currentX = start;
                    break;
                default:
                    labelOffset = width;
                    break;
            }
            Context().Lines().SetLabelWidth(width);
            position = saved;
            isInListLabel = false;
        }
        return true;
    }

    /// <summary>
    /// Draws the label before the first line's content, first moving back by half or the full
    /// stored label width for centered or right-aligned labels, matching the offsets from
    /// MeasureListLabel.
    /// </summary>
    private void RenderListLabel()
    {
        ListLabel label = Element().ListLabel();
        if (label != null)
        {
            isInListLabel = true;
            LayoutCursor saved = position;
            position = new LayoutCursor(label.Content()).First();
            double labelWidth = Context().Lines().LabelWidth();
            switch (label.Alignment())
            {
                case TextAlignment.Center:
                    currentX = (Length)((double)currentX - labelWidth / 2d);
                    break;
                case TextAlignment.Right:
                    currentX = (Length)((double)currentX - labelWidth);
                    break;
            }
            while (position != null)
            {
                RenderElement(position.Current());
                position = position.Next();
            }
            position = saved;
            isInListLabel = false;
        }
    }

    /// <summary>
    /// Tabs and line breaks clear the break cursor, so a line is never broken back across them. Any
    /// other special character type throws.
    /// </summary>
    private LayoutResult MeasureSpecialCharacter(SpecialCharacter character)
    {
        SetBreakCursor(null);
        switch (character.CharacterType())
        {
            case SpecialCharacterType.LineBreak:
                return MeasureLineBreak();
            case SpecialCharacterType.Tab:
                return MeasureTab();
            default:
                throw new InvalidOperationException();
        }
    }

    /// <summary>
    /// A space adds no width to the line totals right away. It moves currentX and is kept as
    /// pending until later text fits. A space at the start of any line but the first is skipped.
    /// The wrap check here ignores the right indent, so a space may end inside it.
    /// </summary>
    private LayoutResult MeasureSpace()
    {
        SetBreakCursor(null);
        lastElementWidth = (Length)0;
        Length width = MeasureTextWidth(StringTable.Get(1065464029));
        LineMetrics metrics = GetLineMetrics(false);
        LayoutRectangle band = GetLineBand(metrics.Height() + (double)GetBottomBorderWidth());
        if (band == null)
        {
            return LayoutResult.OutOfSpace;
        }
        if (currentX == GetLineStart() && !isFirstLine)
        {
            return LayoutResult.Skipped;
        }
        if (!IsWrapEnabled() || (double)width + (double)currentX <= (double)band.Left() + (double)band.Width() + (double)LayoutConstants.Tolerance)
        {
            currentX = (Length)((double)currentX + (double)width);
            lineMetrics = metrics;
            AddPendingSpace(width);
            if (computeContentWidths && !isInListLabel)
            {
                double minimumWidth = (double)width + GetMinimumWidthIndent();
                if (minimumWidth > minContentWidth)
                {
                    minContentWidth = minimumWidth;
                }
            }
            return LayoutResult.Fitted;
        }
        return LayoutResult.LineBreak;
    }

    private LayoutResult MeasureLineBreak()
    {
        // With wrapping on, measuring moves past the break here, so the next line starts after it.
        // Rendering advances in its own loop.
        if (phase != LayoutPhase.Render && IsWrapEnabled())
        {
            position = position.Next();
        }
        // With wrapping off, a line break fits as a zero-width element and the line continues.
        if (!IsWrapEnabled())
        {
            return LayoutResult.Fitted;
        }
        lastElementWidth = (Length)0;
        return LayoutResult.LineBreak;
    }

    /// <summary>
    /// Only a run that starts a word clears the break cursor, so Advance sets a new one at this
    /// run. Continuation runs keep the earlier cursor, and the whole word moves together when it
    /// does not fit.
    /// </summary>
    private LayoutResult MeasureRun(TextRun run)
    {
        if (run.StartsWord())
        {
            SetBreakCursor(null);
        }
        return MeasureText(run.Text());
    }

    /// <summary>
    /// Decides whether a line breaks at a soft hyphen. Outside text, or at the line start, it fits
    /// invisibly. Otherwise the next element is trial-measured; if that fits, the hyphen stays
    /// invisible. If it does not, the line ends at the hyphen when the hyphen still fits (or the
    /// previous element opened the line), and the hyphen's width is counted. Otherwise the previous
    /// element and the space before it are taken off the line, and position moves back so that
    /// element begins the next line.
    /// </summary>
    private LayoutResult MeasureSoftHyphen()
    {
        SetBreakCursor(null);
        if (position.Current() == lineStart.Current())
        {
            return LayoutResult.Fitted;
        }
        LayoutCursor next = position.Next();
        LayoutCursor previous = position.Previous();
        if (previous == null || next == null || !IsTextOrField(previous.Current()) || !IsTextOrField(next.Current()))
        {
            return LayoutResult.Fitted;
        }
        LayoutCursor savedPosition, savedBreakCursor;
        int savedSpaceCount, savedBreakSpaceCount;
        Length savedX, savedBreakLineWidth, savedLineWidth, savedBreakTextWidth, savedTextWidth, savedPendingSpace, savedLastSpace;
        SaveState(out savedPosition, out savedBreakCursor, out savedSpaceCount, out savedBreakSpaceCount, out savedBreakTextWidth, out savedTextWidth, out savedX, out savedBreakLineWidth, out savedLineWidth, out savedPendingSpace, out savedLastSpace);
        position = next;
        Length savedElementWidth = lastElementWidth;
        LayoutResult result = MeasureElement(next.Current(), false);
        RestoreState(savedPosition, savedBreakCursor, savedSpaceCount, savedBreakSpaceCount, savedBreakTextWidth, savedTextWidth, savedX, savedBreakLineWidth, savedLineWidth, savedPendingSpace, savedLastSpace);
        lastElementWidth = savedElementWidth;
        if (result == LayoutResult.Fitted)
        {
            return LayoutResult.Fitted;
        }
        LayoutRectangle band = GetLineBand(lineMetrics.Height());
        Length hyphenWidth = MeasureTextWidth(StringTable.Get(1065591377));
        if ((double)savedX + (double)hyphenWidth <= (double)band.Left() + (double)band.Width() + (double)LayoutConstants.Tolerance || previous.Current() == lineStart.Current())
        {
            if (!IsJustifyingBeforeLastTab())
            {
                textWidth = (Length)((double)textWidth + (double)hyphenWidth);
                lineWidth = (Length)((double)lineWidth + (double)hyphenWidth);
            }
            // With position on the next element, GetLineEnd makes the hyphen the line's last
            // element, which is what makes RenderSoftHyphen draw it.
            position = next;
            return LayoutResult.LineBreak;
        }
        textWidth = (Length)((double)textWidth - (double)lastElementWidth);
        lineWidth = (Length)((double)lineWidth - (double)lastElementWidth);
        lineWidth = (Length)((double)lineWidth - (double)GetPrecedingSpaceWidth(previous));
        position = previous;
        return LayoutResult.LineBreak;
    }

    /// <summary>
    /// Looks back from the cursor, past bookmarks, for a space that is not trimmed and returns its
    /// width, or zero. position is moved for the look and then restored, because IsSpaceTrimmed and
    /// GetSpaceWidth read it.
    /// </summary>
    private Length GetPrecedingSpaceWidth(LayoutCursor cursor)
    {
        Length width = (Length)0;
        LayoutCursor saved = position;
        position = cursor.Previous();
        while (position != null)
        {
            if (position.Current() is BookmarkStart)
            {
                position = position.Previous();
            }
            else
            {
                if (IsSpace(position.Current()) && !IsSpaceTrimmed())
                {
                    width = GetSpaceWidth();
                }
                break;
            }
        }
        position = saved;
        return width;
    }

    /// <summary>
    /// Splits a run so its longest prefix fits before the right indent, inserting the rest as a new
    /// run just after it in the same collection. For example, with 30 available and 8 per
    /// character, "abcdef" exceeds at 4 characters, keeps "abc" and inserts "def". Returns false,
    /// leaving the run unchanged, when not even one character fits. The document content is
    /// changed.
    /// </summary>
    private bool TrySplitRun(TextRun run, LayoutRectangle band)
    {
        string text = run.Text();
        double available = (double)band.Left() + (double)band.Width() - (double)GetRightIndent() - (double)currentX;
        int length = 1;
        for (; length <= text.Length; length++)
        {
            if (MeasureTextWidth(text.Substring(0, length)).Rounded() > available)
            {
                break;
            }
        }
        length--;
        if (length > 0)
        {
            InlineCollection parent = run.Parent() as InlineCollection;
            run.SetText(text.Substring(0, length));
            parent.Insert(((IElementCollection<LayoutElement>)parent).IndexOf(run) + 1, new TextRun(text.Substring(length), true));
            return true;
        }
        return false;
    }

    /// <summary>
    /// Makes sure a line that would stay empty still takes its element, so layout always moves
    /// forward. A run keeps the longest prefix that fits the band width and the rest goes into a
    /// new run; an inline object is taken whole. position moves past the element and currentY moves
    /// down. lineMetrics is then reset to its default, so the StartNewLine that follows adds no
    /// height a second time.
    /// </summary>
    private void ForceBreakRun()
    {
        TextRun run = position.Current() as TextRun;
        string text;
        Length available, fittedWidth;
        int length;
        Length width;
        InlineCollection parent;
        InlineObjectLayout layout;
        if (run != null)
        {
            text = run.Text();
            available = GetLineBand(lineMetrics.Height()).Width();
            fittedWidth = (Length)0;
            length = 1;
            for (; length <= text.Length; length++)
            {
                width = MeasureTextWidth(text.Substring(0, length));
                if (width.Rounded() > available.Rounded())
                {
                    textWidth = lineWidth = fittedWidth;
                    break;
                }
                fittedWidth = width;
            }
            length--;
            if (length != 0)
            {
                parent = run.Parent() as InlineCollection;
                run.SetText(text.Substring(0, length));
                parent.Insert(((IElementCollection<LayoutElement>)parent).IndexOf(run) + 1, new TextRun(text.Substring(length), true));
            }
        }
        else
        {
            layout = GetInlineObjectLayout();
            if (layout != null)
            {
                textWidth = lineWidth = (Length)layout.Bounds().Width;
            }
        }
        position = position.Next();
        SetBreakCursor(null);
        currentY = (Length)((double)currentY + lineMetrics.Height());
        lineMetrics = default(LineMetrics);
    }

    private bool StartNewLine()
    {
        // Tab state belongs to one line, so it starts empty for the next one.
        tabs = new List<TabInfo>();
        lastTab = null;
        lastTabEnd = (Length)0;
        // Without a band for the current line plus the bottom border there is no room to continue,
        // and the caller reports OutOfSpace.
        if (GetLineBand(lineMetrics.Height() + (double)GetBottomBorderWidth()) == null)
        {
            return false;
        }
        // isFirstLine is cleared before GetLineStart, so the new line uses the indent for later
        // lines.
        isFirstLine = false;
        currentX = GetLineStart();
        currentY = (Length)((double)currentY + lineMetrics.Height());
        lineMetrics = default(LineMetrics);
        // ComputeLineMetrics takes the maximum with lineMetrics, so clearing it first makes the
        // new line's height start from the font alone.
        lineMetrics = GetLineMetrics(false);
        // When a word was started earlier on the line, position rewinds to the break cursor so
        // that the whole word begins the new line.
        if (GetBreakCursor() != null && GetBreakCursor() != lineStart)
        {
            position = GetBreakCursor();
        }
        lineStart = position;
        SetBreakCursor(null);
        spaceCount = 0;
        textWidth = (Length)0;
        lineWidth = (Length)0;
        return true;
    }

    /// <summary>
    /// Stores the current line and widens the state bounds to cover it, adding the top border band
    /// and, when present, the bottom border band. A line with no fitted element that did not wrap
    /// is force-filled by ForceBreakRun. A wrapped empty line, pushed aside by a float, is stored
    /// with null start and end, so it only takes up height.
    /// </summary>
    private void CompleteLine(bool wrapped)
    {
        Length pendingSpaces = TakePendingSpaces();
        Length topBorder = GetTopBorderWidth();
        LayoutArea bounds = (double)topBorder > 0d ? area.GetBand(area.Top(), topBorder) : Context().State().Bounds();
        bounds = bounds == null ? GetLineBand(lineMetrics.Height()) : bounds.Union((LayoutArea)GetLineBand(lineMetrics.Height()));
        Length bottomBorder = GetBottomBorderWidth();
        if ((double)bottomBorder > 0d)
        {
            bounds = bounds.Union((LayoutArea)area.GetBand((Length)((double)currentY + lineMetrics.Height()), bottomBorder));
        }
        LineMetrics metrics = lineMetrics;
        if (lineStart != null && lineStart == position && !wrapped)
        {
            ForceBreakRun();
        }
        Context().State().SetBounds(bounds);
        bool isEmptyWrap = wrapped && lineStart == position;
        LineInfo line = new LineInfo(isEmptyWrap ? null : lineStart, isEmptyWrap ? null : GetLineEnd(), textWidth, lineWidth, spaceCount, metrics, tabs, requiresRemeasure, lastTab);
        Context().Lines().Add(line);
        lastElementWidth = (Length)0;
        requiresRemeasure = false;
        // The maximum content width is the widest line plus indents. A line of zero width uses its
        // trailing pending spaces instead.
        double width = (double)((double)line.Width > 0d ? line.Width : pendingSpaces) + GetHorizontalIndents();
        if (width > maxContentWidth)
        {
            maxContentWidth = width;
        }
        forceFit = false;
    }

    /// <summary>
    /// At the content end the line ends at the last element. If a word is in progress from a break
    /// cursor that is not the line start, the widths and spaces measured since the cursor are taken
    /// off and the line ends just before it. For example, textWidth 300 with 40 measured since the
    /// cursor leaves 260.
    /// </summary>
    private LayoutCursor GetLineEnd()
    {
        if (position == null)
        {
            return new LayoutCursor(Element().Content()).Last();
        }
        if (GetBreakCursor() != null && GetBreakCursor() != lineStart)
        {
            if (position.Current() != GetBreakCursor().Current())
            {
                textWidth = (Length)((double)textWidth - (double)breakTextWidth);
                lineWidth = (Length)((double)lineWidth - (double)breakLineWidth);
                spaceCount -= breakSpaceCount;
            }
            return GetBreakCursor().Previous();
        }
        return position.Previous();
    }

    /// <summary>
    /// Only the first line carries the top border.
    /// </summary>
    private Length GetTopBorderWidth()
    {
        if (!isFirstLine || !Element().ParagraphFormat().HasBorders())
        {
            return (Length)0;
        }
        return new BorderPainter(Element().ParagraphFormat().Borders(), Renderer()).GetWidth(BorderSide.Top);
    }

    private bool IsAtLastElement()
    {
        return position.IsLast();
    }

    /// <summary>
    /// While measuring, the bottom border counts when position is at or after the last element;
    /// while rendering it counts on the last line.
    /// </summary>
    private Length GetBottomBorderWidth()
    {
        if (phase == LayoutPhase.Measure && (position == null || IsAtLastElement()) || phase == LayoutPhase.Render && isLastLine)
        {
            if (Element().ParagraphFormat().HasBorders())
            {
                return new BorderPainter(Element().ParagraphFormat().Borders(), Renderer()).GetWidth(BorderSide.Bottom);
            }
        }
        return (Length)0;
    }

    /// <summary>
    /// With forceFit set and no band tall enough, the line height is cut to the room left down to
    /// the area's bottom minus the bottom border, keeping the baseline.
    /// </summary>
    private LineMetrics GetLineMetrics(bool includeInlineObject)
    {
        LineMetrics metrics = ComputeLineMetrics(GetFont(), includeInlineObject);
        if (forceFit && area.GetBand(currentY, (Length)(metrics.Height() + (double)GetBottomBorderWidth())) == null)
        {
            metrics = new LineMetrics((double)area.Top() - (double)currentY + (double)area.Height() - (double)GetBottomBorderWidth(), metrics.Baseline());
        }
        return metrics;
    }

    /// <summary>
    /// With exact spacing, the metrics already set for the line are kept. Otherwise the line grows
    /// to the tallest metrics of any element measured on it so far.
    /// </summary>
    private LineMetrics ComputeLineMetrics(FontInfo font, bool includeInlineObject)
    {
        if (Element().ParagraphFormat().LineSpacingRule() == LineSpacingRule.Exactly && lineMetrics.Height() != 0d)
        {
            return lineMetrics;
        }
        return LineMetrics.Max(CalculateLineMetrics(Element().ParagraphFormat(), font, includeInlineObject ? GetInlineObjectLayout() : null), lineMetrics);
    }

    private static LineMetrics CalculateLineMetrics(ParagraphFormat format, FontInfo font, InlineObjectLayout inlineObject)
    {
        switch (format.LineSpacingRule())
        {
            case LineSpacingRule.Exactly:
                // Exact spacing scales a fixed unit metric to the spacing value, whatever the
                // font.
                return LineMetrics.Exactly(new LineMetrics(1d, 0.78), (double)format.LineSpacing());
            case LineSpacingRule.AtLeast:
                return LineMetrics.AtLeast(GetScaledMetrics(font, inlineObject, 1d), (double)format.LineSpacing());
            default:
                return GetScaledMetrics(font, inlineObject, GetLineSpacingFactor(format.LineSpacingRule(), (double)format.LineSpacing()));
        }
    }

    /// <summary>
    /// Font metrics are scaled by the spacing factor, and an inline object raises both height and
    /// baseline to its own height, so it sits on the baseline.
    /// </summary>
    private static LineMetrics GetScaledMetrics(FontInfo font, InlineObjectLayout inlineObject, double factor)
    {
        LineMetrics metrics = LineMetrics.Scale(new LineMetrics(font.LineHeight(), font.Ascent()), factor);
        if (inlineObject != null)
        {
            double height = inlineObject.Bounds().Height;
            metrics = LineMetrics.Max(metrics, new LineMetrics(height, height));
        }
        return metrics;
    }

    private static double GetLineSpacingFactor(LineSpacingRule rule, double lineSpacing)
    {
        switch (rule)
        {
            case LineSpacingRule.OnePtFive:
                return 1.5;
            case LineSpacingRule.Double:
                return 2d;
            case LineSpacingRule.Multiple:
                return lineSpacing;
            default:
                return 1d;
        }
    }

    /// <summary>
    /// When forceFit is set and the area has no room, a band reaching from currentY to the area's
    /// bottom is used, so the line is still placed.
    /// </summary>
    private LayoutRectangle GetLineBand(double height)
    {
        LayoutRectangle band = area.GetBand(currentY, (Length)height);
        if (band == null && forceFit)
        {
            band = new LayoutRectangle(area.Left(), currentY, area.Width(), (Length)((double)area.Top() + (double)area.Height() - (double)currentY));
        }
        return band;
    }

    private CharacterFormat GetParagraphCharacterFormat()
    {
        return Element().ParagraphFormat().CharacterFormat() ?? PageContext().Defaults.CharacterFormat();
    }

    /// <summary>
    /// The paragraph font is built once per layouter and then cached; underline placement is based
    /// on it.
    /// </summary>
    private FontInfo GetParagraphFont()
    {
        if (paragraphFont == null)
        {
            paragraphFont = CreateFont(GetParagraphCharacterFormat());
        }
        return paragraphFont;
    }

    /// <summary>
    /// A change in format identity clears the cached font, so the next GetFont builds a matching
    /// one.
    /// </summary>
    private CharacterFormat GetCharacterFormat()
    {
        CharacterFormat format = FindCharacterFormat();
        if (!object.ReferenceEquals(format, currentCharacterFormat))
        {
            currentFont = null;
            currentCharacterFormat = format;
        }
        return currentCharacterFormat;
    }

    private FontInfo GetFont()
    {
        if (currentFont == null || !object.ReferenceEquals(FindCharacterFormat(), currentCharacterFormat))
        {
            currentFont = CreateFont();
        }
        return currentFont;
    }

    /// <summary>
    /// Finds the character format for the current element. It is taken from a formatted grandparent
    /// if there is one; otherwise from the nearest formatted sibling before the element, then after
    /// it; otherwise from the paragraph format, or the document default when that is null.
    /// </summary>
    private CharacterFormat FindCharacterFormat()
    {
        if (position != null)
        {
            FormattedElement owner = ElementHelper.GetParent(ElementHelper.GetParent(position.Current())) as FormattedElement;
            if (owner != null)
            {
                return owner.CharacterFormat();
            }
            InlineCollection parent = ElementHelper.GetParent(position.Current()) as InlineCollection;
            if (parent != null)
            {
                int index = ((IElementCollection<LayoutElement>)parent).IndexOf(position.Current());
                for (int i = index - 1; i >= 0; i--)
                {
                    FormattedElement previous = parent.Get(i) as FormattedElement;
                    if (previous != null)
                    {
                        return previous.CharacterFormat();
                    }
                }
                for (int i = index + 1; i < parent.Count(); i++)
                {
                    FormattedElement next = parent.Get(i) as FormattedElement;
                    if (next != null)
                    {
                        return next.CharacterFormat();
                    }
                }
            }
        }
        return Element().ParagraphFormat().CharacterFormat() ?? PageContext().Defaults.CharacterFormat();
    }

    private FontInfo CreateFont()
    {
        return CreateFont(GetCharacterFormat());
    }

    private FontInfo CreateFont(CharacterFormat format)
    {
        return TextResources.CreateFont(format, PageContext().FontProvider(), Renderer().DpiX(), Renderer().DpiY(), PageContext().FontFallback());
    }

    /// <summary>
    /// Underlines are drawn in segments. When the pen changes, the old segment is drawn up to
    /// currentX and a new one starts. Pens with equal color, compound and width count as the same,
    /// so the segment goes on. At the line's last element the open segment is drawn to the
    /// element's right edge and closed.
    /// </summary>
    private void UpdateUnderline(Length width, bool isText)
    {
        double offset;
        LinePen pen = CreateUnderlinePen(isText, out offset);
        bool isSame = object.ReferenceEquals(underlinePen, pen) || !object.ReferenceEquals(underlinePen, null) && (pen != null && underlinePen.Color() == pen.Color() && underlinePen.Compound() == pen.Compound() && underlinePen.Width() == pen.Width());
        if (!isSame)
        {
            if (underlinePen != null)
            {
                DrawUnderline(currentX);
            }
            if (pen != null)
            {
                BeginUnderline();
            }
            underlinePen = pen;
            underlineOffset = offset;
        }
        if (position.Current() == lineEnd.Current())
        {
            if (underlinePen != null)
            {
                DrawUnderline((Length)((double)currentX + (double)width));
            }
            underlinePen = null;
            underlineOffset = 0d;
        }
    }

    /// <summary>
    /// Returns no pen for text without underline, and for non-text elements under word-only
    /// underlining. The offset below the baseline is 0.55 times the paragraph font's underline
    /// position scaled by line baseline over cell ascent. The pen width is the font size over 16,
    /// or over 8 for dotted lines; 12pt gives 0.75, or 1.5 when dotted.
    /// </summary>
    private LinePen CreateUnderlinePen(bool isText, out double offset)
    {
        offset = 0d;
        CharacterFormat format = GetCharacterFormat();
        UnderlineType underline = format.UnderlineStyle();
        if (underline == UnderlineType.None)
        {
            return null;
        }
        if (underline == UnderlineType.Words && !isText)
        {
            return null;
        }
        FontInfo font = GetParagraphFont();
        double distance = font.UnderlinePosition() * lineMetrics.Baseline() / font.CellAscent();
        offset = 0.55 * distance;
        LinePen pen = new LinePen(ColorHelper.ToColor(format.UnderlineColor()), format.FontSize() / (format.UnderlineStyle() == UnderlineType.Dotted ? 8 : 16));
        pen.SetDashStyle(LineStyles.GetDashStyle(format.UnderlineStyle()));
        return pen;
    }

    private void BeginUnderline()
    {
        underlineStartX = currentX;
        underlineY = GetBaselineY();
    }

    private void DrawUnderline(Length endX)
    {
        Length y = underlineY;
        y = (Length)((double)y + underlineOffset);
        // A double underline is drawn as two lines, one pen width above and one below the
        // underline's y.
        if (underlinePen.Compound() == LineCompound.Double)
        {
            Renderer().DrawLine(underlinePen, (double)underlineStartX, (double)y - underlinePen.Width(), (double)endX, (double)y - underlinePen.Width());
            Renderer().DrawLine(underlinePen, (double)underlineStartX, (double)y + underlinePen.Width(), (double)endX, (double)y + underlinePen.Width());
            return;
        }
        Renderer().DrawLine(underlinePen, (double)underlineStartX, (double)y, (double)endX, (double)y);
    }

    /// <summary>
    /// Inline-object layouts are cached per object. The same dictionary is handed to the line
    /// collection and taken back in BeginRender, so rendering reuses the layouts made while
    /// measuring. Floating objects and non-object elements return null.
    /// </summary>
    private InlineObjectLayout GetInlineObjectLayout()
    {
        InlineObject inlineObject = position != null ? position.Current() as InlineObject : null;
        if (inlineObject == null || inlineObject.IsFloating())
        {
            return null;
        }
        InlineObjectLayout layout = null;
        if (inlineObjects == null)
        {
            inlineObjects = new Dictionary<InlineObject, InlineObjectLayout>();
        }
        else
        {
            inlineObjects.TryGetValue(inlineObject, out layout);
        }
        if (layout == null)
        {
            inlineObjects.Add(inlineObject, layout = InlineObjectLayout.Create(inlineObject, Renderer(), PageContext(), Counters(), new Rect(0d, 0d, (double)area.Width(), (double)area.Height())));
        }
        return layout;
    }

    /// <summary>
    /// Options are built once and shared. Trailing spaces are included so that space text measures
    /// to its real width rather than zero.
    /// </summary>
    private static TextMeasureOptions GetMeasureOptions()
    {
        if (measureOptions == null)
        {
            measureOptions = TextMeasurement.CreateOptions();
            TextMeasureOptions options = measureOptions;
            options.SetFlags(options.Flags() | TextMeasureFlags.IncludeTrailingSpaces);
        }
        return measureOptions;
    }

    /// <summary>
    /// The first measured element on the first line counts the full indents, including first-line
    /// or hanging adjustments and the label offset. Later elements count only the base left and
    /// right indents.
    /// </summary>
    private double GetMinimumWidthIndent()
    {
        if (isFirstLine && minContentWidth == 0d)
        {
            return (double)GetLeftIndent() + (double)GetRightIndent() + labelOffset;
        }
        Distance left = Element().ParagraphFormat().GetLeftIndentation(Counters().PageNumber);
        return left.ToPoints() + Element().ParagraphFormat().GetRightIndentation(Counters().PageNumber).ToPoints();
    }

    /// <summary>
    /// Used for the maximum content width. The label offset counts only on the first line, where
    /// the label is drawn.
    /// </summary>
    private double GetHorizontalIndents()
    {
        return (double)GetLeftIndent() + (double)GetRightIndent() + (isFirstLine ? labelOffset : 0d);
    }
}
