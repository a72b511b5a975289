/*
 * Lays out one paragraph's content elements as lines, in two passes over the same mutable engine
 * state. The measure pass (the cto override) walks the elements with the iterator csl and
 * dispatches each through MeasureElement, which moves the horizontal cursor csj. It grows the
 * width totals csb and csd, the space count csc and the line metrics csg, and calls CommitLine and
 * StartNextLine whenever an element does not fit. The render pass (ctn) replays the stored line
 * records, remeasuring lines flagged during measuring, and draws text, fields, tabs, list labels,
 * underlines, highlights, link areas, borders and line numbers. Look-ahead steps for tabs and
 * optional hyphens snapshot and restore part of this state. When cry is set, floating objects and
 * the per-page wrap context can move the cursor or push lines down.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Windows;

internal sealed partial class LineLayoutEngine : LayoutEngineBase<fe, ft, rm>
{
    /// <summary>
    /// Compiles the placeholder pattern once per type. FormatListLabel uses it to replace the
    /// placeholders in a list level's label pattern through MatchEvaluatorState.dbo.
    /// </summary>
    static LineLayoutEngine()
    {
        PlaceholderRegex = new Regex(bd.cdl(-591431876), RegexOptions.Compiled | RegexOptions.CultureInvariant);
    }

    /// <summary>
    /// fontScale starts at 1, so ScaleWidth and GetRenderFont leave sizes unchanged until FitWidth
    /// sets another ratio for a rendered line. The width and spacing accumulators start at zero.
    /// </summary>
    public LineLayoutEngine()
    {
        this.csg = default(act);
        this.fontScale = 1;
        this.maxAdvance = (ap)0;
        this.pendingSpacing = (ap)0;
        this.lastAdvance = (ap)0;
    }

    /// <summary>
    /// Builds the paragraph-level metric record straight from the paragraph format. These are the
    /// same values FinishMeasure writes when this layout holds both the paragraph's first line
    /// (fsw) and its last line (fsx).
    /// </summary>
    public override gd ctk()
    {
        var metrics = new gd();
        metrics.czs(this.kvl().cov().crb() ? agw.Page : default(agw));
        metrics.czw((ap)this.kvl().cov().cri().mlq());
        metrics.czx((ap)this.kvl().cov().crh().mlq());
        metrics.czt(this.kvl().cov().cqt());
        metrics.czs(this.kvl().cov().cqu());
        return metrics;
    }

    protected override void ctl()
    {
        // cry decides whether wrap-context handling (floating obstacles, available-rect narrowing)
        // applies in the measure and render steps that follow.
        this.cry = ayo.nnb(this.kvl());
        var layout = new ft(this.kvl());
        // Copies the format's crk flag into the line list's fsp. FinishMeasure later raises its
        // minimum line count from 1 to 3 when fsp is set.
        layout.lok().fsp = this.kvl().cov().crk();
        this.kvo(layout);
    }

    protected override void ctm()
    {
        // Recomputes cry for this layout, then reads the line-numbering settings of the container
        // two levels up, if that container is an fo.
        this.cry = ayo.nnb(this.kvl());
        if (this.cry)
        {
            var container = this.kvl().mku().mku() as fo;
            if (container != null)
            {
                var numbering = container.crp();
                // crv turns line numbering on, crw is the horizontal gap DrawLineNumber uses (20
                // when it is zero), and crx is the counter interval at which numbers are drawn.
                this.crv = !(numbering.cnc() == default(fm));
                this.crw = numbering.cnb();
                this.crx = numbering.cne();
            }
        }
    }

    public override void ctn()
    {
        // BeginRender switches the engine to the Document pass before anything reads cru, so field
        // text, bottom borders and justification take their render-pass behaviour.
        var pendingBlock = this.BeginRender();
        // Only paragraphs whose cra value is at least 1 hand their level and a short text preview
        // to kwc().npc, and only when the drawing target met() exists.
        if ((int)this.kvl().cov().cra() >= 1 && this.kwa().met() != null)
        {
            this.kwc().npc((int)this.kvl().cov().cra(), this.GetParagraphPreviewText(), this.kwa().met());
        }
        // Background and borders are drawn before any line, so text is painted over them.
        this.DrawBackground();
        this.DrawBorders();
        var lines = this.kvn().lok();
        for (var index = 0; index < lines.fte(); ++index)
        {
            var line = lines.fsu(index);
            // csf marks the final line. GetBottomBorderWidth and ShouldJustifyLine read it. csv is
            // cleared so justification starts from the line's left indent unless a tab or list
            // label moves it.
            this.csf = index == lines.fte() - 1;
            this.csv = (ap)0;
            // The fqm flag comes from csp in CommitLine. It is set for lines containing fields or
            // justified tabs, whose widths can differ once the render pass is active, so the
            // stored widths are recomputed before drawing.
            if (line.fqm)
            {
                line = this.RemeasureLine(line);
            }
            this.RenderLine(line);
        }
        if (pendingBlock != null)
        {
            this.kwa().mec(pendingBlock);
        }
    }

    private bool IsField(aub element)
    {
        return element is ayr;
    }

    /// <summary>
    /// Resolves a field element to display text from the counters in kwd(). Reference fields (bef)
    /// look up their key with cvu. The other kinds read a single counter, and rg.frq formats the
    /// number with the field's own settings. A missing number (zero or less) returns a fixed
    /// fallback string instead of formatting. Non-field elements give an empty string.
    /// </summary>
    private string GetFieldText(aub element)
    {
        if (element is ayr)
        {
            var number = -1;
            if (element is bef)
            {
                var reference = element as bef;
                number = this.kwd().cvu(reference.omu());
                if (number <= 0)
                {
                    // An unresolved reference shows a formatted message with its key only in the
                    // render pass. During measuring a fixed string is used instead, which is one
                    // reason field lines are remeasured before drawing.
                    if (this.cru != LayoutPass.Measure)
                    {
                        return string.Format(bd.cdl(-591431904), reference.omu());
                    }
                    else
                    {
                        return bd.cdl(-591431825);
                    }
                }
            }
            else if (element is beh)
            {
                number = this.kwd().cvo;
                if (number <= 0)
                {
                    return bd.cdl(-591431825);
                }
            }
            else if (element is bee)
            {
                number = this.kwd().cvm;
                if (number <= 0)
                {
                    return bd.cdl(-591431825);
                }
            }
            else if (element is bed)
            {
                number = this.kwd().cvq;
                if (number <= 0)
                {
                    return bd.cdl(-591431834);
                }
            }
            else if (element is beg)
            {
                number = this.kwd().cvp;
                if (number <= 0)
                {
                    return bd.cdl(-591431825);
                }
            }
            // A field of a kind not tested above keeps number at -1 and still reaches rg.frq.
            var field = element as ayr;
            return rg.frq(number, field.nnq(), field.nnr());
        }
        else
        {
            return string.Empty;
        }
    }

    /// <summary>
    /// Builds a short plain-text preview of the paragraph by walking its elements from the start.
    /// Text runs and field text are appended, and any run of spaces, tabs or breaks collapses into
    /// a single copy of the string IsSpace matches. Because atSeparator starts true, leading
    /// separators add nothing.
    /// </summary>
    private string GetParagraphPreviewText()
    {
        var iterator = new rn(this.kvl().cow());
        iterator = iterator.ftp();
        var atSeparator = true;
        var text = string.Empty;
        while (iterator != null)
        {
            var element = iterator.ftm();
            if (!atSeparator && (this.IsSpace(element) || this.IsTab(element) || this.IsLineBreak(element)))
            {
                text = text + bd.cdl(-591477418);
                atSeparator = true;
            }
            else
            {
                if (element is aqf)
                {
                    text = text + (element as aqf).lrh();
                    atSeparator = false;
                }
                else if (this.IsField(element))
                {
                    text = text + this.GetFieldText(element);
                    atSeparator = false;
                }
            }
            // The limit is checked after appending, so the result can pass 64 characters by one
            // piece. For example, 60 characters followed by a 10-character run gives 70 characters
            // and ends the loop.
            if (text.Length > 64)
            {
                break;
            }
            iterator = iterator.ftq();
        }
        return text;
    }

    /// <summary>
    /// Measures a tab by finding the next stop and jumping the cursor to the position that stop's
    /// alignment demands. The jump width is recorded in css in the order tabs occur, and RenderTab
    /// later consumes the list in that order through NextTabInfo. ignorePreviousStops is true only
    /// for the tab after a list label.
    /// </summary>
    private LayoutStatus MeasureTab(bool ignorePreviousStops)
    {
        if (this.kvl().cov().cqj() == fk.Justify)
        {
            // Justified paragraphs mark the line for remeasuring, since tab jumps and space widths
            // interact once justification is applied at render time.
            this.csp = true;
        }
        var tabStop = this.FindNextTabStop(ignorePreviousStops);
        this.lastAdvance = (ap)0;
        // With no stop left and the right-edge limit (cuq) active, the tab ends the line. Without
        // the limit the tab is accepted without moving the cursor.
        if (this.cuq() && !tabStop.HasValue)
        {
            return LayoutStatus.DidNotFit;
        }
        else if (tabStop.HasValue)
        {
            var stop = tabStop.Value;
            var overflow = false;
            var previousX = this.csj;
            this.csj = stop.lre() == acq.Decimal ? this.GetDecimalTabPosition((ap)stop.lrd().mlq(), out overflow) : this.GetAlignedTabPosition((ap)stop.lrd().mlq(), stop.lre(), out overflow);
            if (overflow && this.cuq())
            {
                return LayoutStatus.DidNotFit;
            }
            if (!this.DefersWidthToJustify())
            {
                // The jump counts toward the line width, for example 144 - 100 = 44 when the stop
                // lands at 144 from 100. In a justified render-pass remeasure before the last tab,
                // this is left to justification, the same as Advance.
                this.csd = (ap)((double)this.csd + ((double)this.csj - (double)previousX));
            }
            this.css.Add(new acr(stop.lrf(), (ap)((double)this.csj - (double)previousX)));
            if (ignorePreviousStops == false && this.csl != null)
            {
                // cst remembers the tab element. RenderLine and RemeasureLine compare elements
                // with it (as fqn) to know when the justified region after the last tab begins.
                this.cst = this.csl.ftm() as aue;
            }
            return LayoutStatus.Fit;
        }
        else
        {
            return LayoutStatus.Fit;
        }
    }

    private bool IsLineBreak(aub element)
    {
        return element is aue && (element as aue).mla() == acp.Br;
    }

    private bool IsSpace(aub element)
    {
        return element is aqf && (element as aqf).lrh() == bd.cdl(-591477418);
    }

    private bool IsTab(aub element)
    {
        return element is aue && (element as aue).mla() == acp.Tab;
    }

    private bool IsOptionalHyphen(aub element)
    {
        var run = element as aqf;
        return run != null && run.lrh() == bd.cdl(-591431844);
    }

    /// <summary>
    /// Computes where a left, right or centre tab sends the cursor. It measures the segment up to
    /// the next tab or break with MeasureUntilNextTab, which leaves that segment's width in csd,
    /// then restores all saved state so only the returned position and the overflow flag survive.
    /// If the segment cannot be placed, result stays at the current x and the tab adds no width.
    /// </summary>
    private ap GetAlignedTabPosition(ap position, acq alignment, out bool overflow)
    {
        rn savedIterator;
        int savedSpaceCount;
        ap savedX;
        ap savedLineWidth;
        ap savedWidth;
        ap savedSpacing;
        this.SaveState(out savedIterator, out savedSpaceCount, out savedWidth, out savedX, out savedLineWidth, out savedSpacing);
        ap result = savedX;
        switch (alignment)
        {
            case acq.Left:
            {
                // For a left tab the look-ahead starts at the stop itself, so overflow reflects
                // whether the text after the stop fits.
                this.csj = (ap)((double)this.csh.cyk() + position.cau());
                overflow = this.MeasureUntilNextTab();
                if (!overflow)
                {
                    result = (ap)((double)this.csh.cyk() + (double)position);
                }
                break;
            }
            case acq.Right:
            {
                overflow = this.MeasureUntilNextTab();
                // A right tab ends the segment exactly at the stop. For example, with area left 0,
                // stop 300, segment 80 and cursor 150, 150 + 80 <= 300 holds, so the tab jumps to
                // 220.
                if (!overflow && (double)savedX + (double)this.csd <= (double)this.csh.cyk() + (double)position)
                {
                    result = (ap)((double)this.csh.cyk() + (double)position - (double)this.csd);
                }
                break;
            }
            case acq.Center:
            {
                overflow = this.MeasureUntilNextTab();
                if (!overflow && (double)savedX + (double)this.csd / 2.0 <= (double)this.csh.cyk() + (double)position)
                {
                    var lineArea = this.csh.cyk(this.csi, this.csg.ixq);
                    // When centring on the stop would push the segment's right half past the line
                    // area's right edge minus the right indent, the segment is right-aligned
                    // against that edge instead.
                    if ((double)this.csh.cyk() + (double)position + (double)this.csd / 2.0 > (double)lineArea.cyk() + (double)lineArea.cym() - (double)this.GetRightIndent())
                    {
                        result = (ap)((double)lineArea.cyk() + (double)lineArea.cym() - (double)this.GetRightIndent() - (double)this.csd);
                    }
                    else
                    {
                        result = (ap)((double)this.csh.cyk() + (double)position - (double)this.csd / 2.0);
                    }
                }
                break;
            }
            default:
            {
                // Decimal stops never reach here, because MeasureTab sends them to
                // GetDecimalTabPosition. Any other alignment value throws.
                throw new InvalidOperationException();
            }
        }
        this.RestoreState(savedIterator, savedSpaceCount, savedWidth, savedX, savedLineWidth, savedSpacing);
        return result;
    }

    /// <summary>
    /// Finds the link element (fj) enclosing the current element for TrackLinkArea. It starts at
    /// the element's grandparent and then checks every second ancestor above it. It returns null
    /// once an fe is reached.
    /// </summary>
    private fj FindEnclosingLinkElement()
    {
        var parent = ayo.nna(this.csl.ftm());
        var ancestor = ayo.nna(parent);
        while (!(ancestor is fe))
        {
            if (ancestor is fj)
            {
                return ancestor as fj;
            }
            else
            {
                parent = ayo.nna(ancestor);
                ancestor = ayo.nna(parent);
                continue;
            }
        }
        return null;
    }

    /// <summary>
    /// Places a decimal tab so that the last ',' or '.' in the following text run sits at the stop.
    /// For example, with area left 0, stop 200 and "123.45" where "123" measures 18, the tab sends
    /// the cursor to 182. Runs without a separator after index 0, or non-text followers, fall back
    /// to right alignment. csl is restored on every path.
    /// </summary>
    private ap GetDecimalTabPosition(ap position, out bool overflow)
    {
        overflow = false;
        var savedIterator = this.csl;
        if (this.IsTab(this.csl.ftm()))
        {
            this.csl = this.csl.ftq();
        }
        if (this.csl == null)
        {
            this.csl = savedIterator;
            // With nothing after the tab, the stop is taken relative to the current cursor, not
            // the area's left edge.
            return (ap)((double)this.csj + (double)position);
        }
        var metrics = this.GetLineMetrics(false);
        var lineArea = this.csh.cyk(this.csi, metrics.ixq);
        if (lineArea == null)
        {
            // No vertical room for the line counts as overflow, and the cursor stays where it is.
            overflow = true;
            this.csl = savedIterator;
            return this.csj;
        }
        if (this.IsText(this.csl.ftm()))
        {
            var run = this.csl.ftm() as aqf;
            var text = run.lrh();
            var separatorIndex = run.lrh().LastIndexOfAny(new char[] { ',', '.' });
            if (separatorIndex > 0)
            {
                text = text.Substring(0, separatorIndex);
                var integerWidth = this.MeasureString(text);
                // Overflow compares the cursor plus the integer part against the area's right edge
                // plus the tolerance alr.kvr. An overflowing part leaves the cursor in place.
                overflow = (double)this.csj + (double)integerWidth >= (double)this.csh.cyk() + (double)this.csh.cym() + (double)alr.kvr;
                this.csl = savedIterator;
                if (!overflow)
                {
                    return (ap)((double)this.csh.cyk() + (double)position - (double)integerWidth);
                }
                else
                {
                    return this.csj;
                }
            }
        }
        this.csl = savedIterator;
        return this.GetAlignedTabPosition(position, acq.Right, out overflow);
    }

    /// <summary>
    /// Snapshots the six fields that look-ahead measuring changes. SaveState and RestoreState must
    /// be called with the same argument order. csg, lastAdvance, csu, css and the Advance maxima
    /// are not part of the snapshot, so callers that need them back restore them themselves.
    /// </summary>
    private void SaveState(out rn iterator, out int spaceCount, out ap contentWidth, out ap x, out ap lineWidth, out ap spacing)
    {
        iterator = this.csl;
        spaceCount = this.csc;
        x = this.csj;
        lineWidth = this.csd;
        contentWidth = this.csb;
        spacing = this.pendingSpacing;
    }

    private void RestoreState(rn iterator, int spaceCount, ap contentWidth, ap x, ap lineWidth, ap spacing)
    {
        this.csl = iterator;
        this.csc = spaceCount;
        this.csj = x;
        this.csd = lineWidth;
        this.csb = contentWidth;
        this.pendingSpacing = spacing;
    }

    /// <summary>
    /// Measures from the current position up to the next tab, break or end, after resetting csd and
    /// csc so csd ends as the segment width. A tab at the current position is stepped over first.
    /// skipFloating is true, so no floating object gets placed during look-ahead. The result is
    /// true only when measuring stopped on an element that did not fit before any text or field was
    /// measured in the segment.
    /// </summary>
    private bool MeasureUntilNextTab()
    {
        this.csd = (ap)0;
        this.csc = 0;
        if (this.csl != null && this.IsTab(this.csl.ftm()))
        {
            this.csl = this.csl.ftq();
        }
        var containsText = false;
        while (this.csl != null && (!this.IsLineBreak(this.csl.ftm()) && !this.IsTab(this.csl.ftm())))
        {
            var status = this.MeasureElement(this.csl.ftm(), true);
            if (status != LayoutStatus.Fit && status != LayoutStatus.NextRun)
            {
                break;
            }
            containsText = containsText || this.IsTextOrField(this.csl.ftm());
            this.csl = this.csl.ftq();
        }
        return this.csl != null && !this.IsLineBreak(this.csl.ftm()) && !this.IsTab(this.csl.ftm()) && !containsText;
    }

    /// <summary>
    /// Picks the next tab stop right of the cursor. Explicit stops come first, in order, and a stop
    /// beyond the usable width (area width minus right indent plus tolerance) ends that search. A
    /// hanging-indent first line may tab to the left indent. After that, default stops repeat at a
    /// fixed interval. Positions are relative to the area's left edge, csh.cyk(). Null means no
    /// stop remains inside the usable width.
    /// </summary>
    private aqe? FindNextTabStop(bool ignorePreviousStops)
    {
        var format = this.kvl().cov();
        var tabStop = default(aqe?);
        var lastPosition = (ap)0;
        foreach (var stop in format.crj())
        {
            if (stop.lrd().mlq() > (double)this.csh.cym() - (double)this.GetRightIndent() + (double)alr.kvr)
            {
                break;
            }
            if (stop.lrd().mlq() + (double)this.csh.cyk() > (double)this.csj + (double)alr.kvr)
            {
                tabStop = stop;
                break;
            }
            // lastPosition keeps the last explicit stop passed, so default stops continue only
            // after it.
            lastPosition = (ap)stop.lrd().mlq();
        }
        if (this.HasHangingIndentTab(format, tabStop))
        {
            var indent = (ap)format.cqk(this.kwd().cvm).mlq();
            // On the first line (cse), a cursor still left of the left indent tabs straight to
            // that indent, the usual hanging-indent behaviour.
            if (this.cse && (double)this.csj < (double)indent + (double)this.csh.cyk())
            {
                return new aqe((aui)indent.cau());
            }
        }
        if (tabStop.HasValue)
        {
            return tabStop;
        }
        if (ignorePreviousStops)
        {
            lastPosition = (ap)0;
        }
        // The default interval is ap.caw(1.25) unless the document supplies its own value through
        // nmp.
        var interval = ap.caw(1.25);
        if (this.kvl().mkv().nmq())
        {
            interval = (ap)this.kvl().mkv().nmp().mlq();
        }
        // Default stops are multiples of the interval. For example, with interval 36, area left 0
        // and cursor 50, 36 is skipped and 72 is chosen, unless an explicit stop at or past 72 was
        // already passed.
        for (var position = interval; (double)position <= (double)this.csh.cym() - (double)this.GetRightIndent(); position = (ap)((double)position + (double)interval))
        {
            if ((double)position > (double)lastPosition && (double)position + (double)this.csh.cyk() > (double)this.csj + (double)alr.kvr)
            {
                return new aqe((aui)position.cau());
            }
        }
        return null;
    }

    /// <summary>
    /// True when the first-line indent is negative and either there is no explicit stop or that
    /// stop lies beyond the indent's magnitude. It is also true for a list item whose level number
    /// position is left of the left indent.
    /// </summary>
    private bool HasHangingIndentTab(fl format, aqe? tabStop)
    {
        var firstLineIndent = format.cqq().mlq();
        if (firstLineIndent < 0)
        {
            if (!tabStop.HasValue || firstLineIndent + (double)tabStop.Value.lrd() > 0.0)
            {
                return true;
            }
        }
        return format.cqz() && GetListNumberPosition(format.cqy()) < (double)format.cqk(this.kwd().cvm);
    }

    private static double GetListNumberPosition(qn listItem)
    {
        return listItem.fmy().fny()[listItem.fmx()].fnr();
    }

    /// <summary>
    /// Page index for the wrap context: the render pass takes it from kwc().npc(), and the measure
    /// pass from the shared nor state.
    /// </summary>
    private int GetPageIndex()
    {
        if (this.cru != LayoutPass.Measure)
        {
            return this.kwc().npc();
        }
        else
        {
            return this.kwc().nor.cxi();
        }
    }

    private rk GetWrapContext()
    {
        return this.kwc().nor.cxm(this.GetPageIndex());
    }

    /// <summary>
    /// X where the current line starts. The measure pass always uses the line area's left edge plus
    /// the left indent. The render pass applies paragraph alignment using the stored line width
    /// csd, narrowing the area through GetAvailableRect when wrapping applies.
    /// </summary>
    private ap GetLineStartX()
    {
        if (this.cru == LayoutPass.Measure)
        {
            return (ap)((double)this.csh.cyk(this.csi, this.csg.ixq).cyk() + (double)this.GetLeftIndent());
        }
        else
        {
            var bounds = this.kvn().kwk().czy();
            var lineArea = bounds.cyk(this.csi, this.csg.ixq);
            if (lineArea != null)
            {
                bounds = lineArea;
            }
            var left = bounds.cyk();
            switch (this.kvl().cov().cqj())
            {
                case fk.Left:
                case fk.Justify:
                {
                    return (ap)((double)left + (double)this.GetLeftIndent());
                }
                case fk.Right:
                {
                    // Right alignment ends the text just left of the available right edge minus
                    // the right indent, less 0.001. If the text plus right indent does not fit in
                    // the available width, it starts at the area's left edge instead.
                    var available = this.GetAvailableRect(bounds);
                    var required = (double)this.csd + (double)this.GetRightIndent();
                    return (ap)(available.Width > required ? available.Right - required - 0.001 : left.cau());
                }
                case fk.Center:
                {
                    var available = this.GetAvailableRect(bounds);
                    // Centring example: available X 0, width 400, no indents, csd 100 gives 150. A
                    // line as wide as the space or wider starts at the left indent.
                    if ((double)this.GetLeftIndent() + (double)this.csd + (double)this.GetRightIndent() >= available.Width)
                    {
                        return (ap)((double)left + (double)this.GetLeftIndent());
                    }
                    else
                    {
                        return (ap)(available.X + (available.Width + (double)this.GetLeftIndent() - (double)this.GetRightIndent() - (double)this.csd) / 2.0);
                    }
                }
                default:
                {
                    throw new InvalidOperationException();
                }
            }
        }
    }

    /// <summary>
    /// Converts the bounds to a Rect and, when wrapping applies, returns what the wrap context's
    /// frx makes of it, so alignment uses the space left beside floating objects.
    /// </summary>
    private Rect GetAvailableRect(agu bounds)
    {
        var rect = new Rect((double)bounds.cyk(), (double)bounds.cyl(), (double)bounds.cym(), (double)bounds.cyn());
        if (!this.cry)
        {
            return rect;
        }
        var wrapContext = this.GetWrapContext();
        return wrapContext.frx(ref rect);
    }

    /// <summary>
    /// Draws this line's number when numbering is on and the running counter cvs is a multiple of
    /// crx. For example, with crx 5, only counts 5, 10, 15 and so on get a number. The number is
    /// right-aligned against the content's left edge minus crw, or minus 20 when crw is zero, on
    /// the text baseline. The counter advances for every rendered line while numbering is on, drawn
    /// or not.
    /// </summary>
    private void DrawLineNumber()
    {
        if (this.crv)
        {
            if (this.kwd().cvs % this.crx == 0)
            {
                var number = this.kwd().cvs.ToString(CultureInfo.InvariantCulture);
                var font = this.kwc().npd();
                this.kwa().mec(number, font, fz.cye(this.kwc().now.nmm()), (double)this.kvn().kwk().czy().cyk() - (this.crw == 0 ? 20 : this.crw) - this.kwa().mec(number, font, GetStringFormat()).exe(), (double)this.GetBaselineY());
            }
            var counters = this.kwd();
            counters.cvs = counters.cvs + 1;
        }
    }

    /// <summary>
    /// Draws one stored line. It first reloads every per-line field from the line record, since the
    /// fields still hold the previous line's values. csu starts true when the line recorded no
    /// last-tab element, and otherwise turns true on reaching it, so justified spaces widen only
    /// after the last tab. The loop renders the end element (fqg) too, because the finish check
    /// runs before rendering.
    /// </summary>
    private void RenderLine(rb line)
    {
        this.csg = line.fqk;
        this.csl = line.fqf;
        this.csm = line.fqf;
        this.csn = line.fqg;
        this.csc = line.fqj;
        // FitWidth can shrink the stored width to the available width and set fontScale, which
        // every later draw on this line applies.
        this.csd = (ap)this.FitWidth((double)line.fqi, out this.fontScale);
        this.csb = line.fqh;
        this.csj = this.GetLineStartX();
        this.css = line.fql;
        this.csu = line.fqn == null;
        this.cst = line.fqn;
        // The tab index restarts at zero before the list label, because RenderListLabel consumes
        // the first recorded tab.
        this.ctc = 0;
        this.DrawLineNumber();
        var finished = this.csl == null;
        if (this.cse)
        {
            this.RenderListLabel();
        }
        while (!finished)
        {
            if (this.csl.ftm() == line.fqg.ftm())
            {
                finished = true;
            }
            if (this.csl.ftm() == line.fqn)
            {
                this.csu = true;
            }
            this.RenderElement(this.csl.ftm());
            this.csl = this.csl.ftq();
        }
        // The vertical cursor moves by the stored total line height, and only the first rendered
        // line is treated as a paragraph first line.
        this.csi = (ap)((double)this.csi + (double)line.fqk.ixq);
        this.cse = false;
    }

    /// <summary>
    /// When cur() is set and the stored width exceeds the area width minus both indents, returns
    /// the available width and the shrink ratio. For example, width 500 against 400 available gives
    /// scale 0.8. Otherwise it returns the width unchanged with scale 1.
    /// </summary>
    private double FitWidth(double width, out double scale)
    {
        scale = 1;
        var lineArea = this.kvn().kwk().czy().cyk(this.csi, (ap)0);
        if (this.cur() && lineArea != null)
        {
            double available;
            var areaWidth = lineArea.cym();
            available = areaWidth.cau() - this.GetLeftIndent().cau() - this.GetRightIndent().cau();
            if (width > available)
            {
                scale = available / width;
                return available;
            }
        }
        return width;
    }

    /// <summary>
    /// Recomputes a stored line's widths in the render pass, starting from a fresh tab list and
    /// zero totals at the current vertical position. Fields then produce their final text, and
    /// justified paragraphs only total widths after the last tab, which is what GetSpaceWidth
    /// expects. The new record has fqm false. If no line area exists at csi the original record is
    /// returned. The engine snapshot and csu are put back afterwards.
    /// </summary>
    private rb RemeasureLine(rb line)
    {
        rn savedIterator;
        int savedSpaceCount;
        ap savedX;
        ap savedLineWidth;
        ap savedWidth;
        ap savedSpacing;
        this.SaveState(out savedIterator, out savedSpaceCount, out savedWidth, out savedX, out savedLineWidth, out savedSpacing);
        bool savedLastRun = this.csu;
        this.csl = line.fqf;
        this.csn = line.fqg;
        this.csh = this.kvn().kwk().czy();
        this.css = new List<acr>();
        this.csd = (ap)0;
        this.csb = (ap)0;
        var lineArea = this.csh.cyk(this.csi, this.csg.ixq);
        if (lineArea != null)
        {
            this.csj = (ap)((double)lineArea.cyk() + (double)this.GetLeftIndent());
            this.MeasureListLabel();
            var more = true;
            while (more && this.csl != null)
            {
                // Mirrors RenderLine: from the recorded last-tab element on, widths count toward
                // the justified totals.
                if (this.csl.ftm() == line.fqn)
                {
                    this.csu = true;
                }
                this.MeasureElement(this.csl.ftm(), false);
                more = this.csl != null && this.csl.ftm() != this.csn.ftm();
                if (more)
                {
                    this.csl = this.csl.ftq();
                }
            }
            line = new rb(line.fqf, line.fqg, this.csb, this.csd, this.csc, line.fqk, this.css, false, line.fqn);
            this.csu = savedLastRun;
        }
        this.RestoreState(savedIterator, savedSpaceCount, savedWidth, savedX, savedLineWidth, savedSpacing);
        return line;
    }

    /// <summary>
    /// Space width for drawing. It stretches only in the render pass of a justified paragraph,
    /// after the line's last tab, with at least one counted space, and when ShouldJustifyLine
    /// agrees. The free width is split over csc spaces and never drops below the natural width. For
    /// example, 400 available, 340 of content and 6 spaces gives 9.999 each.
    /// </summary>
    private ap GetSpaceWidth()
    {
        if (this.cru == LayoutPass.Document && this.kvl().cov().cqj() == fk.Justify && this.csu && this.csc >= 1 && this.ShouldJustifyLine())
        {
            var bounds = this.kvn().kwk().czy();
            bounds.cyk(this.csi, this.csg.ixq);
            var available = this.GetAvailableRect(bounds).Width;
            // The justified region starts at csv when a tab or list label set it. Otherwise it
            // starts at the left indent.
            available = available - ((double)this.csv > 0 ? this.csv.cau() - bounds.cyk().cau() : this.GetLeftIndent().cau());
            available = available - (double)this.GetRightIndent();
            var spaceWidth = Math.Max((double)this.MeasureString(bd.cdl(-591477418)), (available - (double)this.csb) / this.csc - 0.001);
            return (ap)spaceWidth;
        }
        return this.MeasureString(bd.cdl(-591477418));
    }

    /// <summary>
    /// A line ending in a break element is justified only if the format's cqk flag allows it. Any
    /// other line is justified unless it is the final line holding the paragraph's end, which cql
    /// can still force.
    /// </summary>
    private bool ShouldJustifyLine()
    {
        if (this.csn != null && IsBreakElement(this.csn.ftm() as aue))
        {
            return this.kvl().cov().cqk();
        }
        else
        {
            return !this.csf || !this.kvn().lok().fsx() || this.kvl().cov().cql();
        }
    }

    private static bool IsBreakElement(aue element)
    {
        return element != null && element.mla() == acp.Br;
    }

    /// <summary>
    /// Render counterpart of MeasureElement, with the same type order, so each element draws the
    /// way it was measured. Unmatched elements draw nothing and do not move the cursor.
    /// </summary>
    private void RenderElement(aub element)
    {
        if (element is aqf)
        {
            if (this.IsSpace(element))
            {
                this.RenderSpace();
                return;
            }
            else if (this.IsOptionalHyphen(element))
            {
                this.RenderOptionalHyphen();
                return;
            }
            else
            {
                this.RenderText(element as aqf);
                return;
            }
        }
        else
        {
            if (element is aue)
            {
                this.RenderSpecialCharacter(element as aue);
                return;
            }
            else if (element is bed)
            {
                this.RenderField(element as bed);
                return;
            }
            else if (element is bee)
            {
                this.RenderField(element as bee);
                return;
            }
            else if (element is beh)
            {
                this.RenderField(element as beh);
                return;
            }
            else if (element is beg)
            {
                this.RenderField(element as beg);
                return;
            }
            else if (element is ayq)
            {
                this.RenderMarker();
                return;
            }
            else if (element is bef)
            {
                this.RenderField(element as bef);
                return;
            }
            else if (element is qu)
            {
                this.RenderInlineObject(element as qu);
            }
        }
    }

    /// <summary>
    /// Floating shapes are skipped here because PlaceFloatingObject positions them through the wrap
    /// context. An inline shape reuses the layout cached during measuring, is placed at the cursor
    /// on the baseline, and moves the cursor by its width.
    /// </summary>
    private void RenderInlineObject(qu shape)
    {
        if (shape.fpa())
        {
            return;
        }
        var layout = this.GetInlineObjectLayout();
        layout.dap(new Point((double)this.csj, (double)this.GetBaselineY()));
        layout.daq(this.kwa(), this.kwc(), this.kwd());
        var width = layout.dbf().Width;
        this.TrackUnderline((ap)width, true);
        this.TrackLinkArea((ap)width);
        this.csj = (ap)((double)this.csj + width);
    }

    /// <summary>
    /// nns is an optional callback that receives the final field text before it is drawn.
    /// </summary>
    private void RenderField(ayr field)
    {
        var text = this.GetFieldText(field);
        if (field.nns() != null)
        {
            field.nns()(text);
        }
        this.RenderText(text);
    }

    private void RenderField(bed field)
    {
        this.RenderField(field as ayr);
    }

    private void RenderField(bee field)
    {
        this.RenderField(field as ayr);
    }

    private void RenderField(beh field)
    {
        this.RenderField(field as ayr);
    }

    private void RenderField(beg field)
    {
        this.RenderField(field as ayr);
    }

    /// <summary>
    /// Markers take no width, but still pass through underline tracking so a pen change or the
    /// line's end closes the underline segment.
    /// </summary>
    private void RenderMarker()
    {
        this.TrackUnderline((ap)0, false);
        var format = this.GetCharacterFormat();
        this.DrawHighlight(format.onq(), (ap)0);
    }

    private void RenderField(bef field)
    {
        this.RenderField(field as ayr);
    }

    private void RenderSpecialCharacter(aue element)
    {
        switch (element.mla())
        {
            case acp.Br:
            {
                this.RenderLineBreak();
                return;
            }
            case acp.Tab:
            {
                this.RenderTab();
                return;
            }
            default:
            {
                throw new InvalidOperationException();
            }
        }
    }

    private void RenderLineBreak()
    {
        this.TrackUnderline((ap)0, false);
        this.TrackLinkArea((ap)0);
        var format = this.GetCharacterFormat();
        this.DrawHighlight(format.onq(), (ap)0);
    }

    /// <summary>
    /// Takes the next recorded tab width, so the order of tabs in css must match the order the line
    /// is drawn in. Reaching the recorded last-tab element sets csv to the x after it, the left
    /// edge of the justified region.
    /// </summary>
    private void RenderTab()
    {
        var tab = this.NextTabInfo();
        this.TrackUnderline(tab.ixj, false);
        this.DrawTabLeader(tab);
        this.TrackLinkArea(tab.ixj);
        var format = this.GetCharacterFormat();
        this.DrawHighlight(format.onq(), (ap)0);
        this.csj = (ap)((double)this.csj + (double)tab.ixj);
        if (this.csl.ftm() == this.cst)
        {
            this.csv = this.csj;
        }
    }

    /// <summary>
    /// Fills the tab's width with as many whole copies of the leader string as fit, drawn as one
    /// string from the tab start. For example, a 50-wide tab with a 12-wide leader gets 4 copies,
    /// covering 48.
    /// </summary>
    private void DrawTabLeader(acr tab)
    {
        var leader = fy.cyc(tab.ixi);
        if (string.IsNullOrEmpty(leader))
        {
            return;
        }
        var leaderWidth = this.MeasureString(leader);
        var position = this.csj;
        var text = string.Empty;
        while ((double)position + (double)leaderWidth <= (double)this.csj + (double)tab.ixj)
        {
            text = text + leader;
            position = (ap)((double)position + (double)leaderWidth);
        }
        var font = this.GetRenderFont(this.GetCharacterFormat(), this.GetFont());
        this.kwa().mec(text, font, this.GetTextBrush(), (double)this.csj, (double)this.GetBaselineY());
    }

    /// <summary>
    /// Flagged character formats (oni or onh) get a derived font from fz.cyd. A line shrunk by
    /// FitWidth multiplies the font size by fontScale, so drawn text matches the scaled widths from
    /// ScaleWidth.
    /// </summary>
    private anv GetRenderFont(bei format, anv font)
    {
        if (format.oni() || format.onh())
        {
            font = fz.cyd(font, this.kwc().npg(), this.kwc().nph());
        }
        if (this.cur() && this.fontScale != 1)
        {
            font = new anv(format.ono(), font.lkx() * this.fontScale, font.lky(), font.lkz(), this.kwc().npg(), this.kwc().nph());
        }
        return font;
    }

    /// <summary>
    /// Returns the recorded tab at index ctc and advances the index. Past the end it returns a
    /// zero-width entry, so an unrecorded tab draws nothing and does not move the cursor.
    /// </summary>
    private acr NextTabInfo()
    {
        var tab = this.css.Count > this.ctc ? this.css[this.ctc] : new acr(default(agz), (ap)0);
        this.ctc = this.ctc + 1;
        return tab;
    }

    /// <summary>
    /// True when the current space sits at a line boundary. That means the line's first or last
    /// element, a space followed only by spaces and markers up to the end or a tab, or a space
    /// whose previous non-marker element is missing, a space or a tab. GetPrecedingSpaceWidth uses
    /// it to ignore such spaces.
    /// </summary>
    private bool IsSpaceAtLineBoundary()
    {
        if (this.csl == this.csm)
        {
            return true;
        }
        if (this.csn != null && this.csl.ftm() == this.csn.ftm())
        {
            return true;
        }
        var next = this.csl.ftq();
        while (next != null && (this.IsSpace(next.ftm()) || next.ftm() is ayq))
        {
            next = next.ftq();
        }
        if (next == null)
        {
            return true;
        }
        if (this.IsTab(next.ftm()))
        {
            return true;
        }
        var previous = this.csl.ftr();
        var element = previous != null ? previous.ftm() : null;
        while (element != null && element is ayq)
        {
            previous = previous.ftr();
            element = previous == null ? null : previous.ftm();
        }
        if (element == null)
        {
            return true;
        }
        return this.IsSpace(element) || this.IsTab(element);
    }

    /// <summary>
    /// Mirrors MeasureSpace: a space at the very start of a non-first line is skipped. With fonts
    /// flagged llk() the space is drawn as ordinary text and never stretched.
    /// </summary>
    private void RenderSpace()
    {
        if (this.csj == this.GetLineStartX() && !this.cse)
        {
            return;
        }
        if (this.GetFont().llk())
        {
            this.RenderText(bd.cdl(-591477418));
            return;
        }
        var width = this.GetSpaceWidth();
        this.TrackUnderline(width, false);
        this.TrackLinkArea(width);
        var format = this.GetCharacterFormat();
        this.DrawHighlight(format.onq(), width);
        this.csj = (ap)((double)this.csj + (double)width);
    }

    /// <summary>
    /// The hyphen is drawn only when it is the line's last element, meaning the line broke there.
    /// </summary>
    private void RenderOptionalHyphen()
    {
        if (this.csl.ftm() == this.csn.ftm())
        {
            this.RenderText(bd.cdl(-591432117));
        }
    }

    private void RenderText(aqf run)
    {
        this.RenderText(run.lrh());
    }

    /// <summary>
    /// The text width is measured before SkipFloatingObstacle, because the obstacle check needs it
    /// and may move the cursor. Highlight, text, underline and link tracking then all use the
    /// adjusted x before the cursor advances.
    /// </summary>
    private void RenderText(string text)
    {
        var format = this.GetCharacterFormat();
        var font = this.GetRenderFont(format, this.GetFont());
        var width = this.MeasureString(text);
        this.SkipFloatingObstacle(width.cau());
        this.DrawHighlight(format.onq(), width);
        this.kwa().mec(text, font, this.GetTextBrush(), (double)this.csj, (double)this.GetBaselineY());
        this.TrackUnderline(width, true);
        this.TrackLinkArea(width);
        this.csj = (ap)((double)this.csj + (double)width);
    }

    /// <summary>
    /// Returns false without moving when wrapping is off or the text rectangle fits. It returns
    /// true without moving when the wrap context reports the span blocked. Otherwise it moves the
    /// cursor to the x the wrap context supplies and returns true. RenderListLabel adds the
    /// non-first-line left indent after such a move.
    /// </summary>
    private bool SkipFloatingObstacle(double width)
    {
        if (!this.cry)
        {
            return false;
        }
        var wrapContext = this.GetWrapContext();
        var rect = new Rect((double)this.csj, (double)this.csi, width, this.csg.ixq.cau());
        double? nextX;
        bool blocked;
        if (wrapContext.frx(ref rect, out nextX, out blocked))
        {
            return false;
        }
        if (blocked)
        {
            return true;
        }
        this.csj = (ap)nextX.Value;
        return true;
    }

    /// <summary>
    /// Nothing is drawn when the highlight equals auf.mlb. Otherwise it fills the current line's
    /// full height at the cursor.
    /// </summary>
    private void DrawHighlight(auf highlight, ap width)
    {
        if (highlight != auf.mlb)
        {
            gb.cyq(this.kwa(), highlight, this.csj, this.csi, width, this.csg.ixq);
        }
    }

    /// <summary>
    /// Starts a zero-size link rectangle at the given corner. EndLinkArea supplies its width and
    /// height.
    /// </summary>
    private void BeginLinkArea(ap x, ap y)
    {
        this.cte = new md(x.cau(), y.cau(), 0, 0);
    }

    /// <summary>
    /// Sizes the rectangle from its start to the given right and bottom edges. It is cleared only
    /// if cto registered it, so a rectangle that could not be recorded remains in cte.
    /// </summary>
    private void EndLinkArea(fj link, ap right, ap bottom)
    {
        this.cte.evo(right.cau() - this.cte.evr());
        this.cte.evp(bottom.cau() - this.cte.evs());
        if (cto(link, this.cte, this.kwa(), this.kwd()))
        {
            this.cte = default(md);
        }
    }

    /// <summary>
    /// Registers link area x on the drawing target. It returns false only when y has no target. The
    /// area is converted through y.mes().ncb. Column kinds map b.cpi() through ab.cvv and skip
    /// values of zero or less. Offset kinds pass cpi directly to flo, and Distance kinds use flq.
    /// Any other kind records nothing but still returns true.
    /// </summary>
    public static bool cto(fj b, md x, aru y, fu ab)
    {
        var target = y.met();
        if (target == null)
        {
            return false;
        }
        var area = y.mes().ncb(x);
        switch (b.cpj())
        {
            case fi.Column:
            {
                var column = ab.cvv(b.cpi());
                if (column > 0)
                {
                    var region = new xo(area);
                    target.flo(region, column);
                }
                break;
            }
            case fi.Offset:
            {
                target.flo(new xo(area), b.cpi());
                break;
            }
            case fi.Distance:
            {
                target.flq(new xo(area), b.cpi());
                break;
            }
        }
        return true;
    }

    /// <summary>
    /// Keeps one link rectangle open while consecutive elements share the same enclosing link. A
    /// change closes the old rectangle at the current left edge and opens a new one. The line's
    /// last element closes at its right edge, so every link area is cut per line.
    /// </summary>
    private void TrackLinkArea(ap width)
    {
        var top = this.csi;
        var left = this.csj;
        var bottom = (ap)((double)top + (double)this.csg.ixq);
        var right = (ap)((double)left + (double)width);
        var link = this.FindEnclosingLinkElement();
        var changed = this.ctd != link;
        if (changed)
        {
            if (this.ctd != null)
            {
                this.EndLinkArea(this.ctd, left, bottom);
            }
            if (link != null)
            {
                this.BeginLinkArea(left, top);
            }
            this.ctd = link;
        }
        if (this.csl.ftm() == this.csn.ftm())
        {
            if (this.ctd != null)
            {
                this.EndLinkArea(this.ctd, right, bottom);
            }
            this.ctd = null;
        }
    }

    /// <summary>
    /// Baseline y within the current line. Since ComputeLineMetrics builds act as (total height,
    /// descent, height), the normal case is top + height - descent. For example, height 14 and
    /// descent 3 put the baseline 11 below the line top. The two flagged formats shift it with
    /// fz.cyf scaling.
    /// </summary>
    private ap GetBaselineY()
    {
        var metrics = this.csg;
        var y = this.csi;
        var format = this.GetCharacterFormat();
        var font = this.GetFont();
        if (format.oni())
        {
            y = (ap)((double)y + (double)metrics.ixs);
            y = (ap)((double)y - fz.cyf(this.GetFont()) * (double)fz.cyd(font));
        }
        else if (format.onh())
        {
            y = (ap)((double)y + fz.cyf(this.GetFont()) * (font.lld() - (double)fz.cyd(font)));
        }
        else
        {
            y = (ap)((double)y + ((double)metrics.ixs - (double)metrics.ixr));
        }
        return y;
    }

    private ajr GetTextBrush()
    {
        if (this.csl != null)
        {
            return fz.cye(this.GetCharacterFormat());
        }
        return null;
    }

    /// <summary>
    /// Prepares the render pass. It returns null when no lines were stored. cse says whether the
    /// first rendered line is the paragraph's first, and the vertical start skips the top border.
    /// It also reloads the inline-object layout cache kept with the lines by FinishMeasure, so
    /// rendering reuses the measured layouts.
    /// </summary>
    private awp BeginRender()
    {
        this.cru = LayoutPass.Document;
        var lines = this.kvn().lok();
        if (lines.fte() == 0)
        {
            return null;
        }
        this.cse = lines.fsw();
        var firstLine = lines.ftf();
        var bounds = this.kvn().kwk().czy();
        this.csi = (ap)((double)bounds.cyl() + (double)this.GetTopBorderWidth());
        var lineArea = bounds.cyk(this.csi, firstLine.fqk.ixq);
        awp pendingBlock = null;
        if (lineArea != null)
        {
            this.csj = lineArea.cyk();
        }
        this.csd = (ap)0;
        this.InitializeWrapBounds(bounds);
        this.csr = lines.fsv();
        return pendingBlock;
    }

    private void InitializeWrapBounds(agu bounds)
    {
        if (this.cry)
        {
            var wrapContext = this.GetWrapContext();
            var left = bounds.cyk().cau();
            var width = bounds.cym().cau();
            wrapContext.frx(left);
            wrapContext.fry(width);
        }
    }

    /// <summary>
    /// Prepares the measure pass and picks where to start. With no earlier lines, or an earlier
    /// layout that recorded no end element, it starts at the paragraph's first element as its first
    /// line. Otherwise it continues right after the previous layout's last line end. It returns
    /// false when not even the first line fits vertically in bounds.
    /// </summary>
    private bool BeginMeasure(agu bounds, rm previousLines)
    {
        this.cru = LayoutPass.Measure;
        // A width of double.MaxValue marks unbounded measuring. Advance and MeasureSpace then
        // track csz, and CommitLine tracks cta, for the natural width.
        this.csx = bounds.cym() == (ap)double.MaxValue;
        this.css = new List<acr>();
        if (previousLines == null || previousLines.fte() == 0)
        {
            this.kvn().lok().fsn = true;
            var iterator = new rn(this.kvl().cow());
            this.csl = iterator.ftp();
            this.cse = true;
        }
        else if (previousLines.fsu(true).fqg != null)
        {
            this.csl = previousLines.fsu(true).fqg.ftq();
            this.cse = false;
            this.kvn().lok().fsn = false;
        }
        else
        {
            this.kvn().lok().fsn = true;
            var iterator = new rn(this.kvl().cow());
            this.csl = iterator.ftp();
            this.cse = true;
        }
        // csm marks the first element of the current line. CommitLine compares it with csl to
        // detect that nothing fitted.
        this.csm = this.csl;
        this.csi = (ap)((double)bounds.cyl() + (double)this.GetTopBorderWidth());
        this.csh = bounds;
        this.csg = this.GetLineMetrics(true);
        var lineArea = this.csh.cyk(this.csi, this.csg.ixq);
        if (lineArea == null)
        {
            return false;
        }
        this.csj = (ap)((double)lineArea.cyk() + (double)this.GetLeftIndent());
        if (this.cse)
        {
            this.MeasureListLabel();
        }
        return true;
    }

    /// <summary>
    /// In the measure pass the list label is built from the list level's pattern, given a font
    /// fitting its first character (or a space when empty), and stored on the lines. The render
    /// pass reads that stored label, so both passes show the same text. The measure pass reports
    /// false for empty label text, and the render pass reports true for any stored label.
    /// </summary>
    private bool TryGetListLabel(out string text, out anv font, out bei format)
    {
        text = null;
        font = null;
        format = null;
        var lines = this.kvn().lok();
        if (this.cru == LayoutPass.Measure)
        {
            var paragraphFormat = this.kvl().cov();
            if (paragraphFormat.cqz())
            {
                var listItem = paragraphFormat.cqy();
                text = this.GetListLabelText(listItem);
                var labelFormat = listItem.fmz();
                format = labelFormat.onh(this.kwc().npg().ool().ooe(labelFormat.ono(), labelFormat.onk(), labelFormat.onj(), string.IsNullOrEmpty(text) ? ' ' : text[0]));
                font = fz.cyd(format, this.kwc().npg(), default(el), qi.ListLabel, this.kwc().nph());
                var label = new re(text, font, format);
                lines.fsu(label);
                return !string.IsNullOrEmpty(text);
            }
        }
        else
        {
            var label = lines.fst();
            if (label != null)
            {
                font = label.fre;
                text = label.frd;
                format = label.frf;
                return true;
            }
        }
        return false;
    }

    private static qp GetListLevel(qn listItem)
    {
        return listItem.fmy().fny()[listItem.fmx()];
    }

    private string GetListLabelText(qn listItem)
    {
        var level = GetListLevel(listItem);
        var pattern = level.fns();
        var levelIndex = listItem.fmx();
        return this.FormatListLabel(listItem.fmy(), pattern, levelIndex);
    }

    /// <summary>
    /// The evaluator state carries the list, the level index and this engine into dbo, which
    /// produces each placeholder's replacement.
    /// </summary>
    private string FormatListLabel(qq list, string pattern, int levelIndex)
    {
        var state = new MatchEvaluatorState();
        state.dbm = list;
        state.dbn = levelIndex;
        state.dbl = this;
        return PlaceholderRegex.Replace(pattern, new MatchEvaluator(state.dbo));
    }

    private ap GetLeftIndent()
    {
        return this.GetLeftIndent(true);
    }

    /// <summary>
    /// Left indent for the current line. A continuation line uses the plain left indent from the
    /// format. A first line adds the first-line indent, for example 36 + (-18) = 18. When the
    /// indent's mlp() holds on a list item and includeListPosition is true, the list level's number
    /// position is used instead. Callers placing text after a floating obstacle pass false.
    /// </summary>
    private ap GetLeftIndent(bool includeListPosition)
    {
        var format = this.kvl().cov();
        var indent = format.cqk(this.kwd().cvm);
        var leftIndent = (aui)indent.mlq();
        if (this.cse)
        {
            if (leftIndent.mlp() && format.cqz())
            {
                if (includeListPosition)
                {
                    return (ap)GetListNumberPosition(format.cqy());
                }
            }
            return (ap)((double)leftIndent + this.kvl().cov().cqq().mlq());
        }
        else
        {
            return new ap(leftIndent.mlq());
        }
    }

    private ap GetRightIndent()
    {
        var rightIndent = this.kvl().cov().cqj(this.kwd().cvm);
        return (ap)rightIndent.mlq();
    }

    /// <summary>
    /// Measure-pass entry point. Each element is measured in turn. NextRun moves on without
    /// counting as content, and Fit moves on and marks the line as started. DidNotFit and BreakPage
    /// commit the line, leaving csl on the element so it is retried on the next line. EosReached
    /// ends the loop. A next line with no vertical room turns the result into DidNotFitForPage and
    /// clears fso.
    /// </summary>
    public override void cto(agu b, rm x)
    {
        var lines = this.kvn().lok();
        if (!this.BeginMeasure(b, x))
        {
            lines.fsn = false;
            lines.fsu(this.csr);
            return;
        }
        lines.fso = true;
        var nothingPlaced = true;
        // ctb is true at a line's start. Advance then accepts a non-text element even when it is
        // too wide, so a too-wide shape is placed instead of failing on every line.
        this.ctb = true;
        var lastStatus = LayoutStatus.Fit;
        aub element = null;
        while (this.csl != null)
        {
            element = this.csl.ftm();
            var status = this.MeasureElement(element, false);
            switch (status)
            {
                case LayoutStatus.NextRun:
                {
                    this.csl = this.csl.ftq();
                    break;
                }
                case LayoutStatus.Fit:
                {
                    this.ctb = false;
                    nothingPlaced = false;
                    lastStatus = status;
                    this.csl = this.csl.ftq();
                    break;
                }
                case LayoutStatus.DidNotFit:
                case LayoutStatus.BreakPage:
                {
                    this.ctb = true;
                    nothingPlaced = false;
                    lastStatus = status;
                    // BreakPage means a floating obstacle blocked the rest of the line, so
                    // CommitLine may store an empty line instead of force-breaking the first
                    // element.
                    this.CommitLine(status == LayoutStatus.BreakPage);
                    if (!this.StartNextLine())
                    {
                        status = LayoutStatus.DidNotFitForPage;
                        lines.fso = false;
                    }
                    break;
                }
                case LayoutStatus.EosReached:
                {
                    nothingPlaced = false;
                    lines.fsq = true;
                    break;
                }
            }
            if (status == LayoutStatus.DidNotFitForPage)
            {
                lastStatus = status;
                lines.fso = false;
                break;
            }
            if (status == LayoutStatus.EosReached)
            {
                break;
            }
        }
        var isCollapsed = this.kvl().cov().crd();
        if (!isCollapsed && this.cry)
        {
            // A paragraph with no placed content on a page with floating objects measures an empty
            // string. An obstacle then pushes its empty line down, repeating until the line finds
            // room or the page runs out.
            if (nothingPlaced && this.GetWrapContext().fsb().Count > 0)
            {
                var emptyStatus = LayoutStatus.Fit;
                do
                {
                    emptyStatus = this.MeasureText(string.Empty);
                    if (emptyStatus == LayoutStatus.BreakPage)
                    {
                        lastStatus = emptyStatus;
                        this.CommitLine(true);
                        if (!this.StartNextLine())
                        {
                            emptyStatus = LayoutStatus.DidNotFitForPage;
                            lines.fso = false;
                        }
                    }
                }
                while (emptyStatus == LayoutStatus.BreakPage);
            }
        }
        if (lines.fsx() || this.HasOverflowingInlineObject())
        {
            // The final partial line is committed when the paragraph end lies in this layout or an
            // inline object overflowed. It is skipped when the last status was DidNotFit, which
            // already committed, unless the last element was a break. Collapsed paragraphs never
            // commit here.
            if (lastStatus != LayoutStatus.DidNotFit || IsBreak(element))
            {
                if (!isCollapsed)
                {
                    this.CommitLine(false);
                }
            }
        }
        this.FinishMeasure(isCollapsed);
    }

    private static bool IsBreak(aub element)
    {
        var special = element as aue;
        return special != null && special.mla() == acp.Br;
    }

    /// <summary>
    /// Writes the paragraph metrics after measuring: the widest advance, the keep flag, and spacing
    /// before and after only when this layout holds the first or last line. It also writes the
    /// first and last line heights, the natural widths in unbounded mode, and zero-size bounds at
    /// the area's origin for collapsed paragraphs. It then saves the inline-object layout cache
    /// with the lines for BeginRender.
    /// </summary>
    private void FinishMeasure(bool isCollapsed)
    {
        var metrics = this.kvn().kwk();
        var format = this.kvl().cov();
        var lines = this.kvn().lok();
        metrics.daa(this.maxAdvance);
        metrics.czt(format.cqt());
        if (lines.fsy())
        {
            // When fsy() holds, the czt flag is forced on for layouts with at most 1 line, or at
            // most 3 when fsp was set from crk in ctl.
            var minimumLines = 1;
            if (lines.fsp)
            {
                minimumLines = 3;
            }
            if (lines.fte() <= minimumLines)
            {
                metrics.czt(true);
            }
        }
        if (lines.fsw())
        {
            metrics.czw((ap)format.cri().mlq());
            metrics.czs(format.crb() ? agw.Page : default(agw));
        }
        else
        {
            metrics.czw((ap)0);
            metrics.czs(default(agw));
        }
        if (lines.fsx())
        {
            metrics.czx((ap)this.kvl().cov().crh().mlq());
            metrics.czs(this.kvl().cov().cqu());
        }
        else
        {
            metrics.czx((ap)0);
            metrics.czs(false);
        }
        if (lines.fte() > 0)
        {
            var firstHeight = lines.ftf().fqk.ixq;
            // With crk set, the first height covers the first two lines and the last height the
            // last two, when at least two lines exist.
            if (lines.fsw() && this.kvl().cov().crk() && lines.fte() >= 2)
            {
                firstHeight = (ap)((double)firstHeight + (double)lines.fsu(1).fqk.ixq);
            }
            metrics.czs(firstHeight);
            var lastHeight = lines.fsu(false).fqk.ixq;
            if (lines.fsx() && this.kvl().cov().crk() && lines.fte() >= 2)
            {
                lastHeight = (ap)((double)lastHeight + (double)lines.fsu(lines.fte() - 2).fqk.ixq);
            }
            metrics.czt(lastHeight);
        }
        if (this.csx)
        {
            lines.fsu(this.csz, this.cta);
        }
        if (isCollapsed)
        {
            metrics.czs((agu)new ga(this.csh.cyk(), this.csh.cyl(), (ap)0, (ap)0));
        }
        lines.fsu(this.csr);
    }

    /// <summary>
    /// Spaces do not add to csd when measured. Their width waits in pendingSpacing and joins the
    /// line width when the next content is placed, so trailing spaces never widen a committed line.
    /// TakePendingSpacing returns the total and clears it.
    /// </summary>
    private ap TakePendingSpacing()
    {
        var spacing = this.pendingSpacing;
        this.pendingSpacing = (ap)0;
        return spacing;
    }

    private void AddPendingSpacing(ap spacing)
    {
        this.pendingSpacing = (ap)((double)this.pendingSpacing + (double)spacing);
    }

    /// <summary>
    /// Dispatches an element to its measuring step. skipFloating is true only during look-ahead, so
    /// no floating object is placed then. Unmatched elements count as Fit without moving the
    /// cursor.
    /// </summary>
    private LayoutStatus MeasureElement(aub element, bool skipFloating)
    {
        if (element is aqf)
        {
            if (this.IsSpace(element))
            {
                return this.MeasureSpace();
            }
            else if (this.IsOptionalHyphen(element))
            {
                return this.MeasureOptionalHyphen();
            }
            else
            {
                return this.MeasureText(element as aqf);
            }
        }
        else
        {
            if (element is aue)
            {
                return this.MeasureSpecialCharacter(element as aue);
            }
            else if (element is bed)
            {
                return this.MeasureField(element as bed);
            }
            else if (element is bee)
            {
                return this.MeasureField(element as bee);
            }
            else if (element is beh)
            {
                return this.MeasureField(element as beh);
            }
            else if (element is beg)
            {
                return this.MeasureField(element as beg);
            }
            else if (element is ayq)
            {
                return this.MeasureMarker(element as ayq);
            }
            else if (element is bef)
            {
                return this.MeasureField(element as bef);
            }
            else if (element is qu)
            {
                return this.MeasureInlineObject(element as qu, skipFloating);
            }
        }
        return LayoutStatus.Fit;
    }

    private LayoutStatus MeasureInlineObject(qu shape, bool skipFloating)
    {
        if (!shape.fpa())
        {
            return this.MeasureInlineShape();
        }
        return this.PlaceFloatingObject(shape, skipFloating);
    }

    /// <summary>
    /// Places a floating shape through the page's wrap context. An already-placed shape is only
    /// marked and skipped. A new one is laid out against the bounds size, positioned from the
    /// cursor and area origin by rd, and added to the wrap context.
    /// </summary>
    private LayoutStatus PlaceFloatingObject(qu shape, bool skipFloating)
    {
        if (skipFloating || !this.cry)
        {
            return LayoutStatus.Fit;
        }
        var wrapContext = this.GetWrapContext();
        foreach (var existing in wrapContext.fsb())
        {
            if (existing.dat() == shape)
            {
                existing.dap(true);
                return LayoutStatus.NextRun;
            }
        }
        var layout = ge.daq(shape, this.kwa(), this.kwc(), this.kwd(), new Rect(0, 0, this.csh.cym().cau(), this.csh.cyn().cau()));
        var placement = new rd(shape, layout.daz().Size, wrapContext, this.GetPageIndex(), new Point((double)this.csj, (double)this.csi), new Point((double)this.csh.cyk(), (double)this.csh.cyl()));
        layout.daq(new Point(placement.fqz(), placement.fra()));
        wrapContext.fsb().Add(layout);
        // If the placed object starts above the current line top, or reaches into the current line
        // while lying to the right of the cursor, the layout is flagged and EosReached ends the
        // measure loop.
        if ((double)this.csi > placement.fra() || (double)this.csi + (double)this.csg.ixq > placement.fra() && (double)this.csj < placement.fqz())
        {
            layout.daq(true);
            return LayoutStatus.EosReached;
        }
        return LayoutStatus.NextRun;
    }

    private LayoutStatus MeasureInlineShape()
    {
        var width = (ap)this.GetInlineObjectLayout().dbf().Width;
        return this.Advance(width, true, false);
    }

    private bool IsText(aub element)
    {
        return element is aqf && !this.IsOptionalHyphen(element) && !this.IsSpace(element);
    }

    private bool IsTextOrField(aub element)
    {
        return this.IsText(element) || this.IsField(element);
    }

    /// <summary>
    /// Markers take no width. They only record their nnl value in the counters through cvt.
    /// </summary>
    private LayoutStatus MeasureMarker(ayq marker)
    {
        this.kwd().cvt(marker.nnl());
        return LayoutStatus.NextRun;
    }

    /// <summary>
    /// Every field kind sets csp so its line is remeasured at render time, because GetFieldText can
    /// return different text in the two passes.
    /// </summary>
    private LayoutStatus MeasureField(bef field)
    {
        this.csp = true;
        var text = this.GetFieldText(field);
        return this.MeasureText(text);
    }

    private LayoutStatus MeasureField(bed field)
    {
        this.csp = true;
        var text = this.GetFieldText(field);
        return this.MeasureText(text);
    }

    private LayoutStatus MeasureField(bee field)
    {
        this.csp = true;
        var text = this.GetFieldText(field);
        return this.MeasureText(text);
    }

    private LayoutStatus MeasureField(beh field)
    {
        this.csp = true;
        var text = this.GetFieldText(field);
        return this.MeasureText(text);
    }

    private LayoutStatus MeasureField(beg field)
    {
        this.csp = true;
        var text = this.GetFieldText(field);
        return this.MeasureText(text);
    }

    private LayoutStatus MeasureText(string text)
    {
        var width = this.MeasureString(text);
        return this.Advance(width, false, false);
    }

    /// <summary>
    /// True in the render pass for justified paragraphs until the line's last tab has been passed.
    /// Widths measured then are left out of csb and csd, so those totals cover only the justified
    /// region GetSpaceWidth divides.
    /// </summary>
    private bool DefersWidthToJustify()
    {
        return this.cru == LayoutPass.Document && this.kvl().cov().cqj() == fk.Justify && !this.csu;
    }

    public bool cuq()
    {
        var format = this.kvl().cov();
        return format.cqm();
    }

    public bool cur()
    {
        var format = this.kvl().cov();
        return format.cqn();
    }

    /// <summary>
    /// Places one item of the given width on the current line. The loop first finds vertical room
    /// and, with wrapping, asks the wrap context whether the rectangle at the cursor is free. When
    /// it is not, the cursor jumps past the obstacle and retries, or the line breaks with
    /// BreakPage. Once clear, the item is accepted and the totals updated, or DidNotFit is
    /// returned.
    /// </summary>
    private LayoutStatus Advance(ap width, bool includeInlineObject, bool addIndentAfterObstacle)
    {
        var metrics = this.GetLineMetrics(includeInlineObject);
        ga lineArea;
        while (true)
        {
            lineArea = this.csh.cyk(this.csi, (ap)((double)metrics.ixq + (double)this.GetBottomBorderWidth()));
            if (lineArea == null)
            {
                // No line area for the line height plus any bottom border means the page is full.
                return LayoutStatus.DidNotFitForPage;
            }
            if (!this.cry)
            {
                break;
            }
            var wrapContext = this.GetWrapContext();
            var rect = new Rect((double)this.csj, (double)this.csi, width.cau(), metrics.ixq.cau());
            double? nextX;
            bool blocked;
            if (wrapContext.frx(ref rect, out nextX, out blocked))
            {
                break;
            }
            if (blocked)
            {
                // A blocked line still extends csb to the wrap context's right extent, fry() +
                // frz(), measured from the cursor.
                this.csb = (ap)((double)this.csb + (wrapContext.fry() + wrapContext.frz() - (double)this.csj));
                this.lastAdvance = width;
                return LayoutStatus.BreakPage;
            }
            this.csj = (ap)nextX.Value;
            if (addIndentAfterObstacle)
            {
                this.csj = (ap)((double)this.csj + (double)this.GetLeftIndent(false));
            }
            // After jumping past an obstacle, an item that now runs past the right limit breaks
            // the line at the obstacle instead of wrapping normally.
            if (this.cuq() && (double)this.csj + (double)width > (double)lineArea.cyk() + (double)lineArea.cym() - (double)this.GetRightIndent() + (double)alr.kvr)
            {
                return LayoutStatus.BreakPage;
            }
        }
        // Accepted if the line has not started and the element is not a text run, if there is no
        // right-edge limit (cuq false), or if it fits. For example, with area 0 to 150, right
        // indent 20 and cursor 100, a 25-wide item ends at 125 <= 130 and fits.
        if (this.ctb && (this.csl == null || !(this.csl.ftm() is aqf)) || !this.cuq() || (double)this.csj + (double)width <= (double)lineArea.cyk() + (double)lineArea.cym() - (double)this.GetRightIndent() + (double)alr.kvr)
        {
            this.lastAdvance = width;
            this.csj = (ap)((double)this.csj + (double)width);
            if (!this.DefersWidthToJustify())
            {
                this.csb = (ap)((double)this.csb + (double)width);
            }
            if ((double)this.pendingSpacing > 0 && !this.DefersWidthToJustify())
            {
                // Waiting space width becomes a space count. For example, 8 units of pending
                // spacing with a 4-wide space adds 2 to csc.
                this.csc = this.csc + (int)Math.Round(this.pendingSpacing.cau() / this.MeasureString(bd.cdl(-591477418)).cau());
            }
            if (!this.DefersWidthToJustify())
            {
                this.csd = (ap)((double)this.csd + ((double)width + (double)this.TakePendingSpacing()));
            }
            this.csg = metrics;
            // maxAdvance keeps the widest single item measured, and FinishMeasure reports it.
            this.maxAdvance = (ap)Math.Max((double)this.maxAdvance, (double)width);
            if (this.csx)
            {
                var extent = (double)width + this.GetMeasuredLineExtra();
                if (extent > this.csz)
                {
                    this.csz = extent;
                }
            }
            return LayoutStatus.Fit;
        }
        else
        {
            this.lastAdvance = width;
            return LayoutStatus.DidNotFit;
        }
    }

    /// <summary>
    /// Content box for background and borders. The left edge is the area left plus left indent,
    /// moved further left by a negative first-line indent, and the right edge is the area right
    /// minus right indent. Top and bottom are pulled in by the border widths only when this layout
    /// holds the paragraph's first or last line.
    /// </summary>
    private agu GetBorderBounds()
    {
        var bounds = this.kvn().kwk().czy();
        var format = this.kvl().cov();
        var left = (ap)((double)bounds.cyk() + (double)format.cqk(this.kwd().cvm));
        if ((double)format.cqq() < 0)
        {
            left = (ap)((double)left + (double)format.cqq());
        }
        var top = bounds.cyl();
        var bottom = (ap)((double)bounds.cyl() + (double)bounds.cyn());
        var right = (ap)((double)bounds.cyk() + (double)bounds.cym() - (double)format.cqj(this.kwd().cvm));
        if (this.kvl().cov().cqp())
        {
            var borders = format.cqo();
            var painter = new agx(borders, this.kwa());
            if (this.kvn().lok().fsw())
            {
                top = (ap)((double)top + (double)painter.jon(aua.Top));
            }
            if (this.kvn().lok().fsx())
            {
                bottom = (ap)((double)bottom - (double)painter.jon(aua.Bottom));
            }
        }
        return new ga(left, top, (ap)((double)right - (double)left), (ap)((double)bottom - (double)top));
    }

    private void DrawBackground()
    {
        if (!this.kvl().cov().crg())
        {
            return;
        }
        var bounds = this.GetBorderBounds();
        gb.cyq(this.kwa(), this.kvl().cov().crf(), bounds.cyk(), bounds.cyl(), bounds.cym(), bounds.cyn());
    }

    /// <summary>
    /// Side borders are drawn just outside the content box and lengthened by the top and bottom
    /// widths so corners meet. Top and bottom borders span the widened box and appear only on the
    /// paragraph's first and last lines.
    /// </summary>
    private void DrawBorders()
    {
        if (!this.kvl().cov().cqp())
        {
            return;
        }
        var bounds = this.GetBorderBounds();
        var left = bounds.cyk();
        var top = bounds.cyl();
        var bottom = (ap)((double)bounds.cyl() + (double)bounds.cyn());
        var right = (ap)((double)bounds.cyk() + (double)bounds.cym());
        var borders = this.kvl().cov().cqo();
        var painter = new agx(borders, this.kwa());
        var leftWidth = painter.jon(aua.Left);
        var rightWidth = painter.jon(aua.Right);
        var topWidth = painter.jon(aua.Top);
        var bottomWidth = painter.jon(aua.Bottom);
        if ((double)leftWidth > 0)
        {
            left = (ap)((double)left - (double)leftWidth);
            painter.jon(aua.Left, left, (ap)((double)top - (double)topWidth), (ap)((double)bottom - (double)top + (double)topWidth + (double)bottomWidth));
        }
        if ((double)rightWidth > 0)
        {
            painter.jon(aua.Right, right, (ap)((double)top - (double)topWidth), (ap)((double)bottom - (double)top + (double)topWidth + (double)bottomWidth));
            right = (ap)((double)right + (double)rightWidth);
        }
        if (this.kvn().lok().fsw() && (double)topWidth > 0)
        {
            top = (ap)((double)top - (double)topWidth);
            painter.joo(aua.Top, left, top, (ap)((double)right - (double)left));
        }
        if (this.kvn().lok().fsx() && (double)bottomWidth > 0)
        {
            painter.joo(aua.Bottom, left, bottom, (ap)((double)right - (double)left));
        }
    }

    /// <summary>
    /// Measures with the shared string format that includes trailing spaces, so a lone space has
    /// real width, then applies ScaleWidth.
    /// </summary>
    private ap MeasureString(string text)
    {
        var font = this.GetFont();
        var width = (ap)this.kwa().mec(text, font, GetStringFormat()).exe();
        var format = this.GetCharacterFormat();
        width = this.ScaleWidth(font, width, format);
        return width;
    }

    /// <summary>
    /// Flagged character formats (oni or onh) scale by fz.cyf for the font, and a line shrunk by
    /// FitWidth scales by fontScale. This keeps measured widths in step with GetRenderFont.
    /// </summary>
    private ap ScaleWidth(anv font, ap width, bei format)
    {
        if (format.oni() || format.onh())
        {
            width = (ap)((double)width * fz.cyf(font));
        }
        if (this.cur() && this.fontScale != 1)
        {
            width = (ap)((double)width * this.fontScale);
        }
        return width;
    }

    /// <summary>
    /// Draws the stored list label at the first line's start, moving past a floating obstacle if
    /// needed. The cursor then moves by the first recorded tab, which MeasureListLabel added, and
    /// csv marks where justification may begin.
    /// </summary>
    private void RenderListLabel()
    {
        string text = default(string);
        anv font = default(anv);
        bei format = default(bei);
        if (this.TryGetListLabel(out text, out font, out format))
        {
            var width = this.kwa().mec(text, font, GetStringFormat()).exe();
            if (this.SkipFloatingObstacle(width))
            {
                this.csj = (ap)((double)this.csj + (double)this.GetLeftIndent(false));
            }
            var brush = fz.cye(format);
            this.kwa().mec(text, font, brush, (double)this.csj, (double)this.GetBaselineY());
            this.csj = (ap)((double)this.csj + width);
            var tab = this.NextTabInfo();
            this.csj = (ap)((double)this.csj + (double)tab.ixj);
            this.csv = this.csj;
        }
    }

    /// <summary>
    /// Measures the label width into csy for the indent totals and advances by it, adding the left
    /// indent if an obstacle moves it. The following MeasureTab(true) records the gap before the
    /// text as the line's first tab entry.
    /// </summary>
    private void MeasureListLabel()
    {
        string text = default(string);
        anv font = default(anv);
        bei format = default(bei);
        if (this.TryGetListLabel(out text, out font, out format))
        {
            this.csy = this.kwa().mec(text, font, GetStringFormat()).exe();
            this.Advance((ap)this.csy, false, true);
            this.MeasureTab(true);
        }
    }

    private LayoutStatus MeasureSpecialCharacter(aue element)
    {
        switch (element.mla())
        {
            case acp.Br:
            {
                return this.MeasureLineBreak();
            }
            case acp.Tab:
            {
                return this.MeasureTab(false);
            }
            default:
            {
                throw new InvalidOperationException();
            }
        }
    }

    /// <summary>
    /// A space fits if it stays within the line area's right edge plus tolerance. Unlike Advance,
    /// this check does not subtract the right indent, so trailing spaces may run into it. A space
    /// at the start of a continuation line is dropped as NextRun. An accepted space moves the
    /// cursor but adds its width only to pendingSpacing.
    /// </summary>
    private LayoutStatus MeasureSpace()
    {
        this.lastAdvance = (ap)0;
        var width = this.MeasureString(bd.cdl(-591477418));
        var metrics = this.GetLineMetrics(false);
        var lineArea = this.csh.cyk(this.csi, (ap)((double)metrics.ixq + (double)this.GetBottomBorderWidth()));
        if (lineArea == null)
        {
            return LayoutStatus.DidNotFitForPage;
        }
        if (this.csj == this.GetLineStartX() && !this.cse)
        {
            return LayoutStatus.NextRun;
        }
        if (!this.cuq() || (double)width + (double)this.csj <= (double)lineArea.cyk() + (double)lineArea.cym() + (double)alr.kvr)
        {
            this.csj = (ap)((double)this.csj + (double)width);
            this.csg = metrics;
            this.AddPendingSpacing(width);
            if (this.csx)
            {
                var extent = (double)width + this.GetMeasuredLineExtra();
                if (extent > this.csz)
                {
                    this.csz = extent;
                }
            }
            return LayoutStatus.Fit;
        }
        return LayoutStatus.DidNotFit;
    }

    /// <summary>
    /// A break ends the line only when the right-edge limit (cuq) is on. In the measure pass the
    /// iterator steps past the break first, because the caller does not advance on DidNotFit. The
    /// committed line then ends at the break and the next one starts after it.
    /// </summary>
    private LayoutStatus MeasureLineBreak()
    {
        if (this.cru != LayoutPass.Document && this.cuq())
        {
            this.csl = this.csl.ftq();
        }
        if (!this.cuq())
        {
            return LayoutStatus.Fit;
        }
        this.lastAdvance = (ap)0;
        return LayoutStatus.DidNotFit;
    }

    private LayoutStatus MeasureText(aqf run)
    {
        return this.MeasureText(run.lrh());
    }

    /// <summary>
    /// Decides whether the line breaks at an optional hyphen between two text or field elements. If
    /// the next element still fits, the hyphen stays invisible. Otherwise the line ends at the
    /// hyphen with its width added when the hyphen fits, or when the previous element began the
    /// line. If the hyphen does not fit, the previous element's width and any preceding space are
    /// removed and the line ends before that element.
    /// </summary>
    private LayoutStatus MeasureOptionalHyphen()
    {
        if (this.csl.ftm() == this.csm.ftm())
        {
            return LayoutStatus.Fit;
        }
        var next = this.csl.ftq();
        var previous = this.csl.ftr();
        if (next == null || !this.IsTextOrField(previous.ftm()) || !this.IsTextOrField(next.ftm()))
        {
            return LayoutStatus.Fit;
        }
        rn savedIterator;
        int savedSpaceCount;
        ap savedWidth;
        ap savedX;
        ap savedLineWidth;
        ap savedSpacing;
        this.SaveState(out savedIterator, out savedSpaceCount, out savedWidth, out savedX, out savedLineWidth, out savedSpacing);
        this.csl = next;
        // lastAdvance is saved separately because the snapshot leaves it out, and the trimming
        // branch below needs the previous element's advance.
        var savedAdvance = this.lastAdvance;
        var status = this.MeasureElement(next.ftm(), false);
        this.RestoreState(savedIterator, savedSpaceCount, savedWidth, savedX, savedLineWidth, savedSpacing);
        this.lastAdvance = savedAdvance;
        if (status == LayoutStatus.Fit)
        {
            return LayoutStatus.Fit;
        }
        this.RestoreState(savedIterator, savedSpaceCount, savedWidth, savedX, savedLineWidth, savedSpacing);
        var lineArea = this.csh.cyk(this.csi, this.csg.ixq);
        var hyphenWidth = this.MeasureString(bd.cdl(-591432117));
        if ((double)savedX + (double)hyphenWidth <= (double)lineArea.cyk() + (double)lineArea.cym() + (double)alr.kvr || previous.ftm() == this.csm.ftm())
        {
            if (!this.DefersWidthToJustify())
            {
                this.csb = (ap)((double)this.csb + (double)hyphenWidth);
                this.csd = (ap)((double)this.csd + (double)hyphenWidth);
            }
            // csl moves to the element after the hyphen, so CommitLine ends the line at the hyphen
            // and the next line begins after it.
            this.csl = next;
            return LayoutStatus.DidNotFit;
        }
        else
        {
            this.csb = (ap)((double)this.csb - (double)this.lastAdvance);
            this.csd = (ap)((double)this.csd - (double)this.lastAdvance);
            this.csd = (ap)((double)this.csd - (double)this.GetPrecedingSpaceWidth(previous));
            // csl moves back to the previous element, so the committed line ends before it and
            // that element is retried on the next line.
            this.csl = previous;
            return LayoutStatus.DidNotFit;
        }
    }

    /// <summary>
    /// Width of the space directly before the given element, skipping markers. It is zero when
    /// there is no such space or it sits at a line boundary. csl is borrowed for
    /// IsSpaceAtLineBoundary and restored.
    /// </summary>
    private ap GetPrecedingSpaceWidth(rn element)
    {
        var width = (ap)0;
        var savedIterator = this.csl;
        this.csl = element.ftr();
        while (this.csl != null)
        {
            if (this.csl.ftm() is ayq)
            {
                this.csl = this.csl.ftr();
                continue;
            }
            if (this.IsSpace(this.csl.ftm()) && !this.IsSpaceAtLineBoundary())
            {
                width = this.GetSpaceWidth();
            }
            break;
        }
        this.csl = savedIterator;
        return width;
    }

    /// <summary>
    /// Runs when nothing fitted on a line. A text run is cut after its longest prefix that fits the
    /// line area's width, and the remainder is inserted into the document as a new run after it.
    /// For example, "abcdef" where only "abcd" fits becomes "abcd" followed by "ef". If no
    /// character fits, no split happens. An inline object keeps its full width. Either way the
    /// iterator and vertical cursor pass this line.
    /// </summary>
    private void ForceBreakFirstElement()
    {
        var run = this.csl.ftm() as aqf;
        if (run != null)
        {
            var text = run.lrh();
            var available = this.csh.cyk(this.csi, this.csg.ixq).cym();
            var fittingWidth = (ap)0;
            var length = 1;
            for (; length <= text.Length; ++length)
            {
                var width = this.MeasureString(text.Substring(0, length));
                if (width.cat() > available.cat())
                {
                    // Widths are set only when some prefix overflowed. If the whole run fits, csb
                    // and csd are left as they were.
                    this.csb = this.csd = fittingWidth;
                    break;
                }
                fittingWidth = width;
            }
            length = length - 1;
            if (length != 0)
            {
                var parent = run.mku() as fh;
                run.lrh(text.Substring(0, length));
                parent.nmy(((aym<aub>)parent).nmu(run) + 1, new aqf(text.Substring(length)));
            }
        }
        else
        {
            var layout = this.GetInlineObjectLayout();
            if (layout != null)
            {
                this.csb = this.csd = (ap)layout.dbf().Width;
            }
        }
        this.csl = this.csl.ftq();
        this.csi = (ap)((double)this.csi + (double)this.csg.ixq);
        this.csg = default(act);
    }

    /// <summary>
    /// Prepares the next line after a commit, returning false when the area has no room at csi for
    /// the current line height plus bottom border. cse is cleared before GetLineStartX so the new
    /// line gets the continuation indent. The start x is computed before csi moves down.
    /// </summary>
    private bool StartNextLine()
    {
        this.css = new List<acr>();
        this.cst = null;
        this.csv = (ap)0;
        if (this.csh.cyk(this.csi, (ap)((double)this.csg.ixq + (double)this.GetBottomBorderWidth())) == null)
        {
            return false;
        }
        this.cse = false;
        this.csj = this.GetLineStartX();
        this.csi = (ap)((double)this.csi + (double)this.csg.ixq);
        this.csg = default(act);
        this.csg = this.GetLineMetrics(false);
        this.csm = this.csl;
        this.csc = 0;
        this.csb = (ap)0;
        this.csd = (ap)0;
        return true;
    }

    /// <summary>
    /// Stores the finished line. Its bounds are unioned into the paragraph bounds, including the
    /// top border strip on a first line and any bottom border strip. A line where nothing fitted is
    /// force-broken unless an obstacle caused the break. The line record keeps start and end
    /// elements, widths, space count, metrics, tabs, the remeasure flag and the last-tab element.
    /// </summary>
    private void CommitLine(bool breakBeforeObstacle)
    {
        var spacing = this.TakePendingSpacing();
        var topBorder = this.GetTopBorderWidth();
        var lineBounds = (double)topBorder > 0 ? this.csh.cyk(this.csh.cyl(), topBorder) : this.kvn().kwk().czy();
        lineBounds = lineBounds == null ? this.csh.cyk(this.csi, this.csg.ixq) : lineBounds.cyk((agu)this.csh.cyk(this.csi, this.csg.ixq));
        var bottomBorder = this.GetBottomBorderWidth();
        if ((double)bottomBorder > 0)
        {
            lineBounds = lineBounds.cyk((agu)this.csh.cyk((ap)((double)this.csi + (double)this.csg.ixq), bottomBorder));
        }
        var metrics = this.csg;
        if (this.csm != null && this.csm == this.csl && !breakBeforeObstacle)
        {
            this.ForceBreakFirstElement();
        }
        this.kvn().kwk().czs(lineBounds);
        // An obstacle break with nothing placed stores an empty line with null start and end,
        // leaving the element to be retried lower down.
        var emptyLine = breakBeforeObstacle && this.csm == this.csl;
        // The line ends at the element before csl, or at the paragraph's last element when
        // measuring ran off the end.
        var line = new rb(!emptyLine ? this.csm : null, !emptyLine ? (this.csl == null ? new rn(this.kvl().cow()).fto() : this.csl.ftr()) : null, this.csb, this.csd, this.csc, metrics, this.css, this.csp, this.cst);
        this.kvn().lok().fsu(line);
        this.lastAdvance = (ap)0;
        this.csp = false;
        // An all-space line reports its pending spacing as width, and cta keeps the widest line
        // including indents and label width for unbounded measuring.
        var lineWidth = (double)line.fqi > 0 ? (double)line.fqi : (double)spacing;
        var totalWidth = lineWidth + this.GetLineIndentTotal();
        if (totalWidth > this.cta)
        {
            this.cta = totalWidth;
        }
    }

    /// <summary>
    /// The top border counts only on the paragraph's first line and only when borders are set.
    /// </summary>
    private ap GetTopBorderWidth()
    {
        var format = this.kvl().cov();
        if (!this.cse || !format.cqp())
        {
            return (ap)0;
        }
        var painter = new agx(format.cqo(), this.kwa());
        return painter.jon(aua.Top);
    }

    private bool IsLastElement()
    {
        return this.csl.ftl();
    }

    /// <summary>
    /// The bottom border counts for the line holding the last element in the measure pass, or for
    /// the final stored line in the render pass.
    /// </summary>
    private ap GetBottomBorderWidth()
    {
        if (this.cru == LayoutPass.Measure && (this.csl == null || this.IsLastElement()) || this.cru == LayoutPass.Document && this.csf)
        {
            var format = this.kvl().cov();
            if (format.cqp())
            {
                return new agx(format.cqo(), this.kwa()).jon(aua.Bottom);
            }
        }
        return (ap)0;
    }

    /// <summary>
    /// True only when the current element is a non-floating inline object, not at the line's start,
    /// and GetLineMetrics found it too tall for the remaining area (cth).
    /// </summary>
    private bool HasOverflowingInlineObject()
    {
        if (this.csl == null)
        {
            return false;
        }
        if (this.csl.ftm() == this.csm.ftm())
        {
            return false;
        }
        var layout = this.GetInlineObjectLayout();
        if (layout == null)
        {
            return false;
        }
        return this.cth;
    }

    /// <summary>
    /// Line metrics for the current element, merged with the line so far. An inline object that
    /// leaves no room sets cth. If it begins the line in a paragraph whose grandparent is an fo and
    /// kvt is set, the line is squeezed into the remaining height instead. For example, 100
    /// remaining with metrics (150, d, 140) gives (100, d, 90), and the layout gets the new 90 - d
    /// offset.
    /// </summary>
    private act GetLineMetrics(bool includeInlineObject)
    {
        var font = this.GetFont();
        var metrics = this.CombineLineMetrics(font, includeInlineObject);
        var layout = includeInlineObject ? this.GetInlineObjectLayout() : null;
        if (layout != null && this.csh.cyk(this.csi, (ap)((double)metrics.ixq + (double)this.GetBottomBorderWidth())) == null)
        {
            this.cth = true;
            if (this.csl.ftm() == this.csm.ftm() && this.kvl().mku().mku() is fo && this.kvt)
            {
                var height = (double)this.csh.cyl() - (double)this.csi + (double)this.csh.cyn() - (double)this.GetBottomBorderWidth();
                var descent = metrics.ixq.cau() - metrics.ixs.cau();
                metrics = new act((ap)height, metrics.ixr, (ap)(height - descent));
                layout.daq((double)metrics.ixs - (double)metrics.ixr);
            }
        }
        return metrics;
    }

    /// <summary>
    /// Each field takes the maximum of the new element's metrics and the line's current csg, so a
    /// line grows to its tallest item. StartNextLine clears csg so heights do not carry over.
    /// </summary>
    private act CombineLineMetrics(anv font, bool includeInlineObject)
    {
        var metrics = ComputeLineMetrics(this.kvl().cov(), font, includeInlineObject ? this.GetInlineObjectLayout() : null, (double)this.csg.ixr);
        return new act((ap)Math.Max((double)metrics.ixq, (double)this.csg.ixq), (ap)Math.Max((double)metrics.ixr, (double)this.csg.ixr), (ap)Math.Max((double)metrics.ixs, (double)this.csg.ixs));
    }

    /// <summary>
    /// With no inline object, the height is the font height and the descent comes from the font. An
    /// object lifts the height to the current descent plus the object's height, with zero descent
    /// of its own. The Exactly rule fixes the height at the format's value. Extra spacing goes only
    /// into the first (total) field.
    /// </summary>
    private static act ComputeLineMetrics(fl format, anv font, ge inlineLayout, double currentDescent)
    {
        var descent = inlineLayout == null ? fz.cyd(font) : (ap)0;
        var fontHeight = font.llc();
        var height = format.cqx() == fp.Exactly ? format.cqw().mlq() : inlineLayout == null ? fontHeight : Math.Max(fontHeight, currentDescent + (double)inlineLayout.dbg());
        var extraSpacing = GetExtraLineSpacing(format.cqx(), (double)format.cqw(), fontHeight);
        return new act((ap)(height + extraSpacing), descent, (ap)height);
    }

    /// <summary>
    /// Extra space added below a line for each spacing rule. For font height 12: Single 0,
    /// OnePtFive 6, Double 12, Multiple 1.15 gives 1.8, AtLeast 16 gives 4 and AtLeast 10 gives 0,
    /// Exactly 0. Unknown rules throw.
    /// </summary>
    private static double GetExtraLineSpacing(fp rule, double value, double fontHeight)
    {
        switch (rule)
        {
            case fp.Single:
            {
                return 0;
            }
            case fp.OnePtFive:
            {
                return 0.5 * fontHeight;
            }
            case fp.Double:
            {
                return fontHeight;
            }
            case fp.Multiple:
            {
                return (value - 1) * fontHeight;
            }
            case fp.AtLeast:
            {
                return Math.Max(fontHeight, value) - fontHeight;
            }
            case fp.Exactly:
            {
                return 0;
            }
            default:
            {
                throw new NotSupportedException();
            }
        }
    }

    /// <summary>
    /// Character format for the current element: its grandparent's if that is a bej, else the
    /// nearest bej sibling before it, then after it. It falls back to the paragraph's cqs and then
    /// the document default.
    /// </summary>
    private bei FindCharacterFormat()
    {
        if (this.csl != null)
        {
            var container = ayo.nna(ayo.nna(this.csl.ftm())) as bej;
            if (container != null)
            {
                return container.onx();
            }
            var parent = ayo.nna(this.csl.ftm()) as fh;
            if (parent != null)
            {
                var index = ((aym<aub>)parent).nmu(this.csl.ftm());
                var siblingIndex = index - 1;
                while (siblingIndex >= 0)
                {
                    var sibling = parent.nmv(siblingIndex) as bej;
                    if (sibling != null)
                    {
                        return sibling.onx();
                    }
                    siblingIndex--;
                }
                siblingIndex = index + 1;
                while (siblingIndex < parent.nmu())
                {
                    var sibling = parent.nmv(siblingIndex) as bej;
                    if (sibling != null)
                    {
                        return sibling.onx();
                    }
                    siblingIndex++;
                }
            }
        }
        return this.kvl().cov().cqs() ?? this.kwc().now.nmm();
    }

    private anv CreateFont()
    {
        var format = this.GetCharacterFormat();
        return fz.cyd(format, this.kwc().npg(), this.kwa().med(), this.kwa().mee(), this.kwc().nph());
    }

    /// <summary>
    /// The format is cached by reference, and a different format clears the cached font so GetFont
    /// rebuilds it. GetFont also rebuilds when the found format differs from the cached one.
    /// </summary>
    private bei GetCharacterFormat()
    {
        var format = this.FindCharacterFormat();
        if (!object.ReferenceEquals(format, this.crz))
        {
            this.csa = null;
            this.crz = format;
        }
        return this.crz;
    }

    private anv GetFont()
    {
        if (this.csa == null || !object.ReferenceEquals(this.FindCharacterFormat(), this.crz))
        {
            this.csa = this.CreateFont();
        }
        return this.csa;
    }

    /// <summary>
    /// Keeps one underline segment open while the pen stays equal, as UnderlineChanged judges. A
    /// change draws the old segment up to the cursor and starts a new one there. The line's last
    /// element closes the segment at its right edge, so underlines never span lines.
    /// </summary>
    private void TrackUnderline(ap width, bool isText)
    {
        lw pen = this.CreateUnderlinePen(isText);
        var changed = this.UnderlineChanged(pen);
        if (changed)
        {
            if (this.cti != null)
            {
                this.DrawUnderline(this.cti, this.csj);
            }
            if (pen != null)
            {
                this.SetUnderlineStart(this.csj);
            }
            this.cti = pen;
        }
        if (this.csl.ftm() == this.csn.ftm())
        {
            if (this.cti != null)
            {
                this.DrawUnderline(this.cti, (ap)((double)this.csj + (double)width));
            }
            this.cti = null;
        }
    }

    private void SetUnderlineStart(ap x)
    {
        this.ctj = x;
    }

    private void DrawUnderline(lw pen, ap endX)
    {
        // The underline sits 0.55 times the line descent below the baseline. Double-closed pens
        // draw two lines offset up and down by pen.etu().
        var y = this.GetBaselineY();
        y = (ap)((double)y + 0.55 * (double)this.csg.ixr);
        if (pen.ety() == anu.DoubleClosed)
        {
            this.kwa().mec(pen, (double)this.ctj, (double)y - pen.etu(), (double)endX, (double)y - pen.etu());
            this.kwa().mec(pen, (double)this.ctj, (double)y + pen.etu(), (double)endX, (double)y + pen.etu());
        }
        else
        {
            this.kwa().mec(pen, (double)this.ctj, (double)y, (double)endX, (double)y);
        }
    }

    /// <summary>
    /// Pens count as equal when both are null, or when ett, ety and etu all match.
    /// </summary>
    private bool UnderlineChanged(lw pen)
    {
        if (pen == null && this.cti == null)
        {
            return false;
        }
        if (pen == null && this.cti != null)
        {
            return true;
        }
        if (pen != null && this.cti == null)
        {
            return true;
        }
        if (pen.ett() != this.cti.ett())
        {
            return true;
        }
        if (pen.ety() != this.cti.ety())
        {
            return true;
        }
        if (pen.etu() != this.cti.etu())
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Layout for the current element if it is a non-floating inline object. It is created once per
    /// shape against the bounds size and cached in csr, so measuring, overflow checks and rendering
    /// share one layout.
    /// </summary>
    private ge GetInlineObjectLayout()
    {
        if (this.csl != null && this.csl.ftm() is qu)
        {
            var shape = this.csl.ftm() as qu;
            if (shape.fpa())
            {
                return null;
            }
            if (this.csr != null && this.csr.ContainsKey(shape))
            {
                return this.csr[shape];
            }
            if (this.csr == null)
            {
                this.csr = new Dictionary<qu, ge>();
            }
            var layout = ge.daq(shape, this.kwa(), this.kwc(), this.kwd(), new Rect(0, 0, this.csh.cym().cau(), this.csh.cyn().cau()));
            this.csr.Add(shape, layout);
            return layout;
        }
        return null;
    }

    /// <summary>
    /// No pen for the default style, and none for non-text elements under the Words style, so
    /// spaces and tabs stay plain. The pen width is onn() divided by 8 for dotted lines and by 16
    /// otherwise, for example 12 gives 1.5 or 0.75.
    /// </summary>
    private lw CreateUnderlinePen(bool isText)
    {
        var format = this.GetCharacterFormat();
        var style = format.ons();
        if (style == default(auh))
        {
            return null;
        }
        if (style == auh.Words && !isText)
        {
            return null;
        }
        var pen = new lw(apt.lom(format.onr()), format.onn() / (format.ons() == auh.Dotted ? 8 : 16));
        pen.ets(fy.cyc(format.ons()));
        return pen;
    }

    /// <summary>
    /// Created once and shared by every instance, with the trailing-spaces flag added so measured
    /// strings keep their spaces.
    /// </summary>
    private static w GetStringFormat()
    {
        if (cso == null)
        {
            cso = ah.bza();
            var format = cso;
            format.bys(format.byz() | af.MeasureTrailingSpaces);
        }
        return cso;
    }

    /// <summary>
    /// Indent extra added to a measured width in unbounded mode. On the first line before anything
    /// was recorded it covers both indents plus the label width. Otherwise it uses the format's
    /// plain left and right indents.
    /// </summary>
    private double GetMeasuredLineExtra()
    {
        if (this.cse && this.csz == 0)
        {
            return (double)this.GetLeftIndent() + (double)this.GetRightIndent() + this.csy;
        }
        else
        {
            var leftIndent = this.kvl().cov().cqk(this.kwd().cvm);
            return leftIndent.mlq() + this.kvl().cov().cqj(this.kwd().cvm).mlq();
        }
    }

    /// <summary>
    /// Total horizontal space around a committed line, with the label width counted only on the
    /// first line.
    /// </summary>
    private double GetLineIndentTotal()
    {
        return (double)this.GetLeftIndent() + (double)this.GetRightIndent() + (this.cse ? this.csy : 0);
    }

    private sealed partial class MatchEvaluatorState
    {
        public MatchEvaluatorState()
        {
        }
    }
}
