using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace GemBox.Spreadsheet
{
    public sealed class ExcelWorksheetCollection : IEnumerable<ExcelWorksheet>
    {
        private readonly List<ExcelWorksheet> items = new List<ExcelWorksheet>();
        private int limit = int.MaxValue;

        internal ExcelWorksheetCollection(ExcelFile parent) { Parent = parent; }

        public ExcelFile Parent { get; }

        public int Count => System.Math.Min(items.Count, limit);

        public ExcelWorksheet this[int index] => index < Count ? items[index] : throw new ArgumentOutOfRangeException(nameof(index));

        /// <summary>While a free-mode save runs, only the first sheets and rows are seen.</summary>
        internal void SetVisibleLimit(int sheetLimit, int rowLimit)
        {
            limit = sheetLimit;
            foreach (var ws in items)
                ws.Rows.SetVisibleLimit(rowLimit);
        }

        public ExcelWorksheet this[string name] => items.FirstOrDefault(w => string.Equals(w.Name, name, StringComparison.OrdinalIgnoreCase));

        public ExcelWorksheet ActiveWorksheet { get; set; }

        public ExcelWorksheet Add(string name)
        {
            if (string.IsNullOrEmpty(name))
                throw new ArgumentException("Worksheet name can't be empty.", nameof(name));
            if (this[name] != null)
                throw new ArgumentException("Worksheet with the name '" + name + "' already exists.", nameof(name));
            var ws = new ExcelWorksheet(this, name);
            items.Add(ws);
            if (ActiveWorksheet == null)
                ActiveWorksheet = ws;
            return ws;
        }

        public void Remove(int index) => items.RemoveAt(index);

        internal string[] SheetNames => items.Select(w => w.Name).ToArray();

        internal int GetActiveWorksheetIndex() => Math.Max(0, items.IndexOf(ActiveWorksheet));

        internal int IndexOf(ExcelWorksheet ws) => items.IndexOf(ws);

        public IEnumerator<ExcelWorksheet> GetEnumerator() => items.Take(Count).GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public sealed class ExcelWorksheet
    {
        internal ExcelWorksheet(ExcelWorksheetCollection parentCollection, string name)
        {
            ParentCollection = parentCollection;
            Name = name;
            Rows = new ExcelRowCollection(this);
            Columns = new ExcelColumnCollection(this);
            Cells = new ExcelCellCollection(this, null);
            Pictures = new ExcelPictureCollection(this);
            HeadersFooters = new SheetHeaderFooter();
            ViewOptions = new ExcelViewOptions(this);
        }

        internal ExcelWorksheetCollection ParentCollection { get; }

        public ExcelFile Parent => ParentCollection.Parent;

        public string Name { get; set; }

        public int Index => ParentCollection.IndexOf(this);

        public SheetVisibility Visibility { get; set; }

        public ExcelRowCollection Rows { get; }

        public ExcelColumnCollection Columns { get; }

        public ExcelCellCollection Cells { get; }

        public ExcelPictureCollection Pictures { get; }

        public SheetHeaderFooter HeadersFooters { get; }

        public bool HasHeadersFooters => HeadersFooters.HasContent;

        /// <summary>Merged ranges of the sheet.</summary>
        internal MergedCellRangeCollection MergedRanges { get; } = new MergedCellRangeCollection();

        /// <summary>Data a loader keeps for the writer (parts this model does not hold).</summary>
        public object Tag { get; set; }

        public ExcelPrintOptions PrintOptions { get; } = new ExcelPrintOptions();

        public ExcelViewOptions ViewOptions { get; }

        public WorksheetPanes Panes { get; set; }

        public bool HasSplitOrFreezePanes => Panes != null;

        internal CellRange selectedCells;

        public bool Protected { get; set; }

        public WorksheetProtection ProtectionSettings { get; } = new WorksheetProtection();

        public DataValidationCollection DataValidations { get; set; }

        public bool HasDataValidations => DataValidations != null && DataValidations.Count > 0;

        /// <summary>Breaks before rows; each spans columns.</summary>
        public PageBreakCollection HorizontalPageBreaks { get; } = new PageBreakCollection(ExcelColumnCollection.MaxCount - 1);

        /// <summary>Breaks before columns; each spans rows.</summary>
        public PageBreakCollection VerticalPageBreaks { get; } = new PageBreakCollection(ExcelRowCollection.MaxCount - 1);

        public NamedRangeCollection NamedRanges { get; } = new NamedRangeCollection();

        /// <summary>The hyperlinks of the sheet's cells, row by row.</summary>
        public SpreadsheetHyperlinkCollection Hyperlinks => new SpreadsheetHyperlinkCollection(Cells.Where(c => c.HasHyperlink).Select(c => c.Hyperlink));

        /// <summary>The comment boxes of the sheet's cells, row by row.</summary>
        internal IEnumerable<ExcelShape> Shapes => Cells.Where(c => c.HasComment).Select(c => c.Comment.Shape).ToList();

        /// <summary>Default column width in 1/256 of the zero character width.</summary>
        public int DefaultColumnWidth { get; set; } = 2340;

        /// <summary>Default row height in twips.</summary>
        public int DefaultRowHeight { get; set; } = 300;

        /// <summary>
        /// The smallest range holding all allocated cells (with <paramref name="ignoreCellsWithoutValue"/>,
        /// only cells with a value), or an empty range at A1 when there are none.
        /// </summary>
        public CellRange GetUsedCellRange(bool ignoreCellsWithoutValue)
        {
            int r1 = int.MaxValue, c1 = int.MaxValue, r2 = -1, c2 = -1;
            foreach (var row in Rows)
                foreach (var cell in row.AllocatedCells)
                {
                    if (ignoreCellsWithoutValue && (cell.Value == null || cell.Value as string == string.Empty))
                        continue;
                    r1 = Math.Min(r1, cell.RowIndex); r2 = Math.Max(r2, cell.RowIndex);
                    c1 = Math.Min(c1, cell.ColumnIndex); c2 = Math.Max(c2, cell.ColumnIndex);
                }
            return r2 < 0 ? new CellRange(this, 0, 0, -1, -1) : new CellRange(this, r1, c1, r2, c2);
        }

        public override string ToString() => Name;
    }
}
