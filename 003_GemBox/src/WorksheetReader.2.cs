/*
 * Loads one worksheet's elements into an ExcelWorksheet. Load builds a reader for a sheet and runs
 * zcb(). ReadSheetContent may first hand package parts to the CellCache, then walks the elements
 * through ReadWorksheet, which sends each child element by name to a Read* method. Rows and cells
 * are read at once through ReadRow and ReadCell, or in LoadStreamingMode.Read are left to a
 * RowCollectionLoader. Drawing ids, form controls and shared-formula masters are gathered in
 * fields during the walk and used only after it, so drawings load after every element and a
 * shared-formula follower needs its master read first. CommitCache stores the cache on the sheet,
 * and the constructor takes it back from there.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using GemBox.Spreadsheet;
using GemBox.Spreadsheet.RichData;

internal sealed partial class WorksheetReader : ElementReader
{
    private readonly GemBox.Spreadsheet.ExcelWorksheet worksheet;
    /// <summary>
    /// Cache shared with the sheet through crjs. The constructor reuses it and CommitCache writes
    /// it back, and the zca()-gated paths store package parts and element data in it through brym,
    /// aewb, aewe, aewk and similar members.
    /// </summary>
    private readonly CellCache cache;

    /// <summary>
    /// Set by ReadTablePart while ReadTableParts parses one part element. It is reset to null
    /// before each element, so a null afterwards tells ReadTableParts that no table came from that
    /// element.
    /// </summary>
    private GemBox.Spreadsheet.Tables.Table loadedTable;

    /// <summary>
    /// Used only when the free-limit action code is 3. ReadCell decrements it once per cell, and
    /// ReadValue stores cugn instead of the cell's value whenever it is exactly 0. A decrement
    /// below zero resets it to a random 10 to 30, and the start value of 1 makes the first such
    /// cell reach 0.
    /// </summary>
    private int trialCountdown = 1;

    /// <summary>
    /// Zero-based index of the row being read. It starts at -1, so a first row without a usable
    /// reference attribute becomes row 0, and each later unnumbered row continues from the previous
    /// index plus one.
    /// </summary>
    private int rowIndex = -1;

    /// <summary>
    /// Index of the last row ReadRow finished. GetCurrentRow uses the gap between this and rowIndex
    /// to hide skipped rows.
    /// </summary>
    private int previousRowIndex = -1;

    /// <summary>
    /// Relationship ids captured during the element walk. Their parts are loaded only after the
    /// walk by LoadDrawing, LoadLegacyDrawing and LoadHeaderFooterDrawing, and a null id skips that
    /// load.
    /// </summary>
    private string drawingId;

    /// <summary>
    /// Also assigned by ReadAlternateContent, so whichever assignment comes last in document order
    /// is used.
    /// </summary>
    private string legacyDrawingId;

    private string headerFooterDrawingId;

    /// <summary>
    /// Controls built by ReadControl from alternate content. After the walk, ReplaceFormControls
    /// pairs them with drawingFormControls, which LoadLegacyDrawing fills.
    /// </summary>
    private System.Collections.Generic.IList<GemBox.Spreadsheet.Drawing.ExcelFormControl> alternateFormControls = new System.Collections.Generic.List<GemBox.Spreadsheet.Drawing.ExcelFormControl>();

    private System.Collections.Generic.IList<GemBox.Spreadsheet.Drawing.ExcelFormControl> drawingFormControls = new System.Collections.Generic.List<GemBox.Spreadsheet.Drawing.ExcelFormControl>();

    private FormulaParser formulaParser;

    /// <summary>
    /// Shared-formula masters keyed by their shared index string. A follower can only be expanded
    /// if its master was read earlier in the same sheet, and a later master with the same index
    /// replaces the entry.
    /// </summary>
    private readonly System.Collections.Generic.Dictionary<string, WorksheetReader.CachedFormula> sharedFormulas = new System.Collections.Generic.Dictionary<string, WorksheetReader.CachedFormula>();

    /// <summary>
    /// Reuses the CellCache already attached to the sheet through crjs, so entries cached by an
    /// earlier read of this sheet are kept. If crjs holds no CellCache, it starts a new one.
    /// </summary>
    private WorksheetReader(string path, dje_z4HB42QXE27QP34MERREXT3CSYR2V8DM77LWJUWCFT2MDJDA_ejd context, GemBox.Spreadsheet.ExcelWorksheet sheet) : base(path, context)
    {
        this.worksheet = sheet;
        this.cache = sheet.crjs as CellCache ?? new CellCache();
    }

    private System.Collections.Generic.Dictionary<string, WorksheetReader.CachedFormula> GetSharedFormulas()
    {
        return sharedFormulas;
    }

    /// <summary>
    /// Entry point. It creates a reader for the given part path and sheet and runs zcb(). The
    /// reader is not kept, so every per-sheet field lives only for this call.
    /// </summary>
    public static void Load(
        string path, 
        dje_z4HB42QXE27QP34MERREXT3CSYR2V8DM77LWJUWCFT2MDJDA_ejd context, 
        GemBox.Spreadsheet.ExcelWorksheet sheet)
    {
        new WorksheetReader(path, context, sheet).zcb();
    }

    protected override bool SupportsRowStreaming()
    {
        return true;
    }

    /// <summary>
    /// Gives the base class the same cache that CommitCache later writes onto the sheet.
    /// </summary>
    protected override IDataStore GetStore()
    {
        return cache;
    }

    /// <summary>
    /// When zca() is true, each part from zby() that belongs to none of the listed name groups is
    /// handed to the cache before anything is read. After ReadWorksheet, parts in the bniu group
    /// are checked again: a part is cached only when FormulaResolver.bocw returns null for it. This
    /// second pass is not gated by zca().
    /// </summary>
    protected override void ReadSheetContent(SheetElement a)
    {
        if (zca())
        {
            foreach (PackagePart part in this.zby())
            {
                // A part passes only if its ambm() value differs from every axuv() in all ten
                // groups. For example, a part matching any entry of bniu is skipped here and
                // looked at again in the second pass.
                if (RelationshipNames.bnip.All(t => part.ambm() != t.axuv()) &&
                    ContentTypeNames.cjca.All(t => part.ambm() != t.axuv()) &&
                    RelationshipNames.bnin.All(t => part.ambm() != t.axuv()) &&
                    ContentTypeNames.cjcn.All(t => part.ambm() != t.axuv()) &&
                    RelationshipNames.bniu.All(t => part.ambm() != t.axuv()) &&
                    RelationshipNames.bnix.All(t => part.ambm() != t.axuv()) &&
                    RelationshipNames.bnio.All(t => part.ambm() != t.axuv()) &&
                    RelationshipNames.bniz.All(t => part.ambm() != t.axuv()) &&
                    RelationshipNames.bnja.All(t => part.ambm() != t.axuv()) &&
                    RelationshipNames.bnjb.All(t => part.ambm() != t.axuv()))
                {
                    this.cache.brym(part);
                }
            }
        }

        this.ReadWorksheet(a);

        foreach (PackagePart part in this.zby())
        {
            if (RelationshipNames.bniu.Any(t => part.ambm() == t.axuv()))
            {
                // ambt() may be null, in which case null is passed to bocw as the name.
                if (FormulaResolver.bocw(part.ambt()?.__nf3ef21ebf1fcc2e19799d754(), zbw(), worksheet) == null)
                {
                    this.cache.brym(part);
                }
            }
        }
    }

    /// <summary>
    /// Writes the cache onto the sheet so the next reader built for this sheet finds it in its
    /// constructor. Nothing is written when no worksheet is set.
    /// </summary>
    protected override void CommitCache()
    {
        if (this.worksheet != null)
        {
            this.worksheet.crjs = this.cache;
        }
    }

    /// <summary>
    /// One ConditionalFormatWriter is shared by the plain element and by ReadExtensions, so both
    /// feed the same collection, and basn() is called once after every element. Each child is
    /// matched by comparing its name with table entries, and names that match none go to
    /// ReadOtherElement. Drawings, form-control merging and drawing metadata wait until after the
    /// loop because they need ids, controls and OLE objects gathered during it.
    /// </summary>
    private void ReadWorksheet(SheetElement a)
    {
        var conditionalFormats = new ConditionalFormatWriter(this.worksheet.ConditionalFormatting, this.zbw().cuhx(), this.zbw().cuhv().bdrt());

        using (ChildElementEnumerator children = a.dbhc().awfj())
        {
            while (children.MoveNext())
            {
                SheetElement element = children.Current;
                string name = element.dbgy();
                if (name == StringTable.avjf(246725476))
                {
                    this.ReadSheetProperties(element);
                }
                else if (name == StringTable.avjf(246725448))
                {
                    this.ReadColumns(element);
                }
                else if (name == StringTable.avjf(246702934))
                {
                    this.ReadSheetData(element);
                }
                else if (name == StringTable.avjf(246684649))
                {
                    // Filter and Sort are replaced whole, so if an element of the same name
                    // appears again, the later one wins.
                    this.worksheet.Filter = FilterBuilder.bdkc(element, this.worksheet, true, this.zbw().cuhx(), null);
                }
                else if (name == StringTable.avjf(246684483))
                {
                    this.worksheet.Sort = FilterBuilder.bdkd(element, this.worksheet, true, this.zbw().cuhx());
                }
                else if (name == StringTable.avjf(246725519))
                {
                    this.ReadMergeCells(element);
                }
                else if (name == StringTable.avjf(246684338))
                {
                    conditionalFormats.basl(element, false);
                }
                else if (name == StringTable.avjf(246725176))
                {
                    this.ReadPrintOptions(element);
                }
                else if (name == StringTable.avjf(246725567))
                {
                    this.ReadPageSetup(element);
                }
                else if (name == StringTable.avjf(246725138))
                {
                    this.ReadPageMargins(element);
                }
                else if (name == StringTable.avjf(246725628))
                {
                    this.ReadSheetViews(element);
                }
                else if (name == StringTable.avjf(246725462))
                {
                    // Only the relationship id is kept here; the part is resolved after the loop.
                    this.drawingId = element[StringTable.avjf(247408925)];
                }
                else if (name == StringTable.avjf(246725120))
                {
                    this.legacyDrawingId = element[StringTable.avjf(247408925)];
                }
                else if (name == StringTable.avjf(246725188))
                {
                    this.headerFooterDrawingId = element[StringTable.avjf(247408925)];
                }
                else if (name == StringTable.avjf(246687440))
                {
                    this.ReadBackgroundPicture(element);
                }
                else if (name == StringTable.avjf(246725228))
                {
                    this.ReadSheetFormatProperties(element);
                }
                else if (name == StringTable.avjf(246725294))
                {
                    this.ReadSheetProtection(element);
                }
                else if (name == StringTable.avjf(246725272))
                {
                    ReadProtectedRanges(element, this.worksheet.ProtectedRanges);
                }
                else if (name == StringTable.avjf(246725613))
                {
                    this.ReadHyperlinks(element);
                }
                else if (name == StringTable.avjf(246725159))
                {
                    this.ReadHeaderFooter(element);
                }
                else if (name == StringTable.avjf(246725250))
                {
                    this.ReadDataValidations(element, false);
                }
                else if (name == StringTable.avjf(246725551) || name == StringTable.avjf(246725535))
                {
                    // Both page-break element names go to the same method, which checks the name
                    // again to choose the direction.
                    this.ReadPageBreaks(element);
                }
                else if (name == StringTable.avjf(246725208))
                {
                    this.ReadIgnoredErrors(element);
                }
                else if (name == StringTable.avjf(246683235))
                {
                    this.ReadExtensions(element, conditionalFormats);
                }
                else if (name == StringTable.avjf(246725594))
                {
                    this.ReadTableParts(element);
                }
                else if (name == StringTable.avjf(246725579))
                {
                    this.ReadOleObjects(element);
                }
                else if (name == StringTable.avjf(246725356))
                {
                    this.ReadCustomProperties(element);
                }
                else
                {
                    this.ReadOtherElement(element);
                }
            }
        }

        // Drawings load only now, so every id is known, including a legacy drawing id found in
        // alternate content. LoadLegacyDrawing must run before ReplaceFormControls because it
        // fills drawingFormControls.
        this.LoadDrawing();
        this.LoadLegacyDrawing();
        this.LoadHeaderFooterDrawing();
        ReplaceFormControls(this.worksheet, this.alternateFormControls, this.drawingFormControls);

        WorksheetReader.ApplyDrawingMetadata(this.worksheet);

        conditionalFormats.basn();

        // If ReadSheetData installed a RowCollectionLoader, it was switched with ujx(true). This
        // call switches it with ujx(false) once the whole sheet has been walked.
        if (this.worksheet.Rows.ddzd is RowCollectionLoader loader)
        {
            loader.ujx(false);
        }
    }

    /// <summary>
    /// For each drawing in crml() for which crmo returns false, copies the sheet's crmm() metadata
    /// into the drawing with cqpm, then calls crmp on it with false.
    /// </summary>
    public static void ApplyDrawingMetadata(GemBox.Spreadsheet.ExcelWorksheet a)
    {
        GemBox.Spreadsheet.ExcelDrawingCollection excelDrawingCollection = a.crml();
        foreach (GemBox.Spreadsheet.ExcelDrawing excelDrawing in excelDrawingCollection)
        {
            if (!a.crmo(excelDrawing))
            {
                excelDrawing.Metadata.cqpm(a.crmm());
                a.crmp(excelDrawing, false);
            }
        }
    }

    /// <summary>
    /// Sorts extension elements by an identifier attribute, compared without regard to case. Only
    /// the first extension whose children go to the ConditionalFormatWriter is read that way. A
    /// repeat falls through and, when zca() is true, is cached like any unknown extension.
    /// Extensions for ReadDataValidations pass b as true, which makes GetFormulaText look for a
    /// nested formula child.
    /// </summary>
    private void ReadExtensions(
        SheetElement a, 
        ConditionalFormatWriter b)
    {
        bool conditionalFormattingRead = false;
        using (ChildElementEnumerator extensions = a.dbhc().awfj())
        {
            while (extensions.MoveNext())
            {
                SheetElement extension = extensions.Current;
                string text = extension[StringTable.avjf(247169636)];
                if (string.Equals(text, StringTable.avjf(246725335), StringComparison.OrdinalIgnoreCase) && !conditionalFormattingRead)
                {
                    conditionalFormattingRead = true;
                    using (ChildElementEnumerator children = extension.dbhc().awfj())
                    {
                        while (children.MoveNext())
                        {
                            SheetElement child = children.Current;
                            if (child.dbgy() == StringTable.avjf(246725928))
                            {
                                b.basm(child);
                            }
                        }
                    }
                }
                else if (string.Equals(text, StringTable.avjf(246725901), StringComparison.OrdinalIgnoreCase))
                {
                    using (ChildElementEnumerator children = extension.dbhc().awfj())
                    {
                        while (children.MoveNext())
                        {
                            this.ReadDataValidations(children.Current, true);
                        }
                    }
                }
                else if (this.zca())
                {
                    // Unknown extensions are keyed by a table prefix plus the element's name, so a
                    // later extension with the same name replaces the earlier entry.
                    this.cache.aewb()[StringTable.avjf(246725982) + extension.dbgy()] = this.zcd(extension.dbhd());
                }
            }
        }
    }

    /// <summary>
    /// In LoadStreamingMode.Read no rows are parsed here. A RowCollectionLoader built over the
    /// element and this reader is switched with ujx(true) and attached through ddzd, and
    /// ReadWorksheet calls ujx(false) on it later. In any other mode, each row child is read at
    /// once in document order, which the row-index continuation in ReadRow depends on.
    /// </summary>
    private void ReadSheetData(SheetElement a)
    {
        if (this.zbw().cuhu() == LoadStreamingMode.Read)
        {
            GemBox.Spreadsheet.ExcelRowCollection rows = this.worksheet.Rows;
            RowCollectionLoader loader = new RowCollectionLoader(a, this, this.worksheet);
            loader.ujx(true);
            rows.ddzd = loader;
            return;
        }

        using (ChildElementEnumerator children = a.dbhc().awfj())
        {
            while (children.MoveNext())
            {
                SheetElement child = children.Current;
                if (child.dbgy() == StringTable.avjf(247356959))
                {
                    this.ReadRow(child);
                }
            }
        }
    }

    /// <summary>
    /// Takes rowIndex from the row's reference attribute when crem parses it, and otherwise
    /// continues from the previous row. It then reads height, custom-height flag, outline
    /// attributes and an optional style and applies them through cqla. Each cell child is read with
    /// a column counter that starts at -1 for every row.
    /// </summary>
    public void ReadRow(SheetElement a)
    {
        int columnIndex = -1;
        string text = a[StringTable.avjf(247220522)];
        int parsedRowIndex;
        // A reference that is missing or fails to parse is treated the same way. For example,
        // three unnumbered rows after row 4 become 5, 6 and 7.
        if (!string.IsNullOrEmpty(text) && GemBox.Spreadsheet.ExcelRowCollection.crem(text, out parsedRowIndex))
        {
            this.rowIndex = parsedRowIndex;
        }
        else
        {
            this.rowIndex++;
        }

        double height = a.dbhn(StringTable.avjf(247451370), -1.0);
        bool customHeight = a.dbhk(StringTable.avjf(246725968), false);
        ReadOutlineAttributes(a, out int outlineLevel, out bool hidden, out bool collapsed);
        // The style index is used only when a separate flag attribute is true, and otherwise null
        // is passed. If the flag is set without an index, index 0 is used.
        CellStyle2 style = a.dbhk(StringTable.avjf(246726079), false) ? this.zbw().cuhx()[a.dbhl(StringTable.avjf(247205118), 0)] : null;
        GemBox.Spreadsheet.ExcelRow excelRow = this.GetCurrentRow();
        // The height defaults to -1.0 and is converted as (int)(h * 20 + 0.5). For example, 15.0
        // gives 300 and 14.3 gives 286.
        excelRow.cqla(customHeight, (int)(height * 20.0 + 0.5), outlineLevel, hidden, collapsed, style);
        using (ChildElementEnumerator children = a.dbhc().awfj())
        {
            while (children.MoveNext())
            {
                SheetElement child = children.Current;
                if (child.dbgy() == StringTable.avjf(247227764))
                {
                    this.ReadCell(child, excelRow, ref columnIndex);
                }
            }
        }

        // Recorded only after the cells are read, so the next GetCurrentRow call measures the gap
        // from this row.
        this.previousRowIndex = this.rowIndex;
    }

    /// <summary>
    /// c is the running column index for the cells of one row. A parsable reference sets it, and a
    /// missing or unparsable one advances it by one: a cell referenced at column 2 followed by one
    /// without a reference gives columns 2 and 3. A reference naming a different row than the row
    /// element throws InvalidOperationException.
    /// </summary>
    private void ReadCell(SheetElement a, GemBox.Spreadsheet.ExcelRow b, ref int c)
    {
        string text = a[StringTable.avjf(247220522)];
        bool noReference = string.IsNullOrEmpty(text);
        if (!noReference)
        {
            int cellRow;
            int cellColumn;
            if (GemBox.Spreadsheet.CellRange.cnqv(text, out cellRow, out cellColumn))
            {
                if (cellRow != b.Index)
                {
                    throw new InvalidOperationException(StringTable.avjf(246702918));
                }

                c = cellColumn;
            }
            else
            {
                noReference = true;
            }
        }

        if (noReference)
        {
            c++;
        }

        // Free-limit handling runs only when cqrk minus cqrl on the workbook equals 150 and either
        // this row index is at least 150 or the sheet index is at least 5. Action 1 calls
        // SpreadsheetInfo.csyb(), action 2 returns before the cell is fetched, valued or styled,
        // and action 3 drives trialCountdown.
        if (this.worksheet.Parent.cqrk - this.worksheet.Parent.cqrl == 150 && (b.Index >= 150 || this.worksheet.Index >= 5))
        {
            switch (this.GetFreeLimitAction())
            {
                case 1:
                    GemBox.Spreadsheet.SpreadsheetInfo.csyb();
                    break;
                case 2:
                    return;
                case 3:
                    // Example: from 1, the first cell takes the countdown to 0, so ReadValue
                    // writes cugn for that cell. The next cell takes it to -1, which resets it to
                    // Random.Next(10, 31), a value from 10 to 30.
                    if (--this.trialCountdown < 0)
                    {
                        this.trialCountdown = this.zbw().cuhq().Next(10, 31);
                    }

                    break;
            }
        }

        GemBox.Spreadsheet.ExcelCell excelCell = b.AllocatedCells[c];
        string type = a[StringTable.avjf(247227780)];
        // A missing or empty type attribute falls back to a fixed table entry, so ReadValue never
        // gets a null or empty type from this path.
        if (string.IsNullOrEmpty(type))
        {
            type = StringTable.avjf(247227812);
        }

        // The style index defaults to 0, and both metadata indexes default to -1. ApplyRichValue
        // treats -1 as having no value metadata.
        CellStyle2 style = this.zbw().cuhx()[a.dbhl(StringTable.avjf(247205118), 0)];
        int cellMetadataIndex = a.dbhl(StringTable.avjf(247415305), -1);
        int valueMetadataIndex = a.dbhl(StringTable.avjf(246726058), -1);
        // Under zca(), a flag attribute marks the cell in aewf(). The attribute read as
        // cellMetadataIndex is also stored in aewg() when it parses as int.
        if (this.zca())
        {
            if (a.dbhk(StringTable.avjf(246726051), false))
            {
                this.cache.aewf()[excelCell] = true;
            }

            int value;
            if (a.dbhv<int>(StringTable.avjf(247415305), out value))
            {
                this.cache.aewg()[excelCell] = value;
            }
        }

        using (ChildElementEnumerator children = a.dbhc().awfj())
        {
            while (children.MoveNext())
            {
                SheetElement child = children.Current;
                string name = child.dbgy();
                // Formula and value children are applied separately, so a cell can get both a
                // formula and its stored value. The inline-string child is used only when the type
                // equals one specific table entry.
                if (name == StringTable.avjf(247227740))
                {
                    this.ReadFormula(child, excelCell, cellMetadataIndex);
                }
                else if (name == StringTable.avjf(247227892))
                {
                    // Casting the style to LazyValueWrapper<NumberFormat> supplies the number
                    // format that ReadValue uses to decide whether a number becomes a DateTime.
                    this.ReadValue(child, excelCell, type, ((LazyValueWrapper<NumberFormat>)style).__n9d35c0f32b66d1780908bcc0());
                }
                else if (name == StringTable.avjf(247408901))
                {
                    if (type == StringTable.avjf(246726040))
                    {
                        WorksheetReader.ReadInlineString(child, excelCell);
                    }
                }
            }
        }

        // The rich value, the style and the zbw().cuje() call come after all children, so they
        // also run for cells that have no value.
        this.ApplyRichValue(valueMetadataIndex, excelCell);
        excelCell.cqgl(style);
        this.zbw().cuje();
    }

    /// <summary>
    /// For shared formulas, the element with a reference attribute is the master. It gets the raw
    /// text behind the table prefix, is tokenized, and is cached under its shared index together
    /// with its own row and column. A follower without a reference is rebuilt by ShiftSharedFormula
    /// from the master stored under its index, and with no index or no master it gets no formula.
    /// Shared formulas skip ParseFormula and formula-type setup.
    /// </summary>
    private void ReadFormula(SheetElement a, GemBox.Spreadsheet.ExcelCell b, int c)
    {
        string type = a[StringTable.avjf(247227780)];
        string reference = a[StringTable.avjf(247270554)];
        if (type == StringTable.avjf(246726024))
        {
            string sharedIndex = a[StringTable.avjf(247409358)];
            string formula = StringTable.avjf(247384845) + a.dbhf();
            if (reference != null)
            {
                b.Formula = formula;
                List<object> tokens = this.TokenizeSharedFormula(formula);
                WorksheetReader.CachedFormula cachedFormula = new WorksheetReader.CachedFormula();
                cachedFormula.SetRow(b.Row.Index);
                cachedFormula.SetColumn(b.Column.Index);
                cachedFormula.SetTokens(tokens);
                this.GetSharedFormulas()[sharedIndex] = cachedFormula;
                return;
            }

            WorksheetReader.CachedFormula master;
            if (sharedIndex != null && this.GetSharedFormulas().TryGetValue(sharedIndex, out master))
            {
                b.Formula = ShiftSharedFormula(master, b.Row.Index, b.Column.Index);
                return;
            }

            return;
        }

        // For a formula that is not shared, empty text leaves the cell without a formula.
        // Otherwise the text goes through ParseFormula and the type comes from GetFormulaType. The
        // range comes from the reference attribute or, for a DynamicArray without one, from
        // __n5fdd322f4adb113b34851592 on the cell.
        string text = a.dbhf();
        if (string.IsNullOrEmpty(text))
        {
            return;
        }

        b.Formula = this.ParseFormula(b, StringTable.avjf(247384845) + text);
        FormulaInfo formulaInfo = b.ddyg;
        formulaInfo.ciel(this.GetFormulaType(type, c));
        if (reference != null)
        {
            formulaInfo.cien(this.worksheet.Cells.GetSubrange(reference));
            return;
        }

        if (formulaInfo.ciek() == GemBox.Spreadsheet.FormulaType.DynamicArray)
        {
            formulaInfo.cien(b.__n5fdd322f4adb113b34851592());
        }
    }

    /// <summary>
    /// Only one type value leads to Array or DynamicArray, and the metadata index chooses between
    /// them. Any other type string, including null, gives Normal.
    /// </summary>
    private FormulaType GetFormulaType(string a, int b)
    {
        if (a == StringTable.avjf(247435684))
        {
            if (!this.IsDynamicArrayMetadata(b))
            {
                return FormulaType.Array;
            }

            return FormulaType.DynamicArray;
        }
        else
        {
            return FormulaType.Normal;
        }
    }

    /// <summary>
    /// Looks up the metadata entry by index through zbw().cuif().ozv. A null entry counts as not
    /// dynamic.
    /// </summary>
    private bool IsDynamicArrayMetadata(int a)
    {
        return this.zbw().cuif().ozv(a)?.nsr() ?? false;
    }

    /// <summary>
    /// Converts the value text by the type string c. When trialCountdown is exactly 0, the text is
    /// ignored and cugn is stored. A type longer than one character stores the raw text only for
    /// one table entry and is otherwise ignored. A single-character type is switched on its letter,
    /// and an unknown letter stores nothing.
    /// </summary>
    private void ReadValue(
        SheetElement a, 
        GemBox.Spreadsheet.ExcelCell b, 
        string c, 
        NumberFormat d)
    {
        string text = a.dbhf();

        if (this.trialCountdown == 0)
        {
            b.SetValue(dje_z4HB42QXE27QP34MERREXT3CSYR2V8DM77LWJUWCFT2MDJDA_ejd.cugn);
            return;
        }

        if (c == null)
        {
            return;
        }

        if (c.Length != 1)
        {
            if (c == StringTable.avjf(246702978))
            {
                b.SetValue(text);
            }

            return;
        }

        switch (c[0])
        {
            // Only 1 and 0 are accepted; another integer throws SpreadsheetException. Text that is
            // not an integer makes int.Parse throw FormatException.
            case 'b':
                {
                    int number = int.Parse(text, CultureInfo.InvariantCulture);
                    if (number == 1)
                    {
                        b.SetValue(true);
                        return;
                    }

                    if (number == 0)
                    {
                        b.SetValue(false);
                        return;
                    }

                    throw new SpreadsheetException(StringTable.avjf(246703096));
                }
            // After one table value is swapped for another, the text is tried in order. First
            // TimeSpan.TryParse, so "12:30:00" becomes StartDate1900 plus 12.5 hours. Then text
            // that cyqv finds contains ':' but no 'T' and that DateTime accepts, keeping only its
            // time of day on StartDate1900. Then a full DateTime parse. Text none of them accept
            // is stored as a string.
            case 'd':
                {
                    if (text == StringTable.avjf(246726141))
                    {
                        text = StringTable.avjf(246726122);
                    }

                    TimeSpan timeSpan;
                    if (TimeSpan.TryParse(text, out timeSpan))
                    {
                        b.SetValue(Utilities.StartDate1900 + timeSpan);
                        return;
                    }

                    DateTime time;
                    if (!ReferenceTextTests.cyqv(text, 'T') && ReferenceTextTests.cyqv(text, ':') && DateTime.TryParse(text, out time))
                    {
                        b.SetValue(Utilities.StartDate1900 + time.TimeOfDay);
                        return;
                    }

                    DateTime dateTime;
                    if (DateTime.TryParse(text, out dateTime))
                    {
                        b.SetValue(dateTime);
                        return;
                    }

                    b.SetValue(text);
                    return;
                }
            case 'e':
                b.SetValue(text);
                return;
            // Empty text stores nothing, and otherwise the number is parsed with invariant
            // culture. DateConverter.cgxl decides from the number format and the workbook's 1904
            // flag whether to store a DateTime. Failing that, a value TryCastingToInt accepts is
            // stored as int, so "3" becomes int 3 while "2.5" stays a double.
            case 'n':
                {
                    if (string.IsNullOrEmpty(text))
                    {
                        return;
                    }

                    double number = double.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture);
                    DateTime dateTime;
                    if (DateConverter.cgxl(number, d, this.worksheet.Parent.Use1904DateSystem, out dateTime))
                    {
                        b.SetValue(dateTime);
                        return;
                    }

                    int intValue;
                    if (Utilities.TryCastingToInt(number, out intValue))
                    {
                        b.SetValue(intValue);
                        return;
                    }

                    b.SetValue(number);
                    return;
                }
            // The text is an index into zbw().cuhm(). The cell's RichCellData content flag is set
            // before the entry is checked. An entry whose apwg() is true stores apwk().cial()
            // straight into ddvp, and any other entry stores apwj() through SetValue.
            case 's':
                {
                    if (string.IsNullOrEmpty(text))
                    {
                        return;
                    }

                    int index = int.Parse(text, CultureInfo.InvariantCulture);
                    SharedStringEntry entry = this.zbw().cuhm()[index];
                    b.cqgi().acgm(CellContentKind.RichCellData, true);
                    if (entry.apwg())
                    {
                        b.ddvp = entry.apwk().cial();
                        return;
                    }

                    b.SetValue(entry.apwj());
                    return;
                }
        }
    }

    /// <summary>
    /// Builds the cell content from either one plain text child, decoded by StringConverter.cdfj,
    /// or one or more run children appended to a RichTextBuilder. A text child after any text or
    /// run throws InvalidOperationException, and so does a run after text. With neither kind of
    /// child, ddvp is set to null.
    /// </summary>
    private static void ReadInlineString(SheetElement a, GemBox.Spreadsheet.ExcelCell b)
    {
        bool hasText = false;
        bool hasRuns = false;
        RichTextBuilder richText = null;
        object value = null;
        using (ChildElementEnumerator children = a.dbhc().awfj())
        {
            while (children.MoveNext())
            {
                SheetElement child = children.Current;
                string text = child.dbgy();
                if (text == StringTable.avjf(247227780))
                {
                    if (hasText || hasRuns)
                    {
                        throw new InvalidOperationException(StringTable.avjf(246709663));
                    }

                    value = StringConverter.cdfj(child.dbhf());
                    hasText = true;
                }
                else if (text == StringTable.avjf(247220522))
                {
                    if (hasText)
                    {
                        throw new InvalidOperationException(StringTable.avjf(246709663));
                    }

                    if (richText == null)
                    {
                        richText = new RichTextBuilder(b.Parent.Parent);
                    }

                    richText.ciah(RichValueBuilder.bsap(b.Parent.Parent, child));
                    hasRuns = true;
                }
            }
        }

        if (richText != null)
        {
            value = richText;
        }

        b.ddvp = value;
    }

    /// <summary>
    /// A negative index means there is no value metadata. If zbw().cuif().ozw returns a
    /// RichValueBase, it is assigned now; otherwise the cell and index are recorded in ozs().
    /// </summary>
    private void ApplyRichValue(int a, GemBox.Spreadsheet.ExcelCell b)
    {
        if (a < 0)
        {
            return;
        }

        RichValueBase richValueBase = this.zbw().cuif().ozw(a);
        if (richValueBase != null)
        {
            b.RichValue = richValueBase;
            return;
        }

        this.zbw().cuif().ozs()[b] = a;
    }

    /// <summary>
    /// When cache.bzza() is true, every row strictly between previousRowIndex and rowIndex is set
    /// Hidden. For example, previous 2 and current 6 hide rows 3, 4 and 5, and a first row at index
    /// 3 after the initial -1 hides rows 0 to 2.
    /// </summary>
    private GemBox.Spreadsheet.ExcelRow GetCurrentRow()
    {
        if (this.cache.bzza())
        {
            for (int index = this.previousRowIndex + 1; index < this.rowIndex; index++)
            {
                this.worksheet.Rows[index].Hidden = true;
            }
        }

        return this.worksheet.Rows[this.rowIndex];
    }

    /// <summary>
    /// Sets crlo and ddzj on the sheet from attributes and, under zca(), passes a further flag to
    /// the cache with bzzd. It then reads three kinds of child: the FitToPage flag, outline button
    /// placement, which keeps the current values when attributes are absent, and the tab colour.
    /// </summary>
    private void ReadSheetProperties(SheetElement a)
    {
        this.worksheet.crlo(a.dbhk(StringTable.avjf(246726109), false));
        this.worksheet.ddzj = a[StringTable.avjf(246724357)];
        if (this.zca())
        {
            this.cache.bzzd(a.dbhk(StringTable.avjf(246726090), false));
        }

        using (ChildElementEnumerator children = a.dbhc().awfj())
        {
            while (children.MoveNext())
            {
                SheetElement child = children.Current;
                string text = child.dbgy();
                if (text == StringTable.avjf(246725681))
                {
                    // ReadPageSetup reads this value before it sets the scaling factor and sets it
                    // again afterwards when it is true.
                    this.worksheet.PrintOptions.FitToPage = child.dbhk(StringTable.avjf(246725758), false);
                }
                else if (text == StringTable.avjf(246725663))
                {
                    this.worksheet.ViewOptions.OutlineRowButtonsBelow = child.dbhk(StringTable.avjf(246725742), this.worksheet.ViewOptions.OutlineRowButtonsBelow);
                    this.worksheet.ViewOptions.OutlineColumnButtonsRight = child.dbhk(StringTable.avjf(246725725), this.worksheet.ViewOptions.OutlineColumnButtonsRight);
                }
                else if (text == StringTable.avjf(246725647))
                {
                    this.worksheet.TabColor = new SpreadsheetColor(jeh.bzpl(child), null, false);
                }
            }
        }
    }

    private void ReadColumns(SheetElement a)
    {
        using (ChildElementEnumerator children = a.dbhc().awfj())
        {
            while (children.MoveNext())
            {
                SheetElement child = children.Current;
                if (child.dbgy() == StringTable.avjf(247356949))
                {
                    this.ReadColumn(child);
                }
            }
        }
    }

    /// <summary>
    /// first and last are one-based and crgh gets them zero-based, so 1 and 3 become 0 and 2. Width
    /// is multiplied by 256 and truncated: 8.43 gives 2158, and a missing width gives -256. A span
    /// whose last column reaches LimitsProvider.bmdw().MaxColumns is stored as one ColumnFormat
    /// through cqjd instead of through crgh.
    /// </summary>
    private void ReadColumn(SheetElement a)
    {
        int first = a.dbhl(StringTable.avjf(247248973));
        int last = a.dbhl(StringTable.avjf(247046575));
        bool flag = a.dbhk(StringTable.avjf(246725704), false);
        double width = a.dbhn(StringTable.avjf(247220030), -1.0);
        ReadOutlineAttributes(a, out int outlineLevel, out bool hidden, out bool collapsed);
        CellStyle2 style = this.zbw().cuhx()[a.dbhl(StringTable.avjf(247401298), 0)];
        int widthValue = (int)(width * 256.0);
        if (last >= LimitsProvider.bmdw().MaxColumns)
        {
            ColumnFormat columnFormat = new ColumnFormat();
            columnFormat.clxt(style);
            columnFormat.clxx(outlineLevel);
            columnFormat.clxv(hidden);
            columnFormat.clxz(collapsed);
            columnFormat.okc(widthValue);
            this.worksheet.Columns.cqjd(columnFormat);
            return;
        }

        this.worksheet.Columns.crgh(first - 1, last - 1, LimitsProvider.bmdw().MaxColumns - 1, flag, widthValue, outlineLevel, hidden, collapsed, style);
    }

    private void ReadMergeCells(SheetElement a)
    {
        using (ChildElementEnumerator children = a.dbhc().awfj())
        {
            while (children.MoveNext())
            {
                SheetElement child = children.Current;
                if (child.dbgy() == StringTable.avjf(246725814))
                {
                    this.dces(child);
                }
            }
        }
    }

    /// <summary>
    /// Each option missing from the element is set to false rather than keeping its earlier value.
    /// </summary>
    private void ReadPrintOptions(SheetElement a)
    {
        GemBox.Spreadsheet.ExcelPrintOptions printOptions = this.worksheet.PrintOptions;
        printOptions.PrintGridlines = a.dbhk(StringTable.avjf(246725798), false);
        printOptions.PrintHeadings = a.dbhk(StringTable.avjf(246725782), false);
        printOptions.HorizontalCentered = a.dbhk(StringTable.avjf(246725769), false);
        printOptions.VerticalCentered = a.dbhk(StringTable.avjf(246725870), false);
    }

    /// <summary>
    /// The scale must be 10 to 400, so 5, 500 or a missing value become 100. crbz gets the parsed
    /// attribute or 1. StartPageNumber takes the explicit number when present, else 1 when the
    /// use-first-page flag is set, and otherwise stays unchanged. The part referenced by the
    /// element's id is passed through zbw().cujb to crdl.
    /// </summary>
    private void ReadPageSetup(SheetElement a)
    {
        GemBox.Spreadsheet.ExcelPrintOptions printOptions = this.worksheet.PrintOptions;
        bool fitToPage = printOptions.FitToPage;
        int scale = a.dbhl(StringTable.avjf(247422239), 100);
        if (scale < 10 || scale > 400)
        {
            scale = 100;
        }

        printOptions.AutomaticPageBreakScalingFactor = scale;
        if (fitToPage)
        {
            printOptions.FitToPage = fitToPage;
        }

        int value;
        printOptions.crbz = new int?(a.dbhv<int>(StringTable.avjf(246725849), out value) ? value : 1);
        bool useFirstPageNumber = a.dbhk(StringTable.avjf(246725833), false);
        int value2;
        if (a.dbhv<int>(StringTable.avjf(246726446), out value2))
        {
            printOptions.StartPageNumber = value2;
        }
        else if (useFirstPageNumber)
        {
            printOptions.StartPageNumber = 1;
        }

        printOptions.crcc = a.dbhl(StringTable.avjf(246726424), 1);
        printOptions.crcd = a.dbhl(StringTable.avjf(246726409), 1);
        printOptions.PrintBlackWhite = a.dbhk(StringTable.avjf(246726519), false);
        printOptions.DraftQuality = a.dbhk(StringTable.avjf(246726499), false);
        printOptions.UseStartPageNumber = useFirstPageNumber;
        printOptions.PrintResolution = WorksheetReader.ParseResolution(a[StringTable.avjf(246726487)], 600);
        printOptions.VerticalPrintResolution = WorksheetReader.ParseResolution(a[StringTable.avjf(246726467)], 600);
        printOptions.NumberOfCopies = a.dbhl(StringTable.avjf(246726577), 1);
        printOptions.Portrait = WorksheetReader.ParsePortrait(a[StringTable.avjf(246690396)], this.worksheet.Type == SheetType.Worksheet);
        // One attribute feeds two flags. PrintCellNotes becomes true for either of two values, and
        // PrintNotesSheetEnd only for the second of them; any other value keeps the false default.
        printOptions.PrintCellNotes = WorksheetReader.ParsePrintCellNotes(a[StringTable.avjf(246726562)], false);
        printOptions.PrintNotesSheetEnd = WorksheetReader.ParsePrintNotesAtEnd(a[StringTable.avjf(246726562)], false);
        printOptions.PrintPagesInRows = WorksheetReader.ParsePrintPagesInRows(a[StringTable.avjf(246726545)], false);
        printOptions.crdl(this.zbw().cujb(this.zbu(), this.zby()[a[StringTable.avjf(247408925)]]));
    }

    private void ReadPageMargins(SheetElement a)
    {
        GemBox.Spreadsheet.ExcelPrintOptions printOptions = this.worksheet.PrintOptions;
        printOptions.TopMargin = a.dbhn(StringTable.avjf(247059586));
        printOptions.BottomMargin = a.dbhn(StringTable.avjf(247059704));
        printOptions.LeftMargin = a.dbhn(StringTable.avjf(247059599));
        printOptions.RightMargin = a.dbhn(StringTable.avjf(247059079));
        printOptions.HeaderMargin = a.dbhn(StringTable.avjf(247058138));
        printOptions.FooterMargin = a.dbhn(StringTable.avjf(247058153));
    }

    /// <summary>
    /// Returns the parsed value only when it is a non-negative integer. Null, non-numeric or
    /// negative text gives the default b, so "-1" gives 600 at the callers.
    /// </summary>
    private static int ParseResolution(string a, int b)
    {
        if (!int.TryParse(a, out int num) || num < 0)
        {
            return b;
        }

        return num;
    }

    /// <summary>
    /// One table value gives true and another gives false. Null or any other value gives b, which
    /// ReadPageSetup sets to whether the sheet type is Worksheet.
    /// </summary>
    private static bool ParsePortrait(string a, bool b)
    {
        if (a != null)
        {
            if (a == StringTable.avjf(247064308))
            {
                return true;
            }

            if (a == StringTable.avjf(247064295))
            {
                return false;
            }
        }

        return b;
    }

    private static bool ParsePrintCellNotes(string a, bool b)
    {
        if (a == null || (!(a == StringTable.avjf(246726529)) && !(a == StringTable.avjf(246726639))))
        {
            return b;
        }

        return true;
    }

    private static bool ParsePrintNotesAtEnd(string a, bool b)
    {
        if (a == null || !(a == StringTable.avjf(246726639)))
        {
            return b;
        }

        return true;
    }

    /// <summary>
    /// Follows the same pattern as ParsePortrait: one value gives true, another gives false, and
    /// anything else gives b.
    /// </summary>
    private static bool ParsePrintPagesInRows(string a, bool b)
    {
        if (a != null)
        {
            if (a == StringTable.avjf(246726627))
            {
                return true;
            }

            if (a == StringTable.avjf(246726606))
            {
                return false;
            }
        }

        return b;
    }

    private void ReadSheetViews(SheetElement a)
    {
        using (ChildElementEnumerator children = a.dbhc().awfj())
        {
            while (children.MoveNext())
            {
                SheetElement child = children.Current;
                if (child.dbgy() == StringTable.avjf(246726205))
                {
                    this.ReadSheetView(child);
                }
            }
        }
    }

    /// <summary>
    /// Only a view whose first integer attribute read here equals 0 is applied, and only that
    /// view's pane and selection children are read. Other views are walked but change nothing.
    /// </summary>
    private void ReadSheetView(SheetElement a)
    {
        bool isFirstView = false;
        string activePane = null;
        if (a.dbhl(StringTable.avjf(246726189)) == 0)
        {
            this.ReadTopLeftCell(a);
            GemBox.Spreadsheet.ExcelViewOptions viewOptions = this.worksheet.ViewOptions;
            // Zoom falls back to a second attribute, default 100, when the first is missing. It is
            // applied only within 10 to 400, so 5 or 500 leave the current Zoom unchanged, and the
            // page-break zoom uses the same range.
            int zoom = a.dbhl(StringTable.avjf(246726166), -1);
            if (zoom == -1)
            {
                zoom = a.dbhl(StringTable.avjf(246726144), 100);
            }

            if (zoom >= 10 && zoom <= 400)
            {
                viewOptions.Zoom = zoom;
            }

            int pageBreakZoom = a.dbhl(StringTable.avjf(246726256), -1);
            if (pageBreakZoom != -1 && pageBreakZoom >= 10 && pageBreakZoom <= 400)
            {
                viewOptions.PageBreakViewZoom = pageBreakZoom;
            }

            viewOptions.ShowFormulas = a.dbhk(StringTable.avjf(246726227), false);
            viewOptions.ShowGridLines = a.dbhk(StringTable.avjf(246726334), true);
            viewOptions.ShowSheetHeaders = a.dbhk(StringTable.avjf(246726314), true);
            viewOptions.ShowZeroValues = a.dbhk(StringTable.avjf(246726290), true);
            viewOptions.ShowColumnsFromRightToLeft = a.dbhk(StringTable.avjf(246685405), false);
            viewOptions.ShowOutlineSymbols = a.dbhk(StringTable.avjf(246726274), true);
            // One attribute sets both ShowInPageBreakPreview, which is true only for one table
            // value, and ViewType through icu.bshl.
            string text = a[StringTable.avjf(247263984)];
            viewOptions.ShowInPageBreakPreview = ParsePageBreakPreview(text, false);
            viewOptions.ViewType = icu.bshl(text);
            // Under zca(), one more attribute is passed to the cache with bzzf when it is present.
            if (this.zca())
            {
                int value = a.dbhl(StringTable.avjf(246726379), -1);
                if (value != -1)
                {
                    this.cache.bzzf(value);
                }
            }

            isFirstView = true;
        }

        using (ChildElementEnumerator children = a.dbhc().awfj())
        {
            while (children.MoveNext())
            {
                SheetElement child = children.Current;
                string name = child.dbgy();
                // The pane must come before the selection for activePane to be known. A selection
                // read earlier is compared with null, so only selections without a pane attribute
                // are taken.
                if (name == StringTable.avjf(246726365))
                {
                    if (isFirstView)
                    {
                        this.ReadPane(child, out activePane);
                    }
                }
                else if (name == StringTable.avjf(247420541))
                {
                    if (isFirstView)
                    {
                        this.ReadSelection(child, activePane);
                    }
                }
            }
        }
    }

    /// <summary>
    /// An empty or missing reference leaves FirstVisibleRow and FirstVisibleColumn unchanged.
    /// </summary>
    private void ReadTopLeftCell(SheetElement a)
    {
        string text = a[StringTable.avjf(247167342)];
        if (!string.IsNullOrEmpty(text))
        {
            GemBox.Spreadsheet.CellRange.PositionToRowColumn(text, out int index, out int index2);
            GemBox.Spreadsheet.ExcelViewOptions viewOptions = this.worksheet.ViewOptions;
            viewOptions.FirstVisibleRow = index;
            viewOptions.FirstVisibleColumn = index2;
        }
    }

    private static bool ParsePageBreakPreview(string a, bool b)
    {
        if (a == null || !(a == StringTable.avjf(246704108)))
        {
            return b;
        }

        return true;
    }

    /// <summary>
    /// A missing state attribute means Split, and a present one is parsed case-insensitively with
    /// Enum.Parse, which throws ArgumentException for a name not in PanesState. The active pane
    /// follows the same rule with TopLeft as default and is returned through b for ReadSelection.
    /// The two numeric attributes default to 0, and Panes is replaced on each call.
    /// </summary>
    private void ReadPane(
        SheetElement a, 
        out string b)
    {
        string text = a[StringTable.avjf(246724187)];
        PanesState panesState = (text == null) ?
            PanesState.Split :
            (PanesState)Enum.Parse(typeof(PanesState), text, true);
        float num = (float)a.dbhn(StringTable.avjf(246726352), 0d);
        float num2 = (float)a.dbhn(StringTable.avjf(246726341), 0d);
        string text2 = a[StringTable.avjf(247167342)];
        b = a[StringTable.avjf(246726966)];
        PanePosition panePosition = string.IsNullOrEmpty(b) ?
            PanePosition.TopLeft :
            (PanePosition)Enum.Parse(typeof(PanePosition), b, true);
        this.worksheet.Panes = new WorksheetPanes(panesState, num, num2, text2, panePosition);
    }

    private void ReadSelection(SheetElement a, string b)
    {
        string text = a[StringTable.avjf(246726365)];
        if (string.IsNullOrEmpty(text) || text == b)
        {
            WorksheetReader.AddSelectedRanges(this.worksheet.SelectedRanges, this.worksheet, a[StringTable.avjf(246684237)]);
        }
    }

    /// <summary>
    /// The text holds range references separated by spaces, and each one is resolved through
    /// Cells.GetSubrange and added, so "A1 C3:D4" adds two ranges. Null or empty text adds nothing.
    /// </summary>
    private static void AddSelectedRanges(
        GemBox.Spreadsheet.CellRangeCollection a, 
        GemBox.Spreadsheet.ExcelWorksheet b, 
        string c)
    {
        if (string.IsNullOrEmpty(c))
        {
            return;
        }

        foreach (string text in c.Trim().Split(new char[]
        {
            ' '
        }))
        {
            a.Add(b.Cells.GetSubrange(text));
        }
    }

    /// <summary>
    /// Resolves the stored id through zby() to a part name, opens it through geu.bfyk with zbu(),
    /// and hands it to bng.adgr.
    /// </summary>
    private void LoadDrawing()
    {
        if (this.drawingId == null)
        {
            return;
        }

        bng.adgr(geu.bfyk(this.zbu(), this.zby()[this.drawingId].ambn()), this.zbw(), this.worksheet);
    }

    /// <summary>
    /// Reads the part with DrawingPartReader.bqgr and passes its result on: bqhy() to
    /// LoadDrawingExtras, bqhz() controls into drawingFormControls through jjk.carc, bqia()
    /// pictures to AddMissingPictures and bqib() entries to SetPictureCameraRanges.
    /// LoadDrawingSupplement runs between these steps whatever the result holds.
    /// </summary>
    private void LoadLegacyDrawing()
    {
        if (this.legacyDrawingId == null)
        {
            return;
        }

        DrawingPartReader.hux result = DrawingPartReader.bqgr(geu.bfyk(this.zbu(), this.zby()[this.legacyDrawingId].ambn()), this.zbw(), this.worksheet);
        this.LoadDrawingExtras(result.bqhy());
        this.LoadDrawingSupplement();
        jjk.carc<GemBox.Spreadsheet.Drawing.ExcelFormControl>(this.drawingFormControls, result.bqhz());
        WorksheetReader.AddMissingPictures(this.worksheet, result.bqia());
        WorksheetReader.SetPictureCameraRanges(this.worksheet, result.bqib());
    }

    /// <summary>
    /// Uses the first part found by la.pdf and falls back to the one found by bjz.acgu. If neither
    /// exists, nothing is read.
    /// </summary>
    private void LoadDrawingExtras(DrawingPartReader.huy a)
    {
        PackagePart part = this.zby().bgkz(la.pdf.axuv()) ?? this.zby().bgkz(bjz.acgu.axuv());
        if (part != null)
        {
            bbo.aaik(geu.bfyk(this.zbu(), part.ambn()), this.zbw(), this.worksheet, a);
        }
    }

    private void LoadDrawingSupplement()
    {
        PackagePart part = this.zby().bgkz(la.pdg.axuv());
        if (part != null)
        {
            hlw.bnst(geu.bfyk(this.zbu(), part.ambn()), this.zbw(), this.worksheet);
        }
    }

    /// <summary>
    /// Matches each entry to the first picture whose Metadata.Name equals bqhq(). A picture that
    /// already has a non-empty CameraRangeFormula keeps it; otherwise ddof is stored behind the
    /// table prefix. Entries with no matching picture are dropped.
    /// </summary>
    internal static void SetPictureCameraRanges(GemBox.Spreadsheet.ExcelWorksheet a, System.Collections.Generic.IList<DrawingPartReader.huw> b)
    {
        foreach (DrawingPartReader.huw entry in b)
        {
            GemBox.Spreadsheet.ExcelPicture excelPicture = a.Pictures.FirstOrDefault(f => f.Metadata.Name == entry.bqhq());
            if (excelPicture != null && string.IsNullOrEmpty(excelPicture.CameraRangeFormula))
            {
                excelPicture.CameraRangeFormula = StringTable.avjf(247384845) + entry.ddof;
            }
        }
    }

    /// <summary>
    /// Reads the id and a second attribute, stored in ddxo, and takes the position from anchor
    /// elements two levels down; with several anchors, the last one read wins. The control is built
    /// by gwo.bkeo from the part the id names and is queued in alternateFormControls for
    /// ReplaceFormControls.
    /// </summary>
    private void ReadControl(SheetElement a)
    {
        string text = a[StringTable.avjf(247408925)];
        string text2 = a[StringTable.avjf(246726951)];
        GemBox.Spreadsheet.ExcelDrawingPosition excelDrawingPosition = null;
        using (ChildElementEnumerator children = a.dbhc().awfj())
        {
            while (children.MoveNext())
            {
                using (ChildElementEnumerator anchors = children.Current.dbhc().awfj())
                {
                    while (anchors.MoveNext())
                    {
                        excelDrawingPosition = this.ReadControlAnchor(anchors.Current);
                    }
                }
            }
        }

        GemBox.Spreadsheet.Drawing.ExcelFormControl excelFormControl = gwo.bkeo(geu.bfyk(this.zbu(), this.zby()[text].ambn()), this.zbw(), this.worksheet);
        excelFormControl.ddxo = text2;
        excelFormControl.cqnr(excelDrawingPosition);
        this.alternateFormControls.Add(excelFormControl);
    }

    /// <summary>
    /// For each group from dcfq, merges the controls into one. If the group has shapes, the control
    /// goes into the FormControls reached through the first shape's cqod(), and every shape of the
    /// group is removed from its ddzf collection. Without shapes it goes into the sheet's
    /// FormControls. Controls of type hyb are not added, though their shapes are still removed.
    /// </summary>
    public static void ReplaceFormControls(
        GemBox.Spreadsheet.ExcelWorksheet a, 
        System.Collections.Generic.IList<GemBox.Spreadsheet.Drawing.ExcelFormControl> b, 
        System.Collections.Generic.IList<GemBox.Spreadsheet.Drawing.ExcelFormControl> c)
    {
        foreach (WorksheetReader.FormControlGroup group in dcfq(a, b, c))
        {
            GemBox.Spreadsheet.Drawing.ExcelFormControl excelFormControl = WorksheetReader.MergeFormControl(group);

            GemBox.Spreadsheet.Drawing.ExcelFormControlCollection formControls;
            if (group.ShapeList.Count > 0)
            {
                formControls = group.ShapeList[0].cqod().FormControls;
                foreach (GemBox.Spreadsheet.ExcelShape excelShape in group.ShapeList)
                {
                    excelShape.ddzf?.Remove(excelShape);
                }
            }
            else
            {
                formControls = a.FormControls;
            }

            if (!(excelFormControl is hyb))
            {
                ((bbn)formControls).__na59732fb3ff17064c7e61c3c(excelFormControl, excelFormControl.Position, true);
            }
        }
    }

    /// <summary>
    /// With only one of primary and secondary set, that one is used as it is. With both, the
    /// primary is kept and fills each of its null values (ddxo, cpug(), Position, ddyk, ddxp) from
    /// the secondary, where cpug() falls back to the secondary's ddxo. ddxn is the exception: the
    /// secondary's value wins whenever it is not null.
    /// </summary>
    private static GemBox.Spreadsheet.Drawing.ExcelFormControl MergeFormControl(WorksheetReader.FormControlGroup a)
    {
        GemBox.Spreadsheet.Drawing.ExcelFormControl excelFormControl;
        if (a.GetPrimary() == null || a.GetSecondary() == null)
        {
            excelFormControl = (a.GetPrimary() ?? a.GetSecondary());
        }
        else
        {
            excelFormControl = a.GetPrimary();
            GemBox.Spreadsheet.Drawing.ExcelFormControl excelFormControl2 = excelFormControl;
            if (excelFormControl2.ddxo == null)
            {
                excelFormControl2.ddxo = a.GetSecondary().ddxo;
            }

            excelFormControl2 = excelFormControl;
            if (excelFormControl2.cpug() == null)
            {
                excelFormControl2.cpuh(a.GetSecondary().cpug() ?? a.GetSecondary().ddxo);
            }

            excelFormControl.ddxn = (a.GetSecondary().ddxn ?? excelFormControl.ddxn);
            excelFormControl2 = excelFormControl;
            if (excelFormControl2.Position == null)
            {
                excelFormControl2.cqnr(a.GetSecondary().Position);
            }

            excelFormControl2 = excelFormControl;
            if (excelFormControl2.ddyk == null)
            {
                excelFormControl2.ddyk = a.GetSecondary().ddyk;
            }

            excelFormControl2 = excelFormControl;
            if (excelFormControl2.ddxp == null)
            {
                excelFormControl2.ddxp = a.GetSecondary().ddxp;
            }
        }

        // The first shape of the group then overrides ddxp with its text, is linked through cptz
        // and cpub, and supplies the position if none is set yet.
        GemBox.Spreadsheet.ExcelShape excelShape = a.ShapeList.FirstOrDefault<GemBox.Spreadsheet.ExcelShape>();
        if (excelShape != null)
        {
            excelFormControl.ddxp = excelShape.Text;
            excelFormControl.cptz(excelShape);
            excelFormControl.cpub(excelShape.Position);
            GemBox.Spreadsheet.Drawing.ExcelFormControl excelFormControl2 = excelFormControl;
            if (excelFormControl2.Position == null)
            {
                excelFormControl2.cqnr(excelShape.Position);
            }
        }

        return excelFormControl;
    }

    /// <summary>
    /// Adds each picture unless an embedded object already has the same key (ddyz, else cram()), so
    /// pictures matching OLE objects read during the element walk are skipped.
    /// </summary>
    public static void AddMissingPictures(GemBox.Spreadsheet.ExcelWorksheet a, System.Collections.Generic.IList<GemBox.Spreadsheet.ExcelPicture> b)
    {
        foreach (GemBox.Spreadsheet.ExcelPicture excelPicture in b)
        {
            string key = excelPicture.ddyz ?? excelPicture.cram();
            if (a.EmbeddedObjects.FirstOrDefault((GemBox.Spreadsheet.ExcelEmbeddedObject f) => f.cqql() == key) == null)
            {
                ((bbn)a.Pictures).__na59732fb3ff17064c7e61c3c(excelPicture, excelPicture.Position, true);
            }
        }
    }

    private void LoadHeaderFooterDrawing()
    {
        if (this.headerFooterDrawingId == null)
        {
            return;
        }

        DrawingPartReader.bqgs(geu.bfyk(this.zbu(), this.zby()[this.headerFooterDrawingId].ambn()), this.zbw(), this.worksheet);
    }

    /// <summary>
    /// Loads the part named by the id through zbu().cuix, which also reports the picture format,
    /// and stores both on the sheet.
    /// </summary>
    private void ReadBackgroundPicture(SheetElement a)
    {
        GemBox.Spreadsheet.ExcelPictureFormat excelPictureFormat;
        this.worksheet.BackgroundPictureStream = this.zbw().cuix(this.zby()[a[StringTable.avjf(247408925)]], out excelPictureFormat);
        this.worksheet.crkv(excelPictureFormat);
    }

    /// <summary>
    /// The default column width is multiplied by 256 and truncated, or is -1 when absent or
    /// negative; 9.14 gives 2339. It goes to crlb with another integer attribute that defaults to
    /// -1. The default row height is set only when positive, multiplied by 20 and truncated, so 15
    /// gives 300. The custom-height flag goes to crle.
    /// </summary>
    private void ReadSheetFormatProperties(SheetElement a)
    {
        if (this.zca())
        {
            this.cache.bzzb(a.dbhk(StringTable.avjf(246726937), false));
        }

        double num = a.dbhn(StringTable.avjf(246726918), -1.0);
        int defaultColumnWidth;
        if (num >= 0.0)
        {
            defaultColumnWidth = (int)(num * 256.0);
        }
        else
        {
            defaultColumnWidth = -1;
        }

        this.worksheet.crlb(a.dbhl(StringTable.avjf(246727024), -1), defaultColumnWidth);
        double num2 = a.dbhn(StringTable.avjf(246727007), -1.0);
        if (num2 > 0.0)
        {
            this.worksheet.DefaultRowHeight = (int)(num2 * 20.0);
        }

        this.worksheet.crle(a.dbhk(StringTable.avjf(246725968), false));
    }

    /// <summary>
    /// Nothing is read unless the protection flag is true. A hex hash such as "1A2B" is parsed into
    /// PasswordHash as 6699, and ushort.Parse throws for non-hex text or values above FFFF. Without
    /// a hash, three strings and an integer defaulting to 1 go to cthb, cthd, cthf and cthh.
    /// </summary>
    private void ReadSheetProtection(SheetElement a)
    {
        if (a.dbhk(StringTable.avjf(247371881), false))
        {
            this.worksheet.Protected = true;
            GemBox.Spreadsheet.WorksheetProtection protectionSettings = this.worksheet.ProtectionSettings;
            string text = a[StringTable.avjf(247438826)];
            if (!string.IsNullOrEmpty(text))
            {
                protectionSettings.PasswordHash = ushort.Parse(text, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
            }
            else
            {
                protectionSettings.cthb(a[StringTable.avjf(246724442)]);
                protectionSettings.cthd(a[StringTable.avjf(247126474)]);
                protectionSettings.cthf(a[StringTable.avjf(247093722)]);
                protectionSettings.cthh(a.dbhl(StringTable.avjf(247093319), 1));
            }

            // Each Allow property is the negation of its attribute, and the attribute defaults
            // differ. A missing attribute makes AllowFormattingCells false but AllowEditingObjects
            // true.
            protectionSettings.AllowEditingObjects = !a.dbhk(StringTable.avjf(246726982), false);
            protectionSettings.AllowEditingScenarios = !a.dbhk(StringTable.avjf(246727096), false);
            protectionSettings.AllowFormattingCells = !a.dbhk(StringTable.avjf(246727080), true);
            protectionSettings.AllowFormattingColumns = !a.dbhk(StringTable.avjf(246727062), true);
            protectionSettings.AllowFormattingRows = !a.dbhk(StringTable.avjf(246727042), true);
            protectionSettings.AllowInsertingColumns = !a.dbhk(StringTable.avjf(246727155), true);
            protectionSettings.AllowInsertingRows = !a.dbhk(StringTable.avjf(246727135), true);
            protectionSettings.AllowInsertingHyperlinks = !a.dbhk(StringTable.avjf(246727116), true);
            protectionSettings.AllowDeletingColumns = !a.dbhk(StringTable.avjf(246726711), true);
            protectionSettings.AllowDeletingRows = !a.dbhk(StringTable.avjf(246726691), true);
            protectionSettings.AllowSelectingLockedCells = !a.dbhk(StringTable.avjf(246726672), false);
            protectionSettings.AllowSorting = !a.dbhk(StringTable.avjf(246726776), true);
            protectionSettings.AllowUsingAutoFilter = !a.dbhk(StringTable.avjf(246684649), true);
            protectionSettings.AllowUsingPivotTableReports = !a.dbhk(StringTable.avjf(246726767), true);
            protectionSettings.AllowSelectingUnlockedCells = !a.dbhk(StringTable.avjf(246726749), false);
        }
    }

    /// <summary>
    /// Each matching child adds a range through AddNew with two attributes. A hex hash goes to
    /// cspr, otherwise three strings and an integer defaulting to 1 go to cspn, cspo, cspp and
    /// cspq, and cspm gets one more attribute in either case.
    /// </summary>
    private static void ReadProtectedRanges(
        SheetElement a, 
        GemBox.Spreadsheet.ProtectedRangeCollection b)
    {
        using (ChildElementEnumerator children = a.dbhc().awfj())
        {
            while (children.MoveNext())
            {
                SheetElement child = children.Current;
                if (child.dbgy() == StringTable.avjf(246726723))
                {
                    GemBox.Spreadsheet.ProtectedRange protectedRange = b.AddNew(child[StringTable.avjf(247220805)], child[StringTable.avjf(246684237)]);
                    string text = child[StringTable.avjf(247438826)];
                    if (!string.IsNullOrEmpty(text))
                    {
                        protectedRange.cspr = ushort.Parse(text, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        protectedRange.cspn = child[StringTable.avjf(246724442)];
                        protectedRange.cspo = child[StringTable.avjf(247126474)];
                        protectedRange.cspp = child[StringTable.avjf(247093722)];
                        protectedRange.cspq = child.dbhl(StringTable.avjf(247093319), 1);
                    }

                    protectedRange.cspm = child[StringTable.avjf(246726828)];
                }
            }
        }
    }

    private void ReadHyperlinks(SheetElement a)
    {
        using (ChildElementEnumerator children = a.dbhc().awfj())
        {
            while (children.MoveNext())
            {
                SheetElement child = children.Current;
                if (child.dbgy() == StringTable.avjf(246726805))
                {
                    this.ReadHyperlink(child);
                }
            }
        }
    }

    /// <summary>
    /// The reference is split at ':'. A single cell, or a range that is merged, gets the hyperlink
    /// only on its first cell; any other range gets it on every cell, so A1:B2 writes four cells. A
    /// relationship id, when present, is resolved through zby() and ambn() to the location, which
    /// makes ApplyHyperlink mark the link external.
    /// </summary>
    private void ReadHyperlink(SheetElement a)
    {
        string[] array = a[StringTable.avjf(247270554)].Split(new char[]
        {
            ':'
        });
        int index;
        int index2;
        GemBox.Spreadsheet.CellRange.PositionToRowColumn(array[0], out index, out index2);
        string text = a[StringTable.avjf(246694451)];
        string text2 = a[StringTable.avjf(247463335)];
        string text3 = a[StringTable.avjf(247408925)];
        string hyperlinkLocation = (text3 == null) ?
            null :
            this.zby()[text3].ambn();
        if (array.Length == 1 || this.worksheet.Cells.GetSubrange(array[0], array[1]).Merged)
        {
            WorksheetReader.ApplyHyperlink(this.worksheet.Cells[index, index2].Hyperlink, hyperlinkLocation, text2, text);
            return;
        }

        GemBox.Spreadsheet.CellRange.PositionToRowColumn(array[1], out int row, out int column);
        for (int i = index; i <= row; i++)
        {
            for (int j = index2; j <= column; j++)
            {
                WorksheetReader.ApplyHyperlink(this.worksheet.Cells[i, j].Hyperlink, hyperlinkLocation, text2, text);
            }
        }
    }

    /// <summary>
    /// ToolTip is overwritten only when one is given. With a location, the link is external and a
    /// non-empty sub-location is added after a table separator. Without a location, a non-empty
    /// sub-location becomes Location, and with neither, Location is left unchanged.
    /// </summary>
    public static void ApplyHyperlink(GemBox.Spreadsheet.SpreadsheetHyperlink hyperlink, string location, string subLocation, string toolTip)
    {
        if (toolTip != null)
        {
            hyperlink.ToolTip = toolTip;
        }

        bool flag = !string.IsNullOrEmpty(subLocation);
        if (location != null)
        {
            hyperlink.Location = location + (flag ? StringTable.avjf(247286560) + subLocation : null);
            hyperlink.IsExternal = true;
            return;
        }

        if (flag)
        {
            hyperlink.Location = subLocation;
        }
    }

    /// <summary>
    /// First-page and even-page objects are replaced with new ones only when their flags are set,
    /// and child text for those pages is ignored when the flag is off. Default-page header and
    /// footer text is read whenever present.
    /// </summary>
    private void ReadHeaderFooter(SheetElement a)
    {
        GemBox.Spreadsheet.SheetHeaderFooter headersFooters = this.worksheet.HeadersFooters;
        headersFooters.AlignWithMargins = a.dbhk(StringTable.avjf(246726789), true);
        headersFooters.ScaleWithDoc = a.dbhk(StringTable.avjf(246726892), true);
        bool flag = a.dbhk(StringTable.avjf(246726875), false);
        bool flag2 = a.dbhk(StringTable.avjf(246726852), false);
        if (flag)
        {
            headersFooters.FirstPage = new GemBox.Spreadsheet.HeaderFooterPage();
        }

        if (flag2)
        {
            headersFooters.EvenPage = new GemBox.Spreadsheet.HeaderFooterPage();
        }

        using (ChildElementEnumerator children = a.dbhc().awfj())
        {
            while (children.MoveNext())
            {
                SheetElement child = children.Current;
                string text = child.dbgy();
                if (text == StringTable.avjf(246727471))
                {
                    if (flag2)
                    {
                        headersFooters.EvenPage.Footer.crxk(child.dbhf());
                    }
                }
                else if (text == StringTable.avjf(246727452))
                {
                    if (flag2)
                    {
                        headersFooters.EvenPage.Header.crxk(child.dbhf());
                    }
                }
                else if (text == StringTable.avjf(246727437))
                {
                    if (flag)
                    {
                        headersFooters.FirstPage.Footer.crxk(child.dbhf());
                    }
                }
                else if (text == StringTable.avjf(246727547))
                {
                    if (flag)
                    {
                        headersFooters.FirstPage.Header.crxk(child.dbhf());
                    }
                }
                else if (text == StringTable.avjf(246727529))
                {
                    headersFooters.DefaultPage.Footer.crxk(child.dbhf());
                }
                else if (text == StringTable.avjf(246727513))
                {
                    headersFooters.DefaultPage.Header.crxk(child.dbhf());
                }
            }
        }
    }

    /// <summary>
    /// The collection is created once per sheet, sized by the count attribute when positive, so the
    /// main element and extension elements add to the same collection. Two unsigned attributes
    /// reach cpoy and cppa only when they parse. The cpow flag is set on every call, so the last
    /// element read decides it.
    /// </summary>
    private void ReadDataValidations(SheetElement a, bool b)
    {
        if (!this.worksheet.crkx())
        {
            int num = a.dbhl(StringTable.avjf(247246488), 0);
            this.worksheet.crky((num > 0) ?
                new GemBox.Spreadsheet.DataValidationCollection(num) :
                new GemBox.Spreadsheet.DataValidationCollection());
        }

        GemBox.Spreadsheet.DataValidationCollection dataValidations = this.worksheet.DataValidations;
        dataValidations.cpow(a.dbhk(StringTable.avjf(246727497), false));
        string text = a[StringTable.avjf(246727602)];
        uint value;
        if (!string.IsNullOrEmpty(text) && uint.TryParse(text, out value))
        {
            dataValidations.cpoy(value);
        }

        string text2 = a[StringTable.avjf(246727588)];
        uint value2;
        if (!string.IsNullOrEmpty(text2) && uint.TryParse(text2, out value2))
        {
            dataValidations.cppa(value2);
        }

        using (ChildElementEnumerator children = a.dbhc().awfj())
        {
            while (children.MoveNext())
            {
                SheetElement child = children.Current;
                if (child.dbgy() == StringTable.avjf(246727574))
                {
                    dataValidations.Add(this.ReadDataValidation(child, b));
                }
            }
        }
    }

    /// <summary>
    /// Missing type, operator, error style and one more attribute fall back to fixed table entries
    /// before conversion, and empty message texts become null before StringConverter.cdfj. Formula
    /// children are converted by ValidationConverter.chrq with the type and the workbook's 1904
    /// flag. An alternate-content child can give Formula1, a child range element overrides the
    /// range attribute, and InCellDropdown is the inverse of the hide attribute.
    /// </summary>
    private GemBox.Spreadsheet.DataValidation ReadDataValidation(SheetElement a, bool b)
    {
        string text = a[StringTable.avjf(247401286)];
        string text2 = a[StringTable.avjf(247421468)];
        string text3 = a[StringTable.avjf(246727555)];
        string text4 = a[StringTable.avjf(246727665)];
        string text5 = a[StringTable.avjf(246727650)];
        string text6 = a[StringTable.avjf(246727635)];
        string text7 = a[StringTable.avjf(247311249)];
        string text8 = a[StringTable.avjf(246727616)];
        string ranges = a[StringTable.avjf(246684237)];
        bool ignoreBlank = a.dbhk(StringTable.avjf(246727218), false);
        bool hideDropDown = a.dbhk(StringTable.avjf(246727203), false);
        bool showInputMessage = a.dbhk(StringTable.avjf(246727182), false);
        bool showErrorAlert = a.dbhk(StringTable.avjf(246727289), false);
        GemBox.Spreadsheet.DataValidationType dataValidationType = ValidationConverter.kof.chrw(!string.IsNullOrEmpty(text) ? text : StringTable.avjf(247286035));
        object formula1 = null;
        object formula2 = null;
        using (ChildElementEnumerator children = a.dbhc().awfj())
        {
            while (children.MoveNext())
            {
                SheetElement child = children.Current;
                string text9 = child.dbgy();
                if (text9 == StringTable.avjf(246727264))
                {
                    formula1 = ValidationConverter.chrq(StringConverter.cdfj(this.GetFormulaText(child, b)), dataValidationType, this.worksheet.Parent.Use1904DateSystem);
                }
                else if (text9 == StringTable.avjf(246727251))
                {
                    formula2 = ValidationConverter.chrq(StringConverter.cdfj(this.GetFormulaText(child, b)), dataValidationType, this.worksheet.Parent.Use1904DateSystem);
                }
                else if (text9 == StringTable.avjf(247177603))
                {
                    formula1 = this.ReadChoiceFormula(child, b);
                }
                else if (text9 == StringTable.avjf(246684237))
                {
                    ranges = child.dbhf();
                }
            }
        }

        GemBox.Spreadsheet.DataValidation dataValidation = new GemBox.Spreadsheet.DataValidation(ValidationConverter.chrm(ranges, this.worksheet))
        {
            Type = dataValidationType,
            Operator = ValidationConverter.koe.chru(!string.IsNullOrEmpty(text2) ? text2 : StringTable.avjf(247174431))
        };
        dataValidation.IgnoreBlank = ignoreBlank;
        dataValidation.InCellDropdown = !hideDropDown;
        dataValidation.ShowInputMessage = showInputMessage;
        dataValidation.InputMessageTitle = StringConverter.cdfj(!string.IsNullOrEmpty(text3) ? text3 : null);
        dataValidation.InputMessage = StringConverter.cdfj(!string.IsNullOrEmpty(text4) ? text4 : null);
        dataValidation.ShowErrorAlert = showErrorAlert;
        dataValidation.ErrorStyle = ValidationConverter.kog.chry(!string.IsNullOrEmpty(text5) ? text5 : StringTable.avjf(247176554));
        dataValidation.ErrorTitle = StringConverter.cdfj(!string.IsNullOrEmpty(text6) ? text6 : null);
        dataValidation.ErrorMessage = StringConverter.cdfj(!string.IsNullOrEmpty(text7) ? text7 : null);
        dataValidation.cpoq(ValidationConverter.koh.chsa(!string.IsNullOrEmpty(text8) ? text8 : StringTable.avjf(247176677)));
        GemBox.Spreadsheet.DataValidation dataValidation2 = dataValidation;
        // A formula that was not found leaves the property at the value the DataValidation
        // constructor gave it.
        if (formula1 != null)
        {
            dataValidation2.Formula1 = formula1;
        }

        if (formula2 != null)
        {
            dataValidation2.Formula2 = formula2;
        }

        return dataValidation2;
    }

    /// <summary>
    /// With b true, the text of the first nested formula child is returned. If there is no such
    /// child, or b is false, the element's own text is used.
    /// </summary>
    private string GetFormulaText(SheetElement a, bool b)
    {
        if (b)
        {
            using (ChildElementEnumerator children = a.dbhc().awfj())
            {
                while (children.MoveNext())
                {
                    SheetElement child = children.Current;
                    if (child.dbgy() == StringTable.avjf(247227740))
                    {
                        return child.dbhf();
                    }
                }
            }
        }

        return a.dbhf();
    }

    /// <summary>
    /// Only the first choice child is considered, and in ReadChoiceFormulaValue only its first
    /// formula child. If either is missing, null is returned and Formula1 keeps its earlier value.
    /// </summary>
    private object ReadChoiceFormula(SheetElement a, bool b)
    {
        using (ChildElementEnumerator children = a.dbhc().awfj())
        {
            while (children.MoveNext())
            {
                SheetElement child = children.Current;
                if (child.dbgy() == StringTable.avjf(247123422))
                {
                    return this.ReadChoiceFormulaValue(child, b);
                }
            }
        }

        return null;
    }

    private object ReadChoiceFormulaValue(SheetElement a, bool b)
    {
        using (ChildElementEnumerator children = a.dbhc().awfj())
        {
            while (children.MoveNext())
            {
                SheetElement child = children.Current;
                if (child.dbgy() == StringTable.avjf(247434904))
                {
                    return ValidationConverter.chrs(StringConverter.cdfj(this.GetFormulaText(child, b)));
                }
            }
        }

        return null;
    }

    /// <summary>
    /// The direction comes from the element name. Breaks are read until the count attribute is
    /// reached and extra children are ignored; a missing count defaults to 0, so no break is read.
    /// </summary>
    private void ReadPageBreaks(SheetElement a)
    {
        bool horizontal = a.dbgy() == StringTable.avjf(246725551);
        int count = a.dbhl(StringTable.avjf(247246488), 0);
        int read = 0;
        using (ChildElementEnumerator children = a.dbhc().awfj())
        {
            while (children.MoveNext())
            {
                SheetElement child = children.Current;
                if (child.dbgy() == StringTable.avjf(246727234))
                {
                    if (read >= count)
                    {
                        return;
                    }

                    this.ReadPageBreak(child, horizontal);
                    read++;
                }
            }
        }
    }

    /// <summary>
    /// Three integer attributes default to 0 and are passed to AddPageBreak as index, first and
    /// last.
    /// </summary>
    private void ReadPageBreak(SheetElement a, bool b)
    {
        int value = a.dbhl(StringTable.avjf(247408925), 0);
        int value2 = a.dbhl(StringTable.avjf(247248973), 0);
        int value3 = a.dbhl(StringTable.avjf(247046575), 0);
        WorksheetReader.AddPageBreak(this.worksheet, value, value2, value3, b);
    }

    /// <summary>
    /// Clamps the index to 1048575 for horizontal breaks and 16383 for vertical ones, and last to
    /// the other limit. With first and last both 0 a plain break is added, otherwise a ranged one;
    /// a horizontal break from 0 to 20000 is stored with last 16383.
    /// </summary>
    public static void AddPageBreak(GemBox.Spreadsheet.ExcelWorksheet worksheet, int index, int first, int last, bool horizontal)
    {
        int num = horizontal ?
            1048575 :
            16383;
        index = Math.Min(index, num);
        if (first != 0 || last != 0)
        {
            int num2;
            if (horizontal)
            {
                num2 = 16383;
            }
            else
            {
                num2 = 1048575;
            }

            last = Math.Min(last, num2);
            if (horizontal)
            {
                worksheet.HorizontalPageBreaks.Add(index, first, last);
                return;
            }

            worksheet.VerticalPageBreaks.Add(index, first, last);
            return;
        }
        else
        {
            if (horizontal)
            {
                worksheet.HorizontalPageBreaks.Add(index);
                return;
            }

            worksheet.VerticalPageBreaks.Add(index);
            return;
        }
    }

    private void ReadIgnoredErrors(SheetElement a)
    {
        using (ChildElementEnumerator children = a.dbhc().awfj())
        {
            while (children.MoveNext())
            {
                SheetElement child = children.Current;
                if (child.dbgy() == StringTable.avjf(246727352))
                {
                    this.worksheet.IgnoredErrors.Add(child[StringTable.avjf(246684237)], WorksheetReader.ReadIgnoredErrorTypes(child));
                }
            }
        }
    }

    /// <summary>
    /// Combines one flag for each of the nine attributes that is true. If none is true, the result
    /// is IgnoredErrorTypes.None.
    /// </summary>
    private static GemBox.Spreadsheet.IgnoredErrorTypes ReadIgnoredErrorTypes(SheetElement a)
    {
        GemBox.Spreadsheet.IgnoredErrorTypes ignoredErrorTypes = GemBox.Spreadsheet.IgnoredErrorTypes.None;
        if (a.dbhk(StringTable.avjf(246727335), false))
        {
            ignoredErrorTypes |= GemBox.Spreadsheet.IgnoredErrorTypes.EvaluationError;
        }

        if (a.dbhk(StringTable.avjf(246727319), false))
        {
            ignoredErrorTypes |= GemBox.Spreadsheet.IgnoredErrorTypes.TwoDigitTextYear;
        }

        if (a.dbhk(StringTable.avjf(246727422), false))
        {
            ignoredErrorTypes |= GemBox.Spreadsheet.IgnoredErrorTypes.NumberStoredAsText;
        }

        if (a.dbhk(StringTable.avjf(247370687), false))
        {
            ignoredErrorTypes |= GemBox.Spreadsheet.IgnoredErrorTypes.Formula;
        }

        if (a.dbhk(StringTable.avjf(246727399), false))
        {
            ignoredErrorTypes |= GemBox.Spreadsheet.IgnoredErrorTypes.FormulaRange;
        }

        if (a.dbhk(StringTable.avjf(246727378), false))
        {
            ignoredErrorTypes |= GemBox.Spreadsheet.IgnoredErrorTypes.UnlockedFormula;
        }

        if (a.dbhk(StringTable.avjf(246727996), false))
        {
            ignoredErrorTypes |= GemBox.Spreadsheet.IgnoredErrorTypes.EmptyCellReference;
        }

        if (a.dbhk(StringTable.avjf(246727973), false))
        {
            ignoredErrorTypes |= GemBox.Spreadsheet.IgnoredErrorTypes.ListDataValidation;
        }

        if (a.dbhk(StringTable.avjf(246727946), false))
        {
            ignoredErrorTypes |= GemBox.Spreadsheet.IgnoredErrorTypes.CalculatedColumn;
        }

        return ignoredErrorTypes;
    }

    /// <summary>
    /// Splits a formula into a list that alternates text and int[] references, starting with text,
    /// which ShiftSharedFormula relies on. State 0 copies punctuation, state 1 collects a word of
    /// letters, digits, '$' and '_', and state 2 copies a quoted string verbatim. "A1+B2" gives "",
    /// A1's indexes, "+", B2's indexes. Both builders come from StringBuilderPool and are returned
    /// in finally.
    /// </summary>
    private List<object> TokenizeSharedFormula(string a)
    {
        StringBuilder text = StringBuilderPool.cjbk(16);
        StringBuilder token = StringBuilderPool.cjbk(16);
        try
        {
            List<object> list = new List<object>();
            int state = 0;
            foreach (char c in a)
            {
                switch (state)
                {
                    case 0:
                        if (char.IsLetterOrDigit(c) || c == '$' || c == '_')
                        {
                            state = 1;
                            token = new StringBuilder();
                            token.Append(c);
                        }
                        else if (c == '"')
                        {
                            text.Append(c);
                            state = 2;
                        }
                        else
                        {
                            text.Append(c);
                        }

                        break;
                    case 1:
                        if (char.IsLetterOrDigit(c) || c == '$' || c == '_')
                        {
                            token.Append(c);
                        }
                        else if (c == '(')
                        {
                            // A word followed by '(' is a function name and is copied as text
                            // without reference parsing.
                            text.Append(token.ToString());
                            text.Append(c);
                            state = 0;
                        }
                        else
                        {
                            string name = token.ToString();
                            string columnPrefix;
                            string rowPrefix;
                            int[] reference = this.ParseReference(name, out columnPrefix, out rowPrefix);
                            if (reference == null)
                            {
                                text.Append(name);
                            }
                            else if (reference.Any(t => t < 0) && c != ':' && text[text.Length - 1] != ':' && columnPrefix == null && rowPrefix == null)
                            {
                                text.Append(name);
                            }
                            else
                            {
                                if (columnPrefix != null)
                                {
                                    text.Append(columnPrefix);
                                }

                                list.Add(text.ToString());
                                list.Add(reference);
                                text = new StringBuilder();
                                if (rowPrefix != null)
                                {
                                    text.Append(rowPrefix);
                                }
                            }

                            text.Append(c);
                            state = 0;
                        }

                        break;
                    case 2:
                        text.Append(c);
                        if (c == '"')
                        {
                            state = 0;
                        }

                        break;
                }
            }

            // A word still open at the end is handled the same way, but with no following
            // character. A row prefix is then added as the final text piece.
            if (state == 1)
            {
                string name = token.ToString();
                string columnPrefix;
                string rowPrefix;
                int[] reference = this.ParseReference(name, out columnPrefix, out rowPrefix);

                if (reference == null || (reference.Any(t => t < 0) && text[text.Length - 1] != ':' && columnPrefix == null && rowPrefix == null))
                {
                    text.Append(name);
                    list.Add(text.ToString());
                }
                else
                {
                    if (columnPrefix != null)
                    {
                        text.Append(columnPrefix);
                    }

                    list.Add(text.ToString());
                    list.Add(reference);
                    if (rowPrefix != null)
                    {
                        list.Add(rowPrefix);
                    }
                }
            }
            else
            {
                list.Add(text.ToString());
            }

            return list;
        }
        finally
        {
            StringBuilderPool.cjbl(token);
            StringBuilderPool.cjbl(text);
        }
    }

    /// <summary>
    /// Reads an optional '$', letters as the column, an optional '$', then digits as the row; any
    /// other character in the row part returns null. Defined names, words with neither part and
    /// fully absolute references such as $B$2 return null and stay text. The result is {row index,
    /// column index} with -1 for an absent or absolute part.
    /// </summary>
    private int[] ParseReference(
        string a, 
        out string b, 
        out string c)
    {
        b = null;
        c = null;
        if (this.IsDefinedName(a))
        {
            return null;
        }

        int state = 0;
        string column = string.Empty;
        string row = string.Empty;
        bool rowAbsolute = false;
        bool columnAbsolute = false;
        foreach (char ch in a)
        {
            if (state == 0)
            {
                state = 1;
                if (ch == '$')
                {
                    columnAbsolute = true;
                    continue;
                }
            }

            if (state == 1)
            {
                if (char.IsLetter(ch))
                {
                    column += ch.ToString();
                    continue;
                }

                state = 2;
            }

            if (state == 2)
            {
                state = 3;
                if (ch == '$')
                {
                    rowAbsolute = true;
                    continue;
                }
            }

            if (state == 3)
            {
                if (!char.IsDigit(ch))
                {
                    return null;
                }

                row += ch.ToString();
            }
        }

        if ((string.IsNullOrEmpty(row) && string.IsNullOrEmpty(column)) || (rowAbsolute && columnAbsolute))
        {
            return null;
        }

        int[] array = new int[]
        {
            -1,
            -1
        };

        // An absolute part goes out through c (row) or b (column) as a table prefix plus its name.
        // So B2 fills both indexes with null prefixes, while $B2 fills only the row index and sets
        // b. An exception while converting a name returns null.
        if (!string.IsNullOrEmpty(row))
        {
            try
            {
                if (rowAbsolute)
                {
                    c = StringTable.avjf(247378224) + row;
                }
                else
                {
                    array[0] = GemBox.Spreadsheet.ExcelRowCollection.RowNameToIndex(row);
                }
            }
            catch
            {
                return null;
            }
        }

        if (!string.IsNullOrEmpty(column))
        {
            try
            {
                if (columnAbsolute)
                {
                    b = StringTable.avjf(247378224) + column;
                }
                else
                {
                    array[1] = GemBox.Spreadsheet.ExcelColumnCollection.ColumnNameToIndex(column);
                }
            }
            catch
            {
                return null;
            }
        }

        return array;
    }

    /// <summary>
    /// Even positions are copied text, and odd positions are {row, column} arrays whose present
    /// indexes are moved by the offset between the target cell and the master, column written
    /// before row. A master at row 0, column 0 holding {0, 1}, shifted to row 2, column 0, writes
    /// ColumnIndexToName(1) then RowIndexToName(2).
    /// </summary>
    private static string ShiftSharedFormula(WorksheetReader.CachedFormula a, int b, int c)
    {
        int baseRow = a.GetRow();
        int baseColumn = a.GetColumn();
        List<object> tokens = a.GetTokens();
        StringBuilder stringBuilder = new StringBuilder();
        for (int i = 0; i < tokens.Count; i++)
        {
            if (i % 2 == 0)
            {
                stringBuilder.Append((string)tokens[i]);
            }
            else
            {
                int[] array = (int[])tokens[i];
                if (array[1] != -1)
                {
                    stringBuilder.Append(GemBox.Spreadsheet.ExcelColumnCollection.ColumnIndexToName(array[1] + c - baseColumn));
                }

                if (array[0] != -1)
                {
                    stringBuilder.Append(GemBox.Spreadsheet.ExcelRowCollection.RowIndexToName(array[0] + b - baseRow));
                }
            }
        }

        return stringBuilder.ToString();
    }

    /// <summary>
    /// Compares exactly and case-sensitively against each workbook DefinedName, scanning the whole
    /// list again for every word.
    /// </summary>
    private bool IsDefinedName(string a)
    {
        foreach (GemBox.Spreadsheet.DefinedName definedName in this.worksheet.Parent.DefinedNames)
        {
            if (definedName.Name == a)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// One FormulaParser is created on first use and kept. For later cells, bsgd and bsgb rebind it
    /// to the current cell before parsing. Any exception while parsing becomes a null result. If
    /// cujd rejects the result, the original text b is returned unchanged; otherwise the table
    /// prefix plus the parser's text form is returned.
    /// </summary>
    private string ParseFormula(GemBox.Spreadsheet.ExcelCell a, string b)
    {
        if (this.formulaParser == null)
        {
            FormulaParser parser = new FormulaParser(a, null);
            parser.bsgn(this.zbw().cuic());
            this.formulaParser = parser;
        }
        else
        {
            this.formulaParser.bsgd(a);
            this.formulaParser.bsgb(a);
        }

        IFormulaArgument result;
        try
        {
            result = this.formulaParser.oti().__n698fbb6b4341a982720d605b(b, this.formulaParser);
        }
        catch
        {
            result = null;
        }

        if (!dje_z4HB42QXE27QP34MERREXT3CSYR2V8DM77LWJUWCFT2MDJDA_ejd.cujd(result))
        {
            return b;
        }

        return StringTable.avjf(247384845) + result.__ned7fdd2b4a885db6202326e5(false);
    }

    /// <summary>
    /// Handles names ReadWorksheet does not dispatch itself. The controls element goes to
    /// ReadControls, a set of names is kept as cache entries under zca(), and alternate content is
    /// parsed again from its XML. When ReadAlternateContent reports that not everything was handled
    /// and zca() is true, zcd is called with that XML.
    /// </summary>
    private void ReadOtherElement(SheetElement a)
    {
        string text = a.dbgy();
        if (text == null)
        {
            return;
        }

        if (text == StringTable.avjf(246728053))
        {
            this.ReadControls(a);
        }
        else if (text == StringTable.avjf(246684649) ||
            text == StringTable.avjf(246725594) ||
            text == StringTable.avjf(246725272) ||
            text == StringTable.avjf(246684338) ||
            text == StringTable.avjf(246727096))
        {
            if (!this.zca())
            {
                return;
            }

            this.cache.aewb()[a.dbgy()] = this.zcd(a.dbhd());
        }
        else if (text == StringTable.avjf(247177603))
        {
            // The element's XML is parsed into a separate SheetElement, and amlc() is called on
            // the reader before ReadAlternateContent walks it.
            string xml = a.dbhd();
            using (ArchiveReader reader = new ArchiveReader(xml, false))
            {
                SheetElement root = new SheetElement(reader);
                reader.amlc();
                bool handled = this.ReadAlternateContent(root);
                if (this.zca() && !handled)
                {
                    this.zcd(xml);
                }
            }
        }
    }

    /// <summary>
    /// Collects control names for this sheet by running CollectControlNames on a new parse of the
    /// XML. Under zca(), it then stores the zcd result for that XML with aewe.
    /// </summary>
    private void ReadControls(SheetElement a)
    {
        string text = a.dbhd();
        SheetElement.dbhs(text, new Action<SheetElement>(this.CollectControlNames));
        if (this.zca())
        {
            this.cache.aewe(this.zcd(text));
        }
    }

    /// <summary>
    /// Returns true only when every child is a choice element and every item inside them is either
    /// a controls element or a legacy drawing reference. Any other element clears the result, but
    /// reading goes on. The controls are three element levels below the controls item, and each one
    /// goes to ReadControl. A legacy drawing id found here replaces one set earlier.
    /// </summary>
    private bool ReadAlternateContent(SheetElement a)
    {
        bool result = true;
        using (ChildElementEnumerator children = a.dbhc().awfj())
        {
            while (children.MoveNext())
            {
                SheetElement child = children.Current;
                if (child.dbgy() != StringTable.avjf(247123422))
                {
                    result = false;
                    continue;
                }

                using (ChildElementEnumerator items = child.dbhc().awfj())
                {
                    while (items.MoveNext())
                    {
                        SheetElement item = items.Current;
                        string text = item.dbgy();
                        if (text == StringTable.avjf(246728053))
                        {
                            using (ChildElementEnumerator level1 = item.dbhc().awfj())
                            {
                                while (level1.MoveNext())
                                {
                                    using (ChildElementEnumerator level2 = level1.Current.dbhc().awfj())
                                    {
                                        while (level2.MoveNext())
                                        {
                                            using (ChildElementEnumerator level3 = level2.Current.dbhc().awfj())
                                            {
                                                while (level3.MoveNext())
                                                {
                                                    this.ReadControl(level3.Current);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        else if (text == StringTable.avjf(246725120))
                        {
                            this.legacyDrawingId = item[StringTable.avjf(247408925)];
                        }
                        else
                        {
                            result = false;
                        }
                    }
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Both flags true give MoveAndSize and only the first gives Move; with the first false the
    /// mode is FreeFloating whatever the second says. From and to anchors come from ieh.bspr, and a
    /// missing one stays null.
    /// </summary>
    private GemBox.Spreadsheet.ExcelDrawingPosition ReadControlAnchor(SheetElement a)
    {
        bool flag = a.dbhk(StringTable.avjf(246728036), false);
        bool flag2 = a.dbhk(StringTable.avjf(246728016), false);
        PositioningMode mode;
        if (flag && flag2)
        {
            mode = PositioningMode.MoveAndSize;
        }
        else if (flag)
        {
            mode = PositioningMode.Move;
        }
        else
        {
            mode = PositioningMode.FreeFloating;
        }

        GemBox.Spreadsheet.AnchorCell from = null;
        GemBox.Spreadsheet.AnchorCell to = null;
        using (ChildElementEnumerator children = a.dbhc().awfj())
        {
            while (children.MoveNext())
            {
                SheetElement child = children.Current;
                string text = child.dbgy();
                if (text == StringTable.avjf(246693868))
                {
                    from = ieh.bspr(child, this.worksheet);
                }
                else if (text == StringTable.avjf(247459942))
                {
                    to = ieh.bspr(child, this.worksheet);
                }
            }
        }

        return new GemBox.Spreadsheet.ExcelDrawingPosition(this.worksheet, from, to)
        {
            Mode = mode
        };
    }

    /// <summary>
    /// Each part child's XML is parsed again with ReadTablePart as callback. loadedTable is cleared
    /// first, so when no table results, whether from no part, no name or crh.akkx returning null,
    /// the XML is kept in the cache through aewk. This is not gated by zca().
    /// </summary>
    private void ReadTableParts(SheetElement a)
    {
        using (ChildElementEnumerator children = a.dbhc().awfj())
        {
            while (children.MoveNext())
            {
                SheetElement child = children.Current;
                if (child.dbgy() == StringTable.avjf(246728124))
                {
                    string text = child.dbhd();
                    this.loadedTable = null;
                    SheetElement.dbhs(text, new Action<SheetElement>(this.ReadTablePart));
                    if (this.loadedTable == null)
                    {
                        this.cache.aewk(this.zcd(text));
                    }
                }
            }
        }
    }

    private void ReadTablePart(SheetElement a)
    {
        PackagePart part = this.zby()[a[StringTable.avjf(247408925)]];
        if (part == null)
        {
            return;
        }

        string text = part.ambt()?.__nf3ef21ebf1fcc2e19799d754();
        if (text == null)
        {
            return;
        }

        this.loadedTable = crh.akkx(text, this.zbw(), this.worksheet);
    }

    private void ReadOleObjects(SheetElement a)
    {
        using (ChildElementEnumerator children = a.dbhc().awfj())
        {
            while (children.MoveNext())
            {
                SheetElement child = children.Current;
                string text = child.dbgy();
                if (text == StringTable.avjf(246728108))
                {
                    this.ReadOleObject(child);
                }
                else if (text == StringTable.avjf(247177603))
                {
                    this.ReadOleObjectAlternateContent(child);
                }
            }
        }
    }

    /// <summary>
    /// Builds one embedded object from attributes in any order. Data part ids load its data, and a
    /// link, ProgId, icon and update attribute set those values. A shape id adopts the matching
    /// picture and removes that picture and the matching shape from the sheet. The first properties
    /// child can then supply a picture and an anchor, and the object is added to EmbeddedObjects at
    /// its position.
    /// </summary>
    private void ReadOleObject(SheetElement a)
    {
        GemBox.Spreadsheet.ExcelEmbeddedObject excelEmbeddedObject = new GemBox.Spreadsheet.ExcelEmbeddedObject();
        ArchiveReader.czo attributes = a.dbhb().amlj();
        try
        {
            while (attributes.MoveNext())
            {
                KeyValuePair<string, string> keyValuePair = attributes.Current;
                string key = keyValuePair.Key;
                if (key == null)
                {
                    continue;
                }

                if (key == StringTable.avjf(247408925) || key == StringTable.avjf(246691752))
                {
                    PackagePart part = this.zby()[keyValuePair.Value];
                    if (part == null)
                    {
                        continue;
                    }

                    // ProgId is saved before SetData and put back afterwards when it was already
                    // set, so a ProgId attribute read earlier survives.
                    string progId = excelEmbeddedObject.ProgId;
                    string partName = part.ambt().__nf3ef21ebf1fcc2e19799d754();
                    Stream stream = this.zbw().cuin(partName, false);
                    excelEmbeddedObject.SetData(stream, partName, this.zbw().cuja(partName));
                    excelEmbeddedObject.ProgId = (progId ?? excelEmbeddedObject.ProgId);
                    // The part name is recorded in zbw().cuhl(), as ReadCustomProperties does for
                    // its parts.
                    this.zbw().cuhl().Add(partName);
                }
                else if (key == StringTable.avjf(247420650))
                {
                    // For a link like "[2]!Data", the separator is at 3 and the index is 2. If the
                    // workbook's Links.cteq() map holds index 2, the link becomes that target with
                    // item "Data"; otherwise the raw link set first stays.
                    string link = keyValuePair.Value;
                    excelEmbeddedObject.SetLink(link, null, null);
                    int separator = link.IndexOf('!');
                    int linkIndex;
                    string target;
                    if (separator != -1 && link.Length > 2 && link[0] == '[' && link[separator - 1] == ']' && int.TryParse(link.Substring(1, separator - 2), out linkIndex) && this.worksheet.Parent.Links.cteq().TryGetValue(linkIndex, out target))
                    {
                        excelEmbeddedObject.SetLink(target, link.Substring(separator + 1), null);
                    }
                }
                else if (key == StringTable.avjf(246702614))
                {
                    excelEmbeddedObject.ProgId = keyValuePair.Value;
                }
                else if (key == StringTable.avjf(246728092))
                {
                    // ShowAsIcon is true only for one table value. UpdateMode is OnCall for one
                    // table value and Always for any other.
                    excelEmbeddedObject.ShowAsIcon = (keyValuePair.Value == StringTable.avjf(246728191));
                }
                else if (key == StringTable.avjf(246728079))
                {
                    excelEmbeddedObject.UpdateMode = ((keyValuePair.Value == StringTable.avjf(246728171)) ? GemBox.Spreadsheet.OleUpdateMode.OnCall : GemBox.Spreadsheet.OleUpdateMode.Always);
                }
                else if (key == StringTable.avjf(246726951))
                {
                    // The id is stored with cqqm and compared through cqql() with each picture's
                    // ddyz or cram() key. A matching picture gives its position and ddyk to the
                    // object and is removed from Pictures. The parsed number is compared with
                    // shape Metadata.Id to remove the matching shape.
                    excelEmbeddedObject.cqqm(keyValuePair.Value);
                    int shapeId;
                    int.TryParse(keyValuePair.Value, out shapeId);
                    GemBox.Spreadsheet.ExcelPicture excelPicture = this.worksheet.Pictures.FirstOrDefault((GemBox.Spreadsheet.ExcelPicture t) => (t.ddyz ?? t.cram()) == excelEmbeddedObject.cqql());

                    if (excelPicture != null)
                    {
                        excelEmbeddedObject.Picture = excelPicture;
                        excelEmbeddedObject.cqnr(excelPicture.Position);
                        excelEmbeddedObject.ddyk = excelPicture.ddyk;
                        this.worksheet.Pictures.Remove(excelPicture);
                    }

                    GemBox.Spreadsheet.ExcelShape excelShape = this.worksheet.Shapes.FirstOrDefault((GemBox.Spreadsheet.ExcelShape t) => t.Metadata != null && t.Metadata.Id == shapeId);
                    if (excelShape != null)
                    {
                        this.worksheet.Shapes.Remove(excelShape);
                    }
                }
            }
        }
        finally
        {
            attributes.Dispose();
        }

        using (ChildElementEnumerator children = a.dbhc().awfj())
        {
            while (children.MoveNext())
            {
                SheetElement child = children.Current;
                if (child.dbgy() == StringTable.avjf(246728146))
                {
                    excelEmbeddedObject.cqqw(child.dbhk(StringTable.avjf(246728133), false));
                    // A picture or position is loaded here only when no picture was adopted from
                    // the shape id, and the position comes from the first anchor child. The loop
                    // stops after the first matching child.
                    if (excelEmbeddedObject.Picture == null)
                    {
                        PackagePart picturePart = this.zby()[child[StringTable.avjf(247408925)]];
                        if (picturePart != null)
                        {
                            GemBox.Spreadsheet.ExcelPictureFormat excelPictureFormat;
                            MemoryStream stream = this.zbw().cuix(picturePart, out excelPictureFormat);
                            excelEmbeddedObject.Picture = new GemBox.Spreadsheet.ExcelPicture((bto)new cqk(stream), excelPictureFormat);
                        }

                        using (ChildElementEnumerator anchors = child.dbhc().awfj())
                        {
                            while (anchors.MoveNext())
                            {
                                SheetElement anchor = anchors.Current;
                                if (anchor.dbgy() == StringTable.avjf(246697011))
                                {
                                    excelEmbeddedObject.cqnr(this.ReadObjectAnchor(anchor));
                                    break;
                                }
                            }
                        }
                    }

                    break;
                }
            }
        }

        ((bbn)this.worksheet.EmbeddedObjects).__na59732fb3ff17064c7e61c3c(excelEmbeddedObject, excelEmbeddedObject.Position, true);
    }

    /// <summary>
    /// Uses the same mode and anchor rules as ReadControlAnchor.
    /// </summary>
    private GemBox.Spreadsheet.ExcelDrawingPosition ReadObjectAnchor(SheetElement a)
    {
        PositioningMode mode = (!a.dbhk(StringTable.avjf(246728036), false)) ?
            PositioningMode.FreeFloating :
            (a.dbhk(StringTable.avjf(246728016), false) ?
            PositioningMode.MoveAndSize :
            PositioningMode.Move);
        GemBox.Spreadsheet.AnchorCell from = null;
        GemBox.Spreadsheet.AnchorCell to = null;
        using (ChildElementEnumerator children = a.dbhc().awfj())
        {
            while (children.MoveNext())
            {
                SheetElement child = children.Current;
                string text = child.dbgy();
                if (text == StringTable.avjf(246693868))
                {
                    from = ieh.bspr(child, this.worksheet);
                }
                else if (text == StringTable.avjf(247459942))
                {
                    to = ieh.bspr(child, this.worksheet);
                }
            }
        }

        return new GemBox.Spreadsheet.ExcelDrawingPosition(this.worksheet, from, to)
        {
            Mode = mode
        };
    }

    /// <summary>
    /// Only the first choice child is read, and in ReadOleObjectChoice only its first object
    /// element; any other children are ignored.
    /// </summary>
    private void ReadOleObjectAlternateContent(SheetElement a)
    {
        using (ChildElementEnumerator children = a.dbhc().awfj())
        {
            while (children.MoveNext())
            {
                SheetElement child = children.Current;
                if (child.dbgy() == StringTable.avjf(247123422))
                {
                    this.ReadOleObjectChoice(child);
                    return;
                }
            }
        }
    }

    private void ReadOleObjectChoice(SheetElement a)
    {
        using (ChildElementEnumerator children = a.dbhc().awfj())
        {
            while (children.MoveNext())
            {
                SheetElement child = children.Current;
                if (child.dbgy() == StringTable.avjf(246728108))
                {
                    this.ReadOleObject(child);
                    return;
                }
            }
        }
    }

    /// <summary>
    /// Each matching child names a part by id. The whole stream is read as UTF-16 text
    /// (Encoding.Unicode) and added under the child's name attribute, and the part name is recorded
    /// in zbw().cuhl().
    /// </summary>
    private void ReadCustomProperties(SheetElement a)
    {
        using (ChildElementEnumerator children = a.dbhc().awfj())
        {
            while (children.MoveNext())
            {
                SheetElement child = children.Current;
                if (child.dbgy() == StringTable.avjf(246727739))
                {
                    string text = this.zby()[child[StringTable.avjf(247408925)]].ambt().__nf3ef21ebf1fcc2e19799d754();
                    using (Stream stream = this.zbw().cuin(text, true))
                    {
                        using (StreamReader streamReader = new StreamReader(stream, Encoding.Unicode))
                        {
                            this.zbw().cuhl().Add(text);
                            string key = child[StringTable.avjf(247220805)];
                            string value = streamReader.ReadToEnd();
                            this.worksheet.CustomProperties.Add(key, value);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Shared by rows and columns. The outline level defaults to 0, and both flags default to
    /// false.
    /// </summary>
    private static void ReadOutlineAttributes(
        SheetElement a, 
        out int b, 
        out bool c, 
        out bool d)
    {
        b = a.dbhl(StringTable.avjf(246727722), 0);
        c = a.dbhk(StringTable.avjf(246727705), false);
        d = a.dbhk(StringTable.avjf(247376476), false);
    }

    /// <summary>
    /// The action code is kept in zbw(), so SpreadsheetInfo.csya is asked only while the code is 0.
    /// ContinueAsTrial maps to 3 and installs the Random used for trialCountdown, Stop maps to 2,
    /// and ThrowException to 1. Any other action leaves 0, so the question repeats on the next cell
    /// and ReadCell's switch does nothing.
    /// </summary>
    private int GetFreeLimitAction()
    {
        if (this.zbw().cuho() == 0)
        {
            switch (GemBox.Spreadsheet.SpreadsheetInfo.csya(this.worksheet.Parent))
            {
                case GemBox.Spreadsheet.FreeLimitReachedAction.ContinueAsTrial:
                    this.zbw().cuhp(3);
                    this.zbw().cuhr(new Random());
                    break;
                case GemBox.Spreadsheet.FreeLimitReachedAction.Stop:
                    this.zbw().cuhp(2);
                    break;
                case GemBox.Spreadsheet.FreeLimitReachedAction.ThrowException:
                    this.zbw().cuhp(1);
                    break;
            }
        }

        return this.zbw().cuho();
    }

    /// <summary>
    /// Finds controls under alternate-content and choice elements. On first use it creates this
    /// sheet's HashSet in zbw().cuig(), then adds each control's name attribute, so duplicate names
    /// are stored once.
    /// </summary>
    private void CollectControlNames(SheetElement a)
    {
        using (ChildElementEnumerator children = a.dbhc().awfj())
        {
            while (children.MoveNext())
            {
                SheetElement child = children.Current;
                if (child.dbgy() == StringTable.avjf(247177603))
                {
                    using (ChildElementEnumerator choices = child.dbhc().awfj())
                    {
                        while (choices.MoveNext())
                        {
                            SheetElement choice = choices.Current;
                            if (choice.dbgy() == StringTable.avjf(247123422))
                            {
                                using (ChildElementEnumerator controls = choice.dbhc().awfj())
                                {
                                    while (controls.MoveNext())
                                    {
                                        SheetElement control = controls.Current;
                                        if (control.dbgy() == StringTable.avjf(247422707))
                                        {
                                            if (!this.zbw().cuig().ContainsKey(this.worksheet))
                                            {
                                                this.zbw().cuig()[this.worksheet] = new HashSet<string>();
                                            }

                                            this.zbw().cuig()[this.worksheet].Add(control[StringTable.avjf(246726951)]);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Master of a shared formula group: the master cell's row and column and its token list, which
    /// ShiftSharedFormula offsets against a follower's position.
    /// </summary>
    public sealed class CachedFormula
    {
        private int row;

        private int column;

        private List<object> tokens;

        public int GetRow()
        {
            return this.row;
        }

        public void SetRow(int a)
        {
            this.row = a;
        }

        public int GetColumn()
        {
            return this.column;
        }

        public void SetColumn(int a)
        {
            this.column = a;
        }

        public List<object> GetTokens()
        {
            return this.tokens;
        }

        public void SetTokens(List<object> a)
        {
            this.tokens = a;
        }
    }

    private sealed partial class FormControlGroup
    {
        /// <summary>
        /// The two controls and the shapes that MergeFormControl combines; either control may be
        /// null.
        /// </summary>
        private readonly GemBox.Spreadsheet.Drawing.ExcelFormControl primary;
        private readonly GemBox.Spreadsheet.Drawing.ExcelFormControl secondary;

        public FormControlGroup(
            GemBox.Spreadsheet.Drawing.ExcelFormControl a,
            GemBox.Spreadsheet.Drawing.ExcelFormControl b,
            System.Collections.Generic.IList<GemBox.Spreadsheet.ExcelShape> c)
        {
            this.primary = a;
            this.secondary = b;
            this.shapes = c;
        }

        public GemBox.Spreadsheet.Drawing.ExcelFormControl GetPrimary()
        {
            return this.primary;
        }

        public GemBox.Spreadsheet.Drawing.ExcelFormControl GetSecondary()
        {
            return this.secondary;
        }

        public System.Collections.Generic.IList<GemBox.Spreadsheet.ExcelShape> ShapeList => this.shapes;
    }
}
