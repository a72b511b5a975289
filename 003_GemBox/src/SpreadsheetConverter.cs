/*
 * Converts spreadsheet-model settings into the layout and drawing types used to paginate and
 * render a sheet. It covers print setup and page size, cell fills, alignment and indents, fonts,
 * borders, picture anchors, hyperlinks, conditional-format icons and data bars, chart time units
 * and shape arrowheads. Every member is static and each public method can be called on its own.
 * The only shared state is three static fields: the list of border sides, an opaque white brush
 * used as the pale end of gradient data bars, and a lazily loaded icon table read once from an
 * embedded zip. Lengths are converted to points, and enum values with no mapping throw
 * NotSupportedException built by CreateUnexpectedException.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.IO.Compression;
using System.Linq;
using GemBox.Spreadsheet;

using DataBarDirection = GemBox.Spreadsheet.ConditionalFormatting.DataBarDirection;
using LineArrow = GemBox.Spreadsheet.Drawing.LineArrow;
using LineArrowSize = GemBox.Spreadsheet.Drawing.LineArrowSize;
using LineArrowType = GemBox.Spreadsheet.Drawing.LineArrowType;

internal static class SpreadsheetConverter
{
    /// <summary>
    /// Holds every IndividualBorder value, and ConvertBorders walks all of them; any value outside
    /// the six cases in ToPdfBordersFlag makes ConvertBorders throw.
    /// </summary>
    private static readonly IEnumerable<IndividualBorder> borders = (IEnumerable<IndividualBorder>)(IndividualBorder[])Enum.GetValues(typeof(IndividualBorder));
    /// <summary>
    /// Opaque white, built once through ToColor, that ToBrush uses as the fading end of every
    /// gradient data bar.
    /// </summary>
    private static readonly Brush3 whiteBrush = ToColor(SpreadsheetColor.FromName(ColorName.White));
    /// <summary>
    /// Filled on the first CreateIconImage call; with isThreadSafe true the factory runs at most
    /// once even under concurrent first access, and an exception it throws is cached and rethrown
    /// on later reads.
    /// </summary>
    private static readonly System.Lazy<Dictionary<string, byte[]>> icons = new System.Lazy<Dictionary<string, byte[]>>(CreateIconsDictionary, isThreadSafe: true);

    /// <summary>
    /// Page size comes from GetDimensions already in points, margins are converted here from
    /// inches, and page-break sets are built only when worksheetInfo is given, because
    /// ToPageBreakSet needs it to remap indexes.
    /// </summary>
    public static PrintSetup BuildPrintSetup(ExcelPrintOptions o, PaginatorOptions paginatorOptions,
        HorizontalPageBreakCollection ssHorizontalPageBreaks, VerticalPageBreakCollection ssVerticalPageBreaks,
        SheetHeaderFooter ssHeaderFooter, IndexMapper worksheetInfo)
    {
        double width, height;
        GetDimensions(o, paginatorOptions, out width, out height);

        // Precedence: a value in o.crts wins, negated; otherwise the paginator's csvu() is used;
        // otherwise the opposite of Portrait. GetDimensions decides orientation by its own rule,
        // so page size and this flag are derived separately.
        bool landscape = (!o.crts) ?? paginatorOptions?.csvu() ?? !o.Portrait;

        var printSetup = new PrintSetup();
        printSetup.bibp(true);
        printSetup.bhzz(width);
        printSetup.biab(height);
        // Margins are stored in inches, so 0.75 becomes 54 points (72 points per inch).
        printSetup.biaf(LengthUnitConverter.Convert(o.TopMargin, LengthUnit.Inch, LengthUnit.Point));
        printSetup.biah(LengthUnitConverter.Convert(o.BottomMargin, LengthUnit.Inch, LengthUnit.Point));
        printSetup.biaj(LengthUnitConverter.Convert(o.LeftMargin, LengthUnit.Inch, LengthUnit.Point));
        printSetup.bial(LengthUnitConverter.Convert(o.RightMargin, LengthUnit.Inch, LengthUnit.Point));
        printSetup.biar(LengthUnitConverter.Convert(o.HeaderMargin, LengthUnit.Inch, LengthUnit.Point));
        printSetup.biat(LengthUnitConverter.Convert(o.FooterMargin, LengthUnit.Inch, LengthUnit.Point));
        // A start page number is set only when UseStartPageNumber is on and crtm is non-null;
        // otherwise null is passed.
        printSetup.biad(o.UseStartPageNumber && o.crtm != null ? (int?)o.StartPageNumber : null);
        // Each set is null either when worksheetInfo is null or when the collection has no breaks.
        printSetup.bibb(worksheetInfo != null ? ToPageBreakSet(ssHorizontalPageBreaks, worksheetInfo, true) : null);
        printSetup.biaz(worksheetInfo != null ? ToPageBreakSet(ssVerticalPageBreaks, worksheetInfo, false) : null);
        printSetup.biap(ssHeaderFooter != null && ssHeaderFooter.HasFirstPage);
        printSetup.bian(ssHeaderFooter != null && ssHeaderFooter.HasEvenPage);
        printSetup.bibd(o.PrintGridlines);
        printSetup.bibf(o.PrintHeadings);
        printSetup.bibh(o.FitToPage);
        printSetup.bibj(o.FitWorksheetWidthToPages);
        printSetup.bibl(o.FitWorksheetHeightToPages);
        // The scaling factor is a percentage, so 85 becomes 0.85.
        printSetup.bibn(o.AutomaticPageBreakScalingFactor / 100d);
        printSetup.bibv(landscape);
        // Paper type precedence is o.crtk, then the paginator's csvw(), then PaperType cast to
        // int.
        printSetup.bibx(o.crtk ?? (int)(paginatorOptions?.csvw() ?? o.PaperType));
        printSetup.bibz(o.DraftQuality);
        printSetup.bicb(o.PrintBlackWhite);
        printSetup.bicd(o.PrintResolution);
        printSetup.bicf(o.VerticalPrintResolution);
        // PrintPagesInRows true selects DownThenOver, and false selects OverThenDown.
        printSetup.bich(o.PrintPagesInRows ? PageOrder.DownThenOver : PageOrder.OverThenDown);
        printSetup.bict(o.crtj);
        printSetup.bicx(o.crtr);

        return printSetup;
    }

    /// <summary>
    /// Width and height are gathered in inches and converted to points only at the end, so every
    /// source, including the zero fallback, is treated as inches.
    /// </summary>
    private static void GetDimensions(ExcelPrintOptions o, PaginatorOptions paginatorOptions, out double width, out double height)
    {
        bool? paginatorLandscape = paginatorOptions?.csvu();
        // With a paginator value, landscape is true when o.crts equals it; without one, it is the
        // opposite of Portrait.
        bool landscape = paginatorLandscape.HasValue ? o.crts == paginatorLandscape.Value : !o.Portrait;

        // Explicit sizes from cruo()/crup() win. Otherwise the paginator's cswa() supplies width
        // in landscape and height in portrait, and csvy() supplies the other, with
        // PageWidth/PageHeight as the last fallback.
        width = o.cruo() ?? (landscape
            ? paginatorOptions?.cswa() ?? o.PageWidth
            : paginatorOptions?.csvy() ?? o.PageWidth);
        height = o.crup() ?? (landscape
            ? paginatorOptions?.csvy() ?? o.PageHeight
            : paginatorOptions?.cswa() ?? o.PageHeight);

        // A zero size is replaced by the DefaultMetrics value before conversion; the replacement
        // is then converted like the rest.
        if (width == 0)
            width = DefaultMetrics.ayfs(9, false);

        if (height == 0)
            height = DefaultMetrics.ayft(9, false);

        // Letter width, 8.5 inches, becomes 612 points here.
        width = LengthUnitConverter.Convert(width, LengthUnit.Inch, LengthUnit.Point);
        height = LengthUnitConverter.Convert(height, LengthUnit.Inch, LengthUnit.Point);
    }

    /// <summary>
    /// Returns null rather than an empty set when there are no breaks; iPageBreaks itself must not
    /// be null. Each break index is remapped through cbkq with the direction flag, and breaks that
    /// map to the same index collapse into one entry.
    /// </summary>
    private static HashSet<int> ToPageBreakSet(PageBreakCollection iPageBreaks, IndexMapper worksheetInfo, bool horizontal)
    {
        if (iPageBreaks.Count == 0)
            return null;

        HashSet<int> pageBreaks = new HashSet<int>();

        foreach (PageBreak iPageBreak in iPageBreaks)
            pageBreaks.Add(worksheetInfo.cbkq(iPageBreak.csur(), horizontal));

        return pageBreaks;
    }

    /// <summary>
    /// A gradient style takes precedence over the pattern. The linear cases use angles of 90, 0, 45
    /// or 135; High and Low variants swap the order of the two colors, and the plain variants pass
    /// true as the last LinearGradient argument.
    /// </summary>
    public static Brush3 CreateFill(ExcelFillPattern fillPattern, bool notSupportedAsPattern)
    {
        if (fillPattern.GradientStyle != GradientShadingStyle.None)
        {
            switch (fillPattern.GradientStyle)
            {
                case GradientShadingStyle.HorizontalHigh:
                    return new Brush3(new LinearGradient(ToColor(fillPattern.GradientColor1), ToColor(fillPattern.GradientColor2), 90.0, false));
                case GradientShadingStyle.HorizontalLow:
                    return new Brush3(new LinearGradient(ToColor(fillPattern.GradientColor2), ToColor(fillPattern.GradientColor1), 90.0, false));
                case GradientShadingStyle.Horizontal:
                    return new Brush3(new LinearGradient(ToColor(fillPattern.GradientColor1), ToColor(fillPattern.GradientColor2), 90.0, true));
                case GradientShadingStyle.VerticalLow:
                    return new Brush3(new LinearGradient(ToColor(fillPattern.GradientColor1), ToColor(fillPattern.GradientColor2), 0.0, false));
                case GradientShadingStyle.VerticalHigh:
                    return new Brush3(new LinearGradient(ToColor(fillPattern.GradientColor2), ToColor(fillPattern.GradientColor1), 0.0, false));
                case GradientShadingStyle.Vertical:
                    return new Brush3(new LinearGradient(ToColor(fillPattern.GradientColor1), ToColor(fillPattern.GradientColor2), 0.0, true));
                case GradientShadingStyle.DiagonalUpHigh:
                case GradientShadingStyle.FromTopLeftCorner:
                    return new Brush3(new LinearGradient(ToColor(fillPattern.GradientColor1), ToColor(fillPattern.GradientColor2), 45.0, false));
                case GradientShadingStyle.DiagonalUpLow:
                case GradientShadingStyle.FromBottomRightCorner:
                    return new Brush3(new LinearGradient(ToColor(fillPattern.GradientColor2), ToColor(fillPattern.GradientColor1), 45.0, false));
                case GradientShadingStyle.DiagonalUp:
                    return new Brush3(new LinearGradient(ToColor(fillPattern.GradientColor1), ToColor(fillPattern.GradientColor2), 45.0, true));
                case GradientShadingStyle.DiagonalDownHigh:
                case GradientShadingStyle.FromTopRightCorner:
                    return new Brush3(new LinearGradient(ToColor(fillPattern.GradientColor1), ToColor(fillPattern.GradientColor2), 135.0, false));
                case GradientShadingStyle.DiagonalDownLow:
                case GradientShadingStyle.FromBottomLeftCorner:
                    return new Brush3(new LinearGradient(ToColor(fillPattern.GradientColor2), ToColor(fillPattern.GradientColor1), 135.0, false));
                case GradientShadingStyle.DiagonalDown:
                    return new Brush3(new LinearGradient(ToColor(fillPattern.GradientColor1), ToColor(fillPattern.GradientColor2), 135.0, true));
                // These two styles have no linear equivalent here, so they become a solid fill in
                // the first gradient color.
                case GradientShadingStyle.FromCenter:
                case GradientShadingStyle.Complex:
                    return ToColor(fillPattern.GradientColor1);
                default:
                    return Brush3.EmptyColor;
            }
        }
        else if (notSupportedAsPattern)
            return ToColor(fillPattern.PatternBackgroundColor);
        else
            return ToColor(fillPattern.PatternStyle == FillPatternStyle.None ? SpreadsheetColor.FromName(ColorName.Empty) : fillPattern.PatternStyle == FillPatternStyle.Solid ? fillPattern.PatternForegroundColor : fillPattern.PatternBackgroundColor);
    }

    /// <summary>
    /// Justify is drawn as Top and Distributed as Center; any other value throws.
    /// </summary>
    public static VerticalAlignment4 ToLayoutVerticalAlignment(VerticalAlignmentStyle alignment)
    {
        return alignment switch
        {
            VerticalAlignmentStyle.Top or
            VerticalAlignmentStyle.Justify => VerticalAlignment4.Top,
            VerticalAlignmentStyle.Center or
            VerticalAlignmentStyle.Distributed => VerticalAlignment4.Center,
            VerticalAlignmentStyle.Bottom => VerticalAlignment4.Bottom,
            _ => throw CreateUnexpectedException(alignment)
        };
    }

    /// <summary>
    /// General and Fill become Center when centerAlignmentCenterAcrossSelection is set; otherwise
    /// they take defaultAlignment, which must be Left, Center or Right. Justify and Distributed
    /// both map to Justify.
    /// </summary>
    public static TextAlignment ToLayoutHorizontalAlignment(HorizontalAlignmentStyle alignment, TextAlignment3 defaultAlignment, bool centerAlignmentCenterAcrossSelection)
    {
        switch (alignment)
        {
            case HorizontalAlignmentStyle.General:
            case HorizontalAlignmentStyle.Fill:
                if (centerAlignmentCenterAcrossSelection)
                    return TextAlignment.Center;
                switch (defaultAlignment)
                {
                    case TextAlignment3.Left:
                        return TextAlignment.Left;
                    case TextAlignment3.Center:
                        return TextAlignment.Center;
                    case TextAlignment3.Right:
                        return TextAlignment.Right;
                    default:
                        throw CreateUnexpectedException(defaultAlignment);
                }
            case HorizontalAlignmentStyle.Left:
                return TextAlignment.Left;
            case HorizontalAlignmentStyle.Center:
            case HorizontalAlignmentStyle.CenterAcross:
                return TextAlignment.Center;
            case HorizontalAlignmentStyle.Right:
                return TextAlignment.Right;
            case HorizontalAlignmentStyle.Justify:
            case HorizontalAlignmentStyle.Distributed:
                return TextAlignment.Justify;
            default:
                throw CreateUnexpectedException(alignment);
        }
    }

    /// <summary>
    /// Text rotated exactly 90 or -90 degrees takes its alignment from the vertical setting. For
    /// 90, Top gives Right; for -90, Bottom gives Right. Any other rotation, or an unmatched
    /// vertical value, falls to the horizontal switch.
    /// </summary>
    public static TextAlignment GetCellDefaultAlignment(ExcelCell cell)
    {
        int rotation = cell.Style.Rotation;
        if (rotation == 0x5a) // 90
        {
            switch (cell.Style.VerticalAlignment)
            {
                case VerticalAlignmentStyle.Top:
                    return TextAlignment.Right;
                case VerticalAlignmentStyle.Center:
                    return TextAlignment.Center;
                case VerticalAlignmentStyle.Bottom:
                case VerticalAlignmentStyle.Justify:
                case VerticalAlignmentStyle.Distributed:
                    return TextAlignment.Left;
            }
        }
        else if (rotation == -90) // -90
        {
            switch (cell.Style.VerticalAlignment)
            {
                case VerticalAlignmentStyle.Bottom:
                    return TextAlignment.Right;
                case VerticalAlignmentStyle.Center:
                    return TextAlignment.Center;
                case VerticalAlignmentStyle.Top:
                case VerticalAlignmentStyle.Justify:
                case VerticalAlignmentStyle.Distributed:
                    return TextAlignment.Left;
            }
        }

        switch (cell.Style.HorizontalAlignment)
        {
            case HorizontalAlignmentStyle.General:
            case HorizontalAlignmentStyle.Fill:
                // For General or Fill, a positive rotation gives Left and zero or negative gives
                // Right. A 45-degree rotation gives Left; an unrotated cell gives Right.
                if (rotation > 0)
                    return TextAlignment.Left;
                else
                    return TextAlignment.Right;
            case HorizontalAlignmentStyle.Left:
                return TextAlignment.Left;
            case HorizontalAlignmentStyle.Center:
            case HorizontalAlignmentStyle.CenterAcross:
                return TextAlignment.Center;
            case HorizontalAlignmentStyle.Right:
                return TextAlignment.Right;
            case HorizontalAlignmentStyle.Justify:
            case HorizontalAlignmentStyle.Distributed:
                return TextAlignment.Justify;
            default:
                throw CreateUnexpectedException(cell.Style.HorizontalAlignment);
        }
    }

    /// <summary>
    /// For General or Fill at ±90 degrees, the flag flips the side: 90 gives Right without it and
    /// Left with it, and -90 the reverse. Other rotations use the sign rule.
    /// </summary>
    public static TextAlignment GetCellHorizontalAlignment(ExcelCell cell, bool centerAlignmentCenterAcrossSelection)
    {
        int rotation = cell.Style.Rotation;
        switch (cell.Style.HorizontalAlignment)
        {
            case HorizontalAlignmentStyle.General:
            case HorizontalAlignmentStyle.Fill:
                if ((rotation == 0x5a && !centerAlignmentCenterAcrossSelection) || (rotation == -90 && centerAlignmentCenterAcrossSelection))
                    return TextAlignment.Right;
                else if ((rotation == -90 && !centerAlignmentCenterAcrossSelection) || (rotation == 0x5a && centerAlignmentCenterAcrossSelection))
                    return TextAlignment.Left;
                else if (rotation > 0)
                    return TextAlignment.Left;
                else
                    return TextAlignment.Right;
            case HorizontalAlignmentStyle.Left:
                return TextAlignment.Left;
            case HorizontalAlignmentStyle.Center:
            case HorizontalAlignmentStyle.CenterAcross:
                return TextAlignment.Center;
            case HorizontalAlignmentStyle.Right:
                return TextAlignment.Right;
            case HorizontalAlignmentStyle.Justify:
            case HorizontalAlignmentStyle.Distributed:
                // Unlike the other alignment mappings, Justify and Distributed here resolve to
                // Left or Right by the sign of the rotation and never to Justify.
                if (rotation > 0)
                    return TextAlignment.Left;
                else
                    return TextAlignment.Right;
            default:
                throw CreateUnexpectedException(cell.Style.HorizontalAlignment);
        }
    }

    /// <summary>
    /// Reverses the TextAlignment mapping so BuildCellFormat can compare the resolved alignment
    /// with the cell's style; any other value throws.
    /// </summary>
    private static HorizontalAlignmentStyle FromPdfAlignment(TextAlignment alignment)
    {
        return alignment switch
        {
            TextAlignment.Left => HorizontalAlignmentStyle.Left,
            TextAlignment.Center => HorizontalAlignmentStyle.Center,
            TextAlignment.Justify => HorizontalAlignmentStyle.Justify,
            TextAlignment.Right => HorizontalAlignmentStyle.Right,
            _ => throw CreateUnexpectedException(alignment)
        };
    }

    /// <summary>
    /// The left and right indents swap sides when isRightAligned is set. The bottom indent is
    /// computed against Top and the top indent against Bottom, and both stay zero unless the text
    /// is vertical.
    /// </summary>
    public static CellFormat BuildCellFormat(CellStyle cellStyle, TextStyle3 font, TextAlignment horizontalAlignment, double scaleFactor, bool isRightAligned)
    {
        var horizontalAlignmentStyle = FromPdfAlignment(horizontalAlignment);
        var paragraphLeftIndent = GetIndent(cellStyle, isRightAligned ? HorizontalAlignmentStyle.Right : HorizontalAlignmentStyle.Left, horizontalAlignmentStyle, scaleFactor);
        var paragraphRightIndent = GetIndent(cellStyle, isRightAligned ? HorizontalAlignmentStyle.Left : HorizontalAlignmentStyle.Right, horizontalAlignmentStyle, scaleFactor);
        var paragraphBottomIndent = GetIndent(cellStyle, VerticalAlignmentStyle.Top, scaleFactor);
        var paragraphTopIndent = GetIndent(cellStyle, VerticalAlignmentStyle.Bottom, scaleFactor);

        var cellFormat = new CellFormat();
        cellFormat.aqub(font);
        cellFormat.aqtm(horizontalAlignment);
        // Distributed alignment turns on both aqto and aqtq.
        cellFormat.aqto(cellStyle.HorizontalAlignment == HorizontalAlignmentStyle.Distributed);
        cellFormat.aqtq(cellStyle.HorizontalAlignment == HorizontalAlignmentStyle.Distributed);
        cellFormat.aqti(paragraphLeftIndent);
        cellFormat.aqtk(paragraphRightIndent);
        cellFormat.aqvh(paragraphBottomIndent);
        cellFormat.aqvd(paragraphTopIndent);
        // The flag passed to aqts is set by WrapText, Justify, Distributed, vertical text, or a
        // rotation beyond ±45 degrees; a rotation of 60 sets it, while 45 alone does not.
        cellFormat.aqts(cellStyle.WrapText || cellStyle.HorizontalAlignment == HorizontalAlignmentStyle.Justify || cellStyle.HorizontalAlignment == HorizontalAlignmentStyle.Distributed || cellStyle.IsTextVertical || cellStyle.Rotation < -45 || cellStyle.Rotation > 45);
        cellFormat.aqtw(cellStyle.ShrinkToFit);

        return cellFormat;
    }

    /// <summary>
    /// Returns zero for vertical text. Otherwise the indent applies only when the cell is aligned
    /// to the expected side, is Distributed (which indents both sides), or is General and its
    /// resolved alignment equals that side. With Indent 2 and scale 9, a Left cell gets 18 on the
    /// left and 0 on the right.
    /// </summary>
    private static double GetIndent(CellStyle cellStyle, HorizontalAlignmentStyle expectedHorizontalAlignment, HorizontalAlignmentStyle defaultHorizontalAlignment, double scaleFactor)
    {
        HorizontalAlignmentStyle cellHorizontalAlignment = cellStyle.HorizontalAlignment;

        if (cellStyle.IsTextVertical ||
            (cellHorizontalAlignment != expectedHorizontalAlignment && cellHorizontalAlignment != HorizontalAlignmentStyle.Distributed && !(cellHorizontalAlignment == HorizontalAlignmentStyle.General && defaultHorizontalAlignment == expectedHorizontalAlignment)))
            return 0;

        return GetIndent(cellStyle.Indent, scaleFactor);
    }

    /// <summary>
    /// Applies only to vertical text, and only when its vertical alignment matches the expected one
    /// or is Distributed.
    /// </summary>
    private static double GetIndent(CellStyle cellStyle, VerticalAlignmentStyle expectedVerticalAlignment, double scaleFactor)
    {
        if (!cellStyle.IsTextVertical || (cellStyle.VerticalAlignment != expectedVerticalAlignment && cellStyle.VerticalAlignment != VerticalAlignmentStyle.Distributed))
            return 0;

        return GetIndent(cellStyle.Indent, scaleFactor);
    }

    /// <summary>
    /// Indent is a level count, so the result is in whatever unit scaleFactor per level carries.
    /// </summary>
    private static double GetIndent(int indent, double scaleFactor)
    {
        return indent * scaleFactor;
    }


    /// <summary>
    /// Font size is converted from twips, so 220 becomes 11 points, and weights above 550 request a
    /// bold face: 700 does, 400 does not. The color override replaces only the text color; the fill
    /// color always comes from font.Color. The style is passed through pdfFontFactory.Intern, and
    /// that call's result is returned.
    /// </summary>
    public static TextStyle3 CreateFontStyle(ExcelFont font, SpreadsheetColor? color, Interner<TextStyle3> pdfFontFactory, FontProvider fontManager)
    {
        bool isSuperscript = font.ScriptPosition == ScriptPosition.Superscript;
        bool isSubscript = font.ScriptPosition == ScriptPosition.Subscript;
        bool isStrikeout = font.Strikeout;
        bool isHighlighted = false;
        bool isShadow = false;
        double fontSize = LengthUnitConverter.Convert(font.Size, LengthUnit.Twip, LengthUnit.Point);
        var face = fontManager.cvuq(font.Name, font.Italic, font.Weight > 550);
        var fontColor = ToColor(color ?? font.Color);
        var borderColor = default(Brush3);
        var fontFillColor = ToColor(font.Color);
        var underlineStyle = ToPdfUnderlineStyle(font.UnderlineStyle);
        var paintStyle = DefaultOptions.bvnf;

        return pdfFontFactory.Intern(new TextStyle3(isSuperscript, isSubscript, isStrikeout, isHighlighted, isShadow, fontSize,
            face, fontColor, borderColor, fontFillColor, underlineStyle, paintStyle));
    }

    /// <summary>
    /// Keeps only name and size: never italic or bold, with no script position, strikeout or
    /// underline, and empty fill colors.
    /// </summary>
    public static TextStyle3 CreateDefaultFontStyle(ExcelFont font, Interner<TextStyle3> pdfFontFactory, FontProvider fontManager)
    {
        return pdfFontFactory.Intern(new TextStyle3(false, false, false, false, false, LengthUnitConverter.Convert(font.Size, LengthUnit.Twip, LengthUnit.Point),
            fontManager.cvuq(font.Name, false, false), BorderColor.bzkb, Brush3.EmptyColor, Brush3.EmptyColor, LineDashStyle.None, DefaultOptions.bvnf));
    }

    /// <summary>
    /// ORs the ARGB value with 0xff000000, which forces full opacity: 0x00FF0000 becomes
    /// 0xFFFF0000. The unchecked cast is needed because that literal does not fit in int.
    /// </summary>
    internal static Brush3 ToColor(SpreadsheetColor color)
    {
        if (!color.IsEmpty)
            return Brush3.borh(unchecked((int)0xff000000) | color.ToArgb());
        else
            return Brush3.EmptyColor;
    }

    /// <summary>
    /// The accounting underlines map to the same single and double lines as the plain ones; any
    /// other style throws.
    /// </summary>
    private static LineDashStyle ToPdfUnderlineStyle(UnderlineStyle style)
    {
        return style switch
        {
            UnderlineStyle.None => LineDashStyle.None,
            UnderlineStyle.Single or
            UnderlineStyle.SingleAccounting => LineDashStyle.Single,
            UnderlineStyle.Double or
            UnderlineStyle.DoubleAccounting => LineDashStyle.Double,
            _ => throw CreateUnexpectedException(style)
        };
    }

    /// <summary>
    /// Every side, diagonals included, gets an entry, so a side with no line is set explicitly to
    /// BorderEdge.unset.
    /// </summary>
    public static BorderSet2 ConvertBorders(CellBorders borders)
    {
        BorderSet2 pdfBorders = new BorderSet2();

        foreach (IndividualBorder border in SpreadsheetConverter.borders)
            pdfBorders[ToPdfBordersFlag(border)] = ConvertBorder(borders[border]);

        return pdfBorders;
    }

    private static BorderSide ToPdfBordersFlag(IndividualBorder border)
    {
        switch (border)
        {
            case IndividualBorder.Left:
                return BorderSide.Left;
            case IndividualBorder.Top:
                return BorderSide.Top;
            case IndividualBorder.Right:
                return BorderSide.Right;
            case IndividualBorder.Bottom:
                return BorderSide.Bottom;
            case IndividualBorder.DiagonalDown:
                return BorderSide.DiagonalDown;
            case IndividualBorder.DiagonalUp:
                return BorderSide.DiagonalUp;
            default:
                throw CreateUnexpectedException(border);
        }
    }

    /// <summary>
    /// A side with LineStyle.None yields BorderEdge.unset; any other style gets a kind, a width, a
    /// color from cogg() and 0.0 as the last argument.
    /// </summary>
    public static BorderEdge ConvertBorder(CellBorder border)
    {
        LineStyle lineStyle = border.cogh();
        if (lineStyle != LineStyle.None)
            return new BorderEdge(ToPdfBorderLineType(lineStyle), ToLineWidth(lineStyle), ToColor(border.cogg()), 0.0);
        else
            return BorderEdge.unset;
    }

    private static double ToLineWidth(LineStyle style)
    {
        switch (style)
        {
            case LineStyle.None:
                return 0;
            case LineStyle.Hair:
                return 0.1;
            case LineStyle.Thin:
            case LineStyle.Dashed:
            case LineStyle.Dotted:
            case LineStyle.DashDot:
            case LineStyle.DashDotDot:
                return 1;
            case LineStyle.Medium:
            case LineStyle.MediumDashed:
            case LineStyle.MediumDashDot:
            case LineStyle.MediumDashDotDot:
            case LineStyle.SlantDashDot:
                return 2;
            case LineStyle.Thick:
            case LineStyle.DoubleLine:
                return 3;
            default:
                throw CreateUnexpectedException(style);
        }
    }

    /// <summary>
    /// SlantDashDot draws as DashDot, and both dashed styles use DashSmallGap; width is carried
    /// separately by ToLineWidth.
    /// </summary>
    private static BorderKind ToPdfBorderLineType(LineStyle style)
    {
        switch (style)
        {
            case LineStyle.None:
                return BorderKind.None;
            case LineStyle.Thin:
            case LineStyle.Medium:
            case LineStyle.Thick:
            case LineStyle.Hair:
                return BorderKind.Single;
            case LineStyle.DoubleLine:
                return BorderKind.Double;
            case LineStyle.DashDot:
            case LineStyle.MediumDashDot:
            case LineStyle.SlantDashDot:
                return BorderKind.DashDot;
            case LineStyle.DashDotDot:
            case LineStyle.MediumDashDotDot:
                return BorderKind.DashDotDot;
            case LineStyle.Dashed:
            case LineStyle.MediumDashed:
                return BorderKind.DashSmallGap;
            case LineStyle.Dotted:
                return BorderKind.Dot;
            default:
                throw CreateUnexpectedException(style);
        }
    }

    /// <summary>
    /// Row and column are remapped through worksheetInfo when one is given. The offsets within the
    /// cell are converted from EMUs at 12700 per point, so 381000 EMUs become 30 points.
    /// </summary>
    public static AnchorOffset CreateAnchor(AnchorCell anchorCell, IndexMapper worksheetInfo, bool isTopLeft)
    {
        int row, column;
        if (worksheetInfo != null)
        {
            worksheetInfo.cbkq(anchorCell.Row.Index, anchorCell.Column.Index, out row, out column);
        }
        else
        {
            row = anchorCell.Row.Index;
            column = anchorCell.Column.Index;
        }

        long offsetColumn = anchorCell.coej();
        long offsetRow = anchorCell.coei();

        return new AnchorOffset(row, LengthUnitConverter.Convert(offsetRow, LengthUnit.Emu, LengthUnit.Point),
            column,
            LengthUnitConverter.Convert(offsetColumn, LengthUnit.Emu, LengthUnit.Point));
    }

    /// <summary>
    /// A null hyperlink gives null. Links that are not external become Local; external links become
    /// File when ctnr() is true and Web otherwise. The action handler, when given, is added to the
    /// link's Elements.
    /// </summary>
    public static HyperlinkTarget CreateHyperlink(SpreadsheetHyperlink hyperlink, DocumentElement actionHandler)
    {
        if (hyperlink == null)
            return null;

        HyperlinkTarget pdfHyperlink = new HyperlinkTarget();

        pdfHyperlink.bdyt(hyperlink.Location);

        if (!hyperlink.IsExternal)
            pdfHyperlink.bdyv(LinkKind.Local);
        else if (hyperlink.ctnr())
            pdfHyperlink.bdyv(LinkKind.File);
        else
            pdfHyperlink.bdyv(LinkKind.Web);

        if (actionHandler != null)
            pdfHyperlink.Elements.bmig(actionHandler);

        return pdfHyperlink;
    }

    /// <summary>
    /// Returns null for icon keys missing from the embedded set. The image is a square 90% of the
    /// cell font size, so an 11-point font gives a 9.9-point icon. One read-only MemoryStream over
    /// the cached bytes is handed to bjpv, bjpx and bjpz.
    /// </summary>
    public static RangeMeasure CreateIconImage(SpreadsheetIcon icon, ExcelCell cell)
    {
        if (!icons.Value.TryGetValue(icon.ctoy(), out byte[] iconData))
            return null;

        double fontSize = LengthUnitConverter.Convert(cell.cqys().Font.Size, LengthUnit.Twip, LengthUnit.Point) * 0.9;

        var memoryStream = new MemoryStream(iconData, false);

        EmbeddedPicture imageOptions = new EmbeddedPicture();

        imageOptions.bjpv(memoryStream);
        imageOptions.bjpw(ImageCodec.Png);

        imageOptions.bjpx(memoryStream);
        imageOptions.bjpz(memoryStream);

        imageOptions.bakj(new ImageSize(fontSize, fontSize));

        return new RangeMeasure(imageOptions);
    }

    /// <summary>
    /// Keys are entry file names without extension, and a later entry with the same name overwrites
    /// an earlier one. The outer using disposes the resource stream after the archive, which was
    /// opened with leaveOpen true.
    /// </summary>
    private static Dictionary<string, byte[]> CreateIconsDictionary()
    {
        Dictionary<string, byte[]> dictionary = new Dictionary<string, byte[]>();

        using (var assemblyStream = typeof(SheetPrintBuilder).Assembly.GetManifestResourceStream("Document.Icons.zip"))
        using (var zipArchive = new ZipArchive(assemblyStream, ZipArchiveMode.Read, true))
            foreach (ZipArchiveEntry entry in zipArchive.Entries)
                using (var entryStream = entry.Open())
                    dictionary[Path.GetFileNameWithoutExtension(entry.Name)] = StreamExtensions5.ToByteArray(entryStream);

        return dictionary;
    }

    /// <summary>
    /// vfe() and vff() fill the slots ToPdfAxisPosition names minimum and maximum bar length, and
    /// vfg() is treated as the negative-bar flag. Negative fill and border colors are used only
    /// when that flag is set and the negative color is not empty.
    /// </summary>
    public static DataBarRule CreateDataBar(DataBarInfo dataBarStyle)
    {
        var barInfo = new DataBarRule();
        barInfo.bnpm(dataBarStyle.vfe());
        barInfo.bnpq(dataBarStyle.vff());

        barInfo.bnps(ToBrush(
            dataBarStyle.vfg() && !dataBarStyle.vfh().NegativeFillColor.IsEmpty
            ? dataBarStyle.vfh().NegativeFillColor
            : dataBarStyle.vfh().FillColor,
            dataBarStyle.vfh().GradientFill, dataBarStyle.vfe() == 0, dataBarStyle.vfh().Direction == DataBarDirection.RightToLeft, dataBarStyle.vfg()));

        barInfo.bnpo(ToPdfAxisPosition(dataBarStyle.vfe(), dataBarStyle.vff(), dataBarStyle.vfh().Direction == DataBarDirection.RightToLeft, dataBarStyle.vfg()));

        barInfo.bnpu(ToColor(
            dataBarStyle.vfg() && !dataBarStyle.vfh().NegativeBorderColor.IsEmpty
            ? dataBarStyle.vfh().NegativeBorderColor
            : dataBarStyle.vfh().BorderColor));
        barInfo.bnpw(ToColor(dataBarStyle.vfh().AxisColor));

        return barInfo;
    }

    /// <summary>
    /// A solid fill is returned for non-gradient bars. Gradients run at angle 0 between the fill
    /// color and white, ordered so the colored end sits at the axis. Left-to-right positive bars
    /// and right-to-left negative bars, along with zero-minimum bars, go fill to white; the other
    /// two cases go white to fill.
    /// </summary>
    private static Brush3 ToBrush(SpreadsheetColor fillColor, bool isGradient, bool isMinimumValue, bool isRightToLeft, bool isNegativeBar)
    {
        if (!isGradient)
            return ToColor(fillColor);

        if (isMinimumValue)
            return new Brush3(new LinearGradient(ToColor(fillColor), whiteBrush, 0, false));

        if (!isRightToLeft)
        {
            if (!isNegativeBar)
                return new Brush3(new LinearGradient(ToColor(fillColor), whiteBrush, 0, false));

            return new Brush3(new LinearGradient(whiteBrush, ToColor(fillColor), 0, false));
        }
        if (!isNegativeBar)
            return new Brush3(new LinearGradient(whiteBrush, ToColor(fillColor), 0, false));

        return new Brush3(new LinearGradient(ToColor(fillColor), whiteBrush, 0, false));
    }

    /// <summary>
    /// With minimum 0 and maximum 0.8, right-to-left gives 0.2 and left-to-right gives 0. With
    /// minimum 0.3 and maximum 0.5, left-to-right gives 0.3 for a positive bar and -0.2 for a
    /// negative one; right-to-left gives 0.2 for a positive bar and 0.7 for a negative one.
    /// </summary>
    private static double ToPdfAxisPosition(double minimumBarLength, double maximumBarLength, bool isRightToLeft, bool isNegativeBar)
    {
        if (minimumBarLength == 0)
            return isRightToLeft ? 1 - maximumBarLength : 0;

        if (!isRightToLeft)
            return isNegativeBar ? minimumBarLength - maximumBarLength : minimumBarLength;

        return isNegativeBar ? 1 - minimumBarLength : 1 - minimumBarLength - maximumBarLength;
    }

    /// <summary>
    /// Only Days, Months and Years are accepted; any other time unit throws.
    /// </summary>
    public static DateUnit ToBaseTimeUnit(GemBox.Spreadsheet.Charts.TimeUnit timeUnit)
    {
        switch (timeUnit)
        {
            case GemBox.Spreadsheet.Charts.TimeUnit.Days:
                return DateUnit.Days;
            case GemBox.Spreadsheet.Charts.TimeUnit.Months:
                return DateUnit.Months;
            case GemBox.Spreadsheet.Charts.TimeUnit.Years:
                return DateUnit.Years;
            default:
                throw CreateUnexpectedException(timeUnit);
        }
    }

    /// <summary>
    /// Formats with invariant culture as the value, then the type name. value must not be null,
    /// since ToString and GetType are called on it; every caller here passes an enum value.
    /// </summary>
    private static NotSupportedException CreateUnexpectedException(object value)
    {
        return new NotSupportedException(string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0} is not supported {1}.", value.ToString(), value.GetType().Name));
    }


    /// <summary>
    /// Returns null when there is no arrowhead. Both dimensions scale the outline width, floored at
    /// 2, by size factors: with width 1 and Size7, height is 2 × 2 = 4 and width 2 × 5 = 10. The
    /// arrowhead kind is passed to SetBrush.
    /// </summary>
    public static Measurement CreateArrow(ExcelShape shape, LineArrow lineArrow)
    {
        if (lineArrow.ArrowType == LineArrowType.None)
            return null;

        var arrowHeadStyle = new Measurement();

        arrowHeadStyle.SetHeight(Math.Max((double)shape.Outline.Width, 2.0) * ToLength(lineArrow.Size));
        arrowHeadStyle.SetWidth(Math.Max((double)shape.Outline.Width, 2.0) * ToWidth(lineArrow.Size));
        arrowHeadStyle.SetBrush(ToArrowType(lineArrow.ArrowType));

        return arrowHeadStyle;
    }

    /// <summary>
    /// Length cycles within each group of three sizes (Size1, 4 and 7 give 2; Size2, 5 and 8 give
    /// 3; Size3, 6 and 9 give 5). Unknown sizes give 0 rather than throwing.
    /// </summary>
    private static double ToLength(LineArrowSize size)
    {
        switch (size)
        {
            case LineArrowSize.Size1:
            case LineArrowSize.Size4:
            case LineArrowSize.Size7:
                return 2;
            case LineArrowSize.Size2:
            case LineArrowSize.Size5:
            case LineArrowSize.Size8:
                return 3;
            case LineArrowSize.Size3:
            case LineArrowSize.Size6:
            case LineArrowSize.Size9:
                return 5;
            default:
                return 0;
        }
    }

    /// <summary>
    /// Width steps by groups of three sizes: Size1–3 give 2, Size4–6 give 3 and Size7–9 give 5;
    /// unknown sizes give 0.
    /// </summary>
    private static double ToWidth(LineArrowSize size)
    {
        switch (size)
        {
            case LineArrowSize.Size1:
            case LineArrowSize.Size2:
            case LineArrowSize.Size3:
                return 2;
            case LineArrowSize.Size4:
            case LineArrowSize.Size5:
            case LineArrowSize.Size6:
                return 3;
            case LineArrowSize.Size7:
            case LineArrowSize.Size8:
            case LineArrowSize.Size9:
                return 5;
            default:
                return 0;
        }
    }

    /// <summary>
    /// OpenArrow maps to ArrowHead.Arrow, while LineArrowType.Arrow maps to Triangle; any type
    /// outside the five listed throws.
    /// </summary>
    private static ArrowHead ToArrowType(LineArrowType type)
    {
        switch (type)
        {
            case LineArrowType.OpenArrow:
                return ArrowHead.Arrow;
            case LineArrowType.Arrow:
                return ArrowHead.Triangle;
            case LineArrowType.DiamondArrow:
                return ArrowHead.Diamond;
            case LineArrowType.OvalArrow:
                return ArrowHead.Oval;
            case LineArrowType.StealthArrow:
                return ArrowHead.Stealth;
            default:
                throw CreateUnexpectedException(type);
        }
    }
}
