/*
 * Answers the formula parser's lookups of defined names and sheet references for one workbook. The
 * external reference list and the extern sheet table come from the builder, or start empty when it
 * is null. Both are extended in place when a sheet with no matching entry is resolved, and
 * entryIndexes maps each SheetInfo to an entry index. Name lookups search the name records by
 * sheet scope, then by workbook scope, and finally create hidden records for recognised built-in
 * names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using External.NPOI.SS.Formula.PTG;
using GemBox.Spreadsheet;

/// <summary>
/// Resolves defined names and external sheet indexes of a workbook while formulas are parsed.
/// </summary>
internal sealed class WorkbookNameResolver : SheetNameResolver {
    private readonly ExcelFile workbook;
    private readonly IList<SheetInfo> externalRefs;
    private readonly ExternSheetTable nameTable;
    /// <summary>
    /// Filled in the constructor and by GetExternalSheetIndex. When several entries share a
    /// SheetInfo, the last one processed wins.
    /// </summary>
    private IDictionary<SheetInfo, int> entryIndexes = new Dictionary<SheetInfo, int>();
    private IList<ChartFlagsRecord> nameRecords = new List<ChartFlagsRecord>();

    /// <summary>
    /// Built once and shared by all instances. TryCreateBuiltInName looks names up in it after
    /// upper-casing them.
    /// </summary>
    private static readonly IList<string> sortedIdentifiers = IdentifierTable.GetNames(true).OrderBy(identifier => identifier).ToList();

    public WorkbookNameResolver(ExcelFile workbook, ResultBuilder builder) {
        this.workbook = workbook;
        externalRefs = builder?.GetSheetInfos() ?? new List<SheetInfo>();
        nameTable = builder?.GetExternSheetTable() ?? new ExternSheetTable();

        // Each entry's SupBookIndex must be a valid position in the external reference list, or
        // the indexer fails while the resolver is built.
        for (int i = 0; i < GetNameTable().GetEntries().Count; i++) {
            entryIndexes[GetExternalRefs()[(int)GetNameTable().GetEntries()[i].GetSupBookIndex()]] = i;
        }
    }

    public IList<SheetInfo> GetExternalRefs() {
        return externalRefs;
    }

    public ExternSheetTable GetNameTable() {
        return nameTable;
    }

    public IList<ChartFlagsRecord> GetNameRecords() {
        return nameRecords;
    }

    public void SetNameRecords(IList<ChartFlagsRecord> records) {
        nameRecords = records;
    }

    public DefinedName2 FindNameRecord(string name, int sheetIndex) {
        for (int i = 0; i < GetNameRecords().Count; i++) {
            ChartFlagsRecord record = GetNameRecords()[i];
            ulong identifier = record.GetIdentifier();
            // A sheet index of -1 means workbook scope and is matched against identifier
            // 4294967295, the uint.MaxValue that built-in records are given below.
            long expected = sheetIndex != -1 ? sheetIndex : 4294967295L;

            // Titles match by ordinal comparison ignoring case. The returned reference keeps the
            // record's position i, which becomes the NamePtg index.
            if ((long)identifier == expected && name.Equals(record.GetTitle(), StringComparison.OrdinalIgnoreCase)) {
                return new NamedRangeReference(record, i);
            }
        }

        // A miss at sheet scope retries once at workbook scope. Only that workbook-scope call may
        // create a built-in name, which is appended, so its index is Count - 1.
        if (sheetIndex != -1) {
            return FindNameRecord(name, -1);
        }

        if (TryCreateBuiltInName(workbook, name, out ChartFlagsRecord created)) {
            GetNameRecords().Add(created);
            return new NamedRangeReference(created, GetNameRecords().Count - 1);
        }

        return null;
    }

    private bool TryCreateBuiltInName(ExcelFile file, string name, out ChartFlagsRecord record) {
        // Strips the longest function prefix the name starts with, so when two prefixes match, the
        // longer one is removed before the lookup.
        string matchedPrefix = FunctionCall.FunctionPrefixes
            .Where(prefix => name.StartsWith(prefix))
            .OrderByDescending(prefix => prefix.Length)
            .FirstOrDefault();
        string baseName = !string.IsNullOrEmpty(matchedPrefix) ? name.Substring(matchedPrefix.Length) : name;

        if (SortedListSearch.IndexOf<string>(sortedIdentifiers, baseName.ToUpper()) >= 0) {
            var created = new ChartFlagsRecord();
            created.SetTitle(name);
            created.SetCollapsed(true);
            created.SetIdentifier(uint.MaxValue);
            created.SetLocked(true);
            created.SetHidden(true);
            created.SetPrintable(false);
            created.SetExtendedData(true);
            created.SetSelected(false);
            created.SetReadOnly(false);
            created.SetVisibleInGrid(false);
            created.SetAutoFilter(false);
            // The definition is parsed with this resolver. The record is hidden and locked and has
            // identifier uint.MaxValue, so a later workbook-scope lookup finds it instead of
            // creating another.
            created.SetProperties(FormulaCodec.ParseFormula(StringTable.GetLabel(-535152308), this, ReferenceKind.NamedRange, -1));
            record = created;
            return true;
        }

        record = null;
        return false;
    }

    public Ptg GetNameXPtg(string name, SheetIdentifier sheet) {
        throw new NotSupportedException(StringTable.GetLabel(-535152262));
    }

    public Ptg Get3DReferencePtg(AreaReference reference, SheetIdentifier sheet) {
        // Only references into the same workbook are handled; a book name throws before any sheet
        // index is resolved.
        if (sheet.GetBookName() != null) {
            throw new InvalidOperationException(StringTable.GetLabel(-535152502));
        }

        return new CellReferencePtg2(reference, GetExternalSheetIndex(sheet.GetSheetId().GetName()));
    }

    public Ptg Get3DReferencePtg(FormulaReader reference, SheetIdentifier sheet) {
        if (sheet.GetBookName() != null) {
            throw new InvalidOperationException(StringTable.GetLabel(-535152502));
        }

        return new Area3DPtg(reference, GetExternalSheetIndex(sheet.GetSheetId().GetName()));
    }

    /// <summary>
    /// Returns the entry whose SupBook is an internal reference and whose first and last sheet both
    /// equal the sheet's index. Otherwise it appends a new internal SheetInfo and a matching entry
    /// and returns that entry's position, for example 2 when the table held two entries. An unknown
    /// sheet throws in GetSheetIndex before anything is added.
    /// </summary>
    public int GetExternalSheetIndex(string sheetName) {
        int sheetIndex = GetSheetIndex(sheetName);

        foreach (SheetInfo info in GetExternalRefs().Where(item => item.GetReference() is InternalReference)) {
            for (int entryIndex = 0; entryIndex < GetNameTable().GetEntries().Count; entryIndex++) {
                ExternSheetEntry entry = GetNameTable().GetEntries()[entryIndex];
                if (info.Equals(GetExternalRefs()[(int)entry.GetSupBookIndex()]) && entry.GetFirstSheetIndex() == sheetIndex && entry.GetLastSheetIndex() == sheetIndex) {
                    return entryIndex;
                }
            }
        }

        int infoIndex = GetExternalRefs().Count;
        int newEntryIndex = GetNameTable().GetEntries().Count;
        var newInfo = new SheetInfo(new InternalReference());
        GetExternalRefs().Add(newInfo);

        IList<ExternSheetEntry> entries = GetNameTable().GetEntries();
        var newEntry = new ExternSheetEntry();
        newEntry.SetSupBookIndex((uint)infoIndex);
        newEntry.SetFirstSheetIndex(sheetIndex);
        newEntry.SetLastSheetIndex(sheetIndex);
        entries.Add(newEntry);

        entryIndexes[newInfo] = newEntryIndex;
        return newEntryIndex;
    }

    private int GetSheetIndex(string sheetName) {
        if (!workbook.Worksheets.Contains(sheetName)) {
            throw new InvalidOperationException(StringTable.GetLabel(-535152474) + sheetName);
        }

        return workbook.Worksheets[sheetName].Index;
    }

    public int GetExternalSheetIndex(string workbookName, string sheetName) {
        throw new NotSupportedException(StringTable.GetLabel(-535152160));
    }

    public SpreadsheetFormat GetSpreadsheetVersion() {
        return SpreadsheetFormat.Excel97;
    }

    private sealed class NamedRangeReference : DefinedName2 {
        private readonly ChartFlagsRecord record;
        private readonly int index;

        public NamedRangeReference(ChartFlagsRecord record, int index) {
            this.record = record;
            this.index = index;
        }

        public string NameText {
            get {
                return record.GetTitle();
            }
        }

        public NamePtg CreatePtg() {
            return new NamePtg(index);
        }

        /// <summary>
        /// A name counts as a function name when its record is hidden, as the built-in records
        /// created above are; IsRange simply mirrors HasFormula.
        /// </summary>
        public bool IsFunctionName {
            get {
                return record.IsHidden();
            }
        }

        public bool HasFormula {
            get {
                return record.GetProperties().GetTokens().Length != 0;
            }
        }

        public Ptg[] NameDefinition {
            get {
                throw new NotSupportedException();
            }
        }

        public bool IsRange {
            get {
                return HasFormula;
            }
        }
    }
}
