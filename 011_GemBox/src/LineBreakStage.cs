/*
 * Breaks a paragraph's items into lines and then draws those lines, sharing one set of mutable
 * fields between the two passes. LayoutPage runs the layout pass. It walks a cursor (hij) over the
 * items and calls LayoutItem, whose LayoutStatus tells LayoutItems whether to advance, finish the
 * line (FinishLine stores a LineSegment) or open a new one (StartNewLine). LayoutLines runs the
 * drawing pass. It replays each stored LineSegment, relays it out when flagged, and sends every
 * item through DrawItem, which moves the x position hih and tracks underline, highlight and
 * hyperlink spans. Trial measurements such as tab alignment and soft hyphens wrap their work in
 * SaveState/RestoreState so only the result they return survives.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

internal sealed partial class LineBreakStage : StageBase<adm, amk, LayoutState> {

    private sealed partial class LineItem {

        /// <summary>
        /// Holds the bidirectional class, measured width and item for one entry that
        /// GroupByDirection collects and BuildGroups sorts into direction groups.
        /// </summary>
        public LineItem(bbq itemType, double itemWidth, a item) {
            hlt = itemType;
            hlu = itemWidth;
            hlv = item;
        }
    }

    private sealed partial class LineGroup {

        /// <summary>
        /// Records the direction chosen when BuildGroups opens a new group; items are then appended
        /// to it through hmc.
        /// </summary>
        public LineGroup(bool isRightToLeft) {
            hmb = isRightToLeft;
        }
    }

    public LineBreakStage() {
        // hii starts at 1.0 so ScaleFont and ScaleWidth do nothing until FitIndent computes a
        // shrink ratio for a line.
        hii = 1.0;
        // hiq lists the floats placed during the current line attempt; StartNewLine clears it and
        // IsPlacedFloat checks it when a StopLayout has to take those floats out of the wrap
        // context again.
        hiq = new List<FloatObject>();
    }

    private LayoutCursor GetWordStart() {
        return hhn;
    }

    /// <summary>
    /// Besides moving the word start, this zeroes the per-word accumulators that GetLineEnd
    /// subtracts when it backs up to the word start. It also copies hja (true while the line has
    /// nothing placed yet) into hhr, so LayoutWidth may split only a word that began at the start
    /// of a line.
    /// </summary>
    private void SetWordStart(LayoutCursor line) {
        hhn = line;
        hho = 0.0;
        hhp = 0.0;
        hhq = 0;
        hhr = hja;
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    public override StageSnapshot CreateSnapshot() {
        // Copies paragraph-level settings into a fresh snapshot. The two fwi calls are different
        // overloads, one taking a gy value and one a bool, so neither overwrites the other.
        StageSnapshot renderStateInfo = new StageSnapshot();

        renderStateInfo.fwi(ggx().haj().dsm() ? gy.Enabled : gy.None);
        renderStateInfo.fwm(ggx().han());
        renderStateInfo.fwo(ggx().haq());
        renderStateInfo.fwn(ggx().hap());
        renderStateInfo.fwp(ggx().hao());
        renderStateInfo.fwj(ggx().haj().dsg());
        renderStateInfo.fwi(ggx().haj().dsi());

        return renderStateInfo;
    }

    protected override void BeginLayout() {
        // hhx decides whether any float-wrapping path runs. GetAvailableRect, SkipFloats,
        // LayoutWidth and LayoutAnchoredFloat all consult the wrap context only when it is set.
        hhx = apv.juj(ggx());

        var layout = new amk(ggx());
        // dxb is later read by StoreResults to raise its line-count threshold from 1 to 3.
        layout.lzl().dxb = ggx().haj().dsz();
        gha(layout);
    }

    protected override void LoadSettings() {
        // The line-numbering settings are loaded only when float wrapping is on and the
        // container's container is a wp; otherwise hht stays false and DrawLineNumber does
        // nothing.
        hhx = apv.juj(ggx());
        if (hhx) {
            if (ggx().oij().oij() is wp textSlideContainer) {
                akr wrappingSettings = textSlideContainer.ftw();
                // hht enables numbering, hhu puts numbers on the far side of the text instead of
                // the left, hhv is the gap (0 means 20) and hhw is the interval DrawLineNumber
                // tests with a modulus.
                hht = wrappingSettings.irz() != aec.None;
                hhu = wrappingSettings.ise();
                hhv = wrappingSettings.iry();
                hhw = wrappingSettings.isb();
            }
        }
    }

    public override void LayoutLines() {
        // PrepareRender must run first: it switches to the Editor phase and resets hig, hih and
        // hib, which every draw call below reads.
        PrepareRender();

        int history = (int)ggx().haj().dsl();

        // The leading text is passed on only when the history setting is at least 1 and the
        // renderer's flag allows it.
        if (history >= 1 && eof().__necfb83fa462cc4977f14f609()) {
            eof().__nda29f1bb829d5dff079da842(history, GetLeadingText());
        }

        // Background and borders are painted before any line so that the text lands on top of
        // them.
        DrawBackground();
        DrawBorders();

        LayoutState layout = ggz().lzl();
        for (int i = 0; i < layout.dxh(); ++i) {
            LineSegment line = layout.dxf(i);
            // hid marks the last stored line; GetBottomInset and ShouldJustifyLine use it in this
            // phase.
            hid = (i == layout.dxh() - 1);
            // hiu holds the x position reached after the line's last tab; GetSpaceWidth measures
            // justified space from there, so it must be cleared for every line.
            hiu = 0.0;

            // Lines stored with the relayout flag are laid out again in the Editor phase, where
            // justified lines count widths differently, before they are drawn.
            if (line.iyi)
                line = RelayoutLine(line);

            DrawLine(line);
        }
    }

    private string GetRunText(TextRun itemToStringAs) {
        // The first argument tells the run whether it is being rendered in the Editor phase;
        // layout and drawing therefore may get different text, and widths are measured with
        // whichever phase is active.
        return itemToStringAs.bqm(hhs == LayoutPhase.Editor, eoi(), eoh().fuh());
    }

    /// <summary>
    /// Builds a short sample of the paragraph's text. Each run of space, tab and line-break items
    /// becomes one copy of the same string IsSpace tests for, and separators before the first text
    /// are dropped because lineStart starts true. Example: items [space, "ab", space, space, "c"]
    /// give "ab" + separator + "c". The loop stops once the result passes 64 characters, so the
    /// last piece appended can push it beyond that.
    /// </summary>
    private string GetLeadingText() {
        var line = new LayoutCursor(ggx().hak());
        line = line.fyt();

        bool lineStart = true;
        string result = string.Empty;
        for (; line != null; line = line.fyu()) {
            a item = line.fyp();

            if (!lineStart && (IsSpace(item) || IsTab(item) || IsLineBreak(item))) {
                result += ss.fbq(17320276);
                lineStart = true;
            } else if (item is TextNode textItem) {
                result += textItem.dno();
                lineStart = false;
            } else if (item is TextRun pageProperty) {
                result += GetRunText(pageProperty);
                lineStart = false;
            }

            if (result.Length > 64)
                break;
        }

        return result;
    }

    /// <summary>
    /// Lays out a tab by finding its stop and moving hih there. The tab's width (new hih minus old
    /// hih) is added to hib and also stored as a RunSegment, which DrawTabStop takes back in the
    /// same order through NextTabSegment. him is set for justified paragraphs; FinishLine passes it
    /// into the LineSegment at the position RelayoutLine fills with false.
    /// </summary>
    private LayoutStatus LayoutTab(BreakItem item) {

        if (ggx().haj().drw() == asf.Justify)
            him = true;

        bool isShapeBreak;
        double markerSize;

        // A true result means the default tab interval is zero and no stop exists; the tab item is
        // flagged and counts as laid out without moving hih.
        if (FindNextTabStop(out abq? shapeBreakHint)) {
            item.jll(true);

            return LayoutStatus.Layouted;
        }

        // A tab never contributes to hjk, so LayoutSoftHyphen cannot take a tab's width back out
        // of the line.
        hjk = 0.0;

        // With no stop available and IsRightAligned() true, the tab ends the line: NewLine if
        // another line box fits below, StopLayout if not.
        if (IsRightAligned() && shapeBreakHint == null) {
            var shapeBreakFont = GetLineMetrics(false);

            var wh = GetLineBox(shapeBreakFont.krp() + GetBottomInset());

            if (wh == null)
                return LayoutStatus.StopLayout;

            return LayoutStatus.NewLine;
        }

        if (shapeBreakHint != null) {
            var hint = shapeBreakHint.Value;
            isShapeBreak = false;

            // markerSize keeps the position before the tab; the difference after aligning is the
            // tab's width.
            markerSize = hih;
            hih = hint.grs() == ua.Decimal ? AlignDecimalTab(hint.grr(), out isShapeBreak) : AlignTab(hint.grr(), hint.grs(), out isShapeBreak);
            // When aligning shows the text after the tab would not fit and IsRightAligned() is
            // true, the tab wraps to a new line instead of being placed.
            if (isShapeBreak && IsRightAligned()) {
                var shapeBreakFont = GetLineMetrics(false);

                var wh = GetLineBox(shapeBreakFont.krp() + GetBottomInset());

                if (wh == null)
                    return LayoutStatus.StopLayout;

                return LayoutStatus.NewLine;
            }

            // On justified lines past the last tab, LayoutWidth stops adding to hib, so the tab
            // width is not added here either.
            if (!IsJustifiedLine())
                hib += hih - markerSize;

            hir.Add(new RunSegment(hint.grt(), hih - markerSize));

            // AlignTab and AlignDecimalTab restore hij, so this records the tab item itself.
            // During drawing, hit turns true at this item and DrawTabStop stores the position
            // after it in hiu.
            if (hij != null)
                his = (BreakItem)hij.fyp();

            return LayoutStatus.Layouted;
        }

        return LayoutStatus.Layouted;
    }

    private bool IsLineBreak(a line) {
        // IsLineBreak, IsSpace, IsTab and IsSoftHyphen classify by runtime type plus either the kd
        // value or the node's whole text, so a text node matches IsSpace or IsSoftHyphen only when
        // its text equals that exact string.
        return line is BreakItem textSpan && textSpan.jll() == kd.LineBreak;
    }

    private bool IsSpace(a line) {
        return line is TextNode textSpan && textSpan.dno() == ss.fbq(17320276);
    }

    private bool IsTab(a line) {
        return line is BreakItem textSpan && textSpan.jll() == kd.Tab;
    }

    private bool IsSoftHyphen(a line) {
        return line is TextNode textSpan && textSpan.dno() == ss.fbq(17425800);
    }

    /// <summary>
    /// Tries laying out the text that follows the tab to learn its width, then restores every saved
    /// field so only the returned x survives. Left puts hih at the stop before measuring. Right
    /// ends the segment at the stop. Center centres it on the stop but keeps it inside the line box
    /// minus the right indent. Example: left edge 10, stop 100, segment width 40 gives 70 for Right
    /// and 90 for Center. If the segment does not fit, or a Right or Center segment would start
    /// before the saved position, the saved position is returned unchanged.
    /// </summary>
    private double AlignTab(double hypotheticalPosition, ua alignment, out bool isBeyondBoundaries) {
        SaveState(out LayoutCursor savedCursor, out LayoutCursor savedWordStart, out int savedSpaceCount, out int savedWordSpaceCount, out double savedWordWidth, out double savedPosition, out double savedWordIndent, out double savedIndent, out double savedWidth, out double savedSpaceWidth, out double savedLastSpaceWidth, out bool savedBreakPending);

        double actualPosition = savedPosition;

        switch (alignment) {
            case ua.Left:

                hih = hif.__nd28f4f8e71088feccad4fe54() + hypotheticalPosition;

                // MeasureTabSegment zeroes hib and refills it with the segment's width, which the
                // Right and Center cases read as the segment width.
                isBeyondBoundaries = MeasureTabSegment();

                if (!isBeyondBoundaries) {
                    actualPosition = hif.__nd28f4f8e71088feccad4fe54() + hypotheticalPosition;
                }
                break;

            case ua.Right:
                isBeyondBoundaries = MeasureTabSegment();

                if (!isBeyondBoundaries && savedPosition + hib <= hif.__nd28f4f8e71088feccad4fe54() + hypotheticalPosition) {
                    actualPosition = hif.__nd28f4f8e71088feccad4fe54() + hypotheticalPosition - hib;
                }
                break;

            case ua.Center:
                isBeyondBoundaries = MeasureTabSegment();

                if (!isBeyondBoundaries && savedPosition + hib / 2.0 <= hif.__nd28f4f8e71088feccad4fe54() + hypotheticalPosition) {
                    var wh = GetLineBox(hie.krp());

                    if (hif.__nd28f4f8e71088feccad4fe54() + hypotheticalPosition + hib / 2.0 > wh.__nd28f4f8e71088feccad4fe54() + wh.__n411fc7ed5c47cd271a7ad43b() - GetRightIndent()) {
                        actualPosition = wh.__nd28f4f8e71088feccad4fe54() + wh.__n411fc7ed5c47cd271a7ad43b() - GetRightIndent() - hib;
                    } else {
                        actualPosition = hif.__nd28f4f8e71088feccad4fe54() + hypotheticalPosition - hib / 2.0;
                    }
                }
                break;

            default:
                throw new InvalidOperationException();
        }

        RestoreState(savedCursor, savedWordStart, savedSpaceCount, savedWordSpaceCount, savedWordWidth, savedPosition, savedWordIndent, savedIndent, savedWidth, savedSpaceWidth, savedLastSpaceWidth, savedBreakPending);

        return actualPosition;
    }

    /// <summary>
    /// Walks up from the item at the cursor two jui steps at a time and returns the first cs met
    /// before reaching the adm root. Because it steps by two, only every second ancestor level is
    /// examined; null means the item is outside any cs.
    /// </summary>
    private cs FindHyperlink() {
        a root = apv.jui(apv.jui(this.hij.fyp()));

        while (!(root is adm)) {
            if (root is cs sp) {
                return sp;
            }
            root = apv.jui(apv.jui(root));
        }
        return null;
    }

    /// <summary>
    /// Aligns on the last occurrence of the separator from ggx().oik().deu() inside the word after
    /// the tab, so the text before that separator ends at the stop. Example: left edge 10, stop
    /// 100, prefix width 25 puts hih at 85. Words without the separator, or with it only at index
    /// 0, fall back to right alignment. Every exit puts hij back on the tab, because the caller
    /// continues from there.
    /// </summary>
    private double AlignDecimalTab(double hypotheticalPosition, out bool isBeyondBoundaries) {
        isBeyondBoundaries = false;

        var pos = hij;

        if (IsTab(hij.fyp()))
            hij = hij.fyu();

        if (hij == null) {
            hij = pos;
            return hih + hypotheticalPosition;
        }

        var lineSpacingFont = GetLineMetrics(false);

        var wh = GetLineBox(lineSpacingFont.krp());

        // Without a line box the tab cannot move, so the current position is returned and flagged
        // as beyond the boundaries.
        if (wh == null) {
            isBeyondBoundaries = true;
            hij = pos;
            return hih;
        }

        if (IsWord(hij.fyp())) {
            var memo = (TextNode) hij.fyp();
            string text = memo.dno();
            var index = memo.dno().LastIndexOf(ggx().oik().deu());
            if (index > 0) {
                text = text.Substring(0, index);
                var width = MeasureText(text);
                // The 0.001 tolerance keeps a prefix that ends exactly on the right edge from
                // counting as overflow through rounding.
                isBeyondBoundaries = hih + width >= hif.__nd28f4f8e71088feccad4fe54() + hif.__n411fc7ed5c47cd271a7ad43b() + 0.001;
                hij = pos;
                return !isBeyondBoundaries ? hif.__nd28f4f8e71088feccad4fe54() + hypotheticalPosition - width : hih;
            }
        }

        hij = pos;
        return AlignTab(hypotheticalPosition, ua.Right, out isBeyondBoundaries);
    }

    /// <summary>
    /// Captures the twelve fields that a trial layout changes; RestoreState puts them back. Any new
    /// field that LayoutItem changes must be added to both, or trial measurements will leak into
    /// the real layout.
    /// </summary>
    private void SaveState(out LayoutCursor cursor, out LayoutCursor wordStart, out int spaceCount, out int wordSpaceCount, out double wordWidth, out double position, out double wordIndent, out double indent, out double width, out double spaceWidth, out double lastSpaceWidth, out bool breakPending) {
        cursor = hij;
        wordStart = GetWordStart();
        spaceCount = hia;
        wordSpaceCount = hhq;
        wordWidth = hho;
        position = hih;
        wordIndent = hhp;
        indent = hib;
        width = hhz;
        spaceWidth = hji;
        lastSpaceWidth = hjj;
        breakPending = hjd;
    }

    private void RestoreState(LayoutCursor cursor, LayoutCursor wordStart, int spaceCount, int wordSpaceCount, double wordWidth, double position, double wordIndent, double indent, double width, double spaceWidth, double lastSpaceWidth, bool breakPending) {
        hij = cursor;
        // SetWordStart zeroes hho, hhp and hhq and recomputes hhr from the current hja, so the
        // assignments after it are needed; hhr itself is not saved.
        SetWordStart(wordStart);
        hia = spaceCount;
        hhq = wordSpaceCount;
        hho = wordWidth;
        hih = position;
        hhp = wordIndent;
        hib = indent;
        hhz = width;
        hji = spaceWidth;
        hjj = lastSpaceWidth;
        hjd = breakPending;
    }

    /// <summary>
    /// Measures the text between the tab and the next tab or line break by laying it out with
    /// measureOnly, leaving the total width in hib. Once an item is laid out, hja is forced false,
    /// so later items get no start-of-line leeway in LayoutWidth; the old value is put back
    /// afterwards. Returns true only when the walk stopped early on some other item and no word or
    /// run had been laid out.
    /// </summary>
    private bool MeasureTabSegment() {
        hib = 0;
        hia = 0;
        hji = 0.0;

        if (hij != null && IsTab(hij.fyp()))
            hij = hij.fyu();

        bool currentLineIsLeftToRight = false;

        bool oldLeftToRight = hja;
        while (hij != null && !IsLineBreak(hij.fyp()) && !IsTab(hij.fyp())) {
            LayoutStatus layoutResult = LayoutItem(hij.fyp(), true);

            if (layoutResult != LayoutStatus.Layouted && layoutResult != LayoutStatus.NewWord) {
                break;
            }

            currentLineIsLeftToRight = currentLineIsLeftToRight || IsWordOrRun(hij.fyp());

            hij = hij.fyu();

            if (layoutResult == LayoutStatus.Layouted) {
                hja = false;
            }
        }
        hja = oldLeftToRight;

        return hij != null && !IsLineBreak(hij.fyp()) && !IsTab(hij.fyp()) && !currentLineIsLeftToRight;
    }

    /// <summary>
    /// Picks where the next tab stop lies. Explicit stops come first: the first one past hih (with
    /// a 0.001 tolerance), clamped to the line width minus the right indent. Next comes the
    /// hanging-indent stop on the bullet line. Last come default stops spaced by the paragraph
    /// interval, starting after the last explicit stop. Example with interval 36, left edge 0, hih
    /// 50 and no explicit stops: 36 is passed and 72 is chosen. Returns true only when the interval
    /// is zero.
    /// </summary>
    private bool FindNextTabStop(out abq? shapeBreakHint) {
        mm bulletMargin = ggx().haj();

        abq? firstSpTab = null;
        var t = 0.0;

        foreach (var tab in bulletMargin.dsx()) {
            if (tab.grr() + hif.__nd28f4f8e71088feccad4fe54() > hih + 0.001) {
                firstSpTab = tab.grr() > hif.__n411fc7ed5c47cd271a7ad43b() - GetRightIndent() + 0.001 ? new abq(hif.__n411fc7ed5c47cd271a7ad43b() - GetRightIndent(), tab.grs(), tab.grt()) : tab;
                break;
            }
            // t remembers the last explicit stop at or before hih, so default stops are generated
            // only beyond it.
            t = tab.grr();
        }

        // A negative drt is a hanging indent; negating it makes markerIndent positive for the
        // hanging case.
        double markerIndent = -bulletMargin.drt();

        if (UsesHangingIndent(markerIndent, firstSpTab) && hic && hih - GetLineStart() < markerIndent) {
            // The hanging stop sits at the left indent plus the hang; dsv is subtracted only when
            // this is the line's first tab, that is, when no tab segment exists yet.
            shapeBreakHint = new abq(bulletMargin.drv(eoi().hcv) + markerIndent - (hir.Count == 0 ? bulletMargin.dsv() : 0));
            return false;
        }

        if (firstSpTab != null) {
            shapeBreakHint = firstSpTab;
            return false;
        }

        var section = 35.43307086614173;

        if (ggx().oik().det())
            section = ggx().oik().des();

        double tabPosition = section;
        while (tabPosition <= hif.__n411fc7ed5c47cd271a7ad43b() - GetRightIndent()) {
            if (tabPosition > t && tabPosition + hif.__nd28f4f8e71088feccad4fe54() > hih + 0.001) {
                shapeBreakHint = new abq(tabPosition);
                return false;
            }
            // With a zero interval the loop could not advance, so the search gives up and reports
            // true.
            if (section == 0) {
                shapeBreakHint = null;
                return true;
            }
            tabPosition += section;
        }

        shapeBreakHint = null;
        return false;
    }

    private bool UsesHangingIndent(double markerIndent, abq? firstSpTab) {
        // Applies only outside bullet layout (hjb false), when the hang is positive and no
        // explicit stop comes before the hang position.
        if (!hjb && markerIndent > 0) {
            if (!firstSpTab.HasValue || firstSpTab.Value.grr() - markerIndent > 0) {
                return true;
            }
        }
        return false;
    }

    private int GetSlotIndex() {
        // The Editor phase takes the slot from the renderer and the layout phase from eoh().fuh();
        // GetWrapContext selects its wrap context by this index.
        int wysiwyg = hhs == LayoutPhase.Editor ? eof().__n62afff28f54bd75f98bc093c() : eoh().fuh().cix();
        return wysiwyg;
    }

    private bah GetWrapContext() {
        return eoh().fuh().cjj(GetSlotIndex());
    }

    private double GetLineStart() {
        // During layout the line's x start is just the current line box's left edge plus the left
        // indent; alignment is applied only when drawing.
        if (hhs == LayoutPhase.PlainText) {
            var top = GetLineBox(hie.krp());
            return top.__nd28f4f8e71088feccad4fe54() + GetLeftIndent();
        }

        // In the Editor phase the stored text area is narrowed to the band at hig for the current
        // line height when such a band exists, then the paragraph direction decides which edge the
        // line grows from.
        LineRect bounds = ggz().knj().fwq();

        var notesAreaBounds = bounds.__nd28f4f8e71088feccad4fe54(hig, hie.krp());

        if (notesAreaBounds != null)
            bounds = notesAreaBounds;

        if (ggx().haj().dta())
            return GetLineStartRightToLeft(bounds);
        return GetLineStartLeftToRight(bounds);
    }

    /// <summary>
    /// Computes where drawing of a left-to-right line starts, using hib as the line's content
    /// width. On the bullet line, the bullet width stored with dxf is added to that width: all of
    /// it for left-aligned bullets, half for centred ones, none otherwise. Right alignment places
    /// the content against the right edge minus the right indent, with a 0.001 margin, and falls
    /// back to the left edge when the content is wider than the area. Center example: area x 0,
    /// width 200, indents 10 and 10, content 100 gives 0 + (200 + 10 - 10 - 100) / 2 = 50.
    /// </summary>
    private double GetLineStartLeftToRight(LineRect bounds) {
        double pos = bounds.__nd28f4f8e71088feccad4fe54();
        double firstLineIndent = hib;

        if (hic) {
            var shapeBounds = ggx().hal();
            if (shapeBounds != null) {
                double lineSize = ggz().lzl().dxf();
                switch (shapeBounds.gyg()) {
                    case asf.Left:
                        firstLineIndent += lineSize;
                        break;

                    case asf.Center:
                        firstLineIndent += lineSize / 2.0;
                        break;
                }
            }
        }

        switch (ggx().haj().drw()) {
            case asf.Left:
            case asf.Justify:
                return pos + GetLeftIndent();

            case asf.Right:
                Rect dimA = GetAvailableRect(bounds, hib);
                firstLineIndent += GetRightIndent();
                return dimA.lxl() > firstLineIndent ? dimA.lxs() - firstLineIndent - 0.001 : pos;
            case asf.Center:
                Rect dim = GetAvailableRect(bounds, hib);
                if (GetLeftIndent() + firstLineIndent + GetRightIndent() >= dim.lxl()) {
                    return pos + GetLeftIndent();
                }
                return dim.lxj() + (dim.lxl() + GetLeftIndent() - GetRightIndent() - firstLineIndent) / 2.0;
            default:
                throw new InvalidOperationException();
        }
    }

    /// <summary>
    /// Mirror of the left-to-right start for right-to-left paragraphs, where drawing moves hih
    /// leftwards. The value returned is therefore the right-hand start of the line. Right and
    /// Justify start at the area's right side, or further right when the content is wider; Left
    /// starts at left edge plus right indent plus content width when floats leave the full width
    /// available.
    /// </summary>
    private double GetLineStartRightToLeft(LineRect bounds) {
        double pos = bounds.__nd28f4f8e71088feccad4fe54();
        double firstLineIndent = hib;

        if (hic) {
            var shapeBounds = ggx().hal();
            if (shapeBounds != null) {
                double lineSize = ggz().lzl().dxf();
                switch (shapeBounds.gyg()) {
                    case asf.Left:
                        firstLineIndent += lineSize;
                        break;

                    case asf.Center:
                        firstLineIndent += lineSize / 2.0;
                        break;
                }
            }
        }

        switch (ggx().haj().drw()) {
            case asf.Right:
            case asf.Justify:
                return bounds.__nd28f4f8e71088feccad4fe54() + Math.Max(bounds.__n411fc7ed5c47cd271a7ad43b(), firstLineIndent) - GetLeftIndent();
            case asf.Left:
                Rect dimB = GetAvailableRect(bounds, hib);
                if (dimB.lxl() == bounds.__n411fc7ed5c47cd271a7ad43b()) {
                    return pos + GetRightIndent() + firstLineIndent;
                }
                return bounds.__nd28f4f8e71088feccad4fe54() + bounds.__n411fc7ed5c47cd271a7ad43b() - GetLeftIndent();
            case asf.Center:
                Rect dim = GetAvailableRect(bounds, hib);
                if (dim.lxl() != bounds.__n411fc7ed5c47cd271a7ad43b()) {
                    return bounds.__nd28f4f8e71088feccad4fe54() + bounds.__n411fc7ed5c47cd271a7ad43b() - GetLeftIndent();
                }
                return dim.lxj() + (dim.lxl() + GetRightIndent() - GetLeftIndent() - firstLineIndent) / 2.0 + firstLineIndent;
            default:
                throw new InvalidOperationException();
        }
    }

    /// <summary>
    /// Copies the bounds into a Rect and, when wrapping is on, lets the wrap context shrink it
    /// around floats, taking the first-line content width into account.
    /// </summary>
    private Rect GetAvailableRect(LineRect bounds, double firstLineIndent) {
        var adjustedBounds = new Rect(bounds.__nd28f4f8e71088feccad4fe54(), bounds.__nf77d4a49cf85d4e4c9f49dba(), bounds.__n411fc7ed5c47cd271a7ad43b(), bounds.__n18a3d1c8163197ad9aa59d1c());

        if (!hhx)
            return adjustedBounds;

        var cache = GetWrapContext();
        return cache.lrb(ref adjustedBounds, firstLineIndent);
    }

    private void DrawLineNumber() {
        if (hht) {
            var wa = eof().__na9dcdef36a8d8afd8b117a95();

            if (wa % hhw == 0) {
                var text = wa.ToString(CultureInfo.InvariantCulture);
                var font = eoh().fug();
                var shapeMetrics = !hhu ? ggz().knj().fwq().__nd28f4f8e71088feccad4fe54() - (hhv == 0 ? 20.0 : hhv) - eof().eln(text, font).ctq() : ggz().knj().fwq().__nd28f4f8e71088feccad4fe54() + ggz().knj().fwq().__n411fc7ed5c47cd271a7ad43b() + (hhv == 0 ? 20.0 : hhv);

                eof().__nda29f1bb829d5dff079da842(text, font, eoh().fue().deo().bwr(), new Rect(shapeMetrics, GetBaseline(), 0, 0), fh.cme);
            }

            eof().__nda29f1bb829d5dff079da842(eof().__na9dcdef36a8d8afd8b117a95() + 1);
        }
    }

    /// <summary>
    /// Loads one stored LineSegment into the shared fields and draws it. A line whose krq exceeds
    /// its krp, or any line when hiv is set, is drawn between a pair of renderer calls, the first
    /// given a rectangle as wide as the text area and one line high. After drawing, hig moves down
    /// by the line height and hic is cleared, so only the first line gets the bullet.
    /// </summary>
    private void DrawLine(LineSegment line) {
        bool newPage;

        if (!hiv) {
            newPage = line.iyg.krq() > line.iyg.krp();
        } else {
            newPage = true;
        }

        if (newPage) {
            eof().__nff6302e4d32751416802d150();
            eof().__nda29f1bb829d5dff079da842(new Rect(ggz().knj().fwq().__nd28f4f8e71088feccad4fe54(), hig, ggz().knj().fwq().__n411fc7ed5c47cd271a7ad43b(), line.iyg.krp()));
        }

        hie = line.iyg;
        hij = line.iyb;
        hik = line.iyb;
        hil = line.iyc;
        hia = line.iyf;
        // FitIndent may shrink the stored content width and set hii, which every width and font
        // scaling on this line then uses.
        hib = FitIndent(line.iye, out hii);
        hhz = line.iyd;
        hih = GetLineStart();
        hir = line.iyh;
        // his is the line's last tab; hit becomes true once drawing reaches it, and is already
        // true when the line has no tab. IsJustifiedLine and GetSpaceWidth depend on it, so only
        // spaces after the last tab are stretched for justification.
        hit = line.iyk == null;
        his = line.iyk;
        hjc = line.iyj;
        // hjf indexes the line's tab segments; NextTabSegment hands them out in the order
        // LayoutTab created them.
        hjf = 0;

        DrawLineNumber();

        if (hic) {
            DrawBullet();
        }

        // Right-to-left paragraphs, and paragraphs for which has() reports true, are drawn group
        // by group so mixed-direction runs are reordered; other paragraphs are drawn item by item.
        if (ggx().haj().dta() || ggx().has()) {
            DrawBidiGroups(line);
        } else {
            DrawItems(line);
        }

        hig += line.iyg.krp();
        hic = false;

        if (newPage) {
            eof().__n491fd5de5fc4907a2128868d();
        }
    }

    /// <summary>
    /// Draws from the cursor through the line's end item inclusive: the flag is raised before that
    /// item is drawn, and the loop exits after drawing it.
    /// </summary>
    private void DrawItems(LineSegment line) {
        bool semaphore = hij == null;

        while (!semaphore) {
            if (ReferenceEquals(hij.fyp(), line.iyc.fyp())) {
                semaphore = true;
            }

            if (ReferenceEquals(hij.fyp(), line.iyk)) {
                hit = true;
            }

            DrawItem(hij.fyp());

            hij = hij.fyu();
        }
    }

    /// <summary>
    /// Draws direction groups in logical order. Inside a right-to-left paragraph, a left-to-right
    /// group makes the pen jump left by the group's width, draw rightwards, then jump left again
    /// past the group. Example: hih 300, group width 50 gives a jump to 250, drawing up to 300,
    /// then 250 again. Left-to-right paragraphs mirror this for right-to-left groups. Decorations
    /// are flushed around each jump so an underline or link rectangle never spans it.
    /// </summary>
    private void DrawBidiGroups(LineSegment line) {
        foreach (var lineSegment in GroupByDirection(line)) {
            if (ggx().haj().dta()) {
                if (lineSegment.hme()) {
                    hje = true;
                    DrawGroupItems(line, lineSegment.hmc());
                } else {
                    FlushDecorations();
                    hje = false;
                    hih -= lineSegment.hmd();
                    DrawGroupItems(line, lineSegment.hmc());
                    FlushDecorations();
                    hih -= lineSegment.hmd();
                }
            } else {
                if (lineSegment.hme()) {
                    FlushDecorations();
                    hje = true;
                    hih += lineSegment.hmd();
                    DrawGroupItems(line, lineSegment.hmc());
                    FlushDecorations();
                    hih += lineSegment.hmd();
                } else {
                    hje = false;
                    DrawGroupItems(line, lineSegment.hmc());
                }
            }
        }
    }

    /// <summary>
    /// Closes any open underline at the current x, then closes the current hyperlink rectangle at
    /// the bottom of the line.
    /// </summary>
    private void FlushDecorations() {
        if (!hjo.gbl()) {
            DrawUnderline(hih);
        }

        if (hjg != null) {
            EndHyperlink(hih, hig + hie.krp());
            hjg = null;
        }
    }

    /// <summary>
    /// Draws exactly the given number of items with no end-of-line check; this relies on the group
    /// sizes summing to the items between the line's start and end.
    /// </summary>
    private void DrawGroupItems(LineSegment line, int numberOfLineSegments) {
        for (int i = 0; i < numberOfLineSegments; ++i) {
            if (ReferenceEquals(this.hij.fyp(), line.iyk)) {
                hit = true;
            }

            DrawItem(this.hij.fyp());

            this.hij = this.hij.fyu();
        }
    }

    /// <summary>
    /// Measures every item of the line with its bidi class, moving hij item by item because
    /// MeasureItem reads fonts and floats through the cursor. It restores state afterwards so
    /// drawing starts again from the line's first item; hif is reset to the full text area for the
    /// measurements.
    /// </summary>
    private List<LineGroup> GroupByDirection(LineSegment line) {
        SaveState(out LayoutCursor savedCursor, out LayoutCursor savedWordStart, out int savedSpaceCount, out int savedWordSpaceCount, out double savedWordWidth, out double savedPosition, out double savedWordIndent, out double savedIndent, out double savedWidth, out double savedSpaceWidth, out double savedLastSpaceWidth, out bool savedBreakPending);

        this.hij = line.iyb;
        this.hil = line.iyc;
        var useDefaultVisibleArea = ggz().knj();
        this.hif = useDefaultVisibleArea.fwq();

        var lineSegmentsRtlInfo = new List<LineItem>();

        while (this.hij != null) {
            lineSegmentsRtlInfo.Add(new LineItem(this.GetBidiClass(this.hij.fyp()), this.MeasureItem(this.hij.fyp()), this.hij.fyp()));

            this.hij = ReferenceEquals(this.hij.fyp(), line.iyc.fyp()) ? null : this.hij.fyu();
        }

        RestoreState(savedCursor, savedWordStart, savedSpaceCount, savedWordSpaceCount, savedWordWidth, savedPosition, savedWordIndent, savedIndent, savedWidth, savedSpaceWidth, savedLastSpaceWidth, savedBreakPending);

        return BuildGroups(lineSegmentsRtlInfo);
    }

    /// <summary>
    /// Splits the line into runs that share a direction. The first group takes the direction of the
    /// first strong item, or the paragraph's direction when there is none. Strong items join a
    /// matching group or open a new one, and numbers always go into left-to-right groups. Example
    /// for a right-to-left paragraph with [R, EN, CS, EN, R]: group RTL [R], then LTR [EN, CS, EN],
    /// then RTL [R].
    /// </summary>
    private List<LineGroup> BuildGroups(List<LineItem> lineSegmentsRtlInfo) {
        var lineSegmentsCategorized = new List<LineGroup>();

        if (lineSegmentsRtlInfo.Count == 0) {
            return lineSegmentsCategorized;
        }

        bool paragraphIsRightToLeft = ggx().haj().dta();
        bbq? firstStrongCharacter = this.FindClass(lineSegmentsRtlInfo, -1, true, bbq.LeftToRight, bbq.RightToLeft, bbq.ArabicLetter);
        var currentLineSegment = new LineGroup(firstStrongCharacter.HasValue ? firstStrongCharacter.Value != bbq.LeftToRight : paragraphIsRightToLeft);
        lineSegmentsCategorized.Add(currentLineSegment);

        for (int i = 0; i < lineSegmentsRtlInfo.Count; ++i) {
            var item = lineSegmentsRtlInfo[i];
            bbq itemType = item.hlw();
            bool isStrongRightToLeft = itemType == bbq.ArabicLetter || itemType == bbq.RightToLeft;

            if ((currentLineSegment.hme() && isStrongRightToLeft) || (!currentLineSegment.hme() && itemType == bbq.LeftToRight)) {
                currentLineSegment.hmc(item);
            } else if ((currentLineSegment.hme() && itemType == bbq.LeftToRight) || (!currentLineSegment.hme() && isStrongRightToLeft)) {
                currentLineSegment = new LineGroup(isStrongRightToLeft);
                currentLineSegment.hmc(item);
                lineSegmentsCategorized.Add(currentLineSegment);
            } else if (itemType == bbq.EuropeanNumber || itemType == bbq.ArabicNumber) {
                if (!currentLineSegment.hme()) {
                    currentLineSegment.hmc(item);
                } else {
                    currentLineSegment = new LineGroup(false);
                    currentLineSegment.hmc(item);
                    lineSegmentsCategorized.Add(currentLineSegment);
                }
            } else if (itemType == bbq.CommonSeparator && i > 0
                        && (lineSegmentsRtlInfo[i - 1].hlw() == bbq.EuropeanNumber || lineSegmentsRtlInfo[i - 1].hlw() == bbq.ArabicNumber)
                        && i + 1 < lineSegmentsRtlInfo.Count
                        && (lineSegmentsRtlInfo[i + 1].hlw() == bbq.EuropeanNumber || lineSegmentsRtlInfo[i + 1].hlw() == bbq.ArabicNumber)) {
                currentLineSegment.hmc(item);
            } else if (itemType == bbq.EuropeanTerminator && (i > 0 && lineSegmentsRtlInfo[i - 1].hlw() == bbq.EuropeanNumber
                        || i + 1 < lineSegmentsRtlInfo.Count && lineSegmentsRtlInfo[i + 1].hlw() == bbq.EuropeanNumber)
                        && (FindClass(lineSegmentsRtlInfo, i, false, bbq.RightToLeft, bbq.ArabicLetter) == bbq.RightToLeft
                        || FindClass(lineSegmentsRtlInfo, i, true, bbq.RightToLeft, bbq.ArabicLetter) == bbq.RightToLeft)) {
                if (currentLineSegment.hme()) {
                    currentLineSegment = new LineGroup(false);
                    currentLineSegment.hmc(item);
                    lineSegmentsCategorized.Add(currentLineSegment);
                } else {
                    currentLineSegment.hmc(item);
                }
            } else if (item.hly() is BreakItem pro && pro.jll() == kd.Tab && currentLineSegment.hme() != paragraphIsRightToLeft) {
                currentLineSegment = new LineGroup(paragraphIsRightToLeft);
                currentLineSegment.hmc(item);
                lineSegmentsCategorized.Add(currentLineSegment);
            } else {
                // Neutral items follow the next strong item when it matches the current group;
                // otherwise they stay with a group in the paragraph direction, or open one.
                bbq? indexOfNextStrongCharacter = this.FindClass(lineSegmentsRtlInfo, i, true, bbq.LeftToRight, bbq.ArabicLetter, bbq.RightToLeft);

                if (currentLineSegment.hme() && (indexOfNextStrongCharacter == bbq.ArabicLetter ||
                            indexOfNextStrongCharacter == bbq.RightToLeft) ||
                        !currentLineSegment.hme() && indexOfNextStrongCharacter == bbq.LeftToRight) {
                    currentLineSegment.hmc(item);
                } else if (currentLineSegment.hme() == paragraphIsRightToLeft) {
                    currentLineSegment.hmc(item);
                } else {
                    currentLineSegment = new LineGroup(paragraphIsRightToLeft);
                    currentLineSegment.hmc(item);
                    lineSegmentsCategorized.Add(currentLineSegment);
                }
            }
        }

        return lineSegmentsCategorized;
    }

    /// <summary>
    /// Despite its name, isLeftSearch true scans forward to higher indices from pos + 1, and false
    /// scans backward from pos - 1. Returns the first class that appears in types, or null; passing
    /// -1 with true searches the whole list.
    /// </summary>
    private bbq? FindClass(List<LineItem> lineSegmentsRtlInfo, int pos, bool isLeftSearch, params bbq[] types) {
        for (int i = isLeftSearch ? pos + 1 : pos - 1; isLeftSearch ? i < lineSegmentsRtlInfo.Count : i >= 0; i = isLeftSearch ? i + 1 : i - 1) {
            if (Array.IndexOf<bbq>(types, lineSegmentsRtlInfo[i].hlw()) > -1) {
                return lineSegmentsRtlInfo[i].hlw();
            }
        }

        return null;
    }

    private bbq GetBidiClass(a item) {
        // Only text nodes carry a bidi class; every other item counts as neutral and is placed by
        // the neutral rules in BuildGroups.
        if (item is TextNode) {
            return ((TextNode) item).dnr();
        }

        return bbq.OtherNeutral;
    }

    /// <summary>
    /// Returns the width each item takes when DrawItem draws it, so the bidi group widths match the
    /// actual drawing. A space at the line start after a break that dropped a space (hjc) has zero
    /// width. Breaks, TabItems and anchored floats take no width, and a soft hyphen is measured as
    /// the string DrawSoftHyphen prints.
    /// </summary>
    private double MeasureItem(a item) {
        if (item is TextNode) {
            if (this.IsSpace(item)) {
                if (hih == GetLineStart() && !hic && hjc) {
                    return 0;
                } else if (GetFont().jtb()) {
                    return this.MeasureText(ss.fbq(17320276));
                }

                return this.GetSpaceWidth();
            } else if (this.IsSoftHyphen(item)) {
                return this.MeasureText(ss.fbq(17329568));
            } else {
                return this.MeasureText(((TextNode) item).dno());
            }
        } else if (item is BreakItem) {
            return 0;
        } else if (item is TextRun) {
            return this.MeasureText(this.GetRunText((TextRun) item));
        } else if (item is FloatItem) {
            var sp = (FloatItem) item;
            if (sp.hct())
                return 0.0;
            return this.GetFloatObject().eea().lxl();
        } else if (item is TabItem) {
            return 0.0;
        } else {
            return 0.0;
        }
    }

    /// <summary>
    /// Shrinks a line that is wider than the band at hig minus both indents, when IsScaled() is on.
    /// Example: band 300 with indents 20 and 10 leaves 270; content 360 gives scale 0.75 and
    /// returns 270. Otherwise the scale stays 1 and the width is returned unchanged.
    /// </summary>
    private double FitIndent(double hypotheticalPosition, out double newScale) {
        newScale = 1.0;
        var clip = ggz().knj().fwq().__nd28f4f8e71088feccad4fe54(hig, 0.0);

        if (IsScaled() && clip != null) {
            var clipWidth = clip.__n411fc7ed5c47cd271a7ad43b() - GetLeftIndent() - GetRightIndent();

            if (hypotheticalPosition > clipWidth) {
                newScale = clipWidth / hypotheticalPosition;
                return clipWidth;
            }
        }

        return hypotheticalPosition;
    }

    /// <summary>
    /// Lays the stored line's items out again in the current (Editor) phase, with fresh width,
    /// space and tab-segment accumulators, and returns a new segment whose relayout flag is false.
    /// hin makes anchored floats return NewWord so they are not placed again. If no line box fits
    /// at hig the stored line is returned unchanged; every shared field is restored afterwards.
    /// </summary>
    private LineSegment RelayoutLine(LineSegment line) {
        hin = true;

        SaveState(out LayoutCursor savedCursor, out LayoutCursor savedWordStart, out int savedSpaceCount, out int savedWordSpaceCount, out double savedWordWidth, out double savedPosition, out double savedWordIndent, out double savedIndent, out double savedWidth, out double savedSpaceWidth, out double savedLastSpaceWidth, out bool savedBreakPending);

        bool restLineHasRTL = hit;

        hij = line.iyb;
        hil = line.iyc;
        var useDefaultVisibleArea = ggz().knj();
        hif = useDefaultVisibleArea.fwq();
        hir = new List<RunSegment>();
        hib = 0;
        hhz = 0;

        var clip = GetLineBox(hie.krp());

        if (clip != null) {
            hih = clip.__nd28f4f8e71088feccad4fe54() + GetLeftIndent();
            var previousLayoutResult = true;
            if (hic) {
                previousLayoutResult = LayoutBullet();
            }
            if (previousLayoutResult) {
                while (previousLayoutResult && hij != null) {
                    if (ReferenceEquals(hij.fyp(), line.iyk)) {
                        hit = true;
                    }

                    LayoutItem(hij.fyp(), false);
                    // The loop ends on the line's end item without advancing past it, so nothing
                    // beyond the stored range is laid out.
                    previousLayoutResult = hij != null && !ReferenceEquals(hij.fyp(), hil.fyp());
                    if (previousLayoutResult) {
                        hij = hij.fyu();
                    }
                }

                line = new LineSegment(line.iyb, line.iyc, hhz, hib, hia, line.iyg, hir, false, line.iyk, hjc);
                hit = restLineHasRTL;
            }
        }

        RestoreState(savedCursor, savedWordStart, savedSpaceCount, savedWordSpaceCount, savedWordWidth, savedPosition, savedWordIndent, savedIndent, savedWidth, savedSpaceWidth, savedLastSpaceWidth, savedBreakPending);
        hin = false;

        return line;
    }

    /// <summary>
    /// Returns the natural width of the string IsSpace tests for, except on justified lines in the
    /// Editor phase past the last tab. There the free width is shared among the hia spaces, minus
    /// 0.001 so rounding cannot overflow the line. The free width is measured from hiu when a tab
    /// set it, otherwise from the left indent. Example: available 300, content 260, 4 spaces gives
    /// 9.999 per space, unless the natural width is larger.
    /// </summary>
    private double GetSpaceWidth() {
        if (hhs == LayoutPhase.Editor && ggx().haj().drw() == asf.Justify && hit && !hjb && hia >= 1 && ShouldJustifyLine()) {
            LineRect bounds = ggz().knj().fwq();
            bounds.__nd28f4f8e71088feccad4fe54(hig, hie.krp());
            var dim = GetAvailableRect(bounds, bounds.__n411fc7ed5c47cd271a7ad43b());
            double tt = dim.lxl();
            tt -= hiu > 0 ? hiu - bounds.__nd28f4f8e71088feccad4fe54() : GetLeftIndent();
            tt -= GetRightIndent();
            return Math.Max(this.MeasureText(ss.fbq(17320276)), (tt - hhz) / hia - 0.001);
        } else {
            return this.MeasureText(ss.fbq(17320276));
        }
    }

    /// <summary>
    /// A line ended by a line-break item is justified only when drx() allows it. Any other line is
    /// justified unless it is the last line of a layout that closes the paragraph, in which case
    /// dry() decides.
    /// </summary>
    private bool ShouldJustifyLine() {
        var restNotEmpty = this.hil != null && EndsWithBreak(this.hil.fyp() as BreakItem);
        return restNotEmpty ? ggx().haj().drx() : !(hid && ggz().lzl().__n55c961086a9f7d21cb8e4598()) || ggx().haj().dry();
    }

    private static bool EndsWithBreak(BreakItem tspan) {
        return tspan != null && tspan.jll() == kd.LineBreak;
    }

    /// <summary>
    /// Dispatches on item type in the same order as LayoutItem, so every kind that takes width in
    /// layout is drawn with the same width.
    /// </summary>
    private void DrawItem(a frag) {
        if (frag is TextNode) {
            if (IsSpace(frag)) {
                this.DrawSpace();
            } else if (IsSoftHyphen(frag)) {
                this.DrawSoftHyphen();
            } else {
                this.DrawText((TextNode) frag);
            }
        } else if (frag is BreakItem) {
            this.DrawBreak((BreakItem) frag);
        } else if (frag is TextRun) {
            this.DrawRun((TextRun) frag);
        } else if (frag is TabItem) {
            this.DrawTab((TabItem) frag);
        } else if (frag is FloatItem) {
            this.DrawFloat((FloatItem) frag);
        }
    }

    /// <summary>
    /// Draws an inline float at the pen; anchored floats are skipped because the wrap context
    /// positions them. SkipFloats may first move the pen past a wrapping obstacle, and in
    /// right-to-left groups the float is placed to the left of hih. The pen then moves by the
    /// float's width.
    /// </summary>
    private void DrawFloat(FloatItem image) {
        if (image.hct())
            return;

        FloatObject rendererImageData = GetFloatObject();

        double offset = rendererImageData.eea().lxl();

        this.SkipFloats(offset);

        rendererImageData.edk(new auq(!this.hje ? this.hih : this.hih - offset, this.GetBaseline()));

        rendererImageData.edj(this.eof(), this.eoh(), eoi());
        if (!this.hjb) {
            this.TrackUnderline(offset, true);
            this.TrackHyperlink(offset);
        }

        if (this.hje) {
            hih -= offset;
        } else {
            hih += offset;
        }
    }

    private void DrawRun(TextRun pageProperty) {
        this.DrawText(this.GetRunText(pageProperty));
    }

    /// <summary>
    /// A TabItem takes no width; it only closes spans and, when the renderer asks for it, forwards
    /// its kxh value.
    /// </summary>
    private void DrawTab(TabItem tabItem) {
        this.TrackUnderline(0.0, false);
        this.DrawHighlight(this.GetStyle().bws(), 0);

        if (eof().__n06bb512c5ef46c6953b79e79())
            eof().__nda29f1bb829d5dff079da842(1, tabItem.kxh());
    }

    /// <summary>
    /// Tab items that LayoutTab flagged (found no stop) are skipped via jlm() and do not take a tab
    /// segment; any kd value other than Tab or LineBreak throws.
    /// </summary>
    private void DrawBreak(BreakItem textMarker) {
        var typeMarker = textMarker.jll();

        switch (typeMarker) {
            case kd.Tab:
                if (!textMarker.jlm())
                    this.DrawTabStop();
                break;

            case kd.LineBreak:
                this.DrawLineBreak();
                break;

            default:
                throw new InvalidOperationException();
        }
    }

    private void DrawLineBreak() {
        this.TrackUnderline(0.0, false);
        this.TrackHyperlink(0.0);
        this.DrawHighlight(this.GetStyle().bws(), 0);
    }

    /// <summary>
    /// Moves the pen by the width LayoutTab stored for this tab. On the bullet's first tab, when
    /// the bullet's gyh flag is set, the underline, link and highlight spans are not extended
    /// across the gap. When this is the line's last tab, hiu records the position after it for
    /// GetSpaceWidth.
    /// </summary>
    private void DrawTabStop() {
        bool supressSeparation = this.hic && this.hjf == 0 && this.ggx().hal() != null && this.ggx().hal().gyh();

        var imageData = this.NextTabSegment();

        if (!supressSeparation) {
            this.TrackUnderline(imageData.gem, false);
        }

        this.DrawLeader(imageData);

        if (!supressSeparation) {
            this.TrackHyperlink(imageData.gem);
            this.DrawHighlight(this.GetStyle().bws(), imageData.gem);
        }

        if (this.hje) {
            hih -= imageData.gem;
        } else {
            hih += imageData.gem;
        }

        if (ReferenceEquals(hij.fyp(), his))
            hiu = this.hih;
    }

    /// <summary>
    /// Fills the tab gap with whole copies of the leader text, only as many as fit. Example: gap
    /// 50, leader width 6 gives 8 copies (48). In right-to-left groups the filled width is placed
    /// to the left of the pen.
    /// </summary>
    private void DrawLeader(RunSegment imageData) {
        string imageText = bbo.luc(imageData.gel);

        if (string.IsNullOrEmpty(imageText))
            return;

        double imageDash = this.MeasureText(imageText);
        double endPosition = this.hih;
        string imageTextMultiplicated = string.Empty;
        for (; endPosition + imageDash <= this.hih + imageData.gem; endPosition += imageDash) {
            imageTextMultiplicated += imageText;
        }

        var font = this.ScaleFont(this.GetStyle(), this.GetFont());
        double startPosition = !this.hje ? this.hih : this.hih - (endPosition - this.hih);
        eof().__nda29f1bb829d5dff079da842(imageTextMultiplicated, font, this.GetTextColor(), new Rect(startPosition, this.GetBaseline(), 0, 0), fh.cme);
    }

    /// <summary>
    /// Shrinks the font size by jtm() for superscript or subscript, then applies the line's scale
    /// factor hii. A new FontMetrics is built when the font's name differs from the style's.
    /// </summary>
    private FontMetrics ScaleFont(TextStyle aligment, FontMetrics charSize) {
        if (aligment.bwj() || aligment.bwi()) {
            charSize = charSize.jst(charSize.jsv() * charSize.jtm());
        }

        if (IsScaled() && hii != 1) {
            charSize = charSize.jst() == aligment.bwq() ? charSize.jst(charSize.jsv() * hii) : new FontMetrics(aligment.bwq(), charSize.jsu(), charSize.jsv() * hii, charSize.jsw(), this.eoh().fuf());
        }

        return charSize;
    }

    /// <summary>
    /// Hands out the tab segments in creation order; past the end it returns an empty zero-width
    /// segment. The index always advances, so each drawn tab consumes exactly one slot.
    /// </summary>
    private RunSegment NextTabSegment() {
        RunSegment imageData = hir.Count > hjf ? hir[hjf] : new RunSegment(aiw.None, 0);
        hjf++;
        return imageData;
    }

    /// <summary>
    /// Reports whether the space at the cursor sits at a line edge: the first or last item of the
    /// line, or a space followed only by spaces and TabItems up to the end or a tab. It also counts
    /// a space whose previous item, skipping TabItems, is missing, another space or a tab.
    /// </summary>
    private bool IsEdgeSpace() {
        if (this.hij == this.hik) {
            return true;
        }

        if (this.hil != null && ReferenceEquals(this.hij.fyp(), this.hil.fyp())) {
            return true;
        }

        // Search ahead.
        var line = this.hij.fyu();

        while (line != null && (this.IsSpace(line.fyp()) || line.fyp() is TabItem)) {
            line = line.fyu();
        }

        if (line == null) {
            return true;
        }

        if (this.IsTab(line.fyp())) {
            return true;
        }

        // Search back.
        var fragmentBack = this.hij.fyv();

        a frag = fragmentBack != null ? fragmentBack.fyp() : null;

        while (frag is TabItem) {
            fragmentBack = fragmentBack.fyv();
            frag = fragmentBack == null ? null : fragmentBack.fyp();
        }

        if (frag == null) {
            return true;
        }

        return this.IsSpace(frag) || this.IsTab(frag);
    }

    private void DrawSpace() {
        // A space at the line start after a break that dropped a space (hjc) is not drawn,
        // matching LayoutSpace. Fonts whose jtb() flag is set draw the space as text.
        if (hih == GetLineStart() && !hic && hjc) {
            return;
        } else if (GetFont().jtb()) {
            this.DrawText(ss.fbq(17320276));
            return;
        }

        double tabWidth = this.GetSpaceWidth();

        if (!this.hjb) {
            this.TrackUnderline(tabWidth, false);
            this.TrackHyperlink(tabWidth);

            var interlineMetrics = this.GetStyle().bws();
            // A space's highlight is drawn only when visible content follows, so trailing spaces
            // are not highlighted.
            if (!interlineMetrics.fhd() && this.HasVisibleContentAfter()) {
                this.DrawHighlight(interlineMetrics, tabWidth);
            }
        }

        if (this.hje) {
            hih -= tabWidth;
        } else {
            hih += tabWidth;
        }
    }

    /// <summary>
    /// A soft hyphen is printed only when it is the line's last item, that is, where the line
    /// broke; elsewhere it takes no width.
    /// </summary>
    private void DrawSoftHyphen() {
        if (ReferenceEquals(this.hij.fyp(), this.hil.fyp())) {
            this.DrawText(ss.fbq(17329568));
        }
    }

    private void DrawText(TextNode item) {
        this.DrawText(item.dno());
    }

    /// <summary>
    /// Draws text at the pen and advances it by the measured width, which already includes letter
    /// spacing and scaling. SkipFloats may jump the pen first. Text without letter spacing is drawn
    /// in one call; otherwise each character is placed separately.
    /// </summary>
    private void DrawText(string text) {
        var imageData = this.GetStyle();

        var fontDim = this.ScaleFont(imageData, this.GetFont());

        double fWidth = this.MeasureText(text);

        this.SkipFloats(fWidth);

        if (!hjb) {
            this.DrawHighlight(imageData.bws(), fWidth);
        }

        if (imageData.bww() == 0d) {
            double startPosition = !this.hje ? this.hih : this.hih - fWidth;
            eof().__nda29f1bb829d5dff079da842(text, fontDim, this.GetTextColor(), new Rect(startPosition, this.GetBaseline(), 0, 0), fh.cme);
        } else {
            this.DrawSpacedText(text, imageData, fontDim, fWidth);
        }

        if (!this.hjb) {
            this.TrackUnderline(fWidth, true);
            this.TrackHyperlink(fWidth);
        }

        if (this.hje) {
            this.hih -= fWidth;
        } else {
            this.hih += fWidth;
        }
    }

    /// <summary>
    /// Places each character at a running x that grows by MeasureText of that character, spacing
    /// included. Example: "ab" at widths 5 with spacing 2 measures 14; in left-to-right order,
    /// characters go at hih and hih + 7. Right-to-left text is reversed and starts at hih minus the
    /// total plus one spacing.
    /// </summary>
    private void DrawSpacedText(string text, TextStyle alignment, FontMetrics charSize, double text0) {
        double text1 = this.hje ? this.hih - text0 : this.hih;

        if (this.hje) {
            text1 += alignment.bww();
            text = new string(text.Reverse().ToArray());
        }

        string tt0 = text;

        for (int i = 0; i < tt0.Length; i++) {
            char letter = tt0[i];
            eof().__nda29f1bb829d5dff079da842(letter.ToString(), charSize, this.GetTextColor(), new Rect(text1, this.GetBaseline(), 0, 0), fh.cme);
            text1 += this.MeasureText(letter.ToString());
        }
    }

    /// <summary>
    /// Asks the wrap context whether a span of the given width at the pen clears the floats, using
    /// lrc in right-to-left paragraphs and lrb otherwise. Returns false when wrapping is off or the
    /// span fits. When no position exists, it returns true and leaves the pen where it was.
    /// Otherwise the pen moves to the returned x, shifted left by the width for left-to-right
    /// groups in right-to-left paragraphs.
    /// </summary>
    private bool SkipFloats(double writeWidthAttempt) {
        if (!hhx) {
            return false;
        }

        var nuovoDim = this.GetWrapContext();

        double proov = this.hje ? this.hih - writeWidthAttempt : this.hih;
        double? valStore;
        bool failure;
        Rect spacers = new Rect(proov, this.hig, writeWidthAttempt, this.hie.krp());

        bool defaultPosition = this.ggx().haj().dta();
        bool drop = defaultPosition ? nuovoDim.lrc(ref spacers, out valStore, out failure) : nuovoDim.lrb(ref spacers, out valStore, out failure);

        if (drop) {
            return false;
        }

        if (failure) {
            return true;
        }

        this.hih = valStore.Value;

        if (ggx().haj().dta() && !hje) {
            hih -= writeWidthAttempt;
        }

        return true;
    }

    private void DrawHighlight(ue interlMetric, double tabWidth) {
        if (!interlMetric.fhd()) {
            // The highlight rectangle spans the full line height from hig and ends at the pen in
            // right-to-left groups, starting there otherwise.
            this.eof().__nda29f1bb829d5dff079da842(interlMetric, BorderStyle.gbe, new Rect(!this.hje ? this.hih : this.hih - tabWidth, this.hig, tabWidth, this.hie.krp()));
        }
    }

    private void BeginHyperlink(double x, double y, cs shapeParent) {
        // Starts a zero-size link rectangle at the given corner and sends the target to the
        // renderer at once; EndHyperlink later gives it its size.
        hjh = new Rect(x, y, 0, 0);
        WriteHyperlinkTarget(shapeParent, eof(), eoi());
    }

    private void EndHyperlink(double x, double y) {
        // In right-to-left groups the pen has moved left, so x becomes the new left edge and the
        // width is the old left minus x.
        if (this.hje) {
            hjh.lxl(hjh.lxj() - x);
            hjh.lxj(x);
        } else {
            hjh.lxl(x - hjh.lxj());
        }

        hjh.lxm(y - hjh.lxk());

        eof().__nba103e44f505ddf0f9633193(hjh);

        hjh = default(Rect);
    }

    /// <summary>
    /// Sends the target by kind: for ImageUnknown the resource manager's id is used, and only when
    /// positive, as id - 1; ImageStream sends bzi with false, ImagePdf with true. Other kinds send
    /// nothing.
    /// </summary>
    internal static void WriteHyperlinkTarget(cs shape, ps renderer, aeb resourceManager) {
        switch (shape.bzj()) {
            case lf.ImageUnknown:
                int imageId = resourceManager.hda(shape.bzi());
                if (imageId > 0) {
                    renderer.__nda29f1bb829d5dff079da842((string)null, false, imageId - 1, shape.bzk());
                }
                break;

            case lf.ImageStream:
                renderer.__nda29f1bb829d5dff079da842(shape.bzi(), false, -1, shape.bzk());
                break;

            case lf.ImagePdf:
                renderer.__nda29f1bb829d5dff079da842(shape.bzi(), true, -1, shape.bzk());
                return;
        }
    }

    /// <summary>
    /// Keeps one link rectangle open while consecutive items share the same enclosing cs. On a
    /// change the previous rectangle is closed at the pen and the bottom of the line, and a new one
    /// opens at the pen and the line's top. On the line's last item the rectangle is closed after
    /// this item's width, so a link spanning two lines gives one rectangle per line.
    /// </summary>
    private void TrackHyperlink(double shapeOffset) {
        double currentLineStart = hig;
        double lineBarriers = hih;
        double lineEnd = currentLineStart + hie.krp();

        double currentLineShapeOffset = this.hje ? lineBarriers - shapeOffset : lineBarriers + shapeOffset;

        cs shapeParent = this.FindHyperlink();
        if (!ReferenceEquals(this.hjg, shapeParent)) {
            if (this.hjg != null) {
                EndHyperlink(lineBarriers, lineEnd);
            }

            if (shapeParent != null) {
                BeginHyperlink(lineBarriers, currentLineStart, shapeParent);
            }

            hjg = shapeParent;
        }

        if (ReferenceEquals(this.hij.fyp(), this.hil.fyp())) {
            if (hjg != null) {
                EndHyperlink(currentLineShapeOffset, lineEnd);
            }

            hjg = null;
        }
    }

    /// <summary>
    /// The baseline is the line's top plus krq of the line metrics; superscript and subscript move
    /// it by the font's jtm() times jtj() or jti().
    /// </summary>
    private double GetBaseline() {
        TextStyle imageData = GetStyle();

        double topPosition = hig;
        double fontBottomDelta = hie.krq();

        return topPosition + LineBreakStage.ShiftBaseline(fontBottomDelta, imageData.bwj() ? true : imageData.bwi() ? false : (bool?) null, GetFont());
    }

    private static double ShiftBaseline(double topPosition, bool? isSuperscript, FontMetrics imgData) {
        if (isSuperscript.HasValue) {
            return isSuperscript.Value ? topPosition + imgData.jtm() * imgData.jtj() : topPosition + imgData.jtm() * imgData.jti();
        }

        return topPosition;
    }

    private ue GetTextColor() {
        // With no cursor, such as after a line's items are used up, the default color ue.fgz is
        // used.
        if (hij != null) {
            return this.GetStyle().bwr();
        }

        return ue.fgz;
    }

    /// <summary>
    /// Prepares the drawing pass. An empty layout returns right after the phase switch. Otherwise
    /// the bullet flag comes from the layout's first-line flag, hig starts at the area top plus the
    /// top inset, and hih at the left of the band the first line occupies. hip takes over the float
    /// objects built during layout, so drawing reuses them. hiv, which forces the per-line renderer
    /// bracket, is set for Exactly spacing or Multiple below 1, except when the container's
    /// container is a c.
    /// </summary>
    private void PrepareRender() {
        hhs = LayoutPhase.Editor;

        var layout = ggz().lzl();
        if (layout.dxh() == 0)
            return;

        hic = layout.__n58330f8f98b83041050209be();

        LineSegment firstLine = layout.dxi();
        LineRect shape = ggz().knj().fwq();

        hig = shape.__nf77d4a49cf85d4e4c9f49dba() + GetTopInset();

        var scaleHeightRatio = shape.__nd28f4f8e71088feccad4fe54(this.hig, firstLine.iyg.krp());

        if (scaleHeightRatio != null) {
            hih = scaleHeightRatio.__nd28f4f8e71088feccad4fe54();
        }

        hib = 0;

        this.InitWrapContext(shape);

        hip = layout.dxg();

        var lineLayoutInfo = this.ggx().haj();
        this.hiv = !(this.ggx()?.oij()?.oij() is c) && (lineLayoutInfo.dsk() == akd.Exactly || (lineLayoutInfo.dsk() == akd.Multiple && lineLayoutInfo.dsb() < 1));
    }

    private void InitWrapContext(LineRect bounds) {
        if (hhx) {
            var val = GetWrapContext();
            val.lrb(bounds.__nd28f4f8e71088feccad4fe54());
            val.lrc(bounds.__n411fc7ed5c47cd271a7ad43b());
        }
    }

    /// <summary>
    /// Starts a layout attempt in the PlainText phase. A width of double.MaxValue sets hiw, which
    /// makes layout only collect natural widths into hiy and hiz. With no previous lines, or a
    /// previous last line without an end, layout restarts at the first item as a first line;
    /// otherwise it continues after the previous end. Returns false when the area has no height
    /// (unless eob allows overflow) or the bullet cannot be laid out.
    /// </summary>
    private bool PrepareLayout(LineRect bounds, LayoutState dlk) {
        hhs = LayoutPhase.PlainText;
        hiw = bounds.__n411fc7ed5c47cd271a7ad43b() == double.MaxValue;

        hir = new List<RunSegment>();

        if (dlk == null || dlk.dxh() == 0) {
            ggz().lzl().dwz = true;
            LayoutCursor baseLine = new LayoutCursor(ggx().hak());
            hij = baseLine.fyt();
            hic = true;
        } else if (dlk.dxf(true).iyc != null) {
            hij = dlk.dxf(true).iyc.fyu();
            hic = false;
            ggz().lzl().dwz = false;
        } else {
            ggz().lzl().dwz = true;
            LayoutCursor baseLine = new LayoutCursor(ggx().hak());
            hij = baseLine.fyt();
            hic = true;
        }

        hik = hij;

        hig = bounds.__nf77d4a49cf85d4e4c9f49dba() + GetTopInset();

        hif = bounds;

        if (hif.__n18a3d1c8163197ad9aa59d1c() <= 0 && !eob) {
            return false;
        }

        hie = default(LineMetrics);

        this.hih = hif.__nd28f4f8e71088feccad4fe54() + GetLeftIndent();

        return hic && !LayoutBullet() ? false : true;
    }

    /// <summary>
    /// Adds the first-line indent drt to the base indent drv. A positive drt applies only to the
    /// first line, a negative one (hanging) to every later line. Example: drv 20 with drt -10 gives
    /// 20 on the first line and 30 on the others.
    /// </summary>
    private double GetLeftIndent() {
        var rowSpacing = ggx().haj();
        double space = rowSpacing.drv(eoi().hcv);

        if (hic) {
            if (ggx().haj().drt() > 0)
                space += rowSpacing.drt();
        } else {
            if (ggx().haj().drt() < 0)
                space += -rowSpacing.drt();
        }
        return space;
    }

    private double GetRightIndent() {
        return ggx().haj().dru(eoi().hcv);
    }

    /// <summary>
    /// Lays out as many lines as fit into the bounds and stores them in the layout. When
    /// PrepareLayout fails the layout is marked as not continuing and only the float cache is
    /// stored.
    /// </summary>
    public override void LayoutPage(LineRect bounds, LayoutState content) {
        PrepareColumnBreak(content == null, bounds);
        var layout = ggz().lzl();
        if (!PrepareLayout(bounds, content)) {
            layout.dwz = false;
            layout.dxf(hip);
            return;
        }

        layout.dxa = true;

        hja = true;
        LayoutStatus layoutResult;

        LayoutStatus firstLayoutResult;
        bool isEmpty;
        bool canFinishLine;
        a shapeBreakHintStack;
        // shapeBreakHintStack receives the last item LayoutItems handled; it is checked below to
        // tell whether the final status came from a line-break item.
        firstLayoutResult = LayoutItems(layout, out shapeBreakHintStack, out isEmpty, out canFinishLine);

        bool shouldAutofit = this.ggx().haj().dsq();
        // An empty paragraph next to floats lays out an empty string repeatedly. hhy disables the
        // start-of-line leeway in LayoutWidth, so each try obeys the floats and the empty line
        // moves down until it is clear.
        if (!shouldAutofit && this.hhx && isEmpty) {
            if (this.GetWrapContext().lre().Count > 0) {
                do {
                    this.hhy = true;
                    layoutResult = LayoutText(string.Empty);
                    this.hhy = false;

                    if (layoutResult == LayoutStatus.StopForCurrentLayout) {
                        if (hie.kro() && ggx().haj().dse() != null) {
                            hie = ComputeLineMetrics(CreateFont(ggx().haj().dse()), false);

                            var clip = GetLineBox(hie.krp() + GetBottomInset());

                            if (clip == null) {
                                layoutResult = LayoutStatus.StopLayout;
                            }
                        } else if (ggx().hak().oja() == 0) {
                            layoutResult = LayoutStatus.StopLayout;
                        }

                        firstLayoutResult = layoutResult;

                        if (canFinishLine)
                            FinishLine(true);

                        if (!StartNewLine()) {
                            layoutResult = LayoutStatus.StopLayout;
                            layout.dxa = false;
                        }
                    }
                } while (layoutResult == LayoutStatus.StopForCurrentLayout);
            }
        }

        // When the last line still has empty metrics, its height comes from the dsf style and the
        // layout is marked unfinished if that height no longer fits.
        if (hie.kro() && ggx().haj().dsf() != null) {
            hie = ComputeLineMetrics(CreateFont(ggx().haj().dsf()), false);

            var clip = GetLineBox(hie.krp() + GetBottomInset());

            if (clip == null) {
                layout.dxa = false;
            }
        }

        // The open last line is stored here only when the paragraph ends in this layout and the
        // last status was not a NewLine that had already finished the line, unless that NewLine
        // came from a line-break item. Autofit layouts store nothing.
        if (canFinishLine && layout.__n55c961086a9f7d21cb8e4598() && (firstLayoutResult != LayoutStatus.NewLine || IsBreakItem(shapeBreakHintStack))) {
            if (!shouldAutofit) {
                FinishLine(false);
            }
        }

        StoreResults(shouldAutofit);
    }

    private void PrepareColumnBreak(bool isNewContent, LineRect bounds) {
        var body = this.ggx().oij().oij() as wp;
        // Applies only to first content in a wp container while eob is set, when the container's
        // item count minus this paragraph's index is at most ftv().
        if (isNewContent && body != null && this.eob && body.ftv() > 0 && body.__n6dfab0624f5629964051ef11().oja() - body.__n6dfab0624f5629964051ef11().oje(this.ggx()) <= body.ftv()) {
            bbo.luc(this.ggx().hak(), 0, bounds.__n411fc7ed5c47cd271a7ad43b());
        }
    }

    /// <summary>
    /// Drives the item loop. NewWord advances without clearing hja, and Layouted advances and
    /// clears it. NewLine and StopForCurrentLayout size the line (using the dse style when it is
    /// still empty), store it and start another line, leaving the cursor on the item that did not
    /// fit so it is retried. NotLayouted returns at once with dxc set. StopLayout ends the attempt.
    /// </summary>
    private LayoutStatus LayoutItems(LayoutState layout, out a restFragmentClone, out bool isEmpty, out bool canFinishLine) {
        LayoutStatus firstLayoutResult = LayoutStatus.Layouted;
        restFragmentClone = null;
        isEmpty = true;
        canFinishLine = true;
        while (hij != null) {
            restFragmentClone = hij.fyp();
            ur owner = hij.fyr();

            LayoutStatus layoutResult = LayoutItem(restFragmentClone, false);

            switch (layoutResult) {
                case LayoutStatus.NewWord:
                    hij = hij.fyu();
                    break;
                case LayoutStatus.Layouted:
                    hja = false;
                    isEmpty = false;
                    firstLayoutResult = layoutResult;
                    hij = hij.fyu();
                    break;
                case LayoutStatus.NewLine:
                case LayoutStatus.StopForCurrentLayout:
                    if (hie.kro() && ggx().haj().dse() != null) {
                        hie = ComputeLineMetrics(CreateFont(ggx().haj().dse()), false);

                        var clip = GetLineBox(hie.krp() + GetBottomInset());

                        if (clip == null) {
                            goto case LayoutStatus.StopLayout;
                        }
                    }
                    if (hie.kro() && hij != null) {
                        // Otherwise the line takes the current item's metrics. The flag asks
                        // GetLineMetrics to include float height only when the stop came from a jd
                        // whose hcp() is null.
                        hie = GetLineMetrics(layoutResult == LayoutStatus.StopForCurrentLayout && hij.fyp() is jd anchor && anchor.hcp() == null);

                        var clip = GetLineBox(hie.krp() + GetBottomInset());

                        if (clip == null) {
                            goto case LayoutStatus.StopLayout;
                        }
                    }
                    hja = true;
                    isEmpty = false;
                    firstLayoutResult = layoutResult;
                    if (canFinishLine) {
                        FinishLine(layoutResult == LayoutStatus.StopForCurrentLayout);
                    }
                    if (!StartNewLine()) {
                        layoutResult = LayoutStatus.StopLayout;
                        goto case LayoutStatus.StopLayout;
                    }
                    break;
                case LayoutStatus.NotLayouted:
                    isEmpty = false;
                    layout.dxc = true;
                    return layoutResult;
                case LayoutStatus.StopLayout:
                    firstLayoutResult = layoutResult;
                    layout.dxa = false;
                    if (hhx) {
                        // Floats placed during this line (hiq) are removed from the wrap context
                        // so a later attempt can place them again.
                        GetWrapContext()
                        .lre()
                        .RemoveAll(this.IsPlacedFloat);
                    }

                    var body = this.ggx().oij().oij() as wp;
                    // In a wp container near its last ftv() items, the item before the cursor is
                    // passed to bbo.luc with its index and the area width, and the cursor is reset
                    // to the item that follows it.
                    if (body != null && body.ftv() > 0 && body.__n6dfab0624f5629964051ef11().oja() - body.__n6dfab0624f5629964051ef11().oje(this.ggx()) <= body.ftv()) {
                        var st = this.hij.fyv();
                        if (st != null) {
                            var oneMore = this.hij.fyp();
                            var sec = (dy) oneMore.oij();
                            bbo.luc(sec, sec.oje(oneMore), this.hif.__n411fc7ed5c47cd271a7ad43b());
                            this.hij = st.fyu();
                        }
                    }

                    return layoutResult;
            }

            // When the cursor leaves the items owned by an ur, the owner's space is computed. It
            // is taken off the remaining height of hif, and its previous contribution to the wrap
            // context total is replaced with the new one. If the space exceeds what is left below
            // the line, the loop breaks with StopLayout, unless this is the first line of an
            // overflow-allowed (eob) attempt.
            if (owner != null &&
                    (hij == null || !ReferenceEquals(owner, hij.fyr()))) {
                if (!this.hiw) {
                    if (this.GetWrapContext().lrf().Count == 0) {
                        bbo.luc(owner.__n6dfab0624f5629964051ef11(), 0);
                        this.GetWrapContext().lrb(owner.fiy());
                    }

                    akr imgTargetDim = this.ggx().oil().ftw();
                    double totalW = imgTargetDim.isc() - imgTargetDim.isj() - imgTargetDim.isk();

                    auz[] spaces = new agx(eoi(), this.eoh(), this.eof()).hsi(owner.__n6dfab0624f5629964051ef11(), totalW);
                    double newXCoord = auz.knm(spaces);
                    double availW = this.hif.__n18a3d1c8163197ad9aa59d1c() - (this.hig + this.hie.krp() - this.hif.__nf77d4a49cf85d4e4c9f49dba());

                    if (newXCoord > availW) {
                        if (!this.eob || !this.hic) {
                            canFinishLine = false;
                            layoutResult = LayoutStatus.StopLayout;
                            firstLayoutResult = layoutResult;
                            layout.dxa = false;
                            break;
                        }
                    }

                    newXCoord = Math.Min(newXCoord, availW);
                    this.hif.__n18a3d1c8163197ad9aa59d1c(this.hif.__n18a3d1c8163197ad9aa59d1c() - newXCoord);

                    auz[] previousSpaces;

                    if (this.GetWrapContext().lrf().TryGetValue(owner, out previousSpaces)) {
                        var grImp = this.GetWrapContext();
                        grImp.lre(grImp.lrc() - auz.knm(previousSpaces));
                    }

                    this.GetWrapContext().lrf()[owner] = spaces;
                    var wsThisSoc = this.GetWrapContext();
                    wsThisSoc.lre(wsThisSoc.lrc() + newXCoord);
                }
            }
        }

        return firstLayoutResult;
    }

    private static bool IsBreakItem(a item) {
        return item is BreakItem ti && ti.jll() == kd.LineBreak;
    }

    /// <summary>
    /// Publishes the results of the attempt: the widest item (hio), first and last flags, the
    /// heights of the first and last lines (adding the neighbouring line when dsz() is set),
    /// natural widths when hiw is set, a zero-size box at the area origin for autofit, and the
    /// float cache.
    /// </summary>
    private void StoreResults(bool shouldAutofit) {
        LayoutState dlk;
        StageSnapshot renderStateInfo = ggz().knj();
        double lSize;
        LineMetrics dimFont;
        double lSizeB;
        mm bulletMargin = ggx().haj();

        dlk = ggz().lzl();
        renderStateInfo.fws(hio);
        renderStateInfo.fwj(bulletMargin.dsg());

        if (dlk.__n95adc32f790ee1ce47f45c83()) {
            // When this layout flag is set, one line, or three when dxb is set, is the most a
            // layout can hold and still have fwj(true) stored.
            var numb = 1;
            if (dlk.dxb) {
                numb = 3;
            }

            if (dlk.dxh() <= numb) {
                renderStateInfo.fwj(true);
            }
        }

        if (dlk.__n58330f8f98b83041050209be()) {
            renderStateInfo.fwm(ggx().han());
            renderStateInfo.fwo(ggx().haq());
            renderStateInfo.fwi(bulletMargin.dsm() ? gy.Enabled : gy.None);
        } else {
            renderStateInfo.fwm(0.0);
            renderStateInfo.fwi(gy.None);
        }

        if (dlk.__n55c961086a9f7d21cb8e4598()) {
            renderStateInfo.fwn(ggx().hap());
            renderStateInfo.fwp(ggx().hao());
            renderStateInfo.fwi(ggx().haj().dsi());
        } else {
            renderStateInfo.fwn(0.0);
            renderStateInfo.fwi(false);
        }

        if (dlk.dxh() > 0) {
            dimFont = dlk.dxi().iyg;
            lSize = dimFont.krp();
            if (dlk.__n58330f8f98b83041050209be() && bulletMargin.dsz() && dlk.dxh() >= 2) {
                lSize += dlk.dxf(1).iyg.krp();
            }

            renderStateInfo.fwi(lSize);
            dimFont = dlk.dxf(false).iyg;
            lSizeB = dimFont.krp();
            if (dlk.__n55c961086a9f7d21cb8e4598() && bulletMargin.dsz() && dlk.dxh() >= 2) {
                lSizeB += dlk.dxf(dlk.dxh() - 2).iyg.krp();
            }

            renderStateInfo.fwj(lSizeB);
        }

        if (hiw) {
            dlk.dxf(hiy, hiz);
        }

        if (shouldAutofit) {
            renderStateInfo.fwi((LineRect) new Box(hif.__nd28f4f8e71088feccad4fe54(), hif.__nf77d4a49cf85d4e4c9f49dba(), 0, 0));
        }

        dlk.dxf(hip);
    }

    /// <summary>
    /// Returns and clears the width of spaces waiting since the last word. These spaces count
    /// toward hib only when a following item is placed, so spaces at the end of a line add no
    /// width.
    /// </summary>
    private double TakeSpaceWidth() {
        double textHeight = hji;

        hji = 0;
        hjj = 0;

        return textHeight;
    }

    /// <summary>
    /// hjj keeps the width of one space so LayoutWidth can count waiting spaces as hji / hjj;
    /// bullet layout adds nothing.
    /// </summary>
    private void AddSpaceWidth(double width) {
        if (!hjb) {
            hji += width;
            hjj = width;
        }
    }

    /// <summary>
    /// Dispatches by item type. measureOnly reaches only anchored floats, which then skip
    /// placement.
    /// </summary>
    private LayoutStatus LayoutItem(a item, bool measureOnly) {
        if (item is TextNode) {
            if (IsSpace(item)) {
                return this.LayoutSpace();
            } else if (IsSoftHyphen(item)) {
                return this.LayoutSoftHyphen();
            } else {
                return this.LayoutWord((TextNode) item);
            }
        } else if (item is BreakItem) {
            return this.LayoutBreak((BreakItem) item);
        } else if (item is TextRun) {
            return this.LayoutRun((TextRun) item);
        } else if (item is TabItem) {
            return this.LayoutTabItem((TabItem) item);
        } else if (item is FloatItem) {
            return this.LayoutFloat((FloatItem) item, measureOnly);
        } else {
            return LayoutStatus.Layouted;
        }
    }

    private LayoutStatus LayoutFloat(FloatItem image, bool measureOnly) {
        if (!image.hct()) {
            return this.LayoutInlineFloat();
        } else {
            return this.LayoutAnchoredFloat(image, measureOnly);
        }
    }

    /// <summary>
    /// Places an anchored float in the wrap context once per layout. During relayout, or when
    /// already placed, it returns NewWord; measure-only or non-wrapping passes return Layouted. A
    /// new float is measured without bounds (a NaN width becomes the area width), positioned by afw
    /// and recorded in the wrap context and hiq.
    /// </summary>
    private LayoutStatus LayoutAnchoredFloat(FloatItem image, bool measureOnly) {
        if (this.hin) {
            return LayoutStatus.NewWord;
        }

        if (measureOnly || !hhx) {
            return LayoutStatus.Layouted;
        }

        FloatObject memord;

        var cacheFD = GetWrapContext();
        foreach (FloatObject abs in cacheFD.lre()) {
            if (ReferenceEquals(abs.edn(), image)) {
                abs.edk(true);
                return LayoutStatus.NewWord;
            }
        }

        hd imageSize;
        Rect floatBounds;
        afw izosprasi;
        imageSize = image.hcq();
        if (double.IsNaN(imageSize.ctq())) {
            image.hco(new hd(hif.__n411fc7ed5c47cd271a7ad43b(), imageSize.ctr()));
        }
        memord = FloatObject.edj(image, this.eof(), this.eoh(), this.eoi(), new Rect(0, 0, double.MaxValue, double.MaxValue), false);
        floatBounds = memord.edu();
        izosprasi = new afw(image, floatBounds.lxp(), cacheFD, this.GetSlotIndex(), new auq(this.hih, this.hig), new auq(this.hif.__nd28f4f8e71088feccad4fe54(), this.hif.__nf77d4a49cf85d4e4c9f49dba() - this.ggx().ham()));
        memord.edj(new auq(izosprasi.hpa(), izosprasi.hpb()));
        cacheFD.lre().Add(memord);
        hiq.Add(memord);

        // When a float that wraps text (edt) would land above the current line, or beside text
        // already on this line, the line must be redone. The exception is an eob attempt whose
        // float fits the area, which returns NewWord. Otherwise the float is marked and
        // NotLayouted stops the attempt.
        if (memord.edt() && (this.hig > izosprasi.hpb() || this.hig + this.hie.krp() > izosprasi.hpb() && this.hih < izosprasi.hpa() && !this.IsLastItem())) {
            if (eob) {
                floatBounds = memord.edu();

                if (floatBounds.lxj(new Rect(hif.__nd28f4f8e71088feccad4fe54(), hif.__nf77d4a49cf85d4e4c9f49dba(), hif.__n411fc7ed5c47cd271a7ad43b(), hif.__n18a3d1c8163197ad9aa59d1c()))) {
                    return LayoutStatus.NewWord;
                }
            }

            memord.edj(true);

            return LayoutStatus.NotLayouted;
        }

        // A wrapping float must also fit vertically from the current line; otherwise layout stops
        // here.
        if (memord.edt()) {
            floatBounds = memord.eea();

            var sizeChange = this.GetLineBox(floatBounds.lxm() + this.GetBottomInset());

            if (sizeChange == null) {
                return LayoutStatus.StopLayout;
            }
        }

        return LayoutStatus.NewWord;
    }

    private LayoutStatus LayoutInlineFloat() {
        return this.LayoutWidth(GetFloatObject().eea().lxl(), true);
    }

    private bool IsWord(a item) {
        return item is TextNode && !this.IsSoftHyphen(item) && !this.IsSpace(item);
    }

    private bool IsWordOrRun(a p0) {
        return this.IsWord(p0) || p0 is TextRun;
    }

    private LayoutStatus LayoutTabItem(TabItem tabItem) {
        eoi().hda(tabItem);
        return LayoutStatus.NewWord;
    }

    private LayoutStatus LayoutRun(TextRun pageProperty) {
        if (eoh().fui() != null) {
            eoh().fui()[pageProperty] = eoi();
        }

        him = true;

        return this.LayoutText(GetRunText(pageProperty));
    }

    private LayoutStatus LayoutText(string str) {
        return this.LayoutWidth(this.MeasureText(str), false);
    }

    private bool IsJustifiedLine() {
        return hhs == LayoutPhase.Editor && ggx().haj().drw() == asf.Justify && hit == false;
    }

    public bool IsRightAligned() {
        return ggx().haj().drz();
    }

    public bool IsScaled() {
        return ggx().haj().dsa();
    }

    /// <summary>
    /// Places a span of the given width at the pen. When wrapping is on, the wrap context may move
    /// the pen past floats (the loop retries with the new x) or block the line, which returns
    /// StopForCurrentLayout after adding the skipped gap to hhz. If the span fits, it updates the
    /// pen, the content widths, the space count and the line metrics and returns Layouted.
    /// Otherwise it returns NewLine, or splits a word that began the line and lays out its first
    /// part.
    /// </summary>
    private LayoutStatus LayoutWidth(double width, bool wordBreak) {
        if (wordBreak) {
            // Inline floats (wordBreak) never join a word, so the word start is cleared; text
            // records the cursor only for the first piece of a word.
            SetWordStart((LayoutCursor) null);
        } else if (GetWordStart() == null) {
            SetWordStart(hij);
        }

        Box clip;
        LineMetrics newFont = GetLineMetrics(wordBreak);
        while (true) {
            clip = GetLineBox(newFont.krp() + GetBottomInset());

            if (clip == null) {
                return LayoutStatus.StopLayout;
            }

            if (!hhx) {
                break;
            }

            var nextLine = GetWrapContext();
            Rect newBounds = new Rect(hih, hig, width, newFont.krp());
            bool isBlocked;
            double? nextPosition;

            if (nextLine.lrb(ref newBounds, out nextPosition, out isBlocked)) {
                break;
            }

            if (isBlocked) {
                if (!hjb) {
                    hhz += nextLine.__n99719cc8d39d837ba2ca14bb() + nextLine.__n857816702ca001d82a4d3e8a() - hih;

                    hjk = width;
                }

                return LayoutStatus.StopForCurrentLayout;
            }

            hih = nextPosition.Value;

            // After a move, a span that now overflows ends the line, unless nothing is on the line
            // yet and hhy is not set.
            if (IsRightAligned() && !(hih + width <= clip.__nd28f4f8e71088feccad4fe54() + clip.__n411fc7ed5c47cd271a7ad43b() - GetRightIndent() + 0.001) && !(hja && !hhy)) {
                return LayoutStatus.StopForCurrentLayout;
            }
        }

        // The span is accepted when it is a non-text first item on the line, when IsRightAligned()
        // is false, or when its end stays within the right limit plus 0.001.
        if ((hja && (hij == null || !(hij.fyp() is TextNode))) || !this.IsRightAligned() || this.hih + width <= clip.__nd28f4f8e71088feccad4fe54() + clip.__n411fc7ed5c47cd271a7ad43b() - this.GetRightIndent() + 0.001)
        {
            if (!hjb) {
                hjk = width;
            }

            this.hih += width;

            if (!IsJustifiedLine() && !hjb) {
                hhz += width;
                hho += width;
            }

            if (hji > 0 && !IsJustifiedLine() && !hjb) {
                // Waiting spaces are turned into a count: three spaces of width 4 give round(12 /
                // 4) = 3, added to both the line and the word counts.
                int ii = (int) Math.Round(hji / hjj);

                hia += ii;
                hhq += ii;
            }

            if (!IsJustifiedLine() && !hjb) {
                double wDown = width + this.TakeSpaceWidth();

                hib += wDown;
                hhp += wDown;
            }

            hie = newFont;

            if (!hjb) {
                hio = Math.Max(hio, width);
            }

            // Find possible body line width.
            if (hiw && !hjb) {
                // The natural-width pass keeps the widest item plus indents in hiy.
                double wwWords = width + GetIndentWidth();

                if (wwWords > hiy) {
                    hiy = wwWords;
                }
            }

            return LayoutStatus.Layouted;
        }

        TextNode word = hij.fyp() as TextNode;

        // Words that did not begin the line (hhr false), non-text items, and text right after the
        // node FollowsHyphen tests for are moved to the next line whole instead of split.
        if (word == null || !hhr || FollowsHyphen(hij)) {
            if (!hjb) {
                hjk = width;
            }

            return LayoutStatus.NewLine;
        }

        if (this.SplitWord(word, clip)) {
            return this.LayoutText(word.dno());
        }

        return LayoutStatus.NewLine;
    }

    /// <summary>
    /// Reports whether the previous item is a text node equal to the string compared here and
    /// without its dnn() flag; LayoutWidth never splits a word after such a node.
    /// </summary>
    private static bool FollowsHyphen(LayoutCursor lineStart) {
        LayoutCursor prev = lineStart.fyv();

        if (prev != null) {
            TextNode checkWordBreak = prev.fyp() as TextNode;
            if (checkWordBreak != null && checkWordBreak.dno().Equals(ss.fbq(17425792)) && !checkWordBreak.dnn()) {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Builds the rectangle for background and borders: the text area narrowed by the indents, with
    /// the indents swapped in right-to-left paragraphs. With borders, the top inset is added on the
    /// first layout and the bottom inset removed on the last. For ard or wp containers the
    /// rectangle then widens by the left and right border widths.
    /// </summary>
    private LineRect GetTextArea() {
        var documentTextArea = this.ggz().knj().fwq();

        var mb = this.ggx().haj();
        double left = documentTextArea.__nd28f4f8e71088feccad4fe54() + (ggx().haj().dta() ? mb.dru(eoi().hcv) : mb.drv(eoi().hcv));
        double top = documentTextArea.__nf77d4a49cf85d4e4c9f49dba();
        double bottom = documentTextArea.__nf77d4a49cf85d4e4c9f49dba() + documentTextArea.__n18a3d1c8163197ad9aa59d1c();
        double right = documentTextArea.__nd28f4f8e71088feccad4fe54() + documentTextArea.__n411fc7ed5c47cd271a7ad43b() - (ggx().haj().dta() ? mb.drv(eoi().hcv) : mb.dru(eoi().hcv));

        if (ggx().haj().dsd()) {
            pu helperTextInset = new pu(mb.dsc(), eof());

            if (this.ggz().lzl().__n58330f8f98b83041050209be()) {
                top += helperTextInset.elr(jc.Top);
            }

            if (this.ggz().lzl().__n55c961086a9f7d21cb8e4598()) {
                bottom -= helperTextInset.elr(jc.Bottom);
            }

            if (this.ggx().oij().oij() is ard || this.ggx().oij().oij() is wp) {
                left -= this.ggx().haj().dsc().fcd().mck();
                right += this.ggx().haj().dsc().fce().mck();
            }
        }

        return new Box(left, top, right - left, bottom - top);
    }

    private void DrawBackground() {
        if (!this.ggx().haj().dst()) {
            return;
        }

        var bounds = this.GetTextArea();
        double x = bounds.__nd28f4f8e71088feccad4fe54();
        double y = bounds.__nf77d4a49cf85d4e4c9f49dba();
        double width = bounds.__n411fc7ed5c47cd271a7ad43b();
        double height = bounds.__n18a3d1c8163197ad9aa59d1c();

        // The background reaches dsj() above the area and dsn() below it.
        y -= this.ggx().haj().dsj();
        height += this.ggx().haj().dsj() + this.ggx().haj().dsn();

        ue underlay = this.ggx().haj().dss();

        if (!underlay.fhd()) {
            this.eof().__nda29f1bb829d5dff079da842(underlay, BorderStyle.gbe, new Rect(x, y, width, height));
        }
    }

    private void DrawBorders() {
        if (!this.ggx().haj().dsd()) {
            return;
        }

        // Border sides with a zero inset extend the rectangle by llc or lld instead of drawing.
        // Left and right sides are drawn over the full height including top and bottom insets, the
        // top side only on a first layout and the bottom side only on a last.
        var bounds = this.GetTextArea();

        double x = bounds.__nd28f4f8e71088feccad4fe54();
        double y = bounds.__nf77d4a49cf85d4e4c9f49dba();
        double yy = bounds.__nf77d4a49cf85d4e4c9f49dba() + bounds.__n18a3d1c8163197ad9aa59d1c();
        double xxx = bounds.__nd28f4f8e71088feccad4fe54() + bounds.__n411fc7ed5c47cd271a7ad43b();

        azd borderSettings = this.ggx().haj().dsc();
        pu textInset = new pu(borderSettings, eof());
        double leftInset = textInset.elr(jc.Left);
        double rightInset = textInset.elr(jc.Right);
        double topInset = textInset.elr(jc.Top);
        double bottomInset = textInset.elr(jc.Bottom);

        if (bottomInset == 0) {
            yy += borderSettings.lld();
        }

        if (topInset == 0) {
            y -= borderSettings.llc();
        }

        if (leftInset > 0) {
            x -= leftInset;
            textInset.elr(jc.Left, x, y - topInset, yy - y + topInset + bottomInset);
        }

        if (rightInset > 0) {
            textInset.elr(jc.Right, xxx, y - topInset, yy - y + topInset + bottomInset);
            xxx += rightInset;
        }

        if (this.ggz().lzl().__n58330f8f98b83041050209be() && topInset > 0) {
            y -= topInset;
            textInset.els(jc.Top, x, y, xxx - x);
        }

        if (this.ggz().lzl().__n55c961086a9f7d21cb8e4598() && bottomInset > 0) {
            textInset.els(jc.Bottom, x, yy, xxx - x);
        }
    }

    // Finds width of the item without it being added to the left/right position.
    private double MeasureText(string str) {
        // Letter spacing is added once per character before scaling. Example: renderer width 30
        // for 5 characters with spacing 1 gives 35, then it is multiplied by jtm() for superscript
        // or subscript and by hii on scaled lines.
        FontMetrics charDim = GetFont();

        double dashOne = eof().eln(str, charDim).ctq();
        TextStyle imageData = GetStyle();

        dashOne += imageData.bww() * str.Length;

        dashOne = this.ScaleWidth(charDim, dashOne, imageData);

        return dashOne;
    }

    private double ScaleWidth(FontMetrics charSize, double charSizeCalc, TextStyle aligment) {
        if (aligment.bwj() || aligment.bwi()) {
            charSizeCalc *= charSize.jtm();
        }

        if (IsScaled() && hii != 1) {
            charSizeCalc *= hii;
        }

        return charSizeCalc;
    }

    /// <summary>
    /// Lays out the bullet's items from its own start, with hjb set so none of their widths count
    /// toward the line's content, space or natural widths. A StopForCurrentLayout moves down one
    /// line and retries the same item. Afterwards the bullet width is stored through dxf and hix is
    /// set by alignment: the full width for left-aligned bullets, half (and the pen pulled back)
    /// for centred ones, and zero with the pen reset for right-aligned ones. The cursor and hjb are
    /// restored.
    /// </summary>
    private bool LayoutBullet() {
        var shapeBounds = ggx().hal();

        if (shapeBounds != null) {
            hjb = true;

            LayoutCursor originalPos = this.hij;

            this.hij = new LayoutCursor(shapeBounds.gyf()).fyt();

            LayoutStatus layoutResult;

            double startX = this.hih;

            while (hij != null) {
                layoutResult = LayoutItem(hij.fyp(), false);

                if (layoutResult != LayoutStatus.StopForCurrentLayout) {
                    // A bullet that cannot be placed fails the whole PrepareLayout call.
                    if (layoutResult == LayoutStatus.StopLayout || layoutResult == LayoutStatus.NotLayouted) {
                        return false;
                    }

                    hij = hij.fyu();
                    continue;
                }

                if (this.hie.kro() && this.ggx().haj().dse() != null) {
                    this.hie = this.ComputeLineMetrics(this.CreateFont(this.ggx().haj().dse()), false);

                    Box clip = this.GetLineBox(this.hie.krp() + this.GetBottomInset());

                    if (clip == null) {
                        return false;
                    }
                }

                hig += hie.krp();
            }

            double listWidth = this.hih - startX;

            var shapeWidth = shapeBounds.gyg();

            switch (shapeWidth) {
                case asf.Center:
                    hix = listWidth / 2.0;
                    hih -= hix;
                    break;

                case asf.Right:
                    hix = 0;
                    hih = startX;
                    break;

                default:
                    hix = listWidth;
                    break;
            }

            ggz().lzl().dxf(listWidth);

            hij = originalPos;
            hjb = false;
        }

        return true;
    }

    /// <summary>
    /// Draws the bullet before the line text, shifting the pen back by the stored bullet width (or
    /// half of it for centred bullets), or forward in right-to-left paragraphs. Right-to-left
    /// paragraphs draw it leftwards; the cursor, direction and hjb are restored afterwards.
    /// </summary>
    private void DrawBullet() {
        var shapeBounds = ggx().hal();

        if (shapeBounds != null) {
            hjb = true;

            LayoutCursor originalPos = this.hij;
            this.hij = new LayoutCursor(shapeBounds.gyf()).fyt();
            var shapeWidth = ggz().lzl().dxf();

            switch (shapeBounds.gyg()) {
                case asf.Center:
                    if (ggx().haj().dta())
                    {
                        this.hih = this.hih + shapeWidth / 2.0;
                    }
                    else
                    {
                        this.hih = this.hih - shapeWidth / 2.0;
                    }
                    break;

                case asf.Right:
                    if (ggx().haj().dta())
                    {
                        this.hih = this.hih + shapeWidth;
                    }
                    else
                    {
                        this.hih = this.hih - shapeWidth;
                    }
                    break;

                default:
                    break;
            }

            if (ggx().haj().dta())
            {
                hje = true;
            }
            while (hij != null) {
                this.DrawItem(this.hij.fyp());
                this.hij = this.hij.fyu();
            }

            hje = false;

            hij = originalPos;
            hjb = false;
        }
    }

    private LayoutStatus LayoutBreak(BreakItem item) {
        // Breaks end the current word, so a later overflow cannot move text from before the break
        // onto the next line.
        this.SetWordStart((LayoutCursor) null);

        kd type = item.jll();

        switch (type) {
            case kd.Tab:
                return LayoutTab(item);

            case kd.LineBreak:
                return LayoutLineBreak();

            default:
                throw new InvalidOperationException();
        }
    }

    /// <summary>
    /// Places a space without counting it toward hib yet; AddSpaceWidth holds its width until a
    /// later item lands on the line. A space at the start of a line after a break that dropped a
    /// space is skipped with NewWord. A space that overflows ends the line and sets hjd, so
    /// StartNewLine tells the next line to drop its leading space.
    /// </summary>
    private LayoutStatus LayoutSpace() {
        this.SetWordStart((LayoutCursor) null);
        hjk = 0;

        double w = MeasureText(ss.fbq(17320276));

        LineMetrics font = GetLineMetrics(false);
        Box clip = GetLineBox(font.krp() + GetBottomInset());

        if (clip == null) {
            return LayoutStatus.StopLayout;
        }

        if (hih == GetLineStart() && !hic && hjc) {
            return LayoutStatus.NewWord;
        }

        if (!IsRightAligned() || w + hih <= clip.__nd28f4f8e71088feccad4fe54() + clip.__n411fc7ed5c47cd271a7ad43b() + 0.001) {
            hih += w;

            // Only some fonts, or a document setting, let a space set the line metrics; otherwise
            // a line of spaces keeps the previous height.
            if (GetFont().jtb() || eoh().fue().dez()) {
                hie = font;
            }

            this.AddSpaceWidth(w);

            // Find possible body line width.
            if (hiw && !hjb) {
                double itemW = w + GetIndentWidth();

                if (itemW > hiy) {
                    hiy = itemW;
                }
            }

            return LayoutStatus.Layouted;
        } else {
            hjd = true;

            return LayoutStatus.NewLine;
        }
    }

    private LayoutStatus LayoutLineBreak() {
        // Outside the editor phase a line break that ends the line is consumed here; the editor
        // phase walks the stored line ranges instead.
        if (hhs != LayoutPhase.Editor && IsRightAligned()) {
            hij = hij.fyu();
        }

        // When IsRightAligned() is false, a line-break item does not end the line and simply
        // counts as laid out.
        if (!IsRightAligned()) {
            return LayoutStatus.Layouted;
        } else {
            hjk = 0;

            return LayoutStatus.NewLine;
        }
    }

    private LayoutStatus LayoutWord(TextNode word) {
        // A node flagged by dnn() starts a fresh word, so SplitWord's remainder is not tied back
        // to the piece before it.
        if (word.dnn()) {
            this.SetWordStart((LayoutCursor) null);
        }

        return this.LayoutText(word.dno());
    }

    /// <summary>
    /// Decides whether the line breaks at a soft hyphen. At the line start, or without a word or
    /// run on both sides, the hyphen is just laid out. Otherwise the next piece is tried: if it
    /// fits, nothing breaks. If the hyphen's own width fits at the saved position, or the previous
    /// piece started the line, the line ends after the hyphen with its width added. Otherwise the
    /// previous piece (hjk) and the space before it are taken back and the line ends before that
    /// piece.
    /// </summary>
    private LayoutStatus LayoutSoftHyphen() {
        this.SetWordStart((LayoutCursor) null);

        if (ReferenceEquals(hij.fyp(), hik.fyp())) {
            return LayoutStatus.Layouted;
        }

        var next = hij.fyu();
        var prev = hij.fyv();

        if (next == null || !this.IsWordOrRun(prev.fyp()) || !this.IsWordOrRun(next.fyp())) {
            return LayoutStatus.Layouted;
        }

        SaveState(out LayoutCursor savedCursor, out LayoutCursor savedWordStart, out int savedSpaceCount, out int savedWordSpaceCount, out double savedWordWidth, out double savedPosition, out double savedWordIndent, out double savedIndent, out double savedWidth, out double savedSpaceWidth, out double savedLastSpaceWidth, out bool savedBreakPending);

        hij = next;

        LayoutStatus nextResult = this.LayoutItem(next.fyp(), false);

        this.RestoreState(savedCursor, savedWordStart, savedSpaceCount, savedWordSpaceCount, savedWordWidth, savedPosition, savedWordIndent, savedIndent, savedWidth, savedSpaceWidth, savedLastSpaceWidth, savedBreakPending);

        if (nextResult == LayoutStatus.Layouted) {
            return LayoutStatus.Layouted;
        }

        this.RestoreState(savedCursor, savedWordStart, savedSpaceCount, savedWordSpaceCount, savedWordWidth, savedPosition, savedWordIndent, savedIndent, savedWidth, savedSpaceWidth, savedLastSpaceWidth, savedBreakPending);

        var memo = GetLineBox(hie.krp());
        double delta = this.MeasureText(ss.fbq(17329568));

        if (savedPosition + delta <= memo.__nd28f4f8e71088feccad4fe54() + memo.__n411fc7ed5c47cd271a7ad43b() + 0.001 || ReferenceEquals(prev.fyp(), hik.fyp())) {
            if (!IsJustifiedLine())
            {
                hhz += delta;
                hib += delta;
            }
            hij = next;

            return LayoutStatus.NewLine;
        } else {
            hhz -= hjk;

            hib -= hjk;

            hib -= this.GetTrailingSpace(prev);

            hij = prev;

            return LayoutStatus.NewLine;
        }
    }

    /// <summary>
    /// Looks back from the given item, skipping TabItems, and returns the width of a space found
    /// there unless it sits at a line edge. The cursor is moved only for IsEdgeSpace and
    /// GetSpaceWidth and is put back afterwards.
    /// </summary>
    private double GetTrailingSpace(LayoutCursor item) {
        double ret = 0.0;

        LayoutCursor orig = hij;

        hij = item.fyv();

        while (hij != null) {
            if (hij.fyp() is TabItem) {
                hij = hij.fyv();
            } else {
                if (this.IsSpace(hij.fyp()) && !this.IsEdgeSpace())
                {
                    ret = this.GetSpaceWidth();
                }

                break;
            }
        }

        hij = orig;

        return ret;
    }

    /// <summary>
    /// Splits a word at the longest prefix that fits between the pen and the right limit and
    /// inserts the rest as a new node after it. Example: if "abc" fits and "abcd" does not, i ends
    /// at 4, the node keeps "abc" and the new node gets "def". When no length overflows, the whole
    /// text is kept and the new node is empty. Returns false when even the first character
    /// overflows.
    /// </summary>
    private bool SplitWord(TextNode item, Box ff) {
        string s, ed;
        int n;

        s = item.dno();

        double restSpace = ff.__nd28f4f8e71088feccad4fe54() + ff.__n411fc7ed5c47cd271a7ad43b() - this.GetRightIndent() - this.hih;

        int i = 1;
        for (; i <= s.Length; i++) {
            if (this.MeasureText(s.Substring(0, i)) > restSpace) {
                break;
            }
        }

        n = i;

        i--;

        if (i > 0) {
            ed = s.Substring(0, i);

            item.dnn(ed);

            dy collection = item.oij() as dy;

            collection.ojd(collection.oje(item) + 1, new TextNode(s.Substring(n - 1), true));

            return true;
        } else {
            return false;
        }
    }

    /// <summary>
    /// Makes progress when nothing fit on a line. A word is cut at the line box width and the line
    /// width takes the part that fits; a float's full width is taken. The cursor then moves past
    /// the item and hig moves down one line. When not even one character fits, the word is not cut
    /// and the cursor still moves past it.
    /// </summary>
    private void ForceBreak() {
        TextNode word = this.hij.fyp() as TextNode;
        if (word != null) {

            string ss2 = word.dno();
            var ffr = GetLineBox(hie.krp()).__n411fc7ed5c47cd271a7ad43b();
            double witt = 0;
            int i = 1;
            for (; i <= ss2.Length; i++) {
                double rt = this.MeasureText(ss2.Substring(0, i));

                if (rt > ffr) {
                    this.hib = this.hhz = witt;
                    break;
                }

                witt = rt;
            }

            int index = i - 1;

            if (index != 0) {
                dy collection = word.oij() as dy;

                word.dnn(ss2.Substring(0, index));

                collection.ojd(collection.oje(word) + 1, new TextNode(ss2.Substring(index), true));
            }
        } else {
            FloatObject hss = this.GetFloatObject();

            if (hss != null) {
                this.hib = this.hhz = hss.eea().lxl();
            }
        }

        hij = hij.fyu();

        this.SetWordStart((LayoutCursor) null);

        hig += hie.krp();
        hie = default(LineMetrics);
    }

    /// <summary>
    /// Opens the next line after FinishLine. It fails when no line box fits below. Otherwise it
    /// clears the per-line tab, float and width state, computes the line start, moves hig down by
    /// the finished line's height and moves the cursor back to the start of a word the old line
    /// broke inside. The break's dropped-space flag (hjd) carries over as hjc.
    /// </summary>
    private bool StartNewLine() {
        this.hiq.Clear();

        hir = new List<RunSegment>();
        his = null;
        hiu = 0;

        var oo = GetLineBox(hie.krp() + GetBottomInset());
        if (oo == null) {
            return false;
        }

        hic = false;

        this.hih = this.GetLineStart();

        hig += hie.krp();

        // Metrics are kept for a last empty line unless a dsf style exists; otherwise the next
        // item sets them again.
        if (hij != null || ggx().haj().dsf() != null) {
            hie = default(LineMetrics);
        }

        if (GetWordStart() != null && !ReferenceEquals(GetWordStart(), hik)) {
            hij = GetWordStart();
        }

        hik = hij;

        SetWordStart((LayoutCursor) null);

        hia = 0;
        hhz = 0;
        hib = 0;
        hjc = hjd;
        hjd = false;

        return true;
    }

    /// <summary>
    /// Stores the line that ends at the cursor. Its bounds are combined from the top-inset band (or
    /// the stored bounds), the line box and the bottom-inset band. ForceBreak runs first when
    /// nothing was placed (start equals cursor), so every line makes progress. A stop with nothing
    /// placed stores a segment with no start or end.
    /// </summary>
    private void FinishLine(bool isStop) {
        LineRect boundsXX;
        double lableHeight = TakeSpaceWidth();

        double fontIndent = GetTopInset();
        boundsXX = (fontIndent > 0) ? this.hif.__nd28f4f8e71088feccad4fe54(this.hif.__nf77d4a49cf85d4e4c9f49dba(), fontIndent) : this.ggz().knj().fwq();
        boundsXX = boundsXX == null ? this.GetLineBox(this.hie.krp()) : boundsXX.__nd28f4f8e71088feccad4fe54(this.GetLineBox(this.hie.krp()));

        double footerIndent = this.GetBottomInset();
        if (footerIndent > 0) {
            boundsXX = boundsXX.__nd28f4f8e71088feccad4fe54(this.hif.__nd28f4f8e71088feccad4fe54(this.hig + this.hie.krp(), footerIndent));
        }

        LineMetrics pageLineSize = this.hie;

        if (this.hik != null && ReferenceEquals(this.hik, this.hij) && !isStop) {
            this.ForceBreak();
        }

        this.ggz().knj().fwi(boundsXX);

        bool stateModif = isStop && ReferenceEquals(this.hik, this.hij);

        LineSegment theGuardian = new LineSegment(stateModif ? null : this.hik, stateModif ? null : this.GetLineEnd(), this.hhz, this.hib, this.hia, pageLineSize, this.hir, this.him, this.his, this.hjc);
        this.ggz().lzl().dxf(theGuardian);

        this.hjk = 0;
        this.him = false;

        // A line's natural width is its content width, or its waiting space width when it has
        // none, plus indents; the largest goes to hiz.
        double padding = (theGuardian.iye > 0 ? theGuardian.iye : lableHeight) + this.GetLineIndents();

        // Find possible body line width.
        if (padding > this.hiz) {
            this.hiz = padding;
        }

        // eob allows overflow only while the first line is being laid out, so it is cleared once a
        // line is stored.
        this.eob = false;
    }

    /// <summary>
    /// Finds the line's last item. At the end of the items it is the final item. When the cursor
    /// has moved into a word that began after the line start, the word's accumulated width, content
    /// width and spaces are taken back and the line ends before the word, which StartNewLine then
    /// lays out again.
    /// </summary>
    private LayoutCursor GetLineEnd() {
        if (this.hij == null) {
            return new LayoutCursor(ggx().hak()).fys();
        }

        if (GetWordStart() != null && !ReferenceEquals(GetWordStart(), this.hik)) {
            if (!ReferenceEquals(this.hij.fyp(), GetWordStart().fyp())) {
                hhz -= hho;

                hib -= hhp;

                hia -= hhq;
            }

            return GetWordStart().fyv();
        }

        return hij.fyv();
    }

    private double GetTopInset() {
        // Top inset applies only to the first line of a paragraph with borders.
        if (!hic || !ggx().haj().dsd()) {
            return 0;
        }

        pu textOffset = new pu(this.ggx().haj().dsc(), eof());

        return textOffset.els(jc.Top);
    }

    private bool IsLastItem() {
        return hij.fyo();
    }

    private double GetBottomInset() {
        // Bottom inset applies only where the paragraph ends: at the last item while laying out,
        // or on the last line while drawing.
        if ((hhs == LayoutPhase.PlainText && (hij == null || IsLastItem())) || (hhs == LayoutPhase.Editor && hid)) {
            if (ggx().haj().dsd()) {
                pu textOffset = new pu(this.ggx().haj().dsc(), eof());

                return textOffset.els(jc.Bottom);
            }
        }

        return 0;
    }

    /// <summary>
    /// During an eob attempt a line too tall for the remaining area is shrunk to fit above the
    /// bottom inset, keeping its krq.
    /// </summary>
    private LineMetrics GetLineMetrics(bool withFloat) {
        LineMetrics asd = this.ComputeLineMetrics(this.GetFont(), withFloat);

        if (this.eob) {
            if (this.hif.__nd28f4f8e71088feccad4fe54(this.hig, asd.krp() + this.GetBottomInset()) == null) {
                asd = new LineMetrics(
                    this.hif.__nf77d4a49cf85d4e4c9f49dba() - this.hig + this.hif.__n18a3d1c8163197ad9aa59d1c() -
                    this.GetBottomInset(), asd.krq());
            }
        }

        return asd;
    }

    /// <summary>
    /// With Exactly spacing the metrics are fixed once the line has a height. Otherwise the item's
    /// metrics are combined with the current line metrics through LineMetrics.kro, so the line
    /// takes the measure of all its items.
    /// </summary>
    private LineMetrics ComputeLineMetrics(FontMetrics charMetrics, bool withFloat) {
        if (ggx().haj().dsk() == akd.Exactly && hie.krp() != 0) {
            return hie;
        }

        var stampaNumPg = ApplySpacing(ggx().haj(), charMetrics, withFloat ? this.GetFloatObject() : null);
        return LineMetrics.kro(stampaNumPg, this.hie);
    }

    private static LineMetrics ApplySpacing(mm headFooterSettings, FontMetrics charMetrics, FloatObject memord) {
        switch (headFooterSettings.dsk()) {
            case akd.AtLeast:
                return LineMetrics.krq(ScaleMetrics(charMetrics, memord, 1.0), headFooterSettings.dsb());
            case akd.Exactly:
                return LineMetrics.krp(new LineMetrics(1.0, 0.78), headFooterSettings.dsb());
            default:
                return ScaleMetrics(charMetrics, memord, headFooterSettings.dsh());
        }
    }

    /// <summary>
    /// Without a float, the font's two values are scaled by the factor. Above 1, the scaled values
    /// are combined with the float's height. Otherwise both values start from jtk scaled, and any
    /// float height above jtk is added to both; example: jtk 12, factor 1, float height 30 gives 30
    /// and 30.
    /// </summary>
    private static LineMetrics ScaleMetrics(FontMetrics headFooterMetrics, FloatObject memord, double headFooterSettings) {
        LineMetrics headFooterSlideRatio;

        if (memord == null) {
            headFooterSlideRatio = LineMetrics.kro(new LineMetrics(headFooterMetrics.jtk(), headFooterMetrics.jti()), headFooterSettings);
        } else if (headFooterSettings > 1) {
            double yd = memord.eea().lxm();

            headFooterSlideRatio = LineMetrics.kro(new LineMetrics(headFooterMetrics.jtk(), headFooterMetrics.jti()), headFooterSettings);
            headFooterSlideRatio = LineMetrics.kro(headFooterSlideRatio, new LineMetrics(yd, yd));
        } else {
            double d = headFooterMetrics.jtk();

            headFooterSlideRatio = LineMetrics.kro(new LineMetrics(d, d), headFooterSettings);

            double jj = memord.eea().lxm() - d;

            if (jj > 0) {
                headFooterSlideRatio = new LineMetrics(headFooterSlideRatio.krp() + jj, headFooterSlideRatio.krq() + jj);
            }
        }

        return headFooterSlideRatio;
    }

    /// <summary>
    /// Returns the band of hif at hig for the given height, or null when it does not fit. During an
    /// eob attempt a box covering the rest of the area is returned instead, so the first line is
    /// placed even when too tall.
    /// </summary>
    private Box GetLineBox(double plainText) {
        Box finalAnswerFurryCat = hif.__nd28f4f8e71088feccad4fe54(this.hig, plainText);

        if (finalAnswerFurryCat == null && eob) {
            finalAnswerFurryCat = new Box(this.hif.__nd28f4f8e71088feccad4fe54(), this.hig, this.hif.__n411fc7ed5c47cd271a7ad43b(),
                this.hif.__nf77d4a49cf85d4e4c9f49dba() + this.hif.__n18a3d1c8163197ad9aa59d1c() - this.hig);
        }

        return finalAnswerFurryCat;
    }

    private TextStyle GetDefaultStyle() {
        // The paragraph's dse style wins; otherwise the document default from eoh() is used.
        return ggx().haj().dse() ?? eoh().fue().deo();
    }

    private FontMetrics GetDefaultFont() {
        if (hjn == null) {
            hjn = this.CreateFont(GetDefaultStyle());
        }

        return hjn;
    }

    /// <summary>
    /// Caches the style by reference in hjl and drops the cached font whenever a different style
    /// object comes back.
    /// </summary>
    private TextStyle GetStyle() {
        TextStyle alignX = FindStyle();

        if (!ReferenceEquals(alignX, hjl)) {
            hjm = null;
            hjl = alignX;
        }

        return hjl;
    }

    /// <summary>
    /// Rebuilds the font when it is missing or when the cursor's style has changed; the style cache
    /// is not updated here.
    /// </summary>
    private FontMetrics GetFont() {
        if (hjm == null || !ReferenceEquals(FindStyle(), hjl)) {
            hjm = CreateFont();
        }

        return hjm;
    }

    /// <summary>
    /// Finds the style for the item at the cursor: first a grandparent ajn, then the nearest ajn
    /// before the item among its siblings, then the nearest after it (not for line-break items).
    /// Floats look only at the grandparent. The paragraph default is used when nothing matches.
    /// </summary>
    private TextStyle FindStyle() {
        if (hij != null) {
            var itemToLookClosely = hij.fyp();

            if (apv.jui(apv.jui(itemToLookClosely)) is ajn pro) {
                return pro.ihl();
            }

            if (!(itemToLookClosely is FloatItem)) {
                if (apv.jui(itemToLookClosely) is dy textFrame) {
                    int tfp = textFrame.oje(itemToLookClosely);

                    for (int i = tfp - 1; i >= 0; i--) {
                        if (textFrame[i] is ajn styleNode) {
                            return styleNode.ihl();
                        }
                    }

                    if (!(itemToLookClosely is BreakItem textMarker) || textMarker.jll() != kd.LineBreak) {
                        for (int i = tfp + 1; i < textFrame.oja(); ++i) {
                            if (textFrame[i] is ajn styleNode) {
                                return styleNode.ihl();
                            }
                        }
                    }
                }
            }
        }

        return ggx().haj().dse() ?? eoh().fue().deo();
    }

    private FontMetrics CreateFont() {
        return this.CreateFont(this.GetStyle());
    }

    private FontMetrics CreateFont(TextStyle fontData) {
        return azu.lpe(fontData, eoh().fuf());
    }

    /// <summary>
    /// Scans from the cursor to the end of all items, not only the current line.
    /// </summary>
    private bool HasVisibleContentAfter() {
        LayoutCursor item = hij;

        while ((item = item.fyu()) != null) {
            // Return true if there is visible item.
            if (IsVisible(item.fyp())) {
                return true;
            }
        }

        return false;
    }

    private static bool IsVisible(a item) {
        // Text counts as visible when yo.gcc rejects it, tab breaks always count, and floats
        // count; line breaks and all other items do not.
        if (item is TextNode text) {
            return !yo.gcc(text.dno());
        } else if (item is BreakItem textSpan) {
            return textSpan.jll() == kd.Tab;
        } else {
            return item is FloatItem;
        }
    }

    /// <summary>
    /// Computes the flag on first use and caches it in the caller's local, so
    /// HasVisibleContentAfter runs at most once per TrackUnderline call.
    /// </summary>
    private bool ShouldExtendUnderline(ref bool? variable, bool adjustedRightLine) {
        if (!variable.HasValue) {
            variable = !adjustedRightLine && !HasVisibleContentAfter();
        }

        return variable.Value;
    }

    /// <summary>
    /// Extends underlining over a span of the given width at the pen. When the underline style
    /// changes, the old underline is drawn up to the pen and a new one starts, but not on a
    /// space-like span that only trailing content follows. The open underline is drawn through this
    /// span when this is the line's last item or nothing visible follows; otherwise it stays open.
    /// </summary>
    private void TrackUnderline(double width, bool includeSpaces) {
        bool? extendUnderline = null;

        bool isDouble;
        double offset;

        BorderStyle underline = this.GetUnderline(includeSpaces, out isDouble, out offset);

        bool isSameUnderline = ReferenceEquals(hjo, underline) || hjo != null && (!underline.gbl() && this.hjo.gbj() == underline.gbj() && this.hjo.gbq() == underline.gbq() && this.hjo.gbk() == underline.gbk() && this.hjp == isDouble);

        if (!isSameUnderline) {
            if (!hjo.gbl()) {
                DrawUnderline(hih);
            }

            if (!underline.gbl()) {
                if (includeSpaces || IsVisible(hij.fyp()) || !this.ShouldExtendUnderline(ref extendUnderline, includeSpaces)) {
                    this.StartUnderline();

                    this.hjo = underline;
                    this.hjp = isDouble;
                    this.hjq = offset;
                }
            }
        }

        if (!hjo.gbl()) {
            if (ReferenceEquals(hij.fyp(), hil.fyp()) || this.ShouldExtendUnderline(ref extendUnderline, includeSpaces)) {
                this.DrawUnderline(this.hje ? this.hih - width : this.hih + width);
            }
        }
    }

    /// <summary>
    /// Returns the underline style for the current item. None, or Words on a span without
    /// includeSpaces, give the empty style. Thickness is bwp() divided by 8 for Thick and 16
    /// otherwise (16 gives 2 or 1). Offset is 0.55 times the default font's jtd()/jtc() ratio
    /// applied to the line's krq.
    /// </summary>
    private BorderStyle GetUnderline(bool includeSpaces, out bool isDouble, out double offset) {
        isDouble = false;
        offset = 0;
        TextStyle style = this.GetStyle();

        adn underlineType = style.bwu();

        if (underlineType == adn.None)
            {
                return BorderStyle.gbe;
            }
        if (underlineType == adn.Words && !includeSpaces)
            {
                return BorderStyle.gbe;
            }

        isDouble = underlineType == adn.Double;
        FontMetrics defaultFont = this.GetDefaultFont();

        double scaledDescent = defaultFont.jtd() * this.hie.krq() / defaultFont.jtc();

        offset = 0.55 * scaledDescent;
        return new BorderStyle(style.bwt(), style.bwp() / (underlineType == adn.Thick ? 8 : 16), ane.Flat, aga.Miter, 10, ku.dik[(int) underlineType]);
    }

    private void StartUnderline() {
        // The start is fixed at the pen and the current baseline; DrawUnderline later ends it at a
        // given x.
        this.hjr = this.hih;
        this.hjs = this.GetBaseline();
    }

    private void DrawUnderline(double pos) {
        double nkorxvrvvxgxkn = this.hjs;
        nkorxvrvvxgxkn += this.hjq;

        // A double underline is drawn as two lines, gbk() above and below the offset baseline; the
        // style is then reset so an underline is never drawn twice.
        if (this.hjp) {
            this.eof().__nda29f1bb829d5dff079da842(this.hjo, new auq(this.hjr, nkorxvrvvxgxkn - this.hjo.gbk()), new auq(pos, nkorxvrvvxgxkn - this.hjo.gbk()));
            this.eof().__nda29f1bb829d5dff079da842(this.hjo, new auq(this.hjr, nkorxvrvvxgxkn + this.hjo.gbk()), new auq(pos, nkorxvrvvxgxkn + this.hjo.gbk()));
        } else {
            this.eof().__nda29f1bb829d5dff079da842(this.hjo, new auq(this.hjr, nkorxvrvvxgxkn), new auq(pos, nkorxvrvvxgxkn));
        }

        this.hjo = BorderStyle.gbe;
        this.hjp = false;
        this.hjq = 0;
    }

    /// <summary>
    /// Builds the FloatObject for an inline float at the cursor once and caches it in hip, sized to
    /// the layout area. StoreResults hands hip to the layout and PrepareRender takes it back, so
    /// drawing reuses these objects. Anchored floats return null.
    /// </summary>
    private FloatObject GetFloatObject() {
        FloatItem sp = this.hij != null ? this.hij.fyp() as FloatItem : null;

        if (sp == null || sp.hct()) {
            return null;
        }

        FloatObject memord = null;
        if (this.hip == null) {
            this.hip = new Dictionary<FloatItem, FloatObject>();
        } else {
            this.hip.TryGetValue(sp, out memord);
        }

        if (memord == null) {
            this.hip.Add(sp, memord = FloatObject.edj(sp, this.eof(), this.eoh(), eoi(), new Rect(0, 0, hif.__n411fc7ed5c47cd271a7ad43b(), hif.__n18a3d1c8163197ad9aa59d1c()), this.hiw));
        }

        return memord;
    }

    private double GetIndentWidth() {
        // While the first line has no natural width yet, the bullet width hix is included; later
        // lines use only the paragraph's two base indents.
        if (hic && hiy == 0) {
            return GetLeftIndent() + GetRightIndent() + hix;
        } else {
            return ggx().haj().drv(eoi().hcv) + ggx().haj().dru(eoi().hcv);
        }
    }

    private double GetLineIndents() {
        // Indents for hiz, counting the bullet width only on the first line.
        return GetLeftIndent() + GetRightIndent() + (hic ? hix : 0);
    }

    private bool IsPlacedFloat(FloatObject memord) {
        // Matches floats placed during the current line, so StopLayout removes only those from the
        // wrap context.
        return this.hiq.Contains(memord);
    }
}
