/*
 * Reads one worksheet's binary record stream into an ExcelWorksheet: cells, formulas, rows,
 * columns, views, protection, print setup, hyperlinks, merges and drawings. ReadContent first
 * registers the sheet's package entries in a SheetCache, unless their content type is excluded. It
 * then walks the top-level records and hands each block to a reader that consumes records from the
 * same ContentReader until that block's end record. Records the model does not map are kept in the
 * SheetCache so they can be written out again. Drawing, legacy drawing and header/footer drawing
 * parts are only remembered by id during the record pass and are loaded after it ends. Once the
 * sheet is past a fixed row or sheet-index threshold, the workbook's free-limit action decides
 * whether cells are loaded, skipped, replaced with a trial value or cause an exception.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using GemBox.Spreadsheet;
using GemBox.Spreadsheet.Drawing;

/// <summary>
/// Each instance serves a single worksheet load; its fields carry state from the record pass to the
/// drawing loads that run after it.
/// </summary>
internal sealed class WorksheetLoader : AssetLoader
{
    /// <summary>
    /// Every reader method writes into this worksheet.
    /// </summary>
    private readonly ExcelWorksheet worksheet;
    /// <summary>
    /// Reused from worksheet.LoadCache when that already holds a SheetCache, so records kept there
    /// by earlier loads are not lost; OnLoaded stores it back on the worksheet.
    /// </summary>
    private readonly SheetCache sheetCache;

    /// <summary>
    /// Relationship id taken from a record during the record pass; LoadDrawing resolves it through
    /// GetHandle() once all records are read, and does nothing while it is null.
    /// </summary>
    private string drawingId;
    /// <summary>
    /// Relationship id of the legacy drawing part; it also decides whether comments and legacy form
    /// controls get loaded, because LoadComments runs only from LoadLegacyDrawing.
    /// </summary>
    private string legacyDrawingId;
    /// <summary>
    /// Relationship id of the header/footer drawing part, consumed by LoadHeaderFooterDrawing after
    /// the record pass.
    /// </summary>
    private string headerFooterDrawingId;

    /// <summary>
    /// Shared formula code keyed by the range it covers. An entry is added when a cell's formula is
    /// followed by a shared formula record, and removed when a formula cell at that range's
    /// bottom-right corner has been evaluated from it.
    /// </summary>
    private Dictionary<CellRange, LengthPrefixedBlobs> sharedFormulas = new Dictionary<CellRange, LengthPrefixedBlobs>();

    // Counts down the cells until the next one that receives the trial value.
    private int trialCountdown = 1;

    /// <summary>
    /// Both lists are passed to WorksheetReader.ApplyFormControls after the drawings are loaded;
    /// vmlFormControls is filled by LoadLegacyDrawing, which runs first.
    /// </summary>
    private IList<ExcelFormControl> formControls = new List<ExcelFormControl>();
    private IList<ExcelFormControl> vmlFormControls = new List<ExcelFormControl>();

    /// <summary>
    /// Only stores the worksheet and picks a cache; no records are read until LoadContent runs.
    /// </summary>
    public WorksheetLoader(string name, PackageLoadContext context, ExcelWorksheet worksheet) : base(name, context)
    {
        this.worksheet = worksheet;
        this.sheetCache = worksheet.LoadCache as SheetCache ?? new SheetCache();
    }

    /// <summary>
    /// Builds a loader and runs LoadContent at once; callers don't keep the instance.
    /// </summary>
    public static void Load(string name, PackageLoadContext context, ExcelWorksheet worksheet)
    {
        new WorksheetLoader(name, context, worksheet).LoadContent();
    }

    /// <summary>
    /// Always reports this loader as deferred.
    /// </summary>
    protected override bool IsDeferred()
    {
        return true;
    }

    /// <summary>
    /// Gives the base class the SheetCache as the set of entries this loader keeps.
    /// </summary>
    protected override UniqueItemSet GetEntries()
    {
        return sheetCache;
    }

    /// <summary>
    /// Finishes the cache once loading is over and attaches it to the worksheet.
    /// </summary>
    protected override void OnLoaded()
    {
        var cache = sheetCache;

        // A layout object from an earlier load is kept; one is created only when none exists yet.
        if (cache.Layout == null)
            cache.Layout = new LayoutSettings(this.worksheet);

        // Every image file the storage knows about is registered as a source in the layout.
        foreach (KeyValuePair<string, WorkbookStreamSource> file in this.GetStorage().GetImageFileDictionary())
            sheetCache.Layout.AddSource(file.Value);

        // Storing the cache on the worksheet lets the constructor of a later loader for the same
        // sheet pick it up again.
        this.worksheet.LoadCache = sheetCache;
    }

    /// <summary>
    /// Registers package entries first and reads records second, so the cache holds the sheet's
    /// entries before any record is added to it.
    /// </summary>
    protected override void ReadContent(ContentReader reader)
    {
        // Without storage no entries are kept, as in every other place this class writes to the
        // cache.
        if (IsStorageAvailable())
        {
            foreach (ArchiveEntry entry in GetHandle())
            {
                // An entry is kept only when its content type matches no extension in any of the
                // five lists and is neither the comments nor the related-comments type. Comments
                // entries are instead read later by LoadComments.
                if (ExcludeLists.PairTable10.All(name => entry.GetContentType() != name.GetExtension()) &&
                    AlgorithmPairTables.PairedAlgorithms06.All(name => entry.GetContentType() != name.GetExtension()) &&
                    ContentTypeNames2.Comments.GetValue() != entry.GetContentType() &&
                    AlgorithmPairTables.PairedAlgorithms19.All(name => entry.GetContentType() != name.GetExtension()) &&
                    ExcludeLists.PairTable9.All(name => entry.GetContentType() != name.GetExtension()) &&
                    ExcludeLists.PairTable20.All(name => entry.GetContentType() != name.GetExtension()) &&
                    ContentTypeNames2.RelatedComments.GetValue() != entry.GetContentType())
                {
                    // AddUnique is given each entry that passes the filter; duplicates are left to
                    // the cache.
                    this.sheetCache.AddUnique(entry);
                }
            }
        }

        // Records are read after the entries are registered, because the record readers resolve
        // relationship ids through GetHandle().
        this.ReadRecords(reader);
    }

    /// <summary>
    /// Dispatches the sheet's top-level records by type. Most cases either map a record onto the
    /// worksheet or hand a whole block to a nested reader, which consumes records from the same
    /// reader until its end record, so this loop resumes after the block.
    /// </summary>
    private void ReadRecords(ContentReader reader)
    {
        foreach (RecordBase4 record in reader)
        {
            switch (record)
            {
                // These record types carry nothing this loader needs and are passed over.
                case ElementTypeA _:
                case ElementTypeC _:
                    break;

                // Skips the whole block up to record id 38 without keeping anything.
                case FixedRecordType _:
                    reader.SkipUntil(38);
                    break;

                case RecordWithFlags r:
                    this.ReadSheetProperties(r);
                    break;

                case PayloadRecord _:
                    break;

                case SheetViewsBeginRecord _:
                    this.ReadSheetViews(reader);
                    break;

                case SheetFormatRecord r:
                    this.ReadFormatProperties(r);
                    break;

                case ElementTypeB _:
                    this.ReadColumns(reader);
                    break;

                case PlaceholderRecord3 _:
                    this.ReadRows(reader);
                    break;

                // Single records that are not mapped are kept under a StringTable key via
                // AddUnknownRecord, only when storage is available.
                case FixedCodeFunction r:
                    this.AddUnknownRecord(StringTable.GetLabel(-535156159), r);
                    break;

                case LayoutState r:
                    this.ReadProtection(r);
                    break;

                case MetricsRecord r:
                    this.ReadProtection(r);
                    break;

                case SheetRecord r:
                    this.ReadProtectedRanges(reader, r);
                    break;

                case RecordWithItems r:
                    this.ReadProtectedRanges(r);
                    break;

                // Blocks that are not mapped are kept whole: AddUnknownRecords stores every record
                // up to the given end record id, including that end record as the last argument
                // says.
                case LimitedSizeRecord _:
                    this.AddUnknownRecords(StringTable.GetLabel(-535722620), reader, 501, true);
                    break;

                // The auto filter builder receives the reader and consumes the filter's nested
                // records itself.
                case RecordWrapper r:
                    this.worksheet.Filter = AutoFilterBuilder.BuildAutoFilter(r, reader, this.worksheet, true, this.GetStorage().GetParentContext());
                    break;

                case SortStateRecord r:
                    this.worksheet.Sort = AutoFilterBuilder.BuildSortState(r, reader, this.worksheet, true, this.GetStorage().GetParentContext());
                    break;

                case ExtendedRecord3 _:
                    this.AddUnknownRecords(StringTable.GetLabel(-535723425), reader, 496, true);
                    break;

                case PreservedBlockRecord1 _:
                    this.AddUnknownRecords(StringTable.GetLabel(-535156120), reader, 425, true);
                    break;

                case StreamOffsetSnapshot _:
                    this.ReadMergedCells(reader);
                    break;

                case IdentifiedNode r:
                    this.AddUnknownRecord(StringTable.GetLabel(-535155302), r);
                    break;

                case PreservedBlockRecord2 _:
                    this.AddUnknownRecords(StringTable.GetLabel(-535155328), reader, 462, true);
                    break;

                case FixedTypeCodeRecord _:
                    this.AddUnknownRecords(StringTable.GetLabel(-535155284), reader, 574, true);
                    break;

                case ExternalLinkRecord r:
                    this.ReadHyperlink(r);
                    break;

                case FlagsRecord2 r:
                    this.ReadPrintOptions(r);
                    break;

                case PageMarginsRecord r:
                    this.ReadPageMargins(r);
                    break;

                case SheetViewRecord r:
                    this.ReadPageSetup(r);
                    break;

                // After the header/footer record is read, one more record is consumed here so the
                // loop does not dispatch the record that follows it.
                case RecordHeader5 r:
                    this.ReadHeaderFooter(r);
                    reader.MoveNext();
                    break;

                // The same block reader serves row and column breaks; the flag tells ReadPageBreak
                // which kind it is.
                case RowBreaksRecord _:
                    this.ReadPageBreaks(reader, true);
                    break;

                case ColumnBreaksRecord _:
                    this.ReadPageBreaks(reader, false);
                    break;

                case PreservedRecord1 r:
                    this.AddUnknownRecord(StringTable.GetLabel(-535155240), r);
                    break;

                case PreservedBlockRecord3 _:
                    this.AddUnknownRecords(StringTable.GetLabel(-535155255), reader, 606, true);
                    break;

                case PreservedBlockRecord4 _:
                    this.AddUnknownRecords(StringTable.GetLabel(-535155205), reader, 650, true);
                    break;

                case ExtendedRecord2 _:
                    this.AddUnknownRecords(StringTable.GetLabel(-535155221), reader, 595, true);
                    break;

                // The three drawing ids are only stored here; their parts are loaded after the
                // loop.
                case TextRecord2 r:
                    this.drawingId = r.GetText();
                    break;

                case TextRecord6 r:
                    this.legacyDrawingId = r.GetText();
                    break;

                case NameRecord r:
                    this.headerFooterDrawingId = r.GetName();
                    break;

                case TextRecord5 r:
                    this.ReadBackgroundPicture(r);
                    break;

                case PreservedBlockRecord5 _:
                    this.AddUnknownRecords(StringTable.GetLabel(-535155429), reader, 640, true);
                    break;

                case PreservedBlockRecord6 _:
                    this.AddUnknownRecords(StringTable.GetLabel(-535155444), reader, 643, true);
                    break;

                case ConstantNode _:
                    this.AddUnknownRecords(StringTable.GetLabel(-535155406), reader, 554, true);
                    break;

                case UnknownRecord _:
                    this.AddUnknownRecords(StringTable.GetLabel(-535155420), reader, 660, true);
                    break;

                case ChartRecordWrapper _:
                    this.AddUnknownRecords(StringTable.GetLabel(-535155372), reader, 36, true);
                    break;

                case PersistedRecord r:
                    this.ReadTabProperties(r);
                    break;

                case SimpleViewsBeginRecord _:
                    this.ReadSimpleViews(reader);
                    break;

                case HeaderRecord3 r:
                    this.ReadSimpleProtection(r);
                    break;

                case HeaderRecord r:
                    this.ReadSimpleProtection(r);
                    break;

                case StyledRecord _:
                    this.AddUnknownRecords(StringTable.GetLabel(-535155385), reader, 656, true);
                    break;

                case SettingsRecord r:
                    this.ReadSimplePageSetup(r);
                    break;

                // Any record type not listed aborts the load with the record id in the message, so
                // every type that can appear at this level needs a case here.
                default:
                    throw new InvalidOperationException(StringTable.GetLabel(-535155351) + record.GetRecordId().ToString());
            }
        }

        // Drawings are loaded only after every record is read, since their ids can come from
        // records anywhere in the stream.
        this.LoadDrawing();
        // The legacy drawing must load before ApplyFormControls below, because it is what fills
        // vmlFormControls.
        this.LoadLegacyDrawing();
        this.LoadHeaderFooterDrawing();

        WorksheetReader.ApplyFormControls(this.worksheet, this.formControls, this.vmlFormControls);
        // Anchors are applied last, after all drawing parts have added their shapes.
        WorksheetReader.ApplyDrawingAnchors(this.worksheet);
    }

    /// <summary>
    /// Keeps one record in the cache's default style under the given key; with no storage the
    /// record is dropped.
    /// </summary>
    private void AddUnknownRecord(string key, RecordBase4 record)
    {
        if (this.IsStorageAvailable())
        {
            this.sheetCache.DefaultStyle().AddRecord(key, record);
        }
    }

    /// <summary>
    /// Keeps the current block up to endRecordId in the cache's default style; with no storage
    /// nothing is stored, and the reader is not advanced by this method.
    /// </summary>
    private void AddUnknownRecords(string key, ContentReader reader, int endRecordId, bool includeEnd)
    {
        if (this.IsStorageAvailable())
        {
            this.sheetCache.DefaultStyle().AddRecords(key, reader, endRecordId, includeEnd);
        }
    }

    /// <summary>
    /// Reads the row block. Each row header loads its row and cells, and the records seen since the
    /// previous row are attached to that row in the cache.
    /// </summary>
    private void ReadRows(ContentReader reader)
    {
        // In read-streaming mode the rows are not loaded now: the reader itself goes to a row
        // cache on the worksheet and this method returns at once.
        if (this.GetStorage().GetStreamingMode() == LoadStreamingMode.Read)
        {
            this.worksheet.Rows.StreamingCache = new CompressedRowCache2(reader, this, this.worksheet);
            return;
        }

        // Collects records that come before a row header; after a row is loaded they are stored
        // for that row and a new map is started.
        CellElementMap unknownRecords = new CellElementMap();

        foreach (RecordBase4 record in reader)
        {
            switch (record)
            {
                case FixedRecordType _:
                    // Blocks ending at record id 38 are kept whole in the pending map instead of
                    // being dropped.
                    unknownRecords.AddRecords(StringTable.GetLabel(-535155563), reader, 38, true);
                    break;

                case HeaderBlock2 rowRecord:
                    // Free limit reached when loading binary streams.
                    if (this.worksheet.Parent.LimitValue - this.worksheet.Parent.LimitOffset == 150 &&
                        (rowRecord.GetWidth() >= 150 || this.worksheet.Index >= 5) &&
                        this.GetFreeLimitAction() == 2)
                    {
                        break;
                    }

                    // The row is taken by its index from the header record's GetWidth() value, and
                    // its cells follow it in the stream.
                    ExcelRow row = this.worksheet.Rows[rowRecord.GetWidth()];
                    this.ApplyRowFormat(reader, rowRecord, row);

                    if (this.IsStorageAvailable())
                    {
                        // The records collected before this row header are linked to the row so
                        // they can be written out again.
                        this.sheetCache.RowStyles()[row] = unknownRecords;
                    }

                    unknownRecords = new CellElementMap();
                    break;

                case ChartRecordWrapper _:
                    reader.SkipUntil(36);
                    break;

                // The block ends at its end record; the outer dispatcher then continues with the
                // next top-level record.
                case EndRecord _:
                    return;
            }
        }
    }

    /// <summary>
    /// Public so other code holding a reader can load a row. The row style is looked up only when
    /// GetFlag6() is set; otherwise the row gets a null style. Cells are read right after the row
    /// is initialized.
    /// </summary>
    public void ApplyRowFormat(ContentReader reader, HeaderBlock2 source, ExcelRow target)
    {
        StyleOverrides style = source.GetFlag6() ? this.GetStorage().GetParentContext()[source.GetHeight()] : null;
        target.Initialize(source.GetFlag5(), source.GetBitDepth(), source.GetExtraBits(), source.GetFlag3(), source.GetFlag4(), style);

        this.ReadCells(reader, target);
    }

    /// <summary>
    /// Reads the cell records that follow a row header. Each value record becomes a cell, and the
    /// unmapped records seen before it are attached to that cell, after which a new map is started.
    /// </summary>
    private void ReadCells(ContentReader reader, ExcelRow row)
    {
        CellElementMap unknownRecords = new CellElementMap();

        foreach (RecordBase4 record in reader)
        {
            switch (record)
            {
                // These records are not mapped and are kept for the next cell.
                case ConstantCodeNode _:
                case IgnoredCellRecord _:
                    unknownRecords.AddRecord(StringTable.GetLabel(-535155577), record);
                    break;

                // The RK value is converted with the invariant culture, then SetNumericValue picks
                // a date, int or double using the style's number format.
                case RkNumberRecord rkNumber:
                    this.LoadCell(rkNumber, row, unknownRecords, (cell, style) => this.SetValueOrTrialValue(cell, () =>
                        this.SetNumericValue(cell, Convert.ToDouble(rkNumber.GetValue(), CultureInfo.InvariantCulture), ((IFilterState<IntOrStringValue>)style).GetFormat())));
                    unknownRecords = new CellElementMap();
                    break;

                case DoubleRecord number:
                    this.LoadCell(number, row, unknownRecords, (cell, style) => this.SetValueOrTrialValue(cell, () =>
                        this.SetNumericValue(cell, Convert.ToDouble(number.GetAmount()), ((IFilterState<IntOrStringValue>)style).GetFormat())));
                    unknownRecords = new CellElementMap();
                    break;

                case BlankCellRecord blank:
                    this.LoadCell(blank, row, unknownRecords, null);
                    unknownRecords = new CellElementMap();
                    break;

                case ValueRecord sharedString:
                    // Shared strings are found by index in the storage's string list; rich text is
                    // cloned, so the cell does not share formatting runs with that list.
                    this.LoadCell(sharedString, row, unknownRecords, (cell, style) => this.SetValueOrTrialValue(cell, () =>
                    {
                        CellText text = this.GetStorage().GetWorksheets()[(int)sharedString.GetValue()];
                        // The rich-data flag is set for every shared-string cell, whether the text
                        // is plain or rich.
                        cell.GetData().SetFlag(CellDataFactory.RichCellData, true);

                        if (text.IsRichText())
                        {
                            cell.RichTextValue = text.GetRichText().Clone();
                            return;
                        }

                        cell.SetValue(text.GetText());
                    }));
                    unknownRecords = new CellElementMap();
                    break;

                case InlineTextRecord inlineText:
                    this.LoadCell(inlineText, row, unknownRecords, (cell, style) => this.SetValueOrTrialValue(cell, () =>
                        cell.SetValue(inlineText.GetText())));
                    unknownRecords = new CellElementMap();
                    break;

                case ValueObject errorValue:
                    // Error cells hold text: the error code is turned into a string by
                    // GetBuiltinFormatString and stored as the value.
                    this.LoadCell(errorValue, row, unknownRecords, (cell, style) => this.SetValueOrTrialValue(cell, () =>
                        cell.SetValue(SpreadsheetEnumConverters.GetBuiltinFormatString(errorValue.GetValue()))));
                    unknownRecords = new CellElementMap();
                    break;

                case FlagRecord2 boolean:
                    this.LoadCell(boolean, row, unknownRecords, (cell, style) => this.SetValueOrTrialValue(cell, () =>
                        cell.SetValue(boolean.GetEnabled())));
                    unknownRecords = new CellElementMap();
                    break;

                // The four formula record types all go through LoadFormulaCell, which may consume
                // the record after the formula.
                case StringFormulaRecord formula:
                    this.LoadFormulaCell(reader, row, formula, unknownRecords);
                    unknownRecords = new CellElementMap();
                    break;

                case NumericRecord formula:
                    this.LoadFormulaCell(reader, row, formula, unknownRecords);
                    unknownRecords = new CellElementMap();
                    break;

                case ByteValueRecord formula:
                    this.LoadFormulaCell(reader, row, formula, unknownRecords);
                    unknownRecords = new CellElementMap();
                    break;

                case StateRecord formula:
                    this.LoadFormulaCell(reader, row, formula, unknownRecords);
                    unknownRecords = new CellElementMap();
                    break;

                // Kept for the next cell under the same key as the records above.
                case LegacyRecord _:
                    unknownRecords.AddRecord(StringTable.GetLabel(-535155577), record);
                    break;

                case ChartRecordWrapper _:
                    reader.SkipUntil(36);
                    break;

                // Any other record ends this row. It is stepped back so ReadRows sees it, for
                // example as the next row header or the block's end.
                default:
                    reader.StepBack();
                    return;
            }
        }
    }

    /// <summary>
    /// Runs setValue except when trialCountdown is exactly 0, in which case the cell gets
    /// PackageLoadContext.TrialValue instead. Only LoadCell's limit branch changes the countdown,
    /// so with no limit in force cells keep their real values.
    /// </summary>
    private void SetValueOrTrialValue(ExcelCell cell, Action setValue)
    {
        if (this.trialCountdown == 0)
        {
            cell.SetValue(PackageLoadContext.TrialValue);
            return;
        }

        setValue();
    }

    /// <summary>
    /// Places one cell: applies the free-limit rules, sets the value through setValue, sets the
    /// style and records the cell's flag and unmapped records in the cache. A null setValue, as for
    /// blank cells, leaves the value unset but still applies the style.
    /// </summary>
    private void LoadCell(CellElement record, ExcelRow row, CellElementMap unknownRecords, Action<ExcelCell, StyleOverrides> setValue)
    {
        if (this.worksheet.Parent.LimitValue - this.worksheet.Parent.LimitOffset == 150)
        {
            // Free limit reached when loading binary streams.
            if (row.Index >= 150 || this.worksheet.Index >= 5)
            {
                // Action 1 throws, action 2 returns before the cell is created, and action 3
                // counts down. Any other action leaves the cell to load normally.
                switch (this.GetFreeLimitAction())
                {
                    case 1:
                        SpreadsheetInfo.ThrowFreeLimitReached();
                        break;
                    case 2:
                        return;
                    case 3:
                        // With the countdown at 1, the first limited cell drops it to 0 and gets
                        // the trial value. The next drops it to -1, which resets it to a random
                        // value from 10 to 30, say 12, and that cell loads normally. The 12th cell
                        // after it reaches 0 and gets the trial value again.
                        int remaining = this.trialCountdown - 1;
                        this.trialCountdown = remaining;

                        if (remaining < 0)
                            this.trialCountdown = this.GetStorage().GetRandom().Next(10, 31);
                        break;
                }
            }
        }

        ExcelCell cell = this.worksheet.Cells[row.Index, record.GetCellInfo().GetColumn()];
        // The style is looked up by the record's style index in the parent context before the
        // value is set, because the setters read its number format.
        StyleOverrides style = this.GetStorage().GetParentContext()[record.GetCellInfo().GetStyleIndex()];

        // The value is set before the style.
        setValue?.Invoke(cell, style);

        cell.SetStyle(style);

        // The flag is only ever set to true here; unflagged cells get no entry.
        if (this.IsStorageAvailable() && record.GetCellInfo().IsFlagged())
        {
            this.sheetCache.CellFlags()[cell] = true;
        }

        // Every loaded cell gets an entry, even when the map passed in is empty.
        if (this.IsStorageAvailable())
        {
            this.sheetCache.CellStyles()[cell] = unknownRecords;
        }
    }

    /// <summary>
    /// Chooses the stored type of a numeric value: a DateTime when the number format makes it a
    /// date, using the workbook's 1904 setting; otherwise an int when Utilities.TryCastingToInt
    /// succeeds; otherwise the double itself.
    /// </summary>
    private void SetNumericValue(ExcelCell cell, double value, IntOrStringValue numberFormat)
    {
        if (CultureFormatter.TryGetDate(value, numberFormat, this.worksheet.Parent.Use1904DateSystem, out DateTime dateTime))
        {
            cell.SetValue(dateTime);
            return;
        }

        if (Utilities.TryCastingToInt(value, out int intValue))
        {
            cell.SetValue(intValue);
            return;
        }

        cell.SetValue(value);
    }

    /// <summary>
    /// Loads a formula cell. The record after it decides the kind: an array formula record, a
    /// shared formula record, or neither, in which case it is stepped back. Formulas that fail to
    /// convert have their records kept in unknownRecords, and the cell then gets the cached payload
    /// as a plain value.
    /// </summary>
    private void LoadFormulaCell(ContentReader reader, ExcelRow row, RecordBase6 record, CellElementMap unknownRecords)
    {
        // The formula record must carry header data; the load stops on a null header.
        Guard.NotNull(record.GetExtension().GetHeader());

        string formula = null;
        string formulaType = null;
        CellRange arrayRange = null;

        // The next record is read in advance and is consumed only when it belongs to this formula.
        reader.MoveNext();
        RecordBase4 next = reader.Current;

        // The storage must be a StreamingSheetReader here; its workbook resolves names and
        // references while formulas are converted.
        WorkbookContext3 workbook = ((StreamingSheetReader)this.GetStorage()).GetWorkbook();
        ExcelCell cell = this.worksheet.Cells[row.Index, record.GetCellInfo().GetColumn()];

        if (next is WindowInfoRecord arrayFormula)
        {
            // An array formula gets the StringTable label that GetFormulaType maps to
            // FormulaType.Array, plus the range it covers.
            formulaType = StringTable.GetLabel(-535785212);
            arrayRange = SpreadsheetEnumConverters.GetWorksheetRange(this.worksheet, arrayFormula.GetHeader());

            // Array formula text is converted without a row or column, so its references are not
            // made relative to this cell.
            if (!TryEvaluateFormula(arrayFormula.GetFooter(), workbook, out formula, null, null))
            {
                unknownRecords.AddRecord(StringTable.GetLabel(-535738148), record);
                unknownRecords.AddRecord(StringTable.GetLabel(-535738148), arrayFormula);
            }
        }
        else if (next is PairRecord sharedFormula)
        {
            // The shared code is converted relative to this cell's row and column. It is
            // registered for its range only on success, so later cells in that range can use it.
            if (!TryEvaluateFormula(sharedFormula.GetSecondPart(), workbook, out formula, cell.Row.Index, cell.Column.Index))
            {
                unknownRecords.AddRecord(StringTable.GetLabel(-535738148), record);
                unknownRecords.AddRecord(StringTable.GetLabel(-535738148), sharedFormula);
            }
            else
            {
                this.sharedFormulas[SpreadsheetEnumConverters.GetWorksheetRange(this.worksheet, sharedFormula.GetFirstPart())] = sharedFormula.GetSecondPart();
            }
        }
        else
        {
            // The next record is not part of this formula, so it is stepped back for ReadCells to
            // handle.
            reader.StepBack();

            // A formula that refers to a shared formula has no code of its own and needs a
            // registered range that contains this cell.
            if (FormulaCodec.ContainsRefIndexPtg(record.GetExtension()))
            {
                // With no such range the formula cannot be rebuilt, so the record is kept and
                // formula stays null.
                if (this.sharedFormulas.All(pair => !pair.Key.ContainsCell(cell)))
                {
                    unknownRecords.AddRecord(StringTable.GetLabel(-535738148), record);
                }
                else
                {
                    // If several registered ranges contain the cell, the last one in the
                    // dictionary's enumeration order is used.
                    KeyValuePair<CellRange, LengthPrefixedBlobs> shared = this.sharedFormulas.Last(pair => pair.Key.ContainsCell(cell));
                    // The result is not checked here: if conversion fails, formula stays null and
                    // the cell gets the cached payload as its value.
                    TryEvaluateFormula(shared.Value, workbook, out formula, cell.Row.Index, cell.Column.Index);

                    // The bottom-right cell is the last one in the range, so the entry is dropped
                    // once that cell has been loaded from it.
                    if (cell.Row.Index == shared.Key.LastRowIndex && cell.Column.Index == shared.Key.LastColumnIndex)
                        this.sharedFormulas.Remove(shared.Key);
                }
            }
            else if (!TryEvaluateFormula(record.GetExtension(), workbook, out formula, null, null))
            {
                unknownRecords.AddRecord(StringTable.GetLabel(-535738148), record);
            }
        }

        // The formula cell goes through LoadCell, so the free-limit checks, style and cache
        // entries apply to it as well.
        this.LoadCell(record, row, unknownRecords, (target, style) =>
        {
            if (formula != null)
            {
                target.Formula = formula;

                CellFormula cellFormula = target.FormulaData;
                // A null formulaType, as for shared or plain formulas, maps to FormulaType.Normal.
                cellFormula.SetFormulaType(GetFormulaType(formulaType));
                cellFormula.SetArrayRange(arrayRange);

                // A numeric cached result is stored as a DateTime when the style's GetFont() value
                // makes TryGetDate succeed, using the workbook's date system; the result is stored
                // with the flag set to false.
                if (record.GetPayload() is double number &&
                    CultureFormatter.TryGetDate(number, style.GetFont(), this.worksheet.Parent.Use1904DateSystem, out DateTime cachedDate))
                {
                    cellFormula.SetCachedValue(cachedDate, false);
                    return;
                }

                cellFormula.SetCachedValue(record.GetPayload(), false);
                return;
            }

            // When no formula text was produced, the cached payload becomes the value, using the
            // same date check as above.
            if (record.GetPayload() is double value &&
                CultureFormatter.TryGetDate(value, style.GetFont(), this.worksheet.Parent.Use1904DateSystem, out DateTime date))
            {
                target.Value = date;
                return;
            }

            target.Value = record.GetPayload();
        });
    }

    /// <summary>
    /// Only the array StringTable label maps to Array; null or any other string maps to Normal.
    /// </summary>
    private static FormulaType GetFormulaType(string value)
    {
        if (value == StringTable.GetLabel(-535785212))
            return FormulaType.Array;

        return FormulaType.Normal;
    }

    /// <summary>
    /// Converts formula code to text through FormulaCodec, with the row and column used for
    /// relative references when given. Empty header data returns true with a null formula, so
    /// callers treat a formula with no code as a success. Any exception from the codec returns
    /// false with a null formula.
    /// </summary>
    public static bool TryEvaluateFormula(LengthPrefixedBlobs code, IFormulaResolver2 resolver, out string formula, int? row, int? column)
    {
        if (code.GetHeader().Length == 0)
        {
            formula = null;
            return true;
        }
        else
        {
            try
            {
                formula = FormulaCodec.FormulaToString(code, resolver, row, column);

                return true;
            }
            catch
            {
                formula = null;

                return false;
            }
        }
    }

    /// <summary>
    /// Maps the sheet properties record onto filter mode, code name, fit-to-page, outline button
    /// placement and tab color; the visibility flag is kept only when storage is available.
    /// </summary>
    private void ReadSheetProperties(RecordWithFlags record)
    {
        this.worksheet.SetFilterMode(record.IsCompressed());
        this.worksheet.CodeName = record.GetCaption();
        if (this.IsStorageAvailable())
        {
            this.sheetCache.SetVisible(record.IsProtected());
        }

        this.worksheet.PrintOptions.FitToPage = record.IsLinked();
        this.worksheet.ViewOptions.OutlineRowButtonsBelow = record.IsReadOnly();
        this.worksheet.ViewOptions.OutlineColumnButtonsRight = record.IsHidden();
        // The tab color is read from the record's stored color through ColorSerializer.
        this.worksheet.TabColor = new SpreadsheetColor(ColorSerializer.ReadColor((StoredColor)record.GetStyle()), null, false);
    }

    /// <summary>
    /// A shorter form of sheet properties that only carries the code name and tab color.
    /// </summary>
    private void ReadTabProperties(PersistedRecord record)
    {
        this.worksheet.CodeName = record.GetLabel();
        this.worksheet.TabColor = new SpreadsheetColor(ColorSerializer.ReadColor((StoredColor)record.GetBody()), null, false);
    }

    /// <summary>
    /// Reads every view in the views block up to its end record; only the view handled as the main
    /// view changes the worksheet's options.
    /// </summary>
    private void ReadSheetViews(ContentReader reader)
    {
        foreach (RecordBase4 record in reader)
        {
            switch (record)
            {
                case StateSnapshot view:
                    this.ReadSheetView(view, reader);
                    break;
                case EmptyRecord2 _:
                    return;
            }
        }
    }

    /// <summary>
    /// A view with flags equal to 0 is the main view: it sets the view options and is the only one
    /// whose pane and selection are applied. Every view still consumes its nested records up to its
    /// end record.
    /// </summary>
    private void ReadSheetView(StateSnapshot view, ContentReader reader)
    {
        bool isMainView = false;
        PanePosition? activePane = null;

        if (view.GetFlags() == 0)
        {
            this.ReadFirstVisibleCell(view);

            ExcelViewOptions viewOptions = this.worksheet.ViewOptions;

            // The zoom comes from GetHeight(), or from GetWidth() when that is 0, and is applied
            // only in the range 10 to 400. For example, 0 and 150 give a zoom of 150, while 0 and
            // 5 leave the current zoom unchanged.
            int zoom = view.GetHeight();
            if (zoom == 0)
                zoom = view.GetWidth();
            if (zoom >= 10 && zoom <= 400)
                viewOptions.Zoom = zoom;

            // A page break view zoom of 0 or one outside 10 to 400 leaves the current value
            // unchanged.
            int pageBreakViewZoom = view.GetTopMargin();
            if (pageBreakViewZoom != 0 && pageBreakViewZoom >= 10 && pageBreakViewZoom <= 400)
                viewOptions.PageBreakViewZoom = pageBreakViewZoom;

            viewOptions.ShowFormulas = view.GetIsFilterEnabled();
            viewOptions.ShowGridLines = view.GetIsLocked();
            viewOptions.ShowSheetHeaders = view.GetIsHidden();
            viewOptions.ShowZeroValues = view.GetIsProtected();
            viewOptions.ShowColumnsFromRightToLeft = view.GetIsAutoFit();
            viewOptions.ShowOutlineSymbols = view.GetIsItalic();
            viewOptions.ViewType = SpreadsheetEnumConverters.ToViewType(view.GetRowCount());

            if (this.IsStorageAvailable())
            {
                // The alignment value is kept in the cache as an index only when storage is
                // available.
                this.sheetCache.SetIndex((int)view.GetAlignment());
            }

            isMainView = true;
        }

        foreach (RecordBase4 record in reader)
        {
            switch (record)
            {
                case ScaledRecord pane:
                    // The pane sets activePane for the selections after it. If no pane record
                    // comes first, activePane stays null and ReadSelection adds no ranges.
                    if (isMainView)
                        this.ReadPane(pane, out activePane);
                    break;
                case RangeListRecord selection:
                    if (isMainView)
                        this.ReadSelection(selection, activePane);
                    break;
                case FitWidthView _:
                    // Skips that block up to record id 308.
                    reader.SkipUntil(308);
                    break;
                case EmptyRecord9 _:
                    return;
            }
        }
    }

    /// <summary>
    /// Reads the views block of the simpler record form up to its end marker.
    /// </summary>
    private void ReadSimpleViews(ContentReader reader)
    {
        foreach (RecordBase4 record in reader)
        {
            switch (record)
            {
                case HeaderRecord4 view:
                    this.ReadSimpleView(view);
                    break;
                case MarkerRecord _:
                    return;
            }
        }
    }

    /// <summary>
    /// Only a view with a count of 0 is used, and from it only the zoom, in the range 10 to 400.
    /// </summary>
    private void ReadSimpleView(HeaderRecord4 view)
    {
        if (view.GetCount() == 0)
        {
            ExcelViewOptions viewOptions = this.worksheet.ViewOptions;

            int zoom = (int)view.GetSequence();
            if (zoom >= 10 && zoom <= 400)
                viewOptions.Zoom = zoom;
        }
    }

    /// <summary>
    /// Builds the worksheet's panes. The state starts as Split, becomes FrozenSplit when
    /// IsVisible() is true and Frozen when IsLocked() is true, and the last check wins when both
    /// are set.
    /// </summary>
    private void ReadPane(ScaledRecord pane, out PanePosition? activePane)
    {
        PanesState state = PanesState.Split;
        if (pane.IsVisible())
            state = PanesState.FrozenSplit;
        if (pane.IsLocked())
            state = PanesState.Frozen;

        string position = CellRange.RowColumnToPosition(pane.GetFirstRow(), pane.GetLastRow());
        activePane = SpreadsheetEnumConverters.ToPanePosition(pane.GetDepth());

        // activePane is always set before this line, so Value cannot fail here.
        this.worksheet.Panes = new WorksheetPanes(state, (float)pane.GetScaleX(), (float)pane.GetScaleY(), position, activePane.Value);
    }

    /// <summary>
    /// Only a selection for the active pane is applied; selections for other panes are ignored.
    /// </summary>
    private void ReadSelection(RangeListRecord selection, PanePosition? activePane)
    {
        PanePosition panePosition = SpreadsheetEnumConverters.ToPanePosition(selection.GetKind());

        if (panePosition == activePane)
        {
            AddSelectedRanges(this.worksheet.SelectedRanges, this.worksheet, selection.GetRanges());
        }
    }

    /// <summary>
    /// Every bound is added as an absolute subrange given as first row, first column, last row,
    /// last column.
    /// </summary>
    private static void AddSelectedRanges(CellRangeCollection ranges, ExcelWorksheet worksheet, IList<CellRangeBounds> bounds)
    {
        foreach (CellRangeBounds range in bounds)
        {
            ranges.Add(worksheet.Cells.GetSubrangeAbsolute(range.GetFirstRow(), range.GetFirstColumn(), range.GetLastRow(), range.GetLastColumn()));
        }
    }

    /// <summary>
    /// Sets the first visible row and column from the view record.
    /// </summary>
    private void ReadFirstVisibleCell(StateSnapshot view)
    {
        ExcelViewOptions viewOptions = this.worksheet.ViewOptions;

        viewOptions.FirstVisibleRow = view.GetColumnCount();
        viewOptions.FirstVisibleColumn = view.GetOffset();
    }

    /// <summary>
    /// Sets the default column width, row height and custom height flag; the record's flag is kept
    /// in the cache only when storage is available.
    /// </summary>
    private void ReadFormatProperties(SheetFormatRecord record)
    {
        if (this.IsStorageAvailable())
        {
            this.sheetCache.SetEnabled(record.GetFlag());
        }

        this.worksheet.SetDefaultColumnWidth(record.GetBaseColumnWidth(), (int)record.GetDefaultColumnWidth());
        this.worksheet.DefaultRowHeight = record.GetDefaultRowHeight();
        this.worksheet.SetCustomHeight(record.GetCustomHeight());
    }

    /// <summary>
    /// Reads column records until the block's end record; records of other types are passed over.
    /// </summary>
    private void ReadColumns(ContentReader reader)
    {
        foreach (RecordBase4 record in reader)
        {
            switch (record)
            {
                case WindowOptionsRecord column:
                    this.ReadColumn(column);
                    break;
                case EmptyRecord3 _:
                    return;
            }
        }
    }

    /// <summary>
    /// Applies one column record to a run of columns. The style is looked up through the record's
    /// GetLastColumn() value, and the last usable column index is the default MaxColumns minus 1.
    /// </summary>
    private void ReadColumn(WindowOptionsRecord record)
    {
        StyleOverrides style = this.GetStorage().GetParentContext()[(int)record.GetLastColumn()];

        this.worksheet.Columns.SetColumnRange(record.GetFirstRow(), record.GetLastRow(), ExportOptions.GetDefault().MaxColumns - 1,
                                              record.GetDisplayFormulas(),
                                              (int)record.GetFirstColumn(),
                                              record.GetZoom(),
                                              record.GetSelected(),
                                              record.GetHasSplit(),
                                              style);
    }

    /// <summary>
    /// Protection with algorithm name, hash, salt and spin count. The binary hash and salt are
    /// stored as Base64 strings, and the record's version becomes the spin count.
    /// </summary>
    private void ReadProtection(LayoutState record)
    {
        this.worksheet.Protected = true;

        WorksheetProtection protection = this.worksheet.ProtectionSettings;
        protection.SetAlgorithmName(record.GetLayout().GetAlgorithmName());
        protection.SetHashValue(Convert.ToBase64String(record.GetLayout().GetHashValue()));
        protection.SetSaltValue(Convert.ToBase64String(record.GetLayout().GetSaltValue()));
        protection.SetSpinCount((int)record.GetVersion());

        ApplyProtectionFlags(this.worksheet.ProtectionSettings, record);
    }

    /// <summary>
    /// Protection with a password hash. Nothing is applied unless slot 1 equals 1, so the sheet
    /// stays unprotected otherwise.
    /// </summary>
    private void ReadProtection(MetricsRecord record)
    {
        if (record.ReadSlot01() != 1)
            return;

        this.worksheet.Protected = true;
        this.worksheet.ProtectionSettings.PasswordHash = record.GetFormatVersion();

        ApplyProtectionFlags(this.worksheet.ProtectionSettings, record);
    }

    /// <summary>
    /// Each permission is true only when its slot holds exactly 1; any other value turns it off.
    /// </summary>
    private static void ApplyProtectionFlags(WorksheetProtection target, IIntegerProperties source)
    {
        target.AllowEditingObjects = source.ReadSlot02() == 1;
        target.AllowEditingScenarios = source.ReadSlot03() == 1;

        target.AllowFormattingCells = source.ReadSlot04() == 1;
        target.AllowFormattingColumns = source.ReadSlot05() == 1;
        target.AllowFormattingRows = source.ReadSlot06() == 1;

        target.AllowInsertingColumns = source.ReadSlot05() == 1;
        target.AllowInsertingRows = source.ReadSlot08() == 1;
        target.AllowInsertingHyperlinks = source.ReadSlot09() == 1;

        target.AllowDeletingColumns = source.ReadSlot10() == 1;
        target.AllowDeletingRows = source.ReadSlot11() == 1;

        target.AllowSelectingLockedCells = source.ReadSlot12() == 1;
        target.AllowSorting = source.ReadSlot13() == 1;
        target.AllowUsingAutoFilter = source.ReadSlot14() == 1;
        target.AllowUsingPivotTableReports = source.ReadSlot15() == 1;
        target.AllowSelectingUnlockedCells = source.ReadSlot16() == 1;
    }

    /// <summary>
    /// A protected range header is followed by the record that lists its cells. That record is read
    /// here, and the cast throws if it has another type, so the outer loop never dispatches it.
    /// </summary>
    private void ReadProtectedRanges(ContentReader reader, SheetRecord header)
    {
        reader.MoveNext();
        RecordWithItems data = (RecordWithItems)reader.Current;

        foreach (CellRangeBounds bounds in data.GetItems())
        {
            // Each bound becomes two cell positions joined by a StringTable label, and each bound
            // adds its own protected range under the same name.
            string cellRange = CellRange.RowColumnToPosition(bounds.GetFirstRow(), bounds.GetFirstColumn()) + StringTable.GetLabel(-535622782) +
                               CellRange.RowColumnToPosition(bounds.GetLastRow(), bounds.GetLastColumn());

            ProtectedRange protectedRange = this.worksheet.ProtectedRanges.AddNew(data.GetFooter().GetName(), cellRange);

            // Every range created from this header gets the header's algorithm, Base64 hash and
            // salt, and spin count.
            protectedRange.AlgorithmName = header.GetFooter().GetAlgorithmName();
            protectedRange.HashValue = Convert.ToBase64String(header.GetFooter().GetHashValue());
            protectedRange.SaltValue = Convert.ToBase64String(header.GetFooter().GetSaltValue());
            protectedRange.SpinCount = (int)header.GetVersion();
            protectedRange.SecurityDescriptor = data.GetFooter().GetSecurityDescriptor();
        }
    }

    /// <summary>
    /// Ranges without a header carry a password verifier. A second bound for a name already present
    /// is appended to that range's RefersToCells with another StringTable label instead of creating
    /// a new range.
    /// </summary>
    private void ReadProtectedRanges(RecordWithItems data)
    {
        foreach (CellRangeBounds bounds in data.GetItems())
        {
            string cellRange = CellRange.RowColumnToPosition(bounds.GetFirstRow(), bounds.GetFirstColumn()) + StringTable.GetLabel(-535622782) +
                               CellRange.RowColumnToPosition(bounds.GetLastRow(), bounds.GetLastColumn());

            ProtectedRange protectedRange = this.worksheet.ProtectedRanges[data.GetFooter().GetName()];

            if (protectedRange != null)
                protectedRange.RefersToCells = protectedRange.RefersToCells + StringTable.GetLabel(-535622646) + cellRange;
            else
                protectedRange = this.worksheet.ProtectedRanges.AddNew(data.GetFooter().GetName(), cellRange);

            protectedRange.PasswordVerifier = data.GetFormatVersion();
            protectedRange.SecurityDescriptor = data.GetFooter().GetSecurityDescriptor();
        }
    }

    /// <summary>
    /// Simpler protection form: algorithm, Base64 hash and salt, spin count and one permission
    /// flag.
    /// </summary>
    private void ReadSimpleProtection(HeaderRecord3 record)
    {
        this.worksheet.Protected = true;

        WorksheetProtection protection = this.worksheet.ProtectionSettings;
        protection.SetAlgorithmName(record.GetPayload().GetAlgorithmName());
        protection.SetHashValue(Convert.ToBase64String(record.GetPayload().GetHashValue()));
        protection.SetSaltValue(Convert.ToBase64String(record.GetPayload().GetSaltValue()));
        protection.SetSpinCount((int)record.GetSequence());
        protection.AllowEditingObjects = record.GetLastIndex() == 1;
    }

    /// <summary>
    /// Nothing is applied unless GetWidth() equals 1.
    /// </summary>
    private void ReadSimpleProtection(HeaderRecord record)
    {
        if (record.GetWidth() != 1)
            return;

        this.worksheet.Protected = true;
        this.worksheet.ProtectionSettings.PasswordHash = record.GetFlags();
        this.worksheet.ProtectionSettings.AllowEditingObjects = record.GetHeight() == 1;
    }

    /// <summary>
    /// Reads merge records until the end record; records of other types in the block are passed
    /// over.
    /// </summary>
    private void ReadMergedCells(ContentReader reader)
    {
        foreach (RecordBase4 record in reader)
        {
            switch (record)
            {
                case WindowRecord mergedCell:
                    // GetSubrangeAbsolute receives start row, start column, end row, end column in
                    // that order here, as in AddSelectedRanges.
                    this.worksheet.Cells.GetSubrangeAbsolute(mergedCell.GetStartRow(), mergedCell.GetStartColumn(), mergedCell.GetEndRow(), mergedCell.GetEndColumn()).ApplyMerge(false);
                    break;
                case MergeCellsEndRecord _:
                    return;
            }
        }
    }

    /// <summary>
    /// The hyperlink target is looked up by relationship id and is null when the record has no id
    /// or the handle does not contain it. A range of one cell, or a merged range, sets the link
    /// only on its top-left cell; any other range sets it on every cell.
    /// </summary>
    private void ReadHyperlink(ExternalLinkRecord record)
    {
        string target = record.GetFirstValue() == null || !this.GetHandle().Contains(record.GetFirstValue())
            ? null
            : this.GetHandle()[record.GetFirstValue()].GetTarget();

        CellRange range = SpreadsheetEnumConverters.GetWorksheetRange(this.worksheet, record.GetHeader());

        if (range.Width == 1 && range.Height == 1 || range.Merged)
        {
            WorksheetReader.ApplyHyperlinkTarget(range[0, 0].Hyperlink, target, record.GetSecondValue(), record.GetThirdValue());
            return;
        }

        foreach (ExcelCell cell in range)
        {
            WorksheetReader.ApplyHyperlinkTarget(cell.Hyperlink, target, record.GetSecondValue(), record.GetThirdValue());
        }
    }

    /// <summary>
    /// Copies the four print flags onto the worksheet's print options.
    /// </summary>
    private void ReadPrintOptions(FlagsRecord2 setup)
    {
        ExcelPrintOptions printOptions = this.worksheet.PrintOptions;
        printOptions.PrintGridlines = setup.GetFlagFour();
        printOptions.PrintHeadings = setup.GetFlagThree();
        printOptions.HorizontalCentered = setup.GetFlagOne();
        printOptions.VerticalCentered = setup.GetFlagTwo();
    }

    /// <summary>
    /// Copies the six page margins onto the print options.
    /// </summary>
    private void ReadPageMargins(PageMarginsRecord margins)
    {
        ExcelPrintOptions printOptions = this.worksheet.PrintOptions;
        printOptions.TopMargin = margins.GetTop();
        printOptions.BottomMargin = margins.GetBottom();
        printOptions.LeftMargin = margins.GetLeft();
        printOptions.RightMargin = margins.GetRight();
        printOptions.HeaderMargin = margins.GetHeader();
        printOptions.FooterMargin = margins.GetFooter();
    }

    /// <summary>
    /// Maps page setup onto the print options. A scaling factor outside 10 to 400 becomes 100, so 5
    /// is stored as 100 while 250 is kept.
    /// </summary>
    private void ReadPageSetup(SheetViewRecord settings)
    {
        ExcelPrintOptions printOptions = this.worksheet.PrintOptions;
        // FitToPage is read before the scaling factor is assigned, and it is written back
        // afterwards if it was true.
        bool fitToPage = printOptions.FitToPage;

        int scale = (int)settings.GetLastRow();
        if (scale < 10 || scale > 400)
            scale = 100;

        printOptions.AutomaticPageBreakScalingFactor = scale;
        if (fitToPage)
            printOptions.FitToPage = fitToPage;

        printOptions.PaperSize = (int)settings.GetFirstRow();

        // When the start-page flag is off, the start page number is set to 1 and the record's
        // value is ignored.
        bool useStartPageNumber = settings.IsMerged();
        if (useStartPageNumber)
        {
            printOptions.StartPageNumber = settings.GetLevel();
        }
        else
        {
            printOptions.StartPageNumber = 1;
        }

        printOptions.FitWorksheetWidth = (int)settings.GetOffset();
        printOptions.FitWorksheetHeight = (int)settings.GetSize();
        printOptions.PrintBlackWhite = settings.IsSelected();
        printOptions.DraftQuality = settings.IsVisible();
        printOptions.UseStartPageNumber = useStartPageNumber;
        printOptions.PrintResolution = (int)settings.GetFirstColumn();
        printOptions.VerticalPrintResolution = (int)settings.GetLastColumn();
        printOptions.NumberOfCopies = (int)settings.GetSheetIndex();
        printOptions.Portrait = !settings.IsLocked();
        printOptions.PrintCellNotes = settings.HasBorder();
        printOptions.PrintNotesSheetEnd = settings.IsFrozen();
        printOptions.PrintPagesInRows = settings.IsHidden();

        // The printer settings part is found by the record's label through GetHandle(), and its
        // bytes are read from storage.
        printOptions.SetPrinterSettings(this.GetStorage().GetImageBytes(this.GetName(), this.GetHandle()[settings.GetLabel()]));
    }

    /// <summary>
    /// Page setup of the simpler record form; it has no scaling, fit or note fields, and it reads
    /// its printer settings the same way.
    /// </summary>
    private void ReadSimplePageSetup(SettingsRecord settings)
    {
        ExcelPrintOptions printOptions = this.worksheet.PrintOptions;

        printOptions.PaperSize = (int)settings.GetFirstRow();

        bool useStartPageNumber = settings.GetPrintable();
        if (useStartPageNumber)
        {
            printOptions.StartPageNumber = settings.GetZoom();
        }
        else
        {
            printOptions.StartPageNumber = 1;
        }

        printOptions.PrintBlackWhite = settings.GetSelected();
        printOptions.DraftQuality = settings.GetVisible();
        printOptions.UseStartPageNumber = useStartPageNumber;
        printOptions.PrintResolution = (int)settings.GetLastRow();
        printOptions.VerticalPrintResolution = (int)settings.GetFirstColumn();
        printOptions.NumberOfCopies = (int)settings.GetLastColumn();
        printOptions.Portrait = !settings.GetHidden();

        printOptions.SetPrinterSettings(this.GetStorage().GetImageBytes(this.GetName(), this.GetHandle()[settings.GetLabel()]));
    }

    /// <summary>
    /// Fills the header and footer texts. First-page and even-page objects are created only when
    /// their flags are set, and their texts are parsed only then; the default page's texts are
    /// parsed whenever present.
    /// </summary>
    private void ReadHeaderFooter(RecordHeader5 headerFooter)
    {
        SheetHeaderFooter sheetHeaderFooter = this.worksheet.HeadersFooters;

        sheetHeaderFooter.AlignWithMargins = headerFooter.GetFlagFour();
        sheetHeaderFooter.ScaleWithDoc = headerFooter.GetFlagThree();

        bool hasDifferentFirst = headerFooter.GetFlagTwo();
        bool hasDifferentOddEven = headerFooter.GetFlagOne();

        if (hasDifferentFirst)
        {
            sheetHeaderFooter.FirstPage = new HeaderFooterPage();
        }
        if (hasDifferentOddEven)
        {
            sheetHeaderFooter.EvenPage = new HeaderFooterPage();
        }

        if (headerFooter.GetTextFour() != null)
        {
            if (hasDifferentOddEven)
            {
                sheetHeaderFooter.EvenPage.Footer.ParseAndAssignTexts(headerFooter.GetTextFour());
            }
        }
        if (headerFooter.GetTextThree() != null)
        {
            if (hasDifferentOddEven)
            {
                sheetHeaderFooter.EvenPage.Header.ParseAndAssignTexts(headerFooter.GetTextThree());
            }
        }

        if (headerFooter.GetTextSix() != null)
        {
            if (hasDifferentFirst)
            {
                sheetHeaderFooter.FirstPage.Footer.ParseAndAssignTexts(headerFooter.GetTextSix());
            }
        }
        if (headerFooter.GetTextFive() != null)
        {
            if (hasDifferentFirst)
            {
                sheetHeaderFooter.FirstPage.Header.ParseAndAssignTexts(headerFooter.GetTextFive());
            }
        }

        if (headerFooter.GetTextTwo() != null)
        {
            sheetHeaderFooter.DefaultPage.Footer.ParseAndAssignTexts(headerFooter.GetTextTwo());
        }
        if (headerFooter.GetTextOne() != null)
        {
            sheetHeaderFooter.DefaultPage.Header.ParseAndAssignTexts(headerFooter.GetTextOne());
        }
    }

    /// <summary>
    /// Reads break records until either of the two end records; the flag passes through to each
    /// break.
    /// </summary>
    private void ReadPageBreaks(ContentReader reader, bool isRowBreak)
    {
        foreach (RecordBase4 record in reader)
        {
            switch (record)
            {
                case DataBlockHeader pageBreak:
                    this.ReadPageBreak(pageBreak, isRowBreak);
                    break;
                case BreaksEndRecord _:
                case EmptyRecord6 _:
                    return;
            }
        }
    }

    /// <summary>
    /// Passes the record's three values unchanged to WorksheetReader.AddPageBreak.
    /// </summary>
    private void ReadPageBreak(DataBlockHeader record, bool isRowBreak)
    {
        int first = (int)record.GetValueOne();
        int second = (int)record.GetValueTwo();
        int third = (int)record.GetValueThree();

        WorksheetReader.AddPageBreak(this.worksheet, first, second, third, isRowBreak);
    }

    /// <summary>
    /// The drawing target is combined with this part's name, so a relative target resolves against
    /// the sheet's own location.
    /// </summary>
    private void LoadDrawing()
    {
        if (this.drawingId == null)
            return;

        WorksheetDrawingWriter.Write(FieldNameResolver.Combine(this.GetName(), this.GetHandle()[this.drawingId].GetTarget()), this.GetStorage(), this.worksheet);
    }

    private void LoadLegacyDrawing()
    {
        if (this.legacyDrawingId == null)
            return;

        // The legacy drawing provides comment anchors, form controls, pictures and camera ranges.
        // Comments are loaded first because they need the anchor map.
        VmlDrawingReader.DrawingResults drawing = VmlDrawingReader.LoadDrawing(FieldNameResolver.Combine(this.GetName(), this.GetHandle()[this.legacyDrawingId].GetTarget()), this.GetStorage(), this.worksheet);

        this.LoadComments(drawing.GetShapeMap());

        CollectionExtensions.AddAll(this.vmlFormControls, drawing.GetFormControls());

        WorksheetReader.ApplyPictures(this.worksheet, drawing.GetPictures());
        WorksheetReader.ApplyCameraRanges(this.worksheet, drawing.GetImageInfos());
    }

    /// <summary>
    /// Uses the first entry whose content type is the comments type; with none, no comments are
    /// loaded.
    /// </summary>
    private void LoadComments(VmlDrawingReader.AnchorMap anchors)
    {
        ArchiveEntry comments = this.GetHandle().FirstOrDefault(entry => entry.GetContentType() == ContentTypeNames2.Comments.GetValue());

        if (comments != null)
            CommentWriter2.Write(FieldNameResolver.Combine(this.GetName(), comments.GetTarget()), this.GetStorage(), this.worksheet, anchors);
    }

    private void LoadHeaderFooterDrawing()
    {
        if (this.headerFooterDrawingId == null)
            return;

        VmlDrawingReader.LoadHeaderFooter(FieldNameResolver.Combine(this.GetName(), this.GetHandle()[this.headerFooterDrawingId].GetTarget()), this.GetStorage(), this.worksheet);
    }

    /// <summary>
    /// The picture stream and its format are both taken from the part named by the record's
    /// relationship id.
    /// </summary>
    private void ReadBackgroundPicture(TextRecord5 record)
    {
        ExcelPictureFormat format;
        this.worksheet.BackgroundPictureStream = this.GetStorage().GetPictureStream(this.GetHandle()[record.GetText()], out format);
        this.worksheet.SetBackgroundPictureFormat(format);
    }

    /// <summary>
    /// Works out the free-limit action once per storage and caches it as an index: 3 continues as a
    /// trial and also creates the Random used for the countdown, 2 stops and 1 throws. While the
    /// index is 0 the workbook's setting is asked again; an action outside these three leaves it at
    /// 0, and that value is returned.
    /// </summary>
    private int GetFreeLimitAction()
    {
        if (this.GetStorage().GetCurrentIndex() == 0)
        {
            switch (SpreadsheetInfo.GetFreeLimitReachedAction(this.worksheet.Parent))
            {
                case FreeLimitReachedAction.ContinueAsTrial:
                    this.GetStorage().SetCurrentIndex(3);
                    this.GetStorage().SetRandom(new Random());
                    break;
                case FreeLimitReachedAction.Stop:
                    this.GetStorage().SetCurrentIndex(2);
                    break;
                case FreeLimitReachedAction.ThrowException:
                    this.GetStorage().SetCurrentIndex(1);
                    break;
            }
        }

        return this.GetStorage().GetCurrentIndex();
    }
}
