/*
 * Lays out one paragraph's elements into lines during formatting, then draws those lines during
 * rendering. In the formatting pass, vkx(bau, bn) walks the element chain with Accept; each
 * element calls back a Layout* method, which moves the horizontal cursor vjj and returns a
 * LayoutResult that decides whether the line continues, breaks or needs a new area. Finished lines
 * are stored as fpb records in afkz().std(). In the rendering pass, each stored line's state is
 * loaded back and its elements are walked with AcceptDraw, which calls the Emit* methods to draw
 * text, tabs, objects, underlines and highlights. The cursor, line metrics and wrap-point counters
 * live in shared fields, so every look-ahead measurement is wrapped in SaveState and RestoreState.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

internal sealed partial class TextLayoutEngine : drr<StyleRoot, aju, bn>
{
    /// <summary>
    /// vjk starts at 1 so ScaleWidth leaves widths unchanged until FitToLineWidth sets a smaller
    /// factor for a rendered line. vjs collects the floating layouts placed on the current line and
    /// is cleared by StartNewLine.
    /// </summary>
    public TextLayoutEngine()
    {
        vjk = 1d;
        vjs = new List<LayoutFactory>();
    }

    private ElementNode GetWrapPoint()
    {
        return vij;
    }

    /// <summary>
    /// A wrap point marks where the current unbreakable run began. Setting one, including null,
    /// zeroes the width (vik), extent (vil) and space count (vim) gathered since it. It also copies
    /// vkc into vin, so PlaceWidth later knows whether the run started at the beginning of a line.
    /// GetLineEndElement subtracts these counters when it breaks a line at the wrap point.
    /// </summary>
    private void SetWrapPoint(ElementNode element)
    {
        vij = element;
        vik = 0d;
        vil = 0d;
        vim = 0;
        vin = vkc;
    }

    /// <summary>
    /// Builds a fresh cwp straight from the paragraph's own format values, with no layout run.
    /// FinishFormatting fills the same setters after a real pass, but there it splits them between
    /// the first part and the last part of the paragraph.
    /// </summary>
    public override cwp __nb5cf3f4a96696bdd22bf0a06()
    {
        cwp info = new cwp();
        info.abhr((chb)(afkx().tne().auhb() ? 1 : 0));
        info.abhv(afkx().tnh());
        info.abhx(afkx().tnk());
        info.abhw(afkx().tnj());
        info.abhy(afkx().tni());
        info.abhs(afkx().tne().augv());
        info.abhr(afkx().tne().augx());
        return info;
    }

    /// <summary>
    /// First-time setup. viz records whether the container is an hvl or hlr, which SetColumnBounds
    /// checks before it writes column bounds. The new aju takes two flags from the paragraph format
    /// and is handed to afla.
    /// </summary>
    protected override void __nfde3fbe39b148bea78c351e8(cmj frames)
    {
        vki = frames;
        cbr container = afkx().zmj().jwy();
        viz = container is hvl || container is hlr;
        aju layout = new aju(afkx());
        layout.std().ixf = afkx().tne().auhn();
        layout.std().ixh = afkx().tne().auhp();
        afla(layout);
    }

    /// <summary>
    /// Besides viz, this overload reads an hvl section's settings into the fields DrawLineNumber
    /// uses: viv turns drawing on when mzs() is nonzero, viy is the modulus for the counter, vix is
    /// the gap (0 means 20), and viw picks the side.
    /// </summary>
    protected override void __nfde3fbe39b148bea78c351e8(cmj frames, cmj previousFrames)
    {
        vki = frames;
        cbr container = afkx().zmj().jwy();
        viz = container is hvl || container is hlr;
        if (viz)
        {
            hvl section = container as hvl;
            if (section != null)
            {
                yi settings = section.bann();
                viv = settings.mzs() != 0;
                viw = settings.mzx();
                vix = settings.mzr();
                viy = settings.mzu();
            }
        }
    }

    /// <summary>
    /// Rendering entry point. PrepareRendering must run first because it sets viu to Rendering and
    /// sets the starting vji and vjj that every line builds on. vkj receives the canvas's column
    /// index for GetColumnState.
    /// </summary>
    public override void __nfde3fbe39b148bea78c351e8(akx canvas)
    {
        vkj = canvas.__nf2fe1ce7e4959e5859c16fe6();
        PrepareRendering();
        int outlineLevel = (int)afkx().tne().auha();
        // The outline entry is emitted only for levels of 1 or more, and only when the canvas
        // reports it accepts one.
        if (outlineLevel >= 1 && canvas.__n374bc56b4f7aef120b08eac9())
            canvas.__n23791ca582ce28c5ad9d77dc(outlineLevel, GetOutlineText());

        DrawParagraphShading(canvas);
        this.vlf(canvas);

        bn lines = afkz().std();
        for (int i = 0; i < lines.ixu(); i++)
        {
            fpb line = lines.ixp(i);
            // vjf marks the last stored line. GetBottomBorderSpace and CanJustifyLine read it, so
            // it must be set before the line is drawn.
            vjf = i == lines.ixu() - 1;
            // vjw holds the x reached after the line's last tab. It is reset for each line so
            // justification does not carry over a tab position from the previous line.
            vjw = 0d;
            // Lines flagged appp are laid out again before drawing, because their content can
            // measure differently at render time. RemeasureLine returns a copy of the line with
            // that flag cleared.
            if (line.appp)
                line = RemeasureLine(line);
            RenderLine(canvas, line);
        }
    }

    internal string GetInlineText(ValueElement element)
    {
        // The first argument tells the element whether a render-time value is wanted. This is why
        // the same inline element can measure differently in the formatting and rendering passes.
        return element.axnk(viu == LayoutMode.Rendering, anjz(), this.anjy().azoz());
    }

    /// <summary>
    /// Collects the plain text used for the outline entry. vml starts true, so leading tabs and
    /// line breaks add nothing. The label's children are collected before the paragraph's own
    /// children.
    /// </summary>
    private string GetOutlineText()
    {
        TextAccumulator accumulator;
        accumulator.vmm = this;
        accumulator.vmn = string.Empty;
        accumulator.vml = true;
        if (afkx().tnf() != null)
            AppendOutlineText(afkx().tnf().Children(), ref accumulator);
        AppendOutlineText(afkx().Children(), ref accumulator);
        return accumulator.vmn;
    }

    private LayoutResult LayoutTab(gpw tab)
    {
        // In a justified paragraph, any tab sets vjo, which is stored into the committed line so
        // that the line is measured again at render time.
        if (afkx().tne().augj() == cmf.Justify)
            vjo = true;

        eql? tabStop;
        // When the vkx overload reports true, the tab is marked through auea(true) and takes no
        // width.
        if (this.vkx(out tabStop))
        {
            tab.auea(true);
            return LayoutResult.Continue;
        }

        // With no tab stop to jump to and wrapping on, the tab ends the line. It asks for a new
        // area instead when even a line of the current height, plus the bottom border, has no room
        // at vji.
        if (AllowsWrapping() && !tabStop.HasValue)
        {
            avp height = MeasureLineHeight(false);
            if (GetLineArea(height.rkj() + GetBottomBorderSpace()) == null)
                return LayoutResult.NewArea;
            return LayoutResult.NewLine;
        }

        if (tabStop.HasValue)
        {
            eql stop = tabStop.Value;
            bool overflow = false;
            double previousX = vjj;
            // Decimal stops go through the vkx overload. All other alignments use
            // ComputeAlignedTabPosition. Both report overflow when the text after the tab cannot
            // fit.
            vjj = stop.alcd() == hh.Decimal ? this.vkx(stop.alcc(), out overflow) : ComputeAlignedTabPosition(stop.alcc(), stop.alcd(), out overflow);
            if (overflow && AllowsWrapping())
            {
                avp height = MeasureLineHeight(false);
                if (GetLineArea(height.rkj() + GetBottomBorderSpace()) == null)
                    return LayoutResult.NewArea;
                return LayoutResult.NewLine;
            }

            // While a justified line is being drawn before its last tab, vjd is left unchanged, so
            // the line width covers only what follows that tab.
            if (!IsJustifyingBeforeLastTab())
                vjd += vjj - previousX;

            // The stop's leader and the jump width are appended to vjt. When the line is drawn,
            // DrawTab takes these entries in order through NextTab, so their order must match the
            // order of the tabs.
            vjt.Add(new hjh(stop.alce(), vjj - previousX));
            // vju remembers the latest tab. DrawTab compares against it to record vjw, the x after
            // the last tab, which justification measures from.
            if (vjl != null)
                vju = (gpw)vjl;
            return LayoutResult.Continue;
        }

        return LayoutResult.Continue;
    }

    private static bool IsLineBreak(ElementNode element)
    {
        gpw control = element as gpw;
        return control != null && control.auea() == hdt.LineBreak;
    }

    private bool IsBlankSpace(ElementNode element)
    {
        gfm text = element as gfm;
        return text != null && IsBlankSpaceText(text);
    }

    /// <summary>
    /// A right-aligned paragraph counts this string as blank only when the cursor vjl has a
    /// following element. At the paragraph's end it is treated as ordinary text and takes width.
    /// </summary>
    internal bool IsBlankSpaceText(gfm text)
    {
        if (text.asso() == fbk.anch(-958289146))
        {
            if (afkx().tne().augj() == cmf.Right)
                return vjl?.FindPreviousElement() != null;
            return true;
        }
        return false;
    }

    /// <summary>
    /// A gpw whose auea() is the zero value, or any LeafElement, counts here. These elements end
    /// the segment that MeasureTabSegment measures, and the outline text separators.
    /// </summary>
    private static bool IsTabStop(ElementNode element)
    {
        gpw control = element as gpw;
        return control != null && control.auea() == 0 || element is LeafElement;
    }

    private static bool IsSoftHyphen(gfm text)
    {
        return text.asso() == fbk.anch(-958185541);
    }

    private static bool IsNonBreakingHyphen(gfm text)
    {
        return text.asso() == fbk.anch(-958185719);
    }

    /// <summary>
    /// Finds where an aligned tab should land by measuring the text up to the next tab or line
    /// break, then puts all cursor state back. vkh is held true during the measurement so
    /// IsJustifyingBeforeLastTab cannot hide widths. Example for Right with the area left at 10, a
    /// position of 100, a segment of 30 and savedX 40: 40+30 ≤ 110, so the result is 80. If the
    /// segment does not fit, the result stays at savedX.
    /// </summary>
    private double ComputeAlignedTabPosition(double position, hh alignment, out bool overflow)
    {
        ElementNode savedElement, savedWrapPoint;
        int savedSpaceCount, savedWrapSpaceCount;
        double savedWrapWidth, savedContentWidth, savedX, savedWrapExtent, savedLineWidth, savedPendingSpaces, savedLastSpace;
        bool savedSkip;
        SaveState(out savedElement, out savedWrapPoint, out savedSpaceCount, out savedWrapSpaceCount, out savedWrapWidth, out savedContentWidth, out savedX, out savedWrapExtent, out savedLineWidth, out savedPendingSpaces, out savedLastSpace, out savedSkip);
        vkh = true;

        double result = savedX;
        switch (alignment)
        {
            case hh.Left:
                // For Left alignment the cursor is moved to the stop before measuring, so overflow
                // is judged from the stop position.
                vjj = vjh.__n81e044e491a4243df4d65a39() + position;
                overflow = MeasureTabSegment();
                if (!overflow)
                    result = vjh.__n81e044e491a4243df4d65a39() + position;
                break;
            case hh.Right:
                overflow = MeasureTabSegment();
                if (!overflow && savedX + vjd <= vjh.__n81e044e491a4243df4d65a39() + position)
                    result = vjh.__n81e044e491a4243df4d65a39() + position - vjd;
                break;
            case hh.Center:
                overflow = MeasureTabSegment();
                // Center example with the target at 110 and a segment of 30: if 110+15 goes past a
                // line right edge of 120, the result is 120−30 = 90. Otherwise it is 110−15 = 95.
                if (!overflow && savedX + vjd / 2d <= vjh.__n81e044e491a4243df4d65a39() + position)
                {
                    ekg lineArea = GetLineArea(vjg.rkj());
                    double lineRight = lineArea.__n81e044e491a4243df4d65a39() + lineArea.__nb008abc56cb907fd5c07d370() - GetEndIndent();
                    if (vjh.__n81e044e491a4243df4d65a39() + position + vjd / 2d > lineRight)
                        result = lineRight - vjd;
                    else
                        result = vjh.__n81e044e491a4243df4d65a39() + position - vjd / 2d;
                }
                break;
            default:
                throw new InvalidOperationException();
        }

        // RestoreState also resets the wrap point, so the calls before return leave the layout
        // exactly as it was before the tab.
        RestoreState(savedElement, savedWrapPoint, savedSpaceCount, savedWrapSpaceCount, savedWrapWidth, savedContentWidth, savedX, savedWrapExtent, savedLineWidth, savedPendingSpaces, savedLastSpace, savedSkip);
        vkh = false;
        return result;
    }

    /// <summary>
    /// Snapshot of the twelve pieces of cursor state that Accept calls change. Each look-ahead (tab
    /// alignment, spacer boxes, bidi splitting, remeasuring) pairs it with RestoreState.
    /// </summary>
    private void SaveState(out ElementNode element, out ElementNode wrapPoint, out int spaceCount, out int wrapSpaceCount, out double wrapWidth, out double contentWidth, out double x, out double wrapExtent, out double lineWidth, out double pendingSpaces, out double lastSpace, out bool skipLeadingSpace)
    {
        element = vjl;
        wrapPoint = GetWrapPoint();
        spaceCount = vjc;
        wrapSpaceCount = vim;
        wrapWidth = vik;
        x = vjj;
        wrapExtent = vil;
        lineWidth = vjd;
        contentWidth = vjb;
        pendingSpaces = vko;
        lastSpace = vkp;
        skipLeadingSpace = vkf;
    }

    /// <summary>
    /// SetWrapPoint zeroes vim, vik and vil. The assignments after it must therefore come later so
    /// they put those counters back. vin is not part of the snapshot: SetWrapPoint refreshes it
    /// from the current vkc.
    /// </summary>
    private void RestoreState(ElementNode element, ElementNode wrapPoint, int spaceCount, int wrapSpaceCount, double wrapWidth, double contentWidth, double x, double wrapExtent, double lineWidth, double pendingSpaces, double lastSpace, bool skipLeadingSpace)
    {
        vjl = element;
        SetWrapPoint(wrapPoint);
        vjc = spaceCount;
        vim = wrapSpaceCount;
        vik = wrapWidth;
        vjj = x;
        vil = wrapExtent;
        vjd = lineWidth;
        vjb = contentWidth;
        vko = pendingSpaces;
        vkp = lastSpace;
        vkf = skipLeadingSpace;
    }

    /// <summary>
    /// Measures the run after the current tab into vjd. The run starts one element past the tab and
    /// ends at the next line break or tab stop. vkk makes LayoutFloatingObject return Continue
    /// without placing anything. The return value is true only when the walk stopped early on a
    /// result other than Continue or Ignore, without having met any text or blank element.
    /// </summary>
    private bool MeasureTabSegment()
    {
        vkk = true;
        vjd = 0d;
        vjc = 0;
        vko = 0d;
        if (vjl != null && IsTabStop(vjl))
            vjl = vjl.FindPreviousElement();

        bool hasText = false;
        bool hasSpace = false;
        bool savedLineStart = vkc;
        avp savedHeight = vjg;
        while (vjl != null && !IsLineBreak(vjl) && !IsTabStop(vjl))
        {
            LayoutResult result = vjl.Accept(this);
            if (result != LayoutResult.Continue && result != LayoutResult.Ignore)
                break;

            hasText = hasText || IsTextContent(vjl);
            hasSpace = hasSpace || IsBlankSpace(vjl);
            vjl = vjl.FindPreviousElement();
            // Once one element has been placed, vkc is cleared so later elements are not treated
            // as the start of a line. Both vkc and vjg are put back afterwards, because a
            // measurement must not change the line's start flag or height.
            if (result == LayoutResult.Continue)
                vkc = false;
        }

        vkc = savedLineStart;
        vjg = savedHeight;
        vkk = false;

        if (hasText)
            return false;
        if (hasSpace)
            return false;
        if (vjl == null)
            return false;
        if (IsLineBreak(vjl))
            return false;
        if (IsTabStop(vjl))
            return false;
        return true;
    }

    private bool ShouldWrapBeforeTab(double width, double offset, eql? tabStop)
    {
        if (!vkd && width > 0d)
        {
            if (!tabStop.HasValue || tabStop.Value.alcc() > width + offset)
                return true;
        }
        return false;
    }

    private gyl GetColumnState()
    {
        return this.anjy().azoz().nct(vkj);
    }

    /// <summary>
    /// During formatting the start is the line area's left edge plus the start indent. During
    /// rendering it starts from the stored paragraph area, narrows it to the line area at vji when
    /// there is one, and then applies the alignment for the paragraph's direction.
    /// </summary>
    private double GetLineStartX()
    {
        if (viu == LayoutMode.Formatting)
            return GetLineArea(vjg.rkj()).__n81e044e491a4243df4d65a39() + GetStartIndent();

        bau area = afkz().mfy().abia();
        ekg lineArea = area.__n81e044e491a4243df4d65a39(vji, vjg.rkj());
        if (lineArea != null)
            area = lineArea;

        if (afkx().tne().auho())
            return GetRightToLeftStartX(area);
        return GetLeftToRightStartX(area);
    }

    /// <summary>
    /// On the first line, the label's width is added to the measured width: all of it for a Left
    /// label, half for a Center label, none for a Right label. For Right alignment the line ends at
    /// the available right edge, minus the end indent and 0.001, unless the width does not fit, in
    /// which case it starts at the left edge.
    /// </summary>
    private double GetLeftToRightStartX(bau area)
    {
        double left = area.__n81e044e491a4243df4d65a39();
        double width = vjd;
        if (vje)
        {
            gfc label = afkx().tnf();
            if (label != null)
            {
                double labelWidth = afkz().std().ixr();
                switch (label.aspb())
                {
                    case cmf.Left:
                        width += labelWidth;
                        break;
                    case cmf.Center:
                        width += labelWidth / 2d;
                        break;
                }
            }
        }

        switch (afkx().tne().augj())
        {
            case cmf.Left:
            case cmf.Justify:
                return left + GetStartIndent();
            case cmf.Right:
                Rect bounds = GetAvailableRect(area, vjd);
                width += GetEndIndent();
                if (!(bounds.zwr() > width))
                    return left;
                return bounds.zwy() - width - 0.001;
            case cmf.Center:
                Rect centerBounds = GetAvailableRect(area, vjd);
                // Center example with the bounds at x 0 and width 200, a start indent of 20, an
                // end indent of 10 and a width of 50: the start is (200+20−10−50)/2 = 80. The line
                // then covers 80–130, centered in the indented 20–190.
                if (GetStartIndent() + width + GetEndIndent() >= centerBounds.zwr())
                    return left + GetStartIndent();
                return centerBounds.zwp() + (centerBounds.zwr() + GetStartIndent() - GetEndIndent() - width) / 2d;
            default:
                throw new InvalidOperationException();
        }
    }

    /// <summary>
    /// In a right-to-left paragraph the returned x is the right end of the line. Drawing then moves
    /// leftward from it, because vkg makes every Emit method subtract its width.
    /// </summary>
    private double GetRightToLeftStartX(bau area)
    {
        double left = area.__n81e044e491a4243df4d65a39();
        double width = vjd;
        if (vje)
        {
            gfc label = afkx().tnf();
            if (label != null)
            {
                double labelWidth = afkz().std().ixr();
                switch (label.aspb())
                {
                    case cmf.Left:
                        width += labelWidth;
                        break;
                    case cmf.Center:
                        width += labelWidth / 2d;
                        break;
                }
            }
        }

        switch (afkx().tne().augj())
        {
            case cmf.Right:
            case cmf.Justify:
                return area.__n81e044e491a4243df4d65a39() + Math.Max(area.__nb008abc56cb907fd5c07d370(), width) - GetStartIndent();
            case cmf.Left:
                // When frames do not narrow the area, a Left-aligned right-to-left line is placed
                // so it ends its width past the end indent. Otherwise it starts at the area's
                // right edge minus the start indent.
                if (GetAvailableRect(area, vjd).zwr() == area.__nb008abc56cb907fd5c07d370())
                    return left + GetEndIndent() + width;
                return area.__n81e044e491a4243df4d65a39() + area.__nb008abc56cb907fd5c07d370() - GetStartIndent();
            case cmf.Center:
                {
                    Rect bounds = GetAvailableRect(area, vjd);
                    if (bounds.zwr() != area.__nb008abc56cb907fd5c07d370())
                        return area.__n81e044e491a4243df4d65a39() + area.__nb008abc56cb907fd5c07d370() - GetStartIndent();
                    return bounds.zwp() + (bounds.zwr() + GetEndIndent() - GetStartIndent() - width) / 2d + width;
                }
            default:
                throw new InvalidOperationException();
        }
    }

    /// <summary>
    /// Without frames the whole area is available. With frames, vki narrows the rectangle for the
    /// given width.
    /// </summary>
    private Rect GetAvailableRect(bau area, double width)
    {
        Rect bounds = new Rect(area.__n81e044e491a4243df4d65a39(), area.__n863d21bb9bdf3738ea9eac4e(), area.__nb008abc56cb907fd5c07d370(), area.__n0ad3dcc08c776ed40d02f625());
        if (vki == null)
            return bounds;
        return vki.__n858acf3bd0586e0dc2f18b98(in bounds, width);
    }

    /// <summary>
    /// The canvas keeps a running line counter. A number is drawn only when the counter is a
    /// multiple of viy, but the counter goes up for every line drawn while viv is on. With viw
    /// false the number is right-aligned into the gap left of the area. With viw true it starts the
    /// gap's distance past the area's right edge.
    /// </summary>
    private void DrawLineNumber(akx canvas)
    {
        if (viv && !afkx().tne().auhq())
        {
            if (canvas.__nefc71faf7012b8ac56dcb90e() % viy == 0)
            {
                TextStyle style = this.anjy().azow().akhg();
                drf shaper = this.anjy().azox();
                int number = canvas.__nefc71faf7012b8ac56dcb90e();
                ejl run = shaper.afhp(number.ToString(CultureInfo.InvariantCulture), this.anjy().azpb(), style.lax(), hcm.LeftToRight, style.lbf() != null ? ow.llk(style.lbf().IetfLanguageTag) : ow.lll());
                double distance = vix == 0d ? 20d : vix;
                double x = !viw
                    ? afkz().mfy().abia().__n81e044e491a4243df4d65a39() - distance - run.ajdv()
                    : afkz().mfy().abia().__n81e044e491a4243df4d65a39() + afkz().mfy().abia().__nb008abc56cb907fd5c07d370() + distance;
                bio origin = new bio(x, GetBaselineY());
                canvas.__n23791ca582ce28c5ad9d77dc(run, origin);
                if (style.lba() != 0 || style.las() || style.lat())
                    canvas.pkr(style.lba() != 0, style.las(), style.lat(), origin, run.ajdv(), run.bhmk.jln(), run.bhmk.jlp());
            }

            canvas.__n23791ca582ce28c5ad9d77dc(canvas.__nefc71faf7012b8ac56dcb90e() + 1);
        }
    }

    /// <summary>
    /// Clipping is used for every line when vjx reports a fixed line height, and otherwise only
    /// when the line's rkk() exceeds its rkj(). The clip runs from the smaller of the line start
    /// and the area left to the area right minus the end indent. It is opened and closed with the
    /// same pair of canvas calls that DrawGlyphRun uses around its transform.
    /// </summary>
    private void RenderLine(akx canvas, fpb line)
    {
        bool clip;
        if (!vjx)
            clip = line.appn.rkk() > line.appn.rkj();
        else
            clip = true;

        if (clip)
        {
            canvas.__nb1004863c3255055ba8bef89();
            bau area = afkz().mfy().abia();
            double left = Math.Min(GetLineStartX(), area.__n81e044e491a4243df4d65a39());
            double right = area.__n81e044e491a4243df4d65a39() + area.__nb008abc56cb907fd5c07d370() - GetEndIndent();
            canvas.__n23791ca582ce28c5ad9d77dc(new Rect(left, vji, right - left, line.appn.rkj()));
        }

        // Loads the formatting results stored in the line into the shared fields the Emit methods
        // read. vjd is passed through FitToLineWidth, which also sets vjk, so overflowing lines
        // are drawn compressed.
        vjg = line.appn;
        vjl = line.appi;
        vjm = line.appi;
        vjn = line.appj;
        vjc = line.appm;
        vjd = FitToLineWidth(line.appl, out vjk);
        vjb = line.appk;
        vjj = GetLineStartX();
        vjt = line.appo;
        // A line with no appr element has no tab marker, so vjv is true from the start and
        // justification applies to the whole line.
        vjv = line.appr == null;
        vju = line.appr;
        vke = line.appq;
        // vkl restarts at 0 so NextTab hands out this line's tab entries from the first one.
        vkl = 0;

        DrawLineNumber(canvas);
        if (vje)
            DrawListLabel(canvas);

        if (afkx().tne().auho() || afkx().tnl())
            RenderBidiLine(canvas, line);
        else
            RenderElements(canvas, line);

        // vji moves down by the stored height. vje is cleared because the label is drawn only on
        // the first line.
        vji += line.appn.rkj();
        vje = false;
        if (clip)
            canvas.__nd020d229815c113230a8e0d4();
    }

    /// <summary>
    /// Draws from the line's first element through line.appj, inclusive. isLast is taken before the
    /// cursor moves, so the stop test refers to the element just drawn.
    /// </summary>
    private void RenderElements(akx canvas, fpb line)
    {
        while (vjl != null)
        {
            bool isLast = vjl == line.appj;
            // Reaching appr turns on vjv, so GetSpaceWidth stretches only the spaces after the
            // line's last tab.
            if (vjl == line.appr)
                vjv = true;

            vjl.AcceptDraw(this, canvas);
            vjl = vjl.FindPreviousElement();
            if (isLast)
                break;
        }
    }

    /// <summary>
    /// Draws the line one direction run at a time. A run against the paragraph's direction is drawn
    /// by first jumping over it, then drawing back toward the start, then jumping over it again.
    /// Example in a right-to-left paragraph with vjj at 300 and a left-to-right run of 40: x goes
    /// to 260, drawing ends back at 300, and x is set to 260. Decorations are flushed around such
    /// runs so an underline or hyperlink never crosses a change of direction.
    /// </summary>
    private void RenderBidiLine(akx canvas, fpb line)
    {
        foreach (BidiSegment segment in SplitIntoBidiSegments(line))
        {
            if (afkx().tne().auho())
            {
                if (segment.vng())
                {
                    vkg = true;
                    RenderElementRange(canvas, line, segment.vne());
                }
                else
                {
                    FlushDecorations(canvas);
                    vkg = false;
                    vjj -= segment.vnf();
                    RenderElementRange(canvas, line, segment.vne());
                    FlushDecorations(canvas);
                    vjj -= segment.vnf();
                }
            }
            else if (segment.vng())
            {
                FlushDecorations(canvas);
                vkg = true;
                vjj += segment.vnf();
                RenderElementRange(canvas, line, segment.vne());
                FlushDecorations(canvas);
                vjj += segment.vnf();
            }
            else
            {
                vkg = false;
                RenderElementRange(canvas, line, segment.vne());
            }
        }
    }

    /// <summary>
    /// Ends any open underline at the current x, and closes the pending hyperlink rectangle down to
    /// the bottom of the line.
    /// </summary>
    private void FlushDecorations(akx canvas)
    {
        if (!vkr.atzk())
            DrawUnderline(canvas, vjj);

        if (vkm != null)
        {
            EndHyperlink(canvas, vjj, vji + vjg.rkj());
            vkm = null;
        }
    }

    /// <summary>
    /// Draws exactly count elements without checking the line end. It relies on the segment counts
    /// adding up to the number of elements in the line.
    /// </summary>
    private void RenderElementRange(akx canvas, fpb line, int count)
    {
        for (int i = 0; i < count; i++)
        {
            if (vjl == line.appr)
                vjv = true;

            vjl.AcceptDraw(this, canvas);
            vjl = vjl.FindPreviousElement();
        }
    }

    /// <summary>
    /// Classifies each element of the line and records its extent. The state is saved and restored
    /// because vjl, vjn and vjh are pointed at this line while the extents are measured.
    /// </summary>
    private List<BidiSegment> SplitIntoBidiSegments(fpb line)
    {
        ElementNode savedElement, savedWrapPoint;
        int savedSpaceCount, savedWrapSpaceCount;
        double savedWrapWidth, savedContentWidth, savedX, savedWrapExtent, savedLineWidth, savedPendingSpaces, savedLastSpace;
        bool savedSkip;
        SaveState(out savedElement, out savedWrapPoint, out savedSpaceCount, out savedWrapSpaceCount, out savedWrapWidth, out savedContentWidth, out savedX, out savedWrapExtent, out savedLineWidth, out savedPendingSpaces, out savedLastSpace, out savedSkip);

        vjl = line.appi;
        vjn = line.appj;
        vjh = afkz().mfy().abia();

        List<BidiEntry> entries = new List<BidiEntry>();
        while (vjl != null)
        {
            entries.Add(new BidiEntry(GetBidiClass(vjl), vjl.GetExtent(this), vjl));
            vjl = vjl == line.appj ? null : vjl.FindPreviousElement();
        }

        RestoreState(savedElement, savedWrapPoint, savedSpaceCount, savedWrapSpaceCount, savedWrapWidth, savedContentWidth, savedX, savedWrapExtent, savedLineWidth, savedPendingSpaces, savedLastSpace, savedSkip);
        return BuildBidiSegments(entries, afkx().tne().auho());
    }

    /// <summary>
    /// Splits the line's entries into direction runs. The starting direction comes from the first
    /// strong class in the line, or from the paragraph when there is none. Example for a
    /// left-to-right paragraph with entries R, neutral, R, L: the first segment is right-to-left,
    /// the neutral joins it because the next strong class is RightToLeft, and L opens a second,
    /// left-to-right segment.
    /// </summary>
    private static List<BidiSegment> BuildBidiSegments(List<BidiEntry> entries, bool rightToLeft)
    {
        List<BidiSegment> segments = new List<BidiSegment>();
        if (entries.Count == 0)
            return segments;

        bsc? firstStrong = FindStrongClass(entries, -1, true, new bsc[] { bsc.LeftToRight, bsc.RightToLeft, bsc.ArabicLetter });
        bool isRightToLeft;
        if (!firstStrong.HasValue)
            isRightToLeft = rightToLeft;
        else
            isRightToLeft = firstStrong != bsc.LeftToRight;

        BidiSegment segment = new BidiSegment(isRightToLeft);
        segments.Add(segment);

        for (int i = 0; i < entries.Count; i++)
        {
            BidiEntry entry = entries[i];
            bsc bidiClass = entry.vmy();
            bool isRightToLeftClass = bidiClass == bsc.ArabicLetter || bidiClass == bsc.RightToLeft;

            // Strong classes that match the current segment extend it, and opposite strong classes
            // open a new segment. ArabicLetter counts as right-to-left here.
            if (segment.vng() && isRightToLeftClass || !segment.vng() && bidiClass == bsc.LeftToRight)
            {
                segment.vne(entry);
            }
            else if (segment.vng() && bidiClass == bsc.LeftToRight || !segment.vng() && isRightToLeftClass)
            {
                segment = new BidiSegment(isRightToLeftClass);
                segment.vne(entry);
                segments.Add(segment);
            }
            else if (bidiClass == bsc.EuropeanNumber || bidiClass == bsc.ArabicNumber)
            {
                if (!segment.vng())
                {
                    segment.vne(entry);
                }
                else
                {
                    segment = new BidiSegment(false);
                    segment.vne(entry);
                    segments.Add(segment);
                }
            }
            else
            {
                // A common separator between two numbers stays in the current segment, so a value
                // such as digits, separator, digits is not split.
                if (bidiClass == bsc.CommonSeparator && i > 0
                    && (entries[i - 1].vmy() == bsc.EuropeanNumber || entries[i - 1].vmy() == bsc.ArabicNumber)
                    && i + 1 < entries.Count
                    && (entries[i + 1].vmy() == bsc.EuropeanNumber || entries[i + 1].vmy() == bsc.ArabicNumber))
                {
                    segment.vne(entry);
                    continue;
                }

                // A European terminator next to a European number, with a RightToLeft class on
                // either side, is kept left-to-right. It opens a new left-to-right segment when
                // the current one is right-to-left.
                if (bidiClass == bsc.EuropeanTerminator
                    && (i > 0 && entries[i - 1].vmy() == bsc.EuropeanNumber || i + 1 < entries.Count && entries[i + 1].vmy() == bsc.EuropeanNumber))
                {
                    if (FindStrongClass(entries, i, false, new bsc[] { bsc.RightToLeft, bsc.ArabicLetter }) == bsc.RightToLeft
                        || FindStrongClass(entries, i, true, new bsc[] { bsc.RightToLeft, bsc.ArabicLetter }) == bsc.RightToLeft)
                    {
                        if (segment.vng())
                        {
                            segment = new BidiSegment(false);
                            segment.vne(entry);
                            segments.Add(segment);
                            continue;
                        }
                        segment.vne(entry);
                        continue;
                    }
                }

                // A gpw whose auea() is zero, in a segment whose direction differs from the
                // paragraph's, starts a new segment in the paragraph's direction.
                gpw control = entry.vna() as gpw;
                if (control != null && control.auea() == 0)
                {
                    if (rightToLeft && !segment.vng() || !rightToLeft && segment.vng())
                    {
                        segment = new BidiSegment(rightToLeft);
                        segment.vne(entry);
                        segments.Add(segment);
                        continue;
                    }
                }

                // Any other neutral joins the current segment when the next strong class matches
                // it, or when the segment already has the paragraph's direction. Otherwise it
                // opens a segment in the paragraph's direction.
                bsc? nextStrong = FindStrongClass(entries, i, true, new bsc[] { bsc.LeftToRight, bsc.ArabicLetter, bsc.RightToLeft });
                if (segment.vng() && (nextStrong == bsc.ArabicLetter || nextStrong == bsc.RightToLeft)
                    || !segment.vng() && nextStrong == bsc.LeftToRight)
                {
                    segment.vne(entry);
                }
                else if (segment.vng() == rightToLeft)
                {
                    segment.vne(entry);
                }
                else
                {
                    segment = new BidiSegment(rightToLeft);
                    segment.vne(entry);
                    segments.Add(segment);
                }
            }
        }

        return segments;
    }

    /// <summary>
    /// Scans from start, not including start itself, forward or backward, and returns the first
    /// class that appears in classes, or null. Passing −1 with forward scans from index 0.
    /// </summary>
    private static bsc? FindStrongClass(List<BidiEntry> entries, int start, bool forward, bsc[] classes)
    {
        int i = forward ? start + 1 : start - 1;
        for (; forward ? i < entries.Count : i >= 0; i = forward ? i + 1 : i - 1)
        {
            if (Array.IndexOf(classes, entries[i].vmy()) > -1)
                return entries[i].vmy();
        }
        return null;
    }

    /// <summary>
    /// Any element other than gfm text counts as OtherNeutral, so objects and controls follow the
    /// neutral rules.
    /// </summary>
    private static bsc GetBidiClass(ElementNode element)
    {
        gfm text = element as gfm;
        if (text != null)
            return text.asss();
        return bsc.OtherNeutral;
    }

    /// <summary>
    /// When overflow space is allowed and the line is wider than the area minus indents, it returns
    /// the available width and sets scale to available/width. Example: 220 wide with 200 available
    /// gives a scale of about 0.909, which ScaleWidth then applies to every drawn width and font
    /// size.
    /// </summary>
    private double FitToLineWidth(double width, out double scale)
    {
        scale = 1d;
        ekg lineArea = afkz().mfy().abia().__n81e044e491a4243df4d65a39(vji, 0d);
        if (AllowsOverflowSpace() && lineArea != null)
        {
            double available = lineArea.__nb008abc56cb907fd5c07d370() - GetStartIndent() - GetEndIndent();
            if (width > available)
            {
                scale = available / width;
                return available;
            }
        }
        return width;
    }

    /// <summary>
    /// Runs layout again over a stored line at render time. vjp makes floating objects return
    /// Ignore so they are not placed twice. Because viu is Rendering, a justified line skips width
    /// updates in PlaceWidth until vjv turns on at appr. The rebuilt widths therefore cover only
    /// the part after the last tab, matching GetSpaceWidth measuring from vjw.
    /// </summary>
    private fpb RemeasureLine(fpb line)
    {
        vjp = true;
        ElementNode savedElement, savedWrapPoint;
        int savedSpaceCount, savedWrapSpaceCount;
        double savedWrapWidth, savedContentWidth, savedX, savedWrapExtent, savedLineWidth, savedPendingSpaces, savedLastSpace;
        bool savedSkip;
        SaveState(out savedElement, out savedWrapPoint, out savedSpaceCount, out savedWrapSpaceCount, out savedWrapWidth, out savedContentWidth, out savedX, out savedWrapExtent, out savedLineWidth, out savedPendingSpaces, out savedLastSpace, out savedSkip);

        bool savedPastLastTab = vjv;
        vjl = line.appi;
        vjn = line.appj;
        vjh = afkz().mfy().abia();
        vjt = new List<hjh>();
        vjd = 0d;
        vjb = 0d;

        // With no line area at vji, the line is returned unchanged and only the saved state is
        // restored.
        ekg lineArea = GetLineArea(vjg.rkj());
        if (lineArea != null)
        {
            vjj = lineArea.__n81e044e491a4243df4d65a39() + GetStartIndent();
            bool proceed = true;
            if (vje)
                proceed = LayoutListLabel();

            if (proceed)
            {
                while (proceed && vjl != null)
                {
                    if (vjl == line.appr)
                        vjv = true;

                    vjl.Accept(this);
                    proceed = vjl != null && vjl != vjn;
                    if (proceed)
                        vjl = vjl.FindPreviousElement();
                }

                // The rebuilt line keeps the original height and end elements, takes the fresh
                // widths and tab list, and passes false in the slot that RenderLine checks, so it
                // is not measured a third time.
                line = new fpb(line.appi, line.appj, vjb, vjd, vjc, line.appn, vjt, false, line.appr, vke);
                vjv = savedPastLastTab;
            }
        }

        RestoreState(savedElement, savedWrapPoint, savedSpaceCount, savedWrapSpaceCount, savedWrapWidth, savedContentWidth, savedX, savedWrapExtent, savedLineWidth, savedPendingSpaces, savedLastSpace, savedSkip);
        vjp = false;
        return line;
    }

    /// <summary>
    /// In a justified rendered line past its last tab, each space gets an equal share of the spare
    /// room. Example with 300 available after indents, 240 of content (vjb) and 6 spaces:
    /// (300−240)/6 − 0.001 = 9.999. This is never less than a normal space width. When a tab was
    /// drawn, the available width starts at vjw instead of the area's left edge.
    /// </summary>
    private double GetSpaceWidth()
    {
        if (viu == LayoutMode.Rendering && afkx().tne().augj() == cmf.Justify && vjv && !vkd && vjc >= 1 && CanJustifyLine())
        {
            bau area = afkz().mfy().abia();
            double available = GetAvailableRect(area, area.__nb008abc56cb907fd5c07d370()).zwr();
            if (vjw > 0d)
            {
                available -= vjw - area.__n81e044e491a4243df4d65a39();
            }
            else
            {
                available -= GetStartIndent();
                if (vje)
                {
                    if (afkx().tnf()?.aspe() ?? false)
                        available -= afkz().std().ixr();
                }
            }

            available -= GetEndIndent();
            return Math.Max(MeasureText(fbk.anch(-958289146)), (available - vjb) / vjc - 0.001);
        }

        return MeasureText(fbk.anch(-958289146));
    }

    private double GetJustifiedElementSpacing()
    {
        if (viu != LayoutMode.Rendering || vjc >= 1 || afkx().tne().augj() != cmf.Justify || !vjv || vkd || vjf || !CanJustifyLine())
            return 0d;

        ElementNode element = vjm;
        int count = 1;
        for (; element != null && element != vjn; element = element.FindPreviousElement())
            count++;

        bau area = afkz().mfy().abia();
        double available = GetAvailableRect(area, area.__nb008abc56cb907fd5c07d370()).zwr();
        if (vjw > 0d)
        {
            available -= vjw - area.__n81e044e491a4243df4d65a39();
        }
        else
        {
            available -= GetStartIndent();
            if (vje)
            {
                if (afkx().tnf()?.aspe() ?? false)
                    available -= afkz().std().ixr();
            }
        }

        available -= GetEndIndent();
        double extra = available - vjb;
        // The room is divided across the gaps between count elements, hence count - 1. A line
        // with a single element has no gap and gets no extra spacing.
        if (count < 2)
            return 0d;
        return Math.Max(0d, extra / (count - 1) - 0.001);
    }

    /// <summary>
    /// Lines ending in a line break or a carriage return follow the format flags augk and augl.
    /// Otherwise a line is justified unless it is the final line (vjf) of a part that std() marks
    /// for last-line values, and augl is off.
    /// </summary>
    private bool CanJustifyLine()
    {
        gpw control = vjn as gpw;
        if (control != null)
        {
            if (control.auea() == hdt.LineBreak)
                return afkx().tne().augk();
            if (control.auea() == hdt.CarriageReturn)
                return afkx().tne().augl();
        }

        return !vjf || !afkz().std().__nb75268fb8f4cb790a45359f8() || afkx().tne().augl();
    }

    /// <summary>
    /// Floating boxes (aadk) are drawn through the frame layouts. Here they only close a pending
    /// hyperlink when the box ends the line. An inline box is taken from the layout cache, pushed
    /// past frames, drawn at its baseline, decorated unless it belongs to the label, and the cursor
    /// moves by its width.
    /// </summary>
    internal void EmitObjectBox(akx canvas, ContainerBase box)
    {
        if (box.aadk())
        {
            if (vkm != null && box == vjn)
                this.vkx(canvas, 0d);
            return;
        }

        LayoutFactory layout = GetObjectLayout();
        double width = layout.wbl().zwr();
        SkipFrameIntersection(width);
        layout.wan(new bio(!vkg ? vjj : vjj - width, GetBaselineY()));
        layout.wam(canvas, this.anjy(), anjz());
        if (!vkd)
        {
            UpdateUnderline(canvas, width, true);
            this.vkx(canvas, width);
        }

        if (vkg)
        {
            vjj -= width;
            return;
        }
        vjj += width;
    }

    internal void EmitInlineText(akx canvas, ValueElement element)
    {
        DrawText(canvas, GetInlineText(element));
    }

    /// <summary>
    /// A frame mark takes no width. It still closes or extends the underline state and emits a mark
    /// entry when the canvas asks for one.
    /// </summary>
    internal void EmitFrameMark(akx canvas, fwx mark)
    {
        UpdateUnderline(canvas, 0d, false);
        DrawHighlight(canvas, GetCurrentStyle().lay(), 0d);
        if (canvas.__n058683eefcadd933be9da83a())
            canvas.__n23791ca582ce28c5ad9d77dc(1, mark.aqyz());
    }

    /// <summary>
    /// LayoutSpacerBox sets the spacer enabled when it gave it no width. Only spacers that stayed
    /// disabled added an entry to vjt, so only those draw as a tab and consume that entry.
    /// </summary>
    internal void EmitSpacerBox(akx canvas, LeafElement spacer)
    {
        if (!spacer.IsEnabled())
            DrawTab(canvas);
    }

    /// <summary>
    /// A Tab whose aueb() is true draws nothing and takes no entry from the tab list.
    /// </summary>
    internal void EmitControlElement(akx canvas, gpw control)
    {
        switch (control.auea())
        {
            case hdt.LineBreak:
                DrawLineBreak(canvas);
                return;
            case hdt.Tab:
                if (!control.aueb())
                {
                    DrawTab(canvas);
                    return;
                }
                break;
            case hdt.CarriageReturn:
                DrawCarriageReturn(canvas);
                return;
            default:
                throw new InvalidOperationException();
        }
    }

    private void DrawLineBreak(akx canvas)
    {
        UpdateUnderline(canvas, 0d, false);
        this.vkx(canvas, 0d);
        DrawHighlight(canvas, GetCurrentStyle().lay(), 0d);
    }

    private void DrawCarriageReturn(akx canvas)
    {
        UpdateUnderline(canvas, 0d, false);
        this.vkx(canvas, 0d);
        DrawHighlight(canvas, GetCurrentStyle().lay(), 0d);
    }

    /// <summary>
    /// The label's first tab, when the label's aspc() is set, is neither underlined nor
    /// highlighted, but it still uses its tab entry and moves the cursor. After the tab stored in
    /// vju, vjw records the x reached, which justification measures from.
    /// </summary>
    private void DrawTab(akx canvas)
    {
        bool isLabelTab = vje && vkl == 0 && afkx().tnf() != null && afkx().tnf().aspc();
        hjh tab = NextTab();
        if (!isLabelTab)
            UpdateUnderline(canvas, tab.ayeh, false);

        DrawTabLeader(canvas, tab);
        if (!isLabelTab)
        {
            this.vkx(canvas, tab.ayeh);
            DrawHighlight(canvas, GetCurrentStyle().lay(), tab.ayeh);
        }

        if (vkg)
            vjj -= tab.ayeh;
        else
            vjj += tab.ayeh;

        if (vjl == vju)
            vjw = vjj;
    }

    /// <summary>
    /// Fills the tab's width with whole copies of the leader's first character. Example: a tab 25
    /// wide with a leader character 4 wide gives 6 copies, covering 24.
    /// </summary>
    private void DrawTabLeader(akx canvas, hjh tab)
    {
        string leader = czk.abso(tab.ayeg);
        if (string.IsNullOrEmpty(leader))
            return;

        double charWidth = MeasureText(leader);
        double x = vjj;
        int count = 0;
        for (; x + charWidth <= vjj + tab.ayeh; x += charWidth)
            count++;

        TextStyle style = GetCurrentStyle();
        ejl run = this.anjy().azox().afhp(new string(leader[0], count), GetScaledFont(style), style.lax(), hcm.LeftToRight, style.lbf() != null ? ow.llk(style.lbf().IetfLanguageTag) : ow.lll());
        bio origin = new bio(!vkg ? vjj : vjj - run.ajdv(), GetBaselineY());
        canvas.__n23791ca582ce28c5ad9d77dc(run, origin);
        if (style.las() || style.lat())
            canvas.pkr(false, style.las(), style.lat(), origin, run.ajdv(), run.bhmk.jln(), run.bhmk.jlp());
    }

    /// <summary>
    /// Widths of styles with lap() or lao() set are multiplied by the font's awlu(). Overflow
    /// fitting then multiplies by vjk. Example: 10 wide, awlu 0.5 and vjk 0.9 gives 4.5.
    /// </summary>
    private double ScaleWidth(FontMetrics font, double width, TextStyle style)
    {
        if (style.lap() || style.lao())
            width *= font.apxk().awlu();
        if (AllowsOverflowSpace() && vjk != 1d)
            width *= vjk;
        return width;
    }

    /// <summary>
    /// Applies the same scaling to the font size, and builds a new font only when the size actually
    /// changed.
    /// </summary>
    private FontMetrics GetScaledFont(TextStyle style)
    {
        FontMetrics font = style.lan(this.anjy().azox());
        double size = ScaleWidth(font, font.apxl(), style);
        if (size != font.apxl())
            font = font.apxk(size, this.anjy().azox());
        return font;
    }

    /// <summary>
    /// Once the line's entries are used up, it returns a zero-width entry with Spaces, so further
    /// tabs neither draw nor move the cursor. vkl advances in both cases.
    /// </summary>
    private hjh NextTab()
    {
        hjh tab = vjt.Count > vkl ? vjt[vkl] : new hjh(aph.Spaces, 0d);
        vkl++;
        return tab;
    }

    private bool IsSpaceAtLineEdge()
    {
        if (vjl == vjm)
            return true;
        if (vjn != null && vjl == vjn)
            return true;

        ElementNode next = vjl.FindPreviousElement();
        while (next != null && (IsBlankSpace(next) || next is fwx))
            next = next.FindPreviousElement();
        if (next == null)
            return true;
        if (IsTabStop(next))
            return true;

        ElementNode previous = vjl.FindNextElement();
        while (previous != null && previous is fwx)
            previous = previous.FindNextElement();
        if (previous == null)
            return true;

        return IsBlankSpace(previous) || IsTabStop(previous);
    }

    /// <summary>
    /// A space at the start of a line other than the first, on a line where vke is set, draws
    /// nothing. This matches MeasureTextElement and LayoutSpace, which give it zero width or
    /// Ignore. Fonts whose awli() is true draw the space as text.
    /// </summary>
    private void DrawSpace(akx canvas)
    {
        if (vjj == GetLineStartX() && !vje && vke)
            return;

        if (GetCurrentFont().apxk().awli())
        {
            DrawText(canvas, fbk.anch(-958289146));
            return;
        }

        double width = GetSpaceWidth();
        if (!vkd)
        {
            TextStyle style = GetCurrentStyle();
            if (style.las() || style.lat())
                canvas.pkr(false, style.las(), style.lat(), new bio(vjj, GetBaselineY()), width, GetCurrentFont(), GetTextColor());

            UpdateUnderline(canvas, width, false);
            this.vkx(canvas, width);
            fko highlight = style.lay();
            // The highlight is drawn only when visible content follows, so trailing spaces at the
            // end of the paragraph are not highlighted.
            if (!highlight.aoxj() && HasVisibleContentAfter())
                DrawHighlight(canvas, highlight, width);
        }

        if (vkg)
        {
            vjj -= width;
            return;
        }
        vjj += width;
    }

    /// <summary>
    /// A soft hyphen shows a glyph only when it is the line's last element.
    /// </summary>
    private void DrawSoftHyphen(akx canvas)
    {
        if (vjl == vjn)
            DrawText(canvas, fbk.anch(-958331572));
    }

    /// <summary>
    /// Uses the same classification order as LayoutTextElement and MeasureTextElement, so the drawn
    /// widths match the measured ones.
    /// </summary>
    internal void EmitTextElement(akx canvas, gfm text)
    {
        if (IsBlankSpaceText(text))
        {
            DrawSpace(canvas);
            return;
        }
        if (IsSoftHyphen(text))
        {
            DrawSoftHyphen(canvas);
            return;
        }
        if (IsNonBreakingHyphen(text))
        {
            DrawText(canvas, fbk.anch(-958331572));
            return;
        }
        DrawText(canvas, text.asso());
    }

    /// <summary>
    /// Inside the label (vkd), the direction comes from the bidi class of the first character.
    /// Otherwise it follows vkg. The width is the shaped advance times lbd(), plus the spacing for
    /// each cluster. Example with 3 clusters, an advance of 30, lbd 1 and spacing 2: the width is
    /// 36.
    /// </summary>
    private void DrawText(akx canvas, string text)
    {
        if (text.Length == 0)
            return;

        TextStyle style = GetCurrentStyle();
        hcm direction = hcm.LeftToRight;
        if (vkd)
        {
            bsc bidiClass = ela.ajqn(text, 0);
            if (bidiClass == bsc.RightToLeft || bidiClass == bsc.ArabicLetter)
                direction = hcm.RightToLeft;
        }
        else if (vkg)
        {
            direction = hcm.RightToLeft;
        }

        ejl run = this.anjy().azox().afhp(text, GetScaledFont(style), style.lax(), direction, style.lbf() != null ? ow.llk(style.lbf().IetfLanguageTag) : ow.lll());
        double spacing = style.lbc();
        double width = run.ajdv() * style.lbd();
        if (spacing != 0d)
        {
            spacing = ScaleWidth(run.bhmk.jln(), spacing, style);
            width += spacing * Enumerable.Count<btn>(run.ajdm());
        }

        // The frame check runs before the origin is taken, so a text piece that would overlap a
        // frame is moved past it first.
        SkipFrameIntersection(width);
        if (!vkd)
            DrawHighlight(canvas, style.lay(), width);

        bio origin = new bio(!vkg ? vjj : vjj - width, GetBaselineY());
        double x = origin.tug();
        // A right-to-left run is positioned from its right edge, so its x moves to origin plus
        // width.
        if (direction == hcm.RightToLeft)
            x += width;

        // With letter spacing, each cluster is drawn on its own so the spacing can be inserted
        // between clusters. The x moves forward or back according to the direction.
        if (spacing == 0d)
        {
            DrawGlyphRun(canvas, run, new bio(x, origin.tuh()));
        }
        else
        {
            int glyphIndex = 0;
            int charIndex = 0;
            ejl.ejm clusters = run.ajdm().ajea();
            try
            {
                while (clusters.MoveNext())
                {
                    btn cluster = clusters.Current;
                    ejl part = run.ajdk(glyphIndex, cluster.vvw(), charIndex, cluster.vvx());
                    DrawGlyphRun(canvas, part, new bio(x, origin.tuh()));
                    if (direction == hcm.LeftToRight)
                        x += part.ajdv() * style.lbd() + spacing;
                    else
                        x -= part.ajdv() * style.lbd() + spacing;

                    glyphIndex += cluster.vvw();
                    charIndex += cluster.vvx();
                }
            }
            finally
            {
                clusters.Dispose();
            }
        }

        if (style.las() || style.lat())
            canvas.pkr(false, style.las(), style.lat(), origin, width, run.bhmk.jln(), run.bhmk.jlp());

        if (!vkd)
        {
            UpdateUnderline(canvas, width, true);
            this.vkx(canvas, width);
        }

        if (vkg)
        {
            vjj -= width;
            return;
        }
        vjj += width;
    }

    /// <summary>
    /// When lbd() is not 1, the canvas is translated to the origin and scaled horizontally, and the
    /// run is drawn at (0,0). The scale therefore stretches the glyphs without moving their
    /// starting point. The closing call undoes the transform.
    /// </summary>
    private void DrawGlyphRun(akx canvas, ejl run, bio origin)
    {
        if (GetCurrentStyle().lbd() != 1d)
        {
            canvas.__nb1004863c3255055ba8bef89();
            canvas.__n23791ca582ce28c5ad9d77dc(TextTransform.azxz(origin.tug(), origin.tuh()));
            canvas.__n23791ca582ce28c5ad9d77dc(TextTransform.azya(GetCurrentStyle().lbd(), 1d));
            origin = new bio(0d, 0d);
        }

        canvas.__n23791ca582ce28c5ad9d77dc(run, origin);

        if (GetCurrentStyle().lbd() != 1d)
            canvas.__nd020d229815c113230a8e0d4();
    }

    /// <summary>
    /// Moves the cursor past frames when the piece would overlap one. A blocked result leaves the
    /// cursor as it is. In a right-to-left paragraph drawn with vkg off, the width is taken off
    /// nextX after the jump.
    /// </summary>
    private bool SkipFrameIntersection(double width)
    {
        if (vki == null)
            return false;

        double x = vkg ? vjj - width : vjj;
        Rect bounds = new Rect(x, vji, width, vjg.rkj());
        double? nextX;
        bool blocked;
        bool fits = afkx().tne().auho()
            ? vki.__n5b89096d18c78edf13553e88(in bounds, out nextX, out blocked)
            : vki.__n858acf3bd0586e0dc2f18b98(in bounds, out nextX, out blocked);
        if (fits)
            return false;
        if (blocked)
            return true;

        vjj = nextX.Value;
        if (afkx().tne().auho() && !vkg)
            vjj -= width;
        return true;
    }

    /// <summary>
    /// In right-to-left drawing, the rectangle extends to the left of vjj.
    /// </summary>
    private void DrawHighlight(akx canvas, fko color, double width)
    {
        if (!color.aoxj())
            canvas.__n23791ca582ce28c5ad9d77dc(color, gow.atzd, new Rect(!vkg ? vjj : vjj - width, vji, width, vjg.rkj()));
    }

    private void BeginHyperlink(akx canvas, double x, double y, aye link)
    {
        vkn = new Rect(x, y, 0d, 0d);
        EmitHyperlink(canvas, link, anjz());
    }

    /// <summary>
    /// Completes the hyperlink rectangle started at vkn. Left-to-right it widens to x.
    /// Right-to-left it moves the left edge to x and keeps the right edge. The height reaches
    /// bottom, and vkn is then cleared.
    /// </summary>
    private void EndHyperlink(akx canvas, double x, double bottom)
    {
        if (vkg)
        {
            vkn.zwr(vkn.zwp() - x);
            vkn.zwp(x);
        }
        else
        {
            vkn.zwr(x - vkn.zwp());
        }

        vkn.zws(bottom - vkn.zwq());
        canvas.__n0cd64fa41a356fde7c67f6ac(vkn);
        vkn = default(Rect);
    }

    /// <summary>
    /// Local links are emitted only when the paint state returns a positive index, and they are
    /// passed as index − 1. Web and File links differ only in the boolean argument. Any other type
    /// emits nothing.
    /// </summary>
    internal static void EmitHyperlink(akx canvas, aye link, PaintState state)
    {
        switch (link.rti())
        {
            case cej.Local:
                int index = state.atub(link.rth());
                if (index > 0)
                    canvas.__n23791ca582ce28c5ad9d77dc((string)null, false, index - 1, link.rtj());
                break;
            case cej.Web:
                canvas.__n23791ca582ce28c5ad9d77dc(link.rth(), false, -1, link.rtj());
                break;
            case cej.File:
                canvas.__n23791ca582ce28c5ad9d77dc(link.rth(), true, -1, link.rtj());
                break;
        }
    }

    /// <summary>
    /// Baseline = line top vji + vjg.rkk(), shifted by lbe() and by the lap/lao adjustment in
    /// ApplyBaselineShift.
    /// </summary>
    private double GetBaselineY()
    {
        TextStyle style = GetCurrentStyle();
        double top = vji;
        double baseline = vjg.rkk();
        double offset = style.lbe();
        bool? script;
        if (style.lap())
            script = true;
        else if (style.lao())
            script = false;
        else
            script = null;

        return top + ApplyBaselineShift(baseline, offset, script, GetCurrentFont());
    }

    /// <summary>
    /// Example with a baseline of 12, awlu 0.5, apxo 4, apxn 10 and offset 0: script true gives 12
    /// + 2 = 14, script false gives 12 − 0.5·10 = 7, and null gives 12. The offset is subtracted in
    /// every case.
    /// </summary>
    private static double ApplyBaselineShift(double baseline, double offset, bool? script, FontMetrics font)
    {
        if (script.HasValue)
        {
            if (script.Value)
                return baseline + font.apxk().awlu() * font.apxo() - offset;
            return baseline - (1d - font.apxk().awlu()) * font.apxn() - offset;
        }
        return baseline - offset;
    }

    private fko GetTextColor()
    {
        if (vjl != null)
            return GetCurrentStyle().lax();
        return fko.aoxe;
    }

    /// <summary>
    /// With no stored lines it only switches the mode. vjr receives the layout cache built during
    /// formatting, so GetObjectLayout reuses the same object layouts when drawing.
    /// </summary>
    private void PrepareRendering()
    {
        viu = LayoutMode.Rendering;
        bn lines = afkz().std();
        if (lines.ixu() == 0)
            return;

        vje = lines.__n215556970d4adc0672a93438();
        fpb first = lines.ixv();
        bau area = afkz().mfy().abia();
        vji = area.__n863d21bb9bdf3738ea9eac4e() + GetTopBorderSpace();
        ekg lineArea = area.__n81e044e491a4243df4d65a39(vji, first.appn.rkj());
        if (lineArea != null)
            vjj = lineArea.__n81e044e491a4243df4d65a39();

        vjd = 0d;
        SetColumnBounds(area);
        vjr = lines.bhcb;
        vjx = HasFixedLineHeight(afkx());
    }

    /// <summary>
    /// Exactly, or Multiple below 1, can make glyphs taller than the line. For these, RenderLine
    /// clips every line.
    /// </summary>
    private static bool HasFixedLineHeight(StyleRoot root)
    {
        gqa format = root.tne();
        return format.augz() == dna.Exactly || format.augz() == dna.Multiple && format.augo() < 1d;
    }

    private void SetColumnBounds(bau area)
    {
        if (viz)
        {
            gyl column = GetColumnState();
            column.awbp(area.__n81e044e491a4243df4d65a39());
            column.awbq(area.__nb008abc56cb907fd5c07d370());
        }
    }

    /// <summary>
    /// Picks where formatting resumes. With no previous part, or an empty one, it restarts from the
    /// first child after rejoining text split in an earlier pass. It fetches the first child again
    /// because rejoining replaces nodes. A positive ixp() on the previous part leaves vjl null. A
    /// previous part whose last line has an end element resumes after that element. It returns
    /// false when the area has no height and anjv is off.
    /// </summary>
    private bool InitializeFormatting(bau area, bn previous)
    {
        viu = LayoutMode.Formatting;
        vjy = area.__nb008abc56cb907fd5c07d370() == double.MaxValue;
        vjt = new List<hjh>();
        afkz().std().ixp(previous?.ixt());

        if (previous == null || previous.ixu() == 0)
        {
            afkz().std().ixd = true;
            vjl = afkx().Children().FindPreviousHost();
            RejoinSplitText();
            vjl = afkx().Children().FindPreviousHost();
            vje = true;
        }
        else if (previous.ixp() > 0)
        {
            vjl = null;
            vje = false;
            afkz().std().ixd = false;
        }
        else if (previous.ixo(true).appj != null)
        {
            vjl = previous.ixo(true).appj.FindPreviousElement();
            vje = false;
            afkz().std().ixd = false;
        }
        else
        {
            afkz().std().ixd = true;
            vjl = afkx().Children().FindPreviousHost();
            vje = true;
        }

        vjm = vjl;
        vji = area.__n863d21bb9bdf3738ea9eac4e() + GetTopBorderSpace();
        vjh = area;
        if (vjh.__n0ad3dcc08c776ed40d02f625() <= 0d && !anjv)
            return false;

        vjg = default(avp);
        vjj = vjh.__n81e044e491a4243df4d65a39() + GetStartIndent();
        // On the first line the label is laid out before any content, and it can fail the whole
        // pass for this area.
        return !vje || LayoutListLabel();
    }

    /// <summary>
    /// The first line adds a positive first-line indent only when there is no label or the label's
    /// aspd() is 0. Other lines add the negative of a negative first-line indent. Example with an
    /// indent of 36 and a first-line value of −18: 36 on the first line, 54 on the others.
    /// </summary>
    private double GetStartIndent()
    {
        gqa format = afkx().tne();
        double indent = format.augi(anjz().attw);
        double firstLine = format.augg();
        if (vje)
        {
            if (firstLine > 0d && (afkx().tnf() == null || afkx().tnf().aspd() == 0d))
                indent += firstLine;
        }
        else if (firstLine < 0d)
        {
            indent += -firstLine;
        }
        return indent;
    }

    private double GetEndIndent()
    {
        return afkx().tne().augh(anjz().attw);
    }

    /// <summary>
    /// Main formatting pass for one area. A previous part with a positive ixp() continues through
    /// the frame overload and returns early. Otherwise the element walk runs. Afterwards, if the
    /// paragraph completed and frames exist, empty text is laid out repeatedly, so each
    /// NewLineBecauseOfFrame commits the pending line and opens another below the frame. This stops
    /// when StartNewLine finds no room.
    /// </summary>
    public override void vkx(bau area, bn previous)
    {
        vkj = this.anjy().azoz() != null ? this.anjy().azoz().ncl() : -1;
        ApplyTrailingParagraphFit(previous == null, area);

        bn lines = afkz().std();
        // When initialization fails, the first-part flag is cleared and the layout cache is still
        // stored back for later passes.
        if (!InitializeFormatting(area, previous))
        {
            lines.ixd = false;
            lines.bhcb = vjr;
            return;
        }

        lines.ixe = true;
        vkc = true;

        if (previous?.ixp() > 0)
        {
            ewd frame = previous.ixo();
            bool handled = false;
            this.vkx(frame, lines, ref handled, previous.ixq(), frame.__n4d76375186de25e8b9372a6d().Count - previous.ixp());
            FinishFormatting(true);
            return;
        }

        ElementNode lastElement;
        bool completed;
        bool hasPendingLine;
        LayoutResult result = this.vkx(lines, out lastElement, out completed, out hasPendingLine);
        bool suppress = afkx().tne().auhf();

        if (!suppress && completed)
        {
            if (vki?.__n858acf3bd0586e0dc2f18b98() ?? false)
            {
                LayoutResult step = LayoutResult.Continue;
                do
                {
                    vja = true;
                    step = LayoutText(string.Empty);
                    vja = false;
                    if (step == LayoutResult.NewLineBecauseOfFrame)
                    {
                        // An empty line takes its height from the paragraph's augt style. It asks
                        // for a new area when that height does not fit.
                        if (vjg.rki() && afkx().tne().augt() != null)
                        {
                            vjg = ComputeLineHeight(GetFont(afkx().tne().augt()), false);
                            if (GetLineArea(vjg.rkj() + GetBottomBorderSpace()) == null)
                                step = LayoutResult.NewArea;
                        }
                        else if (afkx().Children().woc() == 0)
                        {
                            step = LayoutResult.NewArea;
                        }

                        result = step;
                        if (hasPendingLine)
                            CommitLine(true);

                        if (!StartNewLine())
                        {
                            step = LayoutResult.NewArea;
                            lines.ixe = false;
                        }
                    }
                } while (step == LayoutResult.NewLineBecauseOfFrame);
            }
        }

        lines.ixp((TextLine)null);
        // When a text box linked to this frame set has an unfinished last line, that line is
        // recorded and the paragraph is marked as not fitting.
        if (vki != null && vki.__n858acf3bd0586e0dc2f18b98())
        {
            foreach (TextBoxLayout box in Enumerable.OfType<TextBoxLayout>(vki.__n5b89096d18c78edf13553e88()))
            {
                if (box.akiu().aqbs())
                {
                    TextLine lastLine = Enumerable.LastOrDefault<TextLine>(box.GetLines());
                    if (lastLine?.mga().__nb75268fb8f4cb790a45359f8() == false)
                    {
                        lines.ixe = false;
                        lines.ixp(lastLine);
                        break;
                    }
                }
            }
        }

        // An empty final line is measured with the augu style's font, and the paragraph is marked
        // as not fitting when that height has no room.
        if (vjg.rki() && afkx().tne().augu() != null)
        {
            vjg = ComputeLineHeight(GetFont(afkx().tne().augu()), false);
            if (GetLineArea(vjg.rkj() + GetBottomBorderSpace()) == null)
                lines.ixe = false;
        }

        if (hasPendingLine && lines.__nb75268fb8f4cb790a45359f8())
        {
            // The pending last line is committed unless the walk ended with NewLine on anything
            // other than a line break. auhf suppresses the commit altogether.
            if (result != LayoutResult.NewLine || IsTrailingLineBreak(lastElement))
            {
                if (!suppress)
                    CommitLine(false);
            }
        }

        FinishFormatting(suppress);
    }

    /// <summary>
    /// Example: in a section of 10 children with bano() 2, a child at index 8 (10−8 = 2 ≤ 2) gets
    /// the czk.abso call on the first area, and one at index 7 does not.
    /// </summary>
    private void ApplyTrailingParagraphFit(bool isFirstArea, bau area)
    {
        hvl section = afkx().zmj().jwy() as hvl;
        if (isFirstArea && section != null && anjv && section.bano() > 0
            && section.__n4d76375186de25e8b9372a6d().Count - section.__n4d76375186de25e8b9372a6d().IndexOf(afkx()) <= section.bano())
        {
            czk.abso(afkx().Children(), afkx().Children().bhhv, afkx().Children().bhhv?.miu(), area.__nb008abc56cb907fd5c07d370());
        }
    }

    private IEnumerable<ewd> EnumerateFrames(ewd frame, gyl state)
    {
        if (state.awbw().Count == 0)
        {
            state.awbp(frame.alzi());
            if (frame.bhnf == null)
                czk.abso(frame.__n4d76375186de25e8b9372a6d(), false, frame.miu());
            else
                yield return frame.bhnf;
        }

        yield return frame;
    }

    private static bool IsTrailingLineBreak(ElementNode element)
    {
        gpw control = element as gpw;
        return control != null && control.auea() == hdt.LineBreak;
    }

    /// <summary>
    /// Writes the layout summary into cwp. Values for the first part are set only when the lines
    /// include the paragraph's start, and values for the last part only when they include its end.
    /// The first and last heights add a neighbouring line when auhn is set and there are at least
    /// two lines. The layout cache goes back into bhcb for rendering.
    /// </summary>
    private void FinishFormatting(bool resetBounds)
    {
        cwp info = afkz().mfy();
        gqa format = afkx().tne();
        bn lines = afkz().std();
        info.abic(vjq);
        info.abhs(format.augv());

        if (lines.__n215556970d4adc0672a93438())
        {
            info.abhv(afkx().tnh());
            info.abhx(afkx().tnk());
            info.abhr((chb)(format.auhb() ? 1 : 0));
        }
        else
        {
            info.abhv(0d);
            info.abhr(chb.None);
        }

        if (lines.__nb75268fb8f4cb790a45359f8())
        {
            info.abhw(afkx().tnj());
            info.abhy(afkx().tni());
            info.abhr(afkx().tne().augx());
        }
        else
        {
            info.abhw(0d);
            info.abhr(false);
        }

        if (lines.ixu() > 0)
        {
            double firstHeight = lines.ixv().appn.rkj();
            if (lines.__n215556970d4adc0672a93438() && afkx().tne().auhn() && lines.ixu() >= 2)
                firstHeight += lines.ixp(1).appn.rkj();
            info.abhr(firstHeight);

            double lastHeight = lines.ixo(false).appn.rkj();
            if (lines.__nb75268fb8f4cb790a45359f8() && afkx().tne().auhn() && lines.ixu() >= 2)
                lastHeight += lines.ixp(lines.ixu() - 2).appn.rkj();
            info.abhs(lastHeight);
        }

        lines.ixo(vka, vkb);
        if (resetBounds)
            info.abhr(new ekg(vjh.__n81e044e491a4243df4d65a39(), vjh.__n863d21bb9bdf3738ea9eac4e(), 0d, 0d));

        lines.bhcb = vjr;
    }

    /// <summary>
    /// Returns the space width waiting to be counted and clears it, so pending spaces are counted
    /// at most once.
    /// </summary>
    private double TakePendingSpaces()
    {
        double pending = vko;
        vko = 0d;
        vkp = 0d;
        return pending;
    }

    /// <summary>
    /// Spaces are held here and join vjd only when PlaceWidth later places content after them, so
    /// trailing spaces do not widen the line. Label spaces are never held.
    /// </summary>
    private void AddPendingSpace(double width)
    {
        if (!vkd)
        {
            vko += width;
            vkp = width;
        }
    }

    /// <summary>
    /// Measures the run after the spacer with state saved, then decides its position. Left breaks
    /// the line if the cursor is already past the start indent. Center and Right place the run
    /// around the midpoint or against the right edge. Example for Right with the area 0–500 wide,
    /// an end indent of 20 and a run of 100: the target is 380. From x 400 the spacer is ignored
    /// and enabled instead.
    /// </summary>
    internal LayoutResult LayoutSpacerBox(LeafElement spacer)
    {
        SetWrapPoint(null);
        double startX = vjj;

        ElementNode savedElement, savedWrapPoint;
        int savedSpaceCount, savedWrapSpaceCount;
        double savedWrapWidth, savedContentWidth, savedX, savedWrapExtent, savedLineWidth, savedPendingSpaces, savedLastSpace;
        bool savedSkip;
        SaveState(out savedElement, out savedWrapPoint, out savedSpaceCount, out savedWrapSpaceCount, out savedWrapWidth, out savedContentWidth, out savedX, out savedWrapExtent, out savedLineWidth, out savedPendingSpaces, out savedLastSpace, out savedSkip);
        MeasureTabSegment();
        double segmentWidth = vjd;
        RestoreState(savedElement, savedWrapPoint, savedSpaceCount, savedWrapSpaceCount, savedWrapWidth, savedContentWidth, savedX, savedWrapExtent, savedLineWidth, savedPendingSpaces, savedLastSpace, savedSkip);

        double targetX;
        switch (spacer.GetOwner())
        {
            case hh.Left:
                if (startX > vjh.__n81e044e491a4243df4d65a39() + GetStartIndent() + 0.001)
                    return LayoutResult.NewLine;
                spacer.SetEnabled(true);
                return LayoutResult.Ignore;
            case hh.Center:
                // With GetBinding() 0 the midpoint is the whole area's. Otherwise it is the
                // midpoint of the part after the start indent.
                double center = spacer.GetBinding() == 0
                    ? vjh.__n81e044e491a4243df4d65a39() + vjh.__nb008abc56cb907fd5c07d370() / 2d
                    : vjh.__n81e044e491a4243df4d65a39() + GetStartIndent() + (vjh.__nb008abc56cb907fd5c07d370() - GetStartIndent()) / 2d;
                if (startX > center + 0.001)
                    return LayoutResult.NewLine;
                targetX = center - segmentWidth / 2d;
                break;
            case hh.Right:
                double right = vjh.__n81e044e491a4243df4d65a39() + vjh.__nb008abc56cb907fd5c07d370() - GetEndIndent();
                if (startX == right)
                    return LayoutResult.NewLine;
                targetX = right - segmentWidth;
                break;
            default:
                throw new NotSupportedException();
        }

        if (targetX < startX)
        {
            spacer.SetEnabled(true);
            return LayoutResult.Ignore;
        }

        vjj = targetX;
        // The jump is recorded as a tab entry, so the disabled spacer draws as a tab of that width
        // in EmitSpacerBox.
        vjt.Add(new hjh(spacer.GetTemplate(), targetX - startX));
        return LayoutResult.Continue;
    }

    internal LayoutResult LayoutObjectBox(ContainerBase box)
    {
        if (!box.aadk())
            return LayoutInlineObject();
        return LayoutFloatingObject(box);
    }

    /// <summary>
    /// Places a floating box among the frames. Remeasuring ignores it, and tab measurement or a
    /// missing frame set lets it pass. A box already placed is only marked again, so reformatting
    /// does not add it twice. Boxes with a NaN width take the area's width.
    /// </summary>
    private LayoutResult LayoutFloatingObject(ContainerBase box)
    {
        if (vjp)
            return LayoutResult.Ignore;
        if (vkk || vki == null)
            return LayoutResult.Continue;

        if (vki.__n858acf3bd0586e0dc2f18b98())
        {
            foreach (LayoutFactory placed in vki.__n5b89096d18c78edf13553e88())
            {
                if (placed.wav() == box)
                {
                    placed.wan(true);
                    return LayoutResult.Ignore;
                }
            }
        }

        Size size = box.aadg();
        if (double.IsNaN(size.aokl()))
        {
            double width = vjh.__nb008abc56cb907fd5c07d370();
            size = box.aadg();
            box.aade(new Size(width, size.aokm()));
        }

        double maxWidth = double.MaxValue;
        double maxHeight = vjh.__n0ad3dcc08c776ed40d02f625();
        // On a fresh layout with a bounded area height, a trial placement limits the box's height
        // to the room below where it would sit. A limit of zero or less means unlimited.
        if (afkz().std().ixt() == null && maxHeight < double.MaxValue)
        {
            bhf frames;
            if (!box.aadf().bawr())
                frames = vki;
            else
                frames = vki.__n222d788918cc0897402ecb0d();

            hl placement = new hl(box, new Size(vjh.__nb008abc56cb907fd5c07d370(), vjh.__n0ad3dcc08c776ed40d02f625()), frames, vkj, new bio(vjj, vji), new bio(vjh.__n81e044e491a4243df4d65a39(), vjh.__n863d21bb9bdf3738ea9eac4e() - afkx().tng()), false);
            maxHeight = vjh.__n0ad3dcc08c776ed40d02f625() + vjh.__n863d21bb9bdf3738ea9eac4e() - placement.jxw();
            if (maxHeight <= 0d)
                maxHeight = double.MaxValue;
        }

        LayoutFactory layout = LayoutFactory.wam(box, this.anjy(), anjz(), afkz().std().ixt(), new Rect(0d, 0d, maxWidth, maxHeight), false);
        if (afkz().std().ixt() != null)
            box.aadf().bawi((es)0d);

        Rect bounds = layout.wbf();
        bhf positionFrames;
        if (!box.aadf().bawr())
            positionFrames = vki;
        else
            positionFrames = vki.__n222d788918cc0897402ecb0d();

        hl position = new hl(box, bounds.zwv(), positionFrames, vkj, new bio(vjj, vji), new bio(vjh.__n81e044e491a4243df4d65a39(), vjh.__n863d21bb9bdf3738ea9eac4e() - afkx().tng()), layout.wbc());
        if (vjy && position.jxv() > 1.8446744073709552e+19)
            return LayoutResult.Ignore;

        // The box is added both to the frame set, so later text flows around it, and to vjs.
        layout.wam(new bio(position.jxv(), position.jxw()));
        vki.__n5b89096d18c78edf13553e88().Add(layout);
        vjs.Add(layout);

        if (layout.wbc())
        {
            bounds = layout.wbl();
            if (GetLineArea(bounds.zws() + GetBottomBorderSpace()) == null)
                return LayoutResult.NewArea;
        }

        // If the box lands above the current line, or overlaps it to the right of the cursor
        // before the last element, it is marked and NeedsReformatting is returned so the line is
        // laid out again around it. This is not done when anjv is set and bounds.zwp accepts the
        // area rectangle.
        if (layout.wbc())
        {
            if (vji > position.jxw() || vji + vjg.rkj() > position.jxw() && vjj < position.jxv() && !IsLastElement())
            {
                if (anjv)
                {
                    bounds = layout.wbf();
                    if (bounds.zwp(new Rect(vjh.__n81e044e491a4243df4d65a39(), vjh.__n863d21bb9bdf3738ea9eac4e(), vjh.__nb008abc56cb907fd5c07d370(), vjh.__n0ad3dcc08c776ed40d02f625())))
                        return LayoutResult.Ignore;
                }

                layout.wam(true);
                return LayoutResult.NeedsReformatting;
            }
        }

        return LayoutResult.Ignore;
    }

    /// <summary>
    /// Inline objects are placed as a whole with isObject true, which clears the wrap point because
    /// an object cannot be split.
    /// </summary>
    private LayoutResult LayoutInlineObject()
    {
        return PlaceWidth(GetObjectLayout().wbl().zwr(), true);
    }

    private bool IsVisibleText(ElementNode element)
    {
        gfm text = element as gfm;
        return text != null && !IsSoftHyphen(text) && !IsBlankSpaceText(text);
    }

    private bool IsTextContent(ElementNode element)
    {
        return IsVisibleText(element) || element is ValueElement;
    }

    /// <summary>
    /// A frame mark only registers with the paint state and takes no width.
    /// </summary>
    internal LayoutResult LayoutFrameMark(fwx mark)
    {
        anjz().atub(mark);
        return LayoutResult.Ignore;
    }

    /// <summary>
    /// Records the paint state for the element when the map exists. vjo flags the line so that it
    /// is measured again at render time, when the inline value can differ.
    /// </summary>
    internal LayoutResult LayoutInlineText(ValueElement element)
    {
        if (this.anjy().azpa() != null)
            this.anjy().azpa()[element] = anjz();

        vjo = true;
        return LayoutText(GetInlineText(element));
    }

    private LayoutResult LayoutText(string text)
    {
        return PlaceWidth(MeasureText(text), false);
    }

    /// <summary>
    /// True while a justified line is drawn and the last tab (vjv) has not been reached, unless a
    /// tab alignment is being computed (vkh). During that span, widths are not added to the line
    /// totals.
    /// </summary>
    private bool IsJustifyingBeforeLastTab()
    {
        return viu == LayoutMode.Rendering && afkx().tne().augj() == cmf.Justify && !vjv && !vkh;
    }

    public bool AllowsWrapping()
    {
        return afkx().tne().augm();
    }

    public bool AllowsOverflowSpace()
    {
        return afkx().tne().augp();
    }

    /// <summary>
    /// Fits one piece of given width onto the current line. A text piece starts a wrap point if
    /// none is open. Frames are checked first and may push the cursor right or force a frame line
    /// break. Then the piece is either placed, used to trigger hyphenation, split, or reported as
    /// needing a new line.
    /// </summary>
    private LayoutResult PlaceWidth(double width, bool isObject)
    {
        if (isObject)
            SetWrapPoint(null);
        else if (GetWrapPoint() == null)
            SetWrapPoint(vjl);

        avp height = MeasureLineHeight(isObject);
        bn lines = afkz().std();
        ekg lineArea;
        while (true)
        {
            lineArea = GetLineArea(height.rkj() + GetBottomBorderSpace());
            if (lineArea == null)
                return LayoutResult.NewArea;
            // Inside the loop, a fitting rectangle ends the check. A blocked one forces a new
            // line, except for an object that already fills the line area when anjv is set.
            // Otherwise the cursor jumps to nextX. vip records that a frame moved the piece, which
            // turns off hyphenation below.
            if (vki == null)
                break;

            bool blocked;
            Rect bounds = new Rect(vjj, vji, width, height.rkj());
            double? nextX;
            if (vki.__n858acf3bd0586e0dc2f18b98(in bounds, out nextX, out blocked))
                break;

            if (blocked)
            {
                if (isObject && anjv && bounds.zws() >= lineArea.__n0ad3dcc08c776ed40d02f625())
                    break;
                if (!vkd)
                    vjb += vki.__n9c04698ea1c0beae5b46f80d() + vki.__n4fabd3d7cf72748df766cc9d() - vjj;
                return LayoutResult.NewLineBecauseOfFrame;
            }

            vjj = nextX.Value;
            if (AllowsWrapping() && !(vjj + width <= lineArea.__n81e044e491a4243df4d65a39() + lineArea.__nb008abc56cb907fd5c07d370() - GetEndIndent() + 0.001))
            {
                if (!vkc || vja)
                    return LayoutResult.NewLineBecauseOfFrame;
            }

            vip = true;
        }

        // The piece is placed when it starts a line and is not text (so an oversize object cannot
        // loop forever), when wrapping is off, or when it ends within the right edge plus 0.001.
        if (vkc && (vjl == null || !(vjl is gfm))
            || !AllowsWrapping()
            || vjj + width <= lineArea.__n81e044e491a4243df4d65a39() + lineArea.__nb008abc56cb907fd5c07d370() - GetEndIndent() + 0.001)
        {
            vjj += width;
            if (!IsJustifyingBeforeLastTab() && !vkd)
            {
                vjb += width;
                vik += width;
            }

            if (vko > 0d && !IsJustifyingBeforeLastTab() && !vkd)
            {
                // Pending spaces are turned into a count by dividing by the last space width.
                // Example: 9 pending with spaces 3 wide adds 3 spaces to vjc and vim.
                int spaces = (int)Math.Round(vko / vkp);
                vjc += spaces;
                vim += spaces;
            }

            if (!IsJustifyingBeforeLastTab() && !vkd)
            {
                double advance = width + TakePendingSpaces();
                vjd += advance;
                vil += advance;
            }

            vjg = height;
            // vjq keeps the widest single piece, and vka keeps the widest piece plus padding when
            // the width is unbounded.
            if (!vkd)
                vjq = Math.Max(vjq, width);

            if (vjy && !vkd)
            {
                double total = width + GetHorizontalPadding();
                if (total > vka)
                    vka = total;
            }

            return LayoutResult.Continue;
        }

        // Hyphenation is tried only outside a replay, when no frame moved the piece, and while the
        // run of hyphenated lines in a row (vio) is below the limit, if any. The available width
        // excludes what was placed before the wrap point. On success, the widths since the wrap
        // point are taken off and the elements are replayed with viq set until one returns
        // NewLine.
        if (!viq && !vip && GetWrapPoint() != null)
        {
            agp hyphenator = this.anjy().azov();
            if (hyphenator.opf() == 0d || vio < hyphenator.opf())
            {
                double available = vjh.__nb008abc56cb907fd5c07d370() - (GetStartIndent() + GetEndIndent()) - (vjd - vil);
                if (hyphenator.opg() < available && hyphenator.opf(GetWrapPoint(), this, lines.ixh))
                {
                    vir = 0d;
                    vis = 0d;
                    vit = 0;
                    vjj -= vik;
                    vjb -= vik;
                    vjd -= vil;
                    vjl = GetWrapPoint();
                    SetWrapPoint(null);
                    viq = true;
                    while (vjl != null && vjl.Accept(this) != LayoutResult.NewLine)
                    {
                        vkc = false;
                        vjl = vjl.FindPreviousElement();
                    }
                    viq = false;
                    return LayoutResult.NewLine;
                }
            }
        }

        // Text that cannot fit is split when its run began the line (vin) or when augn is set. A
        // piece that splits is laid out again at its shortened length.
        gfm text = vjl as gfm;
        if (text != null)
        {
            if (vin || afkx().tne().augn())
            {
                if (vin && text.asso().Length <= 1)
                    return LayoutResult.Continue;
                if (SplitTextToFit(text, lineArea))
                    return LayoutText(text.asso());
                return LayoutResult.NewLine;
            }
        }

        return LayoutResult.NewLine;
    }

    /// <summary>
    /// Area for paragraph shading. It moves down by the stored abhz offset, uses the format indents
    /// (swapped for right-to-left), and excludes the top and bottom borders only on the first and
    /// last parts.
    /// </summary>
    private bau GetParagraphBounds()
    {
        bau area = afkz().mfy().abia();
        double? offset = afkz().mfy().abhz();
        if (offset > 0d)
            area = new ekg(area.__n81e044e491a4243df4d65a39(), area.__n863d21bb9bdf3738ea9eac4e() + offset.Value, area.__nb008abc56cb907fd5c07d370(), area.__n0ad3dcc08c776ed40d02f625() - offset.Value);

        gqa format = afkx().tne();
        double left = area.__n81e044e491a4243df4d65a39() + (format.auho() ? format.augh(anjz().attw) : format.augi(anjz().attw));
        double top = area.__n863d21bb9bdf3738ea9eac4e();
        double bottom = area.__n863d21bb9bdf3738ea9eac4e() + area.__n0ad3dcc08c776ed40d02f625();
        double right = area.__n81e044e491a4243df4d65a39() + area.__nb008abc56cb907fd5c07d370() - (format.auho() ? format.augi(anjz().attw) : format.augh(anjz().attw));
        if (format.augs())
        {
            fbd borders = new fbd(format.augr());
            if (afkz().std().__n215556970d4adc0672a93438())
                top += borders.amye(ye.Top);
            if (afkz().std().__nb75268fb8f4cb790a45359f8())
                bottom -= borders.amye(ye.Bottom);
        }

        return new ekg(left, top, right - left, bottom - top);
    }

    private void DrawParagraphShading(akx canvas)
    {
        if (!afkx().tne().auhi())
            return;

        bau bounds = GetParagraphBounds();
        double x = bounds.__n81e044e491a4243df4d65a39();
        double y = bounds.__n863d21bb9bdf3738ea9eac4e();
        double width = bounds.__nb008abc56cb907fd5c07d370();
        double height = bounds.__n0ad3dcc08c776ed40d02f625();
        fko color = afkx().tne().auhh();
        Rect rect = new Rect(x, y, width, height);
        if (!color.aoxj() && !rect.zwt())
            canvas.__n23791ca582ce28c5ad9d77dc(color, gow.atzd, rect);
    }

    /// <summary>
    /// Uses the same classification as LayoutTextElement and EmitTextElement. A leading space on a
    /// line where vke is set measures 0, and a soft hyphen has width only when it is the line's end
    /// element.
    /// </summary>
    internal double MeasureTextElement(gfm text)
    {
        if (IsBlankSpaceText(text))
        {
            if (vjj == GetLineStartX() && !vje && vke)
                return 0d;
            if (GetCurrentFont().apxk().awli())
                return MeasureText(fbk.anch(-958289146));
            return GetSpaceWidth();
        }

        if (IsSoftHyphen(text))
        {
            if (text == vjn)
                return MeasureText(fbk.anch(-958331572));
            return 0d;
        }

        if (IsNonBreakingHyphen(text))
            return MeasureText(fbk.anch(-958331572));

        return MeasureText(text.asso());
    }

    internal double MeasureInlineText(ValueElement element)
    {
        return MeasureText(GetInlineText(element));
    }

    /// <summary>
    /// Floating boxes take no width in the line.
    /// </summary>
    internal double MeasureObjectBox(ContainerBase box)
    {
        if (!box.aadk())
            return GetObjectLayout().wbl().zwr();
        return 0d;
    }

    /// <summary>
    /// Example with a raw width of 50, lbd 1.2, lbc 1 and 5 characters: 60 + 5 = 65, then
    /// ScaleWidth applies.
    /// </summary>
    private double MeasureText(string text)
    {
        FontMetrics font = GetCurrentFont();
        double width = this.anjy().azot().kge(text, font).aokl();
        TextStyle style = GetCurrentStyle();
        width *= style.lbd();
        width += style.lbc() * text.Length;
        width = ScaleWidth(font, width, style);
        return width;
    }

    /// <summary>
    /// Lays out the label's children at the start of the first line. vkd keeps them out of the line
    /// widths and space counts. A frame-forced break moves y down a line and retries the same
    /// element. NewArea or NeedsReformatting fails the label. The label width is the larger of the
    /// measured width and aspd(), and the alignment decides both where content starts and vjz.
    /// </summary>
    private bool LayoutListLabel()
    {
        gfc label = afkx().tnf();
        if (label != null)
        {
            vkd = true;
            ElementNode savedElement = vjl;
            vjl = label.Children().FindPreviousHost();
            double startX = vjj;
            while (vjl != null)
            {
                LayoutResult result = vjl.Accept(this);
                if (result == LayoutResult.NewLineBecauseOfFrame)
                {
                    if (vjg.rki() && afkx().tne().augt() != null)
                    {
                        vjg = ComputeLineHeight(GetFont(afkx().tne().augt()), false);
                        if (GetLineArea(vjg.rkj() + GetBottomBorderSpace()) == null)
                            return false;
                    }

                    vji += vjg.rkj();
                    continue;
                }

                if (result == LayoutResult.NewArea || result == LayoutResult.NeedsReformatting)
                    return false;

                vjl = vjl.FindPreviousElement();
            }

            double labelWidth = Math.Max(vjj - startX, label.aspd());
            switch (label.aspb())
            {
                case cmf.Center:
                    vjz = labelWidth / 2d;
                    vjj -= vjz;
                    break;
                case cmf.Right:
                    vjz = 0d;
                    vjj = startX;
                    break;
                // For left alignment, content starts right after the label. It jumps to startX
                // plus the width only for a fixed width (aspd() > 0). Otherwise the measured end
                // already sits there.
                default:
                    vjz = labelWidth;
                    if (label.aspd() > 0d)
                        vjj = startX + labelWidth;
                    break;
            }

            afkz().std().ixo(labelWidth);
            vjl = savedElement;
            vkd = false;
        }

        return true;
    }

    /// <summary>
    /// Draws the label at the line start, shifted back by half or the whole label width for Center
    /// and Right alignment (forward in right-to-left, where x runs leftward). A fixed-width label
    /// leaves the cursor at exactly that width from where drawing began.
    /// </summary>
    private void DrawListLabel(akx canvas)
    {
        gfc label = afkx().tnf();
        if (label != null)
        {
            vkd = true;
            ElementNode savedElement = vjl;
            vjl = label.Children().FindPreviousHost();
            double labelWidth = afkz().std().ixr();
            switch (label.aspb())
            {
                case cmf.Center:
                    if (afkx().tne().auho())
                        vjj += labelWidth / 2d;
                    else
                        vjj -= labelWidth / 2d;
                    break;
                case cmf.Right:
                    if (afkx().tne().auho())
                        vjj += labelWidth;
                    else
                        vjj -= labelWidth;
                    break;
            }

            if (afkx().tne().auho())
                vkg = true;

            double startX = vjj;
            while (vjl != null)
            {
                vjl.AcceptDraw(this, canvas);
                vjl = vjl.FindPreviousElement();
            }

            if (label.aspd() > 0d)
                vjj = startX + (vkg ? -labelWidth : labelWidth);

            vkg = false;
            vjl = savedElement;
            vkd = false;
        }
    }

    /// <summary>
    /// Control elements never stay part of an unbreakable run, so the wrap point is cleared first.
    /// </summary>
    internal LayoutResult LayoutControl(gpw control)
    {
        SetWrapPoint(null);
        switch (control.auea())
        {
            case hdt.LineBreak:
                return LayoutLineBreak();
            case hdt.Tab:
                return LayoutTab(control);
            case hdt.CarriageReturn:
                return LayoutCarriageReturn();
            default:
                throw new InvalidOperationException();
        }
    }

    /// <summary>
    /// A space that fits joins the pending width rather than the line width. The line height is
    /// updated only for fonts whose awli() is true or when azow().akhr() holds. A space that does
    /// not fit still returns Continue but sets vkf, which StartNewLine turns into vke so the next
    /// line skips its leading spaces.
    /// </summary>
    private LayoutResult LayoutSpace()
    {
        SetWrapPoint(null);
        double width = MeasureText(fbk.anch(-958289146));
        avp height = MeasureLineHeight(false);
        ekg lineArea = GetLineArea(height.rkk() + GetBottomBorderSpace());
        if (lineArea == null)
            return LayoutResult.NewArea;

        if (vjj == GetLineStartX() && !vje && vke)
            return LayoutResult.Ignore;

        if (!AllowsWrapping() || width + vjj <= lineArea.__n81e044e491a4243df4d65a39() + lineArea.__nb008abc56cb907fd5c07d370() - GetEndIndent() + 0.001)
        {
            vjj += width;
            if (GetCurrentFont().apxk().awli() || this.anjy().azow().akhr())
                vjg = height;

            AddPendingSpace(width);
            if (vjy && !vkd)
            {
                double total = width + GetHorizontalPadding();
                if (total > vka)
                    vka = total;
            }
            return LayoutResult.Continue;
        }

        vkf = true;
        return LayoutResult.Continue;
    }

    /// <summary>
    /// During a hyphenation replay (viq), each soft hyphen that fits places a hyphen glyph and then
    /// removes the previous one's width using vir and vis. Only the last fitting hyphen keeps its
    /// glyph. Clearing the wrap point lets the line break right after it. Outside a replay, the
    /// glyph is placed only for a flagged line whose end element is this hyphen.
    /// </summary>
    private LayoutResult LayoutSoftHyphen()
    {
        if (viq)
        {
            double wrapWidth = vik;
            double wrapExtent = vil;
            int wrapSpaces = vim;
            LayoutResult result = LayoutText(fbk.anch(-958331572));
            if (result == LayoutResult.Continue)
            {
                double hyphenWidth = vik - wrapWidth;
                double hyphenExtent = vil - wrapExtent;
                int hyphenSpaces = vim - wrapSpaces;
                vjj -= vir;
                vjb -= vir;
                vjd -= vis;
                vir = hyphenWidth;
                vis = hyphenExtent;
                vit = hyphenSpaces;
                SetWrapPoint(null);
            }
            return result;
        }

        if (vjo && vjl == vjn)
            return LayoutText(fbk.anch(-958331572));

        return LayoutResult.Continue;
    }

    /// <summary>
    /// With wrapping off a line break is ignored. With frames, a zero-width probe at the cursor
    /// decides between a plain break and a frame break.
    /// </summary>
    private LayoutResult LayoutLineBreak()
    {
        if (!AllowsWrapping())
            return LayoutResult.Continue;
        if (vki == null)
            return LayoutResult.NewLine;

        avp height = MeasureLineHeight(false);
        ekg lineArea = GetLineArea(height.rkj() + GetBottomBorderSpace());
        if (lineArea == null)
            return LayoutResult.NewArea;

        cmj frames = vki;
        bool blocked;
        Rect bounds = new Rect(vjj, vji, 0d, height.rkj());
        double? nextX;
        if (frames.__n858acf3bd0586e0dc2f18b98(in bounds, out nextX, out blocked))
            return LayoutResult.NewLine;
        if (blocked)
            return LayoutResult.NewLineBecauseOfFrame;

        if (AllowsWrapping() && !(nextX.Value <= lineArea.__n81e044e491a4243df4d65a39() + lineArea.__nb008abc56cb907fd5c07d370() - GetEndIndent() + 0.001))
        {
            if (!vkc || vja)
                return LayoutResult.NewLineBecauseOfFrame;
        }

        return LayoutResult.NewLine;
    }

    /// <summary>
    /// During formatting the cursor is moved one element on here, before the result is returned.
    /// </summary>
    private LayoutResult LayoutCarriageReturn()
    {
        if (viu != LayoutMode.Rendering)
            vjl = vjl.FindPreviousElement();
        if (!AllowsWrapping())
            return LayoutResult.Continue;
        return LayoutResult.NewLine;
    }

    /// <summary>
    /// Text whose assn() is true clears the wrap point, so PlaceWidth opens a new one at this
    /// element.
    /// </summary>
    internal LayoutResult LayoutTextElement(gfm text)
    {
        if (IsBlankSpaceText(text))
            return LayoutSpace();
        if (IsSoftHyphen(text))
            return LayoutSoftHyphen();
        if (IsNonBreakingHyphen(text))
            return LayoutText(fbk.anch(-958331572));
        if (text.assn())
            SetWrapPoint(null);
        return LayoutText(text.asso());
    }

    /// <summary>
    /// Finds the longest prefix that fits, stepping over surrogate pairs whole. Example with 30
    /// available and prefixes measuring 10, 20 and 35: the loop stops at length 3, which is reduced
    /// to 2. At a line-start wrap point, at least one character is kept. The tail becomes a new
    /// sibling element, and both pieces keep the original in bhph so RejoinSplitText can restore
    /// it.
    /// </summary>
    private bool SplitTextToFit(gfm text, ekg lineArea)
    {
        string value = text.asso();
        double available = lineArea.__n81e044e491a4243df4d65a39() + lineArea.__nb008abc56cb907fd5c07d370() - GetEndIndent() - vjj;
        int length = 1;
        for (; length <= value.Length; length++)
        {
            int surrogate = char.IsHighSurrogate(value[length - 1]) ? 1 : 0;
            if (MeasureText(value.Substring(0, length + surrogate)) > available)
                break;
            length += surrogate;
        }
        length--;

        if (length == 0 && vin)
            length = 1;

        if (length > 0)
        {
            gfm original = text.bhph;
            if (original == null)
                original = text.bhph = new gfm(value, text.assn(), text.asst());

            ChildCollection siblings = text.yyw();
            vg attributes = text.asst();
            vg tailAttributes = attributes == null ? null : bdr.suz(attributes, length);
            siblings.woh(text, new gfm(value.Substring(length), true, tailAttributes) { bhph = original });

            text.assn(value.Substring(0, length));
            vg headSource = text.asst();
            vg headAttributes = headSource == null ? null : bdr.suz(headSource, 0, length);
            text.miv((apc)headAttributes);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Before a fresh pass, each run of pieces sharing one bhph original is replaced by that
    /// original. The original goes in through woj, the first piece and every following piece with
    /// the same original are removed, and the scan continues after the original.
    /// </summary>
    private void RejoinSplitText()
    {
        ElementNode element = vjl;
        while (element != null)
        {
            gfm text = element as gfm;
            if (text == null || text.bhph == null)
            {
                element = element.FindPreviousElement();
            }
            else
            {
                gfm original = text.bhph;
                ChildCollection siblings = text.yyw();
                siblings.woj(text, original);
                siblings.wot(text);
                element = original.FindPreviousElement();
                while (element != null)
                {
                    gfm part = element as gfm;
                    if (part == null || part.bhph != original)
                        break;
                    element = element.FindPreviousElement();
                    siblings.wot(part);
                }
                element = original.FindPreviousElement();
            }
        }
    }

    /// <summary>
    /// Used when a line's first element alone does not fit. Text is cut at the longest prefix
    /// fitting the full line-area width, without indents. An object sets the line widths to its own
    /// width. The cursor then moves past it, and y moves down by the line height.
    /// </summary>
    private void ForceSplitFirstElement()
    {
        gfm text = vjl as gfm;
        if (text != null)
        {
            string value = text.asso();
            double available = GetLineArea(vjg.rkj()).__nb008abc56cb907fd5c07d370();
            double fittedWidth = 0d;
            int length = 1;
            for (; length <= value.Length; length++)
            {
                double width = MeasureText(value.Substring(0, length));
                if (width > available)
                {
                    vjb = vjd = fittedWidth;
                    break;
                }
                fittedWidth = width;
            }
            length--;

            if (length != 0)
            {
                ChildCollection siblings = text.yyw();
                vg attributes = text.asst();
                vg tailAttributes = attributes == null ? null : bdr.suz(attributes, length);
                siblings.woh(text, new gfm(value.Substring(length), true, tailAttributes));

                text.assn(value.Substring(0, length));
                vg headSource = text.asst();
                vg headAttributes = headSource == null ? null : bdr.suz(headSource, 0, length);
                text.miv((apc)headAttributes);
            }
        }
        else
        {
            LayoutFactory layout = GetObjectLayout();
            if (layout != null)
                vjb = vjd = layout.wbl().zwr();
        }

        vjl = vjl.FindPreviousElement();
        SetWrapPoint(null);
        vji += vjg.rkj();
        vjg = default(avp);
    }

    /// <summary>
    /// Fails without moving when the current height has no room at vji. Otherwise it clears the
    /// per-line tab and float state and moves y down. It resumes from the wrap point when that is
    /// not the line's first element, so an unfinished run moves to the new line whole. vke takes
    /// vkf.
    /// </summary>
    private bool StartNewLine()
    {
        vjs.Clear();
        vjt = new List<hjh>();
        vju = null;
        vjw = 0d;
        if (GetLineArea(vjg.rkj() + GetBottomBorderSpace()) == null)
            return false;

        vje = false;
        vjj = GetLineStartX();
        vji += vjg.rkj();
        if (vjl != null || afkx().tne().augu() != null)
            vjg = default(avp);

        if (GetWrapPoint() != null && GetWrapPoint() != vjm)
            vjl = GetWrapPoint();

        vjm = vjl;
        SetWrapPoint(null);
        vjc = 0;
        vjb = 0d;
        vjd = 0d;
        vke = vkf;
        vkf = false;
        return true;
    }

    /// <summary>
    /// A final commit with no progress creates an empty line measured with the current font. A
    /// non-final line whose first element did not fit is force-split first. The abhz offset is set
    /// once, from the area height, on the first non-final line. A line ending in a soft hyphen or
    /// '-' adds to the hyphen streak vio, and any other ending resets it.
    /// </summary>
    private void CommitLine(bool atEnd)
    {
        bool isEmptyLine = atEnd && vjm == vjl;
        if (isEmptyLine)
        {
            vjg = default(avp);
            vjg = MeasureLineHeight(false);
        }

        double pendingSpaces = TakePendingSpaces();
        double topSpace = GetTopBorderSpace();
        bau bounds = topSpace > 0d
            ? vjh.__n81e044e491a4243df4d65a39(vjh.__n863d21bb9bdf3738ea9eac4e(), topSpace)
            : afkz().mfy().abia();
        bounds = bounds == null ? GetLineArea(vjg.rkj()) : bounds.__n81e044e491a4243df4d65a39((bau)GetLineArea(vjg.rkj()));

        double bottomSpace = GetBottomBorderSpace();
        if (bottomSpace > 0d)
            bounds = bounds.__n81e044e491a4243df4d65a39((bau)vjh.__n81e044e491a4243df4d65a39(vji + vjg.rkj(), bottomSpace));

        avp lineHeight = vjg;
        if (vjm != null && vjm == vjl && !atEnd)
            ForceSplitFirstElement();

        if (!atEnd)
        {
            if (!afkz().mfy().abhz().HasValue)
            {
                bau area = afkz().mfy().abia();
                afkz().mfy().abhr(new double?(area == null ? 0d : area.__n0ad3dcc08c776ed40d02f625()));
            }
        }

        afkz().mfy().abhr(bounds);
        fpb line = new fpb(isEmptyLine ? null : vjm, isEmptyLine ? null : GetLineEndElement(), vjb, vjd, vjc, lineHeight, vjt, vjo, vju, vke);
        afkz().std().ixo(line);

        gfm lastText = line.appj as gfm;
        if (lastText != null && (IsSoftHyphen(lastText) || lastText.asso().Length > 0 && lastText.asso()[lastText.asso().Length - 1] == '-'))
            vio++;
        else
            vio = 0;

        vjo = false;
        // A line with no width counts its pending spaces instead. vkb keeps the widest line
        // including indents.
        double extent = (line.appl > 0d ? line.appl : pendingSpaces) + GetLineIndents();
        if (extent > vkb)
            vkb = extent;

        if (!isEmptyLine)
            anjv = false;
    }

    /// <summary>
    /// A null cursor means every child was placed. When the line breaks at a mid-line wrap point,
    /// the widths and space counts gathered since that point are removed, except when the failing
    /// element is the wrap point itself. The line then ends just before the wrap point.
    /// </summary>
    private ElementNode GetLineEndElement()
    {
        if (vjl == null)
            return afkx().Children().FindNextHost();

        if (GetWrapPoint() != null && GetWrapPoint() != vjm)
        {
            if (vjl != GetWrapPoint())
            {
                vjb -= vik;
                vjd -= vil;
                vjc -= vim;
            }
            return GetWrapPoint().FindNextElement();
        }

        return vjl.FindNextElement();
    }

    /// <summary>
    /// Only the first line reserves the top border.
    /// </summary>
    private double GetTopBorderSpace()
    {
        if (!vje || !afkx().tne().augs())
            return 0d;
        return new fbd(afkx().tne().augr()).amyf(ye.Top);
    }

    private bool IsLastElement()
    {
        return vjl.FindPreviousElement() == null;
    }

    /// <summary>
    /// Formatting reserves the bottom border when the cursor is on, or past, the last element.
    /// Rendering reserves it on the last line.
    /// </summary>
    private double GetBottomBorderSpace()
    {
        if (viu == LayoutMode.Formatting && (vjl == null || IsLastElement()) || viu == LayoutMode.Rendering && vjf)
        {
            if (afkx().tne().augs())
                return new fbd(afkx().tne().augr()).amyf(ye.Bottom);
        }
        return 0d;
    }

    /// <summary>
    /// When anjv is set and the line does not fit, the height is cut to the remaining room while
    /// the rkk() part is kept. Example: an area from 0 with height 100, vji at 90 and no border
    /// gives a height of 10.
    /// </summary>
    private avp MeasureLineHeight(bool includeObject)
    {
        avp height = ComputeLineHeight(GetCurrentFont(), includeObject);
        if (anjv && vjh.__n81e044e491a4243df4d65a39(vji, height.rkj() + GetBottomBorderSpace()) == null)
            height = new avp(vjh.__n863d21bb9bdf3738ea9eac4e() - vji + vjh.__n0ad3dcc08c776ed40d02f625() - GetBottomBorderSpace(), height.rkk());
        return height;
    }

    /// <summary>
    /// Lines of exact height keep their first measured height. Otherwise the spacing for this font
    /// and object is combined with vjg through avp.rki.
    /// </summary>
    private avp ComputeLineHeight(FontMetrics font, bool includeObject)
    {
        if (afkx().tne().augz() == dna.Exactly && vjg.rkj() != 0d)
            return vjg;
        return avp.rki(ComputeLineSpacing(afkx().tne(), font, includeObject ? GetObjectLayout() : null), vjg);
    }

    private static avp ComputeLineSpacing(gqa format, FontMetrics font, LayoutFactory layout)
    {
        switch (format.augz())
        {
            case dna.Exactly:
                return avp.rkj(new avp(1d, 0.78), format.augo());
            case dna.AtLeast:
                return avp.rkk(ApplyMultiple(font, layout, 1d), format.augo());
            case dna.Grid:
                return SnapToGrid(font, layout, format.augo());
            default:
                return ApplyMultiple(font, layout, format.augq());
        }
    }

    /// <summary>
    /// Takes the taller of the font and the object, rounds up to a whole number of pitches, and
    /// centers the leftover below the baseline. Example with a height of 14, a baseline of 11 and a
    /// pitch of 18: the result is 18 with a baseline of 14.5.
    /// </summary>
    private static avp SnapToGrid(FontMetrics font, LayoutFactory layout, double pitch)
    {
        double height, baseline;
        if (layout == null || font.apxp() > layout.wbl().zws())
        {
            height = font.apxp();
            baseline = font.apxn();
        }
        else
        {
            height = baseline = layout.wbl().zws();
        }

        double snapped = pitch * Math.Ceiling(height / pitch);
        return new avp(snapped, baseline + (snapped - baseline) / 2d);
    }

    /// <summary>
    /// With a multiple of 1 or less, any excess of the object over the font height is added to both
    /// components. Example with a font of 12, a multiple of 1 and an object of 20: 8 is added to
    /// each.
    /// </summary>
    private static avp ApplyMultiple(FontMetrics font, LayoutFactory layout, double multiple)
    {
        avp height;
        if (layout == null)
        {
            height = avp.rki(new avp(font.apxp(), font.apxn()), multiple);
        }
        else if (multiple > 1d)
        {
            double objectHeight = layout.wbl().zws();
            height = avp.rki(new avp(font.apxp(), font.apxn()), multiple);
            height = avp.rki(height, new avp(objectHeight, objectHeight));
        }
        else
        {
            double fontHeight = font.apxp();
            height = avp.rki(new avp(fontHeight, fontHeight), multiple);
            double extra = layout.wbl().zws() - fontHeight;
            if (extra > 0d)
                height = new avp(height.rkj() + extra, height.rkk() + extra);
        }
        return height;
    }

    /// <summary>
    /// Returns null when no line of that height fits at vji. With anjv set it returns the rest of
    /// the area instead, so the first line is always placed.
    /// </summary>
    private ekg GetLineArea(double height)
    {
        ekg lineArea = vjh.__n81e044e491a4243df4d65a39(vji, height);
        if (lineArea == null && anjv)
            lineArea = new ekg(vjh.__n81e044e491a4243df4d65a39(), vji, vjh.__nb008abc56cb907fd5c07d370(), vjh.__n863d21bb9bdf3738ea9eac4e() + vjh.__n0ad3dcc08c776ed40d02f625() - vji);
        return lineArea;
    }

    private TextStyle GetCurrentStyle()
    {
        TextStyle style = FindCurrentStyle();
        if (!ReferenceEquals(style, vkq))
            vkq = style;
        return vkq;
    }

    private FontMetrics GetCurrentFont()
    {
        return GetFont(GetCurrentStyle());
    }

    /// <summary>
    /// The search order is the run that owns the cursor, then the sur() chain, then, except for
    /// line breaks, the sus() chain, then the paragraph's augt style or the default style.
    /// Containers skip the chain searches.
    /// </summary>
    private TextStyle FindCurrentStyle()
    {
        if (vjl != null)
        {
            StyledRun run = vjl.yyw().GetOwner() as StyledRun;
            if (run != null)
                return run.GetTextStyle();

            if (!(vjl is ContainerBase))
            {
                TreeNode node = vjl.sur();
                for (; node != null; node = node.sur())
                {
                    StyledRun previousRun = node as StyledRun;
                    if (previousRun != null)
                        return previousRun.GetTextStyle();
                }

                gpw control = vjl as gpw;
                if (control == null || control.auea() != hdt.LineBreak)
                {
                    node = vjl.sus();
                    for (; node != null; node = node.sus())
                    {
                        StyledRun nextRun = node as StyledRun;
                        if (nextRun != null)
                            return nextRun.GetTextStyle();
                    }
                }
            }
        }

        return afkx().tne().augt() ?? this.anjy().azow().akhg();
    }

    private FontMetrics GetFont(TextStyle style)
    {
        return style.lan(this.anjy().azox());
    }

    /// <summary>
    /// Looks only at elements after the cursor, following FindPreviousElement.
    /// </summary>
    private bool HasVisibleContentAfter()
    {
        ElementNode element = vjl;
        while ((element = element.FindPreviousElement()) != null)
        {
            if (IsVisibleContent(element))
                return true;
        }
        return false;
    }

    private static bool IsVisibleContent(ElementNode element)
    {
        gfm text = element as gfm;
        if (text != null)
            return !evm.alwx(text.asso());

        gpw control = element as gpw;
        if (control != null)
            return control.auea() == hdt.Tab;

        return element is ContainerBase;
    }

    /// <summary>
    /// Caches the scan in the caller's nullable so one UpdateUnderline call scans at most once.
    /// </summary>
    private bool IsTrailingWhitespace(ref bool? cached, bool isContent)
    {
        if (!cached.HasValue)
            cached = !isContent && !HasVisibleContentAfter();
        return cached.Value;
    }

    /// <summary>
    /// When the pen or the double flag changes, the open underline is drawn up to the current x. A
    /// new one opens only for content, visible elements, the auhr format flag, or blanks with
    /// visible content after them, so trailing blanks stay plain. At the line's end element, or
    /// before trailing blanks, the underline is drawn to the end of this piece at once.
    /// </summary>
    private void UpdateUnderline(akx canvas, double width, bool isContent)
    {
        bool? trailing = null;
        bool isDouble;
        double offset;
        gow pen = GetUnderlinePen(isContent, out isDouble, out offset);
        if (!pen.Equals(vkr) || isDouble != vks)
        {
            if (!vkr.atzk())
                DrawUnderline(canvas, vjj);

            if (!pen.atzk())
            {
                if (isContent || IsVisibleContent(vjl) || afkx().tne().auhr() || !IsTrailingWhitespace(ref trailing, isContent))
                {
                    BeginUnderline();
                    vkr = pen;
                    vks = isDouble;
                    vkt = offset;
                }
            }
        }

        if (!vkr.atzk())
        {
            if (vjl == vjn || IsTrailingWhitespace(ref trailing, isContent))
                DrawUnderline(canvas, vkg ? vjj - width : vjj + width);
        }
    }

    /// <summary>
    /// No pen for style value 0, or for Words on elements that are not content. The offset comes
    /// from the paragraph's default font, scaled to the line: 0.55 · awlq · rkk / awlp. Example
    /// with awlq 200, awlp 1000 and rkk 12 gives 1.32. The thickness is lav()/16, or lav()/8 for
    /// Dotted.
    /// </summary>
    private gow GetUnderlinePen(bool isContent, out bool isDouble, out double offset)
    {
        isDouble = false;
        offset = 0d;
        TextStyle style = GetCurrentStyle();
        bbg underline = style.lba();
        if (underline == 0)
            return gow.atzd;
        if (underline == bbg.Words && !isContent)
            return gow.atzd;

        isDouble = underline == bbg.Double;
        FontMetrics font = GetFont(afkx().tne().augt() ?? this.anjy().azow().akhg());
        double descent = font.apxk().awlq() * vjg.rkk() / font.apxk().awlp();
        offset = 0.55 * descent;
        return new gow(style.laz(), style.lav() / (underline == bbg.Dotted ? 8 : 16), hus.Flat, zw.Miter, 10d, dc.jgf[(int)underline]);
    }

    private void BeginUnderline()
    {
        vku = vjj;
        vkv = GetBaselineY();
    }

    /// <summary>
    /// A double underline is drawn as two lines, atzj() above and below the offset baseline. The
    /// pen is reset afterwards, so the next UpdateUnderline starts a new segment.
    /// </summary>
    private void DrawUnderline(akx canvas, double endX)
    {
        double y = vkv;
        y += vkt;
        if (vks)
        {
            canvas.__n23791ca582ce28c5ad9d77dc(vkr, new bio(vku, y - vkr.atzj()), new bio(endX, y - vkr.atzj()));
            canvas.__n23791ca582ce28c5ad9d77dc(vkr, new bio(vku, y + vkr.atzj()), new bio(endX, y + vkr.atzj()));
        }
        else
        {
            canvas.__n23791ca582ce28c5ad9d77dc(vkr, new bio(vku, y), new bio(endX, y));
        }

        vkr = gow.atzd;
        vks = false;
        vkt = 0d;
    }

    /// <summary>
    /// Layouts are cached per box in vjr and shared with rendering through bhcb. Non-container
    /// elements and floating boxes get null.
    /// </summary>
    private LayoutFactory GetObjectLayout()
    {
        ContainerBase box = vjl as ContainerBase;
        if (box == null || box.aadk())
            return null;

        LayoutFactory layout = null;
        if (vjr == null)
            vjr = new Dictionary<ContainerBase, LayoutFactory>();
        else
            vjr.TryGetValue(box, out layout);

        if (layout == null)
            vjr.Add(box, layout = LayoutFactory.wam(box, this.anjy(), anjz(), afkz().std().ixt(), new Rect(0d, 0d, vjh.__nb008abc56cb907fd5c07d370(), vjh.__n0ad3dcc08c776ed40d02f625()), vjy));

        return layout;
    }

    /// <summary>
    /// On the first label line, before any unbounded width has been recorded, the padding includes
    /// the label offset vjz. Otherwise it is the plain format indents.
    /// </summary>
    private double GetHorizontalPadding()
    {
        if (vje && vka == 0d)
            return GetStartIndent() + GetEndIndent() + vjz;
        return afkx().tne().augi(anjz().attw) + afkx().tne().augh(anjz().attw);
    }

    private double GetLineIndents()
    {
        return GetStartIndent() + GetEndIndent() + (vje ? vjz : 0d);
    }

    /// <summary>
    /// A tab, line break or blank after content adds the fbk.anch(-958289146) string once and sets
    /// vml. The element after it is then treated as content, so a gfm is appended as its own text.
    /// When the text grows past 254 characters, it is cut to 251 characters plus the
    /// fbk.anch(-958140455) string, and collecting stops.
    /// </summary>
    private void AppendOutlineText(ChildCollection children, ref TextAccumulator accumulator)
    {
        for (ElementNode element = children.FindPreviousHost(); element != null; element = element.FindPreviousElement())
        {
            if (!accumulator.vml && (IsBlankSpace(element) || IsTabStop(element) || IsLineBreak(element)))
            {
                accumulator.vmn = string.Concat(accumulator.vmn, fbk.anch(-958289146));
                accumulator.vml = true;
            }
            else
            {
                gfm text = element as gfm;
                if (text != null)
                {
                    accumulator.vmn = string.Concat(accumulator.vmn, text.asso());
                    accumulator.vml = false;
                }
                else
                {
                    ValueElement value = element as ValueElement;
                    if (value != null)
                    {
                        accumulator.vmn = string.Concat(accumulator.vmn, GetInlineText(value));
                        accumulator.vml = false;
                    }
                }
            }

            if (accumulator.vmn.Length > 254)
            {
                accumulator.vmn = string.Concat(accumulator.vmn.Remove(251), fbk.anch(-958140455));
                return;
            }
        }
    }

    private sealed partial class BidiEntry
    {
        /// <summary>
        /// Holds one element's bidi class, its measured extent and the element itself, in line
        /// order, for BuildBidiSegments.
        /// </summary>
        public BidiEntry(bsc bidiClass, double width, ElementNode element)
        {
            vmv = bidiClass;
            vmw = width;
            vmx = element;
        }
    }

    private sealed partial class BidiSegment
    {
        /// <summary>
        /// A run of entries sharing one direction. RenderBidiLine reads its direction, its element
        /// count and its total width.
        /// </summary>
        public BidiSegment(bool isRightToLeft)
        {
            vnd = isRightToLeft;
        }
    }
}
