/*
 * Turns spreadsheet model objects (page settings, cell fills, alignment, fonts, borders, drawing
 * anchors, hyperlinks, conditional-format icons and data bars, chart time units and line arrows)
 * into the rendering object model used to produce fixed-layout output. Lengths stored as inches,
 * twips or EMUs are converted to points along the way. Most helpers are pure mappings, and enum
 * values with no mapping throw the NotSupportedException built by NewNotSupportedException. The
 * only shared mutable state is the icon cache, which is filled from an embedded zip on first use.
 * ConvertCellStyleToParagraphFormat maps its alignment argument back to a spreadsheet alignment,
 * so it expects a value produced by one of the horizontal alignment converters.
 */
using External.Rendering.DocumentObjectModel;
using External.Rendering.DocumentObjectModel.Charts;
using External.Rendering.DocumentObjectModel.Shapes;
using External.Rendering.DocumentObjectModel.TablesOld;
using GemBox.Drawing;
using GemBox.Drawing.Imaging;
using GemBox.IO;
using GemBox.Packaging;
using GemBox.Spreadsheet.Charts;
using GemBox.Spreadsheet.ConditionalFormatting;
using GemBox.Spreadsheet.ConditionalFormatting.Evaluation;
using GemBox.Spreadsheet.Drawing;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace GemBox.Spreadsheet.Rendering
{
    /// <summary>
    /// Static helper with no per-call state; the only mutable field is the icon cache, which is
    /// written once by LoadIcons and only read afterwards.
    /// </summary>
    internal static class ExcelFileConverterHelper
    {
        /// <summary>
        /// Null until the first ConvertIcon call. Keys are zip entry names without their extension,
        /// and each value is the single MemoryStream that every image of that icon shares.
        /// </summary>
        private static IDictionary<string, MemoryStream> iconCache;
        /// <summary>
        /// Every IndividualBorder value, so ConvertBorders converts all of them, diagonals
        /// included. A new enum member also needs a case in ConvertBorderType, or each
        /// ConvertBorders call throws.
        /// </summary>
        private static readonly IEnumerable<IndividualBorder> borderTypes = (IEnumerable<IndividualBorder>)Enum.GetValues(typeof(IndividualBorder));
        /// <summary>
        /// Opaque white, used as the fading end of gradient data bar fills in ConvertDataBarFill.
        /// </summary>
        private static readonly Color WhiteColor = ExcelFileConverterHelper.ConvertColor(SpreadsheetColor.FromName(ColorName.White));

        /// <summary>
        /// Builds a grid PageSetup in points. Margins and header/footer distances are stored in
        /// inches and converted at 72 points per inch, so 0.75 becomes 54. Page breaks are resolved
        /// only when a resolver is given; otherwise both break maps are null.
        /// </summary>
        public static External.Rendering.DocumentObjectModel.PageSetup ConvertExcelPrintOptions(
          ExcelPrintOptions printOptions,
          HorizontalPageBreakCollection hPageBreaks,
          VerticalPageBreakCollection vPageBreaks,
          SheetHeaderFooter headerFooter,
          CellAddressResolver cellAddressResolver)
        {
            double width;
            double height;
            // Page size comes back already in points, with zero dimensions replaced by a default
            // paper size.
            ExcelFileConverterHelper.GetPageSize(printOptions, out width, out height);
            // StartingNumber stays null unless UseStartPageNumber is set and the backing start
            // number has a value. The scaling percentage becomes a fraction, so 75 gives 0.75. A
            // null headerFooter turns off both the first-page and the odd/even header flags.
            return new PageSetup()
            {
                IsGrid = true,
                PageWidth = width,
                PageHeight = height,
                TopMargin = LengthUnitConverter.Convert((double)printOptions.TopMargin, LengthUnit.Inch, LengthUnit.Point),
                BottomMargin = LengthUnitConverter.Convert((double)printOptions.BottomMargin, LengthUnit.Inch, LengthUnit.Point),
                LeftMargin = LengthUnitConverter.Convert((double)printOptions.LeftMargin, LengthUnit.Inch, LengthUnit.Point),
                RightMargin = LengthUnitConverter.Convert((double)printOptions.RightMargin, LengthUnit.Inch, LengthUnit.Point),
                HeaderDistance = LengthUnitConverter.Convert((double)printOptions.HeaderMargin, LengthUnit.Inch, LengthUnit.Point),
                FooterDistance = LengthUnitConverter.Convert((double)printOptions.FooterMargin, LengthUnit.Inch, LengthUnit.Point),
                StartingNumber = !printOptions.UseStartPageNumber || !printOptions.startPageNumber.HasValue ? new int?() : new int?(printOptions.StartPageNumber),
                HorizontalPageBreaks = cellAddressResolver != null ? ExcelFileConverterHelper.ConvertPageBreaks((PageBreakCollection)hPageBreaks, cellAddressResolver, true) : (Dictionary<int, object>)null,
                VerticalPageBreaks = cellAddressResolver != null ? ExcelFileConverterHelper.ConvertPageBreaks((PageBreakCollection)vPageBreaks, cellAddressResolver, false) : (Dictionary<int, object>)null,
                DifferentFirstPageHeaderFooter = headerFooter != null && headerFooter.HasFirstPage,
                OddAndEvenPagesHeaderFooter = headerFooter != null && headerFooter.HasEvenPage,
                PrintGridlines = printOptions.PrintGridlines,
                PrintHeadings = printOptions.PrintHeadings,
                FitToPage = printOptions.FitToPage,
                FitWidthToPages = printOptions.FitWorksheetWidthToPages,
                FitHeightToPages = printOptions.FitWorksheetHeightToPages,
                ScaleFactor = (double)printOptions.AutomaticPageBreakScalingFactor / 100.0,
                LandscapeOrientation = !printOptions.Portrait,
                PaperType = (int)printOptions.PaperType,
                DraftQuality = printOptions.DraftQuality,
                PrintBlackWhite = printOptions.PrintBlackWhite,
                HorizontalPrintResolution = printOptions.PrintResolution,
                VerticalPrintResolution = printOptions.VerticalPrintResolution,
                PageOrder = printOptions.PrintPagesInRows ? PageOrder.PageAcrossThenDown : PageOrder.PageDownThenAcross,
                DevMode = printOptions.devMode,
                PrintTicket = printOptions.printTicket,
                NumberOfCopies = printOptions.numberOfCopies
            };
        }

        /// <summary>
        /// Reads the page size in inches, fills in zero dimensions, and converts the result to
        /// points.
        /// </summary>
        private static void GetPageSize(ExcelPrintOptions printOptions, out double width, out double height)
        {
            width = printOptions.PageWidth;
            height = printOptions.PageHeight;
            // Each dimension falls back on its own, so a zero width beside a non-zero height takes
            // only the default width. Example: 8.5 by 11 inches gives 612 by 792 points.
            if (width == 0.0)
                width = PaperTypeToValueConverter.ConvertToWidthInInches(9, false);
            if (height == 0.0)
                height = PaperTypeToValueConverter.ConvertToHeightInInches(9, false);
            width = LengthUnitConverter.Convert(width, LengthUnit.Inch, LengthUnit.Point);
            height = LengthUnitConverter.Convert(height, LengthUnit.Inch, LengthUnit.Point);
        }

        /// <summary>
        /// Gives null, not an empty map, when there are no breaks, which matches what
        /// ConvertExcelPrintOptions gives when it has no resolver.
        /// </summary>
        private static Dictionary<int, object> ConvertPageBreaks(
          PageBreakCollection pageBreaks,
          CellAddressResolver cellAddressResolver,
          bool isHorizontalPageBreaks)
        {
            if (pageBreaks.Count == 0)
                return (Dictionary<int, object>)null;
            // The map works as a set: the resolved addresses are the keys and every value is null.
            // Two breaks that resolve to the same address collapse into one entry.
            Dictionary<int, object> dictionary = new Dictionary<int, object>();
            foreach (PageBreak pageBreak in pageBreaks)
                dictionary[cellAddressResolver.GetAddress(pageBreak.BreakIndex, isHorizontalPageBreaks)] = (object)null;
            return dictionary;
        }

        /// <summary>
        /// Picks one rendering Color for a cell fill: a linear gradient, a solid color, or
        /// Color.Empty for no fill.
        /// </summary>
        public static Color ConvertExcelFillPattern(
          ExcelFillPattern fillPattern,
          bool forceBackgroundColor)
        {
            // Gradient styles take precedence over the pattern style and the force flag.
            if (fillPattern.GradientStyle != GradientShadingStyle.None)
            {
                switch (fillPattern.GradientStyle)
                {
                    // Angles: 90 for horizontal, 0 for vertical, 45 for diagonal up and 135 for
                    // diagonal down. The "High" variants run from GradientColor1 to GradientColor2
                    // and the "Low" variants reverse the order; the corner styles share the
                    // diagonal cases.
                    case GradientShadingStyle.HorizontalHigh:
                        return new Color((PatternColorSpace)new LinearGradientColorSpace(ExcelFileConverterHelper.ConvertColor(fillPattern.GradientColor1), ExcelFileConverterHelper.ConvertColor(fillPattern.GradientColor2), 90.0));
                    case GradientShadingStyle.HorizontalLow:
                        return new Color((PatternColorSpace)new LinearGradientColorSpace(ExcelFileConverterHelper.ConvertColor(fillPattern.GradientColor2), ExcelFileConverterHelper.ConvertColor(fillPattern.GradientColor1), 90.0));
                    // The two-sided styles (Horizontal, Vertical and the plain diagonals) are
                    // drawn as a solid fill of GradientColor2 instead of a gradient.
                    case GradientShadingStyle.Horizontal:
                        return ExcelFileConverterHelper.ConvertColor(fillPattern.GradientColor2);
                    case GradientShadingStyle.VerticalLow:
                        return new Color((PatternColorSpace)new LinearGradientColorSpace(ExcelFileConverterHelper.ConvertColor(fillPattern.GradientColor1), ExcelFileConverterHelper.ConvertColor(fillPattern.GradientColor2), 0.0));
                    case GradientShadingStyle.VerticalHigh:
                        return new Color((PatternColorSpace)new LinearGradientColorSpace(ExcelFileConverterHelper.ConvertColor(fillPattern.GradientColor2), ExcelFileConverterHelper.ConvertColor(fillPattern.GradientColor1), 0.0));
                    case GradientShadingStyle.Vertical:
                        return ExcelFileConverterHelper.ConvertColor(fillPattern.GradientColor2);
                    case GradientShadingStyle.DiagonalUpHigh:
                    case GradientShadingStyle.FromTopLeftCorner:
                        return new Color((PatternColorSpace)new LinearGradientColorSpace(ExcelFileConverterHelper.ConvertColor(fillPattern.GradientColor1), ExcelFileConverterHelper.ConvertColor(fillPattern.GradientColor2), 45.0));
                    case GradientShadingStyle.DiagonalUpLow:
                    case GradientShadingStyle.FromBottomRightCorner:
                        return new Color((PatternColorSpace)new LinearGradientColorSpace(ExcelFileConverterHelper.ConvertColor(fillPattern.GradientColor2), ExcelFileConverterHelper.ConvertColor(fillPattern.GradientColor1), 45.0));
                    case GradientShadingStyle.DiagonalUp:
                        return ExcelFileConverterHelper.ConvertColor(fillPattern.GradientColor2);
                    case GradientShadingStyle.DiagonalDownHigh:
                    case GradientShadingStyle.FromTopRightCorner:
                        return new Color((PatternColorSpace)new LinearGradientColorSpace(ExcelFileConverterHelper.ConvertColor(fillPattern.GradientColor1), ExcelFileConverterHelper.ConvertColor(fillPattern.GradientColor2), 135.0));
                    case GradientShadingStyle.DiagonalDownLow:
                    case GradientShadingStyle.FromBottomLeftCorner:
                        return new Color((PatternColorSpace)new LinearGradientColorSpace(ExcelFileConverterHelper.ConvertColor(fillPattern.GradientColor2), ExcelFileConverterHelper.ConvertColor(fillPattern.GradientColor1), 135.0));
                    case GradientShadingStyle.DiagonalDown:
                        return ExcelFileConverterHelper.ConvertColor(fillPattern.GradientColor2);
                    // Center and complex gradients are drawn as a solid fill of GradientColor1.
                    case GradientShadingStyle.FromCenter:
                    case GradientShadingStyle.Complex:
                        return ExcelFileConverterHelper.ConvertColor(fillPattern.GradientColor1);
                    // An unknown gradient style gives no color here, where most converters in this
                    // class throw.
                    default:
                        return Color.Empty;
                }
            }
            else
            {
                // The force flag returns the pattern background color whatever the pattern style.
                if (forceBackgroundColor)
                    return ExcelFileConverterHelper.ConvertColor(fillPattern.PatternBackgroundColor);
                // NoFill gives an empty color, Solid gives the foreground color, and every other
                // pattern gives only the background color, so the pattern itself is not drawn.
                return ExcelFileConverterHelper.ConvertColor(fillPattern.PatternStyle == FillPatternStyle.NoFill ? SpreadsheetColor.FromName(ColorName.Empty) : (fillPattern.PatternStyle == FillPatternStyle.Solid ? fillPattern.PatternForegroundColor : fillPattern.PatternBackgroundColor));
            }
        }

        /// <summary>
        /// Maps cell vertical alignment onto the three renderer positions: Justify becomes Top and
        /// Distributed becomes Center. Any other value throws.
        /// </summary>
        public static External.Rendering.DocumentObjectModel.VerticalAlignment ConvertVerticalAlignmentStyle(
          VerticalAlignmentStyle verticalAlignmentStyle)
        {
            switch (verticalAlignmentStyle)
            {
                case VerticalAlignmentStyle.Top:
                case VerticalAlignmentStyle.Justify:
                    return External.Rendering.DocumentObjectModel.VerticalAlignment.Top;
                case VerticalAlignmentStyle.Center:
                case VerticalAlignmentStyle.Distributed:
                    return External.Rendering.DocumentObjectModel.VerticalAlignment.Center;
                case VerticalAlignmentStyle.Bottom:
                    return External.Rendering.DocumentObjectModel.VerticalAlignment.Bottom;
                default:
                    throw NewNotSupportedException((object)verticalAlignmentStyle);
            }
        }

        /// <summary>
        /// Resolves a cell's horizontal alignment into a paragraph alignment. General and Fill
        /// defer to the number format's alignment, so a General cell whose number format says Right
        /// is right-aligned.
        /// </summary>
        public static External.Rendering.DocumentObjectModel.ParagraphAlignment ConvertHorizontalAlignment(
          HorizontalAlignmentStyle horizontalAlignmentStyle,
          NumberFormatParser.NumberFormatAlignment numberFormatAlignment,
          bool isTextVertical)
        {
            switch (horizontalAlignmentStyle)
            {
                case HorizontalAlignmentStyle.General:
                case HorizontalAlignmentStyle.Fill:
                    // Vertical (stacked) text is always centered when the alignment is General or
                    // Fill, whatever the number format says.
                    if (isTextVertical)
                        return External.Rendering.DocumentObjectModel.ParagraphAlignment.Center;
                    switch (numberFormatAlignment)
                    {
                        case NumberFormatParser.NumberFormatAlignment.Left:
                            return External.Rendering.DocumentObjectModel.ParagraphAlignment.Left;
                        case NumberFormatParser.NumberFormatAlignment.Center:
                            return External.Rendering.DocumentObjectModel.ParagraphAlignment.Center;
                        case NumberFormatParser.NumberFormatAlignment.Right:
                            return External.Rendering.DocumentObjectModel.ParagraphAlignment.Right;
                        default:
                            throw NewNotSupportedException((object)numberFormatAlignment);
                    }
                // CenterAcross is rendered as an ordinary center, and Distributed as Justify.
                case HorizontalAlignmentStyle.Left:
                    return External.Rendering.DocumentObjectModel.ParagraphAlignment.Left;
                case HorizontalAlignmentStyle.Center:
                case HorizontalAlignmentStyle.CenterAcross:
                    return External.Rendering.DocumentObjectModel.ParagraphAlignment.Center;
                case HorizontalAlignmentStyle.Right:
                    return External.Rendering.DocumentObjectModel.ParagraphAlignment.Right;
                case HorizontalAlignmentStyle.Justify:
                case HorizontalAlignmentStyle.Distributed:
                    return External.Rendering.DocumentObjectModel.ParagraphAlignment.Justify;
                default:
                    throw ExcelFileConverterHelper.NewNotSupportedException((object)horizontalAlignmentStyle);
            }
        }

        /// <summary>
        /// Alignment for a paragraph drawn at the cell's rotation. For +90 and -90 the cell's
        /// vertical alignment decides, because after turning the text its reading direction lies
        /// along the cell's height.
        /// </summary>
        public static External.Rendering.DocumentObjectModel.ParagraphAlignment ConvertHorizontalAlignmentForRotatedParagraph(
          ExcelCell cell)
        {
            int num = cell.Style.Rotation;
            if (num == 90)
            {
                // At +90 a top-aligned cell becomes Right and a bottom-aligned one becomes Left.
                switch (cell.Style.VerticalAlignment)
                {
                    case VerticalAlignmentStyle.Top:
                        return External.Rendering.DocumentObjectModel.ParagraphAlignment.Right;
                    case VerticalAlignmentStyle.Center:
                        return External.Rendering.DocumentObjectModel.ParagraphAlignment.Center;
                    case VerticalAlignmentStyle.Bottom:
                    case VerticalAlignmentStyle.Justify:
                    case VerticalAlignmentStyle.Distributed:
                        return External.Rendering.DocumentObjectModel.ParagraphAlignment.Left;
                }
            }
            else if (num == -90)
            {
                // At -90 the mapping is reversed: Top becomes Left and Bottom becomes Right.
                switch (cell.Style.VerticalAlignment)
                {
                    case VerticalAlignmentStyle.Top:
                    case VerticalAlignmentStyle.Justify:
                    case VerticalAlignmentStyle.Distributed:
                        return External.Rendering.DocumentObjectModel.ParagraphAlignment.Left;
                    case VerticalAlignmentStyle.Center:
                        return External.Rendering.DocumentObjectModel.ParagraphAlignment.Center;
                    case VerticalAlignmentStyle.Bottom:
                        return External.Rendering.DocumentObjectModel.ParagraphAlignment.Right;
                }
            }
            // Reached for any other angle, or when the vertical alignment matched none of the
            // cases above.
            switch (cell.Style.HorizontalAlignment)
            {
                case HorizontalAlignmentStyle.General:
                case HorizontalAlignmentStyle.Fill:
                    // General and Fill follow the sign of the angle. Example: rotation 45 gives
                    // Left, while 0 or -30 gives Right.
                    return num <= 0 ? External.Rendering.DocumentObjectModel.ParagraphAlignment.Right : External.Rendering.DocumentObjectModel.ParagraphAlignment.Left;
                case HorizontalAlignmentStyle.Left:
                    return External.Rendering.DocumentObjectModel.ParagraphAlignment.Left;
                case HorizontalAlignmentStyle.Center:
                case HorizontalAlignmentStyle.CenterAcross:
                    return External.Rendering.DocumentObjectModel.ParagraphAlignment.Center;
                case HorizontalAlignmentStyle.Right:
                    return External.Rendering.DocumentObjectModel.ParagraphAlignment.Right;
                case HorizontalAlignmentStyle.Justify:
                case HorizontalAlignmentStyle.Distributed:
                    return External.Rendering.DocumentObjectModel.ParagraphAlignment.Justify;
                default:
                    throw ExcelFileConverterHelper.NewNotSupportedException((object)cell.Style.HorizontalAlignment);
            }
        }

        /// <summary>
        /// Alignment for the text frame that holds a rotated paragraph. Here only the horizontal
        /// alignment, the angle and the sheet direction are used, never the vertical alignment.
        /// </summary>
        public static External.Rendering.DocumentObjectModel.ParagraphAlignment ConvertHorizontalAlignemntForTextFrameWithRotatedParagraph(
          ExcelCell cell,
          bool insideRtlSheet)
        {
            int num = cell.Style.Rotation;
            switch (cell.Style.HorizontalAlignment)
            {
                case HorizontalAlignmentStyle.General:
                case HorizontalAlignmentStyle.Fill:
                    // A right-to-left sheet swaps the sides for the two right angles: +90 gives
                    // Right on a left-to-right sheet and Left on a right-to-left one.
                    if (num == 90 && !insideRtlSheet || num == -90 && insideRtlSheet)
                        return External.Rendering.DocumentObjectModel.ParagraphAlignment.Right;
                    if (num == -90 && !insideRtlSheet || num == 90 && insideRtlSheet)
                        return External.Rendering.DocumentObjectModel.ParagraphAlignment.Left;
                    // Other angles use the same sign rule as
                    // ConvertHorizontalAlignmentForRotatedParagraph.
                    return num <= 0 ? External.Rendering.DocumentObjectModel.ParagraphAlignment.Right : External.Rendering.DocumentObjectModel.ParagraphAlignment.Left;
                case HorizontalAlignmentStyle.Left:
                    return External.Rendering.DocumentObjectModel.ParagraphAlignment.Left;
                case HorizontalAlignmentStyle.Center:
                case HorizontalAlignmentStyle.CenterAcross:
                    return External.Rendering.DocumentObjectModel.ParagraphAlignment.Center;
                case HorizontalAlignmentStyle.Right:
                    return External.Rendering.DocumentObjectModel.ParagraphAlignment.Right;
                case HorizontalAlignmentStyle.Justify:
                case HorizontalAlignmentStyle.Distributed:
                    // Justify and Distributed do not justify the frame; they follow the sign rule,
                    // so a positive angle gives Left.
                    return num <= 0 ? External.Rendering.DocumentObjectModel.ParagraphAlignment.Right : External.Rendering.DocumentObjectModel.ParagraphAlignment.Left;
                default:
                    throw ExcelFileConverterHelper.NewNotSupportedException((object)cell.Style.HorizontalAlignment);
            }
        }

        /// <summary>
        /// Inverse of the horizontal converters, used so ConvertIndent can compare the resolved
        /// paragraph side with a spreadsheet side. Any ParagraphAlignment other than the four
        /// handled here throws.
        /// </summary>
        private static HorizontalAlignmentStyle ConvertBackHorizontalAlignment(
          External.Rendering.DocumentObjectModel.ParagraphAlignment value)
        {
            switch (value)
            {
                case External.Rendering.DocumentObjectModel.ParagraphAlignment.Left:
                    return HorizontalAlignmentStyle.Left;
                case External.Rendering.DocumentObjectModel.ParagraphAlignment.Center:
                    return HorizontalAlignmentStyle.Center;
                case External.Rendering.DocumentObjectModel.ParagraphAlignment.Justify:
                    return HorizontalAlignmentStyle.Justify;
                case External.Rendering.DocumentObjectModel.ParagraphAlignment.Right:
                    return HorizontalAlignmentStyle.Right;
                default:
                    throw ExcelFileConverterHelper.NewNotSupportedException((object)value);
            }
        }

        /// <summary>
        /// Builds the paragraph format for a cell: font, alignment, indents, vertical spacing,
        /// wrapping and shrink-to-fit.
        /// </summary>
        public static External.Rendering.DocumentObjectModel.ParagraphFormat ConvertCellStyleToParagraphFormat(
          CellStyle cellStyle,
          External.Rendering.DocumentObjectModel.Font font,
          External.Rendering.DocumentObjectModel.ParagraphAlignment alignment,
          double indentFactor,
          bool insideRtlSheet)
        {
            // Recovers which side the resolved alignment ended on, so a General cell is indented
            // on the side it is actually aligned to.
            HorizontalAlignmentStyle horizontalAlignmentStyle = ExcelFileConverterHelper.ConvertBackHorizontalAlignment(alignment);
            // On a right-to-left sheet the leading side is on the right, so LeftIndent is computed
            // against Right alignment and RightIndent against Left. Wrapping is forced for
            // Justify, Distributed, vertical text, and rotations steeper than 45 degrees either
            // way. Example: a rotation of 60 wraps even when WrapText is off.
            return new External.Rendering.DocumentObjectModel.ParagraphFormat()
            {
                Font = font,
                Alignment = alignment,
                JustifyBreakedLine = cellStyle.HorizontalAlignment == HorizontalAlignmentStyle.Distributed,
                JustifyLastLine = cellStyle.HorizontalAlignment == HorizontalAlignmentStyle.Distributed,
                LeftIndent = ExcelFileConverterHelper.ConvertIndent(cellStyle, insideRtlSheet ? HorizontalAlignmentStyle.Right : HorizontalAlignmentStyle.Left, horizontalAlignmentStyle, indentFactor),
                RightIndent = ExcelFileConverterHelper.ConvertIndent(cellStyle, insideRtlSheet ? HorizontalAlignmentStyle.Left : HorizontalAlignmentStyle.Right, horizontalAlignmentStyle, indentFactor),
                SpaceBefore = ExcelFileConverterHelper.ConvertIndent(cellStyle, VerticalAlignmentStyle.Top, indentFactor),
                SpaceAfter = ExcelFileConverterHelper.ConvertIndent(cellStyle, VerticalAlignmentStyle.Bottom, indentFactor),
                WrapText = (cellStyle.WrapText || cellStyle.HorizontalAlignment == HorizontalAlignmentStyle.Justify || (cellStyle.HorizontalAlignment == HorizontalAlignmentStyle.Distributed || cellStyle.IsTextVertical) || (cellStyle.Rotation < -45 || cellStyle.Rotation > 45)),
                ShrinkToFit = cellStyle.ShrinkToFit
            };
        }

        /// <summary>
        /// Horizontal indent for one side. It is zero for vertical text. Otherwise it applies when
        /// the cell is aligned to that side, when the cell is Distributed (both sides), or when a
        /// General cell resolved to that side. Example: a General cell whose number format resolved
        /// Right, with indent 2 and factor 9, gives RightIndent 18 and LeftIndent 0 on a
        /// left-to-right sheet.
        /// </summary>
        private static double ConvertIndent(
          CellStyle cellStyle,
          HorizontalAlignmentStyle requiredHorizontalAlignment,
          HorizontalAlignmentStyle paragraphHorizontalAlignment,
          double indentFactor)
        {
            HorizontalAlignmentStyle horizontalAlignment = cellStyle.HorizontalAlignment;
            if (cellStyle.IsTextVertical || horizontalAlignment != requiredHorizontalAlignment && horizontalAlignment != HorizontalAlignmentStyle.Distributed && (horizontalAlignment != HorizontalAlignmentStyle.General || paragraphHorizontalAlignment != requiredHorizontalAlignment))
                return 0.0;
            return ExcelFileConverterHelper.ConvertIndent(cellStyle.Indent, indentFactor);
        }

        /// <summary>
        /// Vertical counterpart, used only for vertical text. Top alignment gives SpaceBefore,
        /// Bottom gives SpaceAfter, and Distributed gives both.
        /// </summary>
        private static double ConvertIndent(
          CellStyle cellStyle,
          VerticalAlignmentStyle requiredVerticalAlignment,
          double indentFactor)
        {
            if (!cellStyle.IsTextVertical || cellStyle.VerticalAlignment != requiredVerticalAlignment && cellStyle.VerticalAlignment != VerticalAlignmentStyle.Distributed)
                return 0.0;
            return ExcelFileConverterHelper.ConvertIndent(cellStyle.Indent, indentFactor);
        }

        /// <summary>
        /// Scales the indent level by the caller's factor; the factor's unit is the unit of the
        /// result. Example: level 3 with factor 9 gives 27.
        /// </summary>
        private static double ConvertIndent(int indent, double indentFactor)
        {
            return (double)indent * indentFactor;
        }

        /// <summary>
        /// Converts a spreadsheet font into a rendering font, with sizes stored in twips (20 per
        /// point), so 220 becomes 11. The caller gets whatever fontsStorage.Add returns, not the
        /// new instance directly.
        /// </summary>
        public static External.Rendering.DocumentObjectModel.Font ConvertFont(
          ExcelFont font,
          SpreadsheetColor? numberFormatColor,
          SimpleFlyweight<External.Rendering.DocumentObjectModel.Font> fontsStorage,
          GemBox.Drawing.Legacy.FontFallbackResolver fontFallbackResolver)
        {
            SimpleFlyweight<External.Rendering.DocumentObjectModel.Font> flyweight = fontsStorage;
            bool superScript = font.ScriptPosition == ScriptPosition.Superscript;
            bool subScript = font.ScriptPosition == ScriptPosition.Subscript;
            bool strikeThrough = font.Strikeout;
            bool allCaps = false;
            bool smallCaps = false;
            // Twips to points for the font size.
            double convert = LengthUnitConverter.Convert((double)font.Size, LengthUnit.Twip, LengthUnit.Point);
            // The third argument is true only for weights above 550. Example: 700 passes true and
            // 400 passes false.
            GemBox.Drawing.Legacy.TypefaceKey typefaceKey = fontFallbackResolver.ResolveFont(font.Name, font.Italic, font.Weight > 550);
            // A number-format color such as a red negative format replaces the font color for the
            // text. The later argument still carries the font's own color.
            SpreadsheetColor? nullable = numberFormatColor;
            Color color1 = ExcelFileConverterHelper.ConvertColor(nullable.HasValue ? nullable.GetValueOrDefault() : font.Color);
            Color backgroundColor = new Color();
            Color color2 = ExcelFileConverterHelper.ConvertColor(font.Color);
            External.Rendering.DocumentObjectModel.Underline underline = ExcelFileConverterHelper.ConvertUnderlineStyle(font.UnderlineStyle);
            // All caps, small caps and background are never set from the spreadsheet font.
            return flyweight.Add(new External.Rendering.DocumentObjectModel.Font(superScript, subScript, strikeThrough, allCaps, smallCaps, convert, typefaceKey, color1, backgroundColor, color2, underline));
        }

        /// <summary>
        /// Font for the sheet's normal style: only the name and size come from the style. It is
        /// neither italic nor bold, is black, and has empty second and third colors and no
        /// underline.
        /// </summary>
        public static External.Rendering.DocumentObjectModel.Font GetOrCreateDefaultFont(
          ExcelFont normalStyleFont,
          SimpleFlyweight<External.Rendering.DocumentObjectModel.Font> fontsStorage,
          GemBox.Drawing.Legacy.FontFallbackResolver fontFallbackResolver)
        {
            return fontsStorage.Add(new External.Rendering.DocumentObjectModel.Font(false, false, false, false, false, LengthUnitConverter.Convert((double)normalStyleFont.Size, LengthUnit.Twip, LengthUnit.Point), fontFallbackResolver.ResolveFont(normalStyleFont.Name, false, false), Colors.Black, Color.Empty, Color.Empty, Underline.None));
        }

        /// <summary>
        /// Setting the top byte of the ARGB value makes every converted color fully opaque,
        /// whatever alpha the spreadsheet color held. Example: 0x00FF0000 becomes 0xFFFF0000. An
        /// empty color stays Color.Empty, which callers treat as "no color".
        /// </summary>
        internal static Color ConvertColor(SpreadsheetColor color)
        {
            return !color.IsEmpty ? Color.FromArgb(-16777216 | color.ToArgb()) : Color.Empty;
        }

        /// <summary>
        /// The accounting underline variants are drawn like the plain ones.
        /// </summary>
        private static External.Rendering.DocumentObjectModel.Underline ConvertUnderlineStyle(
          UnderlineStyle underlineStyle)
        {
            switch (underlineStyle)
            {
                case UnderlineStyle.None:
                    return External.Rendering.DocumentObjectModel.Underline.None;
                case UnderlineStyle.Single:
                case UnderlineStyle.SingleAccounting:
                    return External.Rendering.DocumentObjectModel.Underline.Single;
                case UnderlineStyle.Double:
                case UnderlineStyle.DoubleAccounting:
                    return External.Rendering.DocumentObjectModel.Underline.Double;
                default:
                    throw NewNotSupportedException((object)underlineStyle);
            }
        }

        /// <summary>
        /// Builds a new border set on each call, with one entry per IndividualBorder value.
        /// </summary>
        public static External.Rendering.DocumentObjectModel.TablesOld.CellBorders ConvertBorders(GemBox.Spreadsheet.CellBorders borders)
        {
            External.Rendering.DocumentObjectModel.TablesOld.CellBorders cellBorders = new External.Rendering.DocumentObjectModel.TablesOld.CellBorders();
            foreach (IndividualBorder borderType in ExcelFileConverterHelper.borderTypes)
                cellBorders[ExcelFileConverterHelper.ConvertBorderType(borderType)] = ExcelFileConverterHelper.ConvertBorder(borders[borderType]);
            return cellBorders;
        }

        private static BorderType ConvertBorderType(IndividualBorder borderType)
        {
            switch (borderType)
            {
                case IndividualBorder.Left:
                    return BorderType.Left;
                case IndividualBorder.Top:
                    return BorderType.Top;
                case IndividualBorder.Right:
                    return BorderType.Right;
                case IndividualBorder.Bottom:
                    return BorderType.Bottom;
                case IndividualBorder.DiagonalDown:
                    return BorderType.DiagonalDown;
                case IndividualBorder.DiagonalUp:
                    return BorderType.DiagonalUp;
                default:
                    throw ExcelFileConverterHelper.NewNotSupportedException((object)borderType);
            }
        }

        /// <summary>
        /// Uses the render style and render color rather than the stored ones. A None style gives
        /// Border.Empty, so no border is drawn.
        /// </summary>
        public static External.Rendering.DocumentObjectModel.Border ConvertBorder(CellBorder border)
        {
            LineStyle renderStyle = border.RenderStyle;
            if (renderStyle == LineStyle.None)
                return External.Rendering.DocumentObjectModel.Border.Empty;
            return new External.Rendering.DocumentObjectModel.Border(ExcelFileConverterHelper.ConvertLineStyle(renderStyle), ExcelFileConverterHelper.ConvertLineStyleToWidth(renderStyle), ExcelFileConverterHelper.ConvertColor(border.RenderColor), 0);
        }

        /// <summary>
        /// Line width per style: Hair 0.1, the thin family 1, the medium family 2, Thick and
        /// DoubleLine 3. Together with ConvertLineStyle it tells medium dashes from thin dashes,
        /// since both map to the same pattern.
        /// </summary>
        private static double ConvertLineStyleToWidth(LineStyle lineStyle)
        {
            switch (lineStyle)
            {
                case LineStyle.None:
                    return 0.0;
                case LineStyle.Hair:
                    return 0.1;
                case LineStyle.Thin:
                case LineStyle.Dashed:
                case LineStyle.Dotted:
                case LineStyle.DashDot:
                case LineStyle.DashDotDot:
                    return 1.0;
                case LineStyle.Medium:
                case LineStyle.MediumDashed:
                case LineStyle.MediumDashDot:
                case LineStyle.MediumDashDotDot:
                case LineStyle.SlantDashDot:
                    return 2.0;
                case LineStyle.Thick:
                case LineStyle.DoubleLine:
                    return 3.0;
                default:
                    throw ExcelFileConverterHelper.NewNotSupportedException((object)lineStyle);
            }
        }

        /// <summary>
        /// Dash pattern per style. SlantDashDot has no pattern of its own and becomes DashDot, and
        /// all four solid weights become Single.
        /// </summary>
        private static BorderStyle ConvertLineStyle(LineStyle lineStyle)
        {
            switch (lineStyle)
            {
                case LineStyle.None:
                    return BorderStyle.None;
                case LineStyle.Thin:
                case LineStyle.Medium:
                case LineStyle.Thick:
                case LineStyle.Hair:
                    return BorderStyle.Single;
                case LineStyle.DoubleLine:
                    return BorderStyle.Double;
                case LineStyle.Dashed:
                case LineStyle.MediumDashed:
                    return BorderStyle.DashSmallGap;
                case LineStyle.DashDot:
                case LineStyle.MediumDashDot:
                case LineStyle.SlantDashDot:
                    return BorderStyle.DashDot;
                case LineStyle.DashDotDot:
                case LineStyle.MediumDashDotDot:
                    return BorderStyle.DashDotDot;
                case LineStyle.Dotted:
                    return BorderStyle.Dot;
                default:
                    throw ExcelFileConverterHelper.NewNotSupportedException((object)lineStyle);
            }
        }

        /// <summary>
        /// Converts a drawing anchor into an anchor relative to the resolver's range, with offsets
        /// changed from EMUs to points at 12700 EMU per point (127000 EMU is 10 pt). Without a
        /// resolver the absolute indices are used and no bounds are passed, so AdjustAnchor leaves
        /// everything as it is.
        /// </summary>
        public static TableDrawingAnchor ConvertAnchorCell(
          AnchorCell anchorCell,
          CellAddressResolver addressResolver,
          bool includeHiddenCells)
        {
            int relativeRowIndex;
            int relativeColumnIndex;
            if (addressResolver != null)
            {
                addressResolver.GetAddress(anchorCell.Row.Index, anchorCell.Column.Index, out relativeRowIndex, out relativeColumnIndex);
            }
            else
            {
                relativeRowIndex = anchorCell.Row.Index;
                relativeColumnIndex = anchorCell.Column.Index;
            }
            // The absolute indices are kept apart from the relative ones because AdjustAnchor
            // walks the sheet's real rows and columns by absolute index.
            ExcelWorksheet parent = anchorCell.Row.Parent;
            int index1 = anchorCell.Row.Index;
            int index2 = anchorCell.Column.Index;
            // When hidden cells are excluded, the render offsets are used instead of the stored
            // ones.
            long offset1 = includeHiddenCells ? anchorCell.RowOffset : anchorCell.RowOffsetRender;
            long offset2 = includeHiddenCells ? anchorCell.ColumnOffset : anchorCell.ColumnOffsetRender;
            ExcelFileConverterHelper.AdjustAnchor(ref relativeRowIndex, ref index1, ref offset1, addressResolver != null ? new int?(addressResolver.StartRowIndex) : new int?(), addressResolver != null ? new int?(addressResolver.EndRowIndex) : new int?(), includeHiddenCells, (ExcelRowColumnCollectionBase)parent.Rows);
            ExcelFileConverterHelper.AdjustAnchor(ref relativeColumnIndex, ref index2, ref offset2, addressResolver != null ? new int?(addressResolver.StartColumnIndex) : new int?(), addressResolver != null ? new int?(addressResolver.EndColumnIndex) : new int?(), includeHiddenCells, (ExcelRowColumnCollectionBase)parent.Columns);
            return new TableDrawingAnchor(relativeRowIndex, LengthUnitConverter.Convert((double)offset1, LengthUnit.Emu, LengthUnit.Point), relativeColumnIndex, LengthUnitConverter.Convert((double)offset2, LengthUnit.Emu, LengthUnit.Point));
        }

        /// <summary>
        /// Moves the anchor forward to the lower bound, then back to the upper bound, so an anchor
        /// outside the range ends on its nearest edge with an offset that still points at the same
        /// place.
        /// </summary>
        private static void AdjustAnchor(
          ref int relativeIndex,
          ref int index,
          ref long offset,
          int? lowTargetIndex,
          int? highTargetIndex,
          bool includeHiddenCells,
          ExcelRowColumnCollectionBase collection)
        {
            ExcelFileConverterHelper.AdjustAnchor(ref relativeIndex, ref index, ref offset, lowTargetIndex, includeHiddenCells, true, collection);
            ExcelFileConverterHelper.AdjustAnchor(ref relativeIndex, ref index, ref offset, highTargetIndex, includeHiddenCells, false, collection);
        }

        /// <summary>
        /// Steps index one row or column at a time toward the target, moving relativeIndex with it
        /// and adjusting the offset by each extent crossed. A null target does nothing.
        /// </summary>
        private static void AdjustAnchor(
          ref int relativeIndex,
          ref int index,
          ref long offset,
          int? targetIndex,
          bool includeHiddenCells,
          bool increasing,
          ExcelRowColumnCollectionBase collection)
        {
            if (!targetIndex.HasValue)
                return;
            // True only on the first step. With hidden cells included, a hidden first item resets
            // the offset to zero instead of adding its extent.
            bool flag = true;
            for (int num = increasing ? 1 : -1; increasing ? index < targetIndex.Value && targetIndex.HasValue : index > targetIndex.GetValueOrDefault() && targetIndex.HasValue; index += num)
            {
                relativeIndex += num;
                // Going forward, the item being left is the one at index; going backward, the item
                // entered is the one at index-1. Example: row 2, offset 0, lower bound 5, rows 2
                // to 4 visible and 190500 EMU each: index ends at 5, relativeIndex rises by 3, and
                // the offset becomes -571500 EMU (-45 pt).
                ExcelColumnRowBase excelColumnRowBase = collection.GetItem(increasing ? index : index - 1);
                // With hidden cells excluded, hidden items move the indices but leave the offset
                // unchanged.
                if (includeHiddenCells || !excelColumnRowBase.Hidden)
                    offset = flag && excelColumnRowBase.Hidden ? 0L : offset + (long)(-num * excelColumnRowBase.ExtentEmu);
                flag = false;
            }
        }

        /// <summary>
        /// Builds a rendering hyperlink whose name is the spreadsheet location. A null hyperlink
        /// gives null.
        /// </summary>
        public static External.Rendering.DocumentObjectModel.Hyperlink ConvertHyperlink(
          SpreadsheetHyperlink spreadsheetHyperlink,
          External.Rendering.DocumentObjectModel.ParagraphElement hyperlinkContent)
        {
            if (spreadsheetHyperlink == (SpreadsheetHyperlink)null)
                return (External.Rendering.DocumentObjectModel.Hyperlink)null;
            External.Rendering.DocumentObjectModel.Hyperlink hyperlink = new External.Rendering.DocumentObjectModel.Hyperlink()
            {
                Name = spreadsheetHyperlink.Location
            };
            // Links that are not external are local. External links are File links when flagged as
            // file links and Web links otherwise.
            if (!spreadsheetHyperlink.IsExternal)
                hyperlink.Type = HyperlinkType.Local;
            else
                hyperlink.Type = !spreadsheetHyperlink.IsFileLink ? HyperlinkType.Web : HyperlinkType.File;
            if (hyperlink != null && hyperlinkContent != null)
                hyperlink.Elements.Add(hyperlinkContent);
            return hyperlink;
        }

        /// <summary>
        /// Looks up a conditional-format icon by name and sizes it to 0.9 times the cell font size
        /// in points. Example: 220 twips is 11 pt, so the icon is 9.9 pt square. An unknown name
        /// gives null.
        /// </summary>
        public static CellIcon ConvertIcon(SpreadsheetIcon spreadsheetIcon, ExcelCell cell)
        {
            if (ExcelFileConverterHelper.iconCache == null)
                ExcelFileConverterHelper.LoadIcons();
            if (!ExcelFileConverterHelper.iconCache.ContainsKey(spreadsheetIcon.Name))
                return (CellIcon)null;
            double size = LengthUnitConverter.Convert((double)cell.FullStyle.Font.Size, LengthUnit.Twip, LengthUnit.Point) * 0.9;
            // The cached stream is used as the image's key, data stream and data, so every cell
            // showing this icon shares one stream instance.
            MemoryStream iconStream = ExcelFileConverterHelper.iconCache[spreadsheetIcon.Name];
            return new CellIcon(new External.Rendering.DocumentObjectModel.Shapes.Image()
            {
                DataKey = (object)iconStream,
                DataFormat = ImageFormat.Png,
                DataStream = (Stream)iconStream,
                Data = (object)iconStream,
                Size = new Size(size, size)
            });
        }

        /// <summary>
        /// Reads the embedded icon archive and copies each entry into memory, keyed by the entry
        /// name without its final extension, so "name.png" is stored as "name".
        /// </summary>
        private static void LoadIcons()
        {
            Dictionary<string, MemoryStream> cache = new Dictionary<string, MemoryStream>();
            using (Stream manifestResourceStream = typeof(ExcelWorksheetConverter).Assembly.GetManifestResourceStream("GemBox.Spreadsheet.Resources.ConditionalIcons.zip"))
            {
                using (ZipArchive zipArchive = new ZipArchive(true, manifestResourceStream, false))
                {
                    foreach (IZipArchiveEntry entry in (IEnumerable<IZipArchiveEntry>)zipArchive.Entries)
                    {
                        using (Stream stream1 = entry.Open())
                        {
                            MemoryStream stream2 = new MemoryStream();
                            StreamHelper.CopyStream(stream1, (Stream)stream2);
                            cache[entry.FullName.Substring(0, entry.FullName.LastIndexOf('.'))] = stream2;
                        }
                    }
                }
            }
            // The cache is published only after every entry has been read, so an exception leaves
            // it null and the next ConvertIcon call loads again.
            ExcelFileConverterHelper.iconCache = cache;
        }

        /// <summary>
        /// Converts an evaluated data bar into drawing values that are fractions of the cell width.
        /// A negative bar uses the negative fill and border colors when they are set and falls back
        /// to the positive ones when they are empty.
        /// </summary>
        public static CellDataBar ConvertDataBar(EvaluatedDataBar dataBar)
        {
            CellDataBar cellDataBar1 = new CellDataBar()
            {
                RelativeAxisPosition = dataBar.RelativeAxisPosition,
                RelativeBarWidth = dataBar.RelativeBarWidth
            };
            CellDataBar cellDataBar2 = cellDataBar1;
            SpreadsheetColor color = !dataBar.IsNegative || dataBar.DataBarStyle.NegativeFillColor.IsEmpty ? dataBar.DataBarStyle.FillColor : dataBar.DataBarStyle.NegativeFillColor;
            // An axis position of exactly 0 means there is no axis, which changes both the
            // gradient direction and the bar position.
            cellDataBar2.FillColor = ExcelFileConverterHelper.ConvertDataBarFill(color, dataBar.DataBarStyle.GradientFill, dataBar.RelativeAxisPosition == 0.0, dataBar.DataBarStyle.Direction == DataBarDirection.RightToLeft, dataBar.IsNegative);
            cellDataBar1.RelativeBarX = ExcelFileConverterHelper.CalculateRelativeDataBarX(dataBar.RelativeAxisPosition, dataBar.RelativeBarWidth, dataBar.DataBarStyle.Direction == DataBarDirection.RightToLeft, dataBar.IsNegative);
            CellDataBar cellDataBar3 = cellDataBar1;
            SpreadsheetColor borderColor = !dataBar.IsNegative || dataBar.DataBarStyle.NegativeBorderColor.IsEmpty ? dataBar.DataBarStyle.BorderColor : dataBar.DataBarStyle.NegativeBorderColor;
            cellDataBar3.BorderColor = ExcelFileConverterHelper.ConvertColor(borderColor);
            cellDataBar1.AxisColor = ExcelFileConverterHelper.ConvertColor(dataBar.DataBarStyle.AxisColor);
            return cellDataBar1;
        }

        /// <summary>
        /// A solid fill unless gradient is on. A gradient always runs from the bar color to white
        /// at angle 0. The color is placed at the axis end, so the ends swap for negative bars and
        /// swap again for right-to-left bars.
        /// </summary>
        private static Color ConvertDataBarFill(
          SpreadsheetColor color,
          bool isGradient,
          bool isNoAxis,
          bool isRightToLeft,
          bool isNegative)
        {
            if (!isGradient)
                return ExcelFileConverterHelper.ConvertColor(color);
            // Without an axis the color comes first whatever the direction or sign.
            if (isNoAxis)
                return new Color((PatternColorSpace)new LinearGradientColorSpace(ExcelFileConverterHelper.ConvertColor(color), ExcelFileConverterHelper.WhiteColor, 0.0));
            if (!isRightToLeft)
                return !isNegative ? new Color((PatternColorSpace)new LinearGradientColorSpace(ExcelFileConverterHelper.ConvertColor(color), ExcelFileConverterHelper.WhiteColor, 0.0)) : new Color((PatternColorSpace)new LinearGradientColorSpace(ExcelFileConverterHelper.WhiteColor, ExcelFileConverterHelper.ConvertColor(color), 0.0));
            return !isNegative ? new Color((PatternColorSpace)new LinearGradientColorSpace(ExcelFileConverterHelper.WhiteColor, ExcelFileConverterHelper.ConvertColor(color), 0.0)) : new Color((PatternColorSpace)new LinearGradientColorSpace(ExcelFileConverterHelper.ConvertColor(color), ExcelFileConverterHelper.WhiteColor, 0.0));
        }

        /// <summary>
        /// Left edge of the bar as a fraction of the cell width. Example with axis 0.4 and width
        /// 0.3: left-to-right positive gives 0.4 and negative gives 0.1; right-to-left positive
        /// gives 0.3 and negative gives 0.6.
        /// </summary>
        private static double CalculateRelativeDataBarX(
          double relativeAxisPosition,
          double relativeBarWidth,
          bool isRightToLeft,
          bool isNegative)
        {
            // With no axis the bar starts at the left edge, or ends at the right edge when drawn
            // right to left.
            if (relativeAxisPosition == 0.0)
                return isRightToLeft ? 1.0 - relativeBarWidth : 0.0;
            if (!isRightToLeft)
                return !isNegative ? relativeAxisPosition : relativeAxisPosition - relativeBarWidth;
            return !isNegative ? 1.0 - relativeAxisPosition - relativeBarWidth : 1.0 - relativeAxisPosition;
        }

        /// <summary>
        /// Only days, months and years map across; any other unit throws.
        /// </summary>
        public static External.Rendering.DocumentObjectModel.Charts.TimeUnit Convert(
          GemBox.Spreadsheet.Charts.TimeUnit timeUnit)
        {
            switch (timeUnit)
            {
                case GemBox.Spreadsheet.Charts.TimeUnit.Days:
                    return External.Rendering.DocumentObjectModel.Charts.TimeUnit.Days;
                case GemBox.Spreadsheet.Charts.TimeUnit.Months:
                    return External.Rendering.DocumentObjectModel.Charts.TimeUnit.Months;
                case GemBox.Spreadsheet.Charts.TimeUnit.Years:
                    return External.Rendering.DocumentObjectModel.Charts.TimeUnit.Years;
                default:
                    throw NewNotSupportedException((object)timeUnit);
            }
        }

        /// <summary>
        /// The message names the value and its type using invariant formatting, for example "Value
        /// 'Thin' of 'LineStyle'".
        /// </summary>
        private static NotSupportedException NewNotSupportedException(object notSupportedValue)
        {
            return new NotSupportedException(string.Format((IFormatProvider)CultureInfo.InvariantCulture, "Value '{0}' of '{1}' is not supported in saving to a fixed document format (PDF, XPS, Image).", (object)notSupportedValue.ToString(), (object)notSupportedValue.GetType().Name));
        }

        /// <summary>
        /// Gives null for no arrow. Otherwise the arrow length and width are the outline width,
        /// with a floor of 2, times a size factor. Example: outline 0.75 with Size5 uses base 2, so
        /// length and width are both 6.
        /// </summary>
        public static LineEndProperties ConvertLineEnd(
          ExcelShape shape,
          GemBox.Spreadsheet.Drawing.LineArrow lineEnd)
        {
            if (lineEnd.ArrowType == GemBox.Spreadsheet.Drawing.LineArrowType.None)
                return (LineEndProperties)null;
            return new LineEndProperties()
            {
                Length = Math.Max((double)shape.Outline.Width, 2.0) * ExcelFileConverterHelper.LineEndSizeLength(lineEnd.Size),
                Width = Math.Max((double)shape.Outline.Width, 2.0) * ExcelFileConverterHelper.LineEndSizeWidth(lineEnd.Size),
                Type = ExcelFileConverterHelper.ConvertLineEndType(lineEnd.ArrowType)
            };
        }

        /// <summary>
        /// The nine sizes form a three-by-three grid: the position within each group of three sets
        /// the length (2, 3 or 5), so Size2, Size5 and Size8 share length 3. Unknown sizes give 0.
        /// </summary>
        private static double LineEndSizeLength(GemBox.Spreadsheet.Drawing.LineArrowSize size)
        {
            switch (size)
            {
                case GemBox.Spreadsheet.Drawing.LineArrowSize.Size1:
                case GemBox.Spreadsheet.Drawing.LineArrowSize.Size4:
                case GemBox.Spreadsheet.Drawing.LineArrowSize.Size7:
                    return 2.0;
                case GemBox.Spreadsheet.Drawing.LineArrowSize.Size2:
                case GemBox.Spreadsheet.Drawing.LineArrowSize.Size5:
                case GemBox.Spreadsheet.Drawing.LineArrowSize.Size8:
                    return 3.0;
                case GemBox.Spreadsheet.Drawing.LineArrowSize.Size3:
                case GemBox.Spreadsheet.Drawing.LineArrowSize.Size6:
                case GemBox.Spreadsheet.Drawing.LineArrowSize.Size9:
                    return 5.0;
                default:
                    return 0.0;
            }
        }

        /// <summary>
        /// Width comes from which group of three the size falls in: Size1 to Size3 give 2, Size4 to
        /// Size6 give 3, and Size7 to Size9 give 5. Unknown sizes give 0.
        /// </summary>
        private static double LineEndSizeWidth(GemBox.Spreadsheet.Drawing.LineArrowSize size)
        {
            switch (size)
            {
                case GemBox.Spreadsheet.Drawing.LineArrowSize.Size1:
                case GemBox.Spreadsheet.Drawing.LineArrowSize.Size2:
                case GemBox.Spreadsheet.Drawing.LineArrowSize.Size3:
                    return 2.0;
                case GemBox.Spreadsheet.Drawing.LineArrowSize.Size4:
                case GemBox.Spreadsheet.Drawing.LineArrowSize.Size5:
                case GemBox.Spreadsheet.Drawing.LineArrowSize.Size6:
                    return 3.0;
                case GemBox.Spreadsheet.Drawing.LineArrowSize.Size7:
                case GemBox.Spreadsheet.Drawing.LineArrowSize.Size8:
                case GemBox.Spreadsheet.Drawing.LineArrowSize.Size9:
                    return 5.0;
                default:
                    return 0.0;
            }
        }

        /// <summary>
        /// The spreadsheet's open arrow becomes the renderer's Arrow, and its plain Arrow becomes
        /// Triangle. None never reaches this method because ConvertLineEnd returns first.
        /// </summary>
        private static LineEndType ConvertLineEndType(
          GemBox.Spreadsheet.Drawing.LineArrowType lineEndType)
        {
            switch (lineEndType)
            {
                case GemBox.Spreadsheet.Drawing.LineArrowType.OpenArrow:
                    return LineEndType.Arrow;
                case GemBox.Spreadsheet.Drawing.LineArrowType.Arrow:
                    return LineEndType.Triangle;
                case GemBox.Spreadsheet.Drawing.LineArrowType.DiamondArrow:
                    return LineEndType.Diamond;
                case GemBox.Spreadsheet.Drawing.LineArrowType.OvalArrow:
                    return LineEndType.Oval;
                case GemBox.Spreadsheet.Drawing.LineArrowType.StealthArrow:
                    return LineEndType.Stealth;
                default:
                    throw ExcelFileConverterHelper.NewNotSupportedException((object)lineEndType);
            }
        }
    }
}
