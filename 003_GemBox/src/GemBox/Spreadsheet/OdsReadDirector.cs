/*
 * Builds an ExcelFile from the parts of an OpenDocument spreadsheet package by streaming
 * styles.xml, content.xml, settings.xml and meta.xml through ExtendedXmlTextReader, in that order.
 * Styles are read first into a private OdsStyleStorage keyed by family and name. Sheets, rows,
 * columns and cells in the content part then look up their cell styles, sizes, page layouts and
 * headers there by name. While the content is read, two things are set aside and finished later:
 * pictures whose bottom-right cell is unknown wait until every row of the sheet exists, and
 * hyperlinks that name only a sheet wait until every sheet exists. Settings then apply per-sheet
 * and global view options to the loaded sheets, and meta.xml fills the document properties.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using System.Drawing;
using System.Globalization;

namespace GemBox.Spreadsheet
{
    /// <summary>
    /// Reads every part through the builder passed to the base constructor and writes into
    /// excelFile; its style, picture and hyperlink stores are only ever added to, so one instance
    /// serves one Construct call.
    /// </summary>
    internal class OdsReadDirector : OdsDirector
    {
        /// <summary>
        /// Repeat counts above this value are cut to 2 in ReadTableRowOrColumn, so a trailing block
        /// of 1000 repeated rows advances the row index by 2 instead of 1000.
        /// </summary>
        private const int skipEmptyRows = 100;
        /// <summary>
        /// preserveTemplate decides whether a preservation object is put in excelFile.Tag and the
        /// parsed meta document kept in it. readDisplayValues makes every cell take its value from
        /// paragraph text instead of the typed value attributes.
        /// </summary>
        private bool preserveTemplate, readDisplayValues;
        /// <summary>
        /// Lookup tables filled while reading styles.xml and content.xml and read back by the cell,
        /// row, column, table and master-page lookups; they use plain dictionary indexers, so a
        /// missing key throws KeyNotFoundException.
        /// </summary>
        private OdsStyleStorage styleStorage = new OdsStyleStorage();
        /// <summary>
        /// Collects hyperlinks whose target is a bare name; Construct resolves them once all sheets
        /// have been added.
        /// </summary>
        private SheetHyperlinkReparator hyperlinkReparation = new SheetHyperlinkReparator();
        /// <summary>
        /// Image bytes keyed by xlink:href, so a picture referenced from several frames is read
        /// from the package once and the same MemoryStream is handed to each picture.
        /// </summary>
        private Dictionary<string, MemoryStream> pictureStreamStorage = new Dictionary<string, MemoryStream>();

        public OdsReadDirector(PackageBuilderBase builder, ExcelFile excelFile, bool preserveTemplate, bool readDisplayValues)
            : base(builder, excelFile)
        {
            this.preserveTemplate = preserveTemplate;
            this.readDisplayValues = readDisplayValues;
        }

        /// <summary>
        /// The order of the steps matters. styles.xml supplies the font faces, page layouts and
        /// master pages that content.xml refers to. content.xml creates the sheets that
        /// settings.xml looks up by name. Hyperlink repair needs the full sheet list.
        /// </summary>
        public override void Construct()
        {
            // The Tag must be set here, before ParseMetaDoc runs, because that method casts
            // excelFile.Tag to the preservation type whenever preserveTemplate is true.
            if (preserveTemplate)
            {
                OdsExcelFilePreservationData preservationData = new OdsExcelFilePreservationData();
                excelFile.Tag = preservationData;
                PreserveUnsupportedFiles(preservationData);
            }

            ReadStylesXml();
            ReadContentXml();
            ReadSettings();
            ReadMeta();

            // Runs after ReadContentXml so every worksheet name is known when bare hyperlink
            // targets are matched against them.
            this.hyperlinkReparation.RepairSheetHyperlinks(excelFile.Worksheets);
            // Called last, after all cell styles have been assigned by the reading steps above.
            excelFile.CellStyleCache.EmptyAddQueue();
        }

        /// <summary>
        /// Dispatches the top-level children of styles.xml until the closing document element;
        /// children without a case fall through the switch, and the loop reads on past them.
        /// </summary>
        private void ReadStylesXml()
        {
            using (Stream styleXmlStream = builder.GetPart(StylesXml))
            using (ExtendedXmlTextReader reader = new ExtendedXmlTextReader(styleXmlStream))
            {
                while (reader.ReadNextElementUntil("office:document-styles"))
                    switch (reader.Name)
                    {
                        // Font faces must be stored before any style that uses style:font-name is
                        // read, because ReadStyleTextProperties resolves that name through the
                        // FontFace table with an indexer.
                        case "office:font-face-decls":
                            ReadFontFace(reader);
                            break;
                        case "office:styles":
                            ReadCommonStyles(reader);
                            break;
                        case "office:automatic-styles":
                            ReadAutomaticStyles(reader);
                            break;
                        // Master pages resolve page layouts through
                        // ExtendedOdsMasterStyle.PrintOptions. A master page that hides its header
                        // or footer therefore needs its page layout from office:automatic-styles
                        // stored already.
                        case "office:master-styles":
                            ReadMasterStyles(reader);
                            break;
                    }
            }
        }

        /// <summary>
        /// Handles named and default styles; any other child element falls through the switch
        /// without being read.
        /// </summary>
        private void ReadCommonStyles(ExtendedXmlTextReader reader)
        {
            while (reader.ReadNextElementUntil("office:styles"))
                switch (reader.Name)
                {
                    case "style:default-style":
                        ReadDefaultStyles(reader);
                        break;
                    case "style:style":
                        ReadStyleElement(reader);
                        break;
                }
        }

        /// <summary>
        /// Only a table-cell default style is used, and only its text properties are looked at.
        /// </summary>
        private void ReadDefaultStyles(ExtendedXmlTextReader reader)
        {
            // we are using default font size and name, ignoring other default style properties
            string styleFamilly = reader.GetAttribute("style:family");
            if (styleFamilly != null && styleFamilly == "table-cell")
                while (reader.ReadNextElementUntil("style:default-style"))
                    if (reader.Name == "style:text-properties")
                    {
                        // A throwaway CellStyle lets the shared text-properties parser fill an
                        // ExcelFont without touching any stored style; colour, weight and other
                        // settings it reads are then dropped.
                        CellStyle tmpStyle = new CellStyle(excelFile);
                        ReadStyleTextProperties(reader, tmpStyle);
                        ExcelFont font = tmpStyle.Font;
                        excelFile.DefaultFontName = font.Name;
                        excelFile.DefaultFontSize = font.Size;
                    }
        }

        /// <summary>
        /// Shared by the styles and content parts, so both add into the same AutomaticStyles and
        /// PageLayoutStyles dictionaries; a name repeated in both would make Dictionary.Add throw.
        /// </summary>
        private void ReadAutomaticStyles(ExtendedXmlTextReader reader)
        {
            while (reader.ReadNextElementUntil("office:automatic-styles"))
                switch (reader.Name)
                {
                    case "style:style":
                        ReadStyleElement(reader);
                        break;
                    case "style:page-layout":
                        ReadPageLayoutStyles(reader);
                        break;
                }
        }

        /// <summary>
        /// Only style:master-page children are read; each becomes an ExtendedOdsMasterStyle keyed
        /// by its style:name.
        /// </summary>
        private void ReadMasterStyles(ExtendedXmlTextReader reader)
        {
            while (reader.ReadNextElementUntil("office:master-styles"))
                if (reader.Name == "style:master-page")
                    ReadMasterStyleElement(reader);
        }

        /// <summary>
        /// Builds one SheetHeaderFooter from the header and footer children. The odd/even split is
        /// turned on by style:header-left or by style:footer-left, whichever is met first with
        /// display not false.
        /// </summary>
        private void ReadMasterStyleElement(ExtendedXmlTextReader reader)
        {
            string masterStyleName = Utilities.GetReqAttrString(reader, "style:name");
            ExtendedOdsMasterStyle masterStyle = new ExtendedOdsMasterStyle(masterStyleName, styleStorage);
            // Only the layout name is kept here. PrintOptions resolves it later through
            // styleStorage and returns null when no layout name was given.
            masterStyle.PageLayoutName = reader.GetAttribute("style:page-layout-name");

            SheetHeaderFooter hf = new SheetHeaderFooter();
            while (reader.ReadNextElementUntil("style:master-page"))
                switch (reader.Name)
                {
                    case "style:header":
                        // A hidden header leaves hf.Header unset.
                        if (reader.GetAttribute("style:display") == "false")
                        {
                            // If there is no header, set topMargin = headerMargin
                            if (masterStyle.PrintOptions != null)
                            {
                                // FillMargins had set TopMargin to marginTop plus the header
                                // height; with the header hidden the height is taken out again.
                                // Example: marginTop 2 and header height 0.5 gave 2.5, which
                                // returns to 2.
                                ExcelPrintOptions po = masterStyle.PrintOptions;
                                po.TopMargin = po.HeaderMargin;
                            }
                            break;
                        }
                        hf.Header = ReadHeaderFooter(reader, "style:header");
                        break;
                    case "style:header-left":
                        // A hidden left header is ignored entirely and does not turn on odd/even
                        // pages.
                        if (reader.GetAttribute("style:display") == "false")
                            break;
                        // From here on EvenHeader holds the left header, and a later style:footer
                        // copies into EvenFooter.
                        hf.DifferentOddEven = true;
                        hf.EvenHeader = ReadHeaderFooter(reader, "style:header-left");
                        break;
                    case "style:footer":
                        if (reader.GetAttribute("style:display") == "false")
                        {
                            // If there is no footer, set bottomMargin = footerMargin
                            if (masterStyle.PrintOptions != null)
                            {
                                ExcelPrintOptions po = masterStyle.PrintOptions;
                                po.BottomMargin = po.FooterMargin;
                            }
                        }
                        else
                        {
                            hf.Footer = ReadHeaderFooter(reader, "style:footer");
                        }
                        // When odd/even pages are already on, the even footer starts as a copy of
                        // the odd one, and a following style:footer-left overwrites it. If the
                        // footer was hidden, what is copied is whatever Footer already held.
                        if (!hf.DifferentOddEven)
                            break;

                        hf.EvenFooter = hf.Footer;
                        break;
                    case "style:footer-left":
                        string evenFooter = reader.GetAttribute("style:display");
                        if (evenFooter != "false")
                        {
                            // When odd/even pages are enabled only by the footer, EvenHeader is
                            // taken from hf.Header. This is done only the
                            // first time.
                            if (!hf.DifferentOddEven)
                            {
                                hf.DifferentOddEven = true;
                                hf.EvenHeader = hf.Header;
                            }
                            // Always replaces what style:footer may have copied into EvenFooter.
                            hf.EvenFooter = ReadHeaderFooter(reader, "style:footer-left");
                        }
                        break;
                }
            // The header/footer object is attached even when every child was hidden, in which case
            // it stays empty.
            masterStyle.HeaderFooter = hf;
            // Add throws on a repeated master page name.
            styleStorage.MasterStyles.Add(masterStyleName, masterStyle);
        }

        /// <summary>
        /// Turns one header or footer element into a single string with &amp;L, &amp;C and &amp;R
        /// section codes. Region paragraphs are joined by CRLF; paragraphs directly under the
        /// element are joined by AppendLine. Example: a left region holding paragraphs A and B plus
        /// a right region holding C give "&amp;LA\r\nB&amp;RC".
        /// </summary>
        private static string ReadHeaderFooter(ExtendedXmlTextReader reader, string stopOn)
        {
            StringBuilder sb = new StringBuilder();
            // isFirst becomes true after the first text:p, so only the second and later direct
            // paragraphs get a line break before them.
            bool isFirst = false;
            while (reader.ReadNextElementUntil(stopOn))
            {
                switch (reader.Name)
                {
                    case "style:region-left":
                        sb.Append("&L");
                        sb.Append(SpecializedReadAllContent(reader, "style:region-left", "\r\n"));
                        // continue skips the generic branch below, because the region's whole
                        // content has already been consumed.
                        continue;
                    case "style:region-center":
                        sb.Append("&C");
                        sb.Append(SpecializedReadAllContent(reader, "style:region-center", "\r\n"));
                        continue;
                    case "style:region-right":
                        sb.Append("&R");
                        sb.Append(SpecializedReadAllContent(reader, "style:region-right", "\r\n"));
                        continue;
                }
                if (reader.Name == "text:p")
                    if (isFirst)
                        sb.AppendLine();
                    else
                        isFirst = true;
                // Elements other than regions and text:p are also read up to their own end tag,
                // and their text is appended with no separator.
                sb.Append(SpecializedReadAllContent(reader, reader.Name, string.Empty));
            }
            return sb.ToString();
        }

        /// <summary>
        /// Reads forward until the end tag named stopOnEndOfElement and joins the value of every
        /// node that has one, which takes in text inside nested spans. The delimiter goes before
        /// each text:p after the first: paragraphs "Page" and "Total" with CRLF give
        /// "Page\r\nTotal".
        /// </summary>
        private static string SpecializedReadAllContent(ExtendedXmlTextReader reader, string stopOnEndOfElement, string delimiter)
        {
            // When the reader already sits on the end of that element, there is nothing to read
            // and an empty string is returned.
            if (reader.IsOnEndOfElement(stopOnEndOfElement))
                return string.Empty;

            StringBuilder stringBuilder = new StringBuilder();
            bool isFirstParagraph = true;
            while (reader.Read() && !reader.IsOnEndOfElement(stopOnEndOfElement))
            {
                if (reader.NodeType == XmlNodeType.Element && reader.Name == "text:p")
                    if (isFirstParagraph)
                        isFirstParagraph = false;
                    else
                        stringBuilder.Append(delimiter);
                // HasValue also holds for whitespace nodes the reader reports, so such whitespace
                // between elements is appended as well.
                if (reader.HasValue)
                    stringBuilder.Append(reader.Value);
            }

            return stringBuilder.ToString();
        }


        /// <summary>
        /// Collects one style:page-layout into an ExcelPrintOptions keyed by its name. Top and
        /// bottom margins are held back until the header and footer heights are known, because
        /// FillMargins combines them.
        /// </summary>
        private void ReadPageLayoutStyles(ExtendedXmlTextReader reader)
        {
            string pageLayoutName = reader.GetReqAttrString("style:name");
            ExcelPrintOptions printOptions = new ExcelPrintOptions();
            // Header-footer properties belong to whichever of style:header-style or
            // style:footer-style was opened last; before either appears they count as header.
            bool readingHeader = true;
            double marginTop = 0, marginBottom = 0, headerHeight = 0, footerHeight = 0;

            while (reader.ReadNextElementUntil("style:page-layout"))
                switch (reader.Name)
                {
                    case "style:page-layout-properties":
                        ReadPageLayoutProperties(reader, printOptions, out marginTop, out marginBottom);
                        break;
                    case "style:header-style":
                        readingHeader = true;
                        break;
                    case "style:footer-style":
                        readingHeader = false;
                        break;
                    case "style:header-footer-properties":
                        // A missing fo:min-height gives 0, so an absent header or footer adds
                        // nothing to its margin.
                        double parsedUnit = ReadUnitAttribute(reader, "fo:min-height", 0, 0);
                        if (readingHeader)
                            headerHeight = parsedUnit;
                        else
                            footerHeight = parsedUnit;
                        break;
                }

            FillMargins(marginTop, marginBottom, headerHeight, footerHeight, printOptions);
            // Add throws if two page layouts share a name, including one in styles.xml and one in
            // content.xml.
            styleStorage.PageLayoutStyles.Add(pageLayoutName, printOptions);
        }

        /// <summary>
        /// Copies page-layout attributes onto printOptions. An absent attribute leaves the current
        /// value alone, except the two out margins, which default to 0.
        /// </summary>
        private static void ReadPageLayoutProperties(ExtendedXmlTextReader reader, ExcelPrintOptions printOptions, out double marginTop, out double marginBottom)
        {
            string printOrientation = reader.GetAttribute("style:print-orientation");
            if (printOrientation != null)
                printOptions.Portrait = printOrientation != "landscape";

            string pageWidth = reader.GetAttribute("fo:page-width");
            string pageHeight = reader.GetAttribute("fo:page-height");
            if (pageWidth != null && pageHeight != null)
                printOptions.PaperSize = GetPaperSize(new OdsSize(pageWidth), new OdsSize(pageHeight));

            marginTop = ReadUnitAttribute(reader, "fo:margin-top", 0, 0);
            marginBottom = ReadUnitAttribute(reader, "fo:margin-bottom", 0, 0);
            printOptions.LeftMargin = ReadUnitAttribute(reader, "fo:margin-left", printOptions.LeftMargin, 0);
            printOptions.RightMargin = ReadUnitAttribute(reader, "fo:margin-right", printOptions.RightMargin, 0);

            string firstPageNumber = reader.GetAttribute("style:first-page-number");
            // "continue" keeps the numbering going from the previous page, so only an explicit
            // number turns on UseStartPageNumber; a non-numeric value makes Convert.ToInt32 throw.
            if (firstPageNumber != null && firstPageNumber != "continue")
            {
                printOptions.UseStartPageNumber = true;
                printOptions.StartPageNumber = Convert.ToInt32(firstPageNumber, CultureInfo.InvariantCulture);
            }

            string printPageOrder = reader.GetAttribute("style:print-page-order");
            // Only ltr sets row-first page order; any other value clears it.
            if (printPageOrder != null)
                printOptions.PrintPagesInRows = printPageOrder == "ltr";


            string printProps = reader.GetAttribute("style:print");
            if (printProps != null)
            {
                // The attribute is a space-separated list tested by substring; annotations turns
                // on both printing of cell notes and notes at the sheet end.
                if (printProps.Contains("annotations"))
                    printOptions.PrintCellNotes = printOptions.PrintNotesSheetEnd = true;
                if (printProps.Contains("grid"))
                    printOptions.PrintGridlines = true;
                if (printProps.Contains("headers"))
                    printOptions.PrintHeadings = true;
            }


            string scaleToX = reader.GetAttribute("style:scale-to-X");
            string scaleToY = reader.GetAttribute("style:scale-to-Y");
            // Fit-to-pages counts are set only when both are present; Convert.ToInt32 throws on
            // non-numeric text.
            if (scaleToX != null && scaleToY != null)
            {
                printOptions.FitWorksheetHeightToPages = Convert.ToInt32(scaleToY, CultureInfo.InvariantCulture);
                printOptions.FitWorksheetWidthToPages = Convert.ToInt32(scaleToX, CultureInfo.InvariantCulture);

            }
        }

        /// <summary>
        /// Returns defVal when the attribute is missing, and otherwise its OdsSize parse converted
        /// with unitIndex. Left and right page margins pass their current value as the default, so
        /// an absent attribute keeps it.
        /// </summary>
        private static double ReadUnitAttribute(ExtendedXmlTextReader reader, string attrName, double defVal, int unitIndex)
        {
            string attrVal = reader.GetAttribute(attrName);
            return attrVal == null ? defVal : new OdsSize(attrVal).ToUnit(unitIndex);
        }

        /// <summary>
        /// The header or footer band sits inside the page margin: HeaderMargin is the page margin,
        /// and TopMargin adds the header height. Example: marginTop 2 and headerHeight 0.5 give
        /// HeaderMargin 2 and TopMargin 2.5; the bottom side is computed the same way.
        /// </summary>
        private static void FillMargins(double marginTop, double marginBottom, double headerHeight, double footerHeight, ExcelPrintOptions printOptions)
        {
            printOptions.HeaderMargin = marginTop;
            printOptions.TopMargin = marginTop + headerHeight;
            printOptions.FooterMargin = marginBottom;
            printOptions.BottomMargin = marginBottom + footerHeight;
        }

        /// <summary>
        /// Parses one style:style into an OdsStyle stored under "family:name", such as
        /// "table-cell:ce1". A style of unknown family returns before its children are read; the
        /// calling loop then meets those children and ignores them.
        /// </summary>
        private void ReadStyleElement(ExtendedXmlTextReader reader)
        {
            string styleName = reader.GetReqAttrString("style:name");
            string family = reader.GetReqAttrString("style:family");
            StyleFamily styleFamilyEnum = GetStyleFamilyEnum(family);
            if (styleFamilyEnum == StyleFamily.Unknown)
                return;

            OdsStyle autoStyle = new OdsStyle(styleFamilyEnum);
            // The master page name is only used through table styles.
            // ReadWorksheetAndWorksheetData uses it to copy that page's print options and headers
            // to the sheet.
            string masterName = reader.GetAttribute("style:master-page-name");
            if (masterName != null)
            {
                if (autoStyle.TableStyle == null)
                    autoStyle.TableStyle = new OdsTableStyle();
                autoStyle.TableStyle.MasterStyleName = masterName;
            }
            while (reader.ReadNextElementUntil("style:style"))
                switch (reader.Name)
                {
                    // The three cell-level property groups share one CellStyle, created by
                    // whichever comes first, so text, cell and paragraph settings build up in a
                    // single style.
                    case "style:text-properties":
                        if (autoStyle.CellStyle == null)
                            autoStyle.CellStyle = new CellStyle(excelFile);
                        ReadStyleTextProperties(reader, autoStyle.CellStyle);
                        break;
                    case "style:table-cell-properties":
                        if (autoStyle.CellStyle == null)
                            autoStyle.CellStyle = new CellStyle(excelFile);
                        ReadStyleCellProperties(reader, autoStyle.CellStyle);
                        break;
                    case "style:paragraph-properties":
                        if (autoStyle.CellStyle == null)
                            autoStyle.CellStyle = new CellStyle(excelFile);
                        ReadStyleParagraphProperties(reader, autoStyle.CellStyle);
                        break;
                    // Column and row properties replace RowColumnStyle instead of merging with it,
                    // so only the last such element counts.
                    case "style:table-column-properties":
                        autoStyle.RowColumnStyle = ReadStyleRowOrColumnProperties(reader, false);
                        break;
                    case "style:table-row-properties":
                        autoStyle.RowColumnStyle = ReadStyleRowOrColumnProperties(reader, true);
                        break;
                    case "style:table-properties":
                        ReadStyleTableProperties(reader, autoStyle);
                        break;
                }
            // Styles from both parts go into this one dictionary, so a repeated family and name
            // pair makes Dictionary.Add throw ArgumentException.
            styleStorage.AutomaticStyles.Add(family + ":" + styleName, autoStyle);
        }


        /// <summary>
        /// Only attributes that are present change the font, so values set earlier or taken from
        /// defaults remain.
        /// </summary>
        private void ReadStyleTextProperties(ExtendedXmlTextReader reader, CellStyle cellStyle)
        {
            ExcelFont font = cellStyle.Font;

            string fontColor = reader.GetAttribute("fo:color");
            if (fontColor != null)
                font.Color = GetColorFromArgbString(fontColor);

            //bold
            string fontWeight = reader.GetAttribute("fo:font-weight");
            // The keywords map to weights 400 and 700. Other values must be plain integers such as
            // 600, or Convert.ToInt32 throws.
            if (fontWeight != null)
                if (fontWeight == "normal")
                    font.Weight = 400;
                else if (fontWeight == "bold")
                    font.Weight = 700;
                else
                    font.Weight = Convert.ToInt32(fontWeight, CultureInfo.InvariantCulture);

            //italic
            string fontStyle = reader.GetAttribute("fo:font-style");
            if (fontStyle != null)
                font.Italic = (fontStyle == "italic" || fontStyle == "oblique") ? true : false;

            //underline            
            string underlineStyle = reader.GetAttribute("style:text-underline-style");
            if (underlineStyle != null)
                if (underlineStyle == "none")
                    font.UnderlineStyle = UnderlineStyle.None;
                else
                {
                    // A double underline is chosen when the width is bold or the type is double;
                    // every other non-none style becomes single.
                    string underlineStyleWidth = reader.GetAttribute("style:text-underline-width");
                    string underlineStyleType = reader.GetAttribute("style:text-underline-type");
                    // not supported - dotted(below, above) & wave
                    font.UnderlineStyle = (underlineStyleWidth == "bold" || underlineStyleType == "double") ? UnderlineStyle.Double : UnderlineStyle.Single;
                }

            //strikethrough
            string strikethroughStyle = reader.GetAttribute("style:text-line-through-style");
            if (strikethroughStyle != null)
                font.Strikeout = strikethroughStyle != "none";

            //size
            string size = reader.GetAttribute("fo:font-size");
            if (size != null)
                font.Size = (int)new OdsSize(size).ToUnit(6);

            string fontFaceName = reader.GetAttribute("style:font-name");
            if (fontFaceName != null)
                font.Name = styleStorage.FontFace[fontFaceName];
        }


        /// <summary>
        /// Maps table-cell properties onto cellStyle and returns the same instance; the one caller
        /// ignores the return value.
        /// </summary>
        private CellStyle ReadStyleCellProperties(ExtendedXmlTextReader reader, CellStyle cellStyle)
        {
            string verticalAlignment = reader.GetAttribute("style:vertical-align");
            // Values other than top, middle and bottom leave the vertical alignment unchanged.
            if (verticalAlignment != null)
                switch (verticalAlignment)
                {
                    case "top":
                        cellStyle.VerticalAlignment = VerticalAlignmentStyle.Top;
                        break;
                    case "middle":
                        cellStyle.VerticalAlignment = VerticalAlignmentStyle.Center;
                        break;
                    case "bottom":
                        cellStyle.VerticalAlignment = VerticalAlignmentStyle.Bottom;
                        break;
                }

            string textDirection = reader.GetAttribute("style:direction");
            if (textDirection != null)
                cellStyle.IsTextVertical = textDirection == "ttb";


            string backgroundColor = reader.GetAttribute("fo:background-color");
            // A transparent background leaves the fill untouched instead of setting a solid
            // pattern.
            if (backgroundColor != null && backgroundColor != "transparent")
                cellStyle.FillPattern.SetSolid(GetColorFromArgbString(backgroundColor));
            // Borders are read from this same table-cell-properties element.
            ReadBorders(reader, cellStyle);
            string wrapText = reader.GetAttribute("fo:wrap-option");
            if (wrapText != null)
                cellStyle.WrapText = wrapText == "wrap";

            string rotationAngle = reader.GetAttribute("style:rotation-angle");
            if (rotationAngle != null)
            {
                // The angle is folded into the range -90 to 90: 45 stays 45, 135 becomes 90, 200
                // becomes -90, 300 becomes -60 and 270 becomes -90. A non-integer angle makes
                // Convert.ToInt32 throw.
                int degrees = Convert.ToInt32(rotationAngle, CultureInfo.InvariantCulture);
                int excelRotation;
                if (degrees >= 270) // -90
                    excelRotation = degrees - 360;
                else if (degrees > 180)
                    excelRotation = -90;  // -90 for right->left writen 
                else if (degrees > 90)
                    excelRotation = 90;  //  90 for left->right writen 
                else
                    excelRotation = degrees;

                cellStyle.Rotation = excelRotation;
            }

            // none clears both flags, and hidden-and-protected sets both. Any other value clears
            // both and then sets each from a substring, so "protected formula-hidden" sets both
            // and "formula-hidden" sets only FormulaHidden.
            string protection = reader.GetAttribute("style:cell-protect");
            if (protection != null)
            {
                if (protection == "none")
                    cellStyle.FormulaHidden = cellStyle.Locked = false;

                if (protection == "hidden-and-protected")
                    cellStyle.FormulaHidden = cellStyle.Locked = true;
                else
                {
                    cellStyle.FormulaHidden = cellStyle.Locked = false;

                    if (protection.Contains("protected")) cellStyle.Locked = true;

                    if (protection.Contains("formula-hidden")) cellStyle.FormulaHidden = true;
                }
            }

            string shrink = reader.GetAttribute("style:shrink-to-fit");
            if (shrink != null)
            {
                // Convert.ToBoolean accepts true or false in any letter case and throws
                // FormatException on any other text.
                cellStyle.ShrinkToFit = Convert.ToBoolean(shrink, CultureInfo.InvariantCulture);
            }

            return cellStyle;
        }

        /// <summary>
        /// Paragraph properties carry the horizontal alignment, and the left margin is used as the
        /// cell indent.
        /// </summary>
        private static CellStyle ReadStyleParagraphProperties(ExtendedXmlTextReader reader, CellStyle cellStyle)
        {
            string horizontalAlignment = reader.GetAttribute("fo:text-align");
            if (horizontalAlignment != null)
                switch (horizontalAlignment)
                {
                    // start and end are mapped to left and right whatever the writing direction;
                    // unlisted values leave the alignment unchanged.
                    case "start":
                    case "left":
                        cellStyle.HorizontalAlignment = HorizontalAlignmentStyle.Left;
                        break;
                    case "center":
                        cellStyle.HorizontalAlignment = HorizontalAlignmentStyle.Center;
                        break;
                    case "end":
                    case "right":
                        cellStyle.HorizontalAlignment = HorizontalAlignmentStyle.Right;
                        break;
                    case "justify":
                        cellStyle.HorizontalAlignment = HorizontalAlignmentStyle.Justify;
                        break;
                }

            string paddingLeft = reader.GetAttribute("fo:margin-left");
            if (paddingLeft != null)
            {
                OdsSize size = new OdsSize(paddingLeft);
                // The left margin, converted with unit index 7 and truncated toward zero, becomes
                // the indent.
                cellStyle.Indent = (int)(size.ToUnit(7));
            }

            return cellStyle;
        }

        /// <summary>
        /// Only table:display is read. The table style is created on demand, so it can also carry a
        /// master page name set earlier in ReadStyleElement.
        /// </summary>
        private static void ReadStyleTableProperties(ExtendedXmlTextReader reader, OdsStyle odfStyle)
        {
            string displayProp = reader.GetAttribute("table:display");
            if (displayProp != null)
            {
                if (odfStyle.TableStyle == null)
                    odfStyle.TableStyle = new OdsTableStyle();
                // A false value later hides the sheet in ReadWorksheetAndWorksheetData.
                odfStyle.TableStyle.Display = Convert.ToBoolean(displayProp, CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// One helper serves rows and columns. isRow picks the size attribute, and the raw OdsSize
        /// is kept so ReadTableRowOrColumn can convert it for row height or column width.
        /// </summary>
        private static OdsRowColumnStyle ReadStyleRowOrColumnProperties(ExtendedXmlTextReader reader, bool isRow)
        {
            OdsRowColumnStyle odsRowColumnStyle = new OdsRowColumnStyle();
            string sizeProp = isRow ? "style:row-height" : "style:column-width";
            string size = reader.GetAttribute(sizeProp);
            if (size != null)
            {
                odsRowColumnStyle.Size = new OdsSize(size);
            }

            string breakBefore = reader.GetAttribute("fo:break-before");
            // Only a page value for fo:break-before marks a page break.
            if (breakBefore == "page")
                odsRowColumnStyle.PageBreak = true;

            return odsRowColumnStyle;
        }


        /// <summary>
        /// A fo:border shorthand sets all four outer sides at once; without it, or when it is none,
        /// each side is read on its own. Diagonals are always read separately.
        /// </summary>
        private static void ReadBorders(ExtendedXmlTextReader reader, CellStyle currentStyle)
        {
            string borderString = reader.GetAttribute("fo:border");

            if (borderString != null && borderString != "none")
                currentStyle.Borders.SetBorders(MultipleBorders.Outside, GetBorderColor(borderString), GetLineStyle(borderString));
            else
            {
                SetIndividualBorder(currentStyle, IndividualBorder.Top, reader.GetAttribute("fo:border-top"));
                SetIndividualBorder(currentStyle, IndividualBorder.Bottom, reader.GetAttribute("fo:border-bottom"));
                SetIndividualBorder(currentStyle, IndividualBorder.Left, reader.GetAttribute("fo:border-left"));
                SetIndividualBorder(currentStyle, IndividualBorder.Right, reader.GetAttribute("fo:border-right"));
            }

            SetIndividualBorder(currentStyle, IndividualBorder.DiagonalUp, reader.GetAttribute("style:diagonal-bl-tr"));
            SetIndividualBorder(currentStyle, IndividualBorder.DiagonalDown, reader.GetAttribute("style:diagonal-tl-br"));
        }

        /// <summary>
        /// A missing or none side is left as it was.
        /// </summary>
        private static void SetIndividualBorder(CellStyle currentStyle, IndividualBorder border, string borderString)
        {
            if (borderString != null && borderString != "none")
            {
                CellBorder cellBorder = currentStyle.Borders[border];
                cellBorder.LineStyle = GetLineStyle(borderString);
                cellBorder.LineColor = GetBorderColor(borderString);
            }
        }

        /// <summary>
        /// Border text is split on single spaces into width, style and colour. For "0.06pt double
        /// #000000" the second token gives DoubleLine; every other style becomes Thin. Text with
        /// fewer than two tokens throws IndexOutOfRangeException.
        /// </summary>
        private static LineStyle GetLineStyle(string borderString)
        {
            string[] splited = borderString.Split(' ');
            if (splited[1] == "double")
                return LineStyle.DoubleLine;
            else
                return LineStyle.Thin;
        }

        /// <summary>
        /// The third token of the same split is the colour, such as "#ff0000", passed on with its
        /// first character dropped; text with fewer than three tokens throws.
        /// </summary>
        private static Color GetBorderColor(string borderString)
        {
            string[] splited = borderString.Split(' ');
            return GetColorFromArgbString(splited[2]);
        }

        /// <summary>
        /// Builds the face-name to family-name table that ReadStyleTextProperties uses for
        /// style:font-name.
        /// </summary>
        private void ReadFontFace(ExtendedXmlTextReader reader)
        {
            while (reader.ReadNextElementUntil("office:font-face-decls"))
                if (reader.Name == "style:font-face")
                {
                    string name = reader.GetAttribute("style:name");
                    string value = reader.GetAttribute("svg:font-family");

                    //remove quotes if the name of the font family contains space
                    if (value != null && value.Length > 1)
                        if (value[0] == '\'' || value[0] == '"')
                            if (value[value.Length - 1] == '\'' || value[value.Length - 1] == '"')
                                value = value.Substring(1, value.Length - 2);

                    // A face missing either attribute is skipped, and a repeated style:name makes
                    // Add throw. Example: a family of "'My Font'" is stored as My Font, while an
                    // unquoted name is kept as it is.
                    if (name != null && value != null)
                        styleStorage.FontFace.Add(name, value);
                }
        }


        /// <summary>
        /// Uses the element's table:style-name in the given family. A missing attribute gives null,
        /// but a name that was never stored throws from the dictionary indexer.
        /// </summary>
        private OdsStyle GetStyle(ExtendedXmlTextReader reader, StyleFamily styleFamily)
        {
            string styleName = reader.GetAttribute("table:style-name");
            if (styleName == null)
                return null;
            return GetStyleFromDictionary(styleFamily, styleName);
        }

        /// <summary>
        /// Rows and columns may name a default cell style; ReadTableRowOrColumn uses its CellStyle
        /// as the row or column style.
        /// </summary>
        private OdsStyle GetDefaultCellStyle(ExtendedXmlTextReader reader)
        {
            string styleName = reader.GetAttribute("table:default-cell-style-name");
            return GetStyleFromDictionary(StyleFamily.TableCell, styleName);
        }

        /// <summary>
        /// The key must match the "family:name" form written by ReadStyleElement, so
        /// ConvertStyleFamilyEnumToString has to yield the same family text the style element
        /// carried.
        /// </summary>
        private OdsStyle GetStyleFromDictionary(StyleFamily styleFamily, string styleName)
        {
            if (styleName == null)
                return null;
            return styleStorage.AutomaticStyles[ConvertStyleFamilyEnumToString(styleFamily) + ":" + styleName];
        }



        /// <summary>
        /// Handles children in document order. The body's style lookups need the content automatic
        /// styles stored before the sheets that use them are read.
        /// </summary>
        private void ReadContentXml()
        {
            using (Stream contentXmlStream = builder.GetPart(ContentXml))
            using (ExtendedXmlTextReader reader = new ExtendedXmlTextReader(contentXmlStream))
                while (reader.ReadNextElementUntil("office:document-content"))
                    switch (reader.Name)
                    {
                        case "office:automatic-styles":
                            ReadAutomaticStyles(reader);
                            break;
                        case "office:body":
                            ReadOfficeBody(reader);
                            break;
                    }
        }

        /// <summary>
        /// Each table:table becomes a worksheet in order of appearance. Named ranges look up their
        /// sheet by name, so that sheet must come from an earlier table.
        /// </summary>
        private void ReadOfficeBody(ExtendedXmlTextReader reader)
        {
            while (reader.ReadNextElementUntil("office:body"))
                switch (reader.Name)
                {
                    case "office:spreadsheet":
                        ReadSpreadSheetAttributes(reader);
                        break;
                    case "table:table":
                        ReadWorksheetAndWorksheetData(reader);
                        break;
                    case "table:named-expressions":
                        ReadNamedExpressions(reader);
                        break;
                }
        }

        /// <summary>
        /// Workbook structure protection comes from the office:spreadsheet element.
        /// </summary>
        private void ReadSpreadSheetAttributes(ExtendedXmlTextReader reader)
        {
            string structureProtected = reader.GetAttribute("table:structure-protected");
            if (structureProtected != null)
                excelFile.Protected = Convert.ToBoolean(structureProtected, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Creates one worksheet and reads its columns, rows, cells, groups and header ranges in a
        /// single pass. ri and ci are the next free row and column. After each table-row, ri has
        /// moved past the row and its repeats, so its cells go to rows ri - lastRepeateRowCount
        /// through ri - 1. Pictures without a known bottom-right cell wait until all rows are read.
        /// </summary>
        private void ReadWorksheetAndWorksheetData(ExtendedXmlTextReader reader)
        {
            string name = reader.GetReqAttrString("table:name");
            ExcelWorksheet ws = excelFile.Worksheets.Add(name);

            string tableStyleName = reader.GetAttribute("table:style-name");
            if (tableStyleName != null)
            {
                // The table style must be in AutomaticStyles, or the dictionary indexer throws.
                OdsStyle tableStyle = styleStorage.AutomaticStyles["table:" + tableStyleName];
                if (tableStyle.TableStyle != null)
                {
                    // Visibility is applied only when the style carries table settings, built from
                    // table:display or a master page name.
                    ws.Visibility = tableStyle.TableStyle.Display ? SheetVisibility.Visible : SheetVisibility.Hidden;

                    if (tableStyle.TableStyle.MasterStyleName != null)
                    {
                        ExtendedOdsMasterStyle masterStyle = styleStorage.MasterStyles[tableStyle.TableStyle.MasterStyleName];
                        // The master page and its page layout were read from styles.xml, which
                        // Construct reads before content.xml.
                        ws.printOptions = masterStyle.PrintOptions;
                        ws.HeadersFooters = masterStyle.HeaderFooter;
                    }
                }
            }

            string protection = reader.GetAttribute("table:protected");
            if (protection != null)
                ws.Protected = Convert.ToBoolean(protection, CultureInfo.InvariantCulture);

            string printRange = reader.GetAttribute("table:print-ranges");
            if (printRange != null)
            {
                // The print range is stored as the sheet's built-in print area name, spanning the
                // parser's top-left and bottom-right cells.
                TableCellAddressParser addr = new TableCellAddressParser(printRange);
                ws.NamedRanges.Add(
                    "_xlnm.Print_Area",
                    ws.Cells.GetSubrange(addr.TopLeftCell, addr.BottomRightCell),
                    false);
            }

            // An empty table element has no rows or columns. This return also skips the print
            // titles and the row and column style reset below.
            if (reader.IsEmptyElement)
                return;

            List<DelayedPicture> delayedPictureCollection = new List<DelayedPicture>();
            // lastRepeateRowCount is how many rows the latest table-row element covered, after the
            // cut to 2 in ReadTableRowOrColumn.
            int ri = 0, ci = 0, lastRepeateRowCount = 1;
            // -1 marks a header range that never appeared.
            int headerCols = -1, headerColsEnd = -1, headerRows = -1, headerRowsEnd = -1;
            // Current nesting depth of row and column groups, written as the outline level of each
            // row or column read.
            int groupingLevel = 0;
            // The loop ends at the first node named table:table, which here is the closing tag of
            // this sheet.
            while (reader.Read() && reader.Name != "table:table")
                if (reader.NodeType == XmlNodeType.Element)
                    switch (reader.Name)
                    {
                        case "table:shapes":
                            ReadTableShapes(reader, ws, delayedPictureCollection);
                            break;

                        case "table:table-column":
                            // Columns advance ci directly; the first row then resets it to 0.
                            ci += ReadTableRowOrColumn(reader, false, ws.Columns, ws.VerticalPageBreaks, ci, groupingLevel);
                            break;

                        case "table:table-row":
                            // Example: a row with number-rows-repeated 3, read at ri 5, leaves ri
                            // at 8 and lastRepeateRowCount at 3, so its cells go to rows 5, 6 and
                            // 7. A repeat of 1000 is cut to 2, so only rows 5 and 6 get them.
                            lastRepeateRowCount = ReadTableRowOrColumn(reader, true, ws.Rows, ws.HorizontalPageBreaks, ri, groupingLevel);
                            ri += lastRepeateRowCount;
                            // Each row starts its cells at column 0.
                            ci = 0;
                            break;

                        case "table:table-cell":
                            // ReadTableCell returns the declared column repeat, so ci skips all
                            // repeated columns even when fewer cells were written.
                            ci += ReadTableCell(reader, ws, ri - lastRepeateRowCount, ri - 1, ci, delayedPictureCollection);
                            break;

                        case "table:covered-table-cell":
                            // Cells covered by a merge only take up column positions. Any child
                            // elements they hold are met by this loop and fall through the switch.
                            ci += Utilities.GetOptAttrInt32(reader, "table:number-columns-repeated", 1);
                            break;

                        case "table:table-column-group":
                            // Opening a column group marks the column read just before it as
                            // Collapsed when ci is above 1, then raises the outline level for what
                            // follows.
                            if (ci > 1)
                                ws.Columns[ci - 1].Collapsed = true;
                            groupingLevel++;
                            break;

                        case "table:table-row-group":
                            if (ri > 1)
                                ws.Rows[ri - 1].Collapsed = true;
                            groupingLevel++;
                            break;

                        case "table:table-header-columns":
                            // The header start is taken at the opening tag, as the index of the
                            // first column inside the header group.
                            headerCols = ci;
                            break;
                        case "table:table-header-rows":
                            headerRows = ri;
                            break;
                    }
                else if (reader.NodeType == XmlNodeType.EndElement)
                    switch (reader.Name)
                    {

                        case "table:table-column-group":
                        case "table:table-row-group":
                            --groupingLevel;
                            break;

                        case "table:table-header-columns":
                            // At the closing tag the last header column is ci - 1, because ci
                            // already points past it.
                            headerColsEnd = ci - 1;
                            break;
                        case "table:table-header-rows":
                            headerRowsEnd = ri - 1;
                            break;
                    }

            // Print titles hold columns as sheet!$X:$Y and rows as sheet!$m:$n with 1-based row
            // numbers. Example: header rows 0 to 1 give sheet!$1:$2; when header columns also
            // exist, the two parts are joined by a comma.
            string headerAndTotalTitles = "", sheetNameOds = TableCellAddressComposer.ComposeSheetName(ws.Name);
            if (headerCols != -1)
                headerAndTotalTitles = sheetNameOds + "!$" + ExcelColumnCollection.ColumnIndexToName(headerCols) + ":$" +
                    ExcelColumnCollection.ColumnIndexToName(headerColsEnd);
            if (headerRows != -1)
            {
                if (!string.IsNullOrEmpty(headerAndTotalTitles))
                    headerAndTotalTitles += ",";
                headerAndTotalTitles += sheetNameOds + "!$" + (headerRows + 1).ToString(CultureInfo.InvariantCulture) + ":$" + (headerRowsEnd + 1).ToString(CultureInfo.InvariantCulture);
            }

            if (!string.IsNullOrEmpty(headerAndTotalTitles))
                this.excelFile.DefinedNames.AddDefinedName("_xlnm.Print_Titles", headerAndTotalTitles, excelFile.Worksheets.Count - 1);

            // A deferred picture without a top-left cell is placed by its rectangle. One with a
            // cell gets its bottom-right cell computed from its size, now that every row height
            // and column width of the sheet has been read.
            foreach (DelayedPicture pic in delayedPictureCollection)
                if (pic.TopLeftCell == null)
                    ws.Pictures.Add(pic.stream, pic.rectangle, pic.format);
                else
                {
                    AnchorCell bottomRight = GetBottomRightAnchor(
                        pic.TopLeftCell,
                        pic.rectangle.Width,
                        pic.rectangle.Height);
                    ws.Pictures.Add(pic.stream, PositioningMode.Move, pic.TopLeftCell, bottomRight, pic.format);
                }

            //default styles must not hide explicit ones in case of inheritance from default col(row) styles/xfs
            for (ri = 0; ri < ws.Rows.Count; ri++)
                ws.Rows[ri].Style = new CellStyle(excelFile);
            // Row and column styles were copied into cells while the rows were read, so they are
            // replaced with plain styles only now, after every cell has taken them.
            for (ci = 0; ci < ws.Columns.Count; ci++)
                ws.Columns[ci].Style = new CellStyle(excelFile);
        }

        /// <summary>
        /// Finds the cell and offset where a picture ends, from its top-left anchor and its width
        /// and height. The anchor's own offset is converted from unit index 9 to 3 and added to the
        /// size, then each axis is walked on its own, with walks limited to 16384 columns and
        /// 1048576 rows.
        /// </summary>
        private static AnchorCell GetBottomRightAnchor(AnchorCell topLeftAnchor, int width, int height)
        {
            ExcelWorksheet ws = topLeftAnchor.Column.Parent.Parent;
            ExcelColumnCollection cols = ws.Columns;
            ExcelRowCollection rows = ws.Rows;
            int endColIndex, endRowIndex, endColOffset, endRowOffset;
            GetBottomRightAnchorPart(width + (int)new OdsSize(topLeftAnchor.ColumnOffset, 9).ToUnit(3), cols, topLeftAnchor.Column.Index, 260.044921875d, 16384, out endColIndex, out endColOffset);
            GetBottomRightAnchorPart(height + (int)new OdsSize(topLeftAnchor.RowOffset, 9).ToUnit(3), rows, topLeftAnchor.Row.Index, 630.5d, 1048576, out endRowIndex, out endRowOffset);
            return new AnchorCell(cols[endColIndex], rows[endRowIndex], endColOffset, endRowOffset);
        }

        /// <summary>
        /// Converts size from unit index 3 to 6 for rows or 8 for columns and multiplies by
        /// sizeToOffsetScale. It then adds up each item's Extent times the scale truncated to int,
        /// starting at cellStartIndex, until the next item would reach the target. Example: a
        /// target of 1000 and items worth 400 each stop two items after the start, with offset 200.
        /// </summary>
        private static void GetBottomRightAnchorPart(int size, ExcelRowColumnCollectionBase colRows, int cellStartIndex, double sizeToOffsetScale, int maxColRows, out int endColRowIndex, out int offset)
        {
            int totalOffset = 0;

            var sizeOdfSize = new OdsSize(size, 3);
            int xlTotalSizeInOffsetUnits = (int)(sizeOdfSize.ToUnit(colRows is ExcelRowCollection ? 6 : 8) * sizeToOffsetScale);

            endColRowIndex = cellStartIndex;
            // Stops at maxColRows, so a very large picture cannot run past the last row or column
            // index.
            while (endColRowIndex < maxColRows)
            {
                int cellExtent = colRows.GetItem(endColRowIndex).Extent * (int)sizeToOffsetScale;
                if (totalOffset + cellExtent >= xlTotalSizeInOffsetUnits)
                    break;
                totalOffset += cellExtent;
                endColRowIndex++;
            }

            // What is left of the target after the whole items becomes the offset into the end
            // item.
            offset = xlTotalSizeInOffsetUnits - totalOffset;
        }

        /// <summary>
        /// Frames under table:shapes belong to the sheet rather than a cell, so -1 indices make
        /// ReadDrawFrame place them by absolute position and defer them.
        /// </summary>
        private void ReadTableShapes(ExtendedXmlTextReader reader, ExcelWorksheet ws, List<DelayedPicture> delayedPictureCollection)
        {
            while (reader.ReadNextElementUntil("table:shapes"))
                if (reader.Name == "draw:frame")
                    ReadDrawFrame(reader, ws, -1, -1, delayedPictureCollection);
        }

        /// <summary>
        /// Applies one table-row or table-column element and its repeat count to the collection,
        /// and returns the count the caller advances by. A count above skipEmptyRows is cut to 2,
        /// and the number of items actually styled is further clamped by CalculateRepeating.
        /// </summary>
        private int ReadTableRowOrColumn(ExtendedXmlTextReader reader, bool isRow, ExcelRowColumnCollectionBase rowColCollection, PageBreakCollection pageBreakColl, int index, int outlineLevel)
        {
            string repeatAttrName = isRow ? "table:number-rows-repeated" : "table:number-columns-repeated";
            string countRepeatAttr = reader.GetAttribute(repeatAttrName);
            int countRepeat = countRepeatAttr == null ? 1 : Convert.ToInt32(countRepeatAttr, CultureInfo.InvariantCulture);
            if (countRepeat > skipEmptyRows) //eat rows and columns
                countRepeat = 2; 

            // The default cell style, visibility and row or column style are read once and applied
            // to every repeated item.
            OdsStyle styleDflt = GetDefaultCellStyle(reader);
            string visibility = reader.GetAttribute("table:visibility");

            StyleFamily sf = isRow ? StyleFamily.TableRow : StyleFamily.TableColumn;
            OdsStyle style = GetStyle(reader, sf);
            OdsRowColumnStyle rowColumnStyle = (style == null) ? null : style.RowColumnStyle;
            int cntRepeat = CalculateRepeating(isRow, index, countRepeat);
            // Example: a column at index 3 repeated 4 times styles columns 3, 4, 5 and 6.
            for (int i = index; i < index + cntRepeat; i++)
            {
                ExcelColumnRowBase rowCol = rowColCollection.GetItem(i);
                
                if (styleDflt != null && styleDflt.CellStyle != null)
                    rowCol.Style = styleDflt.CellStyle;

                if (visibility != null)
                    switch (visibility)
                    {
                        // collapse hides the item, and filter only sets Collapsed; any other value
                        // leaves both as they are.
                        case "collapse":
                            rowCol.Hidden = true;
                            break;
                        case "filter":
                            rowCol.Collapsed = true;
                            break;
                    }

                if (rowColumnStyle != null)
                {
                    // Row height uses unit index 6 and column width unit index 8, both truncated
                    // to int.
                    if (rowColumnStyle.Size != null)
                        if (isRow)
                            (rowCol as ExcelRow).Height = (int)rowColumnStyle.Size.ToUnit(6);
                        else
                            (rowCol as ExcelColumn).Width = (int)rowColumnStyle.Size.ToUnit(8);
                    if (rowColumnStyle.PageBreak)
                        if (isRow)
                            (pageBreakColl as HorizontalPageBreakCollection).Add(index);
                        else
                            (pageBreakColl as VerticalPageBreakCollection).Add(index);

                }
                // The outline level is the group depth when the element was read, so items inside
                // two nested groups get 2.
                rowCol.OutlineLevel = outlineLevel;
            }
            return countRepeat;
        }

        //returns the count of read column cells
        private int ReadTableCell(ExtendedXmlTextReader reader, ExcelWorksheet ws, int fromRowIndex, int toRowIndex, int columnIndex, List<DelayedPicture> delayedPictureCollection)
        {
            // Fills one table-cell into each row covered by the last table-row and each repeated
            // column. Only the first target cell has its formula, typed value and content parsed;
            // the rest copy its value, hyperlink, comment and formula. Each cell gets its own
            // style choice.
            OdsStyle style = GetStyle(reader, StyleFamily.TableCell);

            int colRepeat = Utilities.GetOptAttrInt32(reader, "table:number-columns-repeated", 1);
            // colRepeat is what the caller advances ci by; repeateCell is how many columns are
            // actually written, clamped by CalculateRepeating.
            int repeateCell = CalculateRepeating(false, columnIndex, colRepeat);

            //merge cells
            int colSpan = Utilities.GetOptAttrInt32(reader, "table:number-columns-spanned", 1);
            int rowSpan = Utilities.GetOptAttrInt32(reader, "table:number-rows-spanned", 1);
            // A span of more than one column or row merges a range starting at this cell, with
            // colSpan and rowSpan passed to GetSubrangeRelative in that order.
            if (colSpan > 1 || rowSpan > 1)
            {
                if (fromRowIndex - toRowIndex > 0 || colRepeat > 1)
                    throw new SpreadsheetException("An unknown scenario has happened. Unable to parse file.");

                ws.Cells.GetSubrangeRelative(fromRowIndex, columnIndex, colSpan, rowSpan).Merged = true;
            }

            ExcelCell cellBase = null;
            for (int i = fromRowIndex; i <= toRowIndex; i++)
                for (int c = columnIndex; c < columnIndex + repeateCell; c++)
                {
                    // Style priority is the cell's own style, if it has cell-level properties,
                    // then a non-default row style, then a non-default column style. A named cell
                    // style without cell-level properties leaves the cell's style as it was.
                    ExcelCell currentCell = ws.Cells[i, c];
                    //style
                    if (style != null)
                    {
                        if (style.CellStyle != null)
                            currentCell.Style = style.CellStyle;
                    }
                    else if (!ws.Rows[i].IsStyleDefault) //Because default styles can't be applyed from the content xml
                        currentCell.Style = ws.Rows[i].Style;
                    else if (!ws.Columns[c].IsStyleDefault)
                        currentCell.Style = ws.Columns[c].Style;

                    //value and content, only for the fist
                    if (cellBase == null)
                    {
                        cellBase = currentCell;
                        // The formula is kept from its first '=' on, so a namespace prefix is
                        // dropped: "of:=SUM([.A1:.A2])" becomes "=SUM([.A1:.A2])".
                        string formula = reader.GetAttribute("table:formula");
                        bool isThereFormula = !String.IsNullOrEmpty(formula);
                        if (isThereFormula)
                            currentCell.Formula = formula.Substring(formula.IndexOf('='));

                        string officeValueType = reader.GetAttribute("office:value-type");
                        // Paragraph text is used when display values are requested, when the type
                        // attribute is missing, or for strings. Otherwise the typed attribute is
                        // parsed and the paragraphs are not read as the value.
                        bool readValueFromText = readDisplayValues || officeValueType == null || officeValueType == "string";
                        //Values can be read from attributes, or content element
                        if (!readValueFromText)
                        {
                            object value = ReadValue(reader, officeValueType);
                            //date and time is double without formula and DateTime with formula
                            if (isThereFormula && value is DateTime)
                                value = XLSFileWriter.GetEncodedDateTime((DateTime)value, excelFile.Use1904DateSystem);
                            currentCell.Value = value;
                        }

                        // Content is read once, for the first target cell, with fromRowIndex as
                        // the row any in-cell picture is anchored to.
                        ReadTableCellContent(reader, currentCell, fromRowIndex, columnIndex, readValueFromText, delayedPictureCollection, ws);
                    }
                    //first value, content, formula and style are copied
                    else
                    {
                        // Later cells copy the first cell's value, and its hyperlink, comment and
                        // formula when it has them.
                        currentCell.Value = cellBase.Value;
                        if (cellBase.HasHyperlink)
                            currentCell.Hyperlink = cellBase.Hyperlink;
                        if (cellBase.HasComment)
                            currentCell.Comment = cellBase.Comment;
                        if (cellBase.Formula != null)
                            currentCell.Formula = cellBase.Formula;

                    }
                }
            // Returns the declared repeat, not the clamped count.
            return colRepeat;
        }

        /// <summary>
        /// Reads the children of one table-cell: comments, paragraphs and in-cell frames.
        /// Paragraphs are joined with CRLF, so "a" and "b" give "a\r\nb". The joined text becomes
        /// the value only when text reading is on and the text is not empty.
        /// </summary>
        private void ReadTableCellContent(ExtendedXmlTextReader reader, ExcelCell currentCell, int rowIndex, int columnIndex, bool readValueFromText, List<DelayedPicture> delayedPictureCollection, ExcelWorksheet ws)
        {
            // Set after the first paragraph, so the separator goes only before later ones.
            bool isFirtParagraph = false;
            string valueFromText = string.Empty;

            while (reader.ReadNextElementUntil("table:table-cell"))
                switch (reader.Name)
                {
                    case "office:annotation":
                        currentCell.Comment = ReadAnnotation(reader, ws);
                        break;

                    case "text:p":
                        // With typed values the paragraphs are skipped here, and since
                        // ReadParagraph is not called, hyperlinks inside them are not read either.
                        if (!readValueFromText)
                            break;
                        if (isFirtParagraph)
                            valueFromText += "\r\n";
                        else
                            isFirtParagraph = true;
                        valueFromText += ReadParagraph(reader, currentCell);
                        break;

                    case "draw:frame":
                        // A frame inside a cell is anchored to this cell's row and column.
                        ReadDrawFrame(reader, currentCell.Parent, rowIndex, columnIndex, delayedPictureCollection);
                        break;

                }

            if (readValueFromText && !string.IsNullOrEmpty(valueFromText))
                currentCell.Value = valueFromText;
        }

        /// <summary>
        /// Turns a draw:frame into pictures. Given a row and column, the frame is anchored to that
        /// cell with svg:x and svg:y as offsets in it; it is added at once if
        /// table:end-cell-address names the end cell, and deferred otherwise. With -1 indices the
        /// position comes from draw:transform or svg:x and svg:y, and the picture is always
        /// deferred.
        /// </summary>
        private void ReadDrawFrame(ExtendedXmlTextReader reader, ExcelWorksheet ws, int rowIndex, int columnIndex, List<DelayedPicture> delayedPictureCollection)
        {
            AnchorCell topLeftAnchor = null, bottomRightAnchor = null;
            Rectangle rectangle = new Rectangle();
            // Width and height use unit index 3 for both kinds of frame, while cell offsets use
            // unit index 9.
            rectangle.Width = (int)ReadUnitAttribute(reader, "svg:width", 0, 3);
            rectangle.Height = (int)ReadUnitAttribute(reader, "svg:height", 0, 3);

            if (rowIndex != -1 && columnIndex != -1)
            {
                rectangle.X = (int)ReadUnitAttribute(reader, "svg:x", 0, 9);
                rectangle.Y = (int)ReadUnitAttribute(reader, "svg:y", 0, 9);
                topLeftAnchor = new AnchorCell(ws.Columns[columnIndex], ws.Rows[rowIndex], (long)rectangle.X, (long)rectangle.Y);
                string oooEndCell = reader.GetAttribute("table:end-cell-address");
                if (oooEndCell != null)
                {
                    double endX = ReadUnitAttribute(reader, "table:end-x", 0, 9);
                    double endY = ReadUnitAttribute(reader, "table:end-y", 0, 9);
                    TableCellAddressParser addr = new TableCellAddressParser(oooEndCell);
                    int bottomRightRowIndex, bottomRightColumnIndex;
                    // Only the top-left cell of the parsed end address is used, turned into row
                    // and column indices.
                    CellRange.PositionToRowColumn(addr.TopLeftCell, out bottomRightRowIndex, out bottomRightColumnIndex);
                    bottomRightAnchor = new AnchorCell(ws.Columns[bottomRightColumnIndex], ws.Rows[bottomRightRowIndex], (int)endX, (int)endY);
                }
            }
            else
            {
                string transform = reader.GetAttribute("draw:transform");
                if (transform != null)
                    rectangle = ParseTransformAttribute(rectangle, transform);
                else
                {
                    rectangle.X = (int)ReadUnitAttribute(reader, "svg:x", 0, 3);
                    rectangle.Y = (int)ReadUnitAttribute(reader, "svg:y", 0, 3);
                }
            }
            // Every draw:image in the frame becomes a picture at the same position; images without
            // xlink:href are skipped.
            while (reader.ReadNextElementUntil("draw:frame"))
                if (reader.Name == "draw:image")
                {
                    string href = reader.GetAttribute("xlink:href");
                    if (href != null)
                    {
                        MemoryStream stream;
                        // Cached by href, so repeated references reuse one MemoryStream; the
                        // package path is the href with a slash in front.
                        if (pictureStreamStorage.ContainsKey(href))
                            stream = pictureStreamStorage[href];
                        else
                        {
                            Stream part = builder.GetPart("/" + href);
                            stream = Utilities.CopyStreamToMemoryStream(part);
                            pictureStreamStorage.Add(href, stream);
                        }
                        if (rowIndex != -1 && columnIndex != -1)
                        {
                            // The picture format is derived from the href's file name in every
                            // branch.
                            if (bottomRightAnchor != null)
                                ws.Pictures.Add(
                                    stream,
                                    PositioningMode.Move,
                                    topLeftAnchor,
                                    bottomRightAnchor,
                                    ExcelPicture.GetExcelPictureFormatFromFileName(href));
                            else
                                delayedPictureCollection.Add(new DelayedPicture(
                                    stream,
                                    topLeftAnchor,
                                    rectangle,
                                    ExcelPicture.GetExcelPictureFormatFromFileName(href)));
                        }
                        else
                            delayedPictureCollection.Add(new DelayedPicture(
                                stream,
                                rectangle,
                                ExcelPicture.GetExcelPictureFormatFromFileName(href)));

                    }
                }
        }

        /// <summary>
        /// Reads X and Y from the translate term of draw:transform with a small state machine: j is
        /// 0 before translate, 1 while waiting for X, and 2 while waiting for Y. Example: "rotate
        /// (0) translate (1cm 2cm)" yields 1cm and 2cm as the first non-empty tokens after
        /// translate, setting X and Y with unit index 3.
        /// </summary>
        private static Rectangle ParseTransformAttribute(Rectangle rect, string transform)
        {
            int j = 0; //condition variable
            // Splitting on both brackets and spaces leaves empty tokens, which states 1 and 2 pass
            // over.
            string[] splitedTransform = transform.Split(new char[] { '(', ' ', ')' });
            for (int i = 0; i < splitedTransform.Length; i++)
                switch (j)
                {
                    case 0:
                        if (splitedTransform[i] == "translate")
                            j = 1;
                        break;
                    case 1:
                        if (!string.IsNullOrEmpty(splitedTransform[i]) && splitedTransform[i] != "(")
                        {
                            rect.X = (int)new OdsSize(splitedTransform[i]).ToUnit(3);
                            j = 2;
                        }
                        break;
                    case 2:
                        if (!string.IsNullOrEmpty(splitedTransform[i]))
                        {
                            rect.Y = (int)new OdsSize(splitedTransform[i]).ToUnit(3);
                            // Moving i past the end stops the loop once Y is read, so any later
                            // terms are ignored.
                            i = splitedTransform.Length;
                        }
                        break;
                }
            // Width and height of the input rectangle are kept; without a translate term, X and Y
            // stay as they came in.
            return rect;
        }

        /// <summary>
        /// Clamps a repeat so it stops at 65536 rows or 256 columns. Examples: row index 65530 with
        /// a wish of 10 gives 6, and column index 250 with a wish of 2 gives 2.
        /// </summary>
        private static int CalculateRepeating(bool isRow, int index, int repeateCountWish)
        {
            int maxIndex = isRow ? 65536 : 256;
            int cntRepeat = index + repeateCountWish <= maxIndex ? repeateCountWish :
                ((index >= maxIndex) ? repeateCountWish : maxIndex - index);
            return cntRepeat;
        }

        /// <summary>
        /// Parses the value attribute that matches office:value-type. Types not listed return null,
        /// and parse failures propagate as exceptions.
        /// </summary>
        private static object ReadValue(ExtendedXmlTextReader reader, string cellType)
        {
            object result = null;
            switch (cellType)
            {
                case "float":
                case "percentage":
                    string value = reader.GetAttribute("office:value");
                    switch (value) //case for XML Disasters Recovery tool
                    {
                        case "1.#INF":
                            // This infinity text is kept as a string value instead of being parsed
                            // as a number.
                            result = value;
                            break;
                        default:
                            // Parsed with invariant culture and NumberStyles.Float, so "1.5E3"
                            // reads as 1500 before being handed to TryCastingToInt.
                            result = Utilities.TryCastingToInt(double.Parse(
                                                        value,
                                                        NumberStyles.Float,
                                                        CultureInfo.InvariantCulture));
                            break;
                    }
                    break;
                case "currency":
                    // Currency reads office:value like float, without the infinity case.
                    result = Utilities.TryCastingToInt(double.Parse(
                                                reader.GetAttribute("office:value"),
                                                NumberStyles.Float,
                                                CultureInfo.InvariantCulture));
                    break;
                case "date":
                    // The date text is parsed with invariant culture and kept as a DateTime.
                    result = DateTime.Parse(reader.GetAttribute("office:date-value"), CultureInfo.InvariantCulture);
                    break;
                case "time":
                    // Time values are durations, turned into a DateTime by
                    // GetDateTimeFromDurationString.
                    result = GetDateTimeFromDurationString(reader.GetAttribute("office:time-value"));
                    break;
                case "boolean":
                    // bool.Parse accepts true or false in any letter case and throws on other
                    // text.
                    result = bool.Parse(reader.GetAttribute("office:boolean-value"));
                    break;
            }
            return result;
        }

        /// <summary>
        /// Walks a duration, collecting digits and applying them when a unit letter arrives,
        /// starting from the default DateTime. M means months before T and minutes after it.
        /// Example: PT12H30M15S adds 12 hours, 30 minutes and 15 seconds, giving 12:30:15 on the
        /// default date.
        /// </summary>
        private static DateTime GetDateTimeFromDurationString(string duration)
        {
            bool isDatePartHere = false;
            DateTime date = new DateTime();
            string s = string.Empty;
            foreach (char c in duration)
                switch (c)
                {
                    case 'D':
                        date = date.AddDays(double.Parse(s, CultureInfo.InvariantCulture));
                        s = string.Empty;
                        break;
                    case 'H':
                        date = date.AddHours(double.Parse(s, CultureInfo.InvariantCulture));
                        s = string.Empty;
                        break;
                    case 'M':
                        if (isDatePartHere)
                            date = date.AddMinutes(double.Parse(s, CultureInfo.InvariantCulture));
                        else
                            date = date.AddMonths(int.Parse(s, CultureInfo.InvariantCulture));
                        s = string.Empty;
                        break;
                    case 'S':
                        date = date.AddSeconds(double.Parse(s, CultureInfo.InvariantCulture));
                        s = string.Empty;
                        break;
                    case 'T':
                        isDatePartHere = true;
                        break;
                    case 'Y':
                        date = date.AddYears(int.Parse(s, CultureInfo.InvariantCulture));
                        s = string.Empty;
                        break;
                    default:
                        // Characters that are neither digits nor the unit letters above, such as
                        // P, are dropped.
                        if (Char.IsNumber(c))
                            s += c;
                        break;
                }

            return date;
        }

        /// <summary>
        /// Builds a comment from office:annotation: office:display sets its visibility, dc:creator
        /// its author, and paragraphs joined by CRLF its text.
        /// </summary>
        private ExcelComment ReadAnnotation(ExtendedXmlTextReader reader, ExcelWorksheet ws)
        {
            ExcelComment comment = new ExcelComment(ws);
            string commentVisibility = reader.GetAttribute("office:display");
            comment.Shape = new CommentShape();
            if (commentVisibility != null)
                comment.IsVisible = Convert.ToBoolean(commentVisibility, CultureInfo.InvariantCulture);

            bool isFirtParagraph = false;
            string content = "";
            while (reader.ReadNextElementUntil("office:annotation"))
                switch (reader.Name)
                {
                    case "dc:creator":
                        comment.Author = (string)reader.ExtendedReadElementContentAsType(typeof(string));
                        break;

                    case "text:p":
                        if (isFirtParagraph)
                            content += "\r\n";
                        else
                            isFirtParagraph = true;
                        // No cell is passed, so links inside a comment keep only their text.
                        content += ReadParagraph(reader, null);
                        break;
                }

            comment.Text = content;
            return comment;
        }

        /// <summary>
        /// Returns the joined text nodes of one text:p, including text inside spans and links, and
        /// an empty string for an empty element. A text:a link is read into the cell's hyperlink
        /// only while that hyperlink has no Location, so the first link in the cell wins.
        /// </summary>
        private string ReadParagraph(ExtendedXmlTextReader reader, ExcelCell currentCell)
        {
            string res = "";
            if (reader.IsEmptyElement)
                return res;

            // Stops at the next node named text:p, which is this paragraph's end tag.
            while (reader.Read() && reader.Name != "text:p")
                if (reader.NodeType == XmlNodeType.Text)
                    res += reader.Value;
                else if ((reader.Name == "text:a")
                    && reader.NodeType == XmlNodeType.Element
                    && currentCell != null
                    && string.IsNullOrEmpty(currentCell.Hyperlink.Location))
                    ReadHyperlink(reader, currentCell);

            return res;
        }

        /// <summary>
        /// Sets the cell's hyperlink from xlink:href. A leading # marks an internal target, turned
        /// into Sheet!Cell form. Any other target is external, with one leading ../ removed, so
        /// "../book.ods" becomes "book.ods".
        /// </summary>
        private void ReadHyperlink(ExtendedXmlTextReader reader, ExcelCell currentCell)
        {
            SpreadsheetHyperlink currentHyperlink = currentCell.Hyperlink;
            //hyperlink
            string attrValue = reader.GetAttribute("xlink:href");
            if (!string.IsNullOrEmpty(attrValue))
            {
                if (attrValue[0] == '#')
                {
                    // is Internal
                    attrValue = attrValue.Substring(1);
                    // "#Sheet2!B3" is parsed with ! as separator and "#Sheet2.B3" with the
                    // parser's default; both fall back to A1 when no cell is found.
                    if (attrValue.Contains("!"))
                    {
                        TableCellAddressParser parser = new TableCellAddressParser(attrValue, '!');
                        currentHyperlink.Location = parser.SheetName + "!" + (string.IsNullOrEmpty(parser.TopLeftCell) ? "A1" : parser.TopLeftCell);
                    }
                    else if (attrValue.Contains("."))
                    {
                        TableCellAddressParser parser = new TableCellAddressParser(attrValue);
                        currentHyperlink.Location = parser.SheetName + "!" + (string.IsNullOrEmpty(parser.TopLeftCell) ? "A1" : parser.TopLeftCell);
                    }
                    else
                    {
                        // We need to determine if this is locat cell reference. If not we should append current sheet name..
                        bool isLocal;
                        // A bare name is tried as a cell position. isLocal comes from that call,
                        // or is true when it throws, which treats the name as a sheet name.
                        try
                        {
                            int row, column;
                            CellRange.PositionToRowColumn(attrValue, out row, out column, out isLocal);
                        }
                        catch
                        {
                            isLocal = true;
                        }

                        if (isLocal)
                        {
                            // Bare names are stored as they are and completed by
                            // SheetHyperlinkReparator once all sheet names are known.
                            currentHyperlink.Location = attrValue; // We will append !A1 laiter..
                            hyperlinkReparation.AddLocalHyperlink(currentHyperlink);
                        }
                        else
                        {
                            // Otherwise the current sheet's name is put in front of the cell
                            // reference.
                            currentHyperlink.Location = currentCell.Parent.Name + "!" + attrValue;
                        }

                    }
                }
                else
                {
                    if (attrValue.IndexOf("../") == 0)
                        currentHyperlink.Location = attrValue.Substring(3);
                    else
                        currentHyperlink.Location = attrValue;// else its full url hyperlink..

                    // Every href without a leading # is marked as external.
                    currentHyperlink.IsExternal = true;
                }
            }
        }

        /// <summary>
        /// Holds hyperlinks whose location is only a name until all sheets are loaded, then appends
        /// !A1 to those that match a sheet name; the others are left unchanged.
        /// </summary>
        private class SheetHyperlinkReparator
        {
            // Storage used to store hyperlinks without sheet identifier ("!A1" - attach A1 if referenced worksheet exist)
            private List<SpreadsheetHyperlink> localHyperlinks = new List<SpreadsheetHyperlink>();

            public void AddLocalHyperlink(SpreadsheetHyperlink localHyperlink)
            {
                this.localHyperlinks.Add(localHyperlink);
            }

            public void RepairSheetHyperlinks(ExcelWorksheetCollection worksheets)
            {
                string[] sheetNames = worksheets.SheetNames;
                // Sorting with the default comparer lets BinarySearch, which uses the same
                // comparer, find exact sheet names.
                Array.Sort(sheetNames);

                foreach (SpreadsheetHyperlink hyperlink in localHyperlinks)
                    if (Array.BinarySearch(sheetNames, hyperlink.Location) >= 0)
                        hyperlink.Location += "!A1"; // Add !A1, so it in the end don't look like a link to worksheet.
            }
        }

        /// <summary>
        /// Each table:named-range becomes a named range on the sheet named in its address, which
        /// must already exist from an earlier table:table. Other named expressions are ignored.
        /// </summary>
        private void ReadNamedExpressions(ExtendedXmlTextReader reader)
        {
            while (reader.ReadNextElementUntil("table:named-expressions"))
                if (reader.Name == "table:named-range")
                {
                    string range = reader.GetAttribute("table:cell-range-address");
                    TableCellAddressParser addr = new TableCellAddressParser(range);
                    ExcelWorksheet ws = excelFile.Worksheets[addr.SheetName];
                    ws.NamedRanges.Add(
                        null,
                        reader.GetAttribute("table:name"),
                        ws.Cells.GetSubrange(addr.TopLeftCell, addr.BottomRightCell),
                        true);
                }
        }

        /// <summary>
        /// settings.xml is optional: any exception from GetPart counts as a missing part, and the
        /// settings step is skipped.
        /// </summary>
        private void ReadSettings()
        {
            Stream stream;
            try { stream = builder.GetPart(SettingsXml); }
            catch { return; }
            using (stream)
            using (ExtendedXmlTextReader reader = new ExtendedXmlTextReader(stream))
                while (reader.ReadNextElementUntil("office:document-settings"))
                    if (reader.Name == "config:config-item-set")
                        switch (reader.GetAttribute("config:name"))
                        {
                            case "ooo:view-settings":
                                ReadViewSettings(reader);
                                break;
                            case "ooo:configuration-settings":
                                ReadSettingsConfiguration(reader);
                                break;
                        }
        }

        /// <summary>
        /// Applies document-wide view items to every sheet and hands the per-sheet Tables map to
        /// ReadViewSettingsForTables. It runs after the content is read, so the sheets exist.
        /// </summary>
        private void ReadViewSettings(ExtendedXmlTextReader reader)
        {
            while (reader.ReadNextElementUntil("config:config-item-set"))
                if (reader.Name == "config:config-item-map-named" && reader.GetAttribute("config:name") == "Tables")
                    ReadViewSettingsForTables(reader);
                else if (reader.Name == "config:config-item")
                    switch (reader.GetAttribute("config:name"))
                    {
                        case "ShowPageBreakPreview":
                            bool showPageBreakPreview = (bool)reader.ExtendedReadElementContentAsType(typeof(bool));
                            foreach (ExcelWorksheet item in excelFile.Worksheets)
                                item.ViewOptions.ShowInPageBreakPreview = showPageBreakPreview;
                            break;
                        case "ActiveTable":
                            string tableName = (string)reader.ExtendedReadElementContentAsType(typeof(string));
                            // The active sheet is looked up by the name stored in the settings.
                            excelFile.Worksheets.ActiveWorksheet = excelFile.Worksheets[tableName];
                            break;
                        case "IsOutlineSymbolsSet":
                            bool showOutLineSymbols = (bool)reader.ExtendedReadElementContentAsType(typeof(bool));
                            // This is not a sheet setting by standerd, but is used in OOo..
                            foreach (ExcelWorksheet item in excelFile.Worksheets)
                                item.ViewOptions.ShowOutlineSymbols = showOutLineSymbols;
                            break;
                    }
        }

        /// <summary>
        /// Each map entry is named after a sheet and holds that sheet's view items.
        /// </summary>
        private void ReadViewSettingsForTables(ExtendedXmlTextReader reader)
        {
            while (reader.ReadNextElementUntil("config:config-item-map-named"))
                if (reader.Name == "config:config-item-map-entry")
                    ReadViewSettingsForTable(reader);
        }

        /// <summary>
        /// Reads one sheet's view items into locals first, then sets the first visible cell and the
        /// panes, because the pane values depend on several items together.
        /// </summary>
        private void ReadViewSettingsForTable(ExtendedXmlTextReader reader)
        {
            ExcelWorksheet ws = excelFile.Worksheets[reader.GetAttribute("config:name")];
            ExcelViewOptions vo = ws.ViewOptions;

            PanesState? panesState = null;
            PanePosition activePane = PanePosition.BottomRight;
            int offsetSplittedVerticaly = 0;
            int offsetSplittedHorizontaly = 0;
            int firstColumn = 0;
            int firstRow = 0;
            int lastColumn = 0;
            int lastRow = 0;

            // Both outline button flags are cleared for every sheet that has view settings, before
            // any item is read.
            vo.OutlineColumnButtonsRight = false;
            vo.OutlineRowButtonsBelow = false;
            while (reader.ReadNextElementUntil("config:config-item-map-entry"))
                if (reader.Name == "config:config-item")
                    switch (reader.GetAttribute("config:name"))
                    {
                        case "ZoomValue":
                            vo.Zoom = (int)reader.ExtendedReadElementContentAsType(typeof(int));
                            break;
                        case "PageViewZoomValue":
                            vo.PageBreakViewZoom = (int)reader.ExtendedReadElementContentAsType(typeof(int));
                            break;

                        case "HorizontalSplitMode":
                        case "VerticalSplitMode":
                            // The horizontal and vertical modes share one state. 1 means split and
                            // 2 frozen; any other value leaves the state as it was, so the last
                            // mode read of 1 or 2 wins.
                            int parsedValue = (int)reader.ExtendedReadElementContentAsType(typeof(int));
                            switch (parsedValue)
                            {
                                case 1:
                                    panesState = PanesState.Split;
                                    break;
                                case 2:
                                    panesState = PanesState.Frozen;
                                    break;
                            }
                            break;

                        case "HorizontalSplitPosition":
                            // HorizontalSplitPosition is kept as the left split and
                            // VerticalSplitPosition as the top split.
                            offsetSplittedVerticaly = (int)reader.ExtendedReadElementContentAsType(typeof(int));
                            break;

                        case "VerticalSplitPosition":
                            offsetSplittedHorizontaly = (int)reader.ExtendedReadElementContentAsType(typeof(int));
                            break;

                        case "ActiveSplitRange":
                            int activeSplit = (int)reader.ExtendedReadElementContentAsType(typeof(int));
                            // Values 0 to 3 map to top-left, top-right, bottom-left and
                            // bottom-right; any other value keeps the bottom-right default.
                            switch (activeSplit)
                            {
                                case 0:
                                    activePane = PanePosition.TopLeft;
                                    break;
                                case 1:
                                    activePane = PanePosition.TopRight;
                                    break;
                                case 2:
                                    activePane = PanePosition.BottomLeft;
                                    break;
                                case 3:
                                    activePane = PanePosition.BottomRight;
                                    break;
                            }
                            break;

                        case "PositionLeft":
                            firstColumn = (int)reader.ExtendedReadElementContentAsType(typeof(int));
                            break;

                        case "PositionRight":
                            lastColumn = (int)reader.ExtendedReadElementContentAsType(typeof(int));
                            break;

                        case "PositionTop":
                            firstRow = (int)reader.ExtendedReadElementContentAsType(typeof(int));
                            break;

                        case "PositionBottom":
                            lastRow = (int)reader.ExtendedReadElementContentAsType(typeof(int));
                            break;
                    }

            ws.firstVisibleColumn = firstColumn;

            if (panesState == null)
                ws.firstVisibleRow = lastRow;
            else
            {
                ws.firstVisibleRow = firstRow;

                // Frozen panes count cells past the first visible one, so a split position of 5
                // with PositionLeft 2 gives 3. Split panes convert the position from unit index 3
                // to 4 and multiply it by 20.
                float leftSplit = panesState == PanesState.Frozen ?
                                   (float)(offsetSplittedVerticaly - firstColumn) :
                                   (float)(new OdsSize(offsetSplittedVerticaly, 3).ToUnit(4) * 20);
                float topSplit = panesState == PanesState.Frozen ?
                    (float)(offsetSplittedHorizontaly - firstRow) :
                    (float)(new OdsSize(offsetSplittedHorizontaly, 3).ToUnit(4) * 20);
                // The bottom-right pane's top-left cell comes from PositionBottom and
                // PositionRight.
                ws.Panes = new WorksheetPanes(panesState.Value, leftSplit, topSplit, CellRange.RowColumnToPosition(lastRow, lastColumn), activePane);
            }
        }

        /// <summary>
        /// Applies three configuration items to every loaded sheet; elements without a matching
        /// config:name fall through.
        /// </summary>
        private void ReadSettingsConfiguration(ExtendedXmlTextReader reader)
        {
            while (reader.ReadNextElementUntil("config:config-item-set"))
                switch (reader.GetAttribute("config:name"))
                {
                    case "ShowZeroValues":
                        bool showZeroValues = (bool)reader.ExtendedReadElementContentAsType(typeof(bool));
                        foreach (ExcelWorksheet item in excelFile.Worksheets)
                            item.ViewOptions.ShowZeroValues = showZeroValues;
                        break;
                    case "HasColumnRowHeaders":
                        bool showRowColHeaders = (bool)reader.ExtendedReadElementContentAsType(typeof(bool));
                        foreach (ExcelWorksheet item in excelFile.Worksheets)
                            item.ViewOptions.ShowSheetHeaders = showRowColHeaders;
                        break;
                    case "ShowGrid":
                        bool showGridLines = (bool)reader.ExtendedReadElementContentAsType(typeof(bool));
                        foreach (ExcelWorksheet item in excelFile.Worksheets)
                            item.ViewOptions.ShowGridLines = showGridLines;
                        break;
                }
        }

        private void ReadMeta()
        {
            // meta.xml is optional; it is loaded into an XmlDocument only when the package lists
            // the part.
            Stream metaStream = builder.Parts.ContainsKey(MetaXml) ? builder.GetPart(MetaXml) : null;
            if (metaStream != null)
            {
                XmlDocument metaDoc = new XmlDocument();
                metaDoc.Load(metaStream);
                ParseMetaDoc(metaDoc);
            }
        }

        /// <summary>
        /// Maps the last office:meta child of the root element onto built-in and custom document
        /// properties; with no such child nothing changes.
        /// </summary>
        private void ParseMetaDoc(XmlDocument doc)
        {
            XmlNode metaNode = null;
            foreach (XmlNode node in doc.DocumentElement.ChildNodes)
                if (node.Name == "office:meta")
                    metaNode = node;
            if (metaNode == null)
                return;

            DocumentProperties dp = excelFile.DocumentProperties;
            var bip = dp.BuiltIn;
            var cp = dp.Custom;
            string keywords = string.Empty;
            foreach (XmlNode node in metaNode.ChildNodes)
                switch (node.Name)
                {
                    case "meta:initial-creator":
                        // initial-creator becomes the author and dc:creator the person who last
                        // saved.
                        bip[BuiltInDocumentProperties.Author] = node.InnerText;
                        break;
                    case "dc:creator":
                        bip[BuiltInDocumentProperties.LastSavedBy] = node.InnerText;
                        break;
                    case "dc:title":
                        bip[BuiltInDocumentProperties.Title] = node.InnerText;
                        break;
                    case "dc:subject":
                        bip[BuiltInDocumentProperties.Subject] = node.InnerText;
                        break;
                    case "meta:keyword":
                        // Keywords build up joined by comma and space, so "x" then "y" give "x,
                        // y".
                        keywords += string.Format("{0}{1}", (!string.IsNullOrEmpty(keywords) ? ", " : string.Empty), node.InnerText);
                        break;
                    case "dc:description":
                        bip[BuiltInDocumentProperties.Comments] = node.InnerText;
                        break;
                    case "meta:user-defined":
                        XmlAttribute attr = node.Attributes["meta:name"];
                        if (attr != null)
                            cp[attr.Value] = node.InnerXml;
                        break;
                }
            if (!string.IsNullOrEmpty(keywords))
                bip[BuiltInDocumentProperties.Keywords] = keywords;
            if (preserveTemplate)
                ((OdsExcelFilePreservationData)excelFile.Tag).MetaDocument = doc;
        }

        private void PreserveUnsupportedFiles(OdsExcelFilePreservationData preservationTag)
        {
        }

        /// <summary>
        /// A master page that resolves its page layout lazily from the shared style storage.
        /// PrintOptions returns null without a layout name and throws when the named layout was
        /// never stored.
        /// </summary>
        private class ExtendedOdsMasterStyle : OdsMasterStyle
        {
            private OdsStyleStorage styleStorage;

            public ExtendedOdsMasterStyle(string styleName, OdsStyleStorage styleStorage)
            {
                this.styleStorage = styleStorage;
            }

            public ExcelPrintOptions PrintOptions
            {
                get
                {
                    return PageLayoutName == null ? null : styleStorage.PageLayoutStyles[PageLayoutName];
                }
            }
        }

        /// <summary>
        /// AutomaticStyles uses family:name keys, and FontFace maps a face name to its family name.
        /// MasterStyles and PageLayoutStyles are keyed by master page and page layout names.
        /// </summary>
        private class OdsStyleStorage
        {
            public Dictionary<string, OdsStyle> AutomaticStyles = new Dictionary<string, OdsStyle>();
            public Dictionary<string, string> FontFace = new Dictionary<string, string>();
            public Dictionary<string, ExtendedOdsMasterStyle> MasterStyles = new Dictionary<string, ExtendedOdsMasterStyle>();
            public Dictionary<string, ExcelPrintOptions> PageLayoutStyles = new Dictionary<string, ExcelPrintOptions>();
        }

        /// <summary>
        /// A picture held until the sheet's rows are read. A null TopLeftCell means it is placed by
        /// its rectangle; otherwise the rectangle supplies only the size passed to
        /// GetBottomRightAnchor.
        /// </summary>
        private struct DelayedPicture
        {
            public MemoryStream stream;
            public Rectangle rectangle;
            public ExcelPictureFormat format;
            public AnchorCell TopLeftCell;

            public DelayedPicture(MemoryStream stream, AnchorCell topLeftCell, Rectangle rectangle, ExcelPictureFormat format)
                : this(stream, rectangle, format)
            {
                TopLeftCell = topLeftCell;
            }

            public DelayedPicture(MemoryStream stream, Rectangle rectangle, ExcelPictureFormat format)
            {
                this.stream = stream;
                this.rectangle = rectangle;
                this.format = format;
                TopLeftCell = null;
            }
        }

        /// <summary>
        /// Drops the first character, the # of the colour text, before parsing, so "#336699" is
        /// parsed as "336699".
        /// </summary>
        private static Color GetColorFromArgbString(string argbColor)
        {
            return Utilities.RgbStringToColor(argbColor.Substring(1));
        }

        /// <summary>
        /// Rounds both sides after conversion with unit index 1 and puts the smaller first, so
        /// portrait and landscape sizes match the same PaperSizes row. Returns that row's third
        /// value, or 0 if no row matches exactly.
        /// </summary>
        private static int GetPaperSize(OdsSize odsWidth, OdsSize odsHeight)
        {
            int width = (int)Math.Round(odsWidth.ToUnit(1)), height = (int)Math.Round(odsHeight.ToUnit(1));
            if (width > height)
                Utilities.Swap<int>(ref width, ref height);
            var paperSizes = OdsDirector.PaperSizes;
            for (int i = 0; i < paperSizes.GetLength(0); i++)
                if (paperSizes[i, 0] == width && paperSizes[i, 1] == height)
                    return paperSizes[i, 2];
            return 0;
        }
    }
}
