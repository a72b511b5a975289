/*
 * Reads one worksheet element of an XML spreadsheet document into a new sheet added to
 * Context.File. Read builds a fresh reader for each worksheet. ReadWorksheet adds the sheet first,
 * then passes the Names, WorksheetOptions, Table and PageBreaks children to their readers in
 * document order. Columns, rows and cells without an Index attribute follow the previous element,
 * using running 1-based counters passed by ref. One ExpressionContext is created lazily and reused
 * for named ranges and cell formulas. A formula is rewritten only when it contains references to
 * another file.
 */
using System;
using GemBox.OpenXml.Xml;

namespace GemBox.Spreadsheet.SpreadsheetML {
    internal sealed class SpreadsheetMLWorksheetReader
    {
        /// <summary>
        /// Sheet created by ReadWorksheet; it is null until then, so all other reader methods
        /// depend on ReadWorksheet running first.
        /// </summary>
        private ExcelWorksheet worksheet;

        internal SpreadsheetMLReadContext Context { get; set; }

        /// <summary>
        /// Created on first use by ReadNamedRange or GetFormulaWithExternalReferences and shared
        /// after that; the formula path points its caller and source cell at each formula cell.
        /// </summary>
        internal CalculationEngine.SpreadsheetExpressionContext ExpressionContext { get; set; } = null;

        /// <summary>
        /// Countdown checked for each cell. ReadCellData writes TrialString instead of the data
        /// while it is exactly 0. ReadCell decrements it in Unlimited1 mode and reseeds it from
        /// Context.Rnd.Next(10, 31) once it drops below 0. For example, it starts at 1, so the
        /// first affected cell brings it to 0 and gets TrialString; the next brings it to -1 and it
        /// is reseeded.
        /// </summary>
        private int trialVersionCounter = 1;

        private SpreadsheetMLWorksheetReader(SpreadsheetMLReadContext context){
            Context = context;
        }

        public static void Read(XElement worksheet, SpreadsheetMLReadContext context) {
            // A new instance per call means the counter and ExpressionContext start over for each
            // worksheet.
            new SpreadsheetMLWorksheetReader(context).ReadWorksheet(worksheet);
        }

        private void ReadWorksheet(XElement worksheet) {
            string name = worksheet["Name"];
            // The sheet must exist before children are read, because named ranges take their scope
            // from its index.
            this.worksheet = Context.File.Worksheets.Add(SheetType.Worksheet, name);
            this.worksheet.ViewOptions.ShowColumnsFromRightToLeft = worksheet.AttributeAsBoolean("RightToLeft", false);

            foreach (XElement child in worksheet.Elements) {
                switch (child.Name) {
                    case "Names":
                        ReadNames(child);
                        break;
                    case "WorksheetOptions":
                        ReadOptions(child);
                        break;
                    case "Table":
                        ReadTable(child);
                        break;
                    case "PageBreaks":
                        ReadPageBreaks(child);
                        break;
                }
            }
        }

        private void ReadNames(XElement names) {
            foreach (XElement child in names.Elements)
                if (child.Name == "NamedRange")
                    ReadNamedRange(child);
        }

        private void ReadNamedRange(XElement namedRange) {
            string name = namedRange["Name"];
            string referencesTo = namedRange["RefersTo"];
            // Strips one leading '=', so '=R1C1' is parsed as 'R1C1'.
            if (referencesTo.StartsWith("="))
                referencesTo = referencesTo.Substring(1);

            // The new sheet's index becomes the scope of the defined name.
            int worksheetIndex = Context.File.Worksheets.IndexOf(this.worksheet);
            ExcelReferenceCollection references = ExcelReferenceCollection.Parse(Context.File, referencesTo, null, Context.ExcelReferenceReadContext);

            for (int i = 0; i < references.Count; i++)
            {
                ExcelReference reference = references[i];
                // Only constant-or-formula entries are examined; other reference types are kept as
                // parsed.
                if (reference.Type != ExcelReferenceType.ConstantOrFormula)
                {
                    continue;
                }

                if (ExpressionContext == null)
                {
                    // When a named range is the first to need the shared context, it is anchored
                    // on A1 of the first sheet.
                    ExpressionContext = new CalculationEngine.SpreadsheetExpressionContext(Context.File.Worksheets[0].Cells["A1"])
                    { ExcelReferenceReadContext = Context.ExcelReferenceReadContext };
                }

                var formula = (string)reference.Value;
                GemBox.CalculationEngine.Expressions.Expression parsedExpression;
                try
                {
                    // The '=' removed above is put back for the expression parser.
                    parsedExpression = ExpressionContext.Parser.Parse(@"=" + formula, ExpressionContext);
                }
                catch (CalculationEngine.SpreadsheetParserException)
                {
                    // A formula the parser rejects leaves parsedExpression null, and it is still
                    // passed to the external-reference check.
                    parsedExpression = null;
                }

                if (Context.ExpressionContainsExternalReferencesToAnotherFile(parsedExpression))
                {
                    // A formula that points to another file replaces its entry in the collection,
                    // rebuilt from the re-serialized expression.
                    references[i] = ExcelReference.FromConstantOrFormula(reference.excelFile, parsedExpression.ToString());
                }
            }

            int index = -1;
            // Unless HashFactorA - HashFactorB + 5 equals 155, the name is always added. When it
            // does equal 155, the name is added only for a sheet at index 0 to 4 or in Unlimited1
            // mode. Otherwise index stays -1 and nothing is stored.
            if (Context.File.HashFactorA - Context.File.HashFactorB + 5 == 155)
            {
                if (worksheetIndex < 5 || Context.Mode == ReadMode.Unlimited1)
                    index = Context.File.DefinedNames.AddDefinedName(name, null, worksheetIndex);
            }
            else
                index = Context.File.DefinedNames.AddDefinedName(name, null, worksheetIndex);

            // The index returned by AddDefinedName locates the new name so the parsed references
            // can be attached; -1 skips this.
            if (index >= 0)
                Context.File.DefinedNames[index].References = references;
        }

        private void ReadTable(XElement table) {
            // -1 marks an absent attribute; only positive values are applied.
            double defaultColumnWidth = table.AttributeAsDouble("DefaultColumnWidth", -1);
            double defaultRowHeight = table.AttributeAsDouble("DefaultRowHeight", -1);
            var style = table["StyleID"];

            if (defaultColumnWidth > 0)
                worksheet.SetDefaultColumnWidth(defaultColumnWidth, LengthUnit.Point);

            if (defaultRowHeight > 0)
                worksheet.DefaultRowHeight = (int) LengthUnitConverter.Convert(defaultRowHeight, LengthUnit.Point, LengthUnit.Twip);

            // Running 1-based positions, passed by ref so that unindexed Column and Row elements
            // follow the previous ones.
            int columnCount = 0, rowCount = 0;
            foreach (XElement child in table.Elements) {
                switch (child.Name) {
                    case "Column":
                        ReadColumn(child, ref columnCount);
                        break;
                    case "Row":
                        ReadRow(child, ref rowCount);
                        break;
                }
            }
        }

        private void ReadColumn(XElement column, ref int columnCount) {
            string style = column["StyleID"];
            bool autoFitWidth = column.AttributeAsBoolean("AutoFitWidth", false);
            bool hidden = column.AttributeAsBoolean("Hidden", false);
            // Without Index, the column comes right after the previous element's range. For
            // example, after Index=3 Span=2, columnCount is 5, so the next unindexed column is 6.
            int index = column.AttributeAsInt("Index", columnCount + 1);
            // Span counts the extra columns after the first, so 0 means a single column.
            int span = column.AttributeAsInt("Span", 0);
            double width = column.AttributeAsDouble("Width", -1);

            int digitWidth = -1;
            // Width in points is converted to device pixels, then to a column width using the
            // workbook's MaximumDigitWidth; without a width, -1 is passed on.
            if (width > 0)
                digitWidth = LengthUnitConverter.ToColumnWidthFromPixels(LengthUnitConverter.ConvertToDevicePixel(width, LengthUnit.Point), this.worksheet.Parent.MaximumDigitWidth);

            // Span is added, so a following unindexed column sits right after this element's
            // span.
            columnCount = index + span;

            var format = Context.StyleSheet[style];
            // Turns the 1-based index into the 0-based inclusive range index-1 to index+span-1,
            // passed together with MaxColumns - 1 from the write options limits, the negated
            // AutoFitWidth, hidden and the style format.
            worksheet.Columns.SetMultipleColumnsRows(index - 1, index + span - 1, SpreadsheetMLWriteOptions.LimitationsInternal.MaxColumns - 1,
                                                     !autoFitWidth, digitWidth, 0, false, hidden, format);
        }

        private void ReadRow(XElement row, ref int rowCount) {
            string style = row["StyleID"];
            bool autoFitWidth = row.AttributeAsBoolean("AutoFitWidth", false);
            bool hidden = row.AttributeAsBoolean("Hidden", false);
            // Without Index, the row follows the previous Row element's range, just as columns do.
            int index = row.AttributeAsInt("Index", rowCount + 1);
            int span = row.AttributeAsInt("Span", 0);
            double height = row.AttributeAsDouble("Height", -1);

            if (height > 0)
                height = LengthUnitConverter.Convert(height, LengthUnit.Point, LengthUnit.Twip);

            rowCount = index + span;
            var format = Context.StyleSheet[style];
            worksheet.Rows.SetMultipleColumnsRows(index - 1, index + span - 1, SpreadsheetMLWriteOptions.LimitationsInternal.MaxRows - 1,
                                                  !autoFitWidth, (int) height, 0, false, hidden, format);
            // Cells go only into the first row of a span. For example, Index=4 Span=2 sets rows 4
            // to 6 (0-based 3 to 5), but the cells are read into 0-based row 3.
            ExcelRow excelRow = worksheet.Rows[index - 1];

            // Cell positions restart for each row.
            int rowCellCount = 0;
            foreach (XElement child in row.Elements)
                if (child.Name == "Cell")
                    ReadCell(child, excelRow, ref rowCellCount);
        }

        private void ReadCell(XElement cell, ExcelRow row, ref int rowCellCount) 
        {
            // When HashFactorA - HashFactorB is 150, cells outside rows 0 to 149 of sheets 0 to 4
            // follow Context.GetMode(): Limit throws, Discard skips the cell, and Unlimited1
            // counts trialVersionCounter down. Cells inside that region, and all cells otherwise,
            // are read normally.
            if (this.worksheet.Parent.HashFactorA - this.worksheet.Parent.HashFactorB == 150)
            {
                if (row.Index < 150 && this.worksheet.Index < 5)
                {
                }
                else
                {
                    var mode = Context.GetMode();
                    switch (mode)
                    {
                        case ReadMode.Limit:
                            SpreadsheetInfo.ThrowLimitReachedException();
                            break;
                        case ReadMode.Discard:
                            return;
                        case ReadMode.Unlimited1:
                            if (--trialVersionCounter < 0)
                                this.trialVersionCounter = Context.Rnd.Next(10, 31);
                            break;
                    }
                }
            }

            string formula = cell["Formula"];
            // Without Index, the cell takes the next column; for example, after a cell at column 2
            // it lands on column 3.
            rowCellCount = cell.AttributeAsInt("Index", rowCellCount + 1);
            int column = rowCellCount;
            string style = cell["StyleID"];
            int mergeAcross = cell.AttributeAsInt("MergeAcross", 0);
            int mergeDown = cell.AttributeAsInt("MergeDown", 0);

            // Column is 1-based and AllocatedCells is 0-based.
            ExcelCell excelCell = row.AllocatedCells[column - 1];
            var cellFormat = Context.StyleSheet[style];
            excelCell.CellFormat = cellFormat;

            // FormulaR1C1 gets the formula unchanged unless it refers to another file.
            if (!string.IsNullOrEmpty(formula))
                excelCell.FormulaR1C1 = GetFormulaWithExternalReferences(excelCell, formula);

            // Hyperlink
            ReadCellHyperlink(cell, excelCell);

            // Data
            foreach (XElement child in cell.Elements)
                if (child.Name == "Data")
                    ReadCellData(child, excelCell);

            // Merge
            if (mergeAcross > 0 || mergeDown > 0) {
                MergeCells(excelCell, mergeAcross, mergeDown);
                // Skips the merged columns so the next unindexed cell lands after them. For
                // example, a cell at 2 with MergeAcross=2 moves the counter to 4, so the next cell
                // goes to 5.
                rowCellCount += mergeAcross;
            }
        }

        private void MergeCells(ExcelCell topLeftCell, int cellsToTheRight, int cellsBellow) {
            // The bottom-right cell is found by offsetting 0-based indexes; for example, top-left
            // B2 with 1 to the right and 2 below gives C4.
            int rowIndex = topLeftCell.Row.Index + cellsBellow;
            ExcelRow row = topLeftCell.Worksheet.Rows[rowIndex];

            int columnIndex = topLeftCell.Column.Index + cellsToTheRight;
            ExcelCell bottomRightCell = row.AllocatedCells[columnIndex];

            worksheet.Cells.GetSubrange(topLeftCell.Name, bottomRightCell.Name).Merge(false);
        }

        private void ReadCellHyperlink(XElement cell, ExcelCell excelCell) {
            string hyperlink = cell["HRef"];
            string description = cell["HRefScreenTip"];

            if (string.IsNullOrEmpty(hyperlink)) return;

            // A leading '#' marks a location inside the workbook and is dropped before escaping,
            // so '#Sheet2!A1' is stored from 'Sheet2!A1'.
            excelCell.Hyperlink.IsExternal = !hyperlink.StartsWith("#");

            excelCell.Hyperlink.Location = excelCell.Hyperlink.IsExternal ? Uri.EscapeUriString(hyperlink) :
                                                                              Uri.EscapeUriString(hyperlink.Substring(1));
            excelCell.Hyperlink.ToolTip = description;
        }

        private void ReadCellData(XElement element, ExcelCell cell) 
        {
            // When trialVersionCounter is exactly 0, the Data content is ignored and TrialString
            // is written instead.
            if (trialVersionCounter == 0)
            {
                cell.SetValue(SpreadsheetMLReadContext.TrialString);
                return;
            }

            string type = element["Type"];
            element.TryGetAttribute("Ticked", out bool ticked);

            // A String Data element with an xmlns attribute holds formatting markup, so its raw
            // XML is read as rich text instead of plain content.
            if (type == "String" && !string.IsNullOrEmpty(element["xmlns"]))
            {
                cell.ValueInternal = ReadRichTextCellDataContent(element.Xml, cell);
                return;
            }

            string content = element.Content;
            // Empty content leaves the cell without a value, whatever the type.
            if (string.IsNullOrEmpty(content))
                return;

            // Types other than Error, String, Boolean, Number and DateTime leave the cell without
            // a value.
            switch (type) {
                case "Error":
                case "String":
                    if (ticked)
                        content = '\'' + content;
                    cell.SetValue(content);
                    break;
                case "Boolean":
                    // Booleans must be 0 or 1. Any other integer throws SpreadsheetException, and
                    // text that is not an integer makes int.Parse throw.
                    int number = int.Parse(content, System.Globalization.CultureInfo.InvariantCulture);

                    if (number == 1)
                        cell.SetValue(true);
                    else if (number == 0)
                        cell.SetValue(false);
                    else
                        throw new SpreadsheetException("Error: boolean value not in correct format (0/1).");
                    break;
                case "Number":
                    double db = double.Parse(content, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture);
                    int integer;
                    // Values that TryCastingToInt accepts are stored as int, all others as double.
                    if (Utilities.TryCastingToInt(db, out integer))
                        cell.SetValue(integer);
                    else
                        cell.SetValue(db);
                    break;
                case "DateTime":
                    DateTime dateTime;
                    // Parsed with the current culture; text that does not parse is kept as a
                    // string.
                    if (DateTime.TryParse(content, out dateTime))
                        cell.SetValue(dateTime);
                    else
                        cell.SetValue(content);
                    break;
            }
        }

        private InlineStyles.RichTextString ReadRichTextCellDataContent(string xml, ExcelCell cell)
        {
            InlineStyles.RichTextString result = new InlineStyles.RichTextString(cell.Parent.Parent);

            using (XReader xreader = new XReader(xml, true))
            {
                xreader.Read();
                // The base font is the cell format's font, or a default FontData when the cell has
                // no format.
                ReadRichTextDataRecursively(xreader, cell.CellFormat?.Font ?? new GemBox.Spreadsheet.Styles.FontData(), result, cell.Parent.Parent);
            }

            return result;
        }

        /// <summary>
        /// Walks the markup depth-first. Text becomes a run in the current font, each element
        /// starts a nested call with a font derived from it, and an end element returns to the
        /// caller, so the outer font applies again.
        /// </summary>
        private void ReadRichTextDataRecursively(XReader reader, GemBox.Spreadsheet.Styles.FontData fontData, InlineStyles.RichTextString richtext, ExcelFile file)
        {
            while (reader.Read())
            {
                while (reader.NodeType == System.Xml.XmlNodeType.Text)
                {
                    richtext.AddRichTextRun(new InlineStyles.RichTextRun(file, reader.ReadString(), fontData));
                }

                if (reader.NodeType == System.Xml.XmlNodeType.Element)
                {
                    ReadRichTextDataRecursively(reader, ParseStyleTag(reader, fontData), richtext, file);
                    continue;
                }

                if (reader.NodeType == System.Xml.XmlNodeType.EndElement)
                {
                    return;
                }
            }
        }


        private GemBox.Spreadsheet.Styles.FontData ParseStyleTag(XReader reader, GemBox.Spreadsheet.Styles.FontData baseFontData)
        {
            // Changes go to the result of baseFontData.Clone(), which is what the nested level
            // receives; unknown tags return it unchanged.
            var fontData = baseFontData.Clone();

            switch (reader.LocalName)
            {
                case "B":
                    fontData.Bold = true;
                    break;
                case "I":
                    fontData.Italic = true;
                    break;
                case "S":
                    fontData.StrikeThrough = true;
                    break;
                case "Sub":
                    fontData.VerticalAlignment = ScriptPosition.Subscript;
                    break;
                case "Sup":
                    fontData.VerticalAlignment = ScriptPosition.Superscript;
                    break;
                case "U":
                    fontData.Underline = Styles.SpreadsheetMLStylesConvert.ToRichTextUnderlineStyle(reader.GetAttribute("Style"));
                    break;
                case "Font":
                    // FontName takes precedence over Face; an empty name keeps the inherited one.
                    string fontName = reader.GetAttribute("FontName") ??
                                      reader.GetAttribute("Face");
                    if (!string.IsNullOrEmpty(fontName))
                    {
                        fontData.Name = fontName;
                    }

                    // Color is always assigned from the Color attribute, even when that attribute
                    // is absent.
                    fontData.Color = Styles.SpreadsheetMLStylesConvert.ReadColor(reader.GetAttribute("Color"));

                    string fontSize = reader.GetAttribute("Size");
                    // Size is parsed with the current culture; a size that cannot be parsed is
                    // ignored.
                    if (!string.IsNullOrEmpty(fontSize) && double.TryParse(fontSize, out double doubleFontSize))
                    {
                        fontData.Size = doubleFontSize;
                    }
                    break;
            }

            return fontData;
        }

        private string GetFormulaWithExternalReferences(ExcelCell cell, string formula)
        {
            // The context is either created on this cell or pointed at it, so each formula is
            // parsed with the current cell as caller and source.
            if (ExpressionContext == null)
            {
                ExpressionContext = new CalculationEngine.SpreadsheetExpressionContext(cell)
                { ExcelReferenceReadContext = Context.ExcelReferenceReadContext };
            }
            else
            {
                ExpressionContext.CallerCell = ExpressionContext.SourceCell = cell;
            }

            GemBox.CalculationEngine.Expressions.Expression parsedExpression;
            try
            {
                parsedExpression = ExpressionContext.Parser.Parse(formula, ExpressionContext);
            }
            catch
            {
                // Any exception leaves parsedExpression null, which goes to the same
                // external-reference check as for named ranges.
                parsedExpression = null;
            }

            if (!Context.ExpressionContainsExternalReferencesToAnotherFile(parsedExpression))
                return formula;

            // Only formulas with references to another file are rewritten, as the re-serialized
            // expression with '=' prepended.
            return "=" + parsedExpression.ToString();
        }

        private void ReadOptions(XElement options) {
            foreach (XElement child in options.Elements) {
                switch (child.Name) {
                    case "PageSetup":
                        ReadPageSetup(child);
                        break;
                    case "Print":
                        ReadPrint(child);
                        break;
                }
            }
        }

        private void ReadPrint(XElement print) {
            ExcelPrintOptions printOptions = worksheet.PrintOptions;

            foreach (XElement child in print.Elements) {
                switch (child.Name) {
                    case "HorizontalResolution":
                        // Missing, non-numeric or negative resolutions fall back to 600.
                        printOptions.PrintResolution = GetIntOrDefaultFromString(child.Content, 600);
                        break;
                    case "VerticalResolution":
                        printOptions.VerticalPrintResolution = GetIntOrDefaultFromString(child.Content, 600);
                        break;
                    case "DraftQuality":
                        printOptions.DraftQuality = true;
                        break;
                    case "BlackAndWhite":
                        printOptions.PrintBlackWhite = true;
                        break;
                    case "PaperSizeIndex":
                        int enumValue;
                        // Paper size numbers that are not defined PaperType values are ignored.
                        if (!int.TryParse(child.Content, out enumValue) || !Enum.IsDefined(typeof(PaperType), enumValue))
                            break;

                        printOptions.PaperType = (PaperType)enumValue;
                        break;
                    case "Gridlines":
                        printOptions.PrintGridlines = true;
                        break;
                    case "RowColHeadings":
                        printOptions.PrintHeadings = true;
                        break;
                    case "FitHeight":
                        int pagesDownColumn;
                        if (!int.TryParse(child.Content, out pagesDownColumn))
                            break;
                        printOptions.FitWorksheetHeightToPages = pagesDownColumn;
                        break;
                    case "FitWidth":
                        int pagesAcrossRow;
                        if (!int.TryParse(child.Content, out pagesAcrossRow))
                            break;
                        printOptions.FitWorksheetWidthToPages = pagesAcrossRow;
                        break;
                    case "Scale":
                        int zoom;
                        if (int.TryParse(child.Content, out zoom)) {
                            // A scale outside 10 to 400 is replaced by 100, so 500 becomes 100;
                            // non-numeric text leaves the factor unchanged.
                            if (zoom < 10 || zoom > 400)
                                zoom = 100;
                            printOptions.AutomaticPageBreakScalingFactor = zoom;
                        }
                        break;
                }
            }
        }

        private void ReadPageSetup(XElement setup) {
            foreach (XElement child in setup.Elements) {
                switch (child.Name) {
                    case "Footer":
                        ReadFooter(child);
                        break;
                    case "Header":
                        ReadHeader(child);
                        break;
                    case "Layout":
                        ReadLayout(child);
                        break;
                    case "PageMargins":
                        ReadPageMargins(child);
                        break;
                    case "FitToPage":
                        worksheet.PrintOptions.FitToPage = true;
                        break;
                }
            }
        }

        private void ReadLayout(XElement element) {
            string orientation = element["Orientation"];
            int startPageNumber = element.AttributeAsInt("StartPageNumber", -1);

            ExcelPrintOptions printOptions = worksheet.PrintOptions;
            // Portrait holds when Orientation is absent, empty or exactly 'Portrait'.
            printOptions.Portrait = string.IsNullOrEmpty(orientation) || orientation == "Portrait";
            printOptions.VerticalCentered = element.AttributeAsBoolean("CenterVertical", false);
            printOptions.HorizontalCentered = element.AttributeAsBoolean("CenterHorizontal", false);
            // The assignment inside the condition sets UseStartPageNumber according to whether
            // StartPageNumber was given, and the number is copied only in that case.
            if (printOptions.UseStartPageNumber = startPageNumber > -1)
                printOptions.StartPageNumber = startPageNumber;
        }

        private void ReadPageMargins(XElement element) {
            // Each margin defaults to 0.75 when its attribute is missing.
            worksheet.PrintOptions.TopMargin = element.AttributeAsDouble("Top", 0.75);
            worksheet.PrintOptions.BottomMargin = element.AttributeAsDouble("Bottom", 0.75);
            worksheet.PrintOptions.LeftMargin = element.AttributeAsDouble("Left", 0.75);
            worksheet.PrintOptions.RightMargin = element.AttributeAsDouble("Right", 0.75);
        }

        private void ReadHeader(XElement element) {
            HeaderFooter hf = worksheet.HeadersFooters.DefaultPage.Header;
            // Header and footer margins default to 0.3.
            worksheet.PrintOptions.HeaderMargin = element.AttributeAsDouble("Margin", 0.3);
            ReadHeaderFooter(element, hf);
        }

        private void ReadFooter(XElement element) {
            HeaderFooter hf = worksheet.HeadersFooters.DefaultPage.Footer;
            worksheet.PrintOptions.FooterMargin = element.AttributeAsDouble("Margin", 0.3);
            ReadHeaderFooter(element, hf);
        }

        /// <summary>
        /// Splits Data at the first &amp;L, &amp;C and &amp;R markers. Each section ends at the
        /// following section's marker or at the end of the text, and the two marker characters are
        /// removed. For example, '&amp;LPage&amp;CTitle' gives left 'Page', center 'Title' and an
        /// empty right section.
        /// </summary>
        private static void ReadHeaderFooter(XElement element, HeaderFooter headerFooter) {
            string data = element["Data"];
            if (string.IsNullOrEmpty(data))
                return;

            int left = data.IndexOf("&L");
            int center = data.IndexOf("&C");
            int right = data.IndexOf("&R");

            int leftSectionEnd = center != -1 ? center : right != -1 ? right : data.Length;
            int centerSectionEnd = right != -1 ? right : data.Length;

            headerFooter.LeftSection.Content = left > -1 ? data.Substring(left, leftSectionEnd - left).Substring(2) : string.Empty;
            headerFooter.CenterSection.Content = center > -1 ? data.Substring(center, centerSectionEnd - center).Substring(2) : string.Empty;
            headerFooter.RightSection.Content = right > -1 ? data.Substring(right, data.Length - right).Substring(2) : string.Empty;
        }

        private void ReadPageBreaks(XElement pageBreaks) {
            foreach (XElement child in pageBreaks.Elements) {
                switch (child.Name) {
                    case "ColBreaks":
                        ReadColBreaks(child);
                        break;
                    case "RowBreaks":
                        ReadRowBreaks(child);
                        break;
                }
            }
        }

        private void ReadColBreaks(XElement colBreaks) {
            foreach (XElement child in colBreaks.Elements)
                if (child.Name == "ColBreak")
                    ReadColBreak(child);
        }

        private void ReadColBreak(XElement colBreak) {
            foreach (XElement child in colBreak.Elements) {
                int column;
                if (child.Name == "Column" && int.TryParse(child.Content, out column))
                    worksheet.VerticalPageBreaks.Add(Math.Min(column, 16383), 0, 1048575);
            }
        }

        private void ReadRowBreaks(XElement rowBreaks) {
            foreach (XElement child in rowBreaks.Elements)
                if (child.Name == "RowBreak")
                    ReadRowBreak(child);
        }

        private void ReadRowBreak(XElement rowBreak) {
            foreach (XElement child in rowBreak.Elements) {
                int row;
                if (child.Name == "Row" && int.TryParse(child.Content, out row))
                    worksheet.HorizontalPageBreaks.Add(Math.Min(row, 1048575), 0, 16383);
            }
        }

        /// <summary>
        /// Returns the default for text that is not an integer or is negative; 0 passes through.
        /// </summary>
        private static int GetIntOrDefaultFromString(string str, int defaultResolution) {
            int intStr;
            if (!int.TryParse(str, out intStr) || intStr < 0)
                return defaultResolution;
            return intStr;
        }
    }
}
