/*
 * Reads one worksheet's XML part into an ExcelWorksheet. LoadWorksheet builds a reader and runs
 * adcp(). CanLoad, GetDataStore, ReadSheetData and CommitDataStore are the hooks this class
 * supplies to DocumentProcessor. ReadSheetData walks the sheet's child elements in document order
 * and hands each to a section reader for rows, cells, formulas, print and view options,
 * protection, hyperlinks, validations, tables, embedded objects and form controls. Ids of related
 * parts are only recorded during the walk; those parts are loaded after it, followed by
 * form-control merging, drawing anchors and conditional-format priorities. Parts and raw markup
 * that are not turned into model objects can be kept in a CellMetadata store, which is written
 * back to the worksheet.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

using GemBox.Spreadsheet;
using GemBox.Spreadsheet.Drawing;
using GemBox.Spreadsheet.Tables;

internal sealed partial class WorksheetReader : DocumentProcessor
{
    #region Private fields

    /// <summary>
    /// The sheet that every reader method writes into; its Parent workbook supplies defined names,
    /// links and the 1904 date flag.
    /// </summary>
    private readonly ExcelWorksheet worksheet;
    /// <summary>
    /// Collects preserved parts, raw element text and per-cell flags for the sheet. CommitDataStore
    /// assigns it back to worksheet.csbb.
    /// </summary>
    private readonly CellMetadata dataStore;
    /// <summary>
    /// Written only by the ResolveTable callback. ReadTables resets it to null before each load,
    /// and a value that is still null afterwards means the table was not resolved, so the raw
    /// markup is kept instead.
    /// </summary>
    private Table table;
    /// <summary>
    /// Relationship ids recorded during the element walk and resolved after it by ApplyPivotTables,
    /// ApplyExternalParts and ApplySlicerPart. Null means the element was absent and that step is
    /// skipped. ReadFormControls can also set controlsPartKey.
    /// </summary>
    private string pivotCachePartKey, controlsPartKey, slicersPartKey;
    /// <summary>
    /// Created on the first call to ResolveFormulaText and then reused, pointed at each new cell,
    /// so a single evaluator serves every formula on the sheet.
    /// </summary>
    private CellEvaluator formulaParser;

    /// <summary>
    /// Changes only in ReadCell's case 3 branch. Starting at 1, the first such cell takes it to 0,
    /// so ReadCellValue stores PackageLoadContext.danc in that cell. The next such cell takes it to
    /// -1, which resets it to a random value from 10 to 30. For example, after a reset to 12, the
    /// twelfth following case 3 cell hits 0 again.
    /// </summary>
    private int evaluationCountdown = 1;

    /// <summary>
    /// Both start at -1, so a first row with no usable index becomes row 0 when currentRowIndex is
    /// incremented. lastRowIndex keeps the previous row so that GetOrCreateRow knows which gap rows
    /// to hide.
    /// </summary>
    private int currentRowIndex = -1, lastRowIndex = -1;
    /// <summary>
    /// Controls built by ReadFormControl from the sheet markup. legacyFormControls is filled from
    /// the VML drawing, and ApplyFormControls pairs and merges the two lists once the walk ends.
    /// </summary>
    private IList<ExcelFormControl> formControls = new List<ExcelFormControl>();
    private IList<ExcelFormControl> legacyFormControls = new List<ExcelFormControl>();
    /// <summary>
    /// Keyed by the shared-formula id string. The cell carrying the ref attribute stores a template
    /// here, and later cells with the same id are rebuilt from it. A dependent read before its
    /// master, or whose id is unknown, gets no formula.
    /// </summary>
    private readonly Dictionary<string, FormulaTemplate> cellFormulaTemplates = new Dictionary<string, FormulaTemplate>();

    #endregion

    #region Constructor

    /// <summary>
    /// Private, so instances exist only through LoadWorksheet; ID and result go to the
    /// DocumentProcessor base.
    /// </summary>
    private WorksheetReader(string ID,
        PackageLoadContext result, ExcelWorksheet worksheet)
        : base(ID, result)
    {
        this.worksheet = worksheet;
        // The 'as' cast yields null when csbb is unset or holds another type. In that case a fresh
        // store is used, and it replaces csbb at commit.
        this.dataStore = worksheet.csbb as CellMetadata ?? new CellMetadata();
    }

    /// <summary>
    /// Returns the live dictionary, so ReadFormula's writes land directly in the reader's template
    /// state.
    /// </summary>
    private Dictionary<string, FormulaTemplate> GetFormulaTemplates()
    {
        return cellFormulaTemplates;
    }

    #endregion

    #region Public methods

    /// <summary>
    /// Each call creates a new reader. Templates, row cursors and collected controls therefore
    /// never carry over from one sheet to the next.
    /// </summary>
    public static void LoadWorksheet(string ID, PackageLoadContext result, ExcelWorksheet worksheet)
    {
        new WorksheetReader(ID, result, worksheet).adcp();
    }

    #endregion

    #region Protected methods

    /// <summary>
    /// The reader never declines a sheet.
    /// </summary>
    protected override bool CanLoad()
    {
        return true;
    }

    /// <summary>
    /// Same instance that CommitDataStore assigns to the worksheet, so anything the base adds
    /// through this store is kept too.
    /// </summary>
    protected override UniqueItemSet GetDataStore()
    {
        return this.dataStore;
    }

    /// <summary>
    /// Works in two passes around the element walk. Before it, when adco() is true, parts of other
    /// kinds are preserved. After it, parts of the PairTable15 kind are handed to
    /// PivotTableBuilder.Create and preserved only when that returns null.
    /// </summary>
    protected override void ReadSheetData(XElementHandle xe)
    {
        if (adco())
        {
            foreach (var part in adcm())
            {
                // A part is preserved only if its extension (bsyb()) differs from every entry in
                // all ten lists. A match in any list leaves the part to whichever reader handles
                // that kind.
                if (ExcludeLists.PairTable10.All(x => part.bsyb() != x.GetExtension())
                    && AlgorithmPairTables.PairedAlgorithms06.All(x => part.bsyb() != x.GetExtension())
                    && ExcludeLists.PairTable8.All(x => part.bsyb() != x.GetExtension())
                    && AlgorithmPairTables.PairedAlgorithms19.All(x => part.bsyb() != x.GetExtension())
                    && ExcludeLists.PairTable15.All(x => part.bsyb() != x.GetExtension())
                    && ExcludeLists.PairTable18.All(x => part.bsyb() != x.GetExtension())
                    && ExcludeLists.PairTable9.All(x => part.bsyb() != x.GetExtension())
                    && ExcludeLists.PairTable20.All(x => part.bsyb() != x.GetExtension())
                    && ExcludeLists.PairTable21.All(x => part.bsyb() != x.GetExtension())
                    && ExcludeLists.PairTable22.All(x => part.bsyb() != x.GetExtension()))
                {
                    this.dataStore.AddUnique(part);
                }
            }
        }

        // Reads every section element and then resolves the recorded part ids, so the second loop
        // below runs only after the sheet content is in place.
        ReadRowElements(xe);

        // Unlike the first loop, this one is not gated by adco(): Create is called for every
        // matching part, and only the parts it rejects are kept.
        foreach (var part in adcm())
        {
            if (ExcludeLists.PairTable15.Any(x => part.bsyb() == x.GetExtension())
                && PivotTableBuilder.Create(part.bsyi()?.__ndb7735dc849f43f847aca5f1(), adck(), worksheet) == null)
            {
                this.dataStore.AddUnique(part);
            }
        }
    }

    /// <summary>
    /// Runs after reading; the null check leaves nothing to assign when no worksheet was supplied.
    /// </summary>
    protected override void CommitDataStore()
    {
        if (worksheet != null)
            worksheet.csbb = this.dataStore;
    }

    #endregion

    #region Private methods

    /// <summary>
    /// One ConditionalFormatReader serves both the plain rule groups and the extension rules found
    /// by ReadConditionalFormatting, so ApplyPrioritizedRules at the end sees rules from both
    /// places.
    /// </summary>
    private void ReadRowElements(XElementHandle xe)
    {
        var conditionalFormatting = new ConditionalFormatReader(worksheet.ConditionalFormatting,
            adck().GetParentContext(), adck().GetCurrentPart().aqqi());

        // Children are handled strictly in document order. State set by one section, such as
        // FitToPage from sheet properties or panes before selections, is visible to later
        // sections.
        foreach (var element in xe.TakeNodes())
        {
            string localName = element.GetLocalName();

            // Each known local name goes to its section reader. Three of them only store a
            // relationship id in a key field for loading after the loop. Two names share
            // ReadPageBreaks, which tells them apart itself. Every unmatched name falls through to
            // ReadWorksheetElement, which keeps or interprets it.
            if (localName == StringTable.GetLabel(-535048931))
                this.ReadSheetProperties(element);
            else if (localName == StringTable.GetLabel(-535048903))
                this.ReadColumnsSection(element);
            else if (localName == StringTable.GetLabel(-535071477))
                this.ReadRowsSection(element);
            else if (localName == StringTable.GetLabel(-535090025))
                this.worksheet.Filter = FilterExporter.ReadAutoFilter(element, this.worksheet, true, adck().GetParentContext(), null);
            else if (localName == StringTable.GetLabel(-535089875))
                this.worksheet.Sort = FilterExporter.ReadSortState(element, this.worksheet, true, adck().GetParentContext());
            else if (localName == StringTable.GetLabel(-535048892))
                this.ReadMergedCellsSection(element);
            else if (localName == StringTable.GetLabel(-535090084))
                conditionalFormatting.ReadRuleGroup(element, false);
            else if (localName == StringTable.GetLabel(-535049047))
                this.ReadPrintOptions(element);
            else if (localName == StringTable.GetLabel(-535048908))
                this.ReadPageSetup(element);
            else if (localName == StringTable.GetLabel(-535049009))
                this.ReadPageMargins(element);
            else if (localName == StringTable.GetLabel(-535048843))
                this.ReadViewsSection(element);
            else if (localName == StringTable.GetLabel(-535048949))
                this.pivotCachePartKey = element[StringTable.GetLabel(-535811653)];
            else if (localName == StringTable.GetLabel(-535048975))
                this.controlsPartKey = element[StringTable.GetLabel(-535811653)];
            else if (localName == StringTable.GetLabel(-535049155))
                this.slicersPartKey = element[StringTable.GetLabel(-535811653)];
            else if (localName == StringTable.GetLabel(-535086146))
                this.ReadBackgroundPicture(element);
            else if (localName == StringTable.GetLabel(-535048987))
                this.ReadSheetFormat(element);
            else if (localName == StringTable.GetLabel(-535049181))
                this.ReadProtection(element);
            else if (localName == StringTable.GetLabel(-535049143))
                ReadProtectedRanges(element, this.worksheet.ProtectedRanges);
            else if (localName == StringTable.GetLabel(-535048858))
                this.ReadHyperlinks(element);
            else if (localName == StringTable.GetLabel(-535048996))
                this.ReadHeadersFooters(element);
            else if (localName == StringTable.GetLabel(-535049089))
                this.ReadDataValidations(element, false);
            else if (localName == StringTable.GetLabel(-535048924) || localName == StringTable.GetLabel(-535048876))
                this.ReadPageBreaks(element);
            else if (localName == StringTable.GetLabel(-535049207))
                this.ReadIgnoredErrors(element);
            else if (localName == StringTable.GetLabel(-535091187))
                this.ReadConditionalFormatting(element, conditionalFormatting);
            else if (localName == StringTable.GetLabel(-535049065))
                this.ReadTables(element);
            else if (localName == StringTable.GetLabel(-535049032))
                this.ReadObjects(element);
            else if (localName == StringTable.GetLabel(-535049115))
                this.ReadCustomProperties(element);
            else
                ReadWorksheetElement(element);
        }

        // The order matters. ApplyExternalParts fills legacyFormControls, which ApplyFormControls
        // needs next. Anchors are fixed only after every drawing has been added.
        this.ApplyPivotTables();
        this.ApplyExternalParts();
        this.ApplySlicerPart();

        // Pairs the controls read from sheet markup with those taken from the VML drawing and adds
        // the merged result.
        ApplyFormControls(this.worksheet, this.formControls, this.legacyFormControls);

        // Runs after all pictures, shapes, objects and controls have been added, so each of them
        // gets the anchor pass.
        ApplyDrawingAnchors(this.worksheet);

        // Rule priorities are applied once all rule groups are known. After that, the row cache
        // installed by ReadRowsSection in streaming mode has its suppression lifted.
        conditionalFormatting.ApplyPrioritizedRules();

        (this.worksheet.Rows.derk as CompressedRowCache)?.SetSuppressed(false);
    }

    /// <summary>
    /// For every drawing from ws.csdu() for which ws.csdx returns false, calls crgw with ws.csdv()
    /// on its Metadata and then clears it with csdy(drawing, false). It is public and static, so it
    /// depends only on the worksheet passed in.
    /// </summary>
    public static void ApplyDrawingAnchors(ExcelWorksheet ws)
    {
        foreach (var drawing in ws.csdu())
        {
            if (!ws.csdx(drawing))
            {
                drawing.Metadata.crgw(ws.csdv());
                ws.csdy(drawing, false);
            }
        }
    }

    /// <summary>
    /// Walks extension entries by their type attribute, compared case-insensitively. Only the first
    /// entry of the rule type is read for extended rules; entries of the validation type are read
    /// as validations in their extension layout. When adco() is true, any other entry is stored as
    /// raw text under a key made of a label prefix and the entry's local name.
    /// </summary>
    private void ReadConditionalFormatting(XElementHandle xe, ConditionalFormatReader reader)
    {
        bool first = false;
        foreach (var element in xe.TakeNodes())
        {
            string typeAttribute = element[StringTable.GetLabel(-535522299)];
            // The first flag makes a second entry of the rule type skip this branch. When adco()
            // is true it then falls to the raw-text branch; otherwise it is ignored.
            if (string.Equals(typeAttribute, StringTable.GetLabel(-535048308), StringComparison.OrdinalIgnoreCase) && !first)
            {
                first = true;
                foreach (var e in element.TakeNodes())
                {
                    if (e.GetLocalName() == StringTable.GetLabel(-535048231))
                        reader.ReadExtendedRules(e);
                }
            }
            else if (string.Equals(typeAttribute, StringTable.GetLabel(-535048250), StringComparison.OrdinalIgnoreCase))
            {
                foreach (var e in element.TakeNodes())
                    ReadDataValidations(e, true);
            }
            else if (adco())
            {
                // Storing under the same key again overwrites the earlier text, so the last entry
                // with a given local name wins.
                dataStore.GetFormatOptions()[StringTable.GetLabel(-535048429) + element.GetLocalName()] = this.adcr(element.TakeText());
            }
        }
    }

    /// <summary>
    /// In LoadStreamingMode.Read the rows are not parsed here. A CompressedRowCache wraps the
    /// element together with this reader, is installed as Rows.derk, and stays suppressed until the
    /// end of ReadRowElements. In any other mode every row child is read at once.
    /// </summary>
    private void ReadRowsSection(XElementHandle xe)
    {
        if (adck().GetStreamingMode() == GemBox.Spreadsheet.LoadStreamingMode.Read)
        {
            var rows = worksheet.Rows;
            var collection = new CompressedRowCache(xe, this, this.worksheet);
            collection.SetSuppressed(true);
            rows.derk = collection;
        }
        else
        {
            foreach (var item in xe.TakeNodes())
            {
                if (item.GetLocalName() == StringTable.GetLabel(-535732551))
                    this.ReadRow(item);
            }
        }
    }

    /// <summary>
    /// Works out the row index and row formatting, then reads the row's cell children with a column
    /// cursor that is local to this row.
    /// </summary>
    public void ReadRow(XElementHandle xe)
    {
        // A row without an index follows the previous row.
        string RowIndex = xe[StringTable.GetLabel(-535606900)];
        // A row with a missing or unparsable index advances one from the previous row. For
        // example, an explicit row followed by two rows without indexes takes the next two
        // indexes.
        if (!string.IsNullOrEmpty(RowIndex) && ExcelRowCollection.TryParseRowIndex(RowIndex, out int uiResult))
            currentRowIndex = uiResult;
        else
            currentRowIndex++;

        // -1 stands for no height. Converted below, -1 gives (int)(-19.5) = -19 because of
        // truncation toward zero, which is still negative.
        double Height = xe.davx(StringTable.GetLabel(-535769532), -1d);
        bool CustomHeight = xe.davu(StringTable.GetLabel(-535048447), false);
        ReadCommonFormatFlags(xe, out var OutlineLevel, out var Collapsed, out var Hidden);
        // The style index is looked up only when the custom-format flag is true; otherwise the row
        // gets a null style set.
        StyleOverrides styleSet = xe.davu(StringTable.GetLabel(-535048396), false)
            ? this.adck().GetParentContext()[xe.davv(StringTable.GetLabel(-535622568), 0)]
            : null;

        var row = this.GetOrCreateRow();
        // Height is turned into twentieths with rounding: 15 gives 15*20+0.5 = 300.5, which
        // truncates to 300.
        row.crci(CustomHeight, (int)(Height * 20d + 0.5), OutlineLevel, Collapsed, Hidden, styleSet);

        // Starting at -1, a first cell without a reference lands in column 0.
        int prevCellColumnIndex = -1;

        // Iterate through all row children (usually cells, but there can be some other).
        foreach (var item in xe.TakeNodes())
        {
            if (item.GetLocalName() == StringTable.GetLabel(-535599662))
                this.ReadCell(item, row, ref prevCellColumnIndex);
        }

        // Recorded after the cells so that the next GetOrCreateRow can hide the rows between this
        // one and the next.
        this.lastRowIndex = this.currentRowIndex;
    }

    /// <summary>
    /// Works out the column, runs the CheckTrialLimit gate, records per-cell flags, reads the
    /// formula, value and inline-text children, and then applies the rich value and style.
    /// </summary>
    private void ReadCell(XElementHandle xe, ExcelRow row, ref int prevCellColumnIndex)
    {
        // A cell without a reference follows the previous cell.
        string cellReference = xe[StringTable.GetLabel(-535606900)];
        // Uses the same attribute label as the row index in ReadRow.
        bool cellColumnIsNull = string.IsNullOrEmpty(cellReference);
        if (!cellColumnIsNull)
        {
            // A reference that parses but names another row throws, so cells must sit under their
            // own row element.
            if (CellRange.coie(cellReference, out var rowIndex, out var columnIndex))
            {
                if (rowIndex != row.Index)
                    throw new InvalidOperationException(StringTable.GetLabel(-535071429));

                prevCellColumnIndex = columnIndex;
            }
            else
            {
                // An unparsable reference is treated like a missing one and advances the column
                // cursor by one.
                cellColumnIsNull = true;
            }
        }

        if (cellColumnIsNull)
            prevCellColumnIndex++;

        var workbook = worksheet.Parent;
        // The gate applies only when workbook.criu - workbook.criv equals exactly 150, and only
        // for cells at row index 150 or more or on sheets at index 5 or more.
        if (workbook.criu - workbook.criv == 150
            && (row.Index >= 150 || worksheet.Index >= 5))
        {
            // CheckTrialLimit returns 1, 2 or 3 once decided. Case 1 calls SpreadsheetInfo.ctph().
            // Case 2 returns before the cell is touched, so the cell stays empty. Case 3 moves the
            // countdown that ReadCellValue checks.
            switch (CheckTrialLimit())
            {
                case 1:
                    SpreadsheetInfo.ctph();
                    break;
                case 2:
                    return;
                case 3:
                    evaluationCountdown--;
                    if (evaluationCountdown < 0)
                        evaluationCountdown = adck().GetRandom().Next(10, 31);
                    break;
            }
        }

        // Taken from AllocatedCells by the resolved column, so reading a cell always creates it in
        // the row, even when it has no value.
        var cell = row.AllocatedCells[prevCellColumnIndex];
        // A missing type attribute is replaced by a fixed label, so ReadCellValue never gets null
        // from here.
        string t = xe[StringTable.GetLabel(-535599838)];
        if (string.IsNullOrEmpty(t))
            t = StringTable.GetLabel(-535599870);

        // Style index 0 is used when the attribute is absent.
        StyleOverrides styleSet = adck().GetParentContext()[xe.davv(StringTable.GetLabel(-535622568), 0)];
        // -1 marks an absent attribute for both indexes. GetFormulaType and ApplyRichValue treat
        // negative values as none.
        int sharedFormulaIndex = xe.davv(StringTable.GetLabel(-535805265), -1);
        int richValueIndex = xe.davv(StringTable.GetLabel(-535048409), -1);

        // Only when adco() is true are the boolean flag and the raw shared-formula id kept per
        // cell in the data store.
        if (this.adco())
        {
            if (xe.davu(StringTable.GetLabel(-535048368), false))
                this.dataStore.GetCellFlags()[cell] = true;

            if (xe.TryGetAttribute(StringTable.GetLabel(-535805265), out int sharedFormulaId))
                this.dataStore.GetCellIndexes()[cell] = sharedFormulaId;
        }

        foreach (var item in xe.TakeNodes())
        {
            string localName = item.GetLocalName();
            if (localName == StringTable.GetLabel(-535599622))
            {
                ReadFormula(item, cell, sharedFormulaIndex);
            }
            else if (localName == StringTable.GetLabel(-535599790))
            {
                // The style set's filter-state value is passed as ReadCellValue's epoch1900
                // argument, which is used only for numeric date detection.
                this.ReadCellValue(item, cell, t, ((IFilterState<IntOrStringValue>)styleSet).__nb034b3aeb6ad952235f173a9());
            }
            else if (localName == StringTable.GetLabel(-535811677))
            {
                // Inline text is read only when the cell type equals a particular label; otherwise
                // that child is ignored.
                if (t == StringTable.GetLabel(-535048375))
                    ReadInlineRichText(item, cell);
            }
        }

        // Applied after the children, so the rich value and style take effect whatever order the
        // children came in. The count then goes up once per cell read.
        ApplyRichValue(richValueIndex, cell);
        cell.cqxt(styleSet);
        adck().IncrementCellCount();
    }

    /// <summary>
    /// Shared formulas follow the template path, with a master defining the tokens and dependents
    /// rebuilding shifted text. Every other formula type is resolved through the evaluator and
    /// given a type and, for arrays, a range.
    /// </summary>
    private void ReadFormula(XElementHandle xe, ExcelCell cell, int sharedFormulaIndex)
    {
        string formulaTypeAttribute = xe[StringTable.GetLabel(-535599838)];
        string FormulaAttributeRef = xe[StringTable.GetLabel(-535688132)];
        if (formulaTypeAttribute == StringTable.GetLabel(-535048327))
        {
            string FormulaAttributeSi = xe[StringTable.GetLabel(-535811480)];
            // The text is prefixed with a fixed label before tokenising, so stored templates and
            // cell formulas start the same way.
            string wrapperCodeFormula = StringTable.GetLabel(-535704661) + xe.TakeValue();
            // The cell with the ref attribute is the master. It keeps its own text, and its row
            // and column become the origin that BuildFormula later shifts from.
            if (FormulaAttributeRef != null)
            {
                cell.Formula = wrapperCodeFormula;
                var formulaArray = ParseFormulaTokens(wrapperCodeFormula);
                var template = new FormulaTemplate();
                template.SetRowIndex(cell.Row.Index);
                template.SetColumnIndex(cell.Column.Index);
                template.SetTokens(formulaArray);
                // A later master with the same id replaces the earlier template, and later
                // dependents follow the newer one.
                this.GetFormulaTemplates()[FormulaAttributeSi] = template;
            }
            else if (FormulaAttributeSi != null && this.GetFormulaTemplates().TryGetValue(FormulaAttributeSi, out FormulaTemplate translator))
            {
                // A dependent gets the master's tokens shifted by its distance from the master. A
                // dependent with no si, or an si not yet seen, is left with no formula.
                cell.Formula = BuildFormula(translator, cell.Row.Index, cell.Column.Index);
            }
        }
        else
        {
            string formula = xe.TakeValue();
            // An empty formula element leaves the cell formula unset and skips typing and range
            // assignment.
            if (string.IsNullOrEmpty(formula))
                return;

            cell.Formula = ResolveFormulaText(cell, StringTable.GetLabel(-535704661) + formula);
            CellFormula numberFormula = cell.deqn;

            // Typing happens after the Formula setter, so it applies to the cell.deqn object as it
            // stands after that assignment.
            numberFormula.SetFormulaType(GetFormulaType(formulaTypeAttribute, sharedFormulaIndex));

            // An explicit ref attribute gives the array range. A dynamic array without one takes
            // its range from the cell itself.
            if (FormulaAttributeRef != null)
                numberFormula.SetArrayRange(worksheet.Cells.GetSubrange(FormulaAttributeRef));
            else if (numberFormula.GetFormulaType() == FormulaType.DynamicArray)
                numberFormula.SetArrayRange(cell.__n512bde90c607c340bbe46664());
        }
    }

    /// <summary>
    /// Only the array type label yields an array type; every other label yields Normal. Shared
    /// formulas never get here because ReadFormula handles them earlier.
    /// </summary>
    private FormulaType GetFormulaType(string attrType, int sharedFormulaId)
    {
        if (attrType == StringTable.GetLabel(-535785212))
        {
            // The sharedFormulaIndex parameter carries the cell's index attribute read in
            // ReadCell, and it decides between dynamic and plain array.
            var sharedFormula = IsDynamicArray(sharedFormulaId);
            return sharedFormula ? FormulaType.DynamicArray : FormulaType.Array;
        }

        return FormulaType.Normal;
    }

    /// <summary>
    /// False when azhz finds nothing for the index, including the -1 used for an absent attribute.
    /// </summary>
    private bool IsDynamicArray(int sharedFormulaId)
    {
        return adck().GetSheetContext().azhz(sharedFormulaId)?.ccgc() ?? false;
    }

    /// <summary>
    /// Converts the text of a value element according to the one-letter or label type. Unknown
    /// types leave the cell untouched.
    /// </summary>
    private void ReadCellValue(XElementHandle xe, ExcelCell cell, string type, IntOrStringValue epoch1900)
    {
        string value = xe.TakeValue();

        // While the countdown sits at 0, any cell read through this method gets
        // PackageLoadContext.danc instead of its own value.
        if (evaluationCountdown == 0)
        {
            cell.SetValue(PackageLoadContext.danc);
            return;
        }

        if (type == null)
            return;

        // One multi-character type label stores the value as plain text. Any other type longer
        // than one character is ignored below.
        if (type == StringTable.GetLabel(-535071361))
        {
            cell.SetValue(value);
            return;
        }

        if (type.Length != 1)
            return;

        switch (type[0])
        {
            case 'b':
                // int.Parse throws FormatException for non-integer text. Integers other than 0 and
                // 1 throw SpreadsheetException.
                int b = int.Parse(value, CultureInfo.InvariantCulture);

                if (b == 1)
                    cell.SetValue(true);
                else if (b == 0)
                    cell.SetValue(false);
                else
                    throw new SpreadsheetException(StringTable.GetLabel(-535071383));
                break;

            case 'd':
                // One particular value is replaced by another before parsing. The tries then go in
                // order: TimeSpan as an offset from StartDate1900; text for which cuzv is false
                // for 'T' and true for ':', keeping only the time of day; a full DateTime; and
                // finally the raw text. Both TryParse calls use the current culture.
                if (value == StringTable.GetLabel(-535048330))
                    value = StringTable.GetLabel(-535048345);

                // For example, "12:30:00" parses as a TimeSpan, so the cell gets StartDate1900
                // plus twelve and a half hours rather than a date-time with today's date.
                if (TimeSpan.TryParse(value, out var timeSpan))
                    cell.SetValue(GemBox.Spreadsheet.Utilities.StartDate1900 + timeSpan);
                else if (!StringHelper.cuzv(value, 'T') && StringHelper.cuzv(value, ':')
                    && DateTime.TryParse(value, out var timeOfDay))
                    cell.SetValue(GemBox.Spreadsheet.Utilities.StartDate1900 + timeOfDay.TimeOfDay);
                else if (DateTime.TryParse(value, out var dateTime))
                    cell.SetValue(dateTime);
                else
                    cell.SetValue(value);

                break;

            case 'e':
                cell.SetValue(value);

                break;

            case 'n':
                // Empty text leaves the cell empty. Otherwise the number is parsed with the
                // invariant culture and tried as a date (depending on epoch1900 and the 1904
                // setting), then as an int through TryCastingToInt, and else stored as a double.
                if (!string.IsNullOrEmpty(value))
                {
                    double dblValue = double.Parse(value,
                        NumberStyles.Float, CultureInfo.InvariantCulture);

                    if (CultureFormatter.TryGetDate(dblValue, epoch1900, worksheet.Parent.Use1904DateSystem, out var date))
                        cell.SetValue(date);
                    else if (GemBox.Spreadsheet.Utilities.TryCastingToInt(dblValue, out int iValue))
                        cell.SetValue(iValue);
                    else
                        cell.SetValue(dblValue);
                }

                break;

            case 's':
                // An empty index leaves the cell empty. A non-integer index throws, and the lookup
                // goes through the adck().GetWorksheets() indexer.
                if (string.IsNullOrEmpty(value))
                    break;

                var sharedString = adck().GetWorksheets()[int.Parse(value, CultureInfo.InvariantCulture)];
                // Runs before either value setter, whether the string is rich or plain.
                cell.cqxq().aymm(CellDataFactory.RichCellData, true);

                // Rich text is given to the cell as Clone() of the stored runs rather than the
                // stored instance; plain strings go through SetValue.
                if (sharedString.IsRichText())
                    cell.denw = sharedString.GetRichText().Clone();
                else
                    cell.SetValue(sharedString.GetText());

                break;
        }
    }

    /// <summary>
    /// Accepts either one plain-text child or any number of run children, not both. Text after
    /// text, text after runs, and runs after text all throw InvalidOperationException. For example,
    /// a run followed by text fails on the text because setRichText is already true.
    /// </summary>
    private static void ReadInlineRichText(XElementHandle xe, ExcelCell cell)
    {
        bool setValue = false;
        bool setRichText = false;
        TextRuns richText = null;
        object value = null;

        foreach (var item in xe.TakeNodes())
        {
            string localName = item.GetLocalName();
            // The plain-text child's label is the same one ReadCell uses for its type attribute;
            // this is an element name, compared separately.
            if (localName == StringTable.GetLabel(-535599838))
            {
                if (setValue || setRichText)
                    throw new InvalidOperationException(StringTable.GetLabel(-535064748));

                value = UnicodeEscaper.UnescapeUnicode(item.TakeValue());
                setValue = true;
            }
            else if (localName == StringTable.GetLabel(-535606900))
            {
                if (setValue)
                    throw new InvalidOperationException(StringTable.GetLabel(-535064748));

                // Runs are created lazily against the workbook (cell.Parent.Parent) and appended
                // in document order, each font read by WorkbookStyleReader.ReadFontNode.
                if (richText == null)
                    richText = new TextRuns(cell.Parent.Parent);

                richText.Append(WorkbookStyleReader.ReadFontNode(cell.Parent.Parent, item));
                setRichText = true;
            }
        }

        // When runs exist they replace any value, so with no children at all denw is set to null.
        if (richText != null)
            value = richText;

        cell.denw = value;
    }

    /// <summary>
    /// A negative index means none. An index that azia resolves is set on the cell. An unresolved
    /// one is recorded in azhw() keyed by the cell.
    /// </summary>
    private void ApplyRichValue(int richValueIndex, ExcelCell cell)
    {
        if (richValueIndex < 0)
            return;

        var richValue = this.adck().GetSheetContext().azia(richValueIndex);
        if (richValue != null)
            cell.RichValue = richValue;
        else
            this.adck().GetSheetContext().azhw()[cell] = richValueIndex;
    }

    /// <summary>
    /// Returns the row at currentRowIndex, creating it through the Rows indexer.
    /// </summary>
    private ExcelRow GetOrCreateRow()
    {
        if (dataStore.GetEnabled()) // Rows skipped since the previous row are created hidden.
        {
            // For example, with lastRowIndex 2 and currentRowIndex 6, rows 3, 4 and 5 become
            // hidden. Nothing happens for adjacent rows, or when GetEnabled() is false because
            // ReadSheetFormat saw no such flag.
            for (int x = this.lastRowIndex + 1; x < this.currentRowIndex; x++)
                this.worksheet.Rows[x].Hidden = true;
        }

        return worksheet.Rows[this.currentRowIndex];
    }

    /// <summary>
    /// Sets sheet-level flags and code name from attributes, then reads fit-to-page, outline-button
    /// and tab-color children.
    /// </summary>
    private void ReadSheetProperties(XElementHandle xe)
    {
        // The visibility flag is kept in the data store only when adco() is true, while cscx and
        // derq are always set.
        worksheet.cscx(xe.davu(StringTable.GetLabel(-535048554), false));
        worksheet.derq = xe[StringTable.GetLabel(-535049730)];
        if (adco())
            this.dataStore.SetVisible(xe.davu(StringTable.GetLabel(-535048569), false));

        foreach (var item in xe.TakeNodes())
        {
            string localName = item.GetLocalName();
            if (localName == StringTable.GetLabel(-535048542))
                worksheet.PrintOptions.FitToPage = item.davu(StringTable.GetLabel(-535048461), false);
            else if (localName == StringTable.GetLabel(-535048492))
            {
                // The current view options are passed as fallbacks, so an absent attribute keeps
                // whatever value was already there.
                worksheet.ViewOptions.OutlineRowButtonsBelow =
                    item.davu(StringTable.GetLabel(-535048477), worksheet.ViewOptions.OutlineRowButtonsBelow);

                worksheet.ViewOptions.OutlineColumnButtonsRight =
                    item.davu(StringTable.GetLabel(-535048682), worksheet.ViewOptions.OutlineColumnButtonsRight);
            }
            else if (localName == StringTable.GetLabel(-535048508))
            {
                // The color comes from StyleMapper.ReadColor on the element; the other constructor
                // arguments are fixed.
                worksheet.TabColor = new SpreadsheetColor(StyleMapper.ReadColor(item), null, false);
            }
        }
    }

    /// <summary>
    /// Only column children are read; other children are skipped.
    /// </summary>
    private void ReadColumnsSection(XElementHandle xe)
    {
        foreach (var item in xe.TakeNodes())
        {
            if (item.GetLocalName() == StringTable.GetLabel(-535732557))
                ReadColumn(item);
        }
    }

    /// <summary>
    /// Reads one column span. min and max are made zero-based by subtracting one, and the width
    /// goes to 1/256ths of a character.
    /// </summary>
    private void ReadColumn(XElementHandle xe)
    {
        int min = xe.davv(StringTable.GetLabel(-535578389)), max = xe.davv(StringTable.GetLabel(-535384795));
        bool flag = xe.davu(StringTable.GetLabel(-535048647), false);
        double width = xe.davx(StringTable.GetLabel(-535607400), -1d);
        ReadCommonFormatFlags(xe, out int outlineLevel, out bool collapsed, out bool hidden);
        StyleOverrides style = adck().GetParentContext()[xe.davv(StringTable.GetLabel(-535819276), 0)];
        // For example, a width of 8.43 gives (int)2158.08 = 2158. An absent width of -1 gives
        // -256.
        int columnWidth = (int)(width * 256d);

        // A span reaching MaxColumns is stored as default column settings covering the sheet's
        // trailing columns, rather than as individual columns, and min is not used.
        if (max >= ExportOptions.avrg().MaxColumns)
        {
            var settings = new DefaultColumnSettings();
            settings.cbiz(style);
            settings.cbjd(outlineLevel);
            settings.cbjb(collapsed);
            settings.cbjf(hidden);
            settings.awyg(columnWidth);

            worksheet.Columns.cral(settings);
            return;
        }

        // The last argument bounds the span at the last valid column index.
        worksheet.Columns.crxq(min - 1, max - 1, ExportOptions.avrg().MaxColumns - 1, flag, columnWidth, outlineLevel, collapsed, hidden, style);
    }

    /// <summary>
    /// Each merged-range child is passed to cxnx; other children are ignored.
    /// </summary>
    private void ReadMergedCellsSection(XElementHandle xe)
    {
        foreach (var item in xe.TakeNodes())
        {
            if (item.GetLocalName() == StringTable.GetLabel(-535048661))
                cxnx(item);
        }
    }

    /// <summary>
    /// Each of the four print flags falls back to false when its attribute is absent.
    /// </summary>
    private void ReadPrintOptions(XElementHandle xe)
    {
        GemBox.Spreadsheet.ExcelPrintOptions pso = worksheet.PrintOptions;
        pso.PrintGridlines = xe.davu(StringTable.GetLabel(-535048613), false);
        pso.PrintHeadings = xe.davu(StringTable.GetLabel(-535048629), false);
        pso.HorizontalCentered = xe.davu(StringTable.GetLabel(-535048582), false);
        pso.VerticalCentered = xe.davu(StringTable.GetLabel(-535048605), false);
    }

    /// <summary>
    /// Reads page setup attributes into PrintOptions, substituting fixed fallbacks for absent or
    /// out-of-range values, and loads any referenced part's bytes through cruw.
    /// </summary>
    private void ReadPageSetup(XElementHandle xe)
    {
        GemBox.Spreadsheet.ExcelPrintOptions options = worksheet.PrintOptions;
        // FitToPage is captured before the scaling factor is assigned and set again afterwards if
        // it was true. This keeps a FitToPage already read from sheet properties in effect.
        bool wasFitToPage = options.FitToPage;
        int apf = xe.davv(StringTable.GetLabel(-535798343), 100);
        // A factor outside 10 to 400 becomes 100: 5 gives 100, while 250 stays 250.
        options.AutomaticPageBreakScalingFactor = apf < 10 || apf > 400 ? 100 : apf;
        if (wasFitToPage)
            options.FitToPage = wasFitToPage;

        options.crtk = xe.TryGetAttribute(StringTable.GetLabel(-535047798), out int uResult) ? uResult : 1;

        bool UseStartPageNumber = xe.davu(StringTable.GetLabel(-535047750), false);
        // An explicit start number wins. Without one, the use-start flag alone gives 1.
        if (xe.TryGetAttribute(StringTable.GetLabel(-535047773), out int StartPageNumber))
            options.StartPageNumber = StartPageNumber;
        else if (UseStartPageNumber)
            options.StartPageNumber = 1;

        options.crtn = xe.davv(StringTable.GetLabel(-535047735), 1);
        options.crto = xe.davv(StringTable.GetLabel(-535047686), 1);
        options.PrintBlackWhite = xe.davu(StringTable.GetLabel(-535047700), false);
        options.DraftQuality = xe.davu(StringTable.GetLabel(-535047920), false);
        options.UseStartPageNumber = UseStartPageNumber;
        // Unparsable or negative resolutions fall back to 600 through ParseResolution.
        options.PrintResolution = ParseResolution(xe[StringTable.GetLabel(-535047924)], 600);
        options.VerticalPrintResolution = ParseResolution(xe[StringTable.GetLabel(-535047888)], 600);
        options.NumberOfCopies = xe.davv(StringTable.GetLabel(-535047902), 1);
        // The orientation fallback is portrait for worksheets and landscape for other sheet types.
        options.Portrait = ParsePortrait(xe[StringTable.GetLabel(-535084030)], worksheet.Type == SheetType.Worksheet);
        // One attribute feeds both settings. ParsePrintCellNotes accepts either of two labels,
        // while ParsePrintNotesAtEnd accepts only the second.
        options.PrintCellNotes = ParsePrintCellNotes(xe[StringTable.GetLabel(-535047841)], false);
        options.PrintNotesSheetEnd = ParsePrintNotesAtEnd(xe[StringTable.GetLabel(-535047841)], false);
        options.PrintPagesInRows = ParsePrintPagesInRows(xe[StringTable.GetLabel(-535047870)], false);
        // The relationship id attribute selects a part from adcm(), and adck().GetImageBytes loads
        // its bytes for cruw.
        options.cruw(this.adck().GetImageBytes(this.adci(), this.adcm()[xe[StringTable.GetLabel(-535811653)]]));
    }

    /// <summary>
    /// davx is called without a fallback here, unlike most attribute reads in this file.
    /// </summary>
    private void ReadPageMargins(XElementHandle xe)
    {
        var options = this.worksheet.PrintOptions;
        options.TopMargin = xe.davx(StringTable.GetLabel(-535371736));
        options.BottomMargin = xe.davx(StringTable.GetLabel(-535371742));
        options.LeftMargin = xe.davx(StringTable.GetLabel(-535371715));
        options.RightMargin = xe.davx(StringTable.GetLabel(-535372254));
        options.HeaderMargin = xe.davx(StringTable.GetLabel(-535373187));
        options.FooterMargin = xe.davx(StringTable.GetLabel(-535373248));
    }

    /// <summary>
    /// int.TryParse uses the current culture. For example, "-5" and "abc" both give defValue, while
    /// "300" gives 300.
    /// </summary>
    private static int ParseResolution(string attrValue, int defValue)
    {
        return !int.TryParse(attrValue, out int resolution) || resolution < 0 ? defValue : resolution;
    }

    /// <summary>
    /// Only two exact labels change the result; null or any other text returns defOrientation.
    /// </summary>
    private static bool ParsePortrait(string orientation, bool defOrientation)
    {
        if (orientation != null)
        {
            if (orientation == StringTable.GetLabel(-535367130))
                return true;

            if (orientation == StringTable.GetLabel(-535367083))
                return false;
        }

        return defOrientation;
    }

    /// <summary>
    /// True when the value equals either label, and defValue otherwise, including for null.
    /// </summary>
    private static bool ParsePrintCellNotes(string printOptions, bool defValue)
        => printOptions == null || printOptions != StringTable.GetLabel(-535047822) && printOptions != StringTable.GetLabel(-535047836)
            ? defValue
            : true;

    /// <summary>
    /// Narrower than ParsePrintCellNotes: only the second label gives true.
    /// </summary>
    private static bool ParsePrintNotesAtEnd(string printOptions, bool defValue)
        => printOptions == null || printOptions != StringTable.GetLabel(-535047836) ? defValue : true;

    /// <summary>
    /// True or false for two exact labels; anything else, null included, gives defaultValue.
    /// </summary>
    private static bool ParsePrintPagesInRows(string value, bool defaultValue)
    {
        if (value != null)
        {
            if (value == StringTable.GetLabel(-535048048))
                return true;

            if (value == StringTable.GetLabel(-535048061))
                return false;
        }

        return defaultValue;
    }

    /// <summary>
    /// Only sheet-view children are read; each one is handled by ReadSheetView.
    /// </summary>
    private void ReadViewsSection(XElementHandle xe)
    {
        foreach (var workbookViewItem in xe.TakeNodes())
        {
            if (workbookViewItem.GetLocalName() == StringTable.GetLabel(-535048010))
                this.ReadSheetView(workbookViewItem);
        }
    }

    /// <summary>
    /// Only a view whose davv-read attribute equals 0 is applied. For any other view, load stays
    /// false, and its panes and selections are skipped too.
    /// </summary>
    private void ReadSheetView(XElementHandle xe)
    {
        GemBox.Spreadsheet.ExcelViewOptions viewOptions;
        int val, pageBreakZoom;
        bool load = false;

        if (xe.davv(StringTable.GetLabel(-535048026)) == 0)
        {
            this.ApplyTopLeftCell(xe);

            viewOptions = worksheet.ViewOptions;

            // The first zoom attribute is used when present. Otherwise a second one is read with a
            // fallback of 100. Values outside 10 to 400 leave Zoom unchanged.
            if ((val = xe.davv(StringTable.GetLabel(-535047989), -1)) == -1)
                val = xe.davv(StringTable.GetLabel(-535047951), 100);

            if (val >= 10 && val <= 400)
                viewOptions.Zoom = val;

            // An absent page-break zoom (-1) or one outside 10 to 400 leaves PageBreakViewZoom
            // unchanged.
            if ((pageBreakZoom = xe.davv(StringTable.GetLabel(-535047967), -1)) != -1)
            {
                if (pageBreakZoom >= 10 && pageBreakZoom <= 400)
                    viewOptions.PageBreakViewZoom = pageBreakZoom;
            }

            viewOptions.ShowFormulas = xe.davu(StringTable.GetLabel(-535048192), false);
            viewOptions.ShowGridLines = xe.davu(StringTable.GetLabel(-535048141), true);
            viewOptions.ShowSheetHeaders = xe.davu(StringTable.GetLabel(-535048153), true);
            viewOptions.ShowZeroValues = xe.davu(StringTable.GetLabel(-535048113), true);
            viewOptions.ShowColumnsFromRightToLeft = xe.davu(StringTable.GetLabel(-535088253), false);
            viewOptions.ShowOutlineSymbols = xe.davu(StringTable.GetLabel(-535048065), true);

            // The same view attribute sets both the page-break-preview flag and the view type.
            var view = xe[StringTable.GetLabel(-535563690)];
            viewOptions.ShowInPageBreakPreview = ParseShowInPageBreak(view, false);
            viewOptions.ViewType = EnumMappings.ParseViewType(view);

            // The index is kept in the data store only when adco() is true and the attribute is
            // present.
            if (this.adco() && (val = xe.davv(StringTable.GetLabel(-535047272), -1)) != -1)
                this.dataStore.SetIndex(val);

            load = true;
        }

        // The pane read from the panes child is handed to selections that follow it. If selections
        // come first it is still null, and only selections without a pane attribute are taken.
        string activePaneRangeReference = null;

        foreach (var item in xe.TakeNodes())
        {
            string localName = item.GetLocalName();
            if (localName == StringTable.GetLabel(-535047274))
            {
                if (load)
                    this.ReadPanes(item, out activePaneRangeReference);
            }
            else if (localName == StringTable.GetLabel(-535800101))
            {
                if (load)
                    this.ReadSelection(item, activePaneRangeReference);
            }
        }
    }

    /// <summary>
    /// Does nothing when the attribute is missing or empty; otherwise the cell position becomes the
    /// first visible row and column.
    /// </summary>
    private void ApplyTopLeftCell(XElementHandle xe)
    {
        string topLeftSplitCell = xe[StringTable.GetLabel(-535524597)];
        if (!string.IsNullOrEmpty(topLeftSplitCell))
        {
            GemBox.Spreadsheet.CellRange.PositionToRowColumn(topLeftSplitCell,
                out int row, out int column);
            GemBox.Spreadsheet.ExcelViewOptions options = worksheet.ViewOptions;
            options.FirstVisibleRow = row;
            options.FirstVisibleColumn = column;
        }
    }

    /// <summary>
    /// True only for one exact label; otherwise defValue.
    /// </summary>
    private static bool ParseShowInPageBreak(string view, bool defValue)
        => view == null || view != StringTable.GetLabel(-535070363) ? defValue : true;

    /// <summary>
    /// Builds WorksheetPanes from the element. An absent state means Split and an absent active
    /// pane means TopLeft. Both are parsed case-insensitively with Enum.Parse, which throws for
    /// unknown names.
    /// </summary>
    private void ReadPanes(XElementHandle xe, out string activePaneRangeReference)
    {
        string state = xe[StringTable.GetLabel(-535050232)];
        PanesState panesState =
            state == null ? PanesState.Split : (PanesState)Enum.Parse(typeof(PanesState), state, true);

        float rangeHeight = (float)xe.davx(StringTable.GetLabel(-535047295), 0d);
        float rangeWidth = (float)xe.davx(StringTable.GetLabel(-535047234), 0d);

        string topLeftCell = xe[StringTable.GetLabel(-535524597)];

        // The raw attribute string is returned through the out parameter so ReadSelection can
        // compare it as text.
        activePaneRangeReference = xe[StringTable.GetLabel(-535047253)];
        PanePosition activePane = string.IsNullOrEmpty(activePaneRangeReference)
            ? PanePosition.TopLeft
            : (PanePosition)Enum.Parse(typeof(PanePosition), activePaneRangeReference, true);

        worksheet.Panes = new WorksheetPanes(panesState, rangeHeight, rangeWidth, topLeftCell, activePane);
    }

    /// <summary>
    /// Takes a selection with no pane attribute, or one whose pane equals the active pane text;
    /// other selections are skipped.
    /// </summary>
    private void ReadSelection(XElementHandle xe, string pane)
    {
        string panesAttrPane = xe[StringTable.GetLabel(-535047274)];
        if (string.IsNullOrEmpty(panesAttrPane) || panesAttrPane == pane)
            AddSelectedRanges(worksheet.SelectedRanges, worksheet, xe[StringTable.GetLabel(-535090125)]);
    }

    /// <summary>
    /// The value is trimmed and split on single spaces. For example, "A1 B2:C3" adds two ranges.
    /// Null or empty text adds nothing.
    /// </summary>
    private static void AddSelectedRanges(CellRangeCollection SelectedRanges, ExcelWorksheet ws, string value)
    {
        if (string.IsNullOrEmpty(value))
            return;

        foreach (string rangeReference in value.Trim().Split(' '))
            SelectedRanges.Add(ws.Cells.GetSubrange(rangeReference));
    }

    /// <summary>
    /// Loads the drawing part used in worksheet.
    /// </summary>
    private void ApplyPivotTables()
    {
        // A null key means no matching element was seen, so no part is loaded.
        if (pivotCachePartKey == null)
            return;

        // FieldNameResolver.bpft combines adci() with the part's bsyc() to locate the target
        // before it is written into the worksheet.
        WorksheetDrawingWriter.Write(FieldNameResolver.bpft(adci(), this.adcm()[pivotCachePartKey].bsyc()), adck(), worksheet);
    }

    /// <summary>
    /// Loads the VML Drawing part used in worksheet.
    /// </summary>
    private void ApplyExternalParts()
    {
        // All steps below, ApplyPivotDefinitions and ApplySlicerParts included, are skipped when
        // no key was recorded.
        if (controlsPartKey == null)
            return;

        // The loaded drawing supplies the shape map, form controls, pictures and image infos used
        // below.
        var vmlDrawing = VmlDrawingReader.LoadDrawing(FieldNameResolver.bpft(adci(), this.adcm()[controlsPartKey].bsyc()), adck(), worksheet);

        ApplyPivotDefinitions(vmlDrawing.GetShapeMap());
        ApplySlicerParts();
        CollectionExtensions.AddAll(legacyFormControls, vmlDrawing.GetFormControls());
        // ApplyCameraRanges searches worksheet.Pictures, so pictures must be added before camera
        // formulas are set.
        ApplyPictures(worksheet, vmlDrawing.GetPictures());
        ApplyCameraRanges(worksheet, vmlDrawing.GetImageInfos());
    }

    private void ApplyPivotDefinitions(VmlDrawingReader.AnchorMap anchors)
    {
        // The first extension is tried, then the second; when neither part exists nothing is
        // written.
        var part = adcm().azqc(FunctionDescriptors.alpy.GetExtension()) ?? adcm().azqc(FunctionDescriptors2.Descriptor08.GetExtension());
        if (part == null)
            return;

        CommentWriter.Write(FieldNameResolver.bpft(adci(), part.bsyc()), adck(), worksheet, anchors);
    }

    /// <summary>
    /// Looks up the part by one extension and, when found, passes its resolved target to
    /// CellReferenceCollector.Collect.
    /// </summary>
    private void ApplySlicerParts()
    {
        var part = adcm().azqc(FunctionDescriptors.FunctionEntry09.GetExtension());
        if (part == null)
            return;

        CellReferenceCollector.Collect(FieldNameResolver.bpft(adci(), part.bsyc()), adck(), worksheet);
    }

    /// <summary>
    /// Sets the camera range formula of pictures that have none.
    /// </summary>
    internal static void ApplyCameraRanges(ExcelWorksheet worksheet, IList<VmlDrawingReader.ImageInfo> ObjectOleList)
    {
        // Matches pictures by Metadata.Name against GetImageRef(). A picture that already has a
        // camera formula keeps it, and the new one is the Target prefixed with a fixed label.
        foreach (var objectOle in ObjectOleList)
        {
            var p = worksheet.Pictures.FirstOrDefault(x => x.Metadata.Name == objectOle.GetImageRef());
            if (p != null && string.IsNullOrEmpty(p.CameraRangeFormula))
                p.CameraRangeFormula = StringTable.GetLabel(-535704661) + objectOle.Target;
        }
    }

    /// <summary>
    /// Builds a control from the part named by the id attribute, with progId and a position from
    /// nested children. Each grandchild overwrites position, so the last one wins and none leaves
    /// it null.
    /// </summary>
    private void ReadFormControl(XElementHandle xe)
    {
        string shapeId = xe[StringTable.GetLabel(-535811653)];
        string progId = xe[StringTable.GetLabel(-535047204)];
        GemBox.Spreadsheet.ExcelDrawingPosition position = null;

        foreach (var item in xe.TakeNodes())
        {
            foreach (var child in item.TakeNodes())
                position = this.ReadDrawingPosition(child);
        }

        var control = FormControlBuilder.Create(FieldNameResolver.bpft(adci(), this.adcm()[shapeId].bsyc()), adck(), worksheet);
        control.depv = progId;
        control.crfb(position);
        formControls.Add(control);
    }

    /// <summary>
    /// For each pair from cxov, merges the controls and picks a target collection. Paired shapes
    /// hand their owner's FormControls over and are removed from their own owner.
    /// UnknownFormControl results are dropped and not added anywhere.
    /// </summary>
    public static void ApplyFormControls(ExcelWorksheet ws, IList<ExcelFormControl> usedTuples, IList<ExcelFormControl> legacyFormControls)
    {
        foreach (var mapped in cxov(ws, usedTuples, legacyFormControls))
        {
            var format = MergeFormControl(mapped);

            ExcelFormControlCollection controls;
            if (mapped.Shapes.Count > 0)
            {
                controls = mapped.Shapes[0].crfn().FormControls;
                foreach (var child in mapped.Shapes)
                    child.derm?.Remove(child);
            }
            else
            {
                controls = ws.FormControls;
            }

            if (!(format is UnknownFormControl))
                ((IDrawingItems)controls).__n8061fe66ced253a75b34cbfa(format, format.Position, true);
        }
    }

    /// <summary>
    /// When both exist, the primary wins and gaps are filled from the secondary. Otherwise
    /// whichever is non-null is used. A paired shape then supplies the text and the shape links,
    /// and the position if there is still none.
    /// </summary>
    private static ExcelFormControl MergeFormControl(FormControlPair mapped)
    {
        ExcelFormControl format;

        if (mapped.GetPrimary() != null && mapped.GetSecondary() != null)
        {
            format = mapped.GetPrimary();
            if (format.depv == null)
                format.depv = mapped.GetSecondary().depv;
            // The secondary's cqlo() value is preferred, and its depv is used when cqlo() is null.
            if (format.cqlo() == null)
                format.cqlp(mapped.GetSecondary().cqlo() ?? mapped.GetSecondary().depv);
            // Unlike the other fields, depu prefers the secondary's value and keeps the primary's
            // only when the secondary's is null.
            format.depu = mapped.GetSecondary().depu ?? format.depu;
            if (format.Position == null)
                format.crfb(mapped.GetSecondary().Position);
            if (format.deqr == null)
                format.deqr = mapped.GetSecondary().deqr;
            if (format.depw == null)
                format.depw = mapped.GetSecondary().depw;
        }
        else
        {
            format = mapped.GetPrimary() ?? mapped.GetSecondary();
        }

        var shape = mapped.Shapes.FirstOrDefault();
        if (shape != null)
        {
            // The shape's text always overwrites depw, including a value filled from the secondary
            // above.
            format.depw = shape.Text;
            format.cqlh(shape);
            format.cqlj(shape.Position);
            if (format.Position == null)
                format.crfb(shape.Position);
        }

        return format;
    }

    /// <summary>
    /// Wraps the owner and predicate in a ShapeEnumerator created with -2, through its cxrp and
    /// cxrr fields.
    /// </summary>
    private static IEnumerable<ExcelShape> EnumerateShapes(DrawingOwner formControls, Func<ExcelShape, bool> predicate)
    {
        return new ShapeEnumerator(-2) { cxrp = formControls, cxrr = predicate };
    }

    /// <summary>
    /// A picture whose shape id (derg, else crrx()) already belongs to an embedded object is
    /// skipped, so it is not listed twice.
    /// </summary>
    public static void ApplyPictures(ExcelWorksheet ws, IList<ExcelPicture> unreferenced)
    {
        foreach (var item in unreferenced)
        {
            string shapeId = item.derg ?? item.crrx();

            if (ws.EmbeddedObjects.FirstOrDefault(x => x.crhv() == shapeId) == null)
                ((IDrawingItems)ws.Pictures).__n8061fe66ced253a75b34cbfa(item, item.Position, true);
        }
    }

    /// <summary>
    /// Loads the part named by slicersPartKey with VmlDrawingReader.LoadHeaderFooter; a null key
    /// skips it.
    /// </summary>
    private void ApplySlicerPart()
    {
        if (slicersPartKey == null)
            return;

        var part = this.adcm()[slicersPartKey];
        VmlDrawingReader.LoadHeaderFooter(FieldNameResolver.bpft(adci(), part.bsyc()), adck(), worksheet);
    }

    /// <summary>
    /// The picture stream and its format come from the part named by the relationship id; csce
    /// records the format.
    /// </summary>
    private void ReadBackgroundPicture(XElementHandle xe)
    {
        this.worksheet.BackgroundPictureStream = adck().GetPictureStream(this.adcm()[xe[StringTable.GetLabel(-535811653)]], out var format);
        this.worksheet.csce(format);
    }

    /// <summary>
    /// Reads sheet-wide defaults. The flag stored through SetEnabled decides whether GetOrCreateRow
    /// hides skipped rows.
    /// </summary>
    private void ReadSheetFormat(XElementHandle xe)
    {
        if (this.adco())
            this.dataStore.SetEnabled(xe.davu(StringTable.GetLabel(-535047222), false));

        double defColumnWidth = xe.davx(StringTable.GetLabel(-535047173), -1d);
        int width;
        // A width of 8.43 gives 2158 in 1/256ths. An absent or negative width passes -1.
        if (defColumnWidth >= 0d)
            width = (int)(defColumnWidth * 256d);
        else
            width = -1;

        worksheet.csck(xe.davv(StringTable.GetLabel(-535047199), -1), width);

        double defRowHeight = xe.davx(StringTable.GetLabel(-535047404), -1d);
        // Only positive heights are applied, truncated to twentieths: 14.4 gives 288.
        if (defRowHeight > 0d)
            this.worksheet.DefaultRowHeight = (int)(defRowHeight * 20d);

        worksheet.cscn(xe.davu(StringTable.GetLabel(-535048447), false));
    }

    /// <summary>
    /// Does nothing unless the protection flag is true. Otherwise it sets a legacy hash or the
    /// separate algorithm fields, then the permission flags.
    /// </summary>
    private void ReadProtection(XElementHandle xe)
    {
        if (xe.davu(StringTable.GetLabel(-535717681), false))
        {
            worksheet.Protected = true;
            GemBox.Spreadsheet.WorksheetProtection options = worksheet.ProtectionSettings;

            string passwordHash = xe[StringTable.GetLabel(-535782076)];
            // The hash is parsed as hexadecimal into a ushort: "CC1A" gives 52250. Text that is
            // not hex, or is too large, throws.
            if (!string.IsNullOrEmpty(passwordHash))
                options.PasswordHash = ushort.Parse(
                    passwordHash, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
            else
            {
                options.ctyi(xe[StringTable.GetLabel(-535049961)]);
                options.ctyk(xe[StringTable.GetLabel(-535434550)]);
                options.ctym(xe[StringTable.GetLabel(-535468728)]);
                // The integer read falls back to 1 when absent.
                options.ctyo(xe.davv(StringTable.GetLabel(-535468803), 1));
            }

            // Each permission is the inverse of its attribute. Attributes read with true as
            // fallback make an absent attribute forbid the action, while those read with false
            // allow it.
            options.AllowEditingObjects = !xe.davu(StringTable.GetLabel(-535047365), false);
            options.AllowEditingScenarios = !xe.davu(StringTable.GetLabel(-535047383), false);
            options.AllowFormattingCells = !xe.davu(StringTable.GetLabel(-535047335), true);
            options.AllowFormattingColumns = !xe.davu(StringTable.GetLabel(-535047349), true);
            options.AllowFormattingRows = !xe.davu(StringTable.GetLabel(-535047297), true);
            options.AllowInsertingColumns = !xe.davu(StringTable.GetLabel(-535047328), true);
            options.AllowInsertingRows = !xe.davu(StringTable.GetLabel(-535047532), true);
            options.AllowInsertingHyperlinks = !xe.davu(StringTable.GetLabel(-535047547), true);
            options.AllowDeletingColumns = !xe.davu(StringTable.GetLabel(-535047508), true);
            options.AllowDeletingRows = !xe.davu(StringTable.GetLabel(-535047472), true);
            options.AllowSelectingLockedCells = !xe.davu(StringTable.GetLabel(-535047487), false);
            options.AllowSorting = !xe.davu(StringTable.GetLabel(-535047447), true);
            options.AllowUsingAutoFilter = !xe.davu(StringTable.GetLabel(-535090025), true);
            options.AllowUsingPivotTableReports = !xe.davu(StringTable.GetLabel(-535047452), true);
            options.AllowSelectingUnlockedCells = !xe.davu(StringTable.GetLabel(-535047658), false);
        }
    }

    /// <summary>
    /// Adds one protected range per matching child, using a name and reference, with either a hex
    /// hash or the algorithm fields, plus one more attribute in ctgt.
    /// </summary>
    private static void ReadProtectedRanges(XElementHandle xe, ProtectedRangeCollection protectedRange)
    {
        foreach (var item in xe.TakeNodes())
        {
            if (item.GetLocalName() == StringTable.GetLabel(-535047632))
            {
                ProtectedRange range = protectedRange.AddNew(item[StringTable.GetLabel(-535606557)], item[StringTable.GetLabel(-535090125)]);
                string passwordHash = item[StringTable.GetLabel(-535782076)];
                if (!string.IsNullOrEmpty(passwordHash))
                    range.ctgy = ushort.Parse(passwordHash, NumberStyles.HexNumber,
                        CultureInfo.InvariantCulture);
                else
                {
                    range.ctgu = item[StringTable.GetLabel(-535049961)];
                    range.ctgv = item[StringTable.GetLabel(-535434550)];
                    range.ctgw = item[StringTable.GetLabel(-535468728)];
                    range.ctgx = item.davv(StringTable.GetLabel(-535468803), 1);
                }

                range.ctgt = item[StringTable.GetLabel(-535047643)];
            }
        }
    }

    /// <summary>
    /// Only hyperlink children are read; each one is handled by ReadHyperlink.
    /// </summary>
    private void ReadHyperlinks(XElementHandle xe)
    {
        foreach (var mergeItem in xe.TakeNodes())
        {
            if (mergeItem.GetLocalName() == StringTable.GetLabel(-535047602))
                this.ReadHyperlink(mergeItem);
        }
    }

    /// <summary>
    /// The ref attribute is split at ':'. A missing ref attribute makes Split throw
    /// NullReferenceException.
    /// </summary>
    private void ReadHyperlink(XElementHandle xe)
    {
        string[] range = xe[StringTable.GetLabel(-535688132)].Split(':');

        string rAtr = xe[StringTable.GetLabel(-535079715)];
        string locationAtr = xe[StringTable.GetLabel(-535757619)];
        string relationShipId = xe[StringTable.GetLabel(-535811653)];
        // The relationship id, when present, selects the part whose bsyc() gives the external
        // target.
        string uri = relationShipId == null ? null : this.adcm()[relationShipId].bsyc();

        ExcelWorksheet currentWorksheet = worksheet;

        GemBox.Spreadsheet.CellRange.PositionToRowColumn(range[0],
                out int firstRow, out int firstCol);

        // A single cell, or a merged range, gets the link on its first cell only. Any other range
        // gets it on every cell: "A1:B2" unmerged sets four cells.
        if (range.Length == 1 || currentWorksheet.Cells.GetSubrange(range[0], range[1]).Merged)
        {
            ApplyHyperlinkTarget(currentWorksheet.Cells[firstRow, firstCol].Hyperlink, uri, locationAtr, rAtr);
        }
        else
        {
            GemBox.Spreadsheet.CellRange.PositionToRowColumn(range[1],
                out int lastRow, out int lastCol);

            for (int i = firstRow; i <= lastRow; i++)
            {
                for (int j = firstCol; j <= lastCol; j++)
                    ApplyHyperlinkTarget(currentWorksheet.Cells[i, j].Hyperlink, uri, locationAtr, rAtr);
            }
        }
    }

    /// <summary>
    /// Sets the tooltip when given. An external uri gets the location appended after a fixed
    /// separator and is marked external. An internal location is set as is. With no uri and no
    /// location, Location is left as it was.
    /// </summary>
    public static void ApplyHyperlinkTarget(GemBox.Spreadsheet.SpreadsheetHyperlink hlink, string uri, string location, string r)
    {
        if (r != null)
            hlink.ToolTip = r;

        bool locationIsNull = string.IsNullOrEmpty(location);
        if (uri != null)
        {
            hlink.Location = uri + (locationIsNull ? null : StringTable.GetLabel(-535671930) + location);
            hlink.IsExternal = true;
        }
        else if (!locationIsNull)
        {
            hlink.Location = location;
        }
    }

    /// <summary>
    /// The first-page and even-page objects are created only when their flags are true, and text
    /// for those pages is read only then. Default header and footer text is always read.
    /// </summary>
    private void ReadHeadersFooters(XElementHandle xe)
    {
        GemBox.Spreadsheet.SheetHeaderFooter options = this.worksheet.HeadersFooters;
        options.AlignWithMargins = xe.davu(StringTable.GetLabel(-535047554), true);
        options.ScaleWithDoc = xe.davu(StringTable.GetLabel(-535047579), true);

        string s;
        bool differentFirst = xe.davu(StringTable.GetLabel(-535046776), false);
        bool differentOddEven = xe.davu(StringTable.GetLabel(-535046723), false);
        if (differentFirst)
            options.FirstPage = new HeaderFooterPage();
        if (differentOddEven)
            options.EvenPage = new HeaderFooterPage();

        foreach (var item in xe.TakeNodes())
        {
            s = item.GetLocalName();
            if (s == StringTable.GetLabel(-535046748))
            {
                if (differentOddEven)
                    options.EvenPage.Footer.csos(item.TakeValue());
            }
            else if (s == StringTable.GetLabel(-535046699))
            {
                if (differentOddEven)
                    options.EvenPage.Header.csos(item.TakeValue());
            }
            else if (s == StringTable.GetLabel(-535046714))
            {
                if (differentFirst)
                    options.FirstPage.Footer.csos(item.TakeValue());
            }
            else if (s == StringTable.GetLabel(-535046680))
            {
                if (differentFirst)
                    options.FirstPage.Header.csos(item.TakeValue());
            }
            else if (s == StringTable.GetLabel(-535046886))
                options.DefaultPage.Footer.csos(item.TakeValue());
            else if (s == StringTable.GetLabel(-535046902))
                options.DefaultPage.Header.csos(item.TakeValue());
        }
    }

    /// <summary>
    /// The collection is created once per sheet, sized by the count attribute when positive. Both
    /// the main section and extension entries (oldValue true) add to it.
    /// </summary>
    private void ReadDataValidations(XElementHandle xe, bool oldValue)
    {
        if (!this.worksheet.cscg())
        {
            int count = xe.davv(StringTable.GetLabel(-535581122), 0);
            this.worksheet.csch(count > 0 ? new DataValidationCollection(count) : new DataValidationCollection());
        }

        DataValidationCollection collection = worksheet.DataValidations;
        collection.cqgf(xe.davu(StringTable.GetLabel(-535046854), false));

        var xWindow = xe[StringTable.GetLabel(-535046865)];
        // Window coordinates are set only when the text parses as uint; negative or non-numeric
        // values are skipped.
        if (!string.IsNullOrEmpty(xWindow) && uint.TryParse(xWindow, out var uintValue))
            collection.cqgh(uintValue);

        var yWindow = xe[StringTable.GetLabel(-535046819)];
        if (!string.IsNullOrEmpty(yWindow) && uint.TryParse(yWindow, out uintValue))
            collection.cqgj(uintValue);

        foreach (var item in xe.TakeNodes())
        {
            if (item.GetLocalName() == StringTable.GetLabel(-535046837))
                collection.Add(ReadDataValidation(item, oldValue));
        }
    }

    /// <summary>
    /// Builds one DataValidation. Absent type, operator, error style and IME attributes take fixed
    /// labels, and empty message strings become null before unescaping.
    /// </summary>
    private DataValidation ReadDataValidation(XElementHandle xe, bool oldValue)
    {
        string typeText = xe[StringTable.GetLabel(-535819296)];
        string operatorText = xe[StringTable.GetLabel(-535799110)];
        string inputMessageTitle = xe[StringTable.GetLabel(-535046800)];
        string inputMessage = xe[StringTable.GetLabel(-535046814)];
        string errorStyle = xe[StringTable.GetLabel(-535047009)];
        string errorTitle = xe[StringTable.GetLabel(-535047040)];
        string errorMessage = xe[StringTable.GetLabel(-535647433)];
        string ime = xe[StringTable.GetLabel(-535046991)];
        string range = xe[StringTable.GetLabel(-535090125)];
        var ignoreBlank = xe.davu(StringTable.GetLabel(-535046993), false);
        var inCellDropdown = xe.davu(StringTable.GetLabel(-535046960), false);
        var showInputMessage = xe.davu(StringTable.GetLabel(-535046973), false);
        var showErrorAlert = xe.davu(StringTable.GetLabel(-535046934), false);

        DataValidationType type = ValidationValueCodec.ValidationTypeMapper.ParseValidationType(
            !string.IsNullOrEmpty(typeText) ? typeText : StringTable.GetLabel(-535672395));

        object formula1 = null, formula2 = null;
        foreach (var item in xe.TakeNodes())
        {
            var localName = item.GetLocalName();
            // The two formula children are parsed as values of the validation type, honouring the
            // 1904 date setting. A list child replaces formula1 with its split items, and a range
            // child overrides the range attribute.
            if (localName == StringTable.GetLabel(-535047151))
                formula1 = ValidationValueCodec.ParseValidationValue(UnicodeEscaper.UnescapeUnicode(this.GetValidationText(item, oldValue)), type, this.worksheet.Parent.Use1904DateSystem);
            else if (localName == StringTable.GetLabel(-535047168))
                formula2 = ValidationValueCodec.ParseValidationValue(UnicodeEscaper.UnescapeUnicode(this.GetValidationText(item, oldValue)), type, this.worksheet.Parent.Use1904DateSystem);
            else if (localName == StringTable.GetLabel(-535514472))
                formula1 = this.ReadValidationFormula(item, oldValue);
            else if (localName == StringTable.GetLabel(-535090125))
                range = item.TakeValue();
        }

        // InCellDropdown is stored as the inverse of the attribute value read above.
        DataValidation dv = new DataValidation(ValidationValueCodec.ParseRanges(range, worksheet))
        {
            Type = type,
            Operator = ValidationValueCodec.OperatorMapper.ParseOperator(!string.IsNullOrEmpty(operatorText)
                ? operatorText
                : StringTable.GetLabel(-535517188)),
            IgnoreBlank = ignoreBlank,
            InCellDropdown = !inCellDropdown,
            ShowInputMessage = showInputMessage,

            InputMessageTitle = UnicodeEscaper.UnescapeUnicode(!string.IsNullOrEmpty(inputMessageTitle)
                ? inputMessageTitle
                : null),

            InputMessage = UnicodeEscaper.UnescapeUnicode(!string.IsNullOrEmpty(inputMessage)
                ? inputMessage
                : null),
            ShowErrorAlert = showErrorAlert,

            ErrorStyle = ValidationValueCodec.ErrorStyleMapper.ParseErrorStyle(!string.IsNullOrEmpty(errorStyle)
                ? errorStyle
                : StringTable.GetLabel(-535515377)),

            ErrorTitle = UnicodeEscaper.UnescapeUnicode(!string.IsNullOrEmpty(errorTitle)
                ? errorTitle
                : null),

            ErrorMessage = UnicodeEscaper.UnescapeUnicode(!string.IsNullOrEmpty(errorMessage)
                ? errorMessage
                : null)
        };

        dv.cqfz(ValidationValueCodec.ImeModeMapper.ParseImeMode(!string.IsNullOrEmpty(ime)
            ? ime
            : StringTable.GetLabel(-535515514)));

        // Each formula is assigned only when one was read, so a missing one keeps whatever the
        // constructor set.
        if (formula1 != null)
            dv.Formula1 = formula1;
        if (formula2 != null)
            dv.Formula2 = formula2;

        return dv;
    }

    /// <summary>
    /// In the extension layout (oldValue true), text comes from the first nested formula child. If
    /// there is none, or in the plain layout, the element's own text is used.
    /// </summary>
    private string GetValidationText(XElementHandle xe, bool oldValue)
    {
        if (oldValue)
        {
            foreach (var e in xe.TakeNodes())
            {
                if (e.GetLocalName() == StringTable.GetLabel(-535599622))
                    return e.TakeValue();
            }
        }

        return xe.TakeValue();
    }

    /// <summary>
    /// Returns the first list child's items, or null when there is none.
    /// </summary>
    private object ReadValidationFormula(XElementHandle xe, bool oldValue)
    {
        foreach (var item in xe.TakeNodes())
        {
            if (item.GetLocalName() == StringTable.GetLabel(-535437658))
                return this.ReadValidationList(item, oldValue);
        }

        return null;
    }

    /// <summary>
    /// Returns the items of the first matching child, split by ValidationValueCodec.SplitList after
    /// unescaping, or null.
    /// </summary>
    private object ReadValidationList(XElementHandle xe, bool oldValue)
    {
        foreach (var element in xe.TakeNodes())
        {
            if (element.GetLocalName() == StringTable.GetLabel(-535785936))
                return ValidationValueCodec.SplitList(UnicodeEscaper.UnescapeUnicode(this.GetValidationText(element, oldValue)));
        }

        return null;
    }

    /// <summary>
    /// The element name decides the break direction. At most the count attribute's number of breaks
    /// is read: count 2 with three children reads two, and an absent count reads none.
    /// </summary>
    private void ReadPageBreaks(XElementHandle xe)
    {
        bool horizontal = xe.GetLocalName() == StringTable.GetLabel(-535048924);
        int breakCount = xe.davv(StringTable.GetLabel(-535581122), 0);
        int count = 0;

        foreach (var element in xe.TakeNodes())
        {
            if (element.GetLocalName() == StringTable.GetLabel(-535047105))
            {
                if (count >= breakCount)
                    return;
                ReadPageBreak(element, horizontal);
                count++;
            }
        }
    }

    /// <summary>
    /// Absent id, min and max all read as 0, which AddPageBreak treats as a break without a span.
    /// </summary>
    private void ReadPageBreak(XElementHandle xe, bool horizontal)
    {
        int id = xe.davv(StringTable.GetLabel(-535811653), 0);
        int min = xe.davv(StringTable.GetLabel(-535578389), 0);
        int max = xe.davv(StringTable.GetLabel(-535384795), 0);
        AddPageBreak(worksheet, id, min, max, horizontal);
    }

    /// <summary>
    /// Ids are clamped to the last row (1048575) for horizontal breaks and the last column (16383)
    /// for vertical ones. A nonzero min or max adds a spanned break, with max clamped along the
    /// other dimension.
    /// </summary>
    public static void AddPageBreak(ExcelWorksheet ws, int id, int min, int max, bool horizontal)
    {
        id = Math.Min(id, (horizontal ? 1048576 : 16384) - 1);
        if (min != 0 || max != 0)
        {
            if (horizontal)
            {
                max = Math.Min(max, 16383);
                ws.HorizontalPageBreaks.Add(id, min, max);
            }
            else
            {
                max = Math.Min(max, 1048575);
                ws.VerticalPageBreaks.Add(id, min, max);
            }
        }
        else
        {
            if (horizontal)
                ws.HorizontalPageBreaks.Add(id);
            else
                ws.VerticalPageBreaks.Add(id);
        }
    }

    /// <summary>
    /// Adds one entry per child, keyed by its range text and carrying the combined flags.
    /// </summary>
    private void ReadIgnoredErrors(XElementHandle xe)
    {
        foreach (var element in xe.TakeNodes())
        {
            if (element.GetLocalName() == StringTable.GetLabel(-535047127))
                worksheet.IgnoredErrors.Add(element[StringTable.GetLabel(-535090125)], ParseIgnoredErrorTypes(element));
        }
    }

    /// <summary>
    /// Each true attribute sets its bit: two true attributes give both flags together, and none
    /// gives None.
    /// </summary>
    private static IgnoredErrorTypes ParseIgnoredErrorTypes(XElementHandle xe)
    {
        var result = IgnoredErrorTypes.None;
        if (xe.davu(StringTable.GetLabel(-535047076), false))
            result |= IgnoredErrorTypes.EvaluationError;
        if (xe.davu(StringTable.GetLabel(-535047092), false))
            result |= IgnoredErrorTypes.TwoDigitTextYear;
        if (xe.davu(StringTable.GetLabel(-535047053), false))
            result |= IgnoredErrorTypes.NumberStoredAsText;
        if (xe.davu(StringTable.GetLabel(-535719143), false))
            result |= IgnoredErrorTypes.Formula;
        if (xe.davu(StringTable.GetLabel(-535046244), false))
            result |= IgnoredErrorTypes.FormulaRange;
        if (xe.davu(StringTable.GetLabel(-535046257), false))
            result |= IgnoredErrorTypes.UnlockedFormula;
        if (xe.davu(StringTable.GetLabel(-535046219), false))
            result |= IgnoredErrorTypes.EmptyCellReference;
        if (xe.davu(StringTable.GetLabel(-535046178), false))
            result |= IgnoredErrorTypes.ListDataValidation;
        if (xe.davu(StringTable.GetLabel(-535046201), false))
            result |= IgnoredErrorTypes.CalculatedColumn;
        return result;
    }

    /// <summary>
    /// Divides formula into strings that don't need to be converted (e.g. functions)
    /// and arrays containing the row and column index of relative cell references.
    /// </summary>
    /// <param name="formula">Formula to be parsed.</param>
    /// <returns>List of both strings and arrays.</returns>
    private List<object> ParseFormulaTokens(string formula)
    {
        // The output alternates text and int[]: even indexes hold strings and odd indexes hold
        // {row, column} arrays. BuildFormula relies on this. State 0 is between words, 1 is inside
        // a word, and 2 is inside a quoted string, which is copied unchanged.
        StringBuilder subformula = StringBuilderPool.clfk(16);
        List<object> formulaArray;
        StringBuilder word = StringBuilderPool.clfk(16);
        try
        {
            formulaArray = new List<object>();
            int state = 0;

            foreach (char c in formula)
            {
                switch (state)
                {
                    case 0:
                        if (char.IsLetterOrDigit(c) || c == '$' || c == '_')
                        {
                            state = 1;
                            // A fresh builder per word, so earlier words are not overwritten.
                            word = new StringBuilder();
                            word.Append(c);
                        }
                        else if (c == '"')
                        {
                            subformula.Append(c);
                            state = 2;
                        }
                        else
                            subformula.Append(c);
                        break;
                    case 1:
                        if (char.IsLetterOrDigit(c) || c == '$' || c == '_')
                        {
                            word.Append(c);
                        }
                        else if (c == '(')
                        {
                            // A word followed by '(' is a function name, so it goes into the text
                            // without being tested as a reference.
                            subformula.Append(word);
                            subformula.Append(c);
                            state = 0;
                        }
                        else
                        {
                            string wordString = word.ToString();

                            var temp = ParseCellReference(wordString, out string cutPrefix, out string cutPostfix);
                            if (temp == null)
                                subformula.Append(wordString);
                            else if (!temp.Any(x => x < 0) || c == ':' || subformula[subformula.Length - 1] == ':'
                                                           || cutPrefix != null || cutPostfix != null)
                            {
                                // An absolute column's letters go into the text before the array
                                // and are not shifted; an absolute row's digits start the next
                                // text segment.
                                if (cutPrefix != null)
                                    subformula.Append(cutPrefix);

                                formulaArray.Add(subformula.ToString());
                                formulaArray.Add(temp);

                                subformula = new StringBuilder();
                                if (cutPostfix != null)
                                    subformula.Append(cutPostfix);
                            }
                            else
                                subformula.Append(wordString);

                            // The character that ended the word is kept in the new text segment.
                            subformula.Append(c);
                            state = 0;
                        }

                        break;
                    case 2:
                        subformula.Append(c);
                        if (c == '"')
                            state = 0;
                        break;
                }
            }

            // A word at the very end gets the same test, except that there is no following ':' to
            // check.
            if (state == 1)
            {
                string wordString = word.ToString();

                var temp = ParseCellReference(wordString, out string cutPrefix, out string cutPostfix);
                if (temp == null || temp.Any(x => x < 0)
                                 && subformula[subformula.Length - 1] != ':' && cutPrefix == null && cutPostfix == null)
                {
                    subformula.Append(wordString);
                    formulaArray.Add(subformula.ToString());
                }
                else
                {
                    if (cutPrefix != null)
                        subformula.Append(cutPrefix);

                    formulaArray.Add(subformula.ToString());
                    formulaArray.Add(temp);

                    // A trailing postfix becomes its own string entry after the array, so strings
                    // stay at even indexes.
                    if (cutPostfix != null)
                        formulaArray.Add(cutPostfix);
                }
            }
            else
            {
                formulaArray.Add(subformula.ToString());
            }
        }
        finally
        {
            // Both builders go back to the pool whether or not parsing threw.
            StringBuilderPool.clfl(word);
            StringBuilderPool.clfl(subformula);
        }

        return formulaArray;
    }

    /// <summary>
    /// Accepts an optional '$', letters, an optional '$', then digits; any other character gives
    /// null. "$A$1" gives null because both parts are absolute. "A$3" gives column A's index with
    /// row -1, and cutPostfix holds a label followed by "3".
    /// </summary>
    private int[] ParseCellReference(string word, out string cutPrefix, out string cutPostfix)
    {
        cutPrefix = null;
        cutPostfix = null;

        // Ignore cell reference if there is defined name with that name
        // because defined names can contain cell references.
        if (IsDefinedName(word))
            return null;

        string alphabetic;
        string numeric;

        bool isRColumnAbsolute = false;
        bool isRRowAbsolute = false;
        int state = 0;

        alphabetic = string.Empty;
        numeric = string.Empty;

        foreach (char c in word)
        {
            if (state == 0)
            {
                state = 1;
                if (c == '$')
                {
                    isRColumnAbsolute = true;
                    continue;
                }
            }

            if (state == 1)
            {
                if (char.IsLetter(c))
                {
                    alphabetic += c.ToString();
                    continue;
                }

                state = 2;
            }

            if (state == 2)
            {
                state = 3;
                if (c == '$')
                {
                    isRRowAbsolute = true;
                    continue;
                }
            }

            if (char.IsDigit(c))
                numeric += c.ToString();
            else
                return null;
        }

        if ((string.IsNullOrEmpty(numeric) && string.IsNullOrEmpty(alphabetic))
            || (isRRowAbsolute && isRColumnAbsolute))
            return null;

        // -1 marks a part that is absent or absolute; BuildFormula leaves those parts out.
        int[] temp = {-1, -1};

        if (!string.IsNullOrEmpty(numeric))
        {
            try
            {
                if (isRRowAbsolute)
                    cutPostfix = StringTable.GetLabel(-535711338) + numeric;
                else
                    temp[0] = ExcelRowCollection.RowNameToIndex(numeric);
            }
            catch
            {
                // A conversion that throws, for example a row or column out of range, makes the
                // whole word text.
                return null;
            }
        }

        if (!string.IsNullOrEmpty(alphabetic))
        {
            try
            {
                if (isRColumnAbsolute)
                    cutPrefix = StringTable.GetLabel(-535711338) + alphabetic;
                else
                    temp[1] = ExcelColumnCollection.ColumnNameToIndex(alphabetic);
            }
            catch
            {
                return null;
            }
        }

        return temp;
    }

    /// <summary>
    /// Strings are copied, and each array part is shifted by the distance from the master. For
    /// example, with a master at row index 10, a reference at 12 and a dependent at 15, the row
    /// becomes 12+15-10 = 17. The column is shifted the same way.
    /// </summary>
    private static string BuildFormula(FormulaTemplate master, int row, int column)
    {
        int i;
        int rowSize = master.GetRowIndex();
        int colSize = master.GetColumnIndex();
        List<object> formulaArray = master.GetTokens();
        StringBuilder formula = new StringBuilder();
        for (i = 0; i < formulaArray.Count; i++)
        {
            if (i % 2 == 0)
                formula.Append((string)formulaArray[i]);
            else
            {
                var currentArray = (int[])formulaArray[i];
                if (currentArray[1] != -1)
                    formula.Append(ExcelColumnCollection.ColumnIndexToName(currentArray[1] + column - colSize));

                if (currentArray[0] != -1)
                    formula.Append(ExcelRowCollection.RowIndexToName(currentArray[0] + row - rowSize));
            }
        }

        return formula.ToString();
    }

    /// <summary>
    /// Exact, case-sensitive match against every workbook defined name.
    /// </summary>
    private bool IsDefinedName(string word)
    {
        foreach (var defName in worksheet.Parent.DefinedNames)
        {
            if (defName.Name == word)
                return true;
        }

        return false;
    }

    /// <summary>
    /// Parses the formula with the shared evaluator. A parse exception gives null, and the raw text
    /// is kept. Only when PackageLoadContext.ContainsPictures is true for the result is the text
    /// rebuilt from the parsed expression behind the fixed prefix.
    /// </summary>
    private string ResolveFormulaText(ExcelCell cell, string rawFormula)
    {
        Argument dataExp;

        if (this.formulaParser == null)
        {
            // On first use the evaluator is built for this cell and given the content map; later
            // calls only retarget it.
            var parser = new CellEvaluator(cell, null);
            parser.SetDependencyGraph(adck().GetContentTypeMap());
            this.formulaParser = parser;
        }
        else
        {
            this.formulaParser.SetOriginCell(cell);
            this.formulaParser.SetEvaluatedCell(cell);
        }

        try
        {
            dataExp = this.formulaParser.GetOwner().__nb1a4fee32ba64b58f3a5d487(rawFormula, this.formulaParser);
        }
        catch
        {
            dataExp = null;
        }

        return !PackageLoadContext.ContainsPictures(dataExp)
            ? rawFormula
            : StringTable.GetLabel(-535704661) + dataExp.__n2424047c07da8e709cddbe82(false);
    }

    /// <summary>
    /// Handles elements the main dispatch did not match. Some are kept as raw text when adco() is
    /// true, one kind is parsed for form controls, and a null name is ignored.
    /// </summary>
    private void ReadWorksheetElement(XElementHandle xe)
    {
        string localName = xe.GetLocalName();
        if (localName == null)
            return;

        if (localName == StringTable.GetLabel(-535046162))
        {
            this.ReadPartReference(xe);
        }
        else if (localName == StringTable.GetLabel(-535090025)
                 || localName == StringTable.GetLabel(-535049065)
                 || localName == StringTable.GetLabel(-535049143)
                 || localName == StringTable.GetLabel(-535090084)
                 || localName == StringTable.GetLabel(-535047383))
        {
            if (this.adco())
                this.dataStore.GetFormatOptions()[xe.GetLocalName()] = this.adcr(xe.TakeText());
        }
        else if (localName == StringTable.GetLabel(-535514472))
        {
            // The element's text is parsed again with a fresh reader. It is kept raw only when
            // adco() is true and ReadFormControls found something besides form controls.
            string value = xe.TakeText();
            using (var reader = new XmlReaderWrapper(value, false))
            {
                var element = new XElementHandle(reader);
                reader.MoveToNextElement();
                bool isControls = this.ReadFormControls(element);

                if (this.adco() && !isControls)
                    this.dataStore.GetFormatOptions()[localName] = this.adcr(value);
            }
        }
    }

    /// <summary>
    /// Parses the element text with RegisterSheetReference as the callback, then keeps the raw text
    /// through SetLabel when adco() is true.
    /// </summary>
    private void ReadPartReference(XElementHandle xe)
    {
        var value = xe.TakeText();
        XElementHandle.Load(value, RegisterSheetReference);

        if (adco())
            dataStore.SetLabel(this.adcr(value));
    }

    /// <summary>
    /// Returns false as soon as any unexpected child appears, but it keeps going, so the controls
    /// found are still read. An element with no children returns true.
    /// </summary>
    private bool ReadFormControls(XElementHandle xe)
    {
        bool result = true;
        foreach (var item in xe.TakeNodes())
        {
            if (item.GetLocalName() != StringTable.GetLabel(-535437658))
            {
                result = false;
                continue;
            }

            foreach (var element in item.TakeNodes())
            {
                string localName = element.GetLocalName();
                if (localName == StringTable.GetLabel(-535046162))
                {
                    foreach (var element3 in element.TakeNodes())
                    {
                        foreach (var element4 in element3.TakeNodes())
                        {
                            // Controls sit four levels below the matching child; each node at that
                            // depth becomes a control.
                            foreach (var element5 in element4.TakeNodes())
                                this.ReadFormControl(element5);
                        }
                    }
                }
                else if (localName == StringTable.GetLabel(-535048975))
                {
                    controlsPartKey = element[StringTable.GetLabel(-535811653)];
                }
                else
                {
                    result = false;
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Both flags give MoveAndSize and the move flag alone gives Move. The size flag alone, or
    /// neither flag, gives FreeFloating. Missing anchors stay null.
    /// </summary>
    private ExcelDrawingPosition ReadDrawingPosition(XElementHandle xe)
    {
        bool anchorMoves = xe.davu(StringTable.GetLabel(-535046371), false);
        bool anchorSizes = xe.davu(StringTable.GetLabel(-535046399), false);

        PositioningMode mode;
        if (anchorMoves && anchorSizes)
            mode = PositioningMode.MoveAndSize;
        else if (anchorMoves)
            mode = PositioningMode.Move;
        else
            mode = PositioningMode.FreeFloating;

        AnchorCell tl = null;
        AnchorCell br = null;
        foreach (var item in xe.TakeNodes())
        {
            string localName = item.GetLocalName();
            if (localName == StringTable.GetLabel(-535080814))
                tl = DrawingXmlConverter.ReadAnchorCell(item, worksheet);
            else if (localName == StringTable.GetLabel(-535760648))
                br = DrawingXmlConverter.ReadAnchorCell(item, worksheet);
        }

        return new ExcelDrawingPosition(worksheet, tl, br) {Mode = mode};
    }

    /// <summary>
    /// Each table element's text is loaded with ResolveTable as callback. When no table results,
    /// the raw text is kept through AddComment.
    /// </summary>
    private void ReadTables(XElementHandle xe)
    {
        foreach (var item in xe.TakeNodes())
        {
            if (item.GetLocalName() == StringTable.GetLabel(-535046347))
            {
                string value = item.TakeText();
                this.table = null;
                XElementHandle.Load(value, ResolveTable);

                if (this.table == null)
                    dataStore.AddComment(this.adcr(value));
            }
        }
    }

    /// <summary>
    /// Returns without a table when the relationship id names no part or the part has no target,
    /// which leaves table null for ReadTables.
    /// </summary>
    private void ResolveTable(XElementHandle xe)
    {
        var part = this.adcm()[xe[StringTable.GetLabel(-535811653)]];
        if (part == null)
            return;

        var tableDef = part.bsyi()?.__ndb7735dc849f43f847aca5f1();
        if (tableDef == null)
            return;

        this.table = TableLoader.Load(tableDef, adck(), this.worksheet);
    }

    /// <summary>
    /// Reads embedded objects both directly and inside a wrapper, where only the first object is
    /// taken.
    /// </summary>
    private void ReadObjects(XElementHandle xe)
    {
        foreach (var row in xe.TakeNodes())
        {
            string localName = row.GetLocalName();
            if (localName == StringTable.GetLabel(-535046363))
                ReadEmbeddedObject(row);
            else if (localName == StringTable.GetLabel(-535514472))
                ReadObjectsSection(row);
        }
    }

    /// <summary>
    /// Attributes are applied in document order. The data attribute loads the part stream and
    /// records its entry name in GetProcessedPictures. The link attribute is resolved through the
    /// workbook links. The shape id moves any matching picture into the object and removes a shape
    /// with that id.
    /// </summary>
    private void ReadEmbeddedObject(XElementHandle xe)
    {
        var embeddedObject = new ExcelEmbeddedObject();

        foreach (var attribute in xe.Attributes2())
        {
            string name = attribute.Key;

            if (name == StringTable.GetLabel(-535811653) || name == StringTable.GetLabel(-535082666))
            {
                var part = this.adcm()[attribute.Value];
                if (part == null)
                    continue;

                string embedProgId = embeddedObject.ProgId;

                string embedTarget = part.bsyi().__ndb7735dc849f43f847aca5f1();
                var embedStream = this.adck().OpenEntryStream(embedTarget, false);

                embeddedObject.SetData(embedStream, embedTarget, this.adck().GetEntryName(embedTarget));
                // The ProgId taken before SetData wins over any value SetData produced; with none
                // earlier, the value after SetData is kept.
                embeddedObject.ProgId = embedProgId ?? embeddedObject.ProgId;
                this.adck().GetProcessedPictures().Add(embedTarget);
            }
            else if (name == StringTable.GetLabel(-535800244))
            {
                string localFile = attribute.Value;

                embeddedObject.SetLink(localFile, null, null);

                // For "[2]!Obj", the index is 3 and "2" is looked up in the links. When the
                // pattern or the lookup fails, the link keeps the raw value set above.
                int index = localFile.IndexOf('!');
                if (index == -1 || localFile.Length <= 2 || localFile[0] != '[' || localFile[index - 1] != ']'
                    || !int.TryParse(localFile.Substring(1, index - 2), out int linkIndex)
                    || !worksheet.Parent.Links.ctvx().TryGetValue(linkIndex, out var linkTarget))
                    continue;

                embeddedObject.SetLink(linkTarget, localFile.Substring(index + 1), null);
            }
            else if (name == StringTable.GetLabel(-535071541))
            {
                embeddedObject.ProgId = attribute.Value;
            }
            else if (name == StringTable.GetLabel(-535046315))
            {
                embeddedObject.ShowAsIcon = attribute.Value == StringTable.GetLabel(-535046284);
            }
            else if (name == StringTable.GetLabel(-535046332))
            {
                embeddedObject.UpdateMode = attribute.Value == StringTable.GetLabel(-535046504)
                    ? OleUpdateMode.OnCall
                    : OleUpdateMode.Always;
            }
            else if (name == StringTable.GetLabel(-535047204))
            {
                embeddedObject.crhw(attribute.Value);
                // A non-numeric value leaves id at 0 for the shape search.
                int.TryParse(attribute.Value, out int id);

                var picture = worksheet.Pictures.FirstOrDefault(x => (x.derg ?? x.crrx()) == embeddedObject.crhv());
                if (picture != null)
                {
                    embeddedObject.Picture = picture;
                    embeddedObject.crfb(picture.Position);
                    embeddedObject.deqr = picture.deqr;
                    worksheet.Pictures.Remove(picture);
                }

                var shape = worksheet.Shapes.FirstOrDefault(x => x.Metadata != null && x.Metadata.Id == id);
                if (shape != null)
                    worksheet.Shapes.Remove(shape);
            }
        }

        // Only the first matching child is read. Its picture and position are used only when no
        // existing picture was moved in from the shape id.
        foreach (var item in xe.TakeNodes())
        {
            if (item.GetLocalName() == StringTable.GetLabel(-535046513))
            {
                embeddedObject.crig(item.davu(StringTable.GetLabel(-535046466), false));

                if (embeddedObject.Picture == null)
                {
                    var part = this.adcm()[item[StringTable.GetLabel(-535811653)]];
                    if (part != null)
                    {
                        var mem = this.adck().GetPictureStream(part, out var format);
                        embeddedObject.Picture = new ExcelPicture((IPictureSource)new EmbeddedObjectDataSource(mem), format);
                    }

                    foreach (var child in item.TakeNodes())
                    {
                        if (child.GetLocalName() == StringTable.GetLabel(-535077155))
                        {
                            // The position comes from the first anchor child; later anchor
                            // children are ignored.
                            embeddedObject.crfb(this.ReadObjectPosition(child));
                            break;
                        }
                    }
                }

                break;
            }
        }

        ((IDrawingItems)worksheet.EmbeddedObjects).__n8061fe66ced253a75b34cbfa(embeddedObject, embeddedObject.Position, true);
    }

    /// <summary>
    /// Works the same way as ReadDrawingPosition: moving and sizing flags decide the mode, and
    /// missing anchors stay null.
    /// </summary>
    private ExcelDrawingPosition ReadObjectPosition(XElementHandle xe)
    {
        PositioningMode mode = xe.davu(StringTable.GetLabel(-535046371), false)
            ? xe.davu(StringTable.GetLabel(-535046399), false)
                ? PositioningMode.MoveAndSize
                : PositioningMode.Move
            : PositioningMode.FreeFloating;

        AnchorCell tl = null;
        AnchorCell br = null;

        foreach (var item in xe.TakeNodes())
        {
            string localName = item.GetLocalName();
            if (localName == StringTable.GetLabel(-535080814))
                tl = DrawingXmlConverter.ReadAnchorCell(item, worksheet);
            else if (localName == StringTable.GetLabel(-535760648))
                br = DrawingXmlConverter.ReadAnchorCell(item, worksheet);
        }

        return new ExcelDrawingPosition(worksheet, tl, br) { Mode = mode };
    }

    /// <summary>
    /// Only the first matching wrapper child is read.
    /// </summary>
    private void ReadObjectsSection(XElementHandle xe)
    {
        foreach (var item in xe.TakeNodes())
        {
            if (item.GetLocalName() == StringTable.GetLabel(-535437658))
            {
                ReadFirstEmbeddedObject(item);
                break;
            }
        }
    }

    /// <summary>
    /// Only the first embedded object in the wrapper is read.
    /// </summary>
    private void ReadFirstEmbeddedObject(XElementHandle xe)
    {
        foreach (var row in xe.TakeNodes())
        {
            if (row.GetLocalName() == StringTable.GetLabel(-535046363))
            {
                ReadEmbeddedObject(row);
                break;
            }
        }
    }

    /// <summary>
    /// Each property part is read as UTF-16 (Encoding.Unicode) text and added under its name
    /// attribute; its entry name goes into GetProcessedPictures.
    /// </summary>
    private void ReadCustomProperties(XElementHandle xe)
    {
        Stream stream;
        string entryName;

        foreach (var item in xe.TakeNodes())
        {
            if (item.GetLocalName() == StringTable.GetLabel(-535046488))
            {
                entryName = adcm()[item[StringTable.GetLabel(-535811653)]].bsyi().__ndb7735dc849f43f847aca5f1();
                stream = adck().OpenEntryStream(entryName, true);

                try
                {
                    using (var reader = new StreamReader(stream, Encoding.Unicode))
                    {
                        adck().GetProcessedPictures().Add(entryName);
                        var name = item[StringTable.GetLabel(-535606557)];
                        var content = reader.ReadToEnd();
                        worksheet.CustomProperties.Add(name, content);
                    }
                }
                finally
                {
                    stream?.Dispose();
                }
            }
        }
    }

    #endregion

    #region Static methods

    /// <summary>
    /// Reads outline level, collapsed and hidden flags.
    /// </summary>
    private static void ReadCommonFormatFlags(XElementHandle xe, out int OutlineLevel, out bool Collapsed, out bool Hidden)
    {
        // Absent attributes give level 0, not collapsed and not hidden.
        OutlineLevel = xe.davv(StringTable.GetLabel(-535046489), 0);
        Collapsed = xe.davu(StringTable.GetLabel(-535046454), false);
        Hidden = xe.davu(StringTable.GetLabel(-535713030), false);
    }

    #endregion

    /// <summary>
    /// Zero means undecided. The first call maps the workbook's FreeLimitReachedAction to 3
    /// (continue, with a new Random), 2 (stop) or 1 (throw), and later calls return the stored
    /// code. Any other action stays 0, so the check repeats.
    /// </summary>
    private int CheckTrialLimit()
    {
        if (this.adck().GetCurrentIndex() == 0)
        {
            switch (SpreadsheetInfo.ctpg(worksheet.Parent))
            {
                case FreeLimitReachedAction.ContinueAsTrial:
                    this.adck().SetCurrentIndex(3);
                    this.adck().SetRandom(new Random());
                    break;
                case FreeLimitReachedAction.Stop:
                    this.adck().SetCurrentIndex(2);
                    break;
                case FreeLimitReachedAction.ThrowException:
                    this.adck().SetCurrentIndex(1);
                    break;
            }
        }

        return this.adck().GetCurrentIndex();
    }

    /// <summary>
    /// Walks three nested levels and adds each matching node's attribute to a per-worksheet set,
    /// creating that set the first time.
    /// </summary>
    private void RegisterSheetReference(XElementHandle xe)
    {
        foreach (var item in xe.TakeNodes())
        {
            if (item.GetLocalName() == StringTable.GetLabel(-535514472))
            {
                foreach (var item2 in item.TakeNodes())
                {
                    if (item2.GetLocalName() == StringTable.GetLabel(-535437658))
                    {
                        foreach (var item3 in item2.TakeNodes())
                        {
                            if (item3.GetLocalName() == StringTable.GetLabel(-535798187))
                            {
                                if (!adck().GetWorksheetPictureNames().ContainsKey(worksheet))
                                    adck().GetWorksheetPictureNames()[worksheet] = new HashSet<string>();

                                adck().GetWorksheetPictureNames()[worksheet].Add(item3[StringTable.GetLabel(-535047204)]);
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Origin row, origin column and token list of a shared-formula master. BuildFormula shifts
    /// references by the difference between a dependent's position and this origin.
    /// </summary>
    public sealed class FormulaTemplate
    {
        private int rowIndex;
        private int columnIndex;
        private List<object> tokens;

        public int GetRowIndex()
        {
            return rowIndex;
        }

        public void SetRowIndex(int value)
        {
            rowIndex = value;
        }

        public int GetColumnIndex()
        {
            return columnIndex;
        }

        public void SetColumnIndex(int value)
        {
            columnIndex = value;
        }

        public List<object> GetTokens()
        {
            return tokens;
        }

        public void SetTokens(List<object> value)
        {
            tokens = value;
        }
    }

    /// <summary>
    /// Groups the two control variants and their shapes produced by cxov; MergeFormControl combines
    /// them into the single control that is added.
    /// </summary>
    private sealed class FormControlPair
    {
        private readonly ExcelFormControl primary;
        private readonly ExcelFormControl secondary;
        private readonly IList<ExcelShape> shapes;

        public FormControlPair(ExcelFormControl primary, ExcelFormControl secondary, IList<ExcelShape> shapes)
        {
            this.primary = primary;
            this.secondary = secondary;
            this.shapes = shapes;
        }

        public ExcelFormControl GetPrimary()
        {
            return primary;
        }

        public ExcelFormControl GetSecondary()
        {
            return secondary;
        }

        public IList<ExcelShape> Shapes
        {
            get { return shapes; }
        }
    }
}
