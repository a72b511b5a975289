using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace GemBox.Spreadsheet
{
    /// <summary>What rows and columns share: index, visibility, outline level and style.</summary>
    public abstract class ExcelColumnRowBase
    {
        private CellStyle style;

        internal ExcelColumnRowBase(ExcelWorksheet worksheet, int index)
        {
            Worksheet = worksheet;
            Index = index;
        }

        public ExcelWorksheet Worksheet { get; }

        public int Index { get; internal set; }

        public bool Hidden { get; set; }

        public int OutlineLevel { get; set; }

        public bool Collapsed { get; set; }

        public CellStyle Style { get => style ?? (style = Worksheet.Parent.Styles.Normal.Clone()); set => style = value?.Clone(); }

        public bool IsStyleDefault => style == null || style.IsDefault;

        internal bool HasStyle => style != null;

        internal void CopyBase(ExcelColumnRowBase source)
        {
            Hidden = source.Hidden;
            OutlineLevel = source.OutlineLevel;
            Collapsed = source.Collapsed;
            style = source.style?.Clone();
        }
    }

    /// <summary>Rows or columns of a sheet by index; items are created on first use.</summary>
    public abstract class ExcelRowColumnCollectionBase
    {
        public abstract int Count { get; }

        internal abstract ExcelColumnRowBase GetItem(int index);

        public int MaxOutlineLevel
        {
            get
            {
                int max = 0;
                for (int i = 0; i < Count; i++)
                    max = Math.Max(max, GetItem(i).OutlineLevel);
                return max;
            }
        }
    }

    public sealed class ExcelRow : ExcelColumnRowBase
    {
        private readonly List<ExcelCell> cells = new List<ExcelCell>();
        private int? height;

        internal ExcelRow(ExcelWorksheet worksheet, int index) : base(worksheet, index)
        {
            AllocatedCells = new ExcelCellCollection(worksheet, this);
        }

        /// <summary>Allocated cells of the row; its indexer takes a column index.</summary>
        public ExcelCellCollection AllocatedCells { get; }

        public ExcelCellCollection Cells => AllocatedCells;

        /// <summary>Row height in twips (1/20 point).</summary>
        public int Height
        {
            get => height ?? Worksheet.DefaultRowHeight;
            set => height = value;
        }

        public bool IsHeightDefault => !height.HasValue;

        public void SetHeight(double height, LengthUnit unit) => Height = (int)Math.Round(LengthUnitConverter.Convert(height, unit, LengthUnit.Twip));

        /// <summary>Visible height in EMU (0 when hidden).</summary>
        public int ExtentEmuVisible => Hidden ? 0 : (int)LengthUnitConverter.Convert(Height, LengthUnit.Twip, LengthUnit.Emu);

        /// <summary>Sets the height to fit the text of the row's cells: lines times 1.25 of the font size, 2 points padding.</summary>
        public void AutoFit()
        {
            int fit = 0;
            foreach (var cell in AllocatedCells)
            {
                var text = cell.GetFormattedValue();
                if (text.Length == 0)
                    continue;
                var lines = text.Split('\n').Length;
                fit = Math.Max(fit, (int)(lines * cell.Style.Font.Size * 1.25) + 40);
            }
            Height = fit > 0 ? fit : Worksheet.DefaultRowHeight;
        }

        internal int CellCount => cells.Count;

        internal ExcelCell TryGetCell(int columnIndex) => columnIndex < cells.Count ? cells[columnIndex] : null;

        internal ExcelCell GetCell(int columnIndex)
        {
            if (columnIndex < 0 || columnIndex >= ExcelColumnCollection.MaxCount)
                throw new ArgumentOutOfRangeException(nameof(columnIndex));
            while (cells.Count <= columnIndex)
                cells.Add(null);
            return cells[columnIndex] ?? (cells[columnIndex] = new ExcelCell(this, columnIndex));
        }

        /// <summary>Inserts <paramref name="count"/> empty cells at the column, shifting the rest right.</summary>
        internal void InsertCells(int columnIndex, int count)
        {
            if (columnIndex >= cells.Count)
                return;
            cells.InsertRange(columnIndex, new ExcelCell[count]);
            for (int i = columnIndex + count; i < cells.Count; i++)
                if (cells[i] != null)
                    cells[i].ColumnIndex = i;
        }

        internal void CopyFrom(ExcelRow source)
        {
            height = source.height;
            CopyBase(source);
        }

        /// <summary>Row properties as a reader finds them (height in twips, used only when custom).</summary>
        internal void SetColumnRowPropertiesIfNeeded(bool customHeight, int height, int outlineLevel, bool collapsed, bool hidden, CellStyle style)
        {
            if (customHeight)
                Height = height;
            OutlineLevel = outlineLevel;
            Collapsed = collapsed;
            Hidden = hidden;
            if (style != null)
                Style = style;
        }
    }

    public sealed class ExcelColumn : ExcelColumnRowBase
    {
        private int? width;

        internal ExcelColumn(ExcelWorksheet worksheet, int index) : base(worksheet, index) { }

        public string Name => ExcelColumnCollection.ColumnIndexToName(Index);

        /// <summary>Column width in 1/256 of the zero character width.</summary>
        public int Width
        {
            get => width ?? Worksheet.DefaultColumnWidth;
            set => width = value;
        }

        public bool IsWidthDefault => !width.HasValue;

        /// <summary>The column's cells (allocated ones when enumerated).</summary>
        public IEnumerable<ExcelCell> Cells => Worksheet.Rows.Select(r => r.TryGetCell(Index)).Where(c => c != null);

        public double GetWidth(LengthUnit unit) => LengthUnitConverter.ColumnWidthToUnit(Width, unit, ExcelColumnCollection.DigitWidth);

        public void SetWidth(double width, LengthUnit unit) => Width = LengthUnitConverter.ToColumnWidthUnits(width, unit, ExcelColumnCollection.DigitWidth);

        /// <summary>Visible width in EMU (0 when hidden).</summary>
        public int ExtentEmuVisible => Hidden ? 0 : (int)LengthUnitConverter.Convert(GetWidth(LengthUnit.Pixel), LengthUnit.Pixel, LengthUnit.Emu);

        /// <summary>Sets the width to fit the longest line of the column's cells (in characters, scaled by the font size).</summary>
        public void AutoFit()
        {
            double fit = 0;
            foreach (var cell in Cells)
            {
                var text = cell.GetFormattedValue();
                if (text.Length == 0)
                    continue;
                var longest = text.Split('\n').Max(l => l.Length);
                fit = Math.Max(fit, longest * cell.Style.Font.Size / 220.0);
            }
            Width = fit > 0 ? LengthUnitConverter.ToWidthUnits(fit + 1, ExcelColumnCollection.DigitWidth) : Worksheet.DefaultColumnWidth;
        }

        internal void CopyFrom(ExcelColumn source)
        {
            width = source.width;
            CopyBase(source);
        }
    }

    public sealed class ExcelRowCollection : ExcelRowColumnCollectionBase, IEnumerable<ExcelRow>
    {
        internal const int MaxCount = 1048576;
        private readonly List<ExcelRow> rows = new List<ExcelRow>();
        private readonly ExcelWorksheet worksheet;
        private int limit = int.MaxValue;

        internal ExcelRowCollection(ExcelWorksheet worksheet) { this.worksheet = worksheet; }

        /// <summary>Number of allocated rows (the last allocated row index + 1).</summary>
        public override int Count => Math.Min(rows.Count, limit);

        internal void SetVisibleLimit(int rowLimit) => limit = rowLimit;

        /// <summary>Drops the rows from the index on.</summary>
        internal void RemoveFrom(int rowIndex)
        {
            if (rowIndex < rows.Count)
                rows.RemoveRange(rowIndex, rows.Count - rowIndex);
        }

        internal override ExcelColumnRowBase GetItem(int index) => this[index];

        internal ExcelRow TryGet(int index) => index < Count ? rows[index] : null;

        public ExcelRow this[int index]
        {
            get
            {
                if (index < 0 || index >= MaxCount)
                    throw new ArgumentOutOfRangeException(nameof(index));
                while (rows.Count <= index)
                    rows.Add(new ExcelRow(worksheet, rows.Count));
                return rows[index];
            }
        }

        public ExcelRow this[string name] => this[RowNameToIndex(name)];

        public void InsertEmpty(int rowIndex) => InsertEmpty(rowIndex, 1);

        /// <summary>Inserts empty rows; the rows below move down with their cells, pictures and merged ranges.</summary>
        public void InsertEmpty(int rowIndex, int rowCount)
        {
            if (rowIndex < 0)
                throw new ArgumentOutOfRangeException(nameof(rowIndex));
            if (rowCount < 0)
                throw new ArgumentOutOfRangeException(nameof(rowCount));
            if (rowIndex >= rows.Count || rowCount == 0)
                return;
            rows.InsertRange(rowIndex, Enumerable.Range(rowIndex, rowCount).Select(i => new ExcelRow(worksheet, i)));
            for (int i = rowIndex + rowCount; i < rows.Count; i++)
                rows[i].Index = i;
            foreach (var merged in worksheet.MergedRanges)
                merged.ShiftRows(rowIndex, rowCount);
        }

        public static int RowNameToIndex(string name) => int.Parse(name) - 1;

        public static string RowIndexToName(int rowIndex) => (rowIndex + 1).ToString();

        public IEnumerator<ExcelRow> GetEnumerator()
        {
            for (int i = 0; i < Count; i++)
                yield return rows[i];
        }

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public sealed class ExcelColumnCollection : ExcelRowColumnCollectionBase, IEnumerable<ExcelColumn>
    {
        internal const int MaxCount = 16384;
        internal const int DigitWidth = 7;
        private readonly List<ExcelColumn> columns = new List<ExcelColumn>();
        private readonly ExcelWorksheet worksheet;

        internal ExcelColumnCollection(ExcelWorksheet worksheet) { this.worksheet = worksheet; }

        public override int Count => columns.Count;

        internal override ExcelColumnRowBase GetItem(int index) => this[index];

        internal ExcelColumn TryGet(int index) => index < columns.Count ? columns[index] : null;

        /// <summary>Column properties as a reader finds them, for columns first..last (at most up to maxIndex).</summary>
        internal void SetMultipleColumnsRows(int first, int last, int maxIndex, bool customWidth, int width, int outlineLevel, bool collapsed, bool hidden, CellStyle style)
        {
            for (int i = first; i <= Math.Min(last, maxIndex); i++)
            {
                var column = this[i];
                if (customWidth || width > 0)
                    column.Width = width;
                column.OutlineLevel = outlineLevel;
                column.Collapsed = collapsed;
                column.Hidden = hidden;
                if (style != null)
                    column.Style = style;
            }
        }

        public ExcelColumn this[int index]
        {
            get
            {
                if (index < 0 || index >= MaxCount)
                    throw new ArgumentOutOfRangeException(nameof(index));
                while (columns.Count <= index)
                    columns.Add(new ExcelColumn(worksheet, columns.Count));
                return columns[index];
            }
        }

        public ExcelColumn this[string name] => this[ColumnNameToIndex(name)];

        public static string ColumnIndexToName(int columnIndex)
        {
            var name = string.Empty;
            for (int i = columnIndex + 1; i > 0; i = (i - 1) / 26)
                name = (char)('A' + (i - 1) % 26) + name;
            return name;
        }

        public static int ColumnNameToIndex(string name)
        {
            int index = 0;
            foreach (var ch in name.ToUpperInvariant())
                index = index * 26 + (ch - 'A' + 1);
            return index - 1;
        }

        public IEnumerator<ExcelColumn> GetEnumerator()
        {
            for (int i = 0; i < columns.Count; i++)
                yield return columns[i];
        }

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
