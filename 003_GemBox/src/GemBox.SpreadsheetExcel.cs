/*
 * Turns one worksheet or chartsheet into the ordered list of records that makes up its package
 * part. AddSheetElements picks the worksheet or chartsheet sequence, and each Initialize step
 * appends its records in a fixed order. Record lists held in a SheetCache under fixed keys are
 * spliced in between those steps. The row pass in InitializeSheetData does more than write cells:
 * it adds comment positions and authors, hyperlink positions and shared strings to collections on
 * the WorkbookWriter, and InitializeHyperlinkRelationships later reads the hyperlink positions, so
 * the row pass must run first. Styles become indexes through the writer's GetStyleIndexes map, and
 * relationships to drawings, printer settings and images are added to the current package part as
 * their records are built.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using GemBox.Spreadsheet;

/// <summary>
/// Writes one sheet part; an instance serves a single worksheet and is used once, through
/// SerializeWorksheet.
/// </summary>
internal sealed class SheetXmlWriter : PartWriterBase
{
    /// <summary>
    /// Sheet whose rows, cells, view, print and protection settings are read while the records are
    /// built.
    /// </summary>
    private readonly ExcelWorksheet worksheet;
    /// <summary>
    /// Cached state taken from the worksheet's WriterState, or an empty SheetCache when none is
    /// stored there; its keyed record lists fill the gaps between the generated records.
    /// </summary>
    private readonly SheetCache sheetCache;

    public SheetXmlWriter(WorkbookWriter writer, ExcelWorksheet worksheet)
        : base(writer)
    {
        this.worksheet = worksheet;
        // The `as` cast yields null when WriterState is missing or of another type, and the `??`
        // then falls back to a new cache, so the field is never null after construction.
        this.sheetCache = worksheet.WriterState as SheetCache ?? new SheetCache();
    }

    /// <summary>
    /// Convenience entry point: builds a writer for the sheet and returns the text produced by the
    /// base class's WriteToString.
    /// </summary>
    public static string SerializeWorksheet(WorkbookWriter writer, ExcelWorksheet worksheet)
    {
        return new SheetXmlWriter(writer, worksheet).WriteToString();
    }

    /// <summary>
    /// Marks a sheet part as a root part for the base class.
    /// </summary>
    protected override bool IsRootPart() => true;

    /// <summary>
    /// Exposes the sheet cache to the base class as this part's resource set.
    /// </summary>
    protected override UniqueItemSet Resources() => sheetCache;

    /// <summary>
    /// Chartsheets and worksheets get different part names from the string table; every other
    /// SheetType takes the worksheet branch.
    /// </summary>
    protected override string PartName()
    {
        return worksheet.Type == SheetType.Chart
            ? StringTable.GetLabel(-535155530)
            : StringTable.GetLabel(-535155497);
    }

    protected override string ContentType()
    {
        return worksheet.Type == SheetType.Chart
            ? ContentTypeNames2.Chartsheet.GetContentType()
            : ContentTypeNames2.Worksheet.GetContentType();
    }

    /// <summary>
    /// Only SheetType.Worksheet gets the full worksheet sequence; every other type falls through to
    /// the chartsheet sequence.
    /// </summary>
    protected override void AddSheetElements(IList<RecordBase4> content)
    {
        if (worksheet.Type == SheetType.Worksheet)
        {
            AddWorksheetElements(content);
            return;
        }

        InitializeChartsheetContent(content);
    }

    /// <summary>
    /// Order matters here: each call appends to the same list, so moving a call moves its records
    /// within the part. InitializeSheetData must stay ahead of InitializeHyperlinkRelationships
    /// because it fills the hyperlink positions that step reads.
    /// </summary>
    protected void AddWorksheetElements(IList<RecordBase4> content)
    {
        // Opening record of the sheet; SheetEnd at the bottom closes it.
        content.Add(new ElementTypeA());

        // The dimension step needs the used range before the views, and the views come before the
        // column and row data.
        InitializeSheetProperties(content);
        InitializeSheetDimension(content);
        InitializeSheetViews(content);
        InitializeSheetFormatProperties(content);
        InitializeColumns(content);
        // Besides writing rows, this pass adds comment positions, comment authors, hyperlink
        // positions and shared strings to collections on the writer.
        InitializeSheetData(content);

        // Each DefaultStyle() lookup inserts the records cached under that key at this exact
        // point, between the generated records.
        CollectionExtensions.AddAll<RecordBase4>(content, sheetCache.DefaultStyle()[StringTable.GetLabel(-535156159)]);

        InitializeWorksheetProtection(content);
        InitializeWorksheetProtectedRanges(content);

        CollectionExtensions.AddAll<RecordBase4>(content, sheetCache.DefaultStyle()[StringTable.GetLabel(-535722620)]);

        // AutoFilter and sort state records are written only when the worksheet holds a filter or
        // a sort object.
        if (worksheet.Filter != null)
            AutoFilterWriter.WriteAutoFilter(content, worksheet.Filter, GetWriter().GetStyleIndexes());

        if (worksheet.Sort != null)
            AutoFilterWriter.WriteSortState(content, worksheet.Sort, GetWriter().GetStyleIndexes());

        CollectionExtensions.AddAll<RecordBase4>(content, sheetCache.DefaultStyle()[StringTable.GetLabel(-535723425)]);
        CollectionExtensions.AddAll<RecordBase4>(content, sheetCache.DefaultStyle()[StringTable.GetLabel(-535156120)]);

        // Merged ranges come after the cached lists above and before the hyperlink records.
        InitializeMergedCells(content);

        CollectionExtensions.AddAll<RecordBase4>(content, sheetCache.DefaultStyle()[StringTable.GetLabel(-535155302)]);
        CollectionExtensions.AddAll<RecordBase4>(content, sheetCache.DefaultStyle()[StringTable.GetLabel(-535155328)]);
        CollectionExtensions.AddAll<RecordBase4>(content, sheetCache.DefaultStyle()[StringTable.GetLabel(-535155284)]);

        // Reads the hyperlink positions that the row pass added, so a hyperlink on a row that was
        // skipped there gets no record.
        InitializeHyperlinkRelationships(content);
        InitializeWorksheetPrintOptions(content);
        InitializePageMargins(content);
        InitializeWorksheetPageSetup(content);
        InitializeHeaderFooter(content);
        InitializeWorksheetPageBreaks(content);

        CollectionExtensions.AddAll<RecordBase4>(content, sheetCache.DefaultStyle()[StringTable.GetLabel(-535155240)]);
        CollectionExtensions.AddAll<RecordBase4>(content, sheetCache.DefaultStyle()[StringTable.GetLabel(-535155255)]);
        CollectionExtensions.AddAll<RecordBase4>(content, sheetCache.DefaultStyle()[StringTable.GetLabel(-535155205)]);
        CollectionExtensions.AddAll<RecordBase4>(content, sheetCache.DefaultStyle()[StringTable.GetLabel(-535155221)]);

        // Each of these four steps adds a relationship to this part only when there is something
        // to point to, then appends a record that holds the relationship id.
        InitializeDrawing(content);
        InitializeLegacyDrawing(content);
        InitializeLegacyDrawingHeaderFooter(content);
        InitializeSheetBackgroundPictureRelationship(content);

        CollectionExtensions.AddAll<RecordBase4>(content, sheetCache.DefaultStyle()[StringTable.GetLabel(-535155429)]);
        CollectionExtensions.AddAll<RecordBase4>(content, sheetCache.DefaultStyle()[StringTable.GetLabel(-535155444)]);
        CollectionExtensions.AddAll<RecordBase4>(content, sheetCache.DefaultStyle()[StringTable.GetLabel(-535155406)]);
        CollectionExtensions.AddAll<RecordBase4>(content, sheetCache.DefaultStyle()[StringTable.GetLabel(-535155420)]);
        CollectionExtensions.AddAll<RecordBase4>(content, sheetCache.DefaultStyle()[StringTable.GetLabel(-535155372)]);

        // Closes the record that ElementTypeA opened.
        content.Add(new SheetEnd());
    }

    /// <summary>
    /// Shorter sequence for a sheet without cells: properties, view, protection, margins, page
    /// setup, header/footer, drawings and background, plus two cached lists.
    /// </summary>
    private void InitializeChartsheetContent(IList<RecordBase4> content)
    {
        content.Add(new ElementTypeA());

        InitializeChartsheetProperties(content);
        InitializeChartsheetViews(content);
        InitializeChartsheetProtection(content);

        CollectionExtensions.AddAll<RecordBase4>(content, sheetCache.DefaultStyle()[StringTable.GetLabel(-535155385)]);

        InitializePageMargins(content);
        InitializeChartsheetPageSetup(content);
        InitializeHeaderFooter(content);
        InitializeDrawing(content);
        InitializeLegacyDrawing(content);
        InitializeLegacyDrawingHeaderFooter(content);
        InitializeSheetBackgroundPictureRelationship(content);

        CollectionExtensions.AddAll<RecordBase4>(content, sheetCache.DefaultStyle()[StringTable.GetLabel(-535155406)]);
        CollectionExtensions.AddAll<RecordBase4>(content, sheetCache.DefaultStyle()[StringTable.GetLabel(-535155372)]);

        content.Add(new SheetEnd());
    }

    /// <summary>
    /// Writes the row data block: only rows with something to store are written, each row record
    /// followed by its cells, and any cached records keyed to the row are placed before it.
    /// </summary>
    private void InitializeSheetData(IList<RecordBase4> content)
    {
        // Opening record of the row block; EndRecord at the end of the method closes it.
        content.Add(new PlaceholderRecord3());

        // The loop covers only the rows the collection has allocated, so rows past Count are never
        // visited.
        int rowCount = worksheet.Rows.Count;

        // If the workbook's check values fail this test, output is cut to the first 150 rows.
        // Example: LicenseCheckA = 200 and LicenseCheckB = 50 give a difference of 150, so the cap
        // applies whatever the checksum holds.
        if (worksheet.Parent.LicenseCheckA - worksheet.Parent.LicenseCheckB == 150 ||
            worksheet.Parent.LicenseChecksum != worksheet.Parent.LicenseCheckA * 47 + worksheet.Parent.LicenseCheckB * 59)
        {
            // A writer whose IgnoresRowLimit returns true keeps every row; Math.Min leaves counts
            // of 150 or less unchanged.
            if (rowCount > 150 && !GetWriter().IgnoresRowLimit())
                rowCount = Math.Min(rowCount, 150);
        }

        // The loop index doubles as the row index in the comment and hyperlink positions below.
        for (int rowIndex = 0; rowIndex < rowCount; rowIndex++)
        {
            ExcelRow row = worksheet.Rows[rowIndex];
            ExcelCellCollection cells = row.AllocatedCells;

            // A row is written if it has a custom height, outline data, a style or a non-blank
            // cell, or if its Hidden flag differs from the cache's GetEnabled value. That same
            // value is stored as the sheet-wide flag in InitializeSheetFormatProperties.
            if (!row.IsHeightDefault || row.OutlineLevel > 0 || row.Collapsed || sheetCache.GetEnabled() ^ row.Hidden ||
                row.HasStyle() || !SheetXmlWriter2.IsRowBlank(cells))
            {
                CellElementMap rowElements;
                // Cached records tied to this row object go directly before its row record.
                if (sheetCache.RowStyles().TryGetValue(row, out rowElements))
                    CollectionExtensions.AddAll<RecordBase4>(content, rowElements[StringTable.GetLabel(-535155563)]);

                // The row record always comes before the row's cell records.
                content.Add(CreateRow(row));

                foreach (ExcelCell cell in cells)
                {
                    // Every allocated cell is checked for a comment or hyperlink, even one that
                    // gets no cell record below.
                    if (cell.HasComment())
                    {
                        ExcelComment comment = cell.Comment;
                        // Only the first position seen for a comment object is kept; a later cell
                        // with the same comment object does not replace it.
                        if (!GetWriter().CommentPositions().ContainsKey(comment))
                            GetWriter().CommentPositions().Add(comment, CellRange.RowColumnToPosition(rowIndex, cell.Column.Index));

                        string author = comment.Author;
                        // Authors are collected without duplicates, in the order they are first
                        // met across rows and cells.
                        if (!GetWriter().CommentAuthors().Contains(author))
                            GetWriter().CommentAuthors().Add(author);
                    }

                    // Same first-position-wins rule for hyperlinks;
                    // InitializeHyperlinkRelationships uses this position to find the cell the
                    // link covers.
                    if (cell.HasHyperlink())
                    {
                        SpreadsheetHyperlink hyperlink = cell.Hyperlink;
                        if (!GetWriter().HyperlinkPositions().ContainsKey(hyperlink))
                            GetWriter().HyperlinkPositions().Add(hyperlink, CellRange.RowColumnToPosition(rowIndex, cell.Column.Index));
                    }

                    // A cell record is written only when the cell has content or the cache holds
                    // records for it; a cell with only a comment or hyperlink gets no cell record.
                    if (cell.GetData().GetContent() != null || sheetCache.CellStyles().ContainsKey(cell))
                        WriteCell(content, cell);
                }

                // Progress advances once per written row; rows skipped by the test above do not
                // report.
                GetWriter().Progress().TaskCompleted();
            }
        }

        // Closes the row block opened by PlaceholderRecord3.
        content.Add(new EndRecord());
    }

    /// <summary>
    /// Builds the record for one row from its index, outline level, hidden and collapsed flags,
    /// height and style index.
    /// </summary>
    private HeaderBlock2 CreateRow(ExcelRow row)
    {
        var rowRecord = new HeaderBlock2();
        rowRecord.SetWidth(row.Index);
        rowRecord.SetExtraBits(row.OutlineLevel);
        rowRecord.SetFlag4(row.Hidden);
        rowRecord.SetFlag3(row.Collapsed);

        // A row with a non-default height stores its own height and custom-height flag; every
        // other row gets the fixed value 300 with no custom flag.
        if (!row.IsHeightDefault)
        {
            rowRecord.SetBitDepth((ushort)row.GetStoredHeight());
            rowRecord.SetFlag5(row.IsCustomHeight());
        }
        else
        {
            rowRecord.SetBitDepth(300);
        }

        // The style flag is set for any styled row, but the index is written only when it is above
        // zero, so a row whose style maps to index 0 carries the flag alone.
        if (row.HasStyle())
        {
            rowRecord.SetFlag6(true);
            int styleIndex = GetWriter().GetStyleIndexes()[row.GetStyle()];
            if (styleIndex > 0)
                rowRecord.SetHeight(styleIndex);
        }

        return rowRecord;
    }

    /// <summary>
    /// Writes one cell record: cached records keyed to the cell come first, then either the cached
    /// cell element or a freshly built one, and for array formulas the shared formula record after
    /// it.
    /// </summary>
    private void WriteCell(IList<RecordBase4> content, ExcelCell cell)
    {
        CellElementMap cellElements;
        // With no cached entry, a new empty map is used, so the lookups below find no cached
        // records for the cell.
        if (!sheetCache.CellStyles().TryGetValue(cell, out cellElements))
            cellElements = new CellElementMap();

        CollectionExtensions.AddAll<RecordBase4>(content, cellElements[StringTable.GetLabel(-535155577)]);

        // The position is built before choosing a path because both the cached element and a newly
        // built one need it.
        SheetDimensions position = CreateCellPosition(cell);

        // If the cache already holds a cell element for this cell, it is reused instead of being
        // rebuilt from the cell value.
        if (cellElements[StringTable.GetLabel(-535738148)].Count > 0)
        {
            WriteStoredCell(content, position, cellElements);
            return;
        }

        CellElement element = CreateCell(cell);
        element.SetPosition(position);
        content.Add(element);

        // The array formula record goes straight after the cell that anchors it, and only on the
        // newly built path.
        if (cell.FormulaData?.IsArrayFormula() ?? false)
            WriteArrayFormula(content, cell);
    }

    /// <summary>
    /// The first cached element is given the new position and written; a second cached element, if
    /// any, follows unchanged, and any past the second are not written.
    /// </summary>
    private static void WriteStoredCell(IList<RecordBase4> content, SheetDimensions position, CellElementMap cellElements)
    {
        var element = (CellElement)cellElements[StringTable.GetLabel(-535738148)][0];
        element.SetPosition(position);
        content.Add(element);

        if (cellElements[StringTable.GetLabel(-535738148)].Count > 1)
            content.Add(cellElements[StringTable.GetLabel(-535738148)][1]);
    }

    /// <summary>
    /// Chooses the record type for a cell: an array formula anchor, a parsed formula with its
    /// cached result, or a plain value record.
    /// </summary>
    private CellElement CreateCell(ExcelCell cell)
    {
        object value = cell.Value;
        object storedValue = cell.StoredValue;
        string formula = cell.Formula;
        CellFormula formulaData = cell.FormulaData;

        // Without a license, cells with a value in sheets past index 4, or in rows at index 150 or
        // above, draw down a counter on the writer. When it reaches zero the value is replaced by
        // WorkbookWriter.WatermarkValue and the counter resets to 20, so after a reset every 20th
        // such cell is replaced.
        if (!SpreadsheetInfo.IsLicensed)
        {
            if (worksheet.Index > 4 || cell.Row.Index >= 150)
            {
                if (value != null)
                {
                    WorkbookWriter writer = GetWriter();
                    // Example: the counter at 1 becomes 0, so this cell is replaced and the
                    // counter goes back to 20; the next 19 such cells keep their values.
                    int remaining = writer.GetWatermarkCounter() - 1;
                    writer.SetWatermarkCounter(remaining);

                    if (remaining <= 0)
                    {
                        GetWriter().SetWatermarkCounter(20);
                        value = WorkbookWriter.WatermarkValue;
                    }
                }
            }
        }

        CellValueKind kind;
        // The stored value is passed along so that text whose stored value is a CellFormula is
        // kept inline as a String result instead of going into shared strings.
        object cellValue = GetCellValue(value, storedValue, out kind);

        // Array formula cells are handled first; their record points to the array anchor and is
        // not built from the formula text.
        bool isArrayFormula = formulaData != null && formulaData.IsArrayFormula();
        if (isArrayFormula)
            return CreateArrayFormulaCell(cell, cellValue, kind);

        // Empty formulas and one fixed formula text from the string table skip the formula path.
        if (!string.IsNullOrEmpty(formula) && formula != StringTable.GetLabel(-535704661))
        {
            RecordBase6 formulaCell = CreateFormulaCell(formula, cellValue, kind);
            if (formulaCell != null)
                return formulaCell;

            // When the formula cannot be parsed, the value is worked out again with itself as the
            // stored value, so text now goes to shared strings and a SharedStringIndex kind
            // reaches CreateValueCell, which throws for the String kind.
            cellValue = GetCellValue(value, value, out kind);
        }

        return CreateValueCell(cellValue, kind);
    }

    /// <summary>
    /// Returns null when FormulaCodec.ParseFormula yields null, which sends CreateCell back to a
    /// plain value record; otherwise it pairs the parsed formula with a record holding the cached
    /// result.
    /// </summary>
    private RecordBase6 CreateFormulaCell(string formula, object value, CellValueKind kind)
    {
        LengthPrefixedBlobs parsedFormula = FormulaCodec.ParseFormula(formula,
            (SheetNameResolver)((WorkbookSession)GetWriter()).GetWorkbook(), ReferenceKind.Cell, worksheet.Index);
        // A null parse is passed back to the caller so it can fall back, and no exception is
        // raised here.
        if (parsedFormula == null)
            return null;

        RecordBase6 formulaCell = CreateFormulaRecord(value, kind);
        formulaCell.SetExtension(parsedFormula);
        formulaCell.SetFlag(true);
        return formulaCell;
    }

    /// <summary>
    /// The anchor record refers to its own row and column through CreateRefIndexFormula; the
    /// formula body itself goes in the separate record that WriteArrayFormula adds.
    /// </summary>
    private static RecordBase6 CreateArrayFormulaCell(ExcelCell cell, object value, CellValueKind kind)
    {
        RecordBase6 formulaCell = CreateFormulaRecord(value, kind);
        // The reference is built from the cell's own row and column indexes.
        formulaCell.SetExtension(FormulaCodec.CreateRefIndexFormula(cell.Row.Index, cell.Column.Index));
        formulaCell.SetFlag(true);
        return formulaCell;
    }

    /// <summary>
    /// Maps the cached-result kind to a formula record type. A String kind is stored inline here,
    /// while a SharedStringIndex kind throws because a formula result is not written as a shared
    /// string.
    /// </summary>
    private static RecordBase6 CreateFormulaRecord(object value, CellValueKind kind)
    {
        switch (kind)
        {
            case CellValueKind.Double:
                var numberRecord = new NumberFormulaRecord();
                numberRecord.SetPayload((double)value);
                return numberRecord;
            case CellValueKind.Bool:
                var boolRecord = new NumericRecord();
                boolRecord.SetPayload((bool)value);
                return boolRecord;
            case CellValueKind.String:
                var textRecord = new StateRecord();
                textRecord.SetPayload((string)value);
                return textRecord;
            case CellValueKind.SharedStringIndex:
                throw new InvalidOperationException(StringTable.GetLabel(-535155465));
            // An empty result is written as a number record holding 0.
            case CellValueKind.Empty:
                var emptyRecord = new NumberFormulaRecord();
                emptyRecord.SetPayload(0);
                return emptyRecord;
            default:
                throw new NotSupportedException(kind.ToString());
        }
    }

    /// <summary>
    /// Adds the array formula record that follows the anchor cell; it silently writes nothing when
    /// the formula text or data is missing or the formula does not parse.
    /// </summary>
    private void WriteArrayFormula(IList<RecordBase4> content, ExcelCell cell)
    {
        // The formula text and the formula data are both needed: the text for the parse and the
        // data for the array range.
        if (cell.Formula == null || cell.FormulaData == null)
            return;

        LengthPrefixedBlobs parsedFormula = FormulaCodec.ParseFormula(cell.Formula,
            (SheetNameResolver)((WorkbookSession)GetWriter()).GetWorkbook(), ReferenceKind.Array, worksheet.Index);
        if (parsedFormula == null)
            return;

        var arrayFormula = new WindowInfoRecord();
        // The header carries the array range, so the formula applies to that whole block of cells.
        arrayFormula.SetHeader(SpreadsheetEnumConverters.ToRangeBounds(cell.FormulaData.GetArrayRange()));
        arrayFormula.SetFlag(true);
        arrayFormula.SetFooter(parsedFormula);
        content.Add(arrayFormula);
    }

    /// <summary>
    /// Maps a value kind to a plain cell record; a text cell reaches here only as a shared string
    /// index.
    /// </summary>
    private static CellElement CreateValueCell(object value, CellValueKind kind)
    {
        switch (kind)
        {
            case CellValueKind.Double:
                var numberCell = new DoubleRecord();
                numberCell.SetAmount((double)value);
                return numberCell;
            case CellValueKind.Bool:
                var boolCell = new FlagRecord2();
                boolCell.SetEnabled((bool)value);
                return boolCell;
            case CellValueKind.String:
                // Inline text is allowed only as a formula result, so reaching this case raises
                // InvalidOperationException.
                throw new InvalidOperationException(StringTable.GetLabel(-535155657));
            // The boxed int index from GetStringValue is unboxed as int first and then converted
            // to uint.
            case CellValueKind.SharedStringIndex:
                var stringCell = new ValueRecord();
                stringCell.SetValue((uint)(int)value);
                return stringCell;
            case CellValueKind.Empty:
                return new BlankCellRecord();
            default:
                throw new NotSupportedException(kind.ToString());
        }
    }

    /// <summary>
    /// Sorts a cell value into a record kind and the value to store: numbers become doubles,
    /// booleans stay booleans, text becomes a shared-string index or inline text, dates become
    /// encoded doubles, and null or DBNull becomes Empty.
    /// </summary>
    private object GetCellValue(object value, object storedValue, out CellValueKind kind)
    {
        if (value == null)
        {
            kind = CellValueKind.Empty;
            return null;
        }

        // Utilities.GetTypeCode also hands back an out value, and that value replaces the original
        // before the switch cases read it.
        switch (Utilities.GetTypeCode(value, out value))
        {
            case TypeCode.Int64:
                long longValue = (long)value;
                // Longs beyond plus or minus 10^15 are written as text. Example: 2000000000000000
                // goes through ToString into shared strings, while 999999999999999 becomes a
                // double.
                if (longValue < -1000000000000000L || longValue > 1000000000000000L)
                    return GetStringValue(value.ToString(), storedValue, out kind);
                kind = CellValueKind.Double;
                return Convert.ToDouble(value, CultureInfo.InvariantCulture);
            case TypeCode.SByte:
            case TypeCode.Byte:
            case TypeCode.Int16:
            case TypeCode.UInt16:
            case TypeCode.Int32:
            case TypeCode.UInt32:
                kind = CellValueKind.Double;
                return Convert.ToDouble(value, CultureInfo.InvariantCulture);
            case TypeCode.Single:
                float floatValue = (float)value;
                // NaN and both infinities become the Error kind with the fixed code 36; finite
                // floats are widened to double.
                if (float.IsNaN(floatValue) || float.IsNegativeInfinity(floatValue) || float.IsPositiveInfinity(floatValue))
                {
                    kind = CellValueKind.Error;
                    return (byte)36;
                }
                kind = CellValueKind.Double;
                return Convert.ToDouble(floatValue);
            case TypeCode.Double:
                return GetDoubleValue((double)value, out kind);
            case TypeCode.Decimal:
                decimal decimalValue = (decimal)value;
                // Any decimal equal to zero, whatever its sign or scale, is replaced by a plain
                // zero before conversion.
                if (decimalValue == decimal.Zero)
                    decimalValue = default(decimal);
                kind = CellValueKind.Double;
                return Convert.ToDouble(decimalValue);
            case TypeCode.Boolean:
                kind = CellValueKind.Bool;
                return (bool)value;
            case TypeCode.String:
                return GetStringValue((string)value, storedValue, out kind);
            case TypeCode.DateTime:
                // Dates are encoded as a double using the workbook's 1904 setting, and the result
                // passes through the same NaN and infinity check as plain doubles.
                return GetDoubleValue(Utilities.GetEncodedDateTime((DateTime)value, worksheet.Parent.Use1904DateSystem), out kind);
            case TypeCode.DBNull:
                kind = CellValueKind.Empty;
                return null;
            default:
                // Any other type is written as its ToString text, through shared strings unless
                // the stored value is a CellFormula.
                return GetStringValue(value.ToString(), storedValue, out kind);
        }
    }

    /// <summary>
    /// Same rule as for floats: NaN and infinities map to the Error kind with the fixed code 36,
    /// and every other double passes through unchanged.
    /// </summary>
    private static object GetDoubleValue(double value, out CellValueKind kind)
    {
        if (double.IsNaN(value) || double.IsNegativeInfinity(value) || double.IsPositiveInfinity(value))
        {
            kind = CellValueKind.Error;
            return (byte)36;
        }

        kind = CellValueKind.Double;
        return Convert.ToDouble(value);
    }

    /// <summary>
    /// Text is returned inline when the stored value is a CellFormula. Otherwise it is added to the
    /// writer's shared strings and the index is returned, so equal text can map to one entry.
    /// </summary>
    private object GetStringValue(string text, object storedValue, out CellValueKind kind)
    {
        // A CellFormula stored value means this text is a formula's cached result, which
        // CreateFormulaRecord writes inline.
        if (storedValue is CellFormula)
        {
            kind = CellValueKind.String;
            return text;
        }

        // Rich text runs held as the stored value are kept, so their formatting goes into the
        // shared string; otherwise the plain text is used.
        TextRuns textRuns = storedValue as TextRuns;
        int index = GetWriter().SharedStrings().GetOrAddIndex(textRuns != null ? new CellText(textRuns) : new CellText(text));
        kind = CellValueKind.SharedStringIndex;
        return index;
    }

    /// <summary>
    /// Builds the position part of a cell record: the column index, a flag for cells listed in the
    /// cache's CellFlags, and the style index when it is above zero.
    /// </summary>
    private SheetDimensions CreateCellPosition(ExcelCell cell)
    {
        var position = new SheetDimensions();
        // The row index is not stored here, since the cell record follows its row record.
        position.SetFirstRowIndex(cell.Column.Index);
        position.SetHasFlag(sheetCache.CellFlags().ContainsKey(cell));

        StyleOverrides originalStyle = null;
        // DateTime cells with one particular number format are looked up under a different format.
        // The overrides are swapped for a copy, changed, used for the index lookup and then put
        // back, so the cell's own style is left as it was.
        if (cell.ValueType == CellValueType.DateTime && cell.Style.NumberFormat == StringTable.GetLabel(-535630928))
        {
            originalStyle = cell.GetStyleOverrides();
            // Copy2 keeps the original overrides untouched while the copy's number format is
            // changed.
            cell.SetStyleOverrides(originalStyle.Copy2());
            cell.Style.NumberFormat = StringTable.GetLabel(-535045647);
        }

        // Index 0 is not written, matching the row and column handling.
        int styleIndex = GetWriter().GetStyleIndexes()[cell.GetStyleOverrides()];
        if (styleIndex > 0)
            position.SetLastRowIndex(styleIndex);

        // Restores the original overrides so the temporary format change does not survive the
        // save.
        if (originalStyle != null)
            cell.SetStyleOverrides(originalStyle);

        return position;
    }

    /// <summary>
    /// Worksheet properties record: code name, the cache's GetVisible value, tab color when set,
    /// filter mode, outline button placement and fit-to-page.
    /// </summary>
    private void InitializeSheetProperties(IList<RecordBase4> content)
    {
        var properties = new RecordWithFlags();
        properties.SetCaption(worksheet.CodeName);
        properties.SetProtected(sheetCache.GetVisible());

        if (!worksheet.TabColor.IsEmpty)
            properties.SetStyle(ColorRecordFactory.CreateColorRecord(worksheet.TabColor.ToColorData()));

        // FilterMode, the two outline button options and FitToPage are copied into the record's
        // flag setters one for one.
        properties.SetCompressed(worksheet.FilterMode);
        properties.SetReadOnly(worksheet.ViewOptions.OutlineRowButtonsBelow);
        properties.SetHidden(worksheet.ViewOptions.OutlineColumnButtonsRight);
        properties.SetLinked(worksheet.PrintOptions.FitToPage);

        content.Add(properties);
    }

    private void InitializeChartsheetProperties(IList<RecordBase4> content)
    {
        var properties = new PersistedRecord();
        properties.SetLabel(worksheet.CodeName);

        if (!worksheet.TabColor.IsEmpty)
            properties.SetBody(ColorRecordFactory.CreateColorRecord(worksheet.TabColor.ToColorData()));

        content.Add(properties);
    }

    /// <summary>
    /// Writes the used range reported by SheetXmlWriter2.GetUsedRange as a single range record.
    /// </summary>
    private void InitializeSheetDimension(IList<RecordBase4> content)
    {
        int firstRow, firstColumn, lastRow, lastColumn;
        SheetXmlWriter2.GetUsedRange(worksheet, out firstRow, out firstColumn, out lastRow, out lastColumn);

        var dimension = new PayloadRecord();
        var bounds = new CellRangeBounds();
        bounds.SetFirstRow(firstRow);
        bounds.SetFirstColumn(firstColumn);
        bounds.SetLastRow(lastRow);
        bounds.SetLastColumn(lastColumn);
        dimension.SetPayload(bounds);

        content.Add(dimension);
    }

    /// <summary>
    /// Writes the views block: one view record, an optional pane record and an optional selection
    /// record, then two closing records.
    /// </summary>
    private void InitializeSheetViews(IList<RecordBase4> content)
    {
        content.Add(new SheetViewsStart());

        var sheetView = new StateSnapshot();

        // The active flag is set only for the workbook's active worksheet, by reference
        // comparison.
        sheetView.SetIsWrapped(worksheet == worksheet.GetWorksheets().ActiveWorksheet);
        sheetView.SetFlags(0);
        sheetView.SetColumnCount(worksheet.ViewOptions.FirstVisibleRow);
        sheetView.SetOffset(worksheet.ViewOptions.FirstVisibleColumn);
        sheetView.SetHeight((ushort)worksheet.ViewOptions.Zoom);
        sheetView.SetTopMargin((ushort)worksheet.ViewOptions.PageBreakViewZoom);
        sheetView.SetIsFilterEnabled(worksheet.ViewOptions.ShowFormulas);
        sheetView.SetIsLocked(worksheet.ViewOptions.ShowGridLines);
        sheetView.SetIsHidden(worksheet.ViewOptions.ShowSheetHeaders);
        sheetView.SetIsProtected(worksheet.ViewOptions.ShowZeroValues);
        sheetView.SetIsAutoFit(worksheet.ViewOptions.ShowColumnsFromRightToLeft);
        sheetView.SetIsItalic(worksheet.ViewOptions.ShowOutlineSymbols);

        // In page break preview the page break zoom is the displayed zoom and the view type is
        // forced to page break preview; otherwise the normal zoom and the worksheet's own view
        // type are used.
        if (worksheet.ViewOptions.ShowInPageBreakPreview)
        {
            sheetView.SetWidth((ushort)worksheet.ViewOptions.PageBreakViewZoom);
            sheetView.SetRowCount(SpreadsheetEnumConverters.ToViewTypeCode(ViewType.PageBreakPreview));
        }
        else
        {
            sheetView.SetWidth((ushort)worksheet.ViewOptions.Zoom);
            sheetView.SetRowCount(SpreadsheetEnumConverters.ToViewTypeCode(worksheet.ViewOptions.ViewType));
        }

        // A color index from the cache is used when present, with the fixed value 64 otherwise;
        // values above 255 are cut by the byte cast.
        int? colorIndex = sheetCache != null ? sheetCache.GetIndex() : null;
        if (colorIndex.HasValue)
            sheetView.SetAlignment((byte)colorIndex.Value);
        else
            sheetView.SetAlignment(64);

        content.Add(sheetView);

        PanePosition? activePanePosition = null;

        // The pane record is written only for split or frozen panes, and the active pane it stores
        // also sets the pane code of the selection below.
        if (worksheet.HasSplitOrFreezePanes)
        {
            WorksheetPanes panes = worksheet.Panes;
            var pane = new ScaledRecord();

            pane.SetScaleX(panes.XSplit);
            pane.SetScaleY(panes.YSplit);

            // The top-left cell position text is turned into row and column indexes before it is
            // stored.
            if (panes.TopLeftCell != null)
            {
                int row, col;
                CellRange.PositionToRowColumn(panes.TopLeftCell, out row, out col);

                pane.SetFirstRow(row);
                pane.SetLastRow(col);
            }

            activePanePosition = panes.ActivePane;
            pane.SetDepth(SpreadsheetEnumConverters.ToPanePositionCode(activePanePosition.Value));

            // Frozen sets both flags and FrozenSplit sets only the second; a plain split sets
            // neither.
            if (panes.State == PanesState.Frozen)
            {
                pane.SetLocked(true);
                pane.SetVisible(true);
            }

            if (panes.State == PanesState.FrozenSplit)
                pane.SetVisible(true);

            content.Add(pane);
        }

        CellRangeCollection selectedRanges = worksheet.SelectedRanges;

        // The first selected range supplies the two single values, and every range, the first
        // included, is then added to the range list.
        if (selectedRanges.Count > 0)
        {
            var selection = new RangeListRecord();
            // Without panes there is no active pane, so the selection falls back to the TopLeft
            // pane code.
            selection.SetKind(SpreadsheetEnumConverters.ToPanePositionCode(activePanePosition.GetValueOrDefault(PanePosition.TopLeft)));
            selection.SetIndex(selectedRanges[0].FirstRowIndex);
            selection.SetLevel(selectedRanges[0].FirstColumnIndex);

            foreach (CellRange range in selectedRanges)
            {
                var area = new CellRangeBounds();
                area.SetFirstRow(range.FirstRowIndex);
                area.SetFirstColumn(range.FirstColumnIndex);
                area.SetLastRow(range.LastRowIndex);
                area.SetLastColumn(range.LastColumnIndex);
                selection.GetRanges().Add(area);
            }

            content.Add(selection);
        }

        // These two records close the views block opened by SheetViewsStart.
        content.Add(new EmptyRecord9());
        content.Add(new EmptyRecord2());
    }

    /// <summary>
    /// Chartsheet view: active flag, a zero count, the zoom and the closing records.
    /// </summary>
    private void InitializeChartsheetViews(IList<RecordBase4> content)
    {
        content.Add(new ChartSheetViewsStart());

        var sheetView = new HeaderRecord4();

        sheetView.SetEnabled(worksheet == worksheet.GetWorksheets().ActiveWorksheet);
        sheetView.SetCount(0);

        // The same zoom choice as for worksheets: the page break zoom in preview, the normal zoom
        // otherwise.
        if (worksheet.ViewOptions.ShowInPageBreakPreview)
            sheetView.SetSequence((uint)worksheet.ViewOptions.PageBreakViewZoom);
        else
            sheetView.SetSequence((uint)worksheet.ViewOptions.Zoom);

        content.Add(sheetView);
        content.Add(new EmptyRecord());
        content.Add(new MarkerRecord());
    }

    /// <summary>
    /// Writes sheet-wide row and column defaults, the highest outline levels, and the cache's
    /// GetEnabled value as the sheet-wide flag.
    /// </summary>
    private void InitializeSheetFormatProperties(IList<RecordBase4> content)
    {
        var formatProperties = new SheetFormatRecord();

        formatProperties.SetDefaultRowHeight((ushort)worksheet.DefaultRowHeight);
        formatProperties.SetCustomHeight(worksheet.HasCustomDefaultRowHeight());

        {
            int baseColumnWidth, defaultColumnWidth;
            bool defaultColumnWidthIsCustom;

            worksheet.GetDefaultColumnWidths(out baseColumnWidth,
                out defaultColumnWidth, out defaultColumnWidthIsCustom);
            // A negative base column width from GetDefaultColumnWidths falls back to 8.
            formatProperties.SetBaseColumnWidth((ushort)(baseColumnWidth >= 0 ? baseColumnWidth : 8));
            formatProperties.SetDefaultColumnWidth((uint)defaultColumnWidth);
        }

        // Outline levels are cut to a byte by the cast.
        formatProperties.SetOutlineLevelRow((byte)worksheet.Rows.GetMaxOutlineLevel());
        formatProperties.SetOutlineLevelColumn((byte)worksheet.Columns.GetMaxOutlineLevel());

        if (sheetCache != null)
            formatProperties.SetZeroHeight(sheetCache.GetEnabled());

        content.Add(formatProperties);
    }

    /// <summary>
    /// Writes column records only for columns that differ from the defaults, and merges runs of
    /// adjacent columns with identical settings into one ranged record.
    /// </summary>
    private void InitializeColumns(IList<RecordBase4> content)
    {
        int columnCount = worksheet.Columns.Count;

        // Add columns that differ from other columns in sheet.
        var columnIndexes = new List<int>();

        for (int i = 0; i < columnCount; i++)
        {
            var column = worksheet.Columns[i];

            // A column counts as non-default if its width differs from the sheet default, it has
            // outline data, it is hidden or collapsed, or it has a non-empty style.
            if (column.Width != worksheet.DefaultColumnWidth || column.OutlineLevel > 0 ||
                column.Collapsed || column.Hidden || !column.GetStyle().IsEmpty())
                columnIndexes.Add(i);
        }

        // When no column qualifies, even the block's opening and closing records are left out.
        if (columnIndexes.Count > 0)
        {
            content.Add(new ElementTypeB());

            int firstIndex = -1,
                lastIndex = -1;
            ExcelColumn column = null;

            // Example: qualifying columns 2, 3 and 4 that share every setting, followed by column
            // 6, give one record for 2-4 and one for 6-6; a gap in the indexes always starts a new
            // run.
            foreach (int i in columnIndexes)
            {
                var nextColumn = worksheet.Columns[i];

                // The first qualifying column starts a run with first and last index both equal to
                // its index.
                if (column == null)
                {
                    column = nextColumn;
                    firstIndex = lastIndex = i;
                }
                else if (i - 1 == lastIndex &&
                    column.Width == nextColumn.Width && column.GetStyle().Equals(nextColumn.GetStyle()) && column.OutlineLevel == nextColumn.OutlineLevel &&
                    column.Hidden == nextColumn.Hidden && column.Collapsed == nextColumn.Collapsed)
                {
                    // A run grows only when the next index is exactly one past the current last
                    // index and width, style, outline level, hidden and collapsed all match.
                    lastIndex++;
                }
                else
                {
                    // A break in the run writes the finished run, and the current column then
                    // starts a new one.
                    WriteColumn(content, firstIndex, lastIndex, column);
                    column = nextColumn;
                    firstIndex = lastIndex = i;
                }
            }

            // The last run is still open when the loop ends, so it is written here.
            WriteColumn(content, firstIndex, lastIndex, column);

            content.Add(new EmptyRecord3());
        }
    }

    /// <summary>
    /// Writes one column range record with width, outline level, hidden and collapsed flags and the
    /// style index; the width and style index are cast to uint.
    /// </summary>
    private void WriteColumn(
        IList<RecordBase4> content,
        int firstColumnIndex, int lastColumnIndex,
        ExcelColumn column)
    {
        var columnRecord = new WindowOptionsRecord();
        columnRecord.SetFirstRow(firstColumnIndex);
        columnRecord.SetLastRow(lastColumnIndex);
        columnRecord.SetFirstColumn((uint)column.Width);
        // This flag is set on every column record written here.
        columnRecord.SetDisplayFormulas(true);
        columnRecord.SetZoom(column.OutlineLevel);
        columnRecord.SetHasSplit(column.Hidden);
        columnRecord.SetSelected(column.Collapsed);
        // Unlike rows and cells, the style index is written even when it is 0.
        columnRecord.SetLastColumn((uint)GetWriter().GetStyleIndexes()[column.GetStyle()]);
        content.Add(columnRecord);
    }

    /// <summary>
    /// Writes nothing for an unprotected sheet. A nonzero legacy hash, or no algorithm name, gives
    /// a single legacy record with that hash. Otherwise a record with algorithm, hash, salt and
    /// spin count is written, followed by a legacy record without a hash.
    /// </summary>
    private void InitializeWorksheetProtection(IList<RecordBase4> content)
    {
        if (!worksheet.Protected)
            return;

        WorksheetProtection protection = worksheet.ProtectionSettings;

        // A nonzero PasswordHash takes the legacy path even when an algorithm name is also set.
        if (protection.PasswordHash != 0 || string.IsNullOrEmpty(protection.GetAlgorithmName()))
        {
            var obsolete = new MetricsRecord();
            obsolete.SetFormatVersion((ushort)protection.PasswordHash);

            InitializeObsoleteSheetProtection(worksheet.Protected, protection, obsolete);
            content.Add(obsolete);
            return;
        }

        // The spin count goes into the version setter, cast to uint.
        var newProtection = new LayoutState();
        newProtection.SetVersion((uint)protection.GetSpinCount());

        var algorithm = new ChartLayout();
        algorithm.SetAlgorithmName(protection.GetAlgorithmName());
        // Hash and salt are stored as Base64 text and decoded here; Convert.FromBase64String
        // throws on null or on text that is not valid Base64.
        algorithm.SetHashValue(Convert.FromBase64String(protection.GetHashValue()));
        algorithm.SetSaltValue(Convert.FromBase64String(protection.GetSaltValue()));
        newProtection.SetLayout(algorithm);

        InitializeObsoleteSheetProtection(worksheet.Protected, protection, newProtection);
        content.Add(newProtection);

        // The second legacy record repeats the permission flags but no password hash.
        var obsolete2 = new MetricsRecord();

        InitializeObsoleteSheetProtection(worksheet.Protected, protection, obsolete2);
        content.Add(obsolete2);
    }

    /// <summary>
    /// Copies the protect flag and 15 permission flags into the 16 integer slots, in a fixed order,
    /// as 1 or 0.
    /// </summary>
    private static void InitializeObsoleteSheetProtection(bool protect, WorksheetProtection protection, IIntegerProperties sheetProtection)
    {
        sheetProtection.WriteSlot01(protect ? 1 : 0);
        sheetProtection.WriteSlot02(protection.AllowEditingObjects ? 1 : 0);
        sheetProtection.WriteSlot03(protection.AllowEditingScenarios ? 1 : 0);
        sheetProtection.WriteSlot04(protection.AllowFormattingCells ? 1 : 0);
        sheetProtection.WriteSlot05(protection.AllowFormattingColumns ? 1 : 0);
        sheetProtection.WriteSlot06(protection.AllowFormattingRows ? 1 : 0);
        sheetProtection.WriteSlot07(protection.AllowInsertingColumns ? 1 : 0);
        sheetProtection.WriteSlot08(protection.AllowInsertingRows ? 1 : 0);
        sheetProtection.WriteSlot09(protection.AllowInsertingHyperlinks ? 1 : 0);
        sheetProtection.WriteSlot10(protection.AllowDeletingColumns ? 1 : 0);
        sheetProtection.WriteSlot11(protection.AllowDeletingRows ? 1 : 0);
        sheetProtection.WriteSlot12(protection.AllowSelectingLockedCells ? 1 : 0);
        sheetProtection.WriteSlot13(protection.AllowSorting ? 1 : 0);
        sheetProtection.WriteSlot14(protection.AllowUsingAutoFilter ? 1 : 0);
        sheetProtection.WriteSlot15(protection.AllowUsingPivotTableReports ? 1 : 0);
        sheetProtection.WriteSlot16(protection.AllowSelectingUnlockedCells ? 1 : 0);
    }

    /// <summary>
    /// Chartsheet version of the protection rules: the same legacy-or-algorithm choice, storing
    /// only the protect flag and the edit-objects flag.
    /// </summary>
    private void InitializeChartsheetProtection(IList<RecordBase4> content)
    {
        if (!worksheet.Protected)
            return;

        WorksheetProtection protection = worksheet.ProtectionSettings;

        // The same test as for worksheets decides between the legacy-only record and the algorithm
        // record.
        if (protection.PasswordHash != 0 || string.IsNullOrEmpty(protection.GetAlgorithmName()))
        {
            var obsolete = new HeaderRecord();

            obsolete.SetFlags((ushort)protection.PasswordHash);
            obsolete.SetWidth(worksheet.Protected ? 1 : 0);
            obsolete.SetHeight(protection.AllowEditingObjects ? 1 : 0);

            content.Add(obsolete);
            return;
        }

        // The algorithm record holds spin count, algorithm, hash and salt plus the two flags, and
        // is followed by a legacy record without a hash.
        var newProtection = new HeaderRecord3();
        newProtection.SetSequence((uint)protection.GetSpinCount());

        var algorithm = new ChartLayout();
        algorithm.SetAlgorithmName(protection.GetAlgorithmName());
        algorithm.SetHashValue(Convert.FromBase64String(protection.GetHashValue()));
        algorithm.SetSaltValue(Convert.FromBase64String(protection.GetSaltValue()));
        newProtection.SetPayload(algorithm);

        newProtection.SetFirstIndex(worksheet.Protected ? 1 : 0);
        newProtection.SetLastIndex(protection.AllowEditingObjects ? 1 : 0);

        content.Add(newProtection);

        // This record repeats the two flags and leaves its hash field unset.
        var obsolete2 = new HeaderRecord();

        obsolete2.SetWidth(worksheet.Protected ? 1 : 0);
        obsolete2.SetHeight(protection.AllowEditingObjects ? 1 : 0);

        content.Add(obsolete2);
    }

    /// <summary>
    /// Each protected range may list several areas separated by spaces, and each area is written as
    /// its own set of records.
    /// </summary>
    private void InitializeWorksheetProtectedRanges(IList<RecordBase4> content)
    {
        foreach (ProtectedRange protectedRange in worksheet.ProtectedRanges)
        {
            // Assure that range is multi-area, it will be then separated into each area.
            foreach (string range in protectedRange.RefersToCells.Split(new[] { ' ' }))
                InitializeProtectedRange(content, protectedRange, range);
        }
    }

    /// <summary>
    /// For one area: when an algorithm is set, a record with algorithm, hash, salt, spin count,
    /// title and security descriptor comes first. A legacy record with the same area, title and
    /// descriptor always follows.
    /// </summary>
    private void InitializeProtectedRange(IList<RecordBase4> content,
        ProtectedRange protectedRange, string range)
    {
        int password = protectedRange.LegacyPassword;

        // An algorithm name moves the password into the algorithm record, so the legacy record
        // written afterwards stores 0 instead of LegacyPassword.
        if (!string.IsNullOrEmpty(protectedRange.PasswordAlgorithmName))
        {
            password = 0;

            var newProtection = new SheetRecord();
            newProtection.GetItems().Add(ToSqRefRange(range));
            newProtection.SetVersion((uint)protectedRange.PasswordSpinCount);

            var newAlgorithm = new ChartLayout();
            newAlgorithm.SetAlgorithmName(protectedRange.PasswordAlgorithmName);
            newAlgorithm.SetHashValue(Convert.FromBase64String(protectedRange.PasswordHashValue));
            newAlgorithm.SetSaltValue(Convert.FromBase64String(protectedRange.PasswordSaltValue));
            newProtection.SetFooter(newAlgorithm);

            var newDetails = new BlobRecord();
            newDetails.SetLabel(protectedRange.Title);
            newDetails.SetPayload(protectedRange.SecurityDescriptorData ?? Array.Empty<byte>());
            newProtection.SetTrailer(newDetails);

            content.Add(newProtection);
        }

        // Also written for ranges with an algorithm, in which case its password field holds 0.
        var protection = new RecordWithItems();
        protection.GetItems().Add(ToSqRefRange(range));
        protection.SetFormatVersion((ushort)password);

        var details = new BlobRecord();
        details.SetLabel(protectedRange.Title);
        details.SetPayload(protectedRange.SecurityDescriptorData ?? Array.Empty<byte>());
        protection.SetFooter(details);

        content.Add(protection);
    }

    /// <summary>
    /// Turns one area text into range bounds through the worksheet's GetSubrange, which is the part
    /// that parses the text.
    /// </summary>
    private CellRangeBounds ToSqRefRange(string range)
    {
        return SpreadsheetEnumConverters.ToRangeBounds(worksheet.Cells.GetSubrange(range));
    }

    /// <summary>
    /// Writes merged ranges as a counted list: a header with the count, one record per range, then
    /// a closing record; an empty collection writes nothing.
    /// </summary>
    private void InitializeMergedCells(IList<RecordBase4> content)
    {
        ICollection<CellValueRange> ranges = worksheet.GetMergedCells().GetRanges();

        if (ranges.Count == 0)
            return;

        var mergeCells = new StreamOffsetSnapshot();
        // The count is written before the items, so it must equal the number of records the loop
        // adds.
        mergeCells.SetStreamOffset((uint)ranges.Count);
        content.Add(mergeCells);

        // Each range stores first row, first column, last row and last column, in that order of
        // setters.
        foreach (CellValueRange range in ranges)
        {
            var mergeCell = new WindowRecord();
            mergeCell.SetStartRow(range.FirstRowIndex);
            mergeCell.SetEndRow(range.FirstColumnIndex);
            mergeCell.SetStartColumn(range.LastRowIndex);
            mergeCell.SetEndColumn(range.LastColumnIndex);
            content.Add(mergeCell);
        }

        content.Add(new MergeCellsEnd());
    }

    /// <summary>
    /// Writes a record for each worksheet hyperlink that the row pass found on a cell; hyperlinks
    /// missing from HyperlinkPositions are skipped.
    /// </summary>
    private void InitializeHyperlinkRelationships(IList<RecordBase4> content)
    {
        foreach (SpreadsheetHyperlink hyperlink in worksheet.Hyperlinks)
        {
            if (GetWriter().HyperlinkPositions().ContainsKey(hyperlink))
            {
                // The stored position finds the cell, and the record covers its whole merged range
                // when the cell is merged.
                ExcelCell cell = worksheet.Cells[GetWriter().HyperlinkPositions()[hyperlink]];

                var newHyperlink = new ExternalLinkRecord();
                newHyperlink.SetHeader(SpreadsheetEnumConverters.ToRangeBounds(cell.MergedRange ?? cell.ToCellRange()));

                // Internal links store their location as text, while external links store the id
                // of a new external relationship on this part.
                if (!hyperlink.IsExternal)
                    newHyperlink.SetSecondValue(hyperlink.Location);
                else
                    newHyperlink.SetFirstValue(GetPackagePart().AddExternalRelationship(
                        RelationshipTypes.Hyperlink.GetUri(), hyperlink.Location).GetId());

                if (!string.IsNullOrEmpty(hyperlink.ToolTip))
                    newHyperlink.SetThirdValue(hyperlink.ToolTip);

                content.Add(newHyperlink);
            }
        }
    }

    /// <summary>
    /// A print options record is written only when at least one of the four options is on.
    /// </summary>
    private void InitializeWorksheetPrintOptions(IList<RecordBase4> content)
    {
        ExcelPrintOptions printOptions = worksheet.PrintOptions;

        if (printOptions.VerticalCentered || printOptions.HorizontalCentered ||
            printOptions.PrintGridlines || printOptions.PrintHeadings)
        {
            var printOptionsRecord = new FlagsRecord2();
            printOptionsRecord.SetFlagFour(printOptions.PrintGridlines);
            printOptionsRecord.SetFlagThree(printOptions.PrintHeadings);
            printOptionsRecord.SetFlagOne(printOptions.HorizontalCentered);
            printOptionsRecord.SetFlagTwo(printOptions.VerticalCentered);
            content.Add(printOptionsRecord);
        }
    }

    /// <summary>
    /// Page margins are written every time, for worksheets and chartsheets alike.
    /// </summary>
    private void InitializePageMargins(IList<RecordBase4> content)
    {
        ExcelPrintOptions printOptions = worksheet.PrintOptions;

        var pageMargins = new PageMarginsRecord();
        pageMargins.SetTop(printOptions.TopMargin);
        pageMargins.SetBottom(printOptions.BottomMargin);
        pageMargins.SetLeft(printOptions.LeftMargin);
        pageMargins.SetRight(printOptions.RightMargin);
        pageMargins.SetHeader(printOptions.HeaderMargin);
        pageMargins.SetFooter(printOptions.FooterMargin);
        content.Add(pageMargins);
    }

    /// <summary>
    /// Worksheet page setup: print flags, scaling, paper size, page number, fit-to-pages,
    /// resolutions and copies, plus a relationship to stored printer settings when present.
    /// </summary>
    private void InitializeWorksheetPageSetup(IList<RecordBase4> content)
    {
        ExcelPrintOptions printOptions = worksheet.PrintOptions;
        var pageSetup = new SheetViewRecord();

        pageSetup.SetSelected(printOptions.PrintBlackWhite);
        pageSetup.SetVisible(printOptions.DraftQuality);
        pageSetup.SetMerged(printOptions.UseStartPageNumber);
        pageSetup.SetLocked(!printOptions.Portrait);
        pageSetup.SetHasBorder(printOptions.PrintCellNotes);
        pageSetup.SetFrozen(printOptions.PrintNotesSheetEnd);
        pageSetup.SetHidden(printOptions.PrintPagesInRows);
        pageSetup.SetLastRow((uint)printOptions.AutomaticPageBreakScalingFactor);
        // An unset paper size is written as 9.
        pageSetup.SetFirstRow((uint)printOptions.PaperSizeValue.GetValueOrDefault(9));
        // The start page number is written only when a value has been set.
        if (printOptions.StartPageNumberValue.HasValue)
            pageSetup.SetLevel(printOptions.StartPageNumber);
        pageSetup.SetOffset((uint)printOptions.FitWorksheetWidthToPages);
        pageSetup.SetSize((uint)printOptions.FitWorksheetHeightToPages);
        pageSetup.SetFirstColumn((uint)printOptions.PrintResolution);
        pageSetup.SetLastColumn((uint)printOptions.VerticalPrintResolution);
        pageSetup.SetSheetIndex((uint)printOptions.NumberOfCopies);

        // Printer settings bytes become their own part, and this record keeps the relationship id
        // that points to it.
        if (printOptions.PrinterSettingsData != null)
            pageSetup.SetLabel(GetPackagePart().AddRelationship(null, FunctionDescriptors.FunctionEntry23.GetUri(),
                GetWriter().AddPrinterSettingsPart(GetPartPath(), printOptions.PrinterSettingsData), false).GetId());

        content.Add(pageSetup);
    }

    /// <summary>
    /// Chartsheet page setup: a smaller set of the same options and the same printer-settings
    /// relationship.
    /// </summary>
    private void InitializeChartsheetPageSetup(IList<RecordBase4> content)
    {
        ExcelPrintOptions printOptions = worksheet.PrintOptions;
        var pageSetup = new SettingsRecord();

        pageSetup.SetSelected(printOptions.PrintBlackWhite);
        pageSetup.SetVisible(printOptions.DraftQuality);
        pageSetup.SetPrintable(printOptions.UseStartPageNumber);
        pageSetup.SetHidden(!printOptions.Portrait);
        // An unset paper size is written as 9; the start page number, when set, is cast to short.
        pageSetup.SetFirstRow((uint)printOptions.PaperSizeValue.GetValueOrDefault(9));
        if (printOptions.StartPageNumberValue.HasValue)
            pageSetup.SetZoom((short)printOptions.StartPageNumber);
        pageSetup.SetLastRow((uint)printOptions.PrintResolution);
        pageSetup.SetFirstColumn((uint)printOptions.VerticalPrintResolution);
        pageSetup.SetLastColumn((uint)printOptions.NumberOfCopies);

        if (printOptions.PrinterSettingsData != null)
            pageSetup.SetLabel(GetPackagePart().AddRelationship(null, FunctionDescriptors.FunctionEntry23.GetUri(),
                GetWriter().AddPrinterSettingsPart(GetPartPath(), printOptions.PrinterSettingsData), false).GetId());

        content.Add(pageSetup);
    }

    /// <summary>
    /// Writes headers and footers only when the worksheet has them. The default, even and first
    /// page texts each go in only when that page exists and has content, and within a page the
    /// header and footer each go in only when set.
    /// </summary>
    private void InitializeHeaderFooter(IList<RecordBase4> content)
    {
        if (worksheet.HasHeadersFooters)
        {
            SheetHeaderFooter header = worksheet.HeadersFooters;
            var headerFooter = new RecordHeader5();

            headerFooter.SetFlagFour(header.AlignWithMargins);
            headerFooter.SetFlagThree(header.ScaleWithDoc);
            headerFooter.SetFlagTwo(header.HasFirstPage);
            headerFooter.SetFlagOne(header.HasEvenPage);

            // The even and first page texts also depend on HasEvenPage and HasFirstPage, which are
            // stored as flags above.
            if (header.HasDefaultPage() && !header.DefaultPage.HasNoContent())
            {
                HeaderFooterPage page = header.DefaultPage;

                if (page.IsHeaderSet())
                    headerFooter.SetTextOne(page.Header.ToFormatString());
                if (page.IsFooterSet())
                    headerFooter.SetTextTwo(page.Footer.ToFormatString());
            }

            if (header.HasEvenPage && !header.EvenPage.HasNoContent())
            {
                HeaderFooterPage page = header.EvenPage;
                if (page.IsHeaderSet())
                    headerFooter.SetTextThree(page.Header.ToFormatString());
                if (page.IsFooterSet())
                    headerFooter.SetTextFour(page.Footer.ToFormatString());
            }

            if (header.HasFirstPage && !header.FirstPage.HasNoContent())
            {
                HeaderFooterPage page = header.FirstPage;
                if (page.IsHeaderSet())
                    headerFooter.SetTextFive(page.Header.ToFormatString());
                if (page.IsFooterSet())
                    headerFooter.SetTextSix(page.Footer.ToFormatString());
            }

            // The closing record follows the header/footer record only in the branch where that
            // record is written.
            content.Add(headerFooter);
            content.Add(new HeaderFooterEnd());
        }
    }

    /// <summary>
    /// Writes horizontal and then vertical page breaks, each as a counted list that is left out
    /// when empty.
    /// </summary>
    private void InitializeWorksheetPageBreaks(IList<RecordBase4> content)
    {
        // Horizontal page breaks.
        HorizontalPageBreakCollection horizontal = worksheet.HorizontalPageBreaks;
        if (horizontal.Count > 0)
        {
            var rowBreaks = new RowBreaksRecord();
            // Total and manual counts are both the collection count, since every break here is
            // written as manual.
            rowBreaks.SetCount((uint)horizontal.Count);
            rowBreaks.SetManualBreakCount((uint)horizontal.Count);
            content.Add(rowBreaks);

            foreach (HorizontalPageBreak break_ in horizontal)
                WritePageBreak(content, break_);

            content.Add(new RowBreaksEnd());
        }

        // Vertical page breaks.
        VerticalPageBreakCollection vertical = worksheet.VerticalPageBreaks;
        if (vertical.Count > 0)
        {
            var columnBreaks = new ColumnBreaksRecord();
            columnBreaks.SetCount((uint)vertical.Count);
            columnBreaks.SetManualBreakCount((uint)vertical.Count);
            content.Add(columnBreaks);

            foreach (VerticalPageBreak break_ in vertical)
                WritePageBreak(content, break_);

            content.Add(new EmptyRecord6());
        }
    }

    /// <summary>
    /// One page break record with position, start and end; the fourth value is set to 1 for every
    /// break.
    /// </summary>
    private static void WritePageBreak(IList<RecordBase4> content, PageBreak break_)
    {
        var breakRecord = new DataBlockHeader();
        breakRecord.SetValueOne((uint)break_.GetPosition());
        breakRecord.SetValueTwo((uint)break_.GetStart());
        breakRecord.SetValueThree((uint)break_.GetEnd());
        breakRecord.SetValueFour(1u);
        content.Add(breakRecord);
    }

    /// <summary>
    /// DrawingPartWriter.Generate returns the drawing part path, or null when there is nothing to
    /// draw; only a path leads to a relationship and a record.
    /// </summary>
    private void InitializeDrawing(IList<RecordBase4> content)
    {
        string drawingPath = DrawingPartWriter.Generate(GetWriter(), worksheet);
        // The relationship target is the drawing path made relative to this part's path.
        if (drawingPath != null)
        {
            ArchiveEntry relationship = GetPackagePart().AddRelationship(null, FunctionDescriptors.FunctionEntry11.GetUri(),
                FieldNameResolver.GetRelativePath(GetPartPath(), drawingPath), false);

            var drawing = new TextRecord2();
            drawing.SetText(relationship.GetId());
            content.Add(drawing);
        }
    }

    /// <summary>
    /// Adds the legacy drawing relationship and record when a legacy drawing part is produced. The
    /// comments part, when produced, gets a relationship but no record.
    /// </summary>
    private void InitializeLegacyDrawing(IList<RecordBase4> content)
    {
        string legacyDrawingPath = LegacyDrawingWriter.WriteLegacyDrawing(GetWriter(), worksheet);
        if (legacyDrawingPath != null)
        {
            ArchiveEntry relationship = GetPackagePart().AddRelationship(null, RelationshipTypes.VmlDrawing.GetUri(),
                FieldNameResolver.GetRelativePath(GetPartPath(), legacyDrawingPath), false);

            var legacyDrawing = new TextRecord6();
            legacyDrawing.SetText(relationship.GetId());
            content.Add(legacyDrawing);
        }

        // Comment positions and authors were collected during the row pass, which runs before this
        // step.
        string commentsPath = CommentsRecordWriter.Generate(GetWriter(), worksheet);
        if (commentsPath != null)
        {
            GetPackagePart().AddRelationship(null, ContentTypeNames2.Comments.GetRelationshipUri(),
                FieldNameResolver.GetRelativePath(GetPartPath(), commentsPath), false);
        }
    }

    /// <summary>
    /// Header/footer legacy drawing: when a part is produced, its relationship id goes into a name
    /// record.
    /// </summary>
    private void InitializeLegacyDrawingHeaderFooter(IList<RecordBase4> content)
    {
        string legacyDrawingPath = LegacyDrawingWriter.WriteLegacyDrawingHeaderFooter(GetWriter(), worksheet);
        if (legacyDrawingPath != null)
        {
            ArchiveEntry relationship = GetPackagePart().AddRelationship(null, RelationshipTypes.VmlDrawing.GetUri(),
                FieldNameResolver.GetRelativePath(GetPartPath(), legacyDrawingPath), false);

            var legacyDrawingHeaderFooter = new NameRecord();
            legacyDrawingHeaderFooter.SetName(relationship.GetId());
            content.Add(legacyDrawingHeaderFooter);
        }
    }

    /// <summary>
    /// A background picture becomes an image part on the writer, and this record holds the
    /// relationship id to it.
    /// </summary>
    private void InitializeSheetBackgroundPictureRelationship(IList<RecordBase4> content)
    {
        if (worksheet.BackgroundPictureStream != null)
        {
            ArchiveEntry relationship = GetPackagePart().AddRelationship(null, RelationshipTypes.Image.GetUri(),
                GetWriter().AddImagePart(GetPartPath(), worksheet.GetBackgroundPictureData(), null), false);

            var background = new TextRecord5();
            background.SetText(relationship.GetId());
            content.Add(background);
        }
    }
}
