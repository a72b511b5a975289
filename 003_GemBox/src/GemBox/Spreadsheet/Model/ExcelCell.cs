using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace GemBox.Spreadsheet
{
    public sealed class ExcelCell
    {
        private object value;
        private CellStyle style;
        private SpreadsheetHyperlink hyperlink;
        private ExcelComment comment;

        internal ExcelCell(ExcelRow row, int columnIndex)
        {
            Row = row;
            ColumnIndex = columnIndex;
        }

        public ExcelRow Row { get; }

        internal int ColumnIndex { get; set; }

        internal int RowIndex => Row.Index;

        public ExcelColumn Column => Worksheet.Columns[ColumnIndex];

        public ExcelWorksheet Worksheet => Row.Worksheet;

        internal ExcelWorksheet Parent => Row.Worksheet;

        public string Name => CellRange.RowColumnToPosition(RowIndex, ColumnIndex);

        /// <summary>The value; for a formula cell, its last calculated result (the formula stays).</summary>
        public object Value
        {
            get => value;
            set => this.value = value;
        }

        public CellValueType ValueType
        {
            get
            {
                switch (value)
                {
                    case null: return CellValueType.Null;
                    case bool _: return CellValueType.Bool;
                    case int _: return CellValueType.Int;
                    case double _: case float _: case decimal _: case long _: return CellValueType.Double;
                    case DateTime _: return CellValueType.DateTime;
                    case string _: return CellValueType.String;
                    default: return CellValueType.Object;
                }
            }
        }

        /// <summary>Formula text as written ("=A1*2"); the value is then its last calculated result.</summary>
        public string Formula { get; set; }

        public void SetValue(string value) => Value = value;
        public void SetValue(double value) => Value = value;
        public void SetValue(int value) => Value = value;
        public void SetValue(bool value) => Value = value;
        public void SetValue(DateTime value) => Value = value;

        /// <summary>Own style of the cell; created from the column's, then row's, then the workbook's Normal style on first use.</summary>
        public CellStyle Style
        {
            get => style ?? (style = (Column.HasStyle ? Column.Style : Row.HasStyle ? Row.Style : Worksheet.Parent.Styles.Normal).Clone());
            set => style = value?.Clone();
        }

        public bool IsStyleDefault => style == null || style.IsDefault;

        public SpreadsheetHyperlink Hyperlink => hyperlink ?? (hyperlink = new SpreadsheetHyperlink());

        internal bool HasHyperlink => hyperlink != null && hyperlink.Exists;

        public ExcelComment Comment => comment ?? (comment = new ExcelComment { Ws = Worksheet });

        internal bool HasComment => comment != null && comment.Exists;

        public CellRange MergedRange => Worksheet.MergedRanges.FirstOrDefault(r => !r.IsRowColumnOutOfRange(RowIndex, ColumnIndex));


        /// <summary>Cell value as shown: numbers and dates through the cell's number format, booleans as TRUE/FALSE.</summary>
        public string GetFormattedValue()
        {
            var format = style?.NumberFormat;
            switch (value)
            {
                case null: return string.Empty;
                case string s: return s;
                case bool b: return b ? "TRUE" : "FALSE";
                case DateTime d: return string.IsNullOrEmpty(format) || format == "General" ? d.ToString(CultureInfo.CurrentCulture) : d.ToString(CellStyle.ToNetFormat(format), CultureInfo.CurrentCulture);
                case IFormattable f: return string.IsNullOrEmpty(format) || format == "General" ? f.ToString(null, CultureInfo.CurrentCulture) : f.ToString(CellStyle.ToNetFormat(format), CultureInfo.CurrentCulture);
                default: return value.ToString();
            }
        }

        /// <summary>Inserts an empty cell here, shifting this and the following cells right or down.</summary>
        public void Insert(InsertShiftDirection shiftDirection) => Worksheet.Cells.GetSubrangeAbsolute(RowIndex, ColumnIndex, RowIndex, ColumnIndex).Insert(shiftDirection);

        internal void CopyFrom(ExcelCell source)
        {
            value = source.value;
            Formula = source.Formula;
            style = source.style?.Clone();
            hyperlink = source.hyperlink?.Clone();
            comment = source.comment?.Clone();
        }

        internal bool IsEmpty => value == null && Formula == null && style == null && !HasHyperlink && !HasComment;

        public override string ToString() => Name;
    }

    /// <summary>Cells of a worksheet, or of one row (a row's AllocatedCells / Cells).</summary>
    public sealed class ExcelCellCollection : IEnumerable<ExcelCell>
    {
        private readonly ExcelWorksheet worksheet;
        private readonly ExcelRow row;

        internal ExcelCellCollection(ExcelWorksheet worksheet, ExcelRow row)
        {
            this.worksheet = worksheet;
            this.row = row;
        }

        public ExcelCell this[int rowIndex, int columnIndex] => worksheet.Rows[rowIndex].GetCell(columnIndex);

        public ExcelCell this[string name]
        {
            get
            {
                CellRange.PositionToRowColumn(name, out var r, out var c);
                return this[r, c];
            }
        }

        /// <summary>For a row's cells: the cell at the column index.</summary>
        public ExcelCell this[int columnIndex] => row != null ? row.GetCell(columnIndex) : throw new NotSupportedException("Use the [row, column] indexer of worksheet cells.");

        public CellRange GetSubrange(string firstCell, string lastCell)
        {
            CellRange.PositionToRowColumn(firstCell, out var r1, out var c1);
            CellRange.PositionToRowColumn(lastCell, out var r2, out var c2);
            return GetSubrangeAbsolute(r1, c1, r2, c2);
        }

        public CellRange GetSubrange(string range)
        {
            var parts = range.Split(':');
            return GetSubrange(parts[0], parts.Length > 1 ? parts[1] : parts[0]);
        }

        public CellRange GetSubrangeAbsolute(int firstRow, int firstColumn, int lastRow, int lastColumn) =>
            new CellRange(worksheet, Math.Min(firstRow, lastRow), Math.Min(firstColumn, lastColumn), Math.Max(firstRow, lastRow), Math.Max(firstColumn, lastColumn));

        public CellRange GetSubrangeRelative(int firstRow, int firstColumn, int width, int height) =>
            new CellRange(worksheet, firstRow, firstColumn, firstRow + height - 1, firstColumn + width - 1);

        public IEnumerator<ExcelCell> GetEnumerator()
        {
            // Walks by index, so cells allocated while enumerating (e.g. by reading a neighbour) do not break the loop.
            if (row != null)
            {
                for (int i = 0; i < row.CellCount; i++)
                    if (row.TryGetCell(i) is ExcelCell c)
                        yield return c;
                yield break;
            }
            for (int r = 0; r < worksheet.Rows.Count; r++)
                foreach (var c in worksheet.Rows[r].AllocatedCells)
                    yield return c;
        }

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
