/*
 * Reads one worksheet from an XML element tree into a GemBox workbook. Import builds a fresh
 * importer bound to a shared WorkbookContext2, which adds the sheet and passes each child element
 * to a handler chosen by local name: defined names, worksheet options, the cell table, or page
 * breaks. The table handler walks columns and rows, and each row walks its cells; a cell takes its
 * style, formula, hyperlink, data and merge span, and rich text is parsed recursively into runs.
 * One CellEvaluator is created on first need and reused for named-range constants and cell
 * formulas. A countdown field carried from cell to cell can cause cell data to be replaced by a
 * limit value.
 */
using System;
using System.Globalization;
using System.Xml;
using GemBox.Spreadsheet;
using GemBox.Spreadsheet.CalculationEngine;

/// <summary>
/// One instance serves one worksheet element. ImportWorksheet sets the worksheet field first, and
/// every other handler writes into that sheet, so those handlers only work after it has run.
/// </summary>
internal sealed class WorksheetImporter
{
    private ExcelWorksheet worksheet;

    /// <summary>
    /// Shared import state. Handlers read the workbook, the styles keyed by id, the calculation
    /// options, the limit modes and a random source from it.
    /// </summary>
    private WorkbookContext2 context;
    internal WorkbookContext2 GetContext() { return this.context; }
    internal void SetContext(WorkbookContext2 value) { this.context = value; }

    /// <summary>
    /// Null until ImportNamedRange or ConvertFormula first needs it; the same instance is then
    /// reused. ConvertFormula points it at each cell before parsing.
    /// </summary>
    private CellEvaluator evaluator;
    internal CellEvaluator GetEvaluator() { return this.evaluator; }
    internal void SetEvaluator(CellEvaluator value) { this.evaluator = value; }

    /// <summary>
    /// Starts at 1 and only ImportCell changes it, in row-limit mode 3. For example, the first
    /// affected cell drops it to 0, so ImportData writes the limit value. The next cell drops it to
    /// -1, which resets it to a random 10 to 30. It then counts down to 0 again.
    /// </summary>
    private int limitCountdown = 1;

    private WorksheetImporter(WorkbookContext2 importContext)
    {
        this.SetContext(importContext);
    }

    /// <summary>
    /// Each call builds a new importer, so the evaluator and the countdown do not carry over from
    /// one worksheet to the next.
    /// </summary>
    public static void Import(XElementHandle worksheetReader, WorkbookContext2 importContext)
    {
        WorksheetImporter importer = new WorksheetImporter(importContext);

        importer.ImportWorksheet(worksheetReader);
    }

    private void ImportWorksheet(XElementHandle xmlReader)
    {
        XElementHandle subReader;
        string subName;

        // The sheet is added under the name read from this attribute before any child element is
        // handled.
        string name = xmlReader[StringTable.GetLabel(-535363481)];

        this.worksheet = this.GetContext().GetWorkbook().Worksheets.Add(SheetType.Worksheet, name);

        // If the attribute is absent, the sheet reads left to right.
        this.worksheet.ViewOptions.ShowColumnsFromRightToLeft = xmlReader.GetBooleanAttribute(
            StringTable.GetLabel(-535511736),
            false
        );

        // The enumerator is disposed in finally, so it is released even if a handler throws.
        NodeEnumerator enumerator = xmlReader.TakeNodes().GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                subReader = enumerator.Current;
                subName = subReader.GetLocalName();

                // Children are handled in document order; a child whose local name matches none of
                // the four labels is ignored.
                if (subName == StringTable.GetLabel(-535546642))
                    this.ImportNames(subReader);

                else if (subName == StringTable.GetLabel(-535036609))
                    this.ImportWorksheetOptions(subReader);

                else if (subName == StringTable.GetLabel(-535056626))
                    this.ImportTable(subReader);

                else if (subName == StringTable.GetLabel(-535036634))
                    this.ImportPageBreaks(subReader);
            }
        }
        finally { enumerator.Dispose(); }
    }

    /// <summary>
    /// Only child elements with the matching local name are read as named ranges; other children
    /// are skipped.
    /// </summary>
    private void ImportNames(XElementHandle namesReader)
    {
        NodeEnumerator enumerator = namesReader.TakeNodes().GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                XElementHandle subReader = enumerator.Current;

                if (subReader.GetLocalName() == StringTable.GetLabel(-535036418))
                    this.ImportNamedRange(subReader);
            }
        }
        finally { enumerator.Dispose(); }

    }

    /// <summary>
    /// Parses the refers-to text into a row of references and replaces each constant entry with its
    /// evaluated text. It then registers the name scoped to this worksheet and attaches the
    /// references.
    /// </summary>
    private void ImportNamedRange(XElementHandle xmlReader)
    {
        string name, refersTo;

        name = xmlReader[StringTable.GetLabel(-535363481)];

        refersTo = xmlReader[StringTable.GetLabel(-535036433)];

        // Remove a leading '=' sign.
        if (StringHelper.StartsWithChar(refersTo, '='))
            refersTo = refersTo.Substring(1);

        int sheetIndexOfLocalScope;

        // The scope is this sheet's position in the workbook, so the name is local to the sheet
        // being imported.
        sheetIndexOfLocalScope = this.GetContext().GetWorkbook().Worksheets.IndexOf(this.worksheet);

        CellRow references;

        references = CellRow.Parse(this.GetContext().GetWorkbook(),
            refersTo, null,
            this.GetContext().GetCalculationOptions()
        );

        // Evaluate constants.
        int index;

        // Entries are rewritten in place by index, so the row keeps its size and order.
        for (index = 0; index < references.Size(); index++)
        {
            FormulaReference reference = references[index];

            // An entry whose Target is default holds an expression rather than a cell area; its
            // Value is then read as a string and evaluated.
            if (reference.Target() == default)
            {
                if (this.GetEvaluator() == null)
                {
                    // On first use, the evaluator is anchored at a cell of the first worksheet,
                    // addressed by a label. The first worksheet must already exist, which holds
                    // once the current sheet has been added.
                    CellEvaluator newEvaluator = new CellEvaluator(
                        this.GetContext().GetWorkbook().Worksheets[0].Cells[StringTable.GetLabel(-535522970)],
                        null
                    );
                    newEvaluator.SetDependencyGraph(this.GetContext().GetCalculationOptions());

                    this.SetEvaluator(newEvaluator);
                }

                string lexicalFormula = (string)reference.Value();

                Argument value;
                try
                {
                    // The same label prefix that ConvertFormula puts before its output is put
                    // before the expression here, so the parser sees it as formula text.
                    value = this.GetEvaluator().GetOwner().ParseFormula(
                        StringTable.GetLabel(-535704661) + lexicalFormula,
                        this.GetEvaluator()
                    );
                }
                catch (SpreadsheetParserException)
                {
                    // A parse failure leaves the entry unchanged rather than stopping the import.
                    value = null;
                }

                // Only a result that IsValidArgument accepts replaces the entry, rebuilt from the
                // result's string form together with the original File.
                if (WorkbookContext2.IsValidArgument(value))
                    references[index] = FormulaReference.FromText(reference.File, value.ToString());
            }
        }

        int definedNameIndex = -1;

        // When license value minus offset plus 5 equals 155, the name is added only for sheets
        // with index below 5 or when sheet-limit mode is 3. In every other case it is always
        // added.
        if (this.GetContext().GetWorkbook().LicenseValue - this.GetContext().GetWorkbook().LicenseOffset + 5 == 155)
        {
            if (sheetIndexOfLocalScope < 5 || this.GetContext().GetSheetLimitMode() == 3)
                definedNameIndex = this.GetContext().GetWorkbook().DefinedNames.AddDefinedName(name, null, sheetIndexOfLocalScope);
        }
        else
            definedNameIndex = this.GetContext().GetWorkbook().DefinedNames.AddDefinedName(name, null, sheetIndexOfLocalScope);

        // definedNameIndex stays -1 when the name was not added, and references are attached only
        // for a non-negative index.
        if (definedNameIndex >= 0)
            this.GetContext().GetWorkbook().DefinedNames[definedNameIndex].SetReferences(references);
    }

    /// <summary>
    /// Applies table-wide default sizes, then reads the column and row children in order.
    /// </summary>
    private void ImportTable(XElementHandle xmlReader)
    {
        double defaultColWidthInPoints;
        double defaultRowHeightInPoints;

        // A value of -1 means the attribute is absent. Only positive values are applied below, so
        // zero or a negative value leaves the sheet defaults in place.
        defaultColWidthInPoints = xmlReader.GetDoubleAttribute(StringTable.GetLabel(-535036585), -1);

        defaultRowHeightInPoints = xmlReader.GetDoubleAttribute(StringTable.GetLabel(-535036560), -1);

        _ = xmlReader[StringTable.GetLabel(-535036569)];

        if (defaultColWidthInPoints > 0)
            this.worksheet.SetDefaultColumnWidth(defaultColWidthInPoints, LengthUnit.Point);

        // The height is converted from points to twips (20 per point) and truncated; for example,
        // 15 pt becomes 300.
        if (defaultRowHeightInPoints > 0)
            this.worksheet.DefaultRowHeight = (int)(double)LengthUnitConverter.Convert(
                defaultRowHeightInPoints, 
                LengthUnit.Point, 
                LengthUnit.Twip
            );

        // Both counters are passed by ref, so a column or row with no explicit index is placed
        // after the previous one.
        int columnIndex = 0;
        int rowIndex = 0;

        NodeEnumerator enumerator = xmlReader.TakeNodes().GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                XElementHandle subReader = enumerator.Current;
                string subName = subReader.GetLocalName();

                if (subName == StringTable.GetLabel(-535506637))
                    this.ImportColumn(subReader, ref columnIndex);

                else if (subName == StringTable.GetLabel(-535036779))
                    this.ImportRow(subReader, ref rowIndex);
            }
        }
        finally { enumerator.Dispose(); }
    }

    /// <summary>
    /// Sets the visibility, width, collapse state and style of one column or a run of columns.
    /// </summary>
    private void ImportColumn(XElementHandle xmlReader, ref int minIndex)
    {
        int index;

        string styleId = xmlReader[StringTable.GetLabel(-535036569)];

        bool isHidden = xmlReader.GetBooleanAttribute(StringTable.GetLabel(-535036785), 
            false
        );

        bool isCollapsed = xmlReader.GetBooleanAttribute(StringTable.GetLabel(-535036750), 
            false
        );

        // Index value is one-based.
        index = xmlReader.GetInt32Attribute(StringTable.GetLabel(-535454255), minIndex + 1);

        // span counts the extra columns after the first, so 0 covers a single column.
        int span = xmlReader.GetInt32Attribute(StringTable.GetLabel(-535036753), 0
        );

        double widthInPoints;

        // -1 marks an absent width. It is passed on unchanged, while a positive value is converted
        // from points to device pixels and then to width units using the workbook's maximum digit
        // width.
        widthInPoints = xmlReader.GetDoubleAttribute(StringTable.GetLabel(-535384057), -1);

        int width = -1;

        if (widthInPoints > 0d)
            width = LengthUnitConverter.CharactersToWidthUnits(
                LengthUnitConverter.ToDevicePixels(widthInPoints, LengthUnit.Point),
                this.worksheet.Parent.MaximumDigitWidth
            );

        // minIndex remembers this element's last index. The next element without an index then
        // defaults to this index plus span plus 1.
        minIndex = index + span;

        // The style is looked up even when the id is empty, unlike in ImportRow and ImportCell.
        StyleOverrides style = this.GetContext().GetStyles()[styleId];

        // Example: with no index attribute and minIndex 0, index is 1; with span 2, zero-based
        // columns 0 to 2 are set and minIndex becomes 3, so the next default index is 4. Visible
        // is the inverse of the hidden flag.
        this.worksheet.Columns.SetRange(
            index - 1, index + span - 1,
            SpreadsheetLimits.GetLimits().MaxColumns - 1,
            !isHidden,
            width,
            0,
            false,
            isCollapsed,
            style
        );
    }

    /// <summary>
    /// Sets the properties for one row or a run of rows, then imports the cells of this element
    /// into the first row of that run.
    /// </summary>
    private void ImportRow(XElementHandle xmlReader, ref int minIndex)
    {
        int index;

        string styleId = xmlReader[StringTable.GetLabel(-535036569)];

        bool isHidden = xmlReader.GetBooleanAttribute(StringTable.GetLabel(-535036785), 
            false
        );

        bool isCollapsed = xmlReader.GetBooleanAttribute(StringTable.GetLabel(-535036750), 
            false
        );

        // Index value is one-based.
        index = xmlReader.GetInt32Attribute(StringTable.GetLabel(-535454255), minIndex + 1);

        int span = xmlReader.GetInt32Attribute(StringTable.GetLabel(-535036753), 0
        );

        double height;

        // -1 means absent. It stays -1 and is passed as the height, while a positive value is
        // converted from points to twips.
        height = xmlReader.GetDoubleAttribute(StringTable.GetLabel(-535459121), -1);

        if (height > 0)
            height = LengthUnitConverter.Convert(
                height,
                LengthUnit.Point,
                LengthUnit.Twip
            );

        minIndex = index + span;

        // An empty or missing style id gives a null style instead of a lookup.
        StyleOverrides style = !string.IsNullOrEmpty(styleId)
            ? this.GetContext().GetStyles()[styleId]
            : null;

        this.worksheet.Rows.SetRange(
            index - 1, index + span - 1,
            SpreadsheetLimits.GetLimits().MaxRows - 1,
            !isHidden,
            (int)height,
            0,
            false,
            isCollapsed,
            style
        );

        // Cells go only into the row at index - 1, even when span covers further rows.
        ExcelRow row = this.worksheet.Rows[index - 1];

        // The counter restarts for each row, so a cell without an index in a new row lands in
        // column 1.
        int cellIndex = 0;

        NodeEnumerator enumerator = xmlReader.TakeNodes().GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                XElementHandle cellReader = enumerator.Current;

                if (cellReader.GetLocalName() == StringTable.GetLabel(-535519905))
                    this.ImportCell(cellReader, row, ref cellIndex);
            }
        }
        finally { enumerator.Dispose(); }
    }

    /// <summary>
    /// Imports one cell: it checks the limits first, then applies style, formula, hyperlink and
    /// data, and finally merges the cell if it spans.
    /// </summary>
    private void ImportCell(XElementHandle xmlReader, ExcelRow row, ref int minIndex)
    {
        ExcelCell cell;

        int colSpan;
        StyleOverrides specialStyle;

        // When license value minus offset equals 150, the check applies to rows with index 150 or
        // more, or to sheets with index 5 or more. Mode 1 raises the free-limit notification and
        // goes on, mode 2 skips the cell entirely, and mode 3 steps the countdown.
        if (this.worksheet.Parent.LicenseValue - this.worksheet.Parent.LicenseOffset == 150)
        {
            if (row.Index >= 150 || this.worksheet.Index >= 5)
            {
                switch (this.GetContext().GetRowLimitMode())
                {
                    case 1:
                        SpreadsheetInfo.OnFreeLimitReached();
                        break;
                    case 2:
                        return;
                    case 3:
                        if (--this.limitCountdown < 0)
                            this.limitCountdown = this.GetContext().GetRandom().Next(10, 31);
                        break;
                }
            }
        }

        int index;

        // Index value is one-based.
        minIndex = index = xmlReader.GetInt32Attribute(StringTable.GetLabel(-535454255), minIndex + 1);

        int colIndex = index;

        string formula = xmlReader[StringTable.GetLabel(-535036710)];

        string styleId = xmlReader[StringTable.GetLabel(-535036569)];

        colSpan = xmlReader.GetInt32Attribute(StringTable.GetLabel(-535036728), 0
        );

        int rowSpan = xmlReader.GetInt32Attribute(StringTable.GetLabel(-535036678), 0
        );

        // The one-based index is converted to zero-based when the cell is allocated.
        cell = row.AllocatedCells[colIndex - 1];

        specialStyle = !string.IsNullOrEmpty(styleId)
            ? this.GetContext().GetStyles()[styleId]
            : null;

        if (specialStyle != null)
            cell.SetStyleOverrides(specialStyle);

        // The stored formula is the converted text, or the raw attribute when parsing fails.
        if (!string.IsNullOrEmpty(formula))
            cell.FormulaR1C1 = this.ConvertFormula(cell, formula);

        // The hyperlink is read from this cell element's own attributes, before its children are
        // read.
        ImportHyperlink(xmlReader, cell);

        NodeEnumerator enumerator = xmlReader.TakeNodes().GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                XElementHandle dataReader = enumerator.Current;

                if (dataReader.GetLocalName() == StringTable.GetLabel(-535784212))
                    this.ImportData(dataReader, cell);
            }
        }
        finally { enumerator.Dispose(); }

        // Set up merged cells!
        if (colSpan > 0 || rowSpan > 0)
        {
            // The style is passed again so the merged range as a whole receives it, not just the
            // first cell.
            this.MergeCells(cell, colSpan, rowSpan, specialStyle);
            // Example: a cell at index 2 with colSpan 1 leaves minIndex at 3, so the next cell
            // without an index goes to column 4.
            minIndex = minIndex + colSpan;
        }
    }

    /// <summary>
    /// Merges from the given cell to the cell rowSpan rows below and colSpan columns to the right.
    /// A span of 0 on one axis keeps that axis to a single row or column.
    /// </summary>
    private void MergeCells(ExcelCell cell, int colSpan, int rowSpan, StyleOverrides style)
    {
        // Example: a cell at zero-based row 3, column 2 with colSpan 1 and rowSpan 2 merges up to
        // row 5, column 3.
        ExcelRow lastRow = cell.Worksheet.Rows[cell.Row.Index + rowSpan];
        ExcelCell lastCell = lastRow.AllocatedCells[cell.Column.Index + colSpan];

        CellRange range = this.worksheet.Cells.GetSubrange(cell.Name, lastCell.Name);

        range.Merged = true;

        // The style is applied across the merged range only when one was found.
        if (style != null)
            range.GetRangeStyle().ApplyOverrides(style, true);
    }

    /// <summary>
    /// Sets the cell's hyperlink from two attributes; a missing or empty location leaves the
    /// hyperlink untouched.
    /// </summary>
    private static void ImportHyperlink(XElementHandle xmlReader, ExcelCell cell)
    {
        string location = xmlReader[StringTable.GetLabel(-535036694)];

        string toolTip = xmlReader[StringTable.GetLabel(-535036699)];

        if (string.IsNullOrEmpty(location))
            return;

        // A location that starts with '#' points inside the workbook; the '#' is dropped before
        // escaping. Any other location is external and escaped whole.
        cell.Hyperlink.IsExternal = !StringHelper.StartsWithChar(location, '#');
        cell.Hyperlink.Location = (cell.Hyperlink.IsExternal)
            ? Uri.EscapeUriString(location)
            : Uri.EscapeUriString(location.Substring(1));
        cell.Hyperlink.ToolTip = toolTip;
    }

    /// <summary>
    /// Writes one data element into the cell. The type attribute selects string, boolean, number or
    /// date handling, and unknown types are ignored.
    /// </summary>
    private void ImportData(XElementHandle xmlReader, ExcelCell cell)
    {
        // When the countdown is exactly 0, the limit value replaces the data and every attribute
        // below is skipped, including the quote prefix.
        if (this.limitCountdown == 0) {
            cell.SetValue(WorkbookContext2.LimitReachedValue);
            return;
        }

        string type = xmlReader[StringTable.GetLabel(-535777999)];
        string value;
        int intValue;
        double doubleValue;
        bool quotePrefix;

        // The non-short-circuit & evaluates both operands; the quote prefix is only ever turned on
        // here, never cleared.
        if (
            xmlReader.TryGetAttribute<bool>(
                StringTable.GetLabel(-535036919),
                out quotePrefix
            )
            & quotePrefix
        )
            cell.Style.QuotePrefix = true;

        // For this type, when the second attribute is non-empty, the inner markup is parsed as
        // rich text instead of taking a plain value.
        if (
            type == StringTable.GetLabel(-535400555)
            && !string.IsNullOrEmpty(xmlReader[StringTable.GetLabel(-535794864)])
        )
        {
            cell.RichTextValue = ParseRichText(xmlReader.TakeText(), cell);

            return;
        }

        // An empty or missing value leaves the cell as it is.
        value = xmlReader.TakeValue();

        if (string.IsNullOrEmpty(value))
            return;

        if (type == StringTable.GetLabel(-535526837)
            || type == StringTable.GetLabel(-535400555))
        {
            cell.SetValue(value);
        }
        else if (type == StringTable.GetLabel(-535091406))
        {
            // Only 1 and 0 are accepted; any other integer throws, and text that is not an integer
            // makes int.Parse throw.
            intValue = int.Parse(value,
                CultureInfo.InvariantCulture
            );

            if (intValue == 1)
                cell.SetValue(true);

            else if (intValue == 0)
                cell.SetValue(false);

            else throw new SpreadsheetException(StringTable.GetLabel(-535071383));
        }
        else if (type == StringTable.GetLabel(-535036922))
        {
            // Parsed with the invariant culture, so the decimal point is '.' whatever the machine
            // locale.
            doubleValue = double.Parse(value, NumberStyles.Float, CultureInfo.InvariantCulture);

            int integer;

            // A value that TryCastingToInt accepts is stored as an int. For example, "3" becomes
            // 3, while "3.5" stays a double.
            if (Utilities.TryCastingToInt(doubleValue, out integer))
                cell.SetValue(integer);

            else cell.SetValue(doubleValue);
        }
        else if (type == StringTable.GetLabel(-535036877))
        {
            DateTime dateTime;

            // DateTime.TryParse uses the current culture; text it cannot parse is stored as a
            // string.
            if (DateTime.TryParse(value, out dateTime))
                cell.SetValue(dateTime);

            else cell.SetValue(value);
        }
    }

    /// <summary>
    /// Builds text runs for the cell's workbook from inner markup. The starting format comes from
    /// the cell's style overrides when present, otherwise from a new CharacterFormat.
    /// </summary>
    private static TextRuns ParseRichText(string innerXml, ExcelCell cell)
    {
        TextRuns runs = new TextRuns(
            cell.Parent.Parent
        );

        // The wrapper is disposed in finally even if parsing throws; it is advanced once before
        // the recursive reader takes over.
        XmlReaderWrapper reader = new XmlReaderWrapper(innerXml, true);
        try {
            reader.Advance();

            ReadRichText(reader, 
                cell.GetStyleOverrides()?.GetBorder()
                    ?? new CharacterFormat(),
                runs,
                cell.Parent.Parent
            );
        }
        finally { ((IDisposable)reader).Dispose(); }

        return runs;
    }

    /// <summary>
    /// Reads runs recursively. Text nodes become runs in the current format, a child element
    /// recurses with a format derived for it, and an end element returns to the caller. For
    /// example, &lt;B&gt;a&lt;I&gt;b&lt;/I&gt;&lt;/B&gt;c yields "a" bold, "b" bold and italic, and
    /// "c" in the default format.
    /// </summary>
    private static void ReadRichText(XmlReaderWrapper xmlReader, CharacterFormat defaultFormat, TextRuns runs, ExcelFile file)
    {
        while (xmlReader.Advance())
        {
            // Consecutive text nodes each become a separate run with the same format.
            while (xmlReader.NodeType() == XmlNodeType.Text)
            {
                runs.Append(new FontSpec(file,
                    xmlReader.ReadText(),
                    defaultFormat
                ));
            }

            // Node types other than element and end element are passed over by the outer loop.
            switch (xmlReader.NodeType())
            {
                case XmlNodeType.Element:
                    ReadRichText(xmlReader, ReadCharacterFormat(xmlReader, defaultFormat), runs, file);
                    break;

                case XmlNodeType.EndElement:
                    return;
            }
        }
    }

    /// <summary>
    /// Returns a format for one rich-text element, based on the format of the enclosing element.
    /// </summary>
    private static CharacterFormat ReadCharacterFormat(XmlReaderWrapper xmlReader, CharacterFormat defaultFormat)
    {
        // Works on a copy, so changes made for one element never reach its parent or its siblings.
        CharacterFormat format = defaultFormat.Copy2();

        string name = xmlReader.LocalName();

        // Names are matched exactly, so lowercase tags fall through and the copy is returned
        // unchanged.
        if (name == "B")
            format.SetBold(true);

        else if (name == "I")
            format.SetItalic(true);

        else if (name == "S")
            format.SetStrikethrough(true);

        else if (name == "U")
            format.SetUnderline(
                StyleValueParser.ParseUnderlineStyle(
                    xmlReader.GetAttribute(
                        StringTable.GetLabel(-535400622)
                    )
                )
            );

        else if (name == StringTable.GetLabel(-535036894))
            format.SetScriptPosition(
                ScriptPosition.Subscript
            );

        else if (name == StringTable.GetLabel(-535036836))
            format.SetScriptPosition(
                ScriptPosition.Superscript
            );

        else if (name == StringTable.GetLabel(-535593355))
        {
            // The font name comes from one attribute, or from a second attribute when the first is
            // missing; an empty result keeps the inherited name.
            string fontName = xmlReader.GetAttribute(StringTable.GetLabel(-535601395))
                ?? xmlReader.GetAttribute(StringTable.GetLabel(-535036842));

            if (!string.IsNullOrEmpty(fontName))
                format.SetFontName(fontName);

            // The color is set whenever this element is seen, even if its attribute is missing.
            format.SetColor(StyleValueParser.ParseColor(
                xmlReader.GetAttribute(StringTable.GetLabel(-535361784))
            ));

            string size = xmlReader.GetAttribute(StringTable.GetLabel(-535362227));

            double fontSize;

            // An unparsable size is ignored and the inherited size stays.
            if (!string.IsNullOrEmpty(size)
                && double.TryParse(size, NumberStyles.Float, CultureInfo.InvariantCulture, out fontSize)
            )
                format.SetFontSize(fontSize);
        }

        return format;
    }

    /// <summary>
    /// Parses a cell formula against the cell. It returns the label prefix plus the parsed
    /// argument's text, or the input unchanged if parsing fails or gives an invalid argument.
    /// </summary>
    private string ConvertFormula(ExcelCell cell, string formula)
    {
        // First use creates the evaluator at this cell; later calls point the existing one at this
        // cell as both origin and evaluated cell, so references resolve from it.
        if (this.GetEvaluator() == null)
        {
            CellEvaluator newEvaluator = new CellEvaluator(cell, null);
            newEvaluator.SetDependencyGraph(this.GetContext().GetCalculationOptions());

            this.SetEvaluator(newEvaluator);
        }
        else
        {
            this.GetEvaluator().SetOriginCell(cell);
            this.GetEvaluator().SetEvaluatedCell(cell);
        }

        Argument value;
        try
        {
            // Unlike ImportNamedRange, the formula is parsed as given, with no prefix.
            value = this.GetEvaluator().GetOwner().ParseFormula(
                formula,
                this.GetEvaluator()
            );
        }
        catch {
            // Any exception is swallowed, so a bad formula never stops the import.
            value = null;
        }

        if (WorkbookContext2.IsValidArgument(value))
            return StringTable.GetLabel(-535704661) + value.ToString();

        return formula;
    }

    private void ImportWorksheetOptions(XElementHandle xmlReader)
    {
        NodeEnumerator enumerator;
        enumerator = xmlReader.TakeNodes().GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                XElementHandle subReader = enumerator.Current;
                string subName = subReader.GetLocalName();

                if (subName == StringTable.GetLabel(-535036863))
                    this.ImportPageSetup(subReader);

                else if (subName == StringTable.GetLabel(-535036815))
                    this.ImportPrintSettings(subReader);
            }
        }
        finally { enumerator.Dispose(); }

    }

    /// <summary>
    /// Copies print settings from child elements. Several are flags set to true just by being
    /// present, and none of them are reset to false here.
    /// </summary>
    private void ImportPrintSettings(XElementHandle xmlReader)
    {
        string name;

        int paperType, fitHeight, fitWidth, scale;

        ExcelPrintOptions options = this.worksheet.PrintOptions;

        NodeEnumerator enumerator;
        enumerator = xmlReader.TakeNodes().GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                XElementHandle element = enumerator.Current;

                name = element.GetLocalName();

                // An unparsable or negative resolution falls back to 600 through ParseNonNegative.
                if (name == StringTable.GetLabel(-535036819))
                    options.PrintResolution = ParseNonNegative(element.TakeValue(), 600);

                else if (name == StringTable.GetLabel(-535036024))
                    options.VerticalPrintResolution = ParseNonNegative(element.TakeValue(), 600);

                else if (name == StringTable.GetLabel(-535035983))
                    options.DraftQuality = true;

                else if (name == StringTable.GetLabel(-535035996))
                    options.PrintBlackWhite = true;

                else if (name == StringTable.GetLabel(-535035960))
                {
                    // A paper type is set only when it parses and is a defined PaperType value;
                    // otherwise the current one stays.
                    if (int.TryParse(element.TakeValue(), out paperType)
                        && Enum.IsDefined(typeof(PaperType), paperType))
                        options.PaperType = (PaperType)paperType;
                }
                else if (name == StringTable.GetLabel(-535081108))
                    options.PrintGridlines = true;

                else if (name == StringTable.GetLabel(-535035907))
                    options.PrintHeadings = true;

                else if (name == StringTable.GetLabel(-535035934))
                {
                    // The fit counts are accepted without a range check; text that does not parse
                    // leaves the option as it was.
                    if (int.TryParse(element.TakeValue(), out fitHeight))
                        options.FitWorksheetHeightToPages = fitHeight;
                }
                else if (name == StringTable.GetLabel(-535036142))
                {
                    if (int.TryParse(element.TakeValue(), out fitWidth))
                        options.FitWorksheetWidthToPages = fitWidth;
                }
                else if (name == StringTable.GetLabel(-535401941))
                {
                    if (int.TryParse(element.TakeValue(), out scale))
                    {
                        // A scale outside 10 to 400 becomes 100. For example, 5 becomes 100 and
                        // 250 is kept.
                        if (scale < 10
                            || scale > 400)
                            scale = 100;

                        options.AutomaticPageBreakScalingFactor = scale;
                    }
                }
            }
        }
        finally { enumerator.Dispose(); }
    }

    /// <summary>
    /// Sends page-setup children to the header, margin, layout and footer handlers; one child sets
    /// FitToPage just by being present.
    /// </summary>
    private void ImportPageSetup(XElementHandle xmlReader)
    {
        NodeEnumerator enumerator;
        enumerator = xmlReader.TakeNodes().GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                XElementHandle subReader = enumerator.Current;
                string subName = subReader.GetLocalName();

                if (subName == StringTable.GetLabel(-535036098))
                    this.ImportHeader(subReader);

                else if (subName == StringTable.GetLabel(-535036117))
                    this.ImportPageMargins(subReader);

                else if (subName == StringTable.GetLabel(-535543294))
                    this.ImportLayout(subReader);

                else if (subName == StringTable.GetLabel(-535036159))
                    this.ImportFooter(subReader);

                else if (subName == StringTable.GetLabel(-535036067))
                    this.worksheet.PrintOptions.FitToPage = true;
            }
        }
        finally { enumerator.Dispose(); }

    }

    /// <summary>
    /// Sets the orientation, the centering and an optional first page number.
    /// </summary>
    private void ImportLayout(XElementHandle xmlReader)
    {
        string orientation = xmlReader[StringTable.GetLabel(-535036083)];

        int firstPageNumber = xmlReader.GetInt32Attribute(
            StringTable.GetLabel(-535036033),
            -1
        );

        ExcelPrintOptions options = this.worksheet.PrintOptions;

        // A missing or empty orientation, or one that matches the label, means portrait; any other
        // value means landscape.
        options.Portrait = (string.IsNullOrEmpty(orientation)
            || orientation == StringTable.GetLabel(-535036059));

        options.VerticalCentered = xmlReader.GetBooleanAttribute(StringTable.GetLabel(-535036268), false);
        options.HorizontalCentered = xmlReader.GetBooleanAttribute(StringTable.GetLabel(-535036231), false);

        // The assignment inside the condition sets UseStartPageNumber only for values of 0 or
        // more; the default of -1 turns it off and leaves StartPageNumber unchanged.
        if (options.UseStartPageNumber = firstPageNumber > -1)
            options.StartPageNumber = firstPageNumber;
    }

    /// <summary>
    /// Each margin falls back to 0.75 when its attribute is absent.
    /// </summary>
    private void ImportPageMargins(XElementHandle xmlReader)
    {
        this.worksheet.PrintOptions.TopMargin = xmlReader.GetDoubleAttribute(StringTable.GetLabel(-535546498), 0.75);
        this.worksheet.PrintOptions.BottomMargin = xmlReader.GetDoubleAttribute(StringTable.GetLabel(-535546539), 0.75);

        this.worksheet.PrintOptions.LeftMargin = xmlReader.GetDoubleAttribute(StringTable.GetLabel(-535546534), 0.75);
        this.worksheet.PrintOptions.RightMargin = xmlReader.GetDoubleAttribute(StringTable.GetLabel(-535546558), 0.75);
    }

    /// <summary>
    /// Fills the default-page header and its margin, which defaults to 0.3.
    /// </summary>
    private void ImportHeader(XElementHandle xmlReader)
    {
        HeaderFooter header = this.worksheet.HeadersFooters.DefaultPage.Header;

        // Header and footer read the same attribute label, each from its own element.
        this.worksheet.PrintOptions.HeaderMargin = xmlReader.GetDoubleAttribute(StringTable.GetLabel(-535036256), 0.3);

        ImportHeaderFooterContent(xmlReader, header);
    }

    private void ImportFooter(XElementHandle xmlReader)
    {
        HeaderFooter footer = this.worksheet.HeadersFooters.DefaultPage.Footer;

        this.worksheet.PrintOptions.FooterMargin = xmlReader.GetDoubleAttribute(StringTable.GetLabel(-535036256), 0.3);

        ImportHeaderFooterContent(xmlReader, footer);
    }

    /// <summary>
    /// Splits one string into left, center and right sections using three marker strings found by
    /// ordinal search; a missing marker leaves its section empty.
    /// </summary>
    private static void ImportHeaderFooterContent(XElementHandle xmlReader, HeaderFooter headerFooter)
    {
        string value = xmlReader[StringTable.GetLabel(-535784212)];

        if (string.IsNullOrEmpty(value))
            return;

        // Only the first occurrence of each marker is used.
        int leftStart = value.IndexOf(
            StringTable.GetLabel(-535714299),
            StringComparison.Ordinal
        );

        int centerStart = value.IndexOf(
            StringTable.GetLabel(-535714285),
            StringComparison.Ordinal
        );

        int rightStart = value.IndexOf(
            StringTable.GetLabel(-535714292),
            StringComparison.Ordinal
        );

        // A section ends at the next marker in left, center, right order, or at the end of the
        // string.
        int leftEnd = (centerStart != -1 ? centerStart : (rightStart != -1 ? rightStart : value.Length));

        int centerEnd = (rightStart != -1 ? rightStart : value.Length);

        // Substring(2) drops a two-character marker. Example: with markers at 0, 5 and 9 in a
        // 12-character value, the left section gets 3 characters, the center 2 and the right 1.
        headerFooter.LeftSection.Content = (leftStart > -1
            ? value.Substring(leftStart, leftEnd - leftStart).Substring(2)
            : string.Empty);

        headerFooter.CenterSection.Content = (centerStart > -1
            ? value.Substring(centerStart, centerEnd - centerStart).Substring(2)
            : string.Empty);

        headerFooter.RightSection.Content = (rightStart > -1
            ? value.Substring(rightStart, value.Length - rightStart).Substring(2)
            : string.Empty);
    }

    /// <summary>
    /// Sends the column-break and row-break groups to their handlers.
    /// </summary>
    private void ImportPageBreaks(XElementHandle xmlReader)
    {
        NodeEnumerator enumerator;
        enumerator = xmlReader.TakeNodes().GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                XElementHandle subReader = enumerator.Current;
                string subName = subReader.GetLocalName();

                if (subName == StringTable.GetLabel(-535036195))
                    this.ImportColumnBreaks(subReader);

                else if (subName == StringTable.GetLabel(-535036211))
                    this.ImportRowBreaks(subReader);
            }
        }
        finally { enumerator.Dispose(); }
    }

    /// <summary>
    /// Only the child elements with the matching break name are read.
    /// </summary>
    private void ImportColumnBreaks(XElementHandle xmlReader)
    {
        NodeEnumerator enumerator;
        enumerator = xmlReader.TakeNodes().GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                XElementHandle subReader = enumerator.Current;

                if (subReader.GetLocalName() == StringTable.GetLabel(-535036163))
                    this.ImportColumnBreak(subReader);
            }
        }
        finally { enumerator.Dispose(); }
    }

    /// <summary>
    /// Each parsable column number adds a vertical break; numbers above 16383 are clamped to 16383,
    /// and the break spans rows 0 to 1048575.
    /// </summary>
    private void ImportColumnBreak(XElementHandle xmlReader)
    {
        NodeEnumerator enumerator;
        enumerator = xmlReader.TakeNodes().GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                XElementHandle element = enumerator.Current;
                int column;

                if (element.GetLocalName() == StringTable.GetLabel(-535506637)
                    && int.TryParse(element.TakeValue(), out column))
                    this.worksheet.VerticalPageBreaks.Add(
                        Math.Min(column, 16383),
                        0,
                        1048575
                    );
            }
        }
        finally { enumerator.Dispose(); }
    }

    /// <summary>
    /// Only the child elements with the matching break name are read.
    /// </summary>
    private void ImportRowBreaks(XElementHandle xmlReader)
    {
        NodeEnumerator enumerator;
        enumerator = xmlReader.TakeNodes().GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                XElementHandle subReader = enumerator.Current;

                if (subReader.GetLocalName() == StringTable.GetLabel(-535036180))
                    this.ImportRowBreak(subReader);
            }
        }
        finally { enumerator.Dispose(); }

    }

    /// <summary>
    /// Each parsable row number adds a horizontal break; numbers above 1048575 are clamped to
    /// 1048575, and the break spans columns 0 to 16383.
    /// </summary>
    private void ImportRowBreak(XElementHandle xmlReader)
    {
        NodeEnumerator enumerator;
        enumerator = xmlReader.TakeNodes().GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                XElementHandle element = enumerator.Current;
                int row;

                if (element.GetLocalName() == StringTable.GetLabel(-535036779)
                    && int.TryParse(element.TakeValue(), out row)
                )
                    this.worksheet.HorizontalPageBreaks.Add(Math.Min(row, 1048575), 0, 16383);
            }
        }
        finally { enumerator.Dispose(); }
    }

    /// <summary>
    /// Returns the parsed value when it is an integer of 0 or more, otherwise the default. For
    /// example, "300" gives 300, while "-5" and "abc" both give the default.
    /// </summary>
    private static int ParseNonNegative(string text, int defaultValue)
    {
        int value;

        if (!int.TryParse(text, out value) || value < 0)
            return defaultValue;

        return value;
    }
}
